/*
 * A keyed collection of id/text pairs for a single culture, serialized as a Localization element
 * that contains String elements. XmlSerializer treats collection types as lists of items only, so
 * Culture is never written to the XML.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace TordeLor.Common {
    [XmlType("Localization")]
    public class LocalizedStrings : KeyedCollection<String, LocalizedStrings.Item> {
        private CultureInfo culture;

        public CultureInfo Culture { get { return this.culture; } set { this.culture = value; } }

        public void Add(String id, String str) {
            Item item = new Item();

            item.Id = id;
            item.String = str;

            this.Add(item);
        }
        public String Get(String id) {
            if(this.Contains(id))
                return this[id].String;

            return null;
        }
        /// <summary>
        /// The collection has no lookup dictionary while it is empty, so the method then does
        /// nothing. ChangeItemKey finds the item by its current Id, so it must run before Id is
        /// reassigned, and it throws if newId is already used.
        /// </summary>
        public void UpdateId(String oldId, String newId) {
            if(this.Dictionary != null) {
                Item item;

                if(this.Dictionary.TryGetValue(oldId, out item)) {
                    this.ChangeItemKey(item, newId);

                    item.Id = newId;
                }
            }
        }

        /// <summary>
        /// Rebuilds the key index after Item.Id values are edited directly. A duplicate id makes
        /// Add throw partway through.
        /// </summary>
        public void Refresh() {
            if(this.Count > 0) {
                var items = new Item[this.Count];

                this.CopyTo(items, 0);
                this.Clear();

                foreach(Item item in items)
                    this.Add(item);
            }
        }

        protected override String GetKeyForItem(Item item) { return item.Id; }

        [XmlType("String")]
        public class Item {
            [XmlAttribute]
            public String Id { get; set; }
            [XmlText]
            public String String { get; set; }
        }
    }
}

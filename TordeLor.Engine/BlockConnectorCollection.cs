/*
 * Holds one block's connectors and sorts each into one of two indexes as it is added, replaced or
 * removed. Input and Next connectors go into a list exposed through Inputs, and every other type
 * goes into a dictionary keyed by connector type. Each index is created only when the first
 * connector of its kind arrives, so Inputs stays null until an input or next connector has been
 * added. Because outputs are keyed by type, a block holds at most one connector of each output
 * type, and adding a second one makes ListDictionary.Add throw.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace TordeLor.Engine
{
    public class BlockConnectorCollection : Collection<Connector>
    {
        private ReadOnlyCollection<Connector> inputs;
        private List<Connector> inputList;
        private ListDictionary outputs;

        public ReadOnlyCollection<Connector> Inputs
        {
            get { return inputs; }
        }

        public Connector this[ConnectorType type]
        {
            get
            {
                // ListDictionary returns null for a missing key, so that case is turned into a
                // KeyNotFoundException carrying the type's name.
                Connector connector = outputs != null ? (Connector)outputs[type] : null;
                if (connector == null) throw new KeyNotFoundException(type.ToString());

                return connector;
            }
        }

        /// <summary>
        /// Linear search over all connectors, inputs included, that returns the first with a
        /// matching Id or null if none matches.
        /// </summary>
        public Connector Find(int id)
        {
            foreach (Connector connector in this)
            {
                if (connector.Id == id) return connector;
            }
            return null;
        }

        protected override void InsertItem(int index, Connector item)
        {
            base.InsertItem(index, item);
            SetItem(item);
        }

        protected override void SetItem(int index, Connector item)
        {
            // The old connector is unindexed before its slot is overwritten, because afterwards
            // base[index] would already be the new one.
            ClearItem(base[index]);
            base.SetItem(index, item);
            SetItem(item);
        }

        protected override void RemoveItem(int index)
        {
            ClearItem(base[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();

            // Either index may never have been created if no connector of that kind was added.
            if (inputList != null)
            {
                inputList.Clear();
            }

            if (outputs != null)
            {
                outputs.Clear();
            }
        }

        private void SetItem(Connector connector)
        {
            if (connector.Type == ConnectorType.Input || connector.Type == ConnectorType.Next)
            {
                if (inputList == null)
                {
                    inputList = new List<Connector>();
                    inputs = new ReadOnlyCollection<Connector>(inputList);
                }
                inputList.Add(connector);
            }
            else
            {
                if(outputs == null) outputs = new ListDictionary();
                outputs.Add(connector.Type, connector);
            }
        }

        private void ClearItem(Connector connector)
        {
            if (connector.Type == ConnectorType.Input || connector.Type == ConnectorType.Next)
            {
                inputList.Remove(connector);
            }
            else
            {
                outputs.Remove(connector.Type);
            }
        }
    }
}

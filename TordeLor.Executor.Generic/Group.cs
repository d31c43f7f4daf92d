/*
 * A group of rules whose name, description and property collection live in the inherited
 * DataCollection, so DataObject's Save and Load persist them; the Rules list is a separate field
 * outside that collection.
 */
using System;
using System.Collections.Generic;
using TordeLor.Common;


namespace TordeLor.Executor.Generic
{
    public class Group : DataObject
    {
        // [Fields]
        public readonly List<Rule> Rules = new List<Rule>();


        // [Methods]

        public Group()
        {
        }


        // [Properties]
        public string Name
        {
            get
            {
                // An unset name reads as an empty string.
                return Data.Get<string>(IntegrityGuard.ag(1694382654), string.Empty);
            }
            set
            {
                // The check passed to Set accepts only text that has at least one non-blank
                // character.
                Data.Set<string>(IntegrityGuard.ag(1694382654), value, delegate(string text)
                {
                    return text != null && text.Trim().Length > 0;
                });
            }
        }

        public string Description
        {
            get
            {
                return Data.Get<string>(IntegrityGuard.ag(1694382643), string.Empty);
            }
            set
            {
                Data.Set<string>(IntegrityGuard.ag(1694382643), value, delegate(string text)
                {
                    return text != null && text.Trim().Length > 0;
                });
            }
        }

        public DataCollection Properties
        {
            get
            {
                // Created and stored on the first read, so later changes to the returned
                // collection stay in the group's data.
                DataCollection properties = Data.Get<DataCollection>(IntegrityGuard.ag(1694382742));
                if (properties == null)
                {
                    properties = new DataCollection();
                    Data[IntegrityGuard.ag(1694382742)] = properties;
                }
                return properties;
            }
        }
    }
}

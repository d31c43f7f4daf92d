using System;
using TordeLor.Common;


namespace TordeLor.Executor.Generic
{
    /// <summary>
    /// A schema kept ready to run: its file, the externals and the component properties set for it.
    /// </summary>
    public class Utility : DataObject
    {
        // [Properties]
        public Guid Id
        {
            get
            {
                return Data.Get<Guid>("Id", Guid.Empty);
            }
            set
            {
                Data.Set<Guid>("Id", value, delegate(Guid id)
                {
                    return id != Guid.Empty;
                });
            }
        }

        public string Schema
        {
            get
            {
                return Data.Get<string>("Schema");
            }
            set
            {
                Data.Set<string>("Schema", value, delegate(string text)
                {
                    return !string.IsNullOrEmpty(text);
                });
            }
        }

        /// <summary>
        /// External name to value.
        /// </summary>
        public DataCollection Externals
        {
            get
            {
                return GetCollection("Externals");
            }
        }

        public DataCollection Properties
        {
            get
            {
                return GetCollection("Properties");
            }
        }


        // [Methods]
        public ExecutorRule ToRule(LoggingLevel loggingLevel)
        {
            SchemaExternals externals = new SchemaExternals();
            foreach (var external in Externals)
            {
                externals.Add(new SchemaExternals.External { Name = external.Key, Value = external.Value as string });
            }
            return new ExecutorRule(Id, Schema, externals, loggingLevel, Properties);
        }

        private DataCollection GetCollection(string id)
        {
            DataCollection collection = Data.Get<DataCollection>(id);
            if (collection == null)
            {
                collection = new DataCollection();
                Data[id] = collection;
            }
            return collection;
        }
    }
}

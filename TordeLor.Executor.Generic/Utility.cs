using System;
using TordeLor.Common;


namespace TordeLor.Executor.Generic
{
    /// <summary>
    /// A schema kept ready to run: its file and the component properties set for it.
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

        public DataCollection Properties
        {
            get
            {
                DataCollection properties = Data.Get<DataCollection>("Properties");
                if (properties == null)
                {
                    properties = new DataCollection();
                    Data["Properties"] = properties;
                }
                return properties;
            }
        }
    }
}

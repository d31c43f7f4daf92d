using System;
using TordeLor.Common;


namespace TordeLor.Executor.Generic
{
    /// <summary>
    /// The executor's options; Load, Save and Clear come from DataObject.
    /// </summary>
    public class Options : DataObject
    {
        // [Properties]
        public string LogFolder
        {
            get
            {
                return Data.Get<string>("LogFolder", Globals.DefaultLogsFolder);
            }
            set
            {
                Data.Set<string>("LogFolder", value, delegate(string text)
                {
                    return !string.IsNullOrEmpty(text) && text != Globals.DefaultLogsFolder;
                });
            }
        }

        public Tracer.Mode LogMode
        {
            get
            {
                Tracer.Mode mode;
                string text = Data.Get<string>("LogMode");
                return text != null && Utilities.TryParseEnum<Tracer.Mode>(text, out mode) ? mode : Tracer.Mode.None;
            }
            set
            {
                Data.Set<string>("LogMode", value.ToString(), delegate(string text)
                {
                    return text != Tracer.Mode.None.ToString();
                });
            }
        }

        /// <summary>
        /// Kilobytes past which an appended log starts anew; 0 keeps it growing.
        /// </summary>
        public int LogSize
        {
            get
            {
                return Data.Get<int>("LogSize", 1024);
            }
            set
            {
                Data.Set<int>("LogSize", value, delegate(int size)
                {
                    return size != 1024;
                });
            }
        }
    }
}

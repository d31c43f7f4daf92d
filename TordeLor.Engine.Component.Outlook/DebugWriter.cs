/*
 * Static logging facade: Level keeps a log level in a static field, Write passes a level and
 * message to the session manager's logger, and Initialize points a manager's logger at a fixed
 * file name inside the product data folder.
 */
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
    public static class DebugWriter
    {
        private static LogLevel dh;
        public static LogLevel Level
        {
            get
            {
                return dh;
            }
            set
            {
                dh = value;
            }
        }
        public static void Write
        (
            LogLevel logLevel,
            string str
        )
        {
            try
            {
                // Any exception thrown while logging is swallowed, so a logging failure never
                // reaches the caller.
                StaticLoaders.Manager.WriteLogger((int)logLevel, str);
            }
            catch
            {
            }
        }
        public static void Initialize
        (
            IRJSessionManager manager
        )
        {
            string path = "log1.txt";
            string productDataFolder = Globals.ProductDataFolder;
            manager.InitializeLogger("Component", path, productDataFolder, "rjdebug");
        }
    }
}

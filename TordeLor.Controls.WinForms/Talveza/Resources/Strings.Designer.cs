using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Talveza.Resources
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal sealed class Strings
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("Talveza.Resources.Strings", typeof(Strings).Assembly));

        internal static string CommandFormScriptWritten => ResourceManager.GetString("CommandFormScriptWritten", resourceCulture);
        internal static string MenuHelpDevelopment => ResourceManager.GetString("MenuHelpDevelopment", resourceCulture);
        internal static string MenuHelpVideo => ResourceManager.GetString("MenuHelpVideo", resourceCulture);
    }
}

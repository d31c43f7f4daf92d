using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace TordeLor.Component.Outlook
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal sealed class GeneralResources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("TordeLor.Component.Outlook.GeneralResources", typeof(GeneralResources).Assembly));

        internal static string TotalFilesNCountText => ResourceManager.GetString("TotalFilesNCountText", resourceCulture);
    }
}

using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal sealed class LGroupwareResource
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("TordeLor.Component.Outlook.Controls.WinForms.LGroupwareResource", typeof(LGroupwareResource).Assembly));

        internal static string LGroupware_UI_AllFilesDotDotDot => ResourceManager.GetString("LGroupware_UI_AllFilesDotDotDot", resourceCulture);
    }
}

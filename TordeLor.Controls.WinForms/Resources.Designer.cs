using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
internal sealed class Resources
{
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("TordeLor.Controls.WinForms.Resources", typeof(Resources).Assembly));

    internal static string EditableListControl_Initialize_Names_cannot_be_null_when_used_with_objects => ResourceManager.GetString("EditableListControl_Initialize_Names_cannot_be_null_when_used_with_objects", resourceCulture);
    internal static string EditableListControl_Initialize_Length_of_objects_must_be_same_as_names => ResourceManager.GetString("EditableListControl_Initialize_Length_of_objects_must_be_same_as_names", resourceCulture);
    internal static string objects => ResourceManager.GetString("objects", resourceCulture);
}

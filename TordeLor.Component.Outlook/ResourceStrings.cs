/*
 * Gives typed access to the component's string resources; a null resourceCulture makes
 * ResourceManager fall back to the current UI culture.
 */
using System.Text;
using System.Resources;

[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCode]
internal sealed partial class ResourceStrings
{
  internal static string AppName
  {
    get
    {
      return ResourceManager.GetString("AppName", resourceCulture);
    }
  }

  private static global::System.Resources.ResourceManager resourceMan;

  private static global::System.Globalization.CultureInfo resourceCulture;
}

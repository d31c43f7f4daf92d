/// <summary>
/// The rest of the generated resources class: its resource manager (ResourceStrings.resx embedded
/// as TordeLor.Component.Outlook.ResourceStrings) and the texts of the command line parameters.
/// </summary>
internal sealed partial class ResourceStrings
{
  internal static global::System.Resources.ResourceManager ResourceManager
  {
    get
    {
      if (object.ReferenceEquals(resourceMan, null))
      {
        resourceMan = new global::System.Resources.ResourceManager("TordeLor.Component.Outlook.ResourceStrings", typeof(ResourceStrings).Assembly);
      }
      return resourceMan;
    }
  }

  internal static global::System.Globalization.CultureInfo Culture
  {
    get { return resourceCulture; }
    set { resourceCulture = value; }
  }

  internal static string CliSchemaFilePath { get { return ResourceManager.GetString("CliSchemaFilePath", resourceCulture); } }

  internal static string CliObject { get { return ResourceManager.GetString("CliObject", resourceCulture); } }

  internal static string CliObjectId { get { return ResourceManager.GetString("CliObjectId", resourceCulture); } }

  internal static string CliSchemas { get { return ResourceManager.GetString("CliSchemas", resourceCulture); } }

  internal static string CliUtilityIds { get { return ResourceManager.GetString("CliUtilityIds", resourceCulture); } }

  internal static string CliLog { get { return ResourceManager.GetString("CliLog", resourceCulture); } }
}

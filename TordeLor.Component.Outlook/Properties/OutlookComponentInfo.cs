/*
 * Describes the Outlook component to the engine: a fixed id "Outlook", its display name, the types
 * it hands to XML and the iterator object types, its Main, Source and Target flags, the
 * command-line parameters it accepts and OutlookExecutor as the executor. CreateControl loads a
 * separate per-platform controls assembly and builds the properties control through a factory type
 * found in it. Initialize registers property metadata and functions for this assembly, starts the
 * debug writer and MAPI, and only then calls the base. Uninitialize undoes this in roughly reverse
 * order: base first, then the loader caches and thread properties, and the function and metadata
 * registrations last.
 */
using System;
using System.IO;

using TordeLor.Engine;
using TordeLor.Component.Outlook.Native;
using TordeLor.Common;
using TordeLor.Common.UI;
using TordeLor.Engine.Component.Outlook;
using OutlookExecutor = TordeLor.Engine.Component.Outlook.OutlookExecutor;


namespace TordeLor.Component.Outlook.Properties
{
	public class OutlookComponentInfo : ComponentInfo
	{
    #region Properties
    public override string Id { get { return "Outlook"; } }


    public override string Name { get { return ResourceStrings.AppName; } }


    /// <summary>
    /// Builds a new array on every read, so callers may change the one they get without touching
    /// later results.
    /// </summary>
    public override System.Type[] XmlTypes
    {
      get
      {
        return new System.Type[] {
          typeof(OutlookCheckState),
          typeof(OutlookFolderType),
          typeof(OutlookItemType),
        };
      }
    }


    public override Type[] Iterators
    {
      get
      {
        return new Type[] {
          typeof(OutlookStorageObject),
          typeof(OutlookFolderObject),
          typeof(OutlookItemObject),
          typeof(OutlookMessageObject),
          typeof(OutlookContactObject),
          typeof(OutlookAppointmentObject),
          typeof(OutlookTaskObject),
          typeof(OutlookJournalObject),
          typeof(OutlookNoteObject),
          typeof(OutlookAddressObject),
        };
      }
    }


    /// <summary>
    /// One component serves as main, source and target at the same time.
    /// </summary>
    public override ComponentFlags Flags { get { return ComponentFlags.Main | ComponentFlags.Source | ComponentFlags.Target; } }


    public override CliParameter[] CliParameters
    {
      get
      {
        return new CliParameter[]
        {
          // Path to a schema, e.g. "c:\schemas\my-schema.xml"
          new CliParameter(CliTag.SchemaFilePath, typeof(string), ResourceStrings.CliSchemaFilePath),

          // Outlook objects to run over: folder selections, or addresses for a schema that takes addresses
          new CliParameter(CliTag.Object, typeof(string[]), ResourceStrings.CliObject),
          // Entry ids of single items in the one folder Object gives
          new CliParameter(CliTag.ObjectId, typeof(string[]), ResourceStrings.CliObjectId),

          // Directory paths where system schemas may be found. e.g "SystemSchemas=c:\schemas\system\Outlook.09"
          new CliParameter(CliTag.Schema, typeof(string[]), ResourceStrings.CliSchemas),

          // Schemas referenced by Id, e.g. "UtilityId=22a6cb66-4039-40a0-ba0a-4fe2e459f008"
          new CliParameter(CliTag.UtilityId, typeof(string[]), ResourceStrings.CliUtilityIds),

          new CliParameter(CliTag.Log, typeof(bool), ResourceStrings.CliLog),
        };
      }
    }


    protected override Type ExecutorType { get { return typeof(OutlookExecutor); } }
    #endregion // Properties

    #region Public Members

    /// <summary>
    /// The assembly name combines Id and the platform name, for example
    /// "TordeLor.Component.Outlook.Controls." plus the platform's ToString() plus ".dll".
    /// </summary>
    public override IComponentPropertiesControl CreateControl(string iterator, Platform platform, bool combined = false)
    {
      if (LoadControlAssembly("TordeLor.Component." + Id + ".Controls." + platform.ToString() + ".dll"))
      {
        var types = this.ControlAssembly.GetExportedTypes();
        // Matches by interface name only, and takes the first exported type that has such an
        // interface.
        var type = Array.Find(types, delegate (Type type_) { return type_.GetInterface(typeof(IComponentControlFactory).Name) != null; });
        if (type != null)
        {
          IComponentControlFactory factory = (IComponentControlFactory)Activator.CreateInstance(type);
          return factory.CreateControl(iterator, combined);
        }
        else
          throw new System.NotSupportedException("Properties control for platform " + platform.ToString() + " is not supported by the component Outlook.");
      }
      else
        return base.CreateControl(iterator, platform, combined);
    }


    public override void Initialize()
    {
      // An exception from any step is caught and dropped, so the steps after it, including
      // base.Initialize, are skipped without notice to the caller.
      try
      {
        TordeLor.Engine.PropertyMetadata.Initialize(this.Assembly);
        TordeLor.Engine.Function.Initialize(this.Assembly);

        DebugWriter.Initialize();
        OutlookExecutor.Logon.InitializeMAPI();

        base.Initialize();
      }
      catch (Exception) {}
    }


    public override void Uninitialize()
    {
      // Does nothing unless the component reports itself initialized, so a second call or a call
      // after a failed Initialize is harmless here.
      if (IsInitialized)
      {
        base.Uninitialize();
        // Loader caches for storages and for folders are released separately, one per generic
        // argument.
        OutlookLoaderStorage<OutlookStorageInfo>.DestroyLoaders();
        OutlookLoaderStorage<OutlookFolderInfo >.DestroyLoaders();


        OutlookExecutor.DestroyThreadProperties();

        TordeLor.Engine.Function.Uninitialize(this.Assembly);
        TordeLor.Engine.PropertyMetadata.Uninitialize(this.Assembly);
      }
    }
    #endregion // Public Members
  };
}

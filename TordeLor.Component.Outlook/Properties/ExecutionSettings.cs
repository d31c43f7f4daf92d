/*
 * Holds the component's run settings (log folder, size and mode, schema and library folders, last
 * group and utility ids) and moves them to and from a registry key. The key name is always
 * rootPath plus a backslash plus ComponentInfo.RegistryFileName, split by RegistryHelper into a
 * base key and a subkey name. Load reads everything; LoadLastIds and SaveLastIds touch only the
 * two ids; Save writes everything. Load and Save both fill missing log folder and schema folders
 * with defaults first, and Load writes those defaults back at once.
 */
using System;
using System.Text;

using TordeLor.Common;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Component.Outlook.Properties
{
	public class ExecutionSettings
	{
		#region Properties

		public string[] SchemaFolders { get; set; }


		public string[] LibraryFolders { get; set; }


		public string LogFolder { get; set; }


		public Tracer.Mode LogMode { get; set; }


		public int LogSize { get; set; }


		public Guid LastUtilityId { get; set; }


		public Guid LastGroupId { get; set; }
		#endregion // Properties

		#region Public Members

		/// <summary>
		/// Every method here returns true whatever happens; a missing key leaves properties
		/// unchanged rather than failing.
		/// </summary>
		public bool Load(string rootPath)
		{
			string registryFilePath = rootPath + @"\" + ComponentInfo.RegistryFileName;

			// Only the two folder arrays are cleared, so with no key the defaults step always
			// fills SchemaFolders, while the scalar properties keep whatever values they held
			// before.
			SchemaFolders = null;
			LibraryFolders = null;

			// Resolve registry file path and open key
			string keyName;
			var root = RegistryHelper.GetBaseKeyFromKeyName(registryFilePath, out keyName);
			var key = root.OpenSubKey(keyName);

			if (key != null)
			{
				LogFolder = key.GetString(Tag.LogFolder);
				LogSize = key.GetInt(Tag.LogSize);
				LogMode = key.GetEnum<Tracer.Mode>(Tag.LogMode);
				LastGroupId = key.GetGuid(Tag.LastGroupId);
				LastUtilityId = key.GetGuid(Tag.LastUtilityId);


				// LibraryFolders gets no default later, so it can stay null when the key lacks it.
				SchemaFolders = key.LoadStringArray(Tag.SchemaFolders);
				LibraryFolders = key.LoadStringArray(Tag.LibraryFolders);
			}

      // If defaults were assigned, save the settings to the registry 
			if (UpdateDefaultsIfNeeded())
				Save(rootPath);
			return true;
		}


		/// <summary>
		/// Reads just the last group and utility ids, leaving the other settings untouched and
		/// applying no defaults.
		/// </summary>
		public bool LoadLastIds(string rootPath)
		{
			string registryFilePath = rootPath + @"\" + ComponentInfo.RegistryFileName;

			// Resolve registry file path and open key
			string keyName;
			var root = RegistryHelper.GetBaseKeyFromKeyName(registryFilePath, out keyName);
			var key = root.OpenSubKey(keyName);

			if (key != null)
			{
				LastGroupId = key.GetGuid(Tag.LastGroupId);
				LastUtilityId = key.GetGuid(Tag.LastUtilityId);
			}
			return true;
		}


		public bool Save(string rootPath)
		{
			string registryFilePath = rootPath + @"\" + ComponentInfo.RegistryFileName;


			// Set default values if some of the values was not initialized
			UpdateDefaultsIfNeeded();


			// Resolve registry file path and open key
			string keyName;
			var root = RegistryHelper.GetBaseKeyFromKeyName(registryFilePath, out keyName);
			// CreateSubKey opens the key or creates it if absent, so saving works on first run
			// where Load found nothing.
			var key = root.CreateSubKey(keyName);

			if (key != null)
			{
				key.SetString(Tag.LogFolder, LogFolder);
				key.SetInt(Tag.LogSize, LogSize);
				// Written with the same tags Load reads, so one Save followed by Load gives the
				// same values back.
				key.SetEnum<Tracer.Mode>(Tag.LogMode, LogMode);
				key.SetGuid(Tag.LastGroupId, LastGroupId);
				key.SetGuid(Tag.LastUtilityId, LastUtilityId);
				key.SetStrings(Tag.SchemaFolders, SchemaFolders);
				key.SetStrings(Tag.LibraryFolders, LibraryFolders);

				key.Close();
			}
			return true;
		}


		/// <summary>
		/// Writes only the two ids, so other values in the key remain as they were.
		/// </summary>
		public bool SaveLastIds(string rootPath)
		{
			string registryFilePath = rootPath + @"\" + ComponentInfo.RegistryFileName;

			// Resolve registry file path and open key
			string keyName;
			var root = RegistryHelper.GetBaseKeyFromKeyName(registryFilePath, out keyName);
			var key = root.CreateSubKey(keyName);

			if (key != null)
			{
				key.SetGuid(Tag.LastGroupId, LastGroupId);
				key.SetGuid(Tag.LastUtilityId, LastUtilityId);
				key.Close();
			}
			return true;
		}
		#endregion // Public Members

		#region Private Members

		/// <summary>
		/// Returns true when at least one value was filled, which is how Load decides to save.
		/// </summary>
		private bool UpdateDefaultsIfNeeded()
		{
			bool hasDefaults = false;
			if (String.IsNullOrEmpty(LogFolder))
			{
				// LogMode is reset to None together with the folder, so a key that has a mode but
				// no folder loads with logging off.
				LogFolder = Globals.DefaultLogsFolder;
				LogMode = Tracer.Mode.None;
				hasDefaults = true;
			}

			// Null and empty arrays both count as missing; for example an empty list becomes a
			// one-entry array holding the default user schemas folder.
			if (SchemaFolders == null || SchemaFolders.Length == 0)
			{
				SchemaFolders = new string[] { Globals.DefaultUserSchemasFolder };
				hasDefaults = true;
			}

			return hasDefaults;
		}
		#endregion // Private Members
	};
}

/*
 * Discovers plug-in components. Load scans the product folder's DLLs, creates the first exported
 * ComponentInfo subclass found in each, and keeps them in a static list. Loaded copies that list,
 * and FindBy searches it. Each instance creates executors from ExecutorType. Once
 * LoadControlAssembly has stored an assembly, it can also create properties controls from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TordeLor.Common.UI;

namespace TordeLor.Common
{
	public abstract class ComponentInfo
	{
		private static List<ComponentInfo> components;

		/// <summary>
		/// The key, under a component's settings key, that holds the settings of its runs.
		/// </summary>
		public const string RegistryFileName = "Settings";

		private bool isInitialized;
		private Assembly controlAssembly;

		public abstract string Id { get; }
		public abstract string Name { get; }
		protected abstract Type ExecutorType { get; }

		public static ComponentInfo[] Loaded { get => components == null ? new ComponentInfo[0] : components.ToArray(); }

		public virtual Type[] XmlTypes { get => null; }

		public virtual Type[] Iterators { get => new Type[0]; }

		public virtual ComponentFlags Flags { get => ComponentFlags.None; }

		public virtual Assembly Assembly { get => ExecutorType.Assembly; }

		public virtual string Description { get => string.Empty; }

		public virtual CliParameter[] CliParameters { get => new CliParameter[0]; }

		public bool IsInitialized { get => isInitialized; }
		private void SetIsInitialized(bool value) { isInitialized = value; }

		protected Assembly ControlAssembly { get => controlAssembly; }
		private void SetControlAssembly(Assembly value) { controlAssembly = value; }

		public static void Load()
		{
			// Each call replaces the list, so earlier entries are dropped. If the folder can't be
			// read, the list stays empty rather than null.
			components = new List<ComponentInfo>();

			try
			{
				string[] assembliesFiles = Directory.GetFiles(Globals.ProductFolder, "*.dll");

				foreach (string file in assembliesFiles)
				{
					try
					{
						// Only the first matching exported type per DLL is used. A DLL that fails
						// to load, or whose type can't be created with a parameterless
						// constructor, is skipped silently.
						Type componentInfoType = Array.Find(Assembly.LoadFrom(file).GetExportedTypes(), HasSubClassComponentInfo);

						if (componentInfoType != null) components.Add((ComponentInfo)Activator.CreateInstance(componentInfoType));
					}
					catch { }
				}
			}
			catch { }
		}

		/// <summary>
		/// Matches on ExecutorType's assembly, not on the overridable Assembly property.
		/// </summary>
		public static ComponentInfo FindBy(Assembly assembly) => Utilities.Find(components, e => e.ExecutorType.Assembly == assembly);

		public static ComponentInfo FindBy(string id) => Utilities.Find(components, e => e.Id == id);

		public virtual IComponentPropertiesControl CreateControl(string iterator, Platform platform, bool combined = false)
		{
			// Default for components without controls: a null iterator yields no control, and any
			// named iterator is rejected.
			if (iterator != null) throw new NotSupportedException(iterator.ToString()+" is not supported on: "+platform.ToString()+" platform.");
			else return null;
		}

		public virtual DataCollection CloneProperties(DataCollection data) => data.Clone();

		public IComponentExecutor CreateExecutor() => (IComponentExecutor)Activator.CreateInstance(ExecutorType);

		public virtual void Initialize() { SetIsInitialized(true); }

		public virtual void Uninitialize() { SetIsInitialized(false); }

		protected IComponentPropertiesControl CreateControl(string name = null)
		{
			// Needs a prior successful LoadControlAssembly, because ControlAssembly is read
			// directly. A name is matched against a type's simple name. Without a name, the first
			// exported type implementing IComponentPropertiesControl is taken.
			Type controlType = name != null ? Array.Find(ControlAssembly.GetExportedTypes(), e => e.Name == name) : Array.Find(ControlAssembly.GetExportedTypes(), HasIComponentPropertiesControl);

			if (controlType == null) return null;
			else return (IComponentPropertiesControl)Activator.CreateInstance(controlType);
		}

		/// <returns>If successfully return <see langword="true"/>, otherwise, return <see langword="false"/>.</returns>
		protected bool LoadControlAssembly(string assemblyFile)
		{
			// The assembly is loaded only once. Later calls return true without loading, even when
			// given a different file name.
			if (ControlAssembly == null)
			{
				try { SetControlAssembly(Assembly.LoadFrom(Globals.ProductFolder + Path.DirectorySeparatorChar + assemblyFile)); }
				catch { return false; }
			}

			return true;
		}

		private static bool HasSubClassComponentInfo(Type type) => type.IsSubclassOf(typeof(ComponentInfo));

		private static bool HasIComponentPropertiesControl(Type type) => type.GetInterface(typeof(IComponentPropertiesControl).Name) != null;
	}
}

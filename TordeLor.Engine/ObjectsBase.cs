/*
 * Holds a value format that may contain references and turns it on demand into a typed object,
 * resolving it again whenever the ages of its references change. It also hosts the script root,
 * which owns the block groups and the global objects. RootContext loads and saves the whole tree
 * through its XmlData struct and relinks group blocks after loading. It runs one chosen group: it
 * initializes every object manager and resets block state, runs the group while catching errors
 * into LastError, then de-initializes and resets again. Logging goes through WriteTo, and debugger
 * callbacks go through a handler set with DebugInitialize.
 */
using System;
using System.Runtime.InteropServices;
using TordeLor.Common;

namespace TordeLor.Engine
{
	/// <summary>
	/// Subclasses only supply the concrete object to build; instances come from Create, which picks
	/// the closed TypedResolvable for the requested object type.
	/// </summary>
	public abstract class Resolvable : ISupportXmlData, ISupportReferences
	{
		/// <summary>
		/// Character embedded in format and template strings where a reference is inserted;
		/// StringFormat writes an index right after it when saving.
		/// </summary>
		public const char ReferenceMarker =  (char) 0xFFFC;
		private string format;
		private BaseObject resolved;
		/// <summary>
		/// Sum of the reference ages seen at the last resolve, compared on each Resolve call to
		/// detect changed references.
		/// </summary>
		private ulong versions;
		private Type type;
		private Reference[] references;
		
		public static readonly System.Collections.Generic.List<Type> SupportedTypes = new System.Collections.Generic.List<Type>()
		{
			typeof(StringObject),
			typeof(NumericObject),
			typeof(BooleanObject),
			typeof(FilenameObject)
		};

		protected abstract BaseObject CreateObject();

		public Type Type
		{
			get { return this.type; }
			private set { this.type = value; }
		}
		
		public bool IsEmpty
		{
			get { return string.IsNullOrEmpty(this.format); }
		}

		public string Format
		{
			get { return this.format; }
			set 
			{
				this.format = value;
				// Drops the cached object so the next Resolve rebuilds it from the new format.
				this.resolved = null;
			}
		}

		public Reference[] References
		{
			get { return this.references; }
			set { this.references = value; }
		}

		/// <summary>
		/// Throws if the type does not derive from BaseObject or lacks a public parameterless
		/// constructor, because MakeGenericType checks the TypedResolvable constraints.
		/// </summary>
		public static Resolvable Create(Type type)
		{
			Type genericClass = typeof(TypedResolvable<>);
            Type[] typeArgs = {type};
			Resolvable result = (Resolvable) Activator.CreateInstance(genericClass.MakeGenericType(typeArgs));
			result.Type = type;
			return result;
		}

		public void SetFormat(Object native)
		{
			if (this.resolved == null)
			{
				this.resolved = this.CreateObject();
			}
			// Writes the field directly rather than through the setter, so the cached object
			// created or kept above stays in place.
			this.format = this.resolved.GetResolvableFormat(native);
		}

		/// <summary>
		/// Without references the object is resolved once and cached until Format changes. With
		/// references, the ages of their values are summed on every call, and the object is
		/// resolved again only when the sum changes: ages 3 and 4 give 7; if one becomes 5 the sum
		/// is 8, which differs, so Resolve runs again.
		/// </summary>
		public BaseObject Resolve()
		{
			if (this.resolved == null)
			{
				// Seeding with the maximum makes the first age sum compared below differ in
				// practice, which forces an initial resolve.
				this.versions = ulong.MaxValue;
				this.resolved = this.CreateObject();

				if (this.References == null)
				{
					this.resolved.Resolve(this);
				}
			}

			if (this.References != null)
			{
				ulong version = 0;
				foreach (Reference reference in this.References)
				{
					version += reference.Value.Age;
				}

				if (version != this.versions)
				{
					this.versions = version;

					if (!this.resolved.Resolve(this))
					{
						// A failed resolve clears the cache, so this call returns null and the
						// next call starts over with a fresh object.
						this.resolved = null;
					}
				}
			}

			return this.resolved;
		}

		/// <summary>
		/// Flattens the references nested under each reference; returns an empty list when there
		/// are none.
		/// </summary>
		public System.Collections.Generic.List<Reference> GetReferences()
		{
			System.Collections.Generic.List<Reference> result = new System.Collections.Generic.List<Reference>();
			if(this.References != null)
			foreach (Reference item in this.References)
			{
				result.AddRange(item.GetReferences());
			}
			return result;
		}

		public TordeLor.Common.IXmlData Serialize() { return Resolvable.XmlData.Serialize(this); }

		[System.Serializable]
		[System.Xml.Serialization.XmlType("Resolvable")]
		public class XmlData : TordeLor.Common.IXmlData
		{
			private string type;
			private byte[] format;
			private Reference.XmlData[] references;

			[System.Xml.Serialization.XmlAttribute]
			public string Type
			{
				get { return this.type; }
				set { this.type = value; }
			}
			
			public byte[] Format
			{
				get { return this.format; }
				set { this.format = value; }
			}

			public Reference.XmlData[] References 
			{
				get { return this.references; }
				set { this.references = value; }
			}

			public static Resolvable.XmlData Serialize(Resolvable resolvable)
			{
				Resolvable.XmlData result = new Resolvable.XmlData();
				result.Type = ObjectManager.EncodeType(resolvable.Type);

				if (resolvable.References != null)
				{
					result.References = System.Array.ConvertAll<Reference, Reference.XmlData>(
						resolvable.References, 
						delegate(Reference r) { return (Reference.XmlData)r.Serialize(); });
				}

				// Stored as UTF-16 bytes rather than text, so the marker character travels through
				// XML unchanged; a null format writes no element.
				if (resolvable.Format != null)
				{
					result.Format = System.Text.Encoding.Unicode.GetBytes(resolvable.Format);
				}
				return result;
			}

			public object Deserialize()
			{
				Resolvable resolvable = Resolvable.Create(ObjectManager.DecodeType(this.type));

				// Empty arrays are treated like absent ones, so an empty saved format loads back
				// as null; IsEmpty is true either way.
				if (this.References != null && this.References.Length > 0)
				{
					resolvable.References = System.Array.ConvertAll<Reference.XmlData, Reference>(
						this.References, 
						delegate(Reference.XmlData r) { return (Reference)r.Deserialize(); });
				}

				if (this.Format != null && this.Format.Length > 0)
				{
					resolvable.Format = System.Text.Encoding.Unicode.GetString(this.Format);
				}
				return resolvable;
			}
		}

		/// <summary>
		/// Binds CreateObject to a concrete object type so Create can choose the type at run time.
		/// </summary>
		private sealed class TypedResolvable<OType> : Resolvable
			where OType : BaseObject,new()
		{
			protected override BaseObject CreateObject()
			{
				return new OType();
			}
		}
	}

	/// <summary>
	/// Owns the block groups of a script, its global object manager and the run hooks; the static
	/// Libraries and StaticManager are shared by all instances.
	/// </summary>
	public class RootContext : TordeLor.Common.ISupportXmlData 
	{
		private System.Guid rootId;
		private DebugHandler debugger;
		private ErrorObject lastError;
		private WriteInfoHandler writeInfo;
		private CreateProgressHandler createProgress;
		private CancellationPendingHandler cancellationPending;
		public readonly BlockGroupCollection Groups;
		public static readonly LibraryCollection Libraries;
		public static readonly ObjectManager StaticManager;
		private ObjectManager objectManager;
		private System.Nullable<System.Guid> beginGroupId;
		private System.Nullable<System.Guid> endGroupId;
		private bool isInvalid;
		private TordeLor.Common.LocalizedStrings localization;
		private TordeLor.Common.LoggingLevel loggingLevel;
		private uint lastRun;

		#region Constructor-Destructor

		static RootContext()
		{
			RootContext.Libraries = new LibraryCollection();
			RootContext.StaticManager = new ObjectManager();
		}

		/// <summary>
		/// Passing false leaves GlobalManager null and the root id empty; XmlData.Deserialize uses
		/// this and fills them in itself.
		/// </summary>
		public RootContext(bool createRootGroup)
		{
			this.Groups = new BlockGroupCollection();
			if (createRootGroup)
			{
				this.GlobalManager = new ObjectManager();
				BlockGroup root = new BlockGroup(this);
				this.rootId = root.Id;
				this.Groups.Add(root);
			}
		}
		#endregion

		#region Members
		public TordeLor.Common.WriteInfoHandler WriteInfo
		{
			get { return this.writeInfo; }
			set { this.writeInfo = value; }
		}
		public TordeLor.Common.CreateProgressHandler CreateProgress
		{
			get { return this.createProgress; }
			set { this.createProgress = value; }
		}
		public TordeLor.Common.CancellationPendingHandler CancellationPending
		{
			get { return this.cancellationPending; }
			set { this.cancellationPending = value; }
		}
		public delegate DebugMode DebugHandler(Connector connector);



		public ObjectManager GlobalManager
		{
			get { return this.objectManager; }
			private set { this.objectManager = value; }
		}

		public BlockGroup RootGroup
		{
			get { return this.Groups[this.rootId]; }
		}
		
		public System.Nullable<System.Guid> BeginGroupId
		{
			get { return this.beginGroupId; }
			set { this.beginGroupId = value; }
		}
		
		public System.Nullable<System.Guid> EndGroupId
		{
			get { return this.endGroupId; }
			set { this.endGroupId = value; }
		}

		/// <summary>
		/// Looked up once by name in the global manager and then cached; when no such global
		/// exists, a separate error object is created instead.
		/// </summary>
		public ErrorObject LastError
		{
			get
			{
				if (this.lastError == null)
				{
					this.lastError = (ErrorObject) this.GlobalManager.Find(Resources.LAST_ERROR, 0);
					if (this.lastError == null)
					{
						this.lastError = (ErrorObject) BaseObject.Create(typeof(ErrorObject), Resources.LAST_ERROR, null, null);
					}
				}
				return this.lastError;
			}
		}
		
		public bool IsInvalid
		{
			get { return this.isInvalid; }
			set { this.isInvalid = value; }
		}
		
		public TordeLor.Common.LocalizedStrings Localization
		{
			get { return this.localization; }
			set { this.localization = value; }
		}
		
		internal  TordeLor.Common.LoggingLevel  LoggingLevel
		{
			get { return this.loggingLevel; }
			private set { this.loggingLevel = value; }
		}
		
		internal uint LastRun
		{
			get { return this.lastRun; }
			set { this.lastRun = value; }
		}
		#endregion

		[System.Xml.Serialization.XmlType("RootContext")]
		public struct XmlData : TordeLor.Common.IXmlData
		{
			[System.Xml.Serialization.XmlAttribute]
			public string RootId;
			[System.Xml.Serialization.XmlAttribute]
			public string BeginId;
			[System.Xml.Serialization.XmlAttribute]
			public string EndId;
			public ObjectManager.XmlData Globals;
			public System.Collections.Generic.List<BlockGroup.XmlData> Groups;

			public static RootContext.XmlData Serialize(RootContext root)
			{
				RootContext.XmlData result = new RootContext.XmlData();
				result.RootId = root.rootId.ToString();
				
				if (root.BeginGroupId != null)
				{
					result.BeginId = root.BeginGroupId.Value.ToString();
				}
				
				if (root.EndGroupId != null)
				{
					result.EndId = root.EndGroupId.Value.ToString();
				}

				result.Globals = (ObjectManager.XmlData) root.GlobalManager.Serialize();
				System.Collections.Generic.List<BlockGroup.XmlData> groups = new System.Collections.Generic.List<BlockGroup.XmlData>();
				foreach (BlockGroup group in root.Groups)
				{
					// Groups carrying a LibraryId are skipped, so only the script's own groups are
					// saved; with none, Groups stays null and is left out of the XML.
					if (group.LibraryId == null)
					{
						groups.Add((BlockGroup.XmlData) group.Serialize());
					}
				}

				if (groups.Count > 0)
				{
					result.Groups = groups;
				}
				return result;
			}

			public object Deserialize()
			{
				RootContext result = new RootContext(false);
				result.GlobalManager = this.Globals != null ? (ObjectManager) this.Globals.Deserialize() : new ObjectManager();
				if(this.Groups != null)
				{
					foreach (BlockGroup.XmlData groupData in this.Groups)
					{
						result.Groups.Add(groupData.Deserialize(result));
					}

					// Links are restored in a second pass, after every group is loaded, because a
					// group block may point to a group that appears later in the list; blocks
					// already linked or tied to a library are left alone.
					foreach (BlockGroup group in result.Groups)
					{
						foreach (BaseBlock block in group.Blocks)
						{
							GroupBlock link = block as GroupBlock;
							if (link != null && link.LinkedGroup == null && link.LibraryId == System.Guid.Empty)
							{
								BlockGroup linkedGroup;
								if (result.Groups.TryGetValue(link.GroupId, out linkedGroup))
								{
									link.SetLinkedGroup(linkedGroup);
								}
							}
						}
					}
					
					result.rootId = new System.Guid(this.RootId);
					if (!string.IsNullOrEmpty(this.BeginId))
					{
						result.BeginGroupId = new System.Guid(this.BeginId);
					}

					if (!string.IsNullOrEmpty(this.EndId))
					{
						result.EndGroupId = new System.Guid(this.EndId);
					}
				}
				return result;
			}
		}
		
		public static RootContext Deserialize(System.IO.Stream stream)
		{
			// The serializer is built with the library XML types so blocks defined by libraries
			// can be read; the lock makes loads sharing the same serializer instance run one after
			// another.
			System.Xml.Serialization.XmlSerializer serializer = TordeLor.Common.SerializerFactory.Get(typeof(RootContext.XmlData), Library.XmlTypes);
			lock (serializer)
			{
				return (RootContext)((RootContext.XmlData)serializer.Deserialize(stream)).Deserialize();
			}
		}
		
		public void SetExternal(string name, object native)
		{
			this.GlobalManager.Find(name, ObjectFlags.External).Native = native;
		}
		
		/// <summary>
		/// With exactValue the value goes to Parse; otherwise a failed TryParse raises an
		/// ErrorObject.Exception naming the value and the object. Nothing happens when no external
		/// global has that name.
		/// </summary>
		public void SetExternal(string name, string value, bool exactValue)
		{
			BaseObject global = this.GlobalManager.Find(name, ObjectFlags.External);
			if (global != null)
			{
				if (exactValue)
				{
					global.Parse(value);
				}
				else
				{
					if (!global.TryParse(value))
					{
						throw new ErrorObject.Exception(new System.Exception(
							"Unable to parse external value \"" + value + "\" for object : \"" + name + "\""));
					}
				}
			}
		}

		public ConnectorType Run(RunGroup runGroup, TordeLor.Common.LoggingLevel loggingLevel, DebugMode debugMode = DebugMode.None)
		{
			// A begin or end run with no such group configured returns Output at once, without
			// logging, initialization or reset.
			if ((runGroup == RunGroup.Begin && this.BeginGroupId == null)
				|| (runGroup == RunGroup.End && this.EndGroupId == null))
			{
				return ConnectorType.Output;
			}

			this.LoggingLevel = loggingLevel;
			// Reset to zero before the run; WriteTo puts this value in front of every log line.
			this.LastRun = 0;
			if (this.LoggingLevel >= TordeLor.Common.LoggingLevel.Debug)
			{
				 this.WriteTo(Resources.BEGINNING_RUN, new object[2]{runGroup.ToString(), this.rootId.ToString()});
			}
			int start = System.Environment.TickCount;

			//prepare for running (initialization)
			RootContext.StaticManager.Initialize(false, false);
			// Every object manager is initialized and every block's run state cleared before the
			// group runs. The same steps run again with true afterwards, whatever the outcome,
			// because all exceptions from the run are caught below.
			this.GlobalManager.Initialize(false, false);
			foreach (BlockGroup group in this.Groups)
			{
				group.ObjectManager.Initialize(false, false);
				foreach (BaseBlock block in group.Blocks)
				{
					block.ResetRunState();
				}
			}

			//run selected block-group
			ConnectorType result;
			try
			{
				BlockGroup runGroupItem;
				switch (runGroup)
				{
					case RunGroup.Begin:
						runGroupItem = this.Groups[this.BeginGroupId.Value];
						break;
					case RunGroup.End:
						runGroupItem = this.Groups[this.EndGroupId.Value];
						break;
					default:
						runGroupItem = this.RootGroup;
						break;
				}
				result = runGroupItem.Run(debugMode);
			}
			catch (ErrorObject.Exception ex)
			{
				// Script errors are kept as they are, and other exceptions are recorded through
				// SetSystem; both make the run return Error.
				this.LastError.Native = ex;
				result = ConnectorType.Error;
			}
			catch (System.Exception ex)
			{
				this.LastError.SetSystem(ex);
				result = ConnectorType.Error;
			}

			//de-initialization
			RootContext.StaticManager.Initialize(true, false);
			this.GlobalManager.Initialize(true, false);
			foreach (BlockGroup group in this.Groups)
			{
				group.ObjectManager.Initialize(true, false);
				foreach (BaseBlock block in group.Blocks)
				{
					block.ResetRunState();
				}
			}

			if (this.LoggingLevel >= TordeLor.Common.LoggingLevel.Errors && result == ConnectorType.Error)
			{
				System.Exception ex = (System.Exception)this.LastError.Native;
				if (ex is ErrorObject.Exception)
				{
					// The wrapper is removed so the logged text shows the underlying exception.
					ex = ex.InnerException;
				}
				this.WriteTo("{0}", new object[1]{this.LastError.ToString() + System.Environment.NewLine 
					+ TordeLor.Common.Utilities.GetFullExceptionText(ex, false)});
			}

			if (this.LoggingLevel >= TordeLor.Common.LoggingLevel.Debug)
			{
				// TickCount is in milliseconds, so 2500 elapsed is logged as 2.5 seconds.
				this.WriteTo(Resources.RUN_COMPLETE, 
					new object[3]{this.rootId.ToString(), result, (Environment.TickCount - start) / 1000.0});
			}
			return result;
		}
		
		/// <summary>
		/// Every group is registered even after one fails. The result is false if any group failed,
		/// and IsInvalid turns true if any group is invalid; IsInvalid is never cleared here.
		/// </summary>
		public bool Register()
		{
			bool result = true;
			// A copy, since registering a library group block adds the library's group to Groups.
			foreach (BlockGroup group in new System.Collections.Generic.List<BlockGroup>(this.Groups))
			{
				if (!group.Register())
				{
					//set the result
					result = false;
				}

				if (group.IsInvalid)
				{
					this.IsInvalid = true;
				}
			}
			return result;
		}
		
		public TordeLor.Common.IXmlData Serialize() { return RootContext.XmlData.Serialize(this); }

		public void DebugInitialize(DebugHandler handler)
		{
			this.debugger = handler;
		}

		/// <summary>
		/// Counts the blocks entered during a run; the count leads every log line.
		/// </summary>
		internal void OnBlockEntering()
		{
			this.LastRun++;
		}

		/// <summary>
		/// Asks the runtime to hold back blocking garbage collections while blocks run.
		/// </summary>
		internal void PreventCollectSwapWhileRunning()
		{
			System.Runtime.GCSettings.LatencyMode = System.Runtime.GCLatencyMode.SustainedLowLatency;
		}

		internal void WriteTo(string message, object[] args)
		{
			// Puts LastRun and a space in front of the string.Format result.
			TordeLor.Common.Tracer.Write(this.LastRun.ToString() + ' ' +  string.Format(message, args));
		}

		/// <summary>
		/// Returns None when no debugger is set; connectors of a FinishBlock return Continue
		/// without calling the handler.
		/// </summary>
		internal DebugMode WriteTo(Connector connector)
		{
			if (this.debugger != null)
			{
				if (connector.Block is FinishBlock)
				{
					return DebugMode.Continue;
				}
				return this.debugger(connector);
			}
			return DebugMode.None;
		}
	}
}

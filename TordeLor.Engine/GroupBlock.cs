/*
 * A block that runs another block group: one of the script (GroupId) or one kept in a library
 * package (LibraryId and GroupId), which RootContext.Libraries loads into the root when the block
 * registers. Its outputs are the types of the group's linked finish blocks. Each parameter, keyed by the name of an
 * object of the group, hands a value in before the run; a parameter bound to a Reference gets the
 * group object's value back afterwards.
 */
using System;
using System.Xml.Serialization;
using TordeLor.Common;

namespace TordeLor.Engine
{
	public class GroupBlock : BaseBlock
	{
		public const string DataParameters = "Parameters";

		private Guid groupId;
		private Guid libraryId;
		private BlockGroup linkedGroup;

		public GroupBlock() { }

		/// <summary>
		/// A block running the given group of the same script.
		/// </summary>
		public GroupBlock(BlockGroup parent, BlockGroup group) : base(parent)
		{
			SetLinkedGroup(group);
			AddOutputs(group);
		}

		/// <summary>
		/// A block running a group of a library; the library is looked up in RootContext.Libraries.
		/// </summary>
		public GroupBlock(BlockGroup parent, Guid libraryId, Guid groupId) : base(parent)
		{
			this.libraryId = libraryId;
			this.groupId = groupId;
			if (Register())
				AddOutputs(linkedGroup);
		}

		public Guid GroupId { get { return groupId; } }

		/// <summary>
		/// Guid.Empty for a group of the script itself.
		/// </summary>
		public Guid LibraryId { get { return libraryId; } }

		public BlockGroup LinkedGroup { get { return linkedGroup; } }

		public GroupParameterCollection Parameters
		{
			get { return Data.Get<GroupParameterCollection>(DataParameters); }
		}

		internal void SetLinkedGroup(BlockGroup group)
		{
			linkedGroup = group;
			groupId = group.Id;
		}

		private void AddOutputs(BlockGroup group)
		{
			// Only the finish blocks the group can reach are outcomes of the block.
			foreach (FinishBlock finish in group.Blocks.FinishBlocks)
				if (Utilities.Contains<Connector>(finish.Connectors, c => c.External != null))
					Connectors.Add(new Connector(this, (ConnectorType)finish.Data[d.ay(-4474688)]));
		}

		public override bool IsInvalid
		{
			get
			{
				if (linkedGroup == null)
					return true;
				if (Utilities.Contains<Connector>(Connectors, c => c.Type != ConnectorType.Error && c.Type != ConnectorType.Input && c.External == null))
					return true;
				return base.IsInvalid;
			}
		}

		/// <summary>
		/// Loads a library group into the root the first time, then binds the parameters.
		/// </summary>
		public override bool Register()
		{
			if (linkedGroup == null && libraryId != Guid.Empty)
			{
				RootContext root = Parent.Root;
				BlockGroup group;
				Library library;
				if (root.Groups.TryGetValue(groupId, out group))
					linkedGroup = group;
				else if (RootContext.Libraries.TryGetValue(libraryId, out library))
					linkedGroup = library.Get(root, groupId);
			}
			return base.Register() && linkedGroup != null;
		}

		public override Connector Run(Connector input, DebugMode debugMode)
		{
			GroupParameterCollection parameters = Parameters;
			if (parameters != null)
			{
				foreach (FunctionBlock.Parameter parameter in parameters)
				{
					BaseObject inner = linkedGroup.ObjectManager.Find(parameter.Id);
					if (inner != null)
						inner.Native = parameter.Value.Native;
				}
			}

			ConnectorType result = linkedGroup.Run(debugMode == DebugMode.StepInto || debugMode == DebugMode.Continue ? debugMode : DebugMode.None);

			if (parameters != null)
			{
				foreach (FunctionBlock.Parameter parameter in parameters)
				{
					BaseObject inner = linkedGroup.ObjectManager.Find(parameter.Id);
					if (inner != null && parameter.Reference != null && parameter.Resolvable == null)
						parameter.Reference.Value.Native = inner.Native;
				}
			}

			return Connectors[result];
		}

		public override IXmlData Serialize() { return XmlData.Serialize(this, new XmlData()); }

		[Serializable]
		[XmlType("GroupBlock")]
		public new class XmlData : BaseBlock.XmlData
		{
			private string groupId;
			private string libraryId;

			[XmlAttribute]
			public string GroupId
			{
				get { return groupId; }
				set { groupId = value; }
			}

			[XmlAttribute]
			public string LibraryId
			{
				get { return libraryId; }
				set { libraryId = value; }
			}

			public static XmlData Serialize(GroupBlock block, XmlData data)
			{
				BaseBlock.XmlData.Serialize(block, data);
				data.GroupId = block.GroupId.ToString();
				if (block.LibraryId != Guid.Empty)
					data.LibraryId = block.LibraryId.ToString();
				return data;
			}

			/// <summary>
			/// The linked group is set by RootContext once all groups are loaded.
			/// </summary>
			public override BaseBlock Deserialize(BlockGroup parent)
			{
				GroupBlock block = new GroupBlock();
				block.groupId = new Guid(GroupId);
				if (!string.IsNullOrEmpty(LibraryId))
					block.libraryId = new Guid(LibraryId);
				return Deserialize(block, parent);
			}
		}
	}

	/// <summary>
	/// The parameters of a group block, keyed by the name of the group's object each one sets.
	/// </summary>
	public class GroupParameterCollection :
		System.Collections.ObjectModel.KeyedCollection<string, FunctionBlock.Parameter>,
		ISupportXmlData, ISupportReferences
	{
		public System.Collections.Generic.List<Reference> GetReferences()
		{
			System.Collections.Generic.List<Reference> references = new System.Collections.Generic.List<Reference>();
			foreach (FunctionBlock.Parameter parameter in this)
				references.AddRange(parameter.GetReferences());
			return references;
		}

		public IXmlData Serialize() { return XmlData.Serialize(this); }

		protected override string GetKeyForItem(FunctionBlock.Parameter item) { return item.Id; }

		[Serializable]
		[XmlType("GroupParameters")]
		public class XmlData : System.Collections.Generic.List<FunctionBlock.Parameter.XmlData>, IXmlData
		{
			public static XmlData Serialize(GroupParameterCollection parameters)
			{
				XmlData data = new XmlData();
				foreach (FunctionBlock.Parameter parameter in parameters)
					data.Add(FunctionBlock.Parameter.XmlData.Serialize(parameter));
				return data;
			}

			public object Deserialize()
			{
				GroupParameterCollection parameters = new GroupParameterCollection();
				foreach (FunctionBlock.Parameter.XmlData parameter in this)
					parameters.Add((FunctionBlock.Parameter)parameter.Deserialize());
				return parameters;
			}
		}
	}
}

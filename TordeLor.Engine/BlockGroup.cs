/*
 * Represents a workflow as a group of blocks and runs it by following connectors from the start
 * block until it reaches a connector with no external link, then returns that connector's type.
 * Between blocks, Run asks the root context about cancellation, tracing and debug stepping. The
 * nested XmlData class saves a group's identity, object manager and blocks. It loads them back in
 * two passes: first it recreates the blocks and indexes their connectors by id, then it links each
 * connector to its saved partner.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TordeLor.Common;

namespace TordeLor.Engine
{
    public partial class BlockGroup : ISupportXmlData
    {
        public readonly BlockCollection Blocks = new BlockCollection();
        
        private bool invalid;
        private RootContext root;
        private Guid id;
        private Guid? libraryId;
        private string name;
        private ObjectManager manager;

        /// <summary>
        /// Leaves id, root and manager unset and adds no blocks; when loading, XmlData.Deserialize
        /// fills these in and the saved block list supplies the start and finish blocks.
        /// </summary>
        public BlockGroup() { }

        public BlockGroup(RootContext root)
        {
            SetId(Guid.NewGuid());
            SetRoot(root);
            SetManager(new ObjectManager());

            // Adding the start block sets Blocks.Start; one finish block follows for each of the
            // Output, Yes, No and Error outcomes.
            Blocks.Add(new StartBlock(this));
            Blocks.Add(new FinishBlock(ConnectorType.Output, this));
            Blocks.Add(new FinishBlock(ConnectorType.Yes, this));
            Blocks.Add(new FinishBlock(ConnectorType.No, this));
            Blocks.Add(new FinishBlock(ConnectorType.Error, this));
        }

        public bool IsInvalid
        {
            get { return invalid; }
        }

        private void SetInvalid(bool value)
        {
            invalid = value;
        }

        public RootContext Root
        {
            get { return root; }
        }

        internal void SetRoot(RootContext value)
        {
            root = value;
        }

        public Guid Id
        {
            get { return id; }
        }

        private void SetId(Guid value)
        {
            id = value;
        }

        public Guid? LibraryId
        {
            get { return libraryId; }
            set { libraryId = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public ObjectManager ObjectManager
        {
            get { return manager; }
        }

        private void SetManager(ObjectManager value)
        {
            manager = value;
        }

        /// <summary>
        /// The loop stops when a block returns null, giving None, or returns a connector whose
        /// External is null, giving that connector's type; for example, an unlinked Yes connector
        /// returned by the last block makes Run return Yes.
        /// </summary>
        public ConnectorType Run(DebugMode debugMode)
        {
            GroupBlock lastGroup = null;

            // The start block gets null as its incoming connector.
            Connector connector = Blocks.Start.Run(null, debugMode);
            while (connector != null && connector.External != null)
            {
                // Cancellation is checked only before each block, not while one is running; a null
                // delegate means it is never requested.
                if (Root.CancellationPending != null && Root.CancellationPending())
                {
                    throw new ErrorObject.Exception() { Type = ErrorType.Cancelled };
                }

                BaseBlock block = connector.External.Block;

                if (Root.LoggingLevel >= LoggingLevel.Full)
                {
                    GroupBlock blockGroup = block as GroupBlock;
                    lastGroup = blockGroup;
                    // Trace label: for a group block it is empty when the block has a library id
                    // and otherwise the linked group's name; for other blocks it is the stored
                    // Trigraph value.
                    string groupId = lastGroup != null ? (lastGroup.LibraryId != Guid.Empty ? string.Empty : lastGroup.LinkedGroup.Name) : block.Data.Get<string>(Strings.Trigraph);
                    // Only the first character of the block's type name is traced.
                    Root.WriteTo(Strings.Trace_BlockId, new object[] { block.GetType().Name[0], groupId });
                }

                // In None or StepOut mode the root is not consulted. In any other mode the root is
                // asked about the outgoing connector and, unless that answer is StepOut, also
                // about the incoming connector it leads to; a Stop answer from either ends the run
                // with None.
                switch (debugMode)
                {
                    default:
                        debugMode = Root.WriteTo(connector);
                        
                        if (debugMode == DebugMode.Stop) return ConnectorType.None;
                        if (debugMode != DebugMode.StepOut)
                        {
                            debugMode = Root.WriteTo(connector.External);
                            if (debugMode == DebugMode.Stop) return ConnectorType.None;
                        }
                        
                        break;

                    case DebugMode.None:
                    case DebugMode.StepOut:
                        break;
                        
                }

                // The mode as updated above is passed to the block and carried into the next
                // iteration.
                connector = block.Run(connector.External, debugMode);

                if (Root.LoggingLevel >= LoggingLevel.Full)
                {
                    Root.WriteTo(Strings.Trace_BlockEnded, new object[] { block.GetType().Name[0], connector == null ? ConnectorType.None.ToString() : connector.Type.ToString() });
                }
            }

            if (connector == null) return ConnectorType.None;

            return connector.Type;
        }

        /// <summary>
        /// Every block is registered even after one fails, and the result is false if any failed;
        /// any invalid block marks the whole group invalid, and nothing here resets that flag.
        /// </summary>
        public bool Register()
        {
            bool success = true;
            foreach (BaseBlock block in Blocks)
            {
                if (!block.Register()) success = false;
                if (block.IsInvalid)
                {
                    SetInvalid(true);
                }
            }
            return success;
        }

        public IXmlData Serialize()
        {
            // Passing false writes the id, name and manager as well as the blocks.
            return XmlData.Serialize(this, false);
        }

        [XmlType("BlockGroup")]
        public partial class XmlData : IXmlData
        {
            private string id;
            private string name;
            private ObjectManager.XmlData manager;
            private List<BaseBlock.XmlData> blocks;

            [XmlAttribute]
            public string Id
            {
                get { return id; }
                set { id = value; }
            }

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            public ObjectManager.XmlData Manager
            {
                get { return manager; }
                set { manager = value; }
            }

            public List<BaseBlock.XmlData> Blocks
            {
                get { return blocks; }
                set { blocks = value; }
            }

            public static XmlData Serialize(BlockGroup group, bool blocksOnly)
            {
                // With blocksOnly true, only Blocks is filled and Id, Name and Manager stay null.
                XmlData data = new XmlData();
                if (!blocksOnly)
                {
                    data.Id = group.Id.ToString();
                    data.Name = group.Name;
                    data.Manager = ObjectManager.XmlData.Serialize(group.ObjectManager);
                }
                data.Blocks = new List<BaseBlock.XmlData>();
                foreach (BaseBlock block in group.Blocks)
                {
                    // The cast assumes each block serializes to BaseBlock.XmlData.
                    data.Blocks.Add((BaseBlock.XmlData)block.Serialize());
                }
                return data;
            }

            public void Deserialize(BlockGroup group)
            {
                // Maps saved connector ids to recreated connectors; ids must be unique across the
                // whole group, because Dictionary.Add throws on a duplicate.
                Dictionary<int, Connector> connections = new Dictionary<int, Connector>();

                // blocks must be added in the same order as when they were saved
                foreach (BaseBlock.XmlData xmlData in Blocks)
                {
                    BaseBlock block = xmlData.Deserialize(group);
                    group.Blocks.Add(block);
                    foreach (Connector connector in block.Connectors)
                    {
                        connections.Add(connector.Id, connector);
                    }
                }

                // now link connectors
                foreach (BaseBlock.XmlData xmlData in Blocks)
                {
                    if (xmlData.Connectors != null)
                    {
                        foreach (Connector.XmlData connectorData in xmlData.Connectors)
                        {
                            // An ExternalId of 0 marks an unlinked connector, and an id not found
                            // in the map throws. Each saved connector sets only its own External,
                            // so a link in both directions comes back only if both sides stored
                            // each other's id.
                            if (connectorData.ExternalId != 0)
                            {
                                connections[connectorData.Id].External = connections[connectorData.ExternalId];
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Builds a new group and sets its root, its id parsed from the saved string, its name
            /// and its manager before loading blocks into it; Manager must not be null here, so
            /// data saved with blocksOnly cannot be loaded this way.
            /// </summary>
            public BlockGroup Deserialize(RootContext root)
            {
                BlockGroup group = new BlockGroup();
                group.SetRoot(root);
                group.SetId(new Guid(Id));
                group.Name = Name;
                group.SetManager((ObjectManager)Manager.Deserialize());
                Deserialize(group);
                return group;
            }
        }
    }
}

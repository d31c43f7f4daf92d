using System;
using System.IO;
using TordeLor.Common;
using TordeLor.Common.Files;

namespace TordeLor.Engine
{
    /// <summary>
    /// Provides methods for process management.
    /// </summary>
    public abstract class ComponentExecutor : IComponentExecutor
    {
        bool nl;
        bool cliMode;
        CancellationPendingHandler cancellationPending;
        CreateProgressHandler createProgress;
        WriteInfoHandler writeInfo;
        DataCollection properties;
        ExecutorRule[] rules;

        /// <summary>
        /// Executes process operations defined by implmented component.
        /// </summary>
        public abstract void Run();

        /// <summary>
        /// Gets or sets a value indicationg whether a new line character needs to be written.
        /// </summary>
        public bool NewLine
        {
            get { return this.nl; }
            set { this.nl = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the process is run in command line interface mode.
        /// </summary>
        protected bool CliMode
        {
            get { return this.cliMode; }
        }

        void SetCliModeInternal(bool value)
        {
            this.cliMode = value;
        }

        /// <summary>
        /// Gets event that is raised during the work to check whethet it should be aborted.
        /// </summary>
        protected CancellationPendingHandler CancellationPending
        {
            get { return this.cancellationPending; }
        }

        /// <summary>
        /// Sets the cancellation pending handler.
        /// </summary>
        /// <param name="value">The new cancellation pending handler.</param>
        void SetCancellationPendingInternal(CancellationPendingHandler value)
        {
            this.cancellationPending = value;
        }

        /// <summary>
        /// Gets event that is raised when progress needs to be created for the work.
        /// </summary>
        protected CreateProgressHandler CreateProgress
        {
            get { return this.createProgress; }
        }

        void SetCreateProgressInternal(CreateProgressHandler value)
        {
            this.createProgress = value;
        }

        /// <summary>
        /// Gets the method that writes information during the work.
        /// </summary>
        protected WriteInfoHandler WriteInfo
        {
            get { return this.writeInfo; }
        }

        /// <summary>
        /// Sets the write information handler.
        /// </summary>
        /// <param name="value">The new write information handler.</param>
        void SetWriteInfoInternal(WriteInfoHandler value)
        {
            this.writeInfo = value;
        }

        /// <summary>
        /// Gets the properties of the block.
        /// </summary>
        protected DataCollection Properties
        {
            get { return this.properties; }
        }

        /// <summary>
        /// Sets the collection that contains block properties.
        /// </summary>
        /// <param name="value">The new collection.</param>
        void SetPropertiesInternal(DataCollection value)
        {
            this.properties = value;
        }

        /// <summary>
        /// Gets execution rules defined in the schema.
        /// </summary>
        protected ExecutorRule[] Rules
        {
            get { return this.rules; }
        }

        void SetRulesInternal(ExecutorRule[] value)
        {
            this.rules = value;
        }

        /// <summary>
        /// Initializes the object that executes operations.
        /// </summary>
        /// <param name="properties">Block properties.</param>
        /// <param name="rules">Execution rules.</param>
        /// <param name="createProgress">Function to create progress display.</param>
        /// <param name="cancellationPending">Function to check whether work should be aborted.</param>
        /// <param name="writeInfo">Function to write information.</param>
        /// <param name="cliMode">Value indicating whether the process is run in command line interface mode.</param>
        public void Initialize(DataCollection properties,
            ExecutorRule[] rules,
            CreateProgressHandler createProgress,
            CancellationPendingHandler cancellationPending,
            WriteInfoHandler writeInfo,
            bool cliMode)
        {
            this.SetCliModeInternal(cliMode);
            this.SetPropertiesInternal(properties ?? new DataCollection());
            this.SetRulesInternal(rules ?? new ExecutorRule[0]);
            this.SetCreateProgressInternal(createProgress);
            this.SetCancellationPendingInternal(cancellationPending);
            this.SetWriteInfoInternal(writeInfo);
        }

        /// <summary>
        /// The root context of the schema file, its progress, info and cancellation going to this executor's.
        /// </summary>
        protected RootContext OpenSchema(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Schema file not found: " + path, path);
            }
            RootContext root;
            using (SchemaFile schema = SchemaFile.Open(path))
            using (Stream native = schema.ReadNative())
            {
                root = RootContext.Deserialize(native);
            }
            root.WriteInfo = WriteInfo;
            root.CreateProgress = CreateProgress;
            root.CancellationPending = CancellationPending;
            return root;
        }

        /// <summary>
        /// Sets the externals in the root context.
        /// </summary>
        /// <param name="root">Root context.</param>
        /// <param name="externals">Collection of block externals.</param>
        /// <param name="input">List of objects.</param>
        protected void SetExternals(RootContext root, SchemaExternals externals, object input)
        {
            foreach (var external in externals)
            {
                if (external.Name == SchemaExternals.ExtendedName)
                {
                    root.SetExternal(external.Name, input);
                    continue;
                }

                if (external.Value != null)
                {
                    string value = external.Value;
                    if (external.Macros != null && root.GlobalManager.Find(
                        external.Name, ObjectFlags.External) is StringObject)
                    {
                        foreach (var macro in external.Macros)
                        {
                            string expanded = Expand(macro);
                            if (expanded != null)
                            {
                                value = value.Replace(macro.Original, expanded);
                            }
                        }
                    }

                    root.SetExternal(external.Name, value, !CliMode);
                }
                else if (this.Properties != null)
                {
                    object block = this.Properties.Get<object>(external.Name);
                    if (block is string)
                    {
                        root.SetExternal(
                            external.Name, 
                            (string)block,
                            !this.CliMode);
                    }
                    else if (block != null)
                    {
                        throw new Exception(Resources.ExceptionUnsupportedExternalBlock + external.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Expands the specified macro into its value.
        /// </summary>
        /// <param name="macro">Macro to expand.</param>
        /// <returns>Expanded value.</returns>
        protected virtual string Expand(Macro macro)
        {
            return macro.Expand(false);
        }
    }
}

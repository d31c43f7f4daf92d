/*
 * Runs a registered built-in Function as a workflow block and holds the named inputs it is called
 * with. Each Parameter gets its value from either a Resolvable or a Reference. The block keeps its
 * parameters in a FunctionParameterCollection under the DataParameters key of its Data. IsInvalid
 * checks that the outputs are connected and the required parameters are bound; Run calls the
 * handler and follows the connector it returns, turning ordinary exceptions into the Error output.
 * Saving writes the component and function ids, and loading looks the Function up again through
 * Function.FindBy, keeping the ids even when it is not found.
 */
namespace TordeLor.Engine;

public partial class FunctionBlock : BaseBlock
{
    public partial class Parameter : TordeLor.Common.ISupportXmlData, ISupportReferences
    {
        /// <summary>
        /// Either field can supply the value; Resolvable takes precedence when both are set.
        /// </summary>
        private Reference? reference;
        private Resolvable? resolvable;
        private System.Type? type;
        private string id;

        public System.Type? Type
        {
            get
            {
                return this.type;
            }

            set
            {
                this.type = value;
            }
        }

        public string Id
        {
            get
            {
                return this.id;
            }

            private set
            {
                this.id = value;
            }
        }

        public Reference? Reference
        {
            get
            {
                return this.reference;
            }

            set
            {
                this.reference = value;
            }
        }

        public Resolvable? Resolvable
        {
            get
            {
                return this.resolvable;
            }

            set
            {
                this.resolvable = value;
            }
        }

        /// <summary>
        /// Resolve is used when a Resolvable is set; otherwise Reference must be non-null, which
        /// GetParameter guarantees for the parameters it returns.
        /// </summary>
        public BaseObject Value
        {
            get
            {
                return this.Resolvable == null ? this.Reference!.Value : this.Resolvable.Resolve()!;
            }
        }

        /// <summary>
        /// Collects the direct Reference and then any references the Resolvable holds; an unbound
        /// parameter gives an empty list.
        /// </summary>
        public System.Collections.Generic.List<Reference> GetReferences()
        {
            System.Collections.Generic.List<Reference> references = [];

            if (this.Reference != null)
            {
                references.Add(this.Reference);
            }

            if (this.Resolvable != null)
            {
                references.AddRange(this.Resolvable.GetReferences());
            }

            return references;
        }

        public TordeLor.Common.IXmlData Serialize()
        {
            return XmlData.Serialize(this);
        }

        [System.Serializable]
        [System.Xml.Serialization.XmlTypeAttribute("FunctionParameter")]
        public class XmlData : TordeLor.Common.IXmlData
        {
            private string? id;
            private string? type;
            private Reference.XmlData? reference;
            private Resolvable.XmlData? resolvable;

            [System.Xml.Serialization.XmlAttributeAttribute()]
            public string? Id
            {
                get
                {
                    return this.id;
                }

                set
                {
                    this.id = value;
                }
            }

            [System.Xml.Serialization.XmlAttributeAttribute()]
            public string? Type
            {
                get
                {
                    return this.type;
                }

                set
                {
                    this.type = value;
                }
            }

            public Reference.XmlData? Reference
            {
                get
                {
                    return this.reference;
                }

                set
                {
                    this.reference = value;
                }
            }

            public Resolvable.XmlData? Resolvable
            {
                get
                {
                    return this.resolvable;
                }

                set
                {
                    this.resolvable = value;
                }
            }

            public static XmlData Serialize(Parameter parameter)
            {
                XmlData data = new()
                {
                    Id = parameter.Id
                };

                if (parameter.Type != null)
                {
                    // The type is written through ObjectManager's encoding so that Deserialize can
                    // decode it back.
                    data.Type = ObjectManager.EncodeType(parameter.Type);
                }

                if (parameter.Reference != null)
                {
                    data.Reference = (Reference.XmlData?)parameter.Reference.Serialize();
                }

                if (parameter.Resolvable != null)
                {
                    data.Resolvable = (Resolvable.XmlData?)parameter.Resolvable.Serialize();
                }

                return data;
            }

            /// <summary>
            /// When a Resolvable was saved, the type comes from it and the saved Type attribute is
            /// ignored. Otherwise the Type attribute is decoded and the Reference, if there is one,
            /// is restored. Id must be present.
            /// </summary>
            public object Deserialize()
            {
                Parameter parameter = new(this.Id!);

                if (this.Resolvable != null)
                {
                    Resolvable resolvable = (Resolvable)this.Resolvable.Deserialize();

                    parameter.Type = resolvable.Type;
                    parameter.Resolvable = resolvable;
                }
                else
                {
                    parameter.Type = ObjectManager.DecodeType(this.Type!);

                    if (this.Reference != null)
                    {
                        parameter.Reference = (Reference)this.Reference.Deserialize();
                    }
                }

                return parameter;
            }
        }
    }

    public const string DataParameters = "Parameters";

    /// <summary>
    /// These hold the saved ids only for use when no Function could be resolved; the public
    /// properties prefer the live Function.
    /// </summary>
    private string? functionId;
    private string? componentId;
    private Function? function;

    /// <summary>
    /// One connector is created for each entry of the function's Connectors, in order, so the
    /// block's outputs match what Initialize registered, including the final Error.
    /// </summary>
    public FunctionBlock(BlockGroup parent, Function? function) : base(parent)
    {
        this.SetFunction(function);

        foreach (ConnectorType type in function.Connectors)
        {
            this.Connectors.Add(new Connector(this, type));
        }
    }

    public Function? Function
    {
        get
        {
            return this.function;
        }
    }

    private void SetFunction(Function? function)
    {
        this.function = function;
    }

    public string? ComponentId
    {
        get
        {
            if (this.Function != null)
            {
                // The component is derived from the assembly that declares the handler. Functions
                // in the engine assembly (the one declaring BaseObject) report null, which
                // Deserialize maps back to a FindBy with no assembly.
                System.Reflection.Assembly assembly = this.Function.Handler.Method.DeclaringType!.Assembly;

                return assembly == typeof(BaseObject).Assembly ? null : TordeLor.Common.ComponentInfo.FindBy(assembly).Id;
            }

            return this.componentId;
        }
    }

    public string? FunctionId
    {
        get
        {
            // Falls back to the saved id, so a block whose function is unavailable still saves the
            // id it was loaded with.
            return this.Function == null ? this.functionId : this.Function.Id!;
        }
    }

    public override bool IsInvalid
    {
        get
        {
            // The block is invalid when it has no Function or when any connector other than Error
            // has no External link.
            if (this.Function != null && !TordeLor.Common.Utilities.Contains(this.Connectors, delegate (Connector connector)
            {
                return connector.Type != ConnectorType.Error && connector.External == null;
            }))
            {
                FunctionParameterCollection? parameters = this.Data.Get<FunctionParameterCollection>(DataParameters);

                foreach (Function.Parameter parameter in this.Function.Parameters)
                {
                    // Only parameters with no Default and without Optional are checked. Each must
                    // exist in the collection and be bound to a Reference or a Resolvable; a
                    // missing collection counts as missing every such parameter.
                    if (parameter.Default == null && (parameter.Flags & ParameterFlags.Optional) == 0)
                    {
                        if (parameters == null)
                        {
                            return true;
                        }

                        Parameter? p = parameters.Get(parameter.Id);

                        if (p == null)
                        {
                            return true;
                        }

                        if (p.Reference == null && p.Resolvable == null)
                        {
                            return true;
                        }
                    }
                }

                // Passing these checks still defers to the base block's rules.
                return base.IsInvalid;
            }

            return true;
        }
    }

    public override Connector Run(Connector input, DebugMode debugMode)
    {
        System.Exception? error = null;
        ConnectorType type;

        // The root is notified before the handler runs, whether or not the handler later fails.
        this.Parent.Root.OnBlockEntering();

        // StackOverflow, OutOfMemory, NullReference, NotImplemented and ErrorObject exceptions
        // propagate out of Run instead of being routed to the Error output.
        try
        {
            // The handler receives this block, reads its inputs, for example through GetParameter,
            // and returns the type of connector to follow.
            type = this.Function!.Handler(this);
        }
        catch (System.StackOverflowException)
        {
            throw;
        }
        catch (System.OutOfMemoryException)
        {
            throw;
        }
        catch (System.NullReferenceException)
        {
            throw;
        }
        catch (System.NotImplementedException)
        {
            throw;
        }
        catch (ErrorObject.Exception)
        {
            throw;
        }
        catch (System.Exception exception)
        {
            // Any other exception is recorded as a system error in the root's LastError, and the
            // Error connector is taken, so the workflow continues along the error path.
            error = exception;

            this.Parent.Root.LastError.SetSystem(error);

            type = ConnectorType.Error;
        }

        // Picks this block's connector for the chosen type.
        return this.Connectors[type];
    }

    /// <summary>
    /// Returns null when there is no collection, when the id is absent, or when the parameter has
    /// neither a Resolvable nor a Reference, so a non-null result always has a source for Value.
    /// A parameter left unbound that the function gives a default takes that default.
    /// </summary>
    public Parameter? GetParameter(string id)
    {
        FunctionParameterCollection? parameters = this.Data.Get<FunctionParameterCollection>(DataParameters);

        if (parameters != null)
        {
            Parameter? parameter = parameters.Get(id);

            if (parameter != null)
            {
                if (parameter.Resolvable != null || parameter.Reference != null)
                {
                    return parameter;
                }
            }
        }

        Function.Parameter? declared = this.Function == null ? null : System.Array.Find(this.Function.Parameters, p => p.Id == id);

        if (declared != null && declared.Default != null)
        {
            Resolvable value = Resolvable.Create(declared.Types[0]);
            value.Format = System.Convert.ToString(declared.Default, System.Globalization.CultureInfo.InvariantCulture);
            return new Parameter(id) { Type = declared.Types[0], Resolvable = value };
        }

        return null;
    }

    public override TordeLor.Common.IXmlData Serialize()
    {
        return XmlData.Serialize(this, new XmlData());
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute("FunctionBlock")]
    public class XmlData : BaseBlock.XmlData
    {
        private string? componentId;
        private string? functionId;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string? ComponentId
        {
            get
            {
                return this.componentId;
            }

            set
            {
                this.componentId = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string? FunctionId
        {
            get
            {
                return this.functionId;
            }

            set
            {
                this.functionId = value;
            }
        }

        public static new XmlData Serialize(FunctionBlock block, XmlData data)
        {
            BaseBlock.XmlData.Serialize(block, data);

            // ComponentId is null for engine functions, so only FunctionId identifies them in the
            // saved XML.
            data.ComponentId = block.ComponentId;
            data.FunctionId = block.FunctionId;

            return data;
        }

        /// <summary>
        /// The block is created empty and attached to its parent before the function is looked up.
        /// With a ComponentId, the lookup happens only when ComponentInfo knows that component;
        /// otherwise the ids are kept and Function stays null, which makes IsInvalid true. Without
        /// a ComponentId, the engine's own functions are searched.
        /// </summary>
        public override BaseBlock Deserialize(BlockGroup? parent)
        {
            FunctionBlock block = new();
            block.Initialize(parent);

            if (!string.IsNullOrEmpty(this.FunctionId))
            {
                block.functionId = this.FunctionId;

                if (!string.IsNullOrEmpty(this.ComponentId))
                {
                    block.componentId = this.ComponentId;

                    var info = TordeLor.Common.ComponentInfo.FindBy(block.ComponentId);

                    if (info != null)
                    {
                        block.SetFunction(Function.FindBy(this.FunctionId, info.Assembly));
                    }
                }
                else
                {
                    block.SetFunction(Function.FindBy(this.FunctionId, null));
                }
            }

            // The base deserializer then restores the rest of the block state shared with
            // BaseBlock.
            return this.Deserialize(block, parent);
        }
    }
}

/*
 * Keeps the registry of built-in functions that blocks call. Initialize scans an assembly for the
 * first exported type marked with FunctionsAttribute. It wraps each public static method that
 * returns ConnectorType as a FunctionHandler, together with its parameter descriptions and output
 * connectors. It stores them in Loaded, first by component id (empty for the engine's own
 * assembly) and then by method name. FindBy reads the same two-level map, so a function is found
 * only after Initialize has run for its assembly.
 */
namespace TordeLor.Engine;

public class Function
{
    /// <summary>
    /// Describes one named parameter, taken from a ParameterAttribute: its flags, such as Optional,
    /// and the object types it accepts.
    /// </summary>
    public class Parameter
    {
        public readonly ParameterFlags Flags;
        public readonly string Id;
        public readonly System.Type[] Types;

        /// <summary>
        /// FunctionBlock.IsInvalid treats a parameter as required only when this is null and
        /// Optional is not set; the constructor leaves it null.
        /// </summary>
        public readonly object? Default;

        public Parameter(string id, ParameterFlags flags, params System.Type[] types)
        {
            this.Id = id;
            this.Flags = flags;
            this.Types = types;
        }

        /// <summary>
        /// A parameter of one type that may be left out, taking the given native value.
        /// </summary>
        public Parameter(string id, object? defaultNative, System.Type type)
        {
            this.Id = id;
            this.Default = defaultNative;
            this.Types = [type];
        }
    }

    public readonly FunctionHandler Handler;
    public readonly Parameter[] Parameters;
    public readonly ConnectorType[] Connectors;

    private Function(FunctionHandler handler, Parameter[] parameters, ConnectorType[] connectors)
    {
        this.Handler = handler;
        this.Parameters = parameters;
        this.Connectors = connectors;
    }

    public static readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, Function>> Loaded = [];

    /// <summary>
    /// Id and Name both come from the handler method's name, which is also the key Initialize
    /// registers the function under.
    /// </summary>
    public string? Id => Handler == null ? null : Handler.Method.Name;

    public string? Name => Handler == null ? null : Handler.Method.Name;

    public static void Initialize(System.Reflection.Assembly? assembly = null)
    {
        string componentId = string.Empty;

        // A component assembly must already be registered with ComponentInfo or this throws; with
        // no assembly given, the engine's own assembly is scanned and registered under the empty
        // id.
        if (assembly != null)
        {
            var component = TordeLor.Common.ComponentInfo.FindBy(assembly) ?? throw new System.Exception("Assembly is not loaded as component: " + assembly.FullName);

            componentId = component.Id;
        }
        else
        {
            assembly = typeof(Function).Assembly;
        }

        // Only the first exported type that carries FunctionsAttribute is used; an assembly
        // without one registers nothing.
        System.Type? builtInType = System.Array.Find(assembly.GetExportedTypes(), delegate (System.Type type)
        {
            return type.GetCustomAttributes(typeof(FunctionsAttribute), false).Length > 0;
        });

        if (builtInType == null)
        {
            return;
        }

        if (!Loaded.TryGetValue(componentId, out System.Collections.Generic.Dictionary<string, Function>? functions))
        {
            Loaded[componentId] = functions = [];
        }

        System.Reflection.MethodInfo? method;
        ParameterAttribute[] parameterAttributes;
        Parameter[] parameters;
        ConnectorType[] connectors;
        ConnectorsAttribute[] connectorsAttributes;
        ConnectorType[] connectorTypes;

        // Only public static methods that return ConnectorType qualify; the value they return
        // picks the output connector the block follows.
        foreach (System.Reflection.MemberInfo member in builtInType.FindMembers(System.Reflection.MemberTypes.Method, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public, delegate (System.Reflection.MemberInfo member, object? filterCriteria)
        {
            return ((System.Reflection.MethodInfo)member).ReturnType == typeof(ConnectorType);
        }, null))
        {
            method = (System.Reflection.MethodInfo)member;
            parameterAttributes = (ParameterAttribute[])method.GetCustomAttributes(typeof(ParameterAttribute), false);
            parameters = System.Array.ConvertAll(parameterAttributes, delegate (ParameterAttribute attribute)
            {
                return attribute.Param;
            });

            // Sorts the parameters using their attributes as keys, so the final order follows
            // ParameterAttribute's comparison rather than the order reflection returned.
            System.Array.Sort(parameterAttributes, parameters);

            connectorsAttributes = (ConnectorsAttribute[])method.GetCustomAttributes(typeof(ConnectorsAttribute), false);

            // Error is always appended as the last connector; without ConnectorsAttribute a
            // function gets Output followed by Error.
            if (connectorsAttributes.Length > 0)
            {
                connectorTypes = connectorsAttributes[0].Types;
                connectors = new ConnectorType[connectorTypes.Length + 1];

                System.Array.Copy(connectorTypes, connectors, connectorTypes.Length);

                connectors[connectorTypes.Length] = ConnectorType.Error;
            }
            else
            {
                connectors = [ConnectorType.Output, ConnectorType.Error];
            }

            // Dictionary.Add throws on a duplicate method name, so same-named overloads, or a
            // second Initialize of the same assembly, fail here. CreateDelegate throws when the
            // method's signature does not match FunctionHandler.
            functions.Add(method.Name, new Function((FunctionHandler)System.Delegate.CreateDelegate(typeof(FunctionHandler), method), parameters, connectors));
        }
    }

    public static void Uninitialize(System.Reflection.Assembly assembly)
    {
    }

    /// <summary>
    /// Returns null when the assembly is not a registered component, when its functions were never
    /// loaded, or when no function has that id; a null assembly searches the engine's own
    /// functions.
    /// </summary>
    internal static Function? FindBy(string id, System.Reflection.Assembly? assembly)
    {
        string componentId = string.Empty;

        if (assembly != null)
        {
            var component = TordeLor.Common.ComponentInfo.FindBy(assembly);

            if (component == null)
            {
                return null;
            }

            componentId = component.Id;
        }

        Function? function = null;

        if (Loaded.TryGetValue(componentId, out System.Collections.Generic.Dictionary<string, Function>? functions))
        {
            functions.TryGetValue(id, out function);
        }

        return function;
    }
}

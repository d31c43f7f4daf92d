using System;
using TordeLor.Common;

namespace TordeLor.Engine
{
    /// <summary>
    /// Defines attribute that connects methods with block connectors.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ConnectorsAttribute : Attribute
    {
        /// <summary>
        /// Array of connector types.
        /// </summary>
        public readonly ConnectorType[] Types;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectorsAttribute"/>.
        /// </summary>
        /// <param name="type1">The first connector type.</param>
        /// <param name="type2">The second connector type.</param>
        public ConnectorsAttribute(ConnectorType type1,
            ConnectorType type2)
        {
            this.Types = new[] { type1, type2 };
        }
    }
}

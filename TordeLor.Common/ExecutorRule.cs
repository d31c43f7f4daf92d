/*
 * Bundles the identity, schema text, externals, property collection and logging level for running
 * one workflow rule, in fields that cannot be reassigned.
 */
using System;

namespace TordeLor.Common
{
    /// <summary>
    /// Represents a rule that operates over the workflow.
    /// It encompasses workflow scheme and execution environment.
    /// </summary>
    public sealed class ExecutorRule
    {
        public readonly Guid Id;
        public readonly string Schema;
        public readonly SchemaExternals Externals;
        public readonly DataCollection Properties;
        public readonly LoggingLevel LoggingLevel;

        /// <summary>
        /// Stores the values as given, without checks; properties is null when it is omitted.
        /// </summary>
        public ExecutorRule(Guid id, string schema, SchemaExternals externals, LoggingLevel loggingLevel, DataCollection properties = null)
        {
            Id = id;
            Schema = schema;
            Externals = externals;
            Properties = properties;
            LoggingLevel = loggingLevel;
        }
    }
}

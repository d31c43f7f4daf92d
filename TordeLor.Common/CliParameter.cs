/*
 * Value type with three public, writable fields, which one constructor sets together.
 */
using System;

namespace TordeLor.Common
{
    public struct CliParameter
    {
        public string Id;
        public Type Type;
        public string Description;

        /// <summary>
        /// Stores the arguments without checking them, so null values are kept as given.
        /// </summary>
        public CliParameter(string id, Type type, string description)
        {
            Id = id;
            Type = type;
            Description = description;
        }
    }
}

/*
 * Describes the component to the engine with fixed values: its identifier, a single file-name
 * iterator type, and the executor type to create.
 */
using System;

using TordeLor.Common;
using TordeLor.Engine;

namespace TordeLor.Executor.Generic
{
    public class GenericComponentInfo : ComponentInfo
    {
        public override string Id
        {
            get { return "Generic"; }
        }

        public override string Name
        {
            // Reuses Id, so changing the identifier also changes the display name.
            get { return Id; }
        }

		public override Type[] Iterators
        {
            get { return new Type[] { typeof(FilenameObject) }; }
        }

        protected override Type ExecutorType
        {
            get { return typeof(GenericExecutor); }
        }
    }
}

/*
 * Executor for the component, whose Run override is empty and does nothing.
 */
using System.Xml.XPath;

using TordeLor.Engine;
using TordeLor.Common;

namespace TordeLor.Executor.Generic
{
    public class GenericExecutor : ComponentExecutor
    {
        public override void Run()
        {
        }
    }
}

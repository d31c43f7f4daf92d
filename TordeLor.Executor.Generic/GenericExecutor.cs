/*
 * Executor for the component: runs each rule's schema file through the engine, with the rule's
 * externals, and writes each run's outcome as info; a run that ends in Error throws its error.
 */
using System;
using System.IO;
using System.Xml.XPath;

using TordeLor.Engine;
using TordeLor.Common;

namespace TordeLor.Executor.Generic
{
    public class GenericExecutor : ComponentExecutor
    {
        public override void Run()
        {
            foreach (ExecutorRule rule in Rules)
            {
                if (CancellationPending != null && CancellationPending())
                {
                    break;
                }
                RootContext root = OpenSchema(rule.Schema);
                if (rule.Externals != null)
                {
                    SetExternals(root, rule.Externals, null);
                }
                root.Register();
                ConnectorType result = root.Run(RunGroup.Root, rule.LoggingLevel);
                if (WriteInfo != null)
                {
                    WriteInfo(Path.GetFileName(rule.Schema) + ": " + result, null);
                }
                if (result == ConnectorType.Error)
                {
                    throw (Exception)root.LastError.Native;
                }
            }
        }
    }
}

/*
 * Executor for the component: runs each rule's schema file through the engine, with the rule's
 * externals, and writes each run's outcome as info; a run that ends in Error throws its error.
 */
using System;
using System.IO;
using System.Xml.XPath;

using TordeLor.Engine;
using TordeLor.Common;
using TordeLor.Common.Files;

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
                if (!File.Exists(rule.Schema))
                {
                    throw new FileNotFoundException("Schema file not found: " + rule.Schema, rule.Schema);
                }
                RootContext root;
                using (SchemaFile schema = SchemaFile.Open(rule.Schema))
                using (Stream native = schema.ReadNative())
                {
                    root = RootContext.Deserialize(native);
                }
                root.WriteInfo = WriteInfo;
                root.CreateProgress = CreateProgress;
                root.CancellationPending = CancellationPending;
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

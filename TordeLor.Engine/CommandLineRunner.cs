using System.Diagnostics;

namespace TordeLor.Engine
{
    /// <summary>
    /// Represents a block runner that runs command line scripts.
    /// </summary>
    public class CommandLineRunner : BaseRunner
    {
        /// <summary>
        /// Data tag for command asynchronous execution flag.
        /// </summary>
        public const string DataAsync = "Async";

        /// <summary>
        /// Data tag for the command.
        /// </summary>
        public const string DataCommand = "Command";

        /// <summary>
        /// Data tag for command parameters.
        /// </summary>
        public const string DataParameters = "Parameters";

        /// <summary>
        /// Data tag for folder.
        /// </summary>
        public const string DataFolder = "Folder";

        /// <summary>
        /// Runs a command with the specified data.
        /// </summary>
        /// <param name="data">The data used to run the command.</param>
        public override void Run(object data)
        {
            BlockDataCollection blockData = (BlockDataCollection)data;

            bool waitForExit = false;
            if (blockData.ContainsKey(CommandLineRunner.DataAsync))
            {
                waitForExit = !((bool)blockData[CommandLineRunner.DataAsync]);
            }

            ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = blockData.Get<string>(CommandLineRunner.DataCommand),
                    Arguments = blockData.Get<string>(CommandLineRunner.DataParameters),
                    WorkingDirectory = blockData.Get<string>(CommandLineRunner.DataFolder),
                    RedirectStandardError = waitForExit,
                    RedirectStandardOutput = waitForExit,
                    UseShellExecute = !waitForExit,
                    WindowStyle = ProcessWindowStyle.Hidden
                };

            if (waitForExit)
            {
                string log = string.Empty;
                using (Process process = new Process { StartInfo = psi })
                {
                    process.OutputDataReceived += (sender, e) => log += e.Data;
                    process.Start();
                    process.BeginOutputReadLine();
                    process.StandardError.ReadToEnd();
                    process.WaitForExit();
                }
            }
            else
            {
                Process.Start(psi);
            }
        }
    }
}

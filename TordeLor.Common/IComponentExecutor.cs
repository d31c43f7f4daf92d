/*
 * Defines how a host drives a component. Initialize hands over the properties, rules, a CLI flag
 * and callbacks to create progress controls, poll for cancellation and write text. Run takes no
 * arguments.
 */
using System;

namespace TordeLor.Common
{
	public interface IComponentExecutor
	{
		Boolean NewLine { get; set; }

		void Initialize(DataCollection properties, ExecutorRule[] rules,
			CreateProgressHandler createProgress, CancellationPendingHandler cancellationPending,
			WriteInfoHandler writeInfo, bool cliMode);

		void Run();
	}

	public delegate void WriteInfoHandler(String text, String separator);
	public delegate IProgressControl CreateProgressHandler(ProgressControlInfo info);
	public delegate Boolean CancellationPendingHandler();

	public interface IProgressControl
	{
		Decimal Maximum { get; set; }
		Decimal Value { get; set; }

		String Header { get; set; }
		String Footer { get; set; }
	}
}

/*
 * The engine's own texts: log lines of a run, block trace lines, the name of the last-error
 * global, the data key of a block's label, and the library metadata key of its group id.
 */
namespace TordeLor.Engine
{
	internal static class Resources
	{
		/// <summary>
		/// The global that receives the error of a run.
		/// </summary>
		internal const string LAST_ERROR = ErrorObject.LastErrorName;
		internal const string BEGINNING_RUN = "Beginning run of group {0} of schema {1}";
		internal const string RUN_COMPLETE = "Run of schema {0} ended with {1} in {2} s";
		internal const string ExceptionUnsupportedExternalBlock = "Unsupported external value for: ";
	}

	internal static class Strings
	{
		/// <summary>
		/// Block data entry holding the block's short label.
		/// </summary>
		internal const string Trigraph = "Trigraph";
		internal const string Trace_BlockId = "Block {0} {1}";
		internal const string Trace_BlockEnded = "Block {0} ended: {1}";
	}

	/// <summary>
	/// Metadata keys of a library package.
	/// </summary>
	internal static class LiFile
	{
		internal const string TagGroupId = "GroupId";
	}
}

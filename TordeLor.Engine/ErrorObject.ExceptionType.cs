namespace TordeLor.Engine
{
    public partial class ErrorObject
    {
        /// <summary>
        /// Alias kept for callers that name the error types this way.
        /// </summary>
        public static class ExceptionType
        {
            /// <summary>
            /// A run stopped because cancellation was asked for.
            /// </summary>
            public const ErrorType Interrupted = ErrorType.Cancelled;
        }

        public partial class Exception
        {
            /// <summary>
            /// A script error with no type, code or message yet.
            /// </summary>
            public Exception()
            {
            }
        }
    }
}

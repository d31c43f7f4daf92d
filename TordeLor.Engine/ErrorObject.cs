/*
 * Error value whose native is a nested Exception carrying an error type, an integer code and a
 * message, each readable and writable by scripts. Errors arise in three ways: SetSystem wraps a
 * .NET exception, Restore builds one from stored block data, and CreateNative copies another error
 * object. ToString renders type, code and message on one line.
 */
using System;

namespace TordeLor.Engine
{
    public partial class ErrorObject : BaseObject
    {
        public const string LastErrorName = "#";

        [PropertyMetadataAttribute(typeof(ErrorTypeObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyType = "Type";

        [PropertyMetadataAttribute(typeof(NumericObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyCode = "Code";

        [PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyMessage = "Message";

        private static object CreateNative(BaseObject obj)
        {
            if (obj != null)
            {
                // Copies type, code and message field by field into a new exception, so later
                // changes to the copy leave the source alone.
                Exception objException = (Exception)obj.Native;
                Exception newException = new Exception();
                newException.Type = objException.Type;
                newException.SetCode(objException.Code);
                newException.Message = objException.Message;
                return newException;
            }
            else return new Exception();
        }

        private static object GetType(BaseObject objProp)
        {
            return ((Exception)objProp.Parent.Native).Type;
        }

        private static void SetType(BaseObject objParent, BaseObject newValue)
        {
            Exception exception = (Exception)objParent.Native;
            // The new value's native must already be an ErrorType, as an ErrorTypeObject holds.
            exception.Type = (ErrorType)newValue.Native;
            objParent.Native = exception;
        }

        private static object GetCode(BaseObject objProp)
        {
            return (decimal)((Exception)objProp.Parent.Native).Code;
        }

        private static void SetCode(BaseObject objParent, BaseObject newValue)
        {
            Exception exception = (Exception)objParent.Native;
            exception.SetCode((int)(decimal)newValue.Native);
            objParent.Native = exception;
        }

        private static object GetMessage(BaseObject objProp)
        {
            return ((Exception)objProp.Parent.Native).Message;
        }

        private static void SetMessage(BaseObject objParent, BaseObject newValue)
        {
            Exception exception = (Exception)objParent.Native;
            exception.Message = newValue.ToString();
            objParent.Native = exception;
        }

        /// <summary>
        /// The result has type System and the .NET message, plus the error code for external
        /// exceptions.
        /// </summary>
        public void SetSystem(System.Exception exception)
        {
            Native = new Exception(exception);
        }

        public override void Restore(BlockDataCollection data)
        {
            Exception exception = new Exception();

            Resolvable value = data.Get<Resolvable>(PropertyCode);
            // Code and message are resolved at restore time; an entry absent from the data keeps
            // the new exception's default.
            if (value != null) exception.SetCode((int)(decimal)value.Resolve().Native);

            value = data.Get<Resolvable>(PropertyMessage);
            if (value != null) exception.Message = value.Resolve().Native.ToString();

            string type = data.Get<string>(PropertyType);
            // The type is stored as a name and parsed with Enum.Parse, which here is
            // case-sensitive and throws on an unknown name.
            if (type != null) exception.Type = (ErrorType)Enum.Parse(typeof(ErrorType), type);

            Native = exception;
        }

        public override string ToString()
        {
            return Native.ToString();
        }

        public partial class Exception : System.Exception
        {
            private ErrorType type;
            private int code;
            private string message;

            public Exception(System.Exception exception)
                : base(exception.Message, exception)
            {
                Type = ErrorType.System;
                Message = exception.Message;

                System.Runtime.InteropServices.ExternalException extException = exception as System.Runtime.InteropServices.ExternalException;
                // ExternalException covers COM and Win32 errors, whose ErrorCode (an HRESULT)
                // becomes Code; other exceptions keep code 0.
                if (extException != null) SetCode(extException.ErrorCode);
            }

            public ErrorType Type { get { return type; } set { type = value; } }
            /// <summary>
            /// Scripts can only read the code here; engine code changes it through SetCode.
            /// </summary>
            public int Code { get { return code; } }

            internal void SetCode(int code)
            {
                this.code = code;
            }

            /// <summary>
            /// This Message is separate from System.Exception.Message and is filled by the
            /// constructor and the setters.
            /// </summary>
            public string Message { get { return message; } set { message = value; } }

            public override string ToString()
            {
                string s = Type.ToString();

                // For example, type System, code 5 and message "Access denied" give "System(5):
                // Access denied". A zero code and an empty message are left out, giving just
                // "System".
                if (Code != 0) s += '(' + Code.ToString() + ')';
                if (!string.IsNullOrEmpty(Message)) s += ": " + Message;

                return s;
            }
        }
    }
}

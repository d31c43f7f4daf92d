/*
 * Builds the exceptions the Outlook native layer raises, without throwing them, so callers write
 * throw with the returned value. Most messages come from the Res resource strings, and the Fmt1
 * ones are filled in with the given argument by string.Format. One message is a literal. Most
 * results are plain Exception; the others are NotSupportedException, COMException and an engine
 * wrapper type.
 */
using System;

namespace TordeLor.Component.Outlook.Native
{
    public class OutlookExceptions
    {
        public static Exception VersionNotSupported()
        {
            return new NotSupportedException(Res.StrOutlookVersionNotSupported);
        }

        public static Exception CannotUpdateMasterCategory()
        {
            return new Exception(Res.StrCannotUpdateMasterCategory);
        }

        public static Exception FailedToAllocateMAPI()
        {
            return new Exception("Failed to allocate MAPI memory block");
        }
        
        public static Exception UnicodeNotSupported()
        {
            return new Exception(Res.StrOutlookVersionUnicodeNotSupported);
        }

        public static Exception CannotConvertMimeMessage()
        {
            return new Exception(Res.StrCannotConvertMimeMessage);
        }

        public static Exception CannotConvertMsgMessage()
        {
            // Unlike the other methods, this builds the message exception and passes it into a
            // TordeLor.Engine.ErrorObject.Exception, so handlers that catch that engine type see
            // this failure.
            return new TordeLor.Engine.ErrorObject.Exception(new Exception(Res.StrCannotConvertMsgMessage));
        }

        public static Exception FailedGetHTMLBody()
        {
            return new Exception(Res.StrFailedGetHTMLBody);
        }
        
        public static Exception InvalidParameters(string @params)
        {
            return new Exception(string.Format(Res.Fmt1InvalidParameters, @params));
        }

        public static Exception InvalidNickName(string @params)
        {
            return new Exception(string.Format(Res.Fmt1InvalidNickName, @params));
        }

        public static Exception FailedInitializeMAPI(int code)
        {
            return new Exception(string.Format(Res.Fmt1FailInitializeMAPI, code));
        }

        public static Exception OutlookNativeError(int hr, string str)
        {
            // The HRESULT in hr becomes the COMException's ErrorCode, so callers can still test
            // the native failure code; str only supplies the message.
            return new System.Runtime.InteropServices.COMException(str, hr);
        }
    }
}

/*
 * Small native helpers the Outlook classes call directly: raising an HRESULT as an exception and
 * reading or writing one string property of a MAPI object.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	internal static class NativeMethods
	{
		/// <summary>
		/// Throws the exception Marshal maps from a failure HRESULT; success codes pass.
		/// </summary>
		internal static void ThrowHResult(int hr)
		{
			if (hr < 0)
			{
				Marshal.ThrowExceptionForHR(hr);
			}
		}

		/// <summary>
		/// Reads a string property; the HRESULT tells a missing value (MAPI_E_NOT_FOUND) apart.
		/// </summary>
		internal static unsafe int GetStringProperty(IMAPIProp* prop, uint tag, ref string value)
		{
			int hr = Module1.GetStringProp(prop, tag, ref value);
			if (hr == Module1.MAPI_E_NOT_ENOUGH_MEMORY)
			{
				hr = Module1.ReadStringStream(prop, tag, ref value);
			}
			return hr;
		}

		internal static unsafe int SetStringProperty(IMAPIProp* prop, uint tag, ref string value)
		{
			return Module1.SetStringProp(prop, tag, value);
		}
	}
}

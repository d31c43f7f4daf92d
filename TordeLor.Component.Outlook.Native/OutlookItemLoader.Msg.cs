/*
 * Items to and from .msg data: the item's message, with its recipients and attachments, is
 * copied into a message opened on a .msg storage (OpenIMsgOnIStg) in a message session, or back.
 */
using System;
using System.Runtime.InteropServices;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookItemLoader
	{
		public virtual unsafe DataStream CreateMsgFromItem(IOutlookItem item, [MarshalAs(UnmanagedType.U1)] bool unicode)
		{
			OutlookItem source = (OutlookItem)item;
			source.SaveChangesInMemory();
			IMAPIProp* native = source.CreateNative();
			_MSGSESS* session = null;
			IStream* stream = null;
			IMessage* message = null;
			try
			{
				int hr = Mapi32.OpenIMsgSession(&session);
				if (hr >= 0)
				{
					hr = Mapi32.CreateStreamOnHGlobal(null, &stream);
				}
				if (hr >= 0)
				{
					hr = Mapi32.OpenIMsgOnIStg(session, stream, 0, &message);
				}
				if (hr >= 0)
				{
					hr = native->CopyTo(new[] { PR_ENTRYID }, (IMAPIProp*)message, 0);
				}
				if (hr >= 0)
				{
					hr = ((IMAPIProp*)message)->SaveChanges(0);
				}
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(81)), hr);
				}
				return ReadStream(stream);
			}
			finally
			{
				Close(session, stream, message);
			}
		}

		/// <summary>
		/// Replaces the item's content (properties, recipients, attachments) with the .msg data.
		/// </summary>
		public virtual unsafe void CreateItemFromMsg(IOutlookItem item, DataStream messageData)
		{
			OutlookItem target = (OutlookItem)item;
			IMAPIProp* native = target.CreateNative();
			_MSGSESS* session = null;
			IStream* stream = null;
			IMessage* message = null;
			try
			{
				int hr = Mapi32.OpenIMsgSession(&session);
				if (hr >= 0)
				{
					hr = Mapi32.CreateStreamOnHGlobal(messageData.ToArray(), &stream);
				}
				if (hr >= 0)
				{
					hr = Mapi32.OpenIMsgOnIStg(session, stream, 0, &message);
				}
				if (hr >= 0)
				{
					hr = ((IMAPIProp*)message)->CopyTo(new[] { PR_ENTRYID }, native, 0);
				}
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: {1}", DebugWriter.GetPrefix(80), Res.StrCannotConvertMsgMessage), hr);
				}
				target.ForgetLoadedData();
				target.IsDirty = true;
			}
			finally
			{
				Close(session, stream, message);
			}
		}

		static unsafe void Close(_MSGSESS* session, IStream* stream, IMessage* message)
		{
			if (message != null)
			{
				message->Release();
			}
			if (stream != null)
			{
				stream->Release();
			}
			Mapi32.CloseIMsgSession(session);
		}

		static unsafe DataStream ReadStream(IStream* stream)
		{
			long size, position;
			stream->Stat(out size);
			stream->Seek(0, 0, out position);
			byte[] data = new byte[size];
			int read;
			stream->Read(data, data.Length, out read);
			DataStream result = new DataStream();
			result.Write(data, 0, read);
			result.Position = 0;
			return result;
		}
	}
}

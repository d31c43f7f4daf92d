/*
 * Decides whether a stream holds binary data by scanning it from the start for a zero byte,
 * treating any zero byte as binary content.
 */
using System.IO;

namespace TordeLor.Component.Outlook.Native
{
	public class NativeUtils
	{	
		/// <summary>
		/// Rewinds the stream, so it must be seekable, and reads it in 1024-byte blocks. It returns
		/// true at the first zero byte and false once a read returns fewer than 1024 bytes. The
		/// position is left where scanning stopped.
		/// </summary>
		public static bool IsBinaryStream(System.IO.Stream dataStream)
		{
			byte[] buffer;
			int i, read;
			dataStream.Position = 0;
			buffer = new byte[1024];
			while (true)
			{
				read = dataStream.Read(buffer, 0, 1024);
				for (i = 0; i < read; i++)
				{
					if (buffer[i] == 0)
					{
						return true;
					}
				}
				if (read != 1024) break;
			}
			return false;
		}
	};
}

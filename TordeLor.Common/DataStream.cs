/*
 * Holds stream data in memory as a singly linked list of fixed 1024-byte chunks, allocated only
 * when a write, a length increase or a position move needs them. Read, ReadByte, Write, WriteByte
 * and CopyTo move a shared offset and a shared current chunk together, and step to the next chunk
 * only when the offset lands on a chunk boundary. Position and SetLength rebuild that pair by
 * walking the list from the first chunk. Close marks the stream disposed by setting length to -1,
 * and after that every member that calls CheckDisposed throws.
 */
using System;
using System.IO;

namespace TordeLor.Common
{
    /// <summary>
    /// Implements a dynamically growing and shrinking memory stream.
    /// </summary>
    public partial class DataStream : Stream
    {
        /// <summary>
        /// One link of the chunk list; every Data array has ChunkSize bytes whether or not they are
        /// used, so the length field, not the chunk count, tells how much is valid.
        /// </summary>
        private sealed class Chunk
        {
            /// <summary>
            /// The next chunk in the series.
            /// </summary>
            public Chunk Next;

            /// <summary>
            /// The data.
            /// </summary>
            public readonly byte[] Data = new byte[ChunkSize];
        };

        /// <summary>
        /// The size of individual memory chunks.
        /// </summary>
        public const int ChunkSize = 1024;

        /// <summary>
        /// The first chunk in the series.
        /// </summary>
        private Chunk first;

        /// <summary>
        /// Called when the stream is closed; may be null.
        /// </summary>
        private Action closed;

        public DataStream()
        {
        }

        /// <summary>
        /// Starts with a copy of the source's whole content, positioned at its start; the
        /// source's position is left where it was. closed is called when this stream is closed.
        /// </summary>
        public DataStream(Stream source, Action closed)
        {
            var position = source.Position;
            source.Position = 0;
            Write(source);
            source.Position = position;
            Position = 0;
            this.closed = closed;
        }

        /// <summary>
        /// The current chunk for reading and writing.
        /// </summary>
        private Chunk current;

        /// <summary>
        /// The offset within the stream.
        /// </summary>
        private long offset;

        /// <summary>
        /// The length of the stream.
        /// </summary>
        private long length;

        /// <inheritdoc />
        public override bool CanRead
        {
            get
            {
                // A negative length is the disposed marker set by Close, so all three capabilities
                // turn false together after closing.
                return length >= 0;
            }
        }

        /// <inheritdoc />
        public override bool CanSeek
        {
            get
            {
                return length >= 0;
            }
        }

        /// <inheritdoc />
        public override bool CanWrite
        {
            get
            {
                return length >= 0;
            }
        }

        /// <inheritdoc />
        public override long Length
        {
            get
            {
                CheckDisposed();
                return length;
            }
        }

        /// <inheritdoc />
        public override long Position
        {
            get
            {
                CheckDisposed();
                return offset;
            }
            set
            {
                // Moving past the end first grows the stream through SetLength, which checks for
                // disposal when it reads Length.
                if (value > length)
                {
                    SetLength(value);
                }
                else
                {
                    CheckDisposed();
                    if (value == offset)
                    {
                        return;
                    }

                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException(global::Resources.Cannot_move_before_first_byte_in_the_stream);
                    }
                }

                offset = value;
                // At an exact nonzero multiple of ChunkSize, current stays on the previous chunk,
                // because the readers and writers step to Next only when they see index 0 with a
                // nonzero offset. For example, offset 2048 gives chunkIndex 2, lowered to 1, so
                // current is the second chunk and the next read moves to the third.
                long chunkIndex = offset/ChunkSize;
                if (chunkIndex > 0 && offset%ChunkSize == 0)
                {
                    chunkIndex--;
                }

                // Walks from the head every time, so the cost of setting the position grows with
                // its chunk index.
                current = GetFirstChunk();
                while (0 < chunkIndex--)
                {
                    current = current.Next;
                }
            }
        }

        /// <inheritdoc />
        public override void SetLength(long value)
        {
            // Length is read through the property, so a closed stream throws before anything
            // changes.
            var old = Length;
            if (value != old)
            {
                if (value > old)
                {
                    var delta = value - old;
                    // reserved is the free space left in the chunk holding the last byte. Example:
                    // old 100 and value 3000 give delta 2900 and reserved 924; the other 1976
                    // bytes need 1976/1024 = 1 chunk plus 1 for the remainder, so two chunks are
                    // appended after the tail found below. A full last chunk (old 1024) has none;
                    // a fresh stream first gets the chunk that holds its first bytes.
                    GetFirstChunk();
                    var reserved = old > 0 && old%ChunkSize == 0 ? 0 : ChunkSize - old%ChunkSize;
                    if (reserved < delta)
                    {
                        var count = (delta - reserved)/ChunkSize;
                        if ((delta - reserved)%ChunkSize > 0)
                        {
                            count++;
                        }

                        var chunk = GetFirstChunk();
                        for (; chunk.Next != null; chunk = chunk.Next)
                        {
                        }

                        while (0 < count--)
                        {
                            chunk = chunk.Next = new Chunk();
                        }
                    }
                }
                else
                {
                    // Shrinking keeps ceil(value/ChunkSize) chunks, and always at least the first,
                    // then cuts the list after the last kept one. Example: value 2500 keeps 3
                    // chunks; value 0 keeps only the first.
                    var chunkCount = value/ChunkSize;
                    if (value%ChunkSize > 0)
                    {
                        chunkCount++;
                    }

                    var chunk = GetFirstChunk();
                    while (--chunkCount > 0)
                    {
                        chunk = chunk.Next;
                    }

                    chunk.Next = null;

                    // A position past the new end is pulled back to it; by the boundary rule in
                    // Position, the kept tail chunk is the right current chunk both for a partial
                    // last chunk and for an exact multiple such as 2048.
                    if (offset > value)
                    {
                        offset = value;
                        current = chunk;
                    }
                }

                length = value;
            }
        }

        /// <inheritdoc />
        public override long Seek(long offset, SeekOrigin origin)
        {
            // An unknown origin leaves the position as it is; a target past the end grows the
            // stream through the Position setter.
            switch (origin)
            {
                case SeekOrigin.Begin:
                    Position = offset;
                    break;
                case SeekOrigin.Current:
                    Position = this.offset + offset;
                    break;
                case SeekOrigin.End:
                    Position = length + offset;
                    break;
                default:
                    break;
            }

            return this.offset;
        }

        /// <inheritdoc />
        public override void Close()
        {
            // Disposal is recorded only in the fields; a second Close, as Dispose makes after an
            // explicit one, does nothing.
            if (length < 0)
            {
                return;
            }

            if (closed != null)
            {
                closed();
            }

            current = null;
            first = null;
            offset = -1;
            length = -1;
        }

        /// <inheritdoc />
        public override void Flush()
        {
            CheckDisposed();
        }

        /// <inheritdoc />
        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckParameters(buffer, offset, count);
            // Returns 0 for an empty request or at the end, before current is touched.
            if (count == 0 || (this.offset == length))
            {
                return 0;
            }

            // The request is clipped to the bytes left. Example: length 2500, offset 2000 and
            // count 1000 read 500 bytes: 48 from the end of the second chunk, then 452 from the
            // third.
            count = Math.Min((int)(length - this.offset), count);
            var remain = count;
            while (0 < remain)
            {
                var index = (int)(this.offset%ChunkSize);
                if (this.offset > 0 && index == 0)
                {
                    current = current.Next;
                }

                var bytesThis = Math.Min(ChunkSize - index, remain);
                Array.Copy(current.Data, index, buffer, offset, bytesThis);
                offset += bytesThis;
                this.offset += bytesThis;
                remain -= bytesThis;
            }

            return count;
        }

        public override int ReadByte()
        {
            CheckDisposed();
            // Returns -1 at or past the end, as Stream.ReadByte does; otherwise it takes the same
            // boundary step as Read.
            var result = -1;
            if (offset < length)
            {
                var index = offset%ChunkSize;
                if (offset > 0 && index == 0)
                {
                    current = current.Next;
                }

                offset++;
                return current.Data[index];
            }

            return result;
        }

        /// <summary>
        /// Scans forward from the current position for the byte sequence in data. When a byte
        /// equals data[0], the next bytes are compared; a mismatch sets the position just after
        /// that first byte, so the scan resumes from there. When all compared bytes match, the
        /// position is set to the first matched byte and true is returned; reaching the end
        /// restores the starting position and returns false.
        /// </summary>
        public bool SeekTo(byte[] data)
        {
            var pos = offset;
            var val = ReadByte();
            while (val >= 0)
            {
                if (val == data[0])
                {
                    var current = offset;
                    for (var i = 1; i < data.Length; i++)
                    {
                        val = ReadByte();
                        if (val < 0)
                        {
                            break;
                        }

                        if (val != data[i])
                        {
                            Position = current;
                            break;
                        }
                    }

                    if (val >= 0 && offset != current)
                    {
                        Position = current - 1;
                        return true;
                    }
                }

                if (val >= 0)
                {
                    val = ReadByte();
                }
            }

            Position = pos;
            return false;
        }

        /// <inheritdoc />
        public override void Write(byte[] buffer, int offset, int count)
        {
            // Only a non-empty write allocates the first chunk, so writing zero bytes leaves a
            // fresh stream without chunks.
            CheckParameters(buffer, offset, count);
            if (count > 0)
            {
                if (first == null)
                {
                    CheckDisposed();
                    first = current = new Chunk();
                }

                // Writes at the current position: bytes inside the stream are overwritten, and
                // length grows only by what goes past the old end.
                CopyTo(buffer, offset, count);
            }
        }

        public void Write(Stream stream, int count = -1)
        {
            CheckDisposed();
            if (stream == null)
            {
                throw new ArgumentNullException(global::Resources.stream);
            }

            // A negative count means the rest of the source from its current position, taken from
            // the source's Length and Position.
            if (count < 0)
            {
                count = (int)(stream.Length - stream.Position);
            }

            if (count > 0)
            {
                if (first == null)
                {
                    CheckDisposed();
                    first = current = new Chunk();
                }

                // Copies through a buffer of at most one chunk; a source read that returns 0 ends
                // the copy early, so fewer than count bytes may be added.
                var buffer = new byte[Math.Min(count, ChunkSize)];
                do
                {
                    var bytesWrited = stream.Read(buffer, 0, Math.Min(buffer.Length, count));
                    if (bytesWrited > 0)
                    {
                        CopyTo(buffer, 0, bytesWrited);
                        count -= bytesWrited;
                    }
                    else
                    {
                        count = 0;
                    }
                }
                while (count > 0);
            }
        }

        /// <inheritdoc />
        public override void WriteByte(byte value)
        {
            CheckDisposed();
            if (first == null)
            {
                first = current = new Chunk();
            }

            // Same boundary step as CopyTo: at a nonzero multiple of ChunkSize the next chunk is
            // reused if it exists, otherwise one is appended.
            var index = offset%ChunkSize;
            if (offset > 0 && index == 0)
            {
                if (current.Next == null)
                {
                    current.Next = new Chunk();
                }

                current = current.Next;
            }

            current.Data[index] = value;
            if (++offset > length)
            {
                length = offset;
            }
        }

        /// <summary>
        /// Writes this stream and its content to another stream.
        /// </summary>
        /// <param name="stream">Another stream.</param>
        public void WriteTo(Stream stream)
        {
            CheckDisposed();
            if (stream == null)
            {
                throw new ArgumentNullException(global::Resources.stream);
            }

            if (length == 0)
            {
                return;
            }

            Chunk chunk;
            for (chunk = GetFirstChunk(); chunk.Next != null; chunk = chunk.Next)
            {
                stream.Write(chunk.Data, 0, ChunkSize);
            }

            // A zero remainder means the last chunk is fully used. Example: length 2500 writes
            // 1024, 1024, then 452 bytes.
            var last = length%ChunkSize;
            stream.Write(chunk.Data, 0, last > 0 ? (int)last : ChunkSize);
        }

        /// <summary>
        /// Converts this stream to an array of bytes.
        /// </summary>
        /// <returns>Aggregated data from all chunks of this stream.</returns>
        public byte[] ToArray()
        {
            // Reads Length through the property, so a closed stream throws; the copy follows the
            // same full-chunks-then-remainder pattern as WriteTo.
            var result = new byte[Length];
            if (result.Length > 0)
            {
                var offset = 0;
                Chunk chunk;
                for (chunk = GetFirstChunk(); chunk.Next != null; chunk = chunk.Next)
                {
                    Array.Copy(chunk.Data, 0, result, offset, ChunkSize);
                    offset += ChunkSize;
                }

                var bytes = length%ChunkSize;
                Array.Copy(chunk.Data, 0, result, offset, bytes > 0 ? bytes : ChunkSize);
            }

            return result;
        }

        /// <summary>
        /// Shared by both Write overloads, whose callers make sure count is above 0 and a first
        /// chunk exists, because the do-while copies before it tests count. Example: offset 1000
        /// and count 100 put 24 bytes into the first chunk, then step to the second and put 76
        /// there.
        /// </summary>
        private void CopyTo(byte[] buffer, int offset, int count)
        {
            do
            {
                var index = (int)(this.offset%ChunkSize);
                if (this.offset > 0 && index == 0)
                {
                    if (current.Next == null)
                    {
                        current.Next = new Chunk();
                    }

                    current = current.Next;
                }

                var delta = Math.Min(ChunkSize - index, count);
                Array.Copy(buffer, offset, current.Data, index, delta);
                count -= delta;
                offset += delta;
                this.offset += delta;
            }
            while (count > 0);

            if (this.offset > length)
            {
                length = this.offset;
            }
        }

        private void CheckParameters(byte[] buffer, int offset, int count)
        {
            CheckDisposed();
            if (buffer == null)
            {
                throw new ArgumentNullException(global::Resources.buffer);
            }

            if (offset < 0 || offset > buffer.Length && offset != 0)
            {
                throw new ArgumentOutOfRangeException(global::Resources.offset_is_out_of_bytes_array_range);
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(global::Resources.count_is_cannot_be_negative);
            }

            if (offset + count > buffer.Length)
            {
                throw new ArgumentException(global::Resources.count_is_greater_than_bytes_array_length_with_given_offset);
            }
        }

        /// <summary>
        /// A negative length, which Close sets, marks the stream as disposed.
        /// </summary>
        private void CheckDisposed()
        {
            if (length < 0)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Allocates the first chunk on demand and points current at it, so a walk from the head
        /// always starts on a non-null chunk.
        /// </summary>
        private Chunk GetFirstChunk()
        {
            if (first == null)
            {
                first = current = new Chunk();
            }

            return first;
        }
    }
}

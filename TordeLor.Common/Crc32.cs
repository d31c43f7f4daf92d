/*
 * Computes table-driven CRC checksums in 16-bit and 64-bit widths, usable through static Compute
 * overloads or as a HashAlgorithm. Both classes share one shape: a 256-entry lookup table, a seed
 * that Initialize copies into the running hash, HashCore folding each chunk through CrcCalc, and
 * HashFinal writing the result most significant byte first. The static overloads bypass instance
 * state and call CrcCalc directly. The stream overloads read in 1024-byte chunks and start from
 * DefaultSeed. Crc16 builds its table at type load, while Crc64 uses a literal table.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TordeLor.Common
{
    public class Crc16 : HashAlgorithm
    {
        public const ushort DefaultSeed = 0x0000;
        /// <summary>
        /// Shared by all instances. It is filled once by the static constructor and only read
        /// afterwards.
        /// </summary>
        private static readonly ushort[] table;
        /// <summary>
        /// Starting value that every Initialize call restores.
        /// </summary>
        private ushort seed;
        /// <summary>
        /// Running checksum, carried from one HashCore call to the next until Initialize resets it.
        /// </summary>
        private ushort hash;

        /// <summary>
        /// For each byte value, runs eight shift rounds, folding in 0xa001 whenever the low bit of
        /// value XOR temp is set. For i = 1 the rounds give 0xa001, 0xf001, 0xd801, 0xcc01, 0xc601,
        /// 0xc301, 0xc181 and then 0xc0c1, so table[1] is 0xc0c1. For i = 0 no bit is ever set, so
        /// the entry stays 0.
        /// </summary>
        static Crc16()
        {
            table = new ushort[256];

            // The counter is a ushort so it can reach 256 and end the loop; a byte counter would
            // wrap to 0 and never stop.
            for (ushort i = 0; i < table.Length; ++i)
            {
                ushort value = 0;
                ushort temp = i;
                for (byte j = 0; j < 8; ++j)
                {
                    if (((value ^ temp) & 0x0001) != 0)
                    {
                        value = (ushort)((value >> 1) ^ 0xa001);
                    }
                    else
                    {
                        value >>= 1;
                    }
                    temp >>= 1;
                }
                table[i] = value;
            }
        }

        public Crc16()
        {
            seed = DefaultSeed;
            Initialize();
        }

        public Crc16(ushort seed)
        {
            this.seed = seed;
            // Copies the seed into hash; without this, the first HashCore would start from 0
            // whatever seed was given.
            Initialize();
        }

        public override int HashSize
        {
            get
            {
                return 16;
            }
        }

        /// <summary>
        /// Starts from DefaultSeed, since there is no seeded stream overload. Reads from the
        /// stream's current position until Read returns 0, so a stream already at its end yields
        /// DefaultSeed.
        /// </summary>
        public static ushort Compute(System.IO.Stream stream)
        {
            byte[] buffer = new byte[1024];
            ushort hash = DefaultSeed;
            int count;

            do
            {
                count = stream.Read(buffer, 0, buffer.Length);
                if (count > 0)
                {
                    hash = CrcCalc(hash, buffer, 0, count);
                }
            } while (count > 0);

            return hash;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the text, so the result does not depend on the platform's
        /// default encoding.
        /// </summary>
        public static ushort Compute(string buffer, ushort seed = DefaultSeed)
        {
            return Compute(Encoding.UTF8.GetBytes(buffer), seed);
        }

        /// <summary>
        /// A call such as Compute("x") binds to this overload rather than the one with an optional
        /// seed; both give the same result.
        /// </summary>
        public static ushort Compute(string buffer)
        {
            return Compute(buffer, DefaultSeed);
        }

        /// <summary>
        /// Because nothing is applied after CrcCalc, the seed can chain buffers. Passing the result
        /// for one buffer as the seed for the next gives the same value as hashing both buffers
        /// together.
        /// </summary>
        public static ushort Compute(byte[] buffer, ushort seed)
        {
            ushort hash = seed;
            return CrcCalc(hash, buffer, 0, buffer.Length);
        }

        public static ushort Compute(byte[] buffer)
        {
            return Compute(buffer, DefaultSeed);
        }

        /// <summary>
        /// Restores the seed so the next hash does not continue from the previous one.
        /// </summary>
        public override void Initialize()
        {
            hash = seed;
        }

        protected override void HashCore(byte[] buffer, int start, int length)
        {
            hash = CrcCalc(hash, buffer, start, length);
        }

        protected override byte[] HashFinal()
        {
            // Storing HashValue here lets the Hash property return these bytes.
            byte[] output = HashOut(hash);
            HashValue = output;
            return output;
        }

        private static ushort CrcCalc(ushort crc, byte[] buffer, int start, int length)
        {
            ushort value = crc;

            // An empty range returns crc unchanged.
            for (int i = start; i < start + length; ++i)
            {
                // The byte cast keeps the low eight bits of value XOR the input byte as the table
                // index. The rest of value shifts down and is XORed with that entry. From 0, input
                // byte 0x01 selects table[1] and gives 0xc0c1.
                byte index = (byte)((value ^ buffer[i]));
                value = (ushort)((value >> 8) ^ table[index]);
            }

            return value;
        }

        private byte[] HashOut(ushort hash)
        {
            byte[] result = new byte[2];
            // Big-endian order: 0xc0c1 becomes the bytes c0 then c1.
            result[0] = (byte)((hash >> 8) & 0xFF);
            result[1] = (byte)((hash) & 0xFF);
            return result;
        }
    }

    public class Crc64 : HashAlgorithm
    {
        public const ulong DefaultSeed = 0x0000000000000000;
        private ulong hash;
        private ulong seed;

        /// <summary>
        /// Looked up by the low byte of the running value XOR the input byte, in the same way as
        /// Crc16's computed table.
        /// </summary>
        private static readonly ulong[] table = new ulong[] {
            0x0000000000000000, 0x01B0000000000000, 0x0360000000000000, 0x02D0000000000000, 0x06C0000000000000, 0x0770000000000000, 0x05A0000000000000, 0x0410000000000000,
            0x0D80000000000000, 0x0C30000000000000, 0x0EE0000000000000, 0x0F50000000000000, 0x0B40000000000000, 0x0AF0000000000000, 0x0820000000000000, 0x0990000000000000,
            0x1B00000000000000, 0x1AB0000000000000, 0x1860000000000000, 0x19D0000000000000, 0x1DC0000000000000, 0x1C70000000000000, 0x1EA0000000000000, 0x1F10000000000000,
            0x1680000000000000, 0x1730000000000000, 0x15E0000000000000, 0x1450000000000000, 0x1040000000000000, 0x11F0000000000000, 0x1320000000000000, 0x1290000000000000,
            0x3600000000000000, 0x37B0000000000000, 0x3560000000000000, 0x34D0000000000000, 0x30C0000000000000, 0x3170000000000000, 0x33A0000000000000, 0x3210000000000000,
            0x3B80000000000000, 0x3A30000000000000, 0x38E0000000000000, 0x3950000000000000, 0x3D40000000000000, 0x3CF0000000000000, 0x3E20000000000000, 0x3F90000000000000,
            0x2D00000000000000, 0x2CB0000000000000, 0x2E60000000000000, 0x2FD0000000000000, 0x2BC0000000000000, 0x2A70000000000000, 0x28A0000000000000, 0x2910000000000000,
            0x2080000000000000, 0x2130000000000000, 0x23E0000000000000, 0x2250000000000000, 0x2640000000000000, 0x27F0000000000000, 0x2520000000000000, 0x2490000000000000,
            0x6C00000000000000, 0x6DB0000000000000, 0x6F60000000000000, 0x6ED0000000000000, 0x6AC0000000000000, 0x6B70000000000000, 0x69A0000000000000, 0x6810000000000000,
            0x6180000000000000, 0x6030000000000000, 0x62E0000000000000, 0x6350000000000000, 0x6740000000000000, 0x66F0000000000000, 0x6420000000000000, 0x6590000000000000,
            0x7700000000000000, 0x76B0000000000000, 0x7460000000000000, 0x75D0000000000000, 0x71C0000000000000, 0x7070000000000000, 0x72A0000000000000, 0x7310000000000000,
            0x7A80000000000000, 0x7B30000000000000, 0x79E0000000000000, 0x7850000000000000, 0x7C40000000000000, 0x7DF0000000000000, 0x7F20000000000000, 0x7E90000000000000,
            0x5A00000000000000, 0x5BB0000000000000, 0x5960000000000000, 0x58D0000000000000, 0x5CC0000000000000, 0x5D70000000000000, 0x5FA0000000000000, 0x5E10000000000000,
            0x5780000000000000, 0x5630000000000000, 0x54E0000000000000, 0x5550000000000000, 0x5140000000000000, 0x50F0000000000000, 0x5220000000000000, 0x5390000000000000,
            0x4100000000000000, 0x40B0000000000000, 0x4260000000000000, 0x43D0000000000000, 0x47C0000000000000, 0x4670000000000000, 0x44A0000000000000, 0x4510000000000000,
            0x4C80000000000000, 0x4D30000000000000, 0x4FE0000000000000, 0x4E50000000000000, 0x4A40000000000000, 0x4BF0000000000000, 0x4920000000000000, 0x4890000000000000,
            0xD800000000000000, 0xD9B0000000000000, 0xDB60000000000000, 0xDAD0000000000000, 0xDEC0000000000000, 0xDF70000000000000, 0xDDA0000000000000, 0xDC10000000000000,
            0xD580000000000000, 0xD430000000000000, 0xD6E0000000000000, 0xD750000000000000, 0xD340000000000000, 0xD2F0000000000000, 0xD020000000000000, 0xD190000000000000,
            0xC300000000000000, 0xC2B0000000000000, 0xC060000000000000, 0xC1D0000000000000, 0xC5C0000000000000, 0xC470000000000000, 0xC6A0000000000000, 0xC710000000000000,
            0xCE80000000000000, 0xCF30000000000000, 0xCDE0000000000000, 0xCC50000000000000, 0xC840000000000000, 0xC9F0000000000000, 0xCB20000000000000, 0xCA90000000000000,
            0xEE00000000000000, 0xEFB0000000000000, 0xED60000000000000, 0xECD0000000000000, 0xE8C0000000000000, 0xE970000000000000, 0xEBA0000000000000, 0xEA10000000000000,
            0xE380000000000000, 0xE230000000000000, 0xE0E0000000000000, 0xE150000000000000, 0xE540000000000000, 0xE4F0000000000000, 0xE620000000000000, 0xE790000000000000,
            0xF500000000000000, 0xF4B0000000000000, 0xF660000000000000, 0xF7D0000000000000, 0xF3C0000000000000, 0xF270000000000000, 0xF0A0000000000000, 0xF110000000000000,
            0xF880000000000000, 0xF930000000000000, 0xFBE0000000000000, 0xFA50000000000000, 0xFE40000000000000, 0xFFF0000000000000, 0xFD20000000000000, 0xFC90000000000000,
            0xB400000000000000, 0xB5B0000000000000, 0xB760000000000000, 0xB6D0000000000000, 0xB2C0000000000000, 0xB370000000000000, 0xB1A0000000000000, 0xB010000000000000,
            0xB980000000000000, 0xB830000000000000, 0xBAE0000000000000, 0xBB50000000000000, 0xBF40000000000000, 0xBEF0000000000000, 0xBC20000000000000, 0xBD90000000000000,
            0xAF00000000000000, 0xAEB0000000000000, 0xAC60000000000000, 0xADD0000000000000, 0xA9C0000000000000, 0xA870000000000000, 0xAAA0000000000000, 0xAB10000000000000,
            0xA280000000000000, 0xA330000000000000, 0xA1E0000000000000, 0xA050000000000000, 0xA440000000000000, 0xA5F0000000000000, 0xA720000000000000, 0xA690000000000000,
            0x8200000000000000, 0x83B0000000000000, 0x8160000000000000, 0x80D0000000000000, 0x84C0000000000000, 0x8570000000000000, 0x87A0000000000000, 0x8610000000000000,
            0x8F80000000000000, 0x8E30000000000000, 0x8CE0000000000000, 0x8D50000000000000, 0x8940000000000000, 0x88F0000000000000, 0x8A20000000000000, 0x8B90000000000000,
            0x9900000000000000, 0x98B0000000000000, 0x9A60000000000000, 0x9BD0000000000000, 0x9FC0000000000000, 0x9E70000000000000, 0x9CA0000000000000, 0x9D10000000000000,
            0x9480000000000000, 0x9530000000000000, 0x97E0000000000000, 0x9650000000000000, 0x9240000000000000, 0x93F0000000000000, 0x9120000000000000, 0x9090000000000000
        };

        public Crc64()
        {
            seed = DefaultSeed;
            Initialize();
        }

        public Crc64(ulong seed)
        {
            this.seed = seed;
            // Copies the seed into hash, so a seeded instance starts from it rather than from 0.
            Initialize();
        }

        public override int HashSize
        {
            get
            {
                return 64;
            }
        }

        /// <summary>
        /// Same chunked read as Crc16: it starts from DefaultSeed and returns DefaultSeed for a
        /// stream already at its end.
        /// </summary>
        public static ulong Compute(System.IO.Stream stream)
        {
            byte[] buffer = new byte[1024];
            ulong hash = DefaultSeed;
            int count;

            do
            {
                count = stream.Read(buffer, 0, buffer.Length);
                if (count > 0)
                {
                    hash = CrcCalc(hash, buffer, 0, count);
                }
            } while (count > 0);

            return hash;
        }

    	public static ulong Compute(string buffer, ulong seed = DefaultSeed)
    	{
    		return Compute(Encoding.UTF8.GetBytes(buffer), seed);
    	}

    	/// <summary>
    	/// Hashes the eight bytes that BitConverter yields in the machine's byte order, so little-
    	/// and big-endian hosts give different results.
    	/// </summary>
    	public static ulong Compute(ulong data, ulong seed = DefaultSeed)
    	{
    		return Compute(BitConverter.GetBytes(data), seed);
    	}

        public static ulong Compute(string buffer)
        {
            return Compute(buffer, DefaultSeed);
        }

        /// <summary>
        /// The seed can chain buffers here too: the result for one buffer, used as the seed for the
        /// next, equals hashing them together.
        /// </summary>
        public static ulong Compute(byte[] buffer, ulong seed)
        {
            ulong hash = seed;
            return CrcCalc(hash, buffer, 0, buffer.Length);
        }

        public static ulong Compute(byte[] buffer)
        {
            return Compute(buffer, DefaultSeed);
        }

        public override void Initialize()
        {
            hash = seed;
        }

        protected override void HashCore(byte[] buffer, int start, int length)
        {
            hash = CrcCalc(hash, buffer, start, length);
        }

        protected override byte[] HashFinal()
        {
            byte[] output = HashOut(hash);
            HashValue = output;
            return output;
        }

        private static ulong CrcCalc(ulong crc, byte[] buffer, int start, int length)
        {
            ulong value = crc;

            for (int i = start; i < start + length; ++i)
            {
                // Masking with 0xff picks the table index, as the byte cast does in Crc16. From 0,
                // input byte 0x01 gives table[1], which is 0x01B0000000000000.
                value = (value >> 8) ^ table[(buffer[i] ^ value) & 0xff];
            }

            return value;
        }

        private byte[] HashOut(ulong hash)
        {
            byte[] result = new byte[8];
            // Most significant byte first, the same order as Crc16's output.
            result[0] = (byte)((hash >> 56) & 0xFF);
            result[1] = (byte)((hash >> 48) & 0xFF);
            result[2] = (byte)((hash >> 40) & 0xFF);
            result[3] = (byte)((hash >> 32) & 0xFF);
            result[4] = (byte)((hash >> 24) & 0xFF);
            result[5] = (byte)((hash >> 16) & 0xFF);
            result[6] = (byte)((hash >> 8) & 0xFF);
            result[7] = (byte)((hash) & 0xFF);
            return result;
        }
    }
}

/*
 * Scrambles a byte array in place by XORing each byte with a header byte, a chained salt and
 * pseudo-random generator bytes, then returns the same array.
 */
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters")]
internal static class ByteCipher
{
    public static byte[] Transform(byte[] header, byte[] data)
    {
        byte sum = header[1];
        int size = data.Length;
        // For example, size 5 and sum 0 give (16 ^ 7) = 23.
        byte salt = (byte)((size + 0xb) ^ (sum + 7));

        int seed = header[0] | (header[2] << 8);
        seed += salt<<3;

        ushort randomPart = 0;

        for (int i = 0; i < size; i++)
        {
            // One generator step yields 16 bits, which serve two bytes: the low byte at even i and
            // the high byte at the next i.
            if ((i & 1) == 0)
            {
                seed *= 214013;
                seed += 2531011;

                randomPart = (ushort)(seed >> 16);
            }

            byte randomByte = (byte)(randomPart);

            randomPart >>= 8;

            byte val = (byte)data[i];
            data[i] = (byte)(val ^ sum ^ (salt + 3) ^ randomByte);

            // Chains on the unmodified input byte.
            salt = val;
        }

        return data;
    }
}

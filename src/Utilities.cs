using System;

namespace MelnoRio.Powerlink
{
    public class Utilities
    {
        /// <summary>
        /// Converts a string value to an unsigned int
        /// If valueIn starts with 0x, 16# or :, then it is assumed that the hexadecimal definition is needed
        /// </summary>
        /// <param name="valueIn"></param>
        /// <returns></returns>
        public static uint ConvertToUInt(string valueIn)
        {
            if (string.IsNullOrEmpty(valueIn)) return 0;

            // Hexadecimal or normal
            if (valueIn.StartsWith("16#") || valueIn.StartsWith("0x") || valueIn.StartsWith(":"))
            {
                var dividingChar = '#';
                if (valueIn.StartsWith("0x")) dividingChar = 'x';
                if (valueIn.StartsWith(":") && !valueIn.Contains("#")) dividingChar = ':';
                return uint.Parse(valueIn.Split(dividingChar)[1], System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            return uint.Parse(valueIn);
        }


        public static ByteCollection Encrypt(ByteCollection data, string key)
        {
            var lK = BitConverter.GetBytes(uint.Parse(key.Replace(" ", ""), System.Globalization.NumberStyles.HexNumber)); // Split the key into bytes

            const uint n = 4;                // Number of bytes in a word, since the algorithm operates on two words we can say it operates on 8 new_bytes at the same time
            const int c = 4;
            const uint t = c / n;             // Size of the key (4b) in words (typically 4b)
            const uint r = 12;                // The number of times the algorithm will repeate its steps
            const uint y1 = 2 * (r + 1);
            var p = new uint[y1];
            var l = new uint[t];
            const uint q = 2654435769;
            var i = BitConverter.ToUInt32(new byte[] { 0x00, 0x00, 0x00, 0x00 }, 0);

            var i7 = (uint)(c - 1);
            l[t - 1] = 0x00; // minimum is 1 word
            for (; i7 != uint.MaxValue /*-1*/; i7--)        // Place all the bytes of the key into the l array
                l[i7 / n] = Convert.ToUInt32((l[i7 / n] << 8) + lK[i7]);

            p[0] = i; //i is the ONLY moving constant, once it is known the rest of the algorithm can be backtraced
            for (var i1 = (uint)(1); i1 < y1; i1++) p[i1] = p[i1 - 1] + q; // Create all the keys by adding the static Q value to previous keys, also note the least significant bit of Q is 1, (therefor all the new_keys will be different)

            var h = 0u; // Pointers to the new keys, from 0 - 23, 0-11 (i1) belongs to a[x], whilst 11 - 23 (j) to b[x]
            var i2 = h; // Starts at 0, for the first round, increments each time
            uint i3 = h, i4 = h, i5 = h; // Pointers to the new keys
            var l6 = 0;

            while (i2 < 3 * y1)           // Operate on the new 24 new_keys instead of the encryption data: the old implementation operated on both the key and the data at the same time and only worked on a single word since it is a simple implementation
            {
                i5 = p[l6] = ROTL(p[l6] + (i5 + i4), 3);
                i4 = l[i3] = ROTL(l[i3] + (i5 + i4), i5 + i4);
                i2++;
                l6 = Convert.ToInt32((l6 + 1) % y1);
                i3 = (i3 + 1) % t;
            }
            var encr = new ByteCollection();
            int /*uint*/ i6 = 0; // iterate through the new_bytes
            for (; i6 < Math.Floor((float)(data.Count) / (n * 2)) * (n * 2); i6 += (int)(n * 2)) // Convert from float to int by rounding down (Floor) (this ignores the last 8 new_bytes), multiplying by 2 as they skip by 8 (group of 4+4) ex: if size_of_objject = 4: 12 9 sequence will be: (0-3) (4-7) (8-11)
            {
                var aL = new[] { GD(data, i6), GD(data, i6 + 1), GD(data, i6 + 2), GD(data, i6 + 3) };
                var bL = new[] { GD(data, i6 + 4), GD(data, i6 + 5), GD(data, i6 + 6), GD(data, i6 + 7) };

                i5 = BitConverter.ToUInt32(aL, 0) + p[0];
                i4 = BitConverter.ToUInt32(bL, 0) + p[1];

                for (uint j = 1; j <= r; j++)
                {
                    i5 = ROTL(i5 ^ i4, i4) + p[2 * j];
                    i4 = ROTL(i4 ^ i5, i5) + p[2 * j + 1];
                }

                aL = BitConverter.GetBytes(i5);
                for (uint j = 0; j < n; j++) encr.Add(aL[j]); // foreach byte in first word of encrypted chunk: add it to the output array
                bL = BitConverter.GetBytes(i4);
                for (uint j = 0; j < n; j++) encr.Add(bL[j]); // same with second
            }
            if (i6 < data.Count) encr.AddRange(data.GetRange(i6, data.Count - i6));
            return encr;
        }

        public static ByteCollection Decrypt(ByteCollection data, string key)
        {
            var lK = BitConverter.GetBytes(uint.Parse(key.Replace(" ", ""), System.Globalization.NumberStyles.HexNumber)); // Split the key into bytes

            const uint n = 4;                // Number of bytes in a word, since the algorithm operates on two words we can say it operates on 8 new_bytes at the same time
            const int c = 4;
            const uint t = c / n;             // Size of the key (4b) in words (typically 4b)
            const uint r = 12;                // The number of times the algorithm will repeate its steps
            const uint y1 = 2 * (r + 1);
            var p = new uint[y1];
            var l = new uint[t];
            const uint q = 2654435769;
            var i = BitConverter.ToUInt32(new byte[] { 0x00, 0x00, 0x00, 0x00 }, 0);

            for (var i1 = (uint)(c - 1); i1 != uint.MaxValue /* -1*/; i1--)        // Place all the bytes of the key into the l array
                l[i1 / n] = Convert.ToUInt32((l[i1 / n] << 8) + lK[i1]);

            p[0] = i; //i is the ONLY moving constant, once it is known the rest of the algorithm can be backtraced
            for (var i1 = (uint)(1); i1 < y1; i1++) p[i1] = p[i1 - 1] + q; // Create all the keys by adding the static Q value to previous keys, also note the least significant bit of Q is 1, (therefor all the k's will be different)

            uint h = 0; // Pointers to the new keys, from 0 - 23, 0-11 (i1) belongs to a[x], whilst 11 - 23 (j) to b[x]
            var i2 = h; // Starts at 0, for the first round, increments each time
            uint i3 = h, i4 = h, i5 = h; // Pointers to the k's
            var l6 = 0;

            while (i2 < 3 * y1)           // Operate on the new 24 k's instead of the encryption data: the old implementation operated on both the key and the data at the same time and only worked on a single word since it is a simple implementation
            {
                i5 = p[l6] = ROTL(p[l6] + (i5 + i4), 3);
                i4 = l[i3] = ROTL(l[i3] + (i5 + i4), i5 + i4);
                i2++;
                l6 = Convert.ToInt32((l6 + 1) % y1);
                i3 = (i3 + 1) % t;
            }

            byte[] aL, bL;
            var decr = new ByteCollection();
            int /*uint*/ i6 = 0; // iterate through the new_bytes
            for (; i6 < Math.Floor((float)(data.Count) / (n * 2)) * (n * 2); i6 += (int)(n * 2)) // Convert from float to int by rounding down (Floor) (this ignores the last 8 new_bytes), multiplying by 2 as they skip by 8 (group of 4+4) ex: if size_of_objject = 4: 12 9 sequence will be: (0-3) (4-7) (8-11)
            {
                aL = new[] { GD(data, i6), GD(data, i6 + 1), GD(data, i6 + 2), GD(data, i6 + 3) };
                bL = new[] { GD(data, i6 + 4), GD(data, i6 + 5), GD(data, i6 + 6), GD(data, i6 + 7) };

                i5 = BitConverter.ToUInt32(aL, 0);
                i4 = BitConverter.ToUInt32(bL, 0);

                for (var j = r; j > 0; j--)
                {
                    i4 = ROTR(i4 - p[2 * j + 1], i5) ^ i5;
                    i5 = ROTR(i5 - p[2 * j], i4) ^ i4;
                }

                aL = BitConverter.GetBytes(i5 - p[0]);
                for (uint j = 0; j < n; j++) decr.Add(aL[j]); // foreach byte in first word of encrypted chunk: add it to the output array
                bL = BitConverter.GetBytes(i4 - p[1]);
                for (uint j = 0; j < n; j++) decr.Add(bL[j]); // same with second
            }
            if (i6 < data.Count) decr.AddRange(data.GetRange(i6, data.Count - i6));
            return decr;
        }

        private static byte GD(ByteCollection data, int idx)
        {
            return (idx < data.Count ? data[idx] : (byte)0);
        }

        private static uint ROTL(uint original, uint steps)
        {
            return ((original << ((int)(steps & 31)))) | (original >> ((int)(32 - (steps & 31))));
        }

        private static uint ROTR(uint original, uint steps)
        {
            return ((original >> ((int)(steps & 31)))) | (original << ((int)(32 - (steps & 31))));
        }
    }




}

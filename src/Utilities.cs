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
            var keyBytes = BitConverter.GetBytes(uint.Parse(key.Replace(" ", ""), System.Globalization.NumberStyles.HexNumber)); // Split the key into bytes

            const uint n = 4;                // Number of bytes in a word, since the algorithm operates on two words we can say it operates on 8 new_bytes at the same time
            const int c = 4;
            const uint t = c / n;             // Size of the key (4b) in words (typically 4b)
            const uint r = 12;                // The number of times the algorithm will repeate its steps
            const uint tableSize = 2 * (r + 1);
            var p = new uint[tableSize];
            var l = new uint[t];
            const uint q = 2654435769;
            var i = BitConverter.ToUInt32(new byte[] { 0x00, 0x00, 0x00, 0x00 }, 0);

            var keyByteIndex = (uint)(c - 1);
            l[t - 1] = 0x00; // minimum is 1 word
            for (; keyByteIndex != uint.MaxValue /*-1*/; keyByteIndex--)        // Place all the bytes of the key into the l array
                l[keyByteIndex / n] = Convert.ToUInt32((l[keyByteIndex / n] << 8) + keyBytes[keyByteIndex]);

            p[0] = i; //i is the ONLY moving constant, once it is known the rest of the algorithm can be backtraced
            for (var i1 = (uint)(1); i1 < tableSize; i1++) p[i1] = p[i1 - 1] + q; // Create all the keys by adding the static Q value to previous keys, also note the least significant bit of Q is 1, (therefor all the new_keys will be different)

            var h = 0u; // Pointers to the new keys, from 0 - 23, 0-11 (i1) belongs to a[x], whilst 11 - 23 (j) to b[x]
            var mixStep = h; // Starts at 0, for the first round, increments each time
            uint keyWordIndex = h, b = h, a = h; // Pointers to the new keys
            var tableIndex = 0;

            while (mixStep < 3 * tableSize)           // Operate on the new 24 new_keys instead of the encryption data: the old implementation operated on both the key and the data at the same time and only worked on a single word since it is a simple implementation
            {
                a = p[tableIndex] = ROTL(p[tableIndex] + (a + b), 3);
                b = l[keyWordIndex] = ROTL(l[keyWordIndex] + (a + b), a + b);
                mixStep++;
                tableIndex = Convert.ToInt32((tableIndex + 1) % tableSize);
                keyWordIndex = (keyWordIndex + 1) % t;
            }
            var encr = new ByteCollection();
            int /*uint*/ offset = 0; // iterate through the new_bytes
            for (; offset < Math.Floor((float)(data.Count) / (n * 2)) * (n * 2); offset += (int)(n * 2)) // Convert from float to int by rounding down (Floor) (this ignores the last 8 new_bytes), multiplying by 2 as they skip by 8 (group of 4+4) ex: if size_of_objject = 4: 12 9 sequence will be: (0-3) (4-7) (8-11)
            {
                var aL = new[] { ByteAt(data, offset), ByteAt(data, offset + 1), ByteAt(data, offset + 2), ByteAt(data, offset + 3) };
                var bL = new[] { ByteAt(data, offset + 4), ByteAt(data, offset + 5), ByteAt(data, offset + 6), ByteAt(data, offset + 7) };

                a = BitConverter.ToUInt32(aL, 0) + p[0];
                b = BitConverter.ToUInt32(bL, 0) + p[1];

                for (uint j = 1; j <= r; j++)
                {
                    a = ROTL(a ^ b, b) + p[2 * j];
                    b = ROTL(b ^ a, a) + p[2 * j + 1];
                }

                aL = BitConverter.GetBytes(a);
                for (uint j = 0; j < n; j++) encr.Add(aL[j]); // foreach byte in first word of encrypted chunk: add it to the output array
                bL = BitConverter.GetBytes(b);
                for (uint j = 0; j < n; j++) encr.Add(bL[j]); // same with second
            }
            if (offset < data.Count) encr.AddRange(data.GetRange(offset, data.Count - offset));
            return encr;
        }

        public static ByteCollection Decrypt(ByteCollection data, string key)
        {
            var keyBytes = BitConverter.GetBytes(uint.Parse(key.Replace(" ", ""), System.Globalization.NumberStyles.HexNumber)); // Split the key into bytes

            const uint n = 4;                // Number of bytes in a word, since the algorithm operates on two words we can say it operates on 8 new_bytes at the same time
            const int c = 4;
            const uint t = c / n;             // Size of the key (4b) in words (typically 4b)
            const uint r = 12;                // The number of times the algorithm will repeate its steps
            const uint tableSize = 2 * (r + 1);
            var p = new uint[tableSize];
            var l = new uint[t];
            const uint q = 2654435769;
            var i = BitConverter.ToUInt32(new byte[] { 0x00, 0x00, 0x00, 0x00 }, 0);

            for (var i1 = (uint)(c - 1); i1 != uint.MaxValue /* -1*/; i1--)        // Place all the bytes of the key into the l array
                l[i1 / n] = Convert.ToUInt32((l[i1 / n] << 8) + keyBytes[i1]);

            p[0] = i; //i is the ONLY moving constant, once it is known the rest of the algorithm can be backtraced
            for (var i1 = (uint)(1); i1 < tableSize; i1++) p[i1] = p[i1 - 1] + q; // Create all the keys by adding the static Q value to previous keys, also note the least significant bit of Q is 1, (therefor all the k's will be different)

            uint h = 0; // Pointers to the new keys, from 0 - 23, 0-11 (i1) belongs to a[x], whilst 11 - 23 (j) to b[x]
            var mixStep = h; // Starts at 0, for the first round, increments each time
            uint keyWordIndex = h, b = h, a = h; // Pointers to the k's
            var tableIndex = 0;

            while (mixStep < 3 * tableSize)           // Operate on the new 24 k's instead of the encryption data: the old implementation operated on both the key and the data at the same time and only worked on a single word since it is a simple implementation
            {
                a = p[tableIndex] = ROTL(p[tableIndex] + (a + b), 3);
                b = l[keyWordIndex] = ROTL(l[keyWordIndex] + (a + b), a + b);
                mixStep++;
                tableIndex = Convert.ToInt32((tableIndex + 1) % tableSize);
                keyWordIndex = (keyWordIndex + 1) % t;
            }

            byte[] aL, bL;
            var decr = new ByteCollection();
            int /*uint*/ offset = 0; // iterate through the new_bytes
            for (; offset < Math.Floor((float)(data.Count) / (n * 2)) * (n * 2); offset += (int)(n * 2)) // Convert from float to int by rounding down (Floor) (this ignores the last 8 new_bytes), multiplying by 2 as they skip by 8 (group of 4+4) ex: if size_of_objject = 4: 12 9 sequence will be: (0-3) (4-7) (8-11)
            {
                aL = new[] { ByteAt(data, offset), ByteAt(data, offset + 1), ByteAt(data, offset + 2), ByteAt(data, offset + 3) };
                bL = new[] { ByteAt(data, offset + 4), ByteAt(data, offset + 5), ByteAt(data, offset + 6), ByteAt(data, offset + 7) };

                a = BitConverter.ToUInt32(aL, 0);
                b = BitConverter.ToUInt32(bL, 0);

                for (var j = r; j > 0; j--)
                {
                    b = ROTR(b - p[2 * j + 1], a) ^ a;
                    a = ROTR(a - p[2 * j], b) ^ b;
                }

                aL = BitConverter.GetBytes(a - p[0]);
                for (uint j = 0; j < n; j++) decr.Add(aL[j]); // foreach byte in first word of encrypted chunk: add it to the output array
                bL = BitConverter.GetBytes(b - p[1]);
                for (uint j = 0; j < n; j++) decr.Add(bL[j]); // same with second
            }
            if (offset < data.Count) decr.AddRange(data.GetRange(offset, data.Count - offset));
            return decr;
        }

        private static byte ByteAt(ByteCollection data, int idx)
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

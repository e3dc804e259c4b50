// Stand-in for the Rug.Osc library (not served on NuGet): an OSC 1.0 message with only what this
// project calls, its encoding (ToByteArray) and its parsing (Read). Arguments: int32 'i',
// float32 'f' and string 's', big-endian, strings padded with NULs to a multiple of 4 bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Rug.Osc
{
    public class OscMessage
    {
        private readonly object[] args;

        public OscMessage(string address, params object[] args)
        {
            Address = address;
            this.args = args ?? new object[0];
        }

        public string Address { get; }

        public int Count => args.Length;

        public object this[int index] => args[index];

        public byte[] ToByteArray()
        {
            var ms = new MemoryStream();
            var tags = new StringBuilder(",");
            foreach (object a in args)
            {
                // Only int, float and string arguments are handled here and any other throws,
                // whereas Rug.Osc also encodes types such as double, long, bool and blob.
                tags.Append(a is int ? 'i' : a is float ? 'f' : a is string ? 's' : throw new ArgumentException("OSC argument type not supported: " + a?.GetType()));
            }
            WriteString(ms, Address);
            WriteString(ms, tags.ToString());
            foreach (object a in args)
            {
                if (a is string s) WriteString(ms, s);
                else WriteBigEndian(ms, a is int i ? BitConverter.GetBytes(i) : BitConverter.GetBytes((float)a));
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Parses a single message only: a bundle throws FormatException here, whereas Rug.Osc also
        /// reads bundles.
        /// </summary>
        public static OscMessage Read(byte[] data, int count)
        {
            int pos = 0;
            string address = ReadString(data, count, ref pos);
            if (!address.StartsWith("/")) throw new FormatException("not an OSC message");
            string tags = pos < count ? ReadString(data, count, ref pos) : ",";
            var list = new List<object>();
            foreach (char t in tags.Substring(1))
            {
                if (t == 's') { list.Add(ReadString(data, count, ref pos)); continue; }
                if (pos + 4 > count) throw new FormatException("OSC message too short");
                byte[] b = new byte[4];
                Array.Copy(data, pos, b, 0, 4);
                pos += 4;
                if (BitConverter.IsLittleEndian) Array.Reverse(b);
                if (t == 'i') list.Add(BitConverter.ToInt32(b, 0));
                else if (t == 'f') list.Add(BitConverter.ToSingle(b, 0));
                else throw new FormatException("OSC type tag not supported: " + t);
            }
            return new OscMessage(address, list.ToArray());
        }

        public override string ToString()
        {
            var sb = new StringBuilder(Address);
            foreach (object a in args) sb.Append(a is string ? " \"" + a + "\"" : " " + a);
            return sb.ToString();
        }

        static void WriteString(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
            int pad = 4 - b.Length % 4;
            s.Write(new byte[pad], 0, pad);
        }

        static void WriteBigEndian(Stream s, byte[] b)
        {
            if (BitConverter.IsLittleEndian) Array.Reverse(b);
            s.Write(b, 0, 4);
        }

        static string ReadString(byte[] data, int count, ref int pos)
        {
            int end = Array.IndexOf(data, (byte)0, pos, count - pos);
            if (end < 0) throw new FormatException("OSC string not terminated");
            string text = Encoding.UTF8.GetString(data, pos, end - pos);
            pos = (end / 4 + 1) * 4;
            return text;
        }
    }
}

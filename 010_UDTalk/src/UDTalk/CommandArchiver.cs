/*
 * Turns a command dictionary into a nested, length-prefixed byte format and back. archiveCommand
 * sorts entries into byte-array values and all other values. It serializes the others as one JSON
 * text under the key "JSON", then hands a list of [key, value] pairs to recursiveData.
 * recursiveData prefixes every byte array and every nested list with a 4-byte big-endian length.
 * unarchiveCommand walks that layout record by record (an outer length, then a length-prefixed key
 * and a length-prefixed value), merging the JSON record's fields and keeping other values as raw
 * bytes, so null values come back as empty strings and non-binary values as whatever Json.NET
 * deserializes them to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System.IO;

namespace UDTalk
{
    public class CommandArchiver
    {

        /// <summary>
        /// Each entry whose runtime type is exactly byte[] becomes its own binary record, and all
        /// others, including nested objects, go into the single JSON record, which is written
        /// first. Example: {cmd:"hi", img:[1,2]} yields the records ["JSON", {"cmd":"hi"}] and
        /// ["img", [1,2]].
        /// </summary>
        public static byte[] archiveCommand(Dictionary<string, object> command)
        {
            Dictionary<string, object> plainData = new Dictionary<string, object>();
            Dictionary<string, object> binaryData = new Dictionary<string, object>();
            foreach (var item in command)
            {
                if (item.Value != null)
                {
                    if (item.Value.GetType().Equals(typeof(byte[])))
                    {
                        binaryData[item.Key] = item.Value;
                    }
                    else
                    {
                        plainData[item.Key] = item.Value;
                    }
                }
                else
                {
                    // Null values are stored as an empty string, so the key still reaches the
                    // other side, but not as null.
                    plainData[item.Key] = "";
                }
            }

            string jsons = JsonConvert.SerializeObject(plainData);
            List<object> dataList = new List<object>();
            List<object> jsonInfo = new List<object>();
            jsonInfo.Add(Encoding.UTF8.GetBytes("JSON"));
            jsonInfo.Add(Encoding.UTF8.GetBytes(jsons));
            dataList.Add(jsonInfo);

            foreach (var item in binaryData)
            {
                List<object> binaryInfo = new List<object>();
                binaryInfo.Add(Encoding.UTF8.GetBytes(item.Key));
                binaryInfo.Add(item.Value);
                dataList.Add(binaryInfo);
            }

            MemoryStream ret = new MemoryStream();
            recursiveData(ret, dataList);

            return ret.ToArray();
        }

        /// <summary>
        /// Writes each element as a 4-byte big-endian length followed by its content. A nested
        /// List&lt;object&gt; is first encoded into its own stream so its total size is known for
        /// the prefix, and any other element must be a byte[] or the cast throws. Example: the pair
        /// ["JSON", 2 bytes] becomes 00 00 00 0E, then 00 00 00 04 and "JSON", then 00 00 00 02 and
        /// the two bytes (4+4+4+2 = 14).
        /// </summary>
        private static void recursiveData(MemoryStream stream, List<object> dataList)
        {
            foreach (var item in dataList)
            {
                if (item.GetType().Equals(typeof(List<object>)))
                {
                    MemoryStream childStream = new MemoryStream();
                    recursiveData(childStream, (List<object>)item);

                    Byte[] lengthInfo = BitConverter.GetBytes((int)childStream.Length);
                    // BitConverter follows machine byte order, so the bytes are reversed on
                    // little-endian hosts to emit big-endian.
                    if (BitConverter.IsLittleEndian)
                        lengthInfo = lengthInfo.Reverse().ToArray();

                    stream.Write(lengthInfo, 0, lengthInfo.Length);
                    childStream.WriteTo(stream);
                }
                else
                {
                    Byte[] data = (Byte[])item;

                    Byte[] lengthInfo = BitConverter.GetBytes(data.Length);
                    if (BitConverter.IsLittleEndian)
                        lengthInfo = lengthInfo.Reverse().ToArray();

                    stream.Write(lengthInfo, 0, lengthInfo.Length);
                    stream.Write(data, 0, data.Length);
                }
            }
        }
    }

    public static class CommandUnarchiver
    {
        /// <summary>
        /// Expects the layout archiveCommand produces, with one key and one value per outer record.
        /// The outer length only counts down remainLength, while the key and the value are read by
        /// their own prefixes. An outer length over 10 MB makes the whole call return an empty
        /// dictionary, discarding fields already decoded.
        /// </summary>
        public static Dictionary<string, object> unarchiveCommand(byte[] data)
        {
            Dictionary<string, object> arguments = new Dictionary<string, object>();

            MemoryStream stream = new MemoryStream(data);

            long remainLength = stream.Length;
            int currentOffset = 0;
            while (remainLength > 0)
            {
                byte[] tmpBuffer = new byte[4];
                stream.Read(tmpBuffer, 0, 4);

                if (BitConverter.IsLittleEndian)
                    tmpBuffer = tmpBuffer.Reverse().ToArray();

                int length = BitConverter.ToInt32(tmpBuffer, 0);
                if (length > 10485760)
                { //10MB
                    return new Dictionary<string, object>();
                }


                currentOffset += 4;
                remainLength -= 4;
                remainLength -= length;

                string keyName = "";
                byte[] valueData = null;

                //키를 읽는다.
                {
                    tmpBuffer = new byte[4];
                    stream.Read(tmpBuffer, 0, 4);
                    if (BitConverter.IsLittleEndian)
                        tmpBuffer = tmpBuffer.Reverse().ToArray();

                    length = BitConverter.ToInt32(tmpBuffer, 0);
                    currentOffset += 4;

                    byte[] keyNameBytes = new byte[length];
                    stream.Read(keyNameBytes, 0, length);
                    keyName = Encoding.UTF8.GetString(keyNameBytes, 0, keyNameBytes.Length);
                    currentOffset += length;
                }

                {
                    tmpBuffer = new byte[4];
                    stream.Read(tmpBuffer, 0, 4);
                    if (BitConverter.IsLittleEndian)
                        tmpBuffer = tmpBuffer.Reverse().ToArray();

                    length = BitConverter.ToInt32(tmpBuffer, 0);
                    currentOffset += 4;

                    valueData = new byte[length];
                    stream.Read(valueData, 0, length);
                    currentOffset += length;
                }

                // The key "JSON" carries all non-binary fields. If its text fails to deserialize,
                // those fields are dropped without notice and decoding goes on with the remaining
                // records.
                if (keyName == "JSON")
                {
                    string jsonString = Encoding.UTF8.GetString(valueData, 0, valueData.Length);

                    try
                    {
                        foreach (var item in JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonString))
                        {
                            arguments[item.Key] = item.Value;
                        }
                    }
                    catch (Exception e)
                    {

                    }
                }
                else
                {
                    arguments[keyName] = valueData;
                }
            }

            return arguments;
        }

    }
}

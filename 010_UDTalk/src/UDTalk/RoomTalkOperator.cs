using System;
using System.IO;

namespace UDTalk
{
    /// <summary>
    /// Helpers shared by the room server and the utterance holder.
    /// </summary>
    public class RoomTalkOperator
    {
        /// <summary>
        /// The folder where utterance images are cached as "&lt;utteranceIdentifier&gt;.png".
        /// </summary>
        public static string ImageCachePath = Path.Combine(Path.GetTempPath(), "UDTalk", "ImageCache");

        /// <summary>
        /// Seconds since 1970-01-01 UTC; a local (or unspecified) time is converted to UTC first.
        /// </summary>
        public static double ConvertToUnixTimestamp(DateTime date)
        {
            return (date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}

/*
 * Holds process-wide counters and a synchronized list of strings as static fields, shared by
 * whatever code reads or updates them; nothing here changes them.
 */
using System.Collections.Generic;

namespace UDTalk
{
    public class UDTAsyncWebRequestStatus
    {
        public static int httpCycleTime = 0;
        public static int httpCommTime = 0;
        public static int httpQueue = 0;
        public static int httpWebConnect = 0;
        public static int ThreadWorkRatio = 0;
        public static System.Collections.Generic.SynchronizedCollection<string> WebSendList
            = new System.Collections.Generic.SynchronizedCollection<string>();
    }
}

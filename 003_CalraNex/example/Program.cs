// Example: builds a storage with two authors and a few messages (one sub message, one deletion),
// then prints the rows above and below one message and a search by offset.
using System;
using System.Collections;
using System.Drawing;
using CalraNex;
using Minovel_CommonLib.Minovel_Components;

static class Program
{
    static void Main()
    {
        // One DataProcedure instance works on one MinovelDataStorage; every later call passes mds
        // explicitly.
        var dp = new DataProcedure();
        var mds = new MinovelDataStorage();
        // Authors are added before any message that names them in AuthorID.
        dp.DataAdd(mds, new AuthorClass { ID = "u1", Name = "Alice" }, "");
        dp.DataAdd(mds, new AuthorClass { ID = "u2", Name = "Bob" }, "");

        void Add(string id, string who, string text, string type = "TEXT")
        {
            // LockerID and AuthorID get the same author, and "FIN" is a status that marks a
            // message as fixed.
            string after = dp.DataAdd(mds, new ViewDataClass { MsgID = id, LockerID = who, AuthorID = who, MsgType = type, MsgData = text, LastStatus = "FIN" });
            Console.WriteLine($"add {id} after {after}");
            System.Threading.Thread.Sleep(5);
        }
        // The third Add passes "YOMI" as MsgType, while the storage comments say only "TEXT"
        // messages are displayed.
        Add("m1", "u1", "こんにちは");
        Add("m2", "u2", "first line\r\nsecond line");
        Add("m3", "u1", "読み上げ用", "YOMI");
        Add("m4", "u2", "later");
        // "m2:1" follows the "mainID:subID" form of MsgID, so this is sub message 1 under main
        // message m2.
        Add("m2:1", "u1", "reply to m2");
        Add("m5", "u1", "deleted soon");
        // DataSearch_View with only an ID looks up m5's ViewDataClass, and DataDel takes that
        // object rather than the ID string.
        dp.DataDel(mds, dp.DataSearch_View(mds, "m5"));
        Console.WriteLine("order: " + string.Join(", ", mds.ListDatabase_wDel) + " (m5 deleted: " + dp.isDeleted(mds, "m5") + ")");

        // Each list starts with two empty three-element string rows, and DataParse_View replaces
        // or fills them through ref.
        var upper = new ArrayList { new string[3], new string[3] };
        var lower = new ArrayList { new string[3], new string[3] };
        // The using block disposes the font right after the parse, because DataParse_View receives
        // it only for this one call.
        using (var font = new Font(FontFamily.GenericSansSerif, 9))
        {
            dp.DataParse_View(mds, "m2", ref upper, ref lower, true, font, font, 2000);
        }
        Console.WriteLine("around m2:");
        foreach (string[] row in upper) Console.WriteLine("  upper | " + string.Join(" | ", row));
        foreach (string[] row in lower) Console.WriteLine("  lower | " + string.Join(" | ", row));
        // The ?. prints an empty ID instead of throwing when the search returns null.
        Console.WriteLine("2 after m1: " + dp.DataSearch_View(mds, "m1", 2, true, false)?.MsgID);
        // With an empty start ID, the boolean picks counting from the first row (true) or the last
        // row (false).
        Console.WriteLine("1st from the top: " + dp.DataSearch_View(mds, "", 1, true, false)?.MsgID);
        Console.WriteLine("1st from the end: " + dp.DataSearch_View(mds, "", 1, false, false)?.MsgID);
    }
}

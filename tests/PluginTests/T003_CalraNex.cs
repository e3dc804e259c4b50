/*
 * Drives DataProcedure directly against a MinovelDataStorage. The storage keeps message records,
 * author and input entries, ordered ID lists, a time list, a child list and a reader/writer lock
 * for the view data. Messages are ordered by FirstDate. A sub ID of the form "main:n" joins the
 * group of its main ID and is placed by its number. The tests cover soft deletion, Clear under a
 * held lock, searching by offset, filling the caption rows, splitting IDs, and trimming text to a
 * pixel width.
 */
using System.Collections;
using System.Drawing;
using System.Linq;
using CalraNex;
using Minovel_CommonLib.Minovel_Components;
using Xunit;

namespace PluginTests
{
    public class T003_CalraNex
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own DataProcedure.
        /// Every test also builds its own storage.
        /// </summary>
        readonly DataProcedure dp = new DataProcedure();

        // 時刻を固定して追加する（first 秒）
        string Add(MinovelDataStorage mds, string id, double first, string type = "TEXT", string text = "t", string who = "u1")
        {
            // The trailing true makes DataAdd keep the given FirstDate;
            // FinalTextIsKeptAsFirstDataOnce shows that without it the date is set by DataAdd. The
            // return value is the ID the new message follows, or "TOP" when it goes first.
            return dp.DataAdd(mds, new ViewDataClass { MsgID = id, MsgType = type, MsgData = text, LockerID = who, AuthorID = who, FirstDate = first, LastDate = first }, true);
        }

        MinovelDataStorage Sample()
        {
            var mds = new MinovelDataStorage();
            // Sample holds four messages, a through d, at times 1 to 4, so list order and time
            // order are the same.
            Add(mds, "a", 1); Add(mds, "b", 2); Add(mds, "c", 3); Add(mds, "d", 4);
            return mds;
        }

        [Fact]
        public void AuthorsAndInputDataAreAddedFoundDeletedAndInitialized()
        {
            var mds = new MinovelDataStorage();
            dp.DataAdd(mds, new AuthorClass { ID = "u1", Name = "Alice" }, "");
            // A second add with the same ID replaces the entry: the search below finds Alice2, not
            // Alice.
            dp.DataAdd(mds, new AuthorClass { ID = "u1", Name = "Alice2" }, "");
            dp.DataAdd(mds, new InputDataClass { AuthorID = "u1" }, "");
            Assert.Equal("Alice2", dp.DataSearch_Author(mds, "u1").Name);
            Assert.Null(dp.DataSearch_Author(mds, ""));
            Assert.Equal("u1", dp.DataSearch_Input(mds, "u1").AuthorID);
            dp.DataDel(mds, new AuthorClass { ID = "u1" });
            dp.DataDel(mds, new InputDataClass { AuthorID = "u1" });
            Assert.Null(dp.DataSearch_Author(mds, "u1"));
            Assert.Null(dp.DataSearch_Input(mds, "u1"));

            dp.DataAdd(mds, new AuthorClass { ID = "u2", Name = "Bob" }, "");
            dp.DataAdd(mds, new InputDataClass { AuthorID = "u2" }, "");
            // AuthorsInitialize empties the author list and the input list, while message data is
            // left alone.
            dp.AuthorsInitialize(mds);
            Assert.Empty(mds.Data_Auth);
            Assert.Empty(mds.Data_Input);
        }

        [Fact]
        public void MessagesAreGroupedByFirstTimeWithSubIdsInOrder()
        {
            var mds = new MinovelDataStorage();
            Assert.Equal("TOP", Add(mds, "m2", 2));
            // m1 (time 1) is earlier than m2 (time 2), so it goes first and the result is again
            // "TOP".
            Assert.Equal("TOP", Add(mds, "m1", 1));
            Assert.Equal("m2", Add(mds, "m3", 3));
            // A sub ID is grouped under its main ID rather than by time. m1:2 at time 5 still
            // follows m1, and m1:1 at time 6 is placed before m1:2 by its sub number, giving m1,
            // m1:1, m1:2, m2, m3.
            Assert.Equal("m1", Add(mds, "m1:2", 5));
            Assert.Equal("m1", Add(mds, "m1:1", 6));
            Assert.Equal(new[] { "m1", "m1:1", "m1:2", "m2", "m3" }, mds.ListDatabase_wDel);
            Assert.Equal(new[] { "m1", "m1:1", "m1:2", "m2", "m3" }, mds.ListDatabase);
            Assert.Equal("u1", dp.GetLastAuthorID(mds));
            // Looking up m1:1 returns the whole group of its main ID, keyed by sub number, with 0
            // standing for m1 itself.
            Assert.Equal(new[] { 0, 1, 2 }, dp.GetChildList(mds, "m1:1").Keys);
            // An empty message ID is answered with an empty string, not with a position.
            Assert.Equal("", Add(mds, "", 7));
        }

        [Fact]
        public void FinalTextIsKeptAsFirstDataOnce()
        {
            var mds = new MinovelDataStorage();
            var item = new ViewDataClass { MsgID = "x", MsgType = "TEXT", MsgData = "draft", LastStatus = "" };
            // Without the flag, DataAdd stamps FirstDate itself, which the next assertion expects
            // to be a large present-time value.
            dp.DataAdd(mds, item);
            Assert.Null(item.MsgFirstData);
            Assert.True(item.FirstDate > 1.5e9);
            item.LastStatus = "FIN"; item.MsgData = "final";
            // Once LastStatus is FIN, the text at that moment is copied to MsgFirstData and
            // DataWasFin is set. The later add with "edited" leaves MsgFirstData as "final".
            dp.DataAdd(mds, item);
            item.MsgData = "edited";
            dp.DataAdd(mds, item);
            Assert.True(item.DataWasFin);
            Assert.Equal("final", item.MsgFirstData);
        }

        [Fact]
        public void DeletionIsSoftAndClearEmptiesTheMessages()
        {
            var mds = Sample();
            // Deletion marks b. isDeleted is false both for a live ID and for one never stored.
            dp.DataDel(mds, dp.DataSearch_View(mds, "b"));
            Assert.True(dp.isDeleted(mds, "b"));
            Assert.False(dp.isDeleted(mds, "a"));
            Assert.False(dp.isDeleted(mds, "zz"));
            Assert.Null(dp.DataSearch_View(mds, "b"));
            Assert.Equal(new[] { "a", "c", "d" }, mds.ListDatabase_wDel);
            // Stepping one forward from a skips the deleted b and lands on c. With the sixth
            // argument false, the same search yields null.
            Assert.Equal("c", dp.DataSearch_View(mds, "a", 1, true, false).MsgID);
            Assert.Null(dp.DataSearch_View(mds, "a", 1, true, false, false));

            dp.DataAdd(mds, new AuthorClass { ID = "u1", Name = "A" }, "");
            // Clear empties the message structures but not the authors, so the author added just
            // before remains.
            dp.Clear(mds);
            Assert.Empty(mds.Data_View); Assert.Empty(mds.ListDatabase); Assert.Empty(mds.MasterTimeList); Assert.Empty(mds.ChildList);
            Assert.Single(mds.Data_Auth);

            // Clear waits for a lock that another thread holds past the timeout.
            mds = Sample();
            // TimeoutScale is raised before the lock is contested. held.Wait makes sure the other
            // thread owns the write lock before Clear starts. holder.Wait lets it finish before
            // the checks.
            mds.TimeoutScale = 10;
            var held = new System.Threading.ManualResetEventSlim();
            var holder = System.Threading.Tasks.Task.Run(() => { mds.LockObj_View.EnterWriteLock(); held.Set(); System.Threading.Thread.Sleep(200); mds.LockObj_View.ExitWriteLock(); });
            held.Wait();
            dp.Clear(mds);
            holder.Wait();
            Assert.Empty(mds.Data_View);
            // "TOP" for a new message shows that the ordering lists were emptied as well as
            // Data_View.
            Assert.Equal("TOP", Add(mds, "e", 5));
        }

        [Fact]
        public void SearchByOffsetFromKeyAndFromTheEnds()
        {
            var mds = Sample();
            // The third argument sets the direction, true forward and false backward. Two steps
            // from a reach c, and two back from c reach a.
            Assert.Equal("c", dp.DataSearch_View(mds, "a", 2, true, false).MsgID);
            Assert.Equal("a", dp.DataSearch_View(mds, "c", 2, false, false).MsgID);
            // Three back from b runs past a and gives null. With the fifth argument true it gives
            // a. Five forward from c gives null even with that argument.
            Assert.Null(dp.DataSearch_View(mds, "b", 3, false, false));
            Assert.Equal("a", dp.DataSearch_View(mds, "b", 3, false, true).MsgID);
            Assert.Null(dp.DataSearch_View(mds, "c", 5, true, true));
            Assert.Null(dp.DataSearch_View(mds, "zz", 1, true, true));

            // An empty key counts from the ends. Forward counts from a, so 1 gives a and 2 gives
            // b. Backward counts from d, so 1 gives d and 2 gives c.
            Assert.Equal("a", dp.DataSearch_View(mds, "", 1, true, false).MsgID);
            Assert.Equal("b", dp.DataSearch_View(mds, "", 2, true, false).MsgID);
            Assert.Equal("d", dp.DataSearch_View(mds, "", 1, false, false).MsgID);
            Assert.Equal("c", dp.DataSearch_View(mds, "", 2, false, false).MsgID);
            Assert.Null(dp.DataSearch_View(mds, "", 5, false, false));
            Assert.Equal("a", dp.DataSearch_View(mds, "", 5, false, true).MsgID);
        }

        [Fact]
        public void ParseViewFillsRowsAroundKeyWithTextMessagesOnly()
        {
            var mds = new MinovelDataStorage();
            dp.DataAdd(mds, new AuthorClass { ID = "u1", Name = "Alice" }, "");
            Add(mds, "a", 1, text: "one\r\ntwo");
            Add(mds, "y", 2, type: "YOMI");
            Add(mds, "b", 3, who: "nobody");
            Add(mds, "c", 4, text: "three\r\nfour");
            // Each row is a three-field array holding ID, author name and text. Upper rows are
            // filled with messages before the key, lower rows with messages after it.
            var upper = new ArrayList { new string[3], new string[3], new string[3] };
            var lower = new ArrayList { new string[3], new string[3] };
            using (var font = new Font(FontFamily.GenericSansSerif, 9))
                dp.DataParse_View(mds, "b", ref upper, ref lower, true, font, font, 5000);
            Assert.Equal(new[] { "", "", "" }, (string[])upper[0]);
            Assert.Equal(new[] { "", "", "" }, (string[])upper[1]);
            // Only TEXT messages fill rows, so the YOMI message y is skipped. The nearest earlier
            // message, a, goes into the last upper row, and the rows it does not reach stay as
            // empty strings. Line breaks in upper rows are shown as ⏎.
            Assert.Equal(new[] { "a", "Alice", "one⏎two" }, (string[])upper[2]);
            // In lower rows a line break is shown as ↲. The author ID "nobody" belongs to the key
            // message b, which is not placed in any row.
            Assert.Equal(new[] { "c", "Alice", "three↲four" }, (string[])lower[0]);
            Assert.Equal(new[] { "", "", "" }, (string[])lower[1]);
        }

        [Fact]
        public void IdsDivideIntoMainAndSub()
        {
            Assert.Equal("abc", dp.Get_DivideMainID("abc:3"));
            Assert.Equal("abc", dp.Get_DivideMainID("abc"));
            Assert.Equal(3, dp.Get_DivideSubID("abc:3"));
            Assert.Equal(0, dp.Get_DivideSubID("abc"));
            // The sub part becomes 0 both when there is no colon and when the text after it is not
            // a number.
            Assert.Equal(0, dp.Get_DivideSubID("abc:x"));
        }

        [Fact]
        public void LongTextLosesItsHeadToFitTheWidth()
        {
            using (var font = new Font(FontFamily.GenericSansSerif, 9))
            {
                // 203 characters, far wider than 200 pixels at 9 points, so trimming is sure to
                // happen.
                string text = string.Concat(Enumerable.Repeat("0123456789", 20)) + "END";
                // With true, the head of the text is cut and replaced by ".." until the rest fits,
                // so the tail END is kept. With false the text is returned whole.
                string cut = dp.AdjustToFormWidth(text, 200, font, true);
                Assert.StartsWith("..", cut);
                Assert.EndsWith("END", cut);
                Assert.True(cut.Length < text.Length);
                Assert.Equal(text, dp.AdjustToFormWidth(text, 200, font, false));
                Assert.Equal("short", dp.AdjustToFormWidth("short", 2000, font, true));
            }
        }
    }
}

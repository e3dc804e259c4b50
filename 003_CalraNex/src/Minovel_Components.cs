/*
 * Shared storage for messages, authors and per-author input, plus order lists and time indexes,
 * each group guarded by its own ReaderWriterLockSlim. DataProcedure reads and writes these public
 * fields directly, so any other code that touches them must take the matching lock.
 */
using System.Collections.Generic;
using System.Threading;

namespace Minovel_CommonLib.Minovel_Components
{
    /// <summary>
    /// コメントデータ/音声合成データの格納領域です（DataProcedure が読み書きします）
    /// </summary>
    public class MinovelDataStorage
    {
        /// <summary>
        /// Keyed by MsgID, so a sub message such as "m2:1" has its own entry next to its main
        /// message.
        /// </summary>
        public Dictionary<string, ViewDataClass> Data_View = new Dictionary<string, ViewDataClass>();      // メッセージ
        public Dictionary<string, AuthorClass> Data_Auth = new Dictionary<string, AuthorClass>();          // 投稿者
        public Dictionary<string, InputDataClass> Data_Input = new Dictionary<string, InputDataClass>();   // 投稿者ごとの入力データ
        public List<string> ListDatabase = new List<string>();                                              // 表示順（削除分を含む）
        public List<string> ListDatabase_wDel = new List<string>();                                         // 表示順（削除分を除く）
        /// <summary>
        /// Keyed by a string, each value is a SortedList whose int keys stay in ascending order.
        /// </summary>
        public Dictionary<string, SortedList<int, int>> ListDatabase_ID = new Dictionary<string, SortedList<int, int>>();
        public Dictionary<string, SortedList<int, int>> ChildList = new Dictionary<string, SortedList<int, int>>();  // メインID ⇒ サブID
        /// <summary>
        /// The keys are FirstDate values in seconds; a SortedList keeps them ascending, and a
        /// second Add with an existing key throws ArgumentException.
        /// </summary>
        public SortedList<double, string> MasterTimeList = new SortedList<double, string>();               // 最初の時刻 ⇒ メインID
        /// <summary>
        /// Starts empty, so before any update it matches no author ID.
        /// </summary>
        public string LastAuthorID = "";

        // 同時に複数を握るので、それぞれ別のロックにする
        public ReaderWriterLockSlim LockObj_View = new ReaderWriterLockSlim();
        /// <summary>
        /// ReaderWriterLockSlim is created without recursion support, so a thread that enters the
        /// same lock twice gets LockRecursionException.
        /// </summary>
        public ReaderWriterLockSlim LockObj_List = new ReaderWriterLockSlim();
        public ReaderWriterLockSlim LockObj_ListwDel = new ReaderWriterLockSlim();
        public ReaderWriterLockSlim LockObj_ListID = new ReaderWriterLockSlim();
        public ReaderWriterLockSlim LockObj_Auth = new ReaderWriterLockSlim();
        public ReaderWriterLockSlim LockObj_Input = new ReaderWriterLockSlim();
        public int TimeoutScale = 1000;     // ロック待ち [mSec]（DataProcedure はロックが空くまで待つので使わない）
    }

    /// <summary>
    /// 投稿者
    /// </summary>
    public class AuthorClass
    {
        /// <summary>
        /// Both fields default to "" rather than null, so string comparisons on them need no null
        /// check.
        /// </summary>
        public string ID = "";
        public string Name = "";
    }

    /// <summary>
    /// 投稿者ごとの入力データ
    /// </summary>
    public class InputDataClass
    {
        public string AuthorID = "";
    }

    /// <summary>
    /// 表示するメッセージ（MsgID は "メインID:サブID"）
    /// </summary>
    public class ViewDataClass
    {
        /// <summary>
        /// For "m2:1" the main ID is "m2" and the sub ID is "1".
        /// </summary>
        public string MsgID = "";
        public string MsgType = "";         // "TEXT" を表示する
        public string MsgData = "";
        public string MsgSubData = "";
        /// <summary>
        /// Unlike the other strings, this starts null, so an empty first text can be told apart
        /// from none at all.
        /// </summary>
        public string MsgFirstData = null;  // 最初に確定したテキスト
        public string MsgFirstDataEx = null;
        public string LockerID = "";
        public string AuthorID = "";
        public string LastStatus = "";      // "FIN" / "DIRECT" で確定
        public bool DataWasFin = false;
        /// <summary>
        /// A value of 0 stands for the 1970 epoch itself, so 0 here means no time has been set.
        /// </summary>
        public double FirstDate = 0;        // 1970年からの秒
        public double LastDate = 0;
    }
}

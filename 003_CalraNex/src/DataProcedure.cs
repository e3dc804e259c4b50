/*
 * Keeps a shared MinovelDataStorage in step for a comment view: comment records keyed by message
 * ID, author and input records, and the structures that order the comments. ListDatabase holds the
 * full display order of message IDs. ListDatabase_wDel is the same order minus IDs removed by
 * DataDel(View). MasterTimeList maps each main ID's first time to that ID, and ChildList holds the
 * sub IDs of each main ID, with IDs written as "main" or "main:sub". DataAdd(View) uses these to
 * choose where a comment is inserted, and the search and parse methods walk ListDatabase_wDel.
 * Each access goes through the storage's reader/writer lock objects, and methods that hold several
 * of the View, List, ListwDel and ListID locks take them in that order.
 */
using Minovel_CommonLib.Minovel_Components;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CalraNex
{
    /// <summary>
    /// コメントデータ/音声合成送信データの取り扱いを行うクラスです
    /// </summary>
    public class DataProcedure
    {
        /// <summary>
        /// Empties the comment dictionary, both ID lists, the time list and the child lists, but
        /// leaves author and input records alone (AuthorsInitialize clears those); a null storage
        /// is ignored.
        /// </summary>
        public void Clear(MinovelDataStorage Mds)
        {
            // 指定されたギフト状態データの格納領域を全て初期化します
            // --
            if (Mds == null)
            {
                return;
            }

            Dictionary<string, ViewDataClass> Data_View = Mds.Data_View;
            List<string> Index = Mds.ListDatabase;
            List<string> Index_wDel = Mds.ListDatabase_wDel;
            Dictionary<string, System.Collections.Generic.SortedList<int, int>> Index_ID = Mds.ListDatabase_ID;
            System.Collections.Generic.SortedList<double, string> MasterTimeList = Mds.MasterTimeList;
            Dictionary<string, System.Collections.Generic.SortedList<int, int>> ChildList = Mds.ChildList;

            // Each lock is waited for until it is free, so the lists are changed only while all four
            // are held, and the finally releases only locks that are held.
            Mds.LockObj_View.EnterWriteLock();
            // Taking the locks in the same order as DataAdd(View) and the readers means two
            // threads can never each hold a lock the other is waiting for.
            Mds.LockObj_List.EnterWriteLock();
            Mds.LockObj_ListwDel.EnterWriteLock();
            Mds.LockObj_ListID.EnterWriteLock();

            // リスト項目の削除
            try
            {
                Data_View.Clear();
                Index.Clear();
                Index_wDel.Clear();
                Index_ID.Clear();
                // MasterTimeList and ChildList have no lock of their own; they are cleared here
                // while all four write locks are held, as DataAdd(View) does when it changes them.
                MasterTimeList.Clear();
                ChildList.Clear();
            }
            finally
            {
                Mds.LockObj_View.ExitWriteLock();
                Mds.LockObj_List.ExitWriteLock();
                Mds.LockObj_ListwDel.ExitWriteLock();
                Mds.LockObj_ListID.ExitWriteLock();
            }
        }

        /// <summary>
        /// Clears both the author and the input dictionaries, holding the Auth and Input write
        /// locks together so readers never see one cleared and the other still full.
        /// </summary>
        public void AuthorsInitialize(MinovelDataStorage Mds)
        {
            // AuthorとInput(個人情報)データの格納領域を全て初期化します
            // --
            if (Mds == null)
            {
                return;
            }

            Dictionary<string, AuthorClass> Data_Auth = Mds.Data_Auth;
            Dictionary<string, InputDataClass> Data_Input = Mds.Data_Input;

            Mds.LockObj_Auth.EnterWriteLock();
            Mds.LockObj_Input.EnterWriteLock();

            try
            {
                Data_Auth.Clear();
                Data_Input.Clear();
            }
            finally
            {
                Mds.LockObj_Auth.ExitWriteLock();
                Mds.LockObj_Input.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns the author stored under Key, or null when it is missing or Key is "", even if an
        /// entry with an empty key exists; a null Key makes TryGetValue throw.
        /// </summary>
        public AuthorClass DataSearch_Author(MinovelDataStorage Mds, string Key)
        {
            // 指定されたギフト状態IDのデータを取り出します
            // --
            if (Mds == null)
            {
                return null;
            }

            Dictionary<string, AuthorClass> Data_Auth = Mds.Data_Auth;

            Mds.LockObj_Auth.EnterReadLock();

            try
            {
                AuthorClass Item = null;
                Data_Auth.TryGetValue(Key, out Item);
                // TryGetValue leaves Item null for a missing key, so both a miss and an empty key
                // come back as null.
                return Key != "" ? Item : null;
            }
            finally
            {
                Mds.LockObj_Auth.ExitReadLock();
            }
        }


        /// <summary>
        /// Same lookup as DataSearch_Author but against the comment dictionary under the View read
        /// lock.
        /// </summary>
        public ViewDataClass DataSearch_View(MinovelDataStorage Mds, string Key)
        {
            // 指定されたギフト状態IDのデータを取り出します
            // --
            if (Mds == null)
            {
                return null;
            }

            Dictionary<string, ViewDataClass> Data_View = Mds.Data_View;

            Mds.LockObj_View.EnterReadLock();

            try
            {
                ViewDataClass Item = null;
                Data_View.TryGetValue(Key, out Item);
                return Key != "" ? Item : null;
            }
            finally
            {
                Mds.LockObj_View.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns the comment Offset places after (isFwd) or before the one with Key, counted in
        /// ListDatabase_wDel by default or in ListDatabase when withDel is false; an empty Key
        /// counts from the list's ends instead, and an unknown non-empty Key gives null.
        /// </summary>
        public ViewDataClass DataSearch_View(MinovelDataStorage Mds, string Key, int Offset, bool isFwd, bool isLoop, bool withDel = true)
        {
            // 指定されたキーの値からoffset分だけ後のデータを取り出します
            // --
            if (Mds == null)
            {
                return null;
            }

            Mds.LockObj_View.EnterReadLock();
            Mds.LockObj_ListwDel.EnterReadLock();

            Dictionary<string, ViewDataClass> Data_View = Mds is null ? null : Mds.Data_View;
            List<string> Index = Mds is null ? null : Mds.ListDatabase;
            // ListDatabase_wDel omits IDs removed by DataDel(View), so with the default the step
            // skips deleted comments.
            if (withDel)
            {
                Index = Mds.ListDatabase_wDel;
            }

            try
            {
                // 指定されたキーの値を取り出す
                ViewDataClass Item = null;
                Data_View.TryGetValue(Key, out Item);

                // If the comment is stored but its key is absent from the chosen list, IndexOf
                // returns -1, so a forward step lands on Offset-1, the same place the empty-key
                // branch uses.
                if (Item is object || Index.IndexOf(Key) >= 0)
                {
                    // offset分だけ後のデータの位置を取得する
                    int Location = Index.IndexOf(Key) + Offset;

                    if (!isFwd)
                    {
                        // 方向が逆ならoffset分だけ前のデータの位置を取得する
                        Location = Index.IndexOf(Key) - Offset;
                    }

                    bool IsWithinIndexRange = true;

                    // ループオプションの設定
                    if (isLoop)
                    {
                        // ループ時：範囲を超えていたら数値を丸める
                        if (Location < 0)
                        {
                            Location = 0;
                        }
                        if (Index.Count <= Location || Location < 0)
                        {
                            IsWithinIndexRange = false;
                        }
                    }
                    else
                    {
                        // 非ループ：範囲をこえた参照はnullで返す
                        if (Location < 0 || Index.Count <= Location)
                        {
                            return null;
                        }
                    }
                    // After the branches above Location is never negative, so this only stops a
                    // read past the end.
                    if (IsWithinIndexRange && Index.Count > Location && Location >= 0)
                    {
                        // 該当データを取得
                        Item = null;
                        Data_View.TryGetValue(Index[Location], out Item);
                        return Item;
                    }

                    // 該当なし
                    return null;
                }
                else
                {
                    // 指定項目がない時

                    if (Key != "")
                    {
                        // 指定されたキーの項目がなければnullを戻す
                        return null;
                    }
                    else
                    {
                        // キー指定が空文字ならoffsetの起点をリストの先頭とする

                        int Location = Offset - 1;
                        if (!isFwd)
                        {
                            // 方向が逆ならoffsetの起点をリストの後端とする
                            Location = Index.Count - Offset;
                        }

                        bool IsWithinIndexRange = true;

                        // ループオプションの設定
                        if (isLoop)
                        {
                            // ループ時：範囲を超えていたら数値を丸める
                            if (Location < 0)
                            {
                                Location = 0;
                            }
                            if (Index.Count <= Location || Location < 0)
                            {
                                IsWithinIndexRange = false;
                            }
                        }
                        else
                        {
                            // 非ループ：範囲をこえた参照はnullで返す
                            if (Location < 0 || Index.Count <= Location)
                            {
                                return null;
                            }
                        }
                        // An empty list makes any clamped Location fail the Count test, so this
                        // branch also returns null then.
                        if (IsWithinIndexRange)
                        {
                            // 該当データを取得
                            Item = null;
                            Data_View.TryGetValue(Index[Location], out Item);
                            return Item;
                        }

                        // 該当なし
                        return null;
                    }
                }
            }
            finally
            {
                Mds.LockObj_View.ExitReadLock();
                Mds.LockObj_ListwDel.ExitReadLock();
            }
        }
        /// <summary>
        /// Shortens MessageText from the front so it fits DrawAreaWidth when drawn in DrawFont,
        /// prefixing ".."; with CalcEnable false or a null text it is returned unchanged.
        /// </summary>
        public string AdjustToFormWidth(string MessageText, int DrawAreaWidth, Font DrawFont, bool CalcEnable)
        {
            // 指定された文字列を、表示域に収まるように整形します
            // --
            if (CalcEnable && MessageText is object)
            {
                // オーバーフロー予防マージンと省略記号の長さを加味して短めに見積もる
                Size ShortenMargin = TextRenderer.MeasureText($"..{'\u3000'}", DrawFont);
                // コメント内容の描画長を求める
                Size MeasureTextResult = TextRenderer.MeasureText(MessageText, DrawFont);
                // 表示象領域の横幅と描画にかかる長さの比を求める
                double DrawLength = (MeasureTextResult.Width + ShortenMargin.Width) / (DrawAreaWidth * 0.95);
                // DrawLength is the text width plus a margin for the ".." prefix and one
                // full-width space, over 95% of the area; above 1 the text is too wide.
                if (DrawLength > 1d)
                {
                    // 指定の表示域に収まらないとき、先頭から切り落とす
                    int TruncateLength = (int)Math.Ceiling(MessageText.Length - (MessageText.Length / DrawLength));
                    // Characters are assumed to share width evenly: 40 characters at ratio 1.6
                    // keep 40/1.6=25, so the first 15 are dropped; a zero area gives an infinite
                    // ratio and leaves only "..".
                    MessageText = $"..{MessageText.Substring(TruncateLength, MessageText.Length - TruncateLength)}";
                }
            }
            // The result is an estimate from proportional length, so it can still be slightly
            // wider or narrower than the area.
            return MessageText;
        }
        /// <summary>
        /// Fills the rows of Upper and Lower with [message ID, author name, text] for the TEXT
        /// comments just above and below Key in ListDatabase_wDel; each element must be a string[]
        /// of at least three items, and is changed in place.
        /// </summary>
        public void DataParse_View(MinovelDataStorage Mds, string Key, ref ArrayList Upper, ref ArrayList Lower, bool ReplaceCR, Font UpperFont, Font LowerFont, int DrawWidth)
        {
            // 指定されたキーの上下数行ずつのデータを文字列で取得します
            // --

            if (Mds == null)
            {
                return;
            }

            Mds.LockObj_View.EnterReadLock();
            Mds.LockObj_ListwDel.EnterReadLock();

            Dictionary<string, ViewDataClass> Data_View = Mds.Data_View;
            List<string> Index = Mds.ListDatabase_wDel;
            int spBase;

            try
            {
                // カーソルの上側データを作成
                if (Index.Contains(Key) && Key != "")
                {
                    // The upper rows start at the entry just above the cursor; if Key is "" or not
                    // listed, they start from the last entry, so the rows show the tail of the
                    // list.
                    spBase = Index.IndexOf(Key) - 1;
                }
                else
                {
                    spBase = Index.Count - 1;
                }
                int SpOffset = 0;  // 種別YOMIのデータを参照しないためのオフセット
                // Upper is filled from its last element upward, so its bottom row is the comment
                // nearest the cursor.
                for (int i = 0; i < Upper.Count; i++)
                {
                    // This test ignores SpOffset; a row whose skipped position goes below 0 is
                    // blanked inside the loop instead.
                    if (spBase - i < 0)
                    {
                        string[] Current = (string[])Upper[Upper.Count - 1 - i];
                        Current[0] = "";
                        Current[1] = "";
                        Current[2] = "";
                        Upper[Upper.Count - 1 - i] = Current;
                    }
                    else
                    {
                        // 名前の連想配列を参照変数に割当てる
                        Dictionary<string, AuthorClass> Auth = Mds.Data_Auth;
                        // 参照中のデータ
                        ViewDataClass Item = null;
                        // Steps one entry further per non-TEXT comment; SpOffset carries the skip
                        // over to later rows. Example [A TEXT, B YOMI, C TEXT] with no Key: row 0
                        // gets C, row 1 skips B and gets A, row 2 reads index -1 and is blank.
                        do
                        {
                            try
                            {
                                Item = spBase - i - SpOffset < 0 ? null : Data_View[Index[spBase - i - SpOffset]];
                                SpOffset += 1;
                            }
                            catch
                            {
                                // An ID listed but absent from the comment dictionary throws on
                                // lookup; it ends the scan with null, so that row is shown blank
                                // rather than skipped.
                                Item = null;
                                SpOffset += 1;
                            }
                        }
                        while (Item is object && Item.MsgType != "TEXT");
                        // Undoes the increment made for the entry that ended the loop, so the next
                        // row starts just past it.
                        SpOffset -= 1;
                        string[] Current = (string[])Upper[Upper.Count - 1 - i];
                        if (Item is object)
                        {
                            Current[0] = Item.MsgID;
                            // The name comes from the author dictionary keyed by the comment's
                            // LockerID, and is left blank when no author is stored.
                            if (Auth.ContainsKey(Item.LockerID))
                            {
                                Current[1] = Auth[Item.LockerID].Name;
                            }
                            else
                            {
                                Current[1] = "";
                            }
                            Current[2] = Item.MsgData;
                            if (ReplaceCR)
                            {
                                // Upper rows mark line breaks with ⏎, while Lower rows use ↲.
                                Current[2] = Current[2].Replace("\r\n", "⏎");
                            }
                            // ReplaceCR also switches width trimming on, so without it texts are
                            // neither joined nor shortened.
                            Current[2] = AdjustToFormWidth(Current[2], DrawWidth, UpperFont, ReplaceCR);
                        }
                        else
                        {
                            Current[0] = "";
                            Current[1] = "";
                            Current[2] = "";
                        }
                        Upper[Upper.Count - 1 - i] = Current;
                    }
                }

                // カーソルの下側データを作成
                if (Index.Contains(Key) && Key != "")
                {
                    // Lower rows start just below the cursor; with Key "" or unlisted, spBase
                    // equals Count, so every lower row is blanked.
                    spBase = Index.IndexOf(Key) + 1;
                }
                else
                {
                    spBase = Index.Count;
                }
                SpOffset = 0; // 種別YOMIのデータを参照しないためのオフセット
                for (int i = 0; i < Lower.Count; i++)
                {
                    if (spBase + i >= Index.Count)
                    {
                        string[] Current = (string[])Lower[i];
                        Current[0] = "";
                        Current[1] = "";
                        Current[2] = "";
                        Lower[i] = Current;
                    }
                    else
                    {
                        // 名前の連想配列を参照変数に割当てる
                        Dictionary<string, AuthorClass> Auth = Mds.Data_Auth;
                        // 参照中のデータ
                        ViewDataClass Item = null;
                        do
                        {
                            try
                            {
                                // Same skip as the upper loop, walking forward and yielding null
                                // past the end of the list.
                                Item = spBase + i + SpOffset < Index.Count ? Data_View[Index[spBase + i + SpOffset]] : null;
                                SpOffset += 1;
                            }
                            catch
                            {
                                Item = null;
                                SpOffset += 1;
                            }
                        }
                        while (Item is object && Item.MsgType != "TEXT");
                        SpOffset -= 1;
                        string[] Current = (string[])Lower[i];
                        if (Item is object)
                        {
                            Current[0] = Item.MsgID;
                            if (Auth.ContainsKey(Item.LockerID))
                            {
                                Current[1] = Auth[Item.LockerID].Name;
                            }
                            else
                            {
                                Current[1] = "";
                            }
                            Current[2] = Item.MsgData;
                            if (ReplaceCR)
                            {
                                Current[2] = Current[2].Replace("\r\n", "↲");
                            }
                            Current[2] = AdjustToFormWidth(Current[2], DrawWidth, LowerFont, ReplaceCR);
                        }
                        else
                        {
                            Current[0] = "";
                            Current[1] = "";
                            Current[2] = "";
                        }
                        Lower[i] = Current;
                    }
                }
            }
            finally
            {
                Mds.LockObj_View.ExitReadLock();
                Mds.LockObj_ListwDel.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns the input record stored under Key (an author ID), or null when missing or when
        /// Key is ""; a null Key makes TryGetValue throw.
        /// </summary>
        public InputDataClass DataSearch_Input(MinovelDataStorage Mds, string Key)
        {
            // 指定されたギフト状態IDのデータを取り出します
            // --
            if (Mds == null)
            {
                return null;
            }

            Dictionary<string, InputDataClass> Data_Input = Mds.Data_Input;

            Mds.LockObj_Input.EnterReadLock();

            try
            {
                InputDataClass Item = null;
                Data_Input.TryGetValue(Key, out Item);
                return Key != "" ? Item : null;
            }
            finally
            {
                Mds.LockObj_Input.ExitReadLock();
            }
        }
        /// <summary>
        /// Stores Item under its ID, replacing any earlier record; items with an empty ID, a null
        /// Item or a null author dictionary are ignored.
        /// </summary>
        public void DataAdd(MinovelDataStorage Mds, AuthorClass Item, string MyUserID)
        {
            // ギフト状態の個人情報を格納します。
            // --
            if (Mds == null)
            {
                return;
            }

            Dictionary<string, AuthorClass> Data_Auth = Mds.Data_Auth;

            if (Data_Auth is null)
            {
                return;
            }
            if (Item is null)
            {
                return;
            }

            Mds.LockObj_Auth.EnterWriteLock();

            try
            {
                if (Item.ID != "")
                {
                    // キーが重なるなら全てを削除してから追加
                    while (Data_Auth.Remove(Item.ID)) ;
                    Data_Auth[Item.ID] = Item;
                }
            }
            finally
            {
                Mds.LockObj_Auth.ExitWriteLock();
            }
        }
        /// <summary>
        /// Returns the author ID DataAdd(View) last recorded when it placed a head-of-group comment
        /// at the end of ListDatabase; read without a lock.
        /// </summary>
        public string GetLastAuthorID(MinovelDataStorage Mds)
        {
            // 最後にデータが更新されたユーザーIDを取得する
            // --
            if (Mds == null)
            {
                return null;
            }
            return Mds.LastAuthorID;
        }

        /// <summary>
        /// Returns the text before the first ':', or the whole ID if there is none: "abc:3" gives
        /// "abc". A null ID throws.
        /// </summary>
        public string Get_DivideMainID(string ID)
        {
            // メインIDを抽出する
            // --
            if (ID.IndexOf(":") < 0)
            {
                return ID;
            }
            else
            {
                return ID.Substring(0, ID.IndexOf(":"));
            }
        }
        /// <summary>
        /// Parses the text after the first ':': "abc:3" gives 3, while "abc" and "abc:x" both give
        /// 0, as TryParse yields 0 on failure. A null ID throws.
        /// </summary>
        public int Get_DivideSubID(string ID)
        {
            // サブIDを抽出する
            // --
            if (ID.IndexOf(":") < 0)
            {
                return 0;
            }
            else
            {
                int buf;
                int.TryParse(ID.Substring(ID.IndexOf(":") + 1), out buf);
                return buf;
            }
        }
        /// <summary>
        /// Returns the sorted sub IDs recorded for the main part of ID, or a new empty list when
        /// that main ID has none.
        /// </summary>
        public SortedList<int, int> GetChildList(MinovelDataStorage Mds, string ID)
        {
            // 子リストも取得する
            // --
            SortedList<int, int> Empty = new SortedList<int, int>();
            try
            {
                Mds.LockObj_ListID.EnterWriteLock();

                Dictionary<string, SortedList<int, int>> ChildList = Mds.ChildList;
                string SchKey = Get_DivideMainID(ID);
                if (ChildList.ContainsKey(SchKey))
                {
                    // This is the stored list itself, not a copy, so it reflects sub IDs that
                    // later DataAdd(View) calls add.
                    Empty = ChildList[SchKey];
                }
            }
            finally
            {
                Mds.LockObj_ListID.ExitWriteLock();
            }
            return Empty;
        }
        /// <summary>
        /// True only when Key is in ListDatabase but not in ListDatabase_wDel, which is the state
        /// DataDel(View) leaves a comment in.
        /// </summary>
        public bool isDeleted(MinovelDataStorage Mds, string Key)
        {
            List<string> Index = Mds.ListDatabase;
            List<string> Index_wDel = Mds.ListDatabase_wDel;
            Mds.LockObj_List.EnterReadLock();
            Mds.LockObj_ListwDel.EnterReadLock();
            bool Result = false;
            try
            {
                if (Index_wDel.IndexOf(Key) < 0 && Index.IndexOf(Key) >= 0)
                {
                    Result = true;
                }
            }
            finally
            {
                Mds.LockObj_List.ExitReadLock();
                Mds.LockObj_ListwDel.ExitReadLock();
            }
            return Result;
        }
        /// <summary>
        /// Stores Item, places its ID in ListDatabase and ListDatabase_wDel by time and sub ID, and
        /// returns "TOP" or the ID it now follows in ListDatabase_wDel; it returns null for a null
        /// storage and "" when the dictionary or Item is null or MsgID is "".
        /// </summary>
        public string DataAdd(MinovelDataStorage Mds, ViewDataClass Item, bool noTimeUpdate = false)
        {
            // 新しいコメントを格納し、既にあるデータは削除します
            // --
            if (Mds == null) { return null; }

            string resID = "";

            Dictionary<string, ViewDataClass> Data_View = Mds.Data_View;
            List<string> Index = Mds.ListDatabase;
            List<string> Index_wDel = Mds.ListDatabase_wDel;
            SortedList<double, string> MasterTimeList = Mds.MasterTimeList;
            Dictionary<string, SortedList<int, int>> ChildList = Mds.ChildList;
            if (Data_View is null)
            {
                return resID;
            }
            if (Item is null)
            {
                return resID;
            }
            string t_MainID;
            int t_SubID;
            Mds.LockObj_View.EnterWriteLock();
            Mds.LockObj_List.EnterWriteLock();
            Mds.LockObj_ListwDel.EnterWriteLock();
            Mds.LockObj_ListID.EnterWriteLock();

            // リストに格納する
            try
            {
                // ローカルの時刻を作る
                if (!noTimeUpdate)
                {
                    // Ticks count 100 ns steps, so dividing the difference from 1970-01-01 by 10^7
                    // gives seconds since then as a double.
                    Item.LastDate = (DateTime.UtcNow.Ticks - DateTime.Parse("1970-01-01 00:00:00").Ticks) / 10000000d;
                    // FirstDate is set only once, so re-adding a comment keeps its original time
                    // and its place in MasterTimeList.
                    if (Item.FirstDate == 0.0d) { Item.FirstDate = Item.LastDate; }
                }

                // 確定したメッセージを記録する
                if (Item.LastStatus == "FIN" || Item.LastStatus == "DIRECT")
                {
                    // The first finished text is kept in MsgFirstData/MsgFirstDataEx and not
                    // overwritten by later finished updates.
                    Item.DataWasFin = true;
                    if (Item.MsgFirstData == null)
                    {
                        Item.MsgFirstData = Item.MsgData;
                        Item.MsgFirstDataEx = Item.MsgSubData;
                    }
                }

                // With an empty MsgID the item is not stored and no list changes; resID stays "".
                if (Item.MsgID != "")

                {
                    // 重複キーがあるならデータを削除
                    while (Data_View.ContainsKey(Item.MsgID))
                    {
                        Data_View.Remove(Item.MsgID);
                    }

                    // 一部データにはLockerIDが入ってこないので空文字をあてておく
                    if (Item.LockerID == null)
                    {
                        Item.LockerID = "";
                    }

                    // データをプッシュする
                    Data_View.Add(Item.MsgID, Item);

                    // メインID・サブIDに分割する
                    t_MainID = Get_DivideMainID(Item.MsgID);
                    // A plain ID such as "X" has sub ID 0, so it is treated the same as "X:0".
                    t_SubID = Get_DivideSubID(Item.MsgID);

                    // 親リストから既存のデータを外す
                    if (Index.IndexOf(Item.MsgID) >= 0) { Index.RemoveAt(Index.IndexOf(Item.MsgID)); }

                    // findUniqueTimeKey：マスターリストの中にキーが重複してないか確認
                    for (int i = 0; i < 100; i++)
                    {
                        // Each time key must belong to one main ID, so a clash with another main
                        // ID moves this item 0.00001 s later: two mains at 1000.0 become 1000.0
                        // and 1000.00001. The search stops after 100 steps.
                        if (MasterTimeList.ContainsKey(Item.FirstDate) && MasterTimeList[Item.FirstDate] != t_MainID)
                        {
                            Item.FirstDate += 0.00001d;
                            Item.LastDate += 0.00001d;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // An already known main ID is re-keyed only when its sub 0 is added, so its
                    // place follows that item's FirstDate; later subs leave it where it is.
                    if (MasterTimeList.ContainsValue(t_MainID))
                    {
                        if (t_SubID == 0)
                        {
                            MasterTimeList.RemoveAt(MasterTimeList.IndexOfValue(t_MainID));
                            MasterTimeList[Item.FirstDate] = t_MainID;

                        }
                    }
                    else
                    {
                        MasterTimeList[Item.FirstDate] = t_MainID;
                    }

                    // 子リストテーブルの取り扱い
                    if (ChildList.ContainsKey(t_MainID))
                    {
                        // Sub IDs are stored as both key and value, so the sorted list acts as an
                        // ordered set.
                        SortedList<int, int> t_List = ChildList[t_MainID];
                        if (!t_List.ContainsKey(t_SubID)) { t_List.Add(t_SubID, t_SubID); }
                        ChildList[t_MainID] = t_List;
                    }
                    else
                    {
                        SortedList<int, int> t_NewList = new SortedList<int, int>();
                        t_NewList.Add(t_SubID, t_SubID);
                        ChildList[t_MainID] = t_NewList;
                    }

                    // 親子どちらのリストにも登録する
                    if (ChildList[t_MainID].IndexOfKey(t_SubID) == 0)
                    {
                        // メインIDリストはトップページにあるか

                        if (MasterTimeList.IndexOfValue(t_MainID) == 0)
                        {
                            // The lowest sub of the earliest main ID goes to the front of
                            // ListDatabase.
                            resID = "TOP";
                            Index.Insert(0, Item.MsgID);
                        }
                        else
                        {
                            // Otherwise the group goes right after the last entry of the main ID
                            // that precedes it in time order. Example: ListDatabase [A, A:1], B
                            // later than A, so B goes after A:1.
                            var tMID = MasterTimeList.ElementAt(MasterTimeList.IndexOfValue(t_MainID) - 1);
                            SortedList<int, int> tSubIDList = ChildList[tMID.Value];
                            resID = Index.LastOrDefault(n => Get_DivideMainID(n) == tMID.Value && Get_DivideSubID(n) == tSubIDList.ElementAt(tSubIDList.Count - 1).Key);  // 異なるメインIDに含まれる最終要素
                            // When no such entry is found, LastOrDefault gives null, IndexOf
                            // returns -1 and the point becomes 0, so the item is inserted at the
                            // front.
                            int insSPoint = Index.IndexOf(resID) + 1;
                            if (insSPoint >= Index.Count)
                            {
                                Index.Add(Item.MsgID);
                            }
                            else
                            {
                                if (insSPoint < 0)
                                {
                                    insSPoint = 0;
                                }
                                // Only a head-of-group item that ends up last updates
                                // LastAuthorID; sub items never do.
                                Index.Insert(insSPoint, Item.MsgID);
                            }
                        }

                        // 末尾に追加されたとき、投稿者IDを保持します
                        if (Index.Last() == Item.MsgID) { Mds.LastAuthorID = Item.AuthorID; }
                    }
                    else
                    {
                        // 子リストはキーの前リストの後につなげる
                        SortedList<int, int> tSubIDList = ChildList[t_MainID];
                        // A sub item goes after its nearest lower sibling: with subs {0,1,3},
                        // adding 2 puts X:2 after X:1, which is before X:3.
                        resID = Index.LastOrDefault(n => Get_DivideMainID(n) == t_MainID && Get_DivideSubID(n) == tSubIDList.ElementAt(ChildList[t_MainID].IndexOfKey(t_SubID) - 1).Key);  // 同じメインIDに含まれるひとつ前のインデックス
                        int insPoint = Index.IndexOf(resID) + 1;
                        if (insPoint >= Index.Count)
                        {
                            Index.Add(Item.MsgID);
                        }
                        else
                        {
                            if (insPoint < 0)
                            {
                                insPoint = 0;
                            }
                            Index.Insert(insPoint, Item.MsgID);
                        }
                    }

                    // 削除リストにデータがあれば断つ
                    while (Index_wDel.Contains(Item.MsgID))  // 重複があったら全削除
                    {
                        // Clearing every copy first means the item appears at most once in
                        // ListDatabase_wDel after this call, including a comment DataDel(View) had
                        // removed, which comes back.
                        Index_wDel.Remove(Item.MsgID);
                    }

                    // 削除リストの中に前回の位置を見つけてそこへ突っ込む
                    if (Index_wDel.IndexOf(resID) >= 0)
                    {
                        // When the predecessor is visible the item goes right after it and resID
                        // keeps naming it.
                        Index_wDel.Insert(Index_wDel.IndexOf(resID) + 1, Item.MsgID);
                    }
                    else
                    {
                        bool Unprocessed = false;
                        // Otherwise walk back through ListDatabase from the predecessor to the
                        // nearest earlier ID still visible, insert after it and return that ID;
                        // "TOP", null or an unknown resID gives -1, so the loop never runs.
                        for (int i = Index.IndexOf(resID); i >= 0; i--)
                        {
                            if (Index_wDel.IndexOf(Index[i]) >= 0)
                            {
                                Unprocessed = true;
                                Index_wDel.Insert(Index_wDel.IndexOf(Index[i]) + 1, Item.MsgID);
                                resID = Index_wDel[Index_wDel.IndexOf(Index[i])];
                                break;
                            }
                        }
                        if (!Unprocessed)
                        {
                            // With no visible earlier entry the item becomes the first visible
                            // one.
                            resID = "TOP";
                            Index_wDel.Insert(0, Item.MsgID);
                        }
                    }
                }
            }
            finally
            {
                Mds.LockObj_View.ExitWriteLock();
                Mds.LockObj_List.ExitWriteLock();
                Mds.LockObj_ListwDel.ExitWriteLock();
                Mds.LockObj_ListID.ExitWriteLock();
            }

            // When MsgID is non-empty and no exception occurs, resID is "TOP" or an ID present in
            // ListDatabase_wDel just before the new item.
            return resID;
        }
        /// <summary>
        /// Stores Item under its AuthorID, replacing any earlier record; an empty AuthorID, a null
        /// Item or a null input dictionary leaves the store unchanged.
        /// </summary>
        public void DataAdd(MinovelDataStorage Mds, InputDataClass Item, string MyUserID, bool VoiceStatusChanged = false)
        {
            // ギフト状態の個人情報を格納します。
            // --
            if (Mds == null)
            {
                return;
            }

            Dictionary<string, InputDataClass> Data_Input = Mds.Data_Input;

            if (Data_Input is null)
            {
                return;
            }
            if (Item is null)
            {
                return;
            }

            Mds.LockObj_Input.EnterWriteLock();

            try
            {
                if (Item.AuthorID != "")
                {
                    // キーが重なるなら全てを削除してからつなげる
                    while (Data_Input.ContainsKey(Item.AuthorID))
                    {
                        Data_Input.Remove(Item.AuthorID);
                    }
                    // The key was removed just above, so Add cannot fail on a duplicate here.
                    Data_Input.Add(Item.AuthorID, Item);
                }
            }
            finally
            {
                Mds.LockObj_Input.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes the author stored under Item.ID, if any; a null storage, dictionary or Item is
        /// ignored.
        /// </summary>
        public void DataDel(MinovelDataStorage Mds, AuthorClass Item)
        {
            // 指定されたデータを削除します
            // --
            if (Mds == null)
            {
                return;
            }

            Dictionary<string, AuthorClass> Data_Auth = Mds.Data_Auth;

            if (Data_Auth is null)
            {
                return;
            }
            if (Item is null)
            {
                return;
            }

            Mds.LockObj_Auth.EnterWriteLock();

            // リストから削除する
            try
            {
                while (Data_Auth.Remove(Item.ID)) ;
            }
            finally
            {
                Mds.LockObj_Auth.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes the comment from the dictionary and the visible list only; its ID stays in
        /// ListDatabase, MasterTimeList and ChildList, which is what isDeleted checks and what lets
        /// DataAdd(View) restore it to its old place.
        /// </summary>
        public void DataDel(MinovelDataStorage Mds, ViewDataClass Item)
        {
            // 指定されたデータを削除します
            // --
            if (Mds == null)
            {
                return;
            }

            Dictionary<string, ViewDataClass> Data_View = Mds.Data_View;
            List<string> Index = Mds.ListDatabase_wDel;

            if (Data_View is null)
            {
                return;
            }
            if (Item is null)
            {
                return;
            }

            Mds.LockObj_View.EnterWriteLock();
            Mds.LockObj_ListwDel.EnterWriteLock();

            // リストからデータを削除する
            try
            {
                Data_View.Remove(Item.MsgID);
                // List.Remove drops only the first match; DataAdd(View) keeps at most one copy in
                // this list.
                Index.Remove(Item.MsgID);
            }
            finally
            {
                Mds.LockObj_View.ExitWriteLock();
                Mds.LockObj_ListwDel.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes the input record stored under Item.AuthorID, if any; a null storage, dictionary
        /// or Item is ignored.
        /// </summary>
        public void DataDel(MinovelDataStorage Mds, InputDataClass Item)
        {
            // 指定されたデータを削除します
            // --
            if (Mds == null)
            {
                return;
            }

            Dictionary<string, InputDataClass> Data_Input = Mds.Data_Input;

            if (Data_Input is null)
            {
                return;
            }
            if (Item is null)
            {
                return;
            }

            Mds.LockObj_Input.EnterWriteLock();

            // リストから削除する
            try
            {
                while (Data_Input.Remove(Item.AuthorID)) ;
            }
            finally
            {
                Mds.LockObj_Input.ExitWriteLock();
            }
        }
    }
}

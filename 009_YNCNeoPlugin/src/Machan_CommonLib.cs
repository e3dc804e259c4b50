/*
 * JSON wrappers for a string-keyed map and for a list, plus a converter from half-width text and
 * katakana to full-width text and hiragana.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// 共通ライブラリ（このプラグインが使う部分のみ）
namespace Machan_CommonLib
{
    /// <summary>
    /// ホストとやり取りするメッセージ（JSON の連想配列）
    /// </summary>
    public class JsonConverter
    {
        /// <summary>
        /// The Text setter replaces this dictionary rather than filling it, so a reference to the
        /// old Item does not see new data.
        /// </summary>
        public Dictionary<string, object> Item { get; private set; } = new Dictionary<string, object>();

        public bool ContainsKey(string key)
        {
            return Item.ContainsKey(key);
        }

        /// <summary>
        /// JSON テキストとして読み書きします
        /// </summary>
        public string Text
        {
            get { return JsonConvert.SerializeObject(Item); }
            // JSON text "null" deserializes to null and becomes an empty dictionary; invalid JSON
            // throws. Nested objects and arrays come back as JObject and JArray.
            set { Item = JsonConvert.DeserializeObject<Dictionary<string, object>>(value) ?? new Dictionary<string, object>(); }
        }
    }

    /// <summary>
    /// JSON のリスト（拼音ツールの [["zhōng"],["wén"]] など）
    /// </summary>
    public class JsonListConverter
    {
        public SynchronizedCollection<object> Item { get; } = new SynchronizedCollection<object>();

        /// <summary>
        /// 設定すると JSON のリストを読み込み（要素は JToken のまま）、読むと集めた要素を JSON にします
        /// </summary>
        public string Text
        {
            get { return JsonConvert.SerializeObject(Item); }
            set
            {
                // Cleared before parsing, so if JArray.Parse throws on non-array text, Item is
                // left empty.
                Item.Clear();
                foreach (JToken token in JArray.Parse(value))
                {
                    Item.Add(token);
                }
            }
        }
    }

    public static class Machan_Components
    {
        /// <summary>
        /// 半角を全角に、カタカナをひらがなにします（ﾀﾍﾞﾙ ⇒ たべる、ABC ⇒ ＡＢＣ）
        /// </summary>
        public static string Han2ZenHira(string text)
        {
            // Null passes through, and an empty string comes back empty.
            if (text == null)
            {
                return null;
            }
            // 半角カナは濁点・半濁点ごと全角カナにまとめる
            string wide = Regex.Replace(text, "[\uFF61-\uFF9F]+", m => m.Value.Normalize(NormalizationForm.FormKC));
            var sb = new StringBuilder(wide.Length);
            foreach (char c in wide)
            {
                if (c == ' ')
                {
                    // ASCII space maps to the ideographic space U+3000, since 0x20 lies outside
                    // the range handled by the next branch.
                    sb.Append('\u3000');
                }
                else if (c >= '!' && c <= '~')
                {
                    // 'A' is 0x41, and 0x41 + 0xFEE0 = 0xFF21, which is 'Ａ'.
                    sb.Append((char)(c + 0xFEE0));
                }
                else if (c >= '\u30A1' && c <= '\u30F6')
                {
                    // 'ァ' U+30A1 minus 0x60 gives 'ぁ' U+3041, so "タベル" becomes "たべる". Katakana
                    // above U+30F6, such as 'ヷ', is left unchanged.
                    sb.Append((char)(c - 0x60));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}

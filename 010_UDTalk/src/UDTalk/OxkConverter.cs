/*
 * Turns subtitle markup into HTML inside a template (makeHTML) or into plain text
 * (makeHTMLtoText). Both run the same steps in order: rewrite the backslash escapes, collapse each
 * {\r1}…{\r2}…{\r0} group, split the string into brace tags and plain text, gather the pieces into
 * ordered StringBuilder segments, then render those segments. makeHTML turns furigana groups into
 * ruby elements, {\i1}/{\i0} into italic segments and {\c…} into font colours. makeHTMLtoText
 * keeps only the base text and drops every tag. The nested Range class holds the location/length
 * pairs used to search and splice the working string.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace UDTalk
{
    public class OxkConverter
    {
        public static string makeHTML(string data, string arrangement, string alignment, string fontSize, string width, string html = "{$subtitle}")
        {

            string htmlValue = data;
            // Spaces are replaced before the ruby and tag passes, so every later index refers to
            // the string that already holds "&nbsp" in place of each space.
            htmlValue = htmlValue.Replace(" ", "&nbsp");
            htmlValue = htmlValue.Replace("\\N", "<br />");
            htmlValue = htmlValue.Replace("\\D", "ー");

            // rangeOf reads only the location of this window, so the length kept here does not
            // limit the search.
            Range furiganaStartRange = Range.makeRange(0, htmlValue.Count());

            // The loop ends only when no {\r1} remains after the window start. When {\r2} or {\r0}
            // is missing, the window has already moved past the marker just found, so each pass
            // moves forward and the group stays as written.
            while (true)
            {
                //find first furigana
                Range r1_st_Range = Range.rangeOf(htmlValue, "{\\r1}", furiganaStartRange);
                if (r1_st_Range.location == Range.NotFound)
                {
                    break;
                }

                // The next search starts just after {\r1}, so a {\r2} placed before it is never
                // paired with it.
                furiganaStartRange.location = r1_st_Range.location + r1_st_Range.length;
                furiganaStartRange.length = htmlValue.Count() - furiganaStartRange.location;
                Range r2_ed_Range = Range.rangeOf(htmlValue, "{\\r2}", furiganaStartRange);
                if (r2_ed_Range.location != Range.NotFound){
                     //find furigana end
                    furiganaStartRange.location = r2_ed_Range.location + r2_ed_Range.length;
                    furiganaStartRange.length = htmlValue.Count() - furiganaStartRange.location;
                    Range r0_ed_Range = Range.rangeOf(htmlValue, "{\\r0}", furiganaStartRange);
                    if (r0_ed_Range.location != Range.NotFound)
                    {
                        int rb_st_Loc = r1_st_Range.location + r1_st_Range.length;
                        // The base text lies between {\r1} and {\r2}, and the reading lies between
                        // {\r2} and {\r0}.
                        string rb = htmlValue.Substring(rb_st_Loc, r2_ed_Range.location - rb_st_Loc);
                        int rt_st_Loc = r2_ed_Range.location + r2_ed_Range.length;
                        string rt = htmlValue.Substring(rt_st_Loc, r0_ed_Range.location - rt_st_Loc);
                        string ruby = string.Format("<ruby><rb>{0}</rb><rt>{1}</rt></ruby>", rb, rt);

                        // replace
                        htmlValue = Range.replaceRange(htmlValue, Range.makeRange(r1_st_Range.location, (r0_ed_Range.location - r1_st_Range.location + r0_ed_Range.length)), ruby);

                        // The search resumes after the inserted ruby element, so its contents are
                        // not scanned again.
                        furiganaStartRange.location = r1_st_Range.location + ruby.Count();
                        furiganaStartRange.length = htmlValue.Count() - furiganaStartRange.location;
                    }
                }
            }

            // The lazy pattern matches each shortest {…} group. A "{" with no closing brace stays
            // part of the text.
            Regex re = new Regex(@"\{.+?\}", RegexOptions.Multiline);
            MatchCollection mc = re.Matches(htmlValue);

            List<string> tagArray = new List<string>();
            int prevEndLocation = 0;

            // Text pieces and tag pieces are kept in source order. For example, "a{\i1}b" becomes
            // ["a", "{\i1}", "b"].
            foreach (Match m in mc)
            {
                Range mr = Range.makeRange(m.Index, m.Value.Count());

                if (mr.location - prevEndLocation > 0)
                {
                    //Tagではないテキスト
                    string text = htmlValue.Substring(prevEndLocation, mr.location - prevEndLocation);
                    tagArray.Add(text);
                }
                //タグ
                string tag = htmlValue.Substring(mr.location, mr.length);
                tagArray.Add(tag);

                prevEndLocation = mr.location + mr.length;
            }

            if (htmlValue.Count() - prevEndLocation > 0)
            {
                //残ったかTextがあったら文章の残りに追加する
                string text = htmlValue.Substring(prevEndLocation, htmlValue.Count() - prevEndLocation);
                tagArray.Add(text);
            }


            // One piece, whether plain text or a single tag, is used unchanged below. An empty
            // string gives no pieces and stays empty.
            if (tagArray.Count() > 1)
            {
                // builders is the ordered output. builder is the segment that currently receives
                // text, and it is null until the first text or italic tag.
                List<StringBuilder> builders = new List<StringBuilder>();

                StringBuilder builder = null;

                foreach (string tag in tagArray)
                {
                    // Whichever branch runs, an italic-open tag always starts a fresh segment, so
                    // "<i>" is always at the start of its segment.
                    if (tag.StartsWith("{\\i1"))
                    {
                        //Your <i> tag: 

                        if (builder != null)
                        {
                            builder = new StringBuilder();
                            builders.Add(builder);
                        }
                        if (builder == null)
                        {
                            builder = new StringBuilder();
                            builders.Add(builder);

                        }


                        builder.Append("<i>");
                    }
                    else if (tag.StartsWith("{\\i0"))
                    {
                        //Your </i>tag:

                        if (builder != null)
                        {
                            // Closing italics ends the current segment and opens an empty one for
                            // the text that follows. An {\i0} seen before any segment exists is
                            // ignored.
                            builder.Append("</i>");
                            builder = new StringBuilder();
                            builders.Add(builder);
                        }

                    }
                    else if (tag.StartsWith("{\\c"))
                    {
                        //color tag:
                        if (builders.Any() && builders.Last().ToString().Equals("<i>"))
                        {
                            // When italics have just opened with no text yet, the colour segment
                            // goes in front of "<i>", so the font opens outside the italic
                            // element. builder still points at the "<i>" segment, so the following
                            // text goes inside the italics.
                            builders.Insert(builders.Count() - 1, new StringBuilder(tag));
                        }
                        else
                        {
                            builders.Add(new StringBuilder(tag));
                            // The text after the colour goes into a segment of its own, inside
                            // the font.
                            builder = new StringBuilder();
                            builders.Add(builder);
                        }
                    }
                    else
                    {
                        //text:
                        if (builder == null)
                        {
                            builder = new StringBuilder();
                            builders.Add(builder);
                        }
                        // Plain text is appended to the current segment, creating one if none
                        // exists yet.
                        builder.Append(tag);
                    }
                }

                foreach (StringBuilder bd in builders)
                {
                    // An italic segment that never met {\i0} is closed at its own end, so an <i>
                    // element never spans segments.
                    if (bd.ToString().StartsWith("<i>"))
                    {
                        //文章の終わりにつけ足す
                        if (!bd.ToString().EndsWith("</i>"))
                        {
                            bd.Append("</i>");
                        }
                    }
                }

                StringBuilder newBuilder = new StringBuilder();
                string lastColor = null;

                // lastColor serves only as a flag that a font element is open. Each colour segment
                // closes the previous font before opening its own.
                foreach (StringBuilder bd in builders)
                {
                    string str = bd.ToString();
                    if (str.StartsWith("{\\c"))
                    {
                        // The six characters from index 7 are copied as they stand. For a tag
                        // shaped like {\c&H00112233&}, this gives color="#112233".
                        string colorString = str.Substring(7, 6);
                        string appendString;

                        if (lastColor != null)
                        {
                            appendString = string.Format("</font><font color=\"#{0}\">", colorString);
                        }
                        else
                        {
                            appendString = string.Format("<font color=\"#{0}\">", colorString);
                        }

                        newBuilder.Append(appendString);

                        lastColor = str;
                    }
                    else
                    {
                        newBuilder.Append(str);
                    }
                }

                // The last open font is closed once, after all segments are written.
                if (lastColor != null)
                {
                    newBuilder.Append("</font>");
                }

                htmlValue = newBuilder.ToString();

            }
            else if (tagArray.Count() > 0)
            {
                // With a single piece, colour and italic handling is skipped, so a lone tag is
                // passed through as raw text.
                htmlValue = tagArray[0];
            }

            // Each placeholder is replaced wherever it appears in the template. With the default
            // template, the result is just the converted subtitle.
            html = html.Replace("{$fontSize}", fontSize);
            html = html.Replace("{$subtitle}", htmlValue);
            html = html.Replace("{$width}", width);
            html = html.Replace("{$arrangement}", arrangement);
            html = html.Replace("{$alignment}", alignment);

            return html;
        }

        /// <summary>
        /// Produces the plain text shown for an utterance: \N becomes a newline and \D is removed,
        /// not turned into a long-vowel mark.
        /// </summary>
        public static string makeHTMLtoText(string data)
        {
            string htmlValue = data;

            //テロップ上の改行コードを変換

            htmlValue = htmlValue.Replace("\\N", "\n");
            htmlValue = htmlValue.Replace("\\D", "");


            #region makeRubyString

            //	->	makeHTML
            Range furiganaStartRange = Range.makeRange(0, htmlValue.Count());

            // This is the same furigana scan as in makeHTML, but each group is replaced by its
            // base text alone. For example, "{\r1}漢字{\r2}かんじ{\r0}" becomes "漢字".
            while (true)
            {
                //find first furigana
                Range r1_st_Range = Range.rangeOf(htmlValue, "{\\r1}", furiganaStartRange);
                if (r1_st_Range.location == Range.NotFound)
                {
                    break;
                }

                furiganaStartRange.location = r1_st_Range.location + r1_st_Range.length;
                furiganaStartRange.length = htmlValue.Count() - furiganaStartRange.location;
                Range r2_ed_Range = Range.rangeOf(htmlValue, "{\\r2}", furiganaStartRange);
                if (r2_ed_Range.location != Range.NotFound)
                {
                    //find furigana end
                    furiganaStartRange.location = r2_ed_Range.location + r2_ed_Range.length;
                    furiganaStartRange.length = htmlValue.Count() - furiganaStartRange.location;
                    Range r0_ed_Range = Range.rangeOf(htmlValue, "{\\r0}", furiganaStartRange);
                    if (r0_ed_Range.location != Range.NotFound)
                    {
                        int rb_st_Loc = r1_st_Range.location + r1_st_Range.length;
                        string rb = htmlValue.Substring(rb_st_Loc, r2_ed_Range.location - rb_st_Loc);
                        int rt_st_Loc = r2_ed_Range.location + r2_ed_Range.length;
                        string rt = htmlValue.Substring(rt_st_Loc, r0_ed_Range.location - rt_st_Loc);
                        string ruby = string.Format("{0}", rb);

                        // replace
                        htmlValue = Range.replaceRange(htmlValue, Range.makeRange(r1_st_Range.location, (r0_ed_Range.location - r1_st_Range.location + r0_ed_Range.length)), ruby);

                        // The search resumes just after the kept base text.
                        furiganaStartRange.location = r1_st_Range.location+ ruby.Count();
                        furiganaStartRange.length = htmlValue.Count() - furiganaStartRange.location;
                    }
                }
            }


            Regex re = new Regex(@"\{.+?\}", RegexOptions.Multiline);
            MatchCollection mc = re.Matches(htmlValue);

            List<string> tagArray = new List<string>();
            int prevEndLocation = 0;

            foreach (Match m in mc)
            {
                Range mr = Range.makeRange(m.Index, m.Value.Count());

                if (mr.location - prevEndLocation > 0)
                {
                    //Tagではないテキスト
                    string text = htmlValue.Substring(prevEndLocation, mr.location - prevEndLocation);
                    tagArray.Add(text);
                }
                //タグ
                string tag = htmlValue.Substring(mr.location, mr.length);
                tagArray.Add(tag);

                prevEndLocation = mr.location + mr.length;
            }

            if (htmlValue.Count() - prevEndLocation > 0)
            {
                //残ったかTextがあったら文章の残りに追加する
                string text = htmlValue.Substring(prevEndLocation, htmlValue.Count() - prevEndLocation);
                tagArray.Add(text);
            }
            // Italic and colour tags only open new segments here and add no characters, so the
            // output is the text pieces joined in order.
            if (tagArray.Count() > 1)
            {

                List<StringBuilder> builders = new List<StringBuilder>();

                StringBuilder builder = null;

                foreach (string tag in tagArray)
                {
                    if (tag.StartsWith("{\\i1"))
                    {
                        //Your <i> tag: 

                        if (builder != null)
                        {
                            // Unlike makeHTML, no "<i>" is added, so the colour check below never
                            // finds a segment equal to "<i>".
                            builder = new StringBuilder();
                            builders.Add(builder);
                        }
                        if (builder == null)
                        {
                            builder = new StringBuilder();
                            builders.Add(builder);

                        }
                    }
                    else if (tag.StartsWith("{\\i0"))
                    {
                        //Your </i>tag:

                        if (builder != null)
                        {
                            builder = new StringBuilder();
                            builders.Add(builder);
                        }

                    }
                    else if (tag.StartsWith("{\\c"))
                    {
                        //color tag:
                        if (builders.Any() && builders.Last().ToString().Equals("<i>"))
                        {
                            builders.Insert(builders.Count() - 1, new StringBuilder(tag));
                        }
                        else
                        {
                            builders.Add(new StringBuilder(tag));
                        }
                    }
                    else
                    {
                        //text:
                        if (builder == null)
                        {
                            builder = new StringBuilder();
                            builders.Add(builder);
                        }
                        builder.Append(tag);
                    }

                }

                StringBuilder newBuilder = new StringBuilder();
                string lastColor = null;

                foreach (StringBuilder bd in builders)
                {
                    string str = bd.ToString();
                    // Colour segments hold only the tag text, so skipping them removes every
                    // colour tag from the output.
                    if (str.StartsWith("{\\c"))
                    {
                        // Colour tags emit nothing, so a short tag such as {\c&HFF&} is passed
                        // over as well.
                        string appendString = "";

                        newBuilder.Append(appendString);

                        lastColor = str;
                    }
                    else
                    {
                        newBuilder.Append(str);
                    }
                }
                
				htmlValue = newBuilder.ToString();
            


            } else if (tagArray.Count() > 0){
				htmlValue = tagArray[0];
            }
           


            #endregion

            // As a last step, anything shaped like an HTML tag is removed: a "<" followed by a
            // word character or "/", up to the next ">". For example, "a<b>c" becomes "ac", while
            // "a < b" is kept because a space follows "<".
            htmlValue = Regex.Replace(htmlValue, "<[\\w/].*?>", String.Empty, RegexOptions.Singleline);

            return htmlValue;
        }


        /// <summary>
        /// A mutable location/length pair. NotFound (-1) in location marks a failed search and
        /// comes with a length of 0.
        /// </summary>
        public class Range
        {
            public int location;
            public int length;
            public const int NotFound = -1;


            public static Range makeRange(int location, int length)
            {
                return new Range { location = location, length = length };
            }
            public static Range rangeOf(string source, string target, Range range)
            {
                // The search starts at range.location and runs to the end of the source.
                // range.length is not used.
                int searchLocation = source.IndexOf(target, range.location);
                if (searchLocation >= 0)
                {
                    return makeRange(searchLocation, target.Count());
                }
                return makeRange(NotFound, 0);
            }

            public static string replaceRange(string source, Range range, string target)
            {
                // Splices target over the span. range.location plus range.length must not pass the
                // end of source, or Substring throws.
                string sourceBefore = source.Substring(0, range.location);
                string sourceAfter = source.Substring(range.location + range.length);

                return sourceBefore + target + sourceAfter;
            }
        }
    }
}

/*
 * Finds placeholder macros in text and expands them into values. Collect scans a string, either as
 * plain text or as HTML tags, and builds one Macro per recognized placeholder. Each Macro holds
 * the parsed id, width, format and default. Expand resolves environment variables and timestamps
 * and passes the result through Trim, which normalizes and truncates it and optionally
 * HTML-encodes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace TordeLor.Common {
    public partial class Macro {
        /// <summary>
        /// Strips "%" and "%%" from HTML tag text before the tag is parsed with reAll.
        /// </summary>
        private static readonly Regex reMacro = new Regex(@"%%?", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled);
        private static readonly Regex reHtml = new Regex(@"(\<[^\>\<]+\>)|(\<\/\>)", RegexOptions.ExplicitCapture | RegexOptions.Compiled);
        /// <summary>
        /// Recognizes four placeholder forms: a literal "%%" (RAW), "%L" followed by a width,
        /// "%{Id:Format:Default}" with optional parts, and an rj:macro element whose Width, Trim,
        /// XmlFormat, Format and Default attributes are optional but must appear in that order
        /// before Id.
        /// </summary>
        private static readonly Regex reAll = new Regex(@"(?<RAW>%%)|(\%L(?<WIDTH>[0-9]+))|([%]\{(?<ID>[^\{\}:]+)(:(?<FORMAT>[^:\}]+))?(:(?<DEFAULT>[^\}]+))?\})|(<rj:macro (Width=""(\$rj:macro.Width\$|(?<WIDTH>\d+))"" )?(Trim=""(\$rj:macro.Trim\$|(?<TRIM>false|true))"" )?(XmlFormat=""(\$rj:macro.XmlFormat\$|(?<XMLFORMAT>false|true))"" )?(Format=""(\$rj:macro.Format\$|(?<FORMAT2>[^>]*))"" )?(Default=""(\$rj:macro.Default\$|(?<DEFAULT2>[^>]*))"" )?Id=""(\$rj:macro.Id\$|(?<ID2>[^>]+))"" />)", RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        private String original;
        private Boolean quote;
        private String id;
        private UInt16 width;
        private String format;
        private String def;

        public Macro(String original) { this.original = original; }

        public String Original { get { return this.original; } set { this.original = value; } }

        public Boolean Quote { get { return this.quote; } }
        private void SetQuote(Boolean value) { this.quote = value; }

        public String Id { get { return this.id; } }
        private void SetId(String value) { this.id = value; }

        public UInt16 Width { get { return this.width; } }
        private void SetWidth(UInt16 value) { this.width = value; }

        public String Format { get { return this.format; } }
        private void SetFormat(String value) { this.format = value; }

        public String Default { get { return this.def; } }
        private void SetDefault(String value) { this.def = value; }
        
        /// <summary>
        /// Returns null, not an empty array, when nothing matches. Id is never null afterwards,
        /// because an unmatched ID2 group yields an empty string.
        /// </summary>
        public static Macro[] Collect(String str, Boolean html = false) {
            MatchCollection collection = ((html ? reHtml : reAll).Matches(str));

            if(collection.Count == 0)
                return null;

            List<Macro> result = new List<Macro>(collection.Count);

            foreach(Match match in collection) {
                // In HTML mode each tag is parsed again, and a tag that does not match reAll is
                // skipped.
                Match m = html ? reAll.Match(reMacro.Replace(match.Value, String.Empty)) : match;

                if(m.Success) {
                    Macro value = new Macro(match.Value);

                    value.SetQuote(m.Groups[@"RAW"].Success);
                    value.SetId(m.Groups[@"ID"].Success ? m.Groups[@"ID"].Value : m.Groups[@"ID2"].Value);

                    Group g = m.Groups[@"WIDTH"];

                    // UInt16.Parse throws OverflowException for widths above 65535.
                    if(g.Success)
                        value.SetWidth(UInt16.Parse(g.Value));

                    g = m.Groups[@"FORMAT"].Success ? m.Groups[@"FORMAT"] : m.Groups[@"FORMAT2"];

                    if(g.Success)
                        value.SetFormat(g.Value);

                    g = m.Groups[@"DEFAULT"].Success ? m.Groups[@"DEFAULT"] : m.Groups[@"DEFAULT2"];

                    if(g.Success)
                        value.SetDefault(g.Value);

                    result.Add(value);
                }
            }

            if(result.Count > 0)
                return result.ToArray();
            return null;
        }

        /// <summary>
        /// An Id such as "%PATH" reads the environment variable PATH, falling back to Default. The
        /// id "timestamp" formats the current time (default yyyyMMddHHmmss). An invalid format
        /// string, and any other id, returns null.
        /// </summary>
        public String Expand(Boolean html = false) {
            if(this.Id.Length > 0 && this.Id[0] == '%') {
                String value = Environment.GetEnvironmentVariable(this.Id.Substring(1));

                if(value != null)
                    return this.Trim(value, html);
                return this.Trim(this.Default ?? String.Empty);
            }
            
            if(this.Id == @"timestamp")
                try { return this.Trim(DateTime.Now.ToString(this.Format ?? @"yyyyMMddHHmmss"), html); }
                catch { }

            return null;
        }

        /// <summary>
        /// When Quote is set, each run of whitespace becomes a single space and invalid file-name
        /// characters become '_'. Width then truncates the text. For example, "a  b/c" with width 3
        /// gives "a b_c" and then "a b". Null or empty input is returned unchanged.
        /// </summary>
        public String Trim(String value, Boolean html = false) {
            if(!String.IsNullOrEmpty(value)) {
                if(this.Quote == true) {
                    var data = new StringBuilder(value.Length);
                    Boolean white = false;

                    foreach(Char ch in value) {
                        if(Char.IsWhiteSpace(ch)) {
                            if(white == false) {
                                white = true;
                                data.Append(' ');
                            }
                        }
                        else {
                            white = false;
                            data.Append((Array.IndexOf(Path.GetInvalidFileNameChars(), ch) >= 0) ? '_' : ch);
                        }
                    }

                    value = data.ToString();
                }

                if(this.Width > 0 && value.Length > this.Width)
                    value = value.Substring(0, this.Width);

                if(html)
                    value = Utilities.HtmlEncode(value);
            }

            return value;
        }
    }
}

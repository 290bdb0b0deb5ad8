// Stand-in for TextMesh Pro's TMPro.TMP_TextInfo: what a text holds once its rich-text tags are read: visible characters and links. No geometry.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TMPro
{
    public class TMP_TextInfo
    {
        private static readonly Regex Tag = new Regex("<(/?)([a-zA-Z-]+)(?:=(\"[^\"]*\"|'[^']*'|[^>\\s]*))?[^>]*>");

        internal readonly string source;

        private int _characterCount;

        public TMP_LinkInfo[] linkInfo;

        // The link that every visible non-blank character lies in, or -1 when there is none such.
        internal readonly int soleLink = -1;

        internal TMP_TextInfo(string text)
        {
            source = text;
            var links = new List<TMP_LinkInfo>();
            string openId = null;
            var openStart = 0;
            var blankOutsideLinks = true;
            var position = 0;
            foreach (Match tag in Tag.Matches(text))
            {
                blankOutsideLinks &= AddVisible(text.Substring(position, tag.Index - position), openId != null);
                position = tag.Index + tag.Length;
                var name = tag.Groups[2].Value.ToLowerInvariant();
                if (name == "sprite")
                {
                    blankOutsideLinks &= openId != null;
                    _characterCount++;
                }
                else if (name == "link" && tag.Groups[1].Value == "/" && openId != null)
                {
                    links.Add(new TMP_LinkInfo(openId, _characterCount - openStart));
                    openId = null;
                }
                else if (name == "link" && tag.Groups[1].Value == "")
                {
                    openId = tag.Groups[3].Value.Trim('"', '\'');
                    openStart = _characterCount;
                }
            }
            blankOutsideLinks &= AddVisible(text.Substring(position), openId != null);
            if (openId != null)
            {
                links.Add(new TMP_LinkInfo(openId, _characterCount - openStart));
            }
            linkInfo = links.ToArray();
            if (linkInfo.Length == 1 && blankOutsideLinks && linkInfo[0].textLength > 0)
            {
                soleLink = 0;
            }
        }

        // Counts the characters and tells whether the part shows nothing outside a link.
        private bool AddVisible(string part, bool inLink)
        {
            _characterCount += part.Length;
            return inLink || string.IsNullOrWhiteSpace(part);
        }
    }
}

// Stand-in for TextMeshPro's text components and link lookup, written from the scripts' calls: one-line layout, one unit per visible character.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        private string _text = "";

        public string text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public void SetText(string sourceText) { text = sourceText; }

        /// <summary>Built anew from the current text on each read.</summary>
        public TMP_TextInfo textInfo => TMP_TextInfo.Parse(_text);
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>A link of the text: its ID and the visible characters between its tags.</summary>
    public struct TMP_LinkInfo
    {
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string linkID;

        public string GetLinkID() => linkID ?? "";
    }

    public class TMP_TextInfo
    {
        /// <summary>The text with every &lt;...&gt; tag removed.</summary>
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];

        /// <summary>Reads &lt;link=ID&gt;...&lt;/link&gt; pairs (ID may be quoted); a new link or the end of the text closes an open one.</summary>
        internal static TMP_TextInfo Parse(string text)
        {
            var visible = new StringBuilder();
            var links = new List<TMP_LinkInfo>();
            TMP_LinkInfo open = default;
            bool isOpen = false;

            void Close()
            {
                if (!isOpen) return;
                open.linkTextLength = visible.Length - open.linkTextfirstCharacterIndex;
                links.Add(open);
                isOpen = false;
            }

            int i = 0;
            while (i < text.Length)
            {
                int end = text[i] == '<' ? text.IndexOf('>', i + 1) : -1;
                if (end < 0)
                {
                    visible.Append(text[i]);
                    i++;
                    continue;
                }
                string tag = text.Substring(i + 1, end - i - 1).Trim();
                if (tag.StartsWith("link=") || tag.StartsWith("link ="))
                {
                    Close();
                    string id = tag.Substring(tag.IndexOf('=') + 1).Trim();
                    if (id.Length >= 2 && (id[0] == '"' || id[0] == '\'') && id[id.Length - 1] == id[0])
                        id = id.Substring(1, id.Length - 2);
                    open = new TMP_LinkInfo { linkID = id, linkTextfirstCharacterIndex = visible.Length };
                    isOpen = true;
                }
                else if (tag == "/link")
                {
                    Close();
                }
                i = end + 1;
            }
            Close();

            return new TMP_TextInfo { linkInfo = links.ToArray() };
        }
    }

    public static class TMP_TextUtilities
    {
        /// <summary>
        /// The index in text.textInfo.linkInfo of the link under position.x, else -1. Visible character i
        /// spans [x + i, x + i + 1) from the text's transform.position.x; y and camera are ignored.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            if (text == null) return -1;
            float offset = position.x - text.transform.position.x;
            if (offset < 0f) return -1;
            int index = Mathf.FloorToInt(offset);
            TMP_LinkInfo[] links = text.textInfo.linkInfo;
            for (int i = 0; i < links.Length; i++)
            {
                if (index >= links[i].linkTextfirstCharacterIndex
                    && index < links[i].linkTextfirstCharacterIndex + links[i].linkTextLength)
                    return i;
            }
            return -1;
        }
    }
}

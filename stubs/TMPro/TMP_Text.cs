// Stand-in for TextMesh Pro's TMPro.TMP_Text: records its string and alignment and finds the <link> tags in it. Lays out and draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField]
        private string _text = "";

        [SerializeField]
        private TextAlignmentOptions _alignment = TextAlignmentOptions.TopLeft;

        private TMP_TextInfo _textInfo;

        public virtual string text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public TextAlignmentOptions alignment
        {
            get => _alignment;
            set => _alignment = value;
        }

        // Parsed again whenever the text has changed since the last read.
        public TMP_TextInfo textInfo
        {
            get
            {
                if (_textInfo == null || _textInfo.source != _text)
                {
                    _textInfo = new TMP_TextInfo(_text);
                }
                return _textInfo;
            }
        }
    }
}

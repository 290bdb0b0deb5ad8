/*
 * Lets callers set the text and alignment of whichever text component sits on this object, a
 * legacy Text or a TextMeshProUGUI, without knowing which. Awake finds the component, and the Text
 * and Alignment setters then write to it. If neither component is present, both setters do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

namespace TorvaRio.DeadlyRage.UI
{
    public class TextContainer : MonoBehaviour
    {
        private Text _text;
        private TextMeshProUGUI _textPro;

        /// <summary>
        /// Null when the object uses TextMeshProUGUI instead of Text.
        /// </summary>
        public Text Target => _text;
        
        public virtual string Text
        {
            set { SetText(value); }
        }
        
        /// <summary>
        /// Text is looked up first and TextMeshProUGUI only when Text is missing, so at most one
        /// field is set; an override must call this base method or both fields stay null.
        /// </summary>
        protected virtual void Awake()
        {
            _text = GetComponent<Text>();
            if (_text == null)
            {
                _textPro = GetComponent<TextMeshProUGUI>();
            }
        }

        public TextAnchor Alignment
        {
            set
            {
                if (_text != null)
                {
                    _text.alignment = value;
                }
                else if (_textPro != null)
                {
                    _textPro.alignment = ConvertTextAlignment(value);
                }
            }
        }
        
        /// <summary>
        /// Maps each of the nine TextAnchor values to the TextMeshPro option for the same corner or
        /// edge; only a value outside the enum, such as a cast integer, reaches the throw.
        /// </summary>
        private static TextAlignmentOptions ConvertTextAlignment(TextAnchor anchor)
        {
            switch (anchor)
            {
                case TextAnchor.UpperLeft:
                    return TextAlignmentOptions.TopLeft;
                case TextAnchor.UpperCenter:
                    return TextAlignmentOptions.Top;
                case TextAnchor.UpperRight:
                    return TextAlignmentOptions.TopRight;
                case TextAnchor.MiddleLeft:
                    return TextAlignmentOptions.Left;
                case TextAnchor.MiddleCenter:
                    return TextAlignmentOptions.Center;
                case TextAnchor.MiddleRight:
                    return TextAlignmentOptions.Right;
                case TextAnchor.LowerLeft:
                    return TextAlignmentOptions.BottomLeft;
                case TextAnchor.LowerCenter:
                    return TextAlignmentOptions.Bottom;
                case TextAnchor.LowerRight:
                    return TextAlignmentOptions.BottomRight;
                default:
                    throw new Exception();
            }
        }

        protected void SetText(string value)
        {
            if (_text != null)
            {
                _text.text = value;
            }
            if (_textPro != null)
            {
                _textPro.text = value;
            }
        }
    }
}

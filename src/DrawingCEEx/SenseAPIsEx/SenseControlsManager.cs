/*
 * Holds, as one value, the layout and style settings for an item drawn with several text slots.
 * For each of the primary, secondary and footer texts, and for a second column of each, the struct
 * keeps the text, its rectangle, font name, size and style, fore and back colors, and alignment.
 * The multi-line slot keeps the same settings as parallel arrays with one element per line, while
 * its second column stays single. Three thumbnail rectangles and a log level complete the struct,
 * and the outer class only wraps it.
 */
using System.Windows.Forms;
using System.Drawing;

using StedySoft.SenseSDK;

namespace DrawingCEEx.SenseAPIsEx
{
    public class SenseControlsManager
    {
        public SenseControlsManager()
	{
	}

        #region class members

        /// <summary>
        /// Copying this struct duplicates every field, but the multi-text arrays are references, so
        /// copies share the same array objects. Unset fields default to null strings and arrays,
        /// empty rectangles, zero sizes, and zero-valued colors and enums.
        /// </summary>
        public struct PropertyTableValues
        {
            public Size _size;

            public string _primaryText;
            public Rectangle _primaryTextRectangle;
            public string _primaryTextFontName;
            public float _primaryTextFontSize;
            public FontStyle _primaryTextFontStyle;
            public Color _primaryTextForeColor;
            public Color _primaryTextBackColor;
            public StringAlignment _primaryTextAlignment;

            public string _primaryColumn2Text;
            public Rectangle _primaryColumn2TextRectangle;
            public string _primaryColumn2TextFontName;
            public float _primaryColumn2TextFontSize;
            public FontStyle _primaryColumn2TextFontStyle;
            public Color _primaryColumn2TextForeColor;
            public Color _primaryColumn2TextBackColor;
            public StringAlignment _primaryColumn2TextAlignment;

            public string _secondaryText;
            public Rectangle _secondaryTextRectangle;
            public string _secondaryTextFontName;
            public float _secondaryTextFontSize;
            public FontStyle _secondaryTextFontStyle;
            public Color _secondaryTextForeColor;
            public Color _secondaryTextBackColor;
            public StringAlignment _secondaryTextAlignment;

            public string _secondaryColumn2Text;
            public Rectangle _secondaryColumn2TextRectangle;
            public string _secondaryColumn2TextFontName;
            public float _secondaryColumn2TextFontSize;
            public FontStyle _secondaryColumn2TextFontStyle;
            public Color _secondaryColumn2TextForeColor;
            public Color _secondaryColumn2TextBackColor;
            public StringAlignment _secondaryColumn2TextAlignment;

            public string _footerText;
            public Rectangle _footerTextRectangle;
            public string _footerTextFontName;
            public float _footerTextFontSize;
            public FontStyle _footerTextFontStyle;
            public Color _footerTextForeColor;
            public Color _footerTextBackColor;
            public StringAlignment _footerTextAlignment;

            public string _footerColumn2Text;
            public Rectangle _footerColumn2TextRectangle;
            public string _footerColumn2TextFontName;
            public float _footerColumn2TextFontSize;
            public FontStyle _footerColumn2TextFontStyle;
            public Color _footerColumn2TextForeColor;
            public Color _footerColumn2TextBackColor;
            public StringAlignment _footerColumn2TextAlignment;

            /// <summary>
            /// Element i of each array describes the same line; for example, index 2 holds the
            /// third line's text, rectangle and style. Nothing here checks that the array lengths
            /// match.
            /// </summary>
            public string[] _multiText;
            public Rectangle[] _multiTextRectangle;
            public string[] _multiTextFontName;
            public float[] _multiTextFontSize;
            public FontStyle[] _multiTextFontStyle;
            public Color[] _multiTextForeColor;
            public Color[] _multiTextBackColor;
            public StringAlignment[] _multiTextAlignment;

            public string _multiColumn2Text;
            public Rectangle _multiColumn2TextRectangle;
            public string _multiColumn2TextFontName;
            public float _multiColumn2TextFontSize;
            public FontStyle _multiColumn2TextFontStyle;
            public Color _multiColumn2TextForeColor;
            public Color _multiColumn2TextBackColor;
            public StringAlignment _multiColumn2TextAlignment;

            /// <summary>
            /// Separate rectangles for a left, a center and a right thumbnail, each defaulting to
            /// an empty rectangle until set.
            /// </summary>
            public Rectangle _iThumbnailLeftRectangle;
            public Rectangle _iThumbnailCenterRectangle;
            public Rectangle _iThumbnailRightRectangle;

            public SenseLogsHandler.LogLevel _logLevel;
        }

        #endregion
    }
}

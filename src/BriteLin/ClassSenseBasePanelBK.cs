using System;
using System.Drawing;
using Microsoft.Drawing;

namespace BriteLin
{
    class ClassSenseBasePanelBK
    {
        private string m_PrimaryText;
        private string m_PrimaryTextFontName;
        private float m_PrimaryTextFontSize;
        private FontStyle m_PrimaryTextFontStyle;
        private Color m_PrimaryTextForeColor;
        private StringAlignment m_PrimaryTextAlignment;
        private string m_SecondaryText;
        private string m_SecondaryTextFontName;
        private float m_SecondaryTextFontSize;
        private FontStyle m_SecondaryTextFontStyle;
        private Color m_SecondaryTextForeColor;
        private StringAlignment m_SecondaryTextAlignment;
        private string m_FooterText;
        private string m_FooterTextFontName;
        private float m_FooterTextFontSize;
        private FontStyle m_FooterTextFontStyle;
        private Color m_FooterTextForeColor;
        private Color m_FooterTextBackColor;
        private StringAlignment m_FooterTextAlignment;
        private string m_Tag;
        private int m_Index;
        private int m_IndexArrayElencoMessaggiJMS;
        private IImage m_iThumbnailLeft;
        private Image m_Thumbnail;

        public string PrimaryText { get { return m_PrimaryText; } set { m_PrimaryText = value; } }
        public string PrimaryTextFontName { get { return m_PrimaryTextFontName; } set { m_PrimaryTextFontName = value; } }
        public float PrimaryTextFontSize { get { return m_PrimaryTextFontSize; } set { m_PrimaryTextFontSize = value; } }
        public FontStyle PrimaryTextFontStyle { get { return m_PrimaryTextFontStyle; } set { m_PrimaryTextFontStyle = value; } }
        public Color PrimaryTextForeColor { get { return m_PrimaryTextForeColor; } set { m_PrimaryTextForeColor = value; } }
        public StringAlignment PrimaryTextAlignment { get { return m_PrimaryTextAlignment; } set { m_PrimaryTextAlignment = value; } }
        public string SecondaryText { get { return m_SecondaryText; } set { m_SecondaryText = value; } }
        public string SecondaryTextFontName { get { return m_SecondaryTextFontName; } set { m_SecondaryTextFontName = value; } }
        public float SecondaryTextFontSize { get { return m_SecondaryTextFontSize; } set { m_SecondaryTextFontSize = value; } }
        public FontStyle SecondaryTextFontStyle { get { return m_SecondaryTextFontStyle; } set { m_SecondaryTextFontStyle = value; } }
        public Color SecondaryTextForeColor { get { return m_SecondaryTextForeColor; } set { m_SecondaryTextForeColor = value; } }
        public StringAlignment SecondaryTextAlignment { get { return m_SecondaryTextAlignment; } set { m_SecondaryTextAlignment = value; } }
        public string FooterText { get { return m_FooterText; } set { m_FooterText = value; } }
        public string FooterTextFontName { get { return m_FooterTextFontName; } set { m_FooterTextFontName = value; } }
        public float FooterTextFontSize { get { return m_FooterTextFontSize; } set { m_FooterTextFontSize = value; } }
        public FontStyle FooterTextFontStyle { get { return m_FooterTextFontStyle; } set { m_FooterTextFontStyle = value; } }
        public Color FooterTextForeColor { get { return m_FooterTextForeColor; } set { m_FooterTextForeColor = value; } }
        public Color FooterTextBackColor { get { return m_FooterTextBackColor; } set { m_FooterTextBackColor = value; } }
        public StringAlignment FooterTextAlignment { get { return m_FooterTextAlignment; } set { m_FooterTextAlignment = value; } }
        public string Tag { get { return m_Tag; } set { m_Tag = value; } }
        public int Index { get { return m_Index; } set { m_Index = value; } }
        public int IndexArrayElencoMessaggiJMS { get { return m_IndexArrayElencoMessaggiJMS; } set { m_IndexArrayElencoMessaggiJMS = value; } }
        public IImage iThumbnailLeft { get { return m_iThumbnailLeft; } set { m_iThumbnailLeft = value; } }
        public Image Thumbnail { get { return m_Thumbnail; } set { m_Thumbnail = value; } }
    }
}

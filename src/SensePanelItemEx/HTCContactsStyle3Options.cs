using System;
using System.Drawing;
using System.Windows.Forms;
using DrawingCEEx.SenseAPIsEx;

namespace SensePanelItemEx
{
    /// <summary>
    /// Style 3
    /// </summary>
    public class HTCContactsStyle3Options
    {
        /// <summary>
        /// Process property sizes for htc contacts style 3: the whole text over as many lines as it needs; the texts are not changed
        /// </summary>
        public static DrawingCEEx.SenseAPIsEx.SenseControlsManager.PropertyTableValues ProcessProperties(HTCContactsStyle3 control)
        {
            DrawingCEEx.SenseAPIsEx.SenseControlsManager.PropertyTableValues table = new DrawingCEEx.SenseAPIsEx.SenseControlsManager.PropertyTableValues();
            int iMargin = (_isVGA()) ? 10 : 5;
            Size iThumbnailSize = control.IThumbnailLeft != null ? StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseImage.GetIImageSize(control.IThumbnailLeft) : Size.Empty;

            int iTextX = control.IThumbnailLeft != null ? iThumbnailSize.Width + 2 * iMargin : iMargin;
            Size iTextSize = new Size(Screen.PrimaryScreen.Bounds.Width - iTextX - iMargin, 0);

            int iPrimaryTextHeight = SenseStrings.CalculateStringHeight(control.PrimaryText, control.PrimaryTextFontName, Convert.ToInt32(control.PrimaryTextFontSize), control.PrimaryTextFontStyle, iTextSize);
            int iSecondaryTextHeight = SenseStrings.CalculateStringHeight(control.SecondaryText, control.SecondaryTextFontName, Convert.ToInt32(control.SecondaryTextFontSize), control.SecondaryTextFontStyle, iTextSize);
            int iFooterTextHeight = SenseStrings.CalculateStringHeight(control.FooterText, control.FooterTextFontName, Convert.ToInt32(control.FooterTextFontSize), control.FooterTextFontStyle, iTextSize);

            table._primaryTextRectangle = new Rectangle(iTextX, iMargin, iTextSize.Width, iPrimaryTextHeight);
            table._secondaryTextRectangle = new Rectangle(iTextX, iMargin + iPrimaryTextHeight, iTextSize.Width, iSecondaryTextHeight);
            table._footerTextRectangle = new Rectangle(iTextX, iMargin + iPrimaryTextHeight + iSecondaryTextHeight + iMargin / 2, iTextSize.Width, iFooterTextHeight);

            int iTextHeight = iMargin + iPrimaryTextHeight + iSecondaryTextHeight + iMargin / 2 + iFooterTextHeight + iMargin;
            table._size = new Size(Screen.PrimaryScreen.Bounds.Width, Math.Max(iTextHeight, iThumbnailSize.Height + 2 * iMargin));
            return table;
        }

        public static bool _isVGA()
        {
            return StedySoft.SenseSDK.DrawingCE.Resolution.ScreenIsVGA;
        }
    }
}

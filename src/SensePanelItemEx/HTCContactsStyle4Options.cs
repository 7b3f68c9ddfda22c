/*
 * Works out where each piece of a list item goes and how tall the item is. The item has an
 * optional thumbnail on each side and three text rows: primary, secondary and footer. The primary
 * and secondary rows also have a right-hand column. Thumbnail widths set the left offset and the
 * right reserve, the primary height sets where the secondary row starts, and both set the footer's
 * position. All spacing doubles on VGA screens. The primary and secondary text on the control are
 * replaced with trimmed single-line versions as a side effect. Any exception yields an empty table
 * instead of propagating.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DrawingCEEx.SenseAPIsEx;
using StedySoft.SenseSDK.DrawingCE.SenseAPIs;

namespace SensePanelItemEx
{
    /// <summary>
    /// Style 4
    /// </summary>
    public class HTCContactsStyle4Options
    {
        /// <summary>
        /// Process property sizes for htc contacts style 4
        /// </summary>
        public static DrawingCEEx.SenseAPIsEx.SenseControlsManager.PropertyTableValues ProcessProperties(HTCContactsStyle4 control)
        {
            try
            {
                // Collects the six text rectangles and the panel size, which are filled in below
                // and returned together.
                DrawingCEEx.SenseAPIsEx.SenseControlsManager.PropertyTableValues table = new DrawingCEEx.SenseAPIsEx.SenseControlsManager.PropertyTableValues();

                //Thumbnail Left
                int iThumbnailLeftX = (_isVGA()) ? 20 : 10;
                int iThumbnailLeftY = (_isVGA()) ? 20 : 10;
                //Thumbnail Top
                int iThumbnailTopX = control.iThumbnailLeft != null ? Convert.ToInt32(StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseImage.GetIImageSize(control.iThumbnailLeft).Width) + (_isVGA() ? 20 : 10) : (_isVGA() ? 10 : 5);
                // Left thumbnail height, or 0 when absent. It is later compared with the right
                // thumbnail to find the taller one.
                int iThumbnailTopY = control.iThumbnailLeft != null ? Convert.ToInt32(StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseImage.GetIImageSize(control.iThumbnailLeft).Height) : 0;

                //Thumbnail Right
                int iThumbnailRightX = (_isVGA()) ? 20 : 10;
                int iThumbnailRightY = (_isVGA()) ? 20 : 10;
                //Thumbnail Top
                int iThumbnailheightTopX = (_isVGA()) ? 10 : 5;
                int iThumbnailheightTopY = (_isVGA()) ? 10 : 5;
                //Thumbnail Top
                int iThumbnailwidthTopX = control.iThumbnailRight != null ? Convert.ToInt32(StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseImage.GetIImageSize(control.iThumbnailRight).Width) + (_isVGA() ? 20 : 10) : (_isVGA() ? 10 : 5);
                int iThumbnailwidthTopY = control.iThumbnailRight != null ? Convert.ToInt32(StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseImage.GetIImageSize(control.iThumbnailRight).Height) : 0;

                //Primary Column 2 Text
                int iPrimaryColumn2TextX = (_isVGA()) ? 20 : 10;
                // Despite its name, this is the X position: the column sits flush against the
                // right reserve. On a 240-wide screen with a 40-wide column and a 42 reserve, that
                // is 240 - 40 - 42 = 158.
                int iPrimaryColumn2TextY = (Screen.PrimaryScreen.Bounds.Width - control.PrimaryColumn2TextWidth - (Convert.ToInt32(iThumbnailwidthTopX)));
                int iPrimaryColumn2TextWidth = Convert.ToInt32(control.PrimaryColumn2TextWidth);
                int iPrimaryColumn2TextHeightY = (_isVGA()) ? 10 : 5;
                // The height is measured with the column width as the only limit, so long column
                // text wraps and grows taller.
                int iPrimaryColumn2TextHeight = SenseStrings.CalculateStringHeight(control.PrimaryColumn2Text, control.PrimaryColumn2TextFontName, Convert.ToInt32(control.PrimaryColumn2TextFontSize), control.PrimaryColumn2TextFontStyle, new Size(iPrimaryColumn2TextWidth, 0));

                //Primary Text
                int iPrimaryTextYPadding = (_isVGA()) ? 20 : 10;
                int iPrimaryTextX = Convert.ToInt32(iThumbnailTopX);
                int iPrimaryTextY = (_isVGA()) ? 10 : 5;
                // The primary text gets what remains between the left offset, the right reserve
                // and its column. Using the numbers above, that is 240 - (58 + 42 + 40) = 100.
                int iPrimaryTextWidth = Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width - Convert.ToInt32(Convert.ToInt32(iThumbnailTopX) + Convert.ToInt32(iThumbnailwidthTopX) + Convert.ToInt32(iPrimaryColumn2TextWidth)));

                int iPrimaryTextYHeight = 0;

                // Dotted text is trimmed and measured one point smaller than its font size, so the
                // stored rectangle matches the smaller size.
                if (control.PrimaryTextDotted)
                {
                    // A 1x1 bitmap only supplies a Graphics for text measurement. Line breaks are
                    // stripped first so the trimmed result stays on one line.
                    using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(1, 1))
                    {
                        using (Graphics g = Graphics.FromImage(b))
                        control.PrimaryText = SenseStrings.GetTrimmedDottedText(control.PrimaryText.Replace("\r", "").Replace("\n", ""), control.PrimaryTextFontName, Convert.ToInt32(control.PrimaryTextFontSize) - 1, control.PrimaryTextFontStyle, new Size(iPrimaryTextWidth, 0), g);
                    }

                    // Height is remeasured on the trimmed string, because trimming can change how
                    // many lines it needs.
                    iPrimaryTextYHeight = SenseStrings.CalculateStringHeight(control.PrimaryText, control.PrimaryTextFontName, Convert.ToInt32(control.PrimaryTextFontSize) - 1, control.PrimaryTextFontStyle, new Size(iPrimaryTextWidth, 0));
                }
                else
                {
                    iPrimaryTextYHeight = SenseStrings.CalculateStringHeight(control.PrimaryText, control.PrimaryTextFontName, Convert.ToInt32(control.PrimaryTextFontSize), control.PrimaryTextFontStyle, new Size(iPrimaryTextWidth, 0));
                }

                //Secondary Column 2 Text
                int iSecondaryColumn2TextX = (_isVGA()) ? 20 : 10;
                int iSecondaryColumn2TextY = (Screen.PrimaryScreen.Bounds.Width - control.SecondaryColumn2TextWidth - (Convert.ToInt32(iThumbnailwidthTopX)));
                // The secondary row starts below the primary text plus a gap, 10 on non-VGA or 20
                // on VGA.
                int iSecondaryColumn2TextYY = Convert.ToInt32(iPrimaryTextYHeight) + ((_isVGA()) ? 20 : 10);
                int iSecondaryColumn2TextWidth = Convert.ToInt32(control.SecondaryColumn2TextWidth);
                int iSecondaryColumn2TextHeight = SenseStrings.CalculateStringHeight(control.SecondaryColumn2Text, control.SecondaryColumn2TextFontName, Convert.ToInt32(control.SecondaryColumn2TextFontSize), control.SecondaryColumn2TextFontStyle, new Size(iSecondaryColumn2TextWidth, 0));

                //Secondary Text
                int iSecondaryTextYPadding = (_isVGA()) ? 20 : 10;
                int iSecondaryTextX = Convert.ToInt32(iThumbnailTopX);
                int iSecondaryTextY = Convert.ToInt32(iPrimaryTextYHeight) + ((_isVGA()) ? 20 : 10);
                int iSecondaryTextWidth = Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width - Convert.ToInt32(Convert.ToInt32(iThumbnailTopX) + Convert.ToInt32(iThumbnailwidthTopX) + Convert.ToInt32(iSecondaryColumn2TextWidth)));

                // Secondary text is trimmed unconditionally, unlike the primary text, which is
                // trimmed only when the dotted flag is set.
                using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(1, 1))
                {
                    using (Graphics g = Graphics.FromImage(b))
                    control.SecondaryText = SenseStrings.GetTrimmedDottedText(control.SecondaryText.Replace("\r", "").Replace("\n", ""), control.SecondaryTextFontName, Convert.ToInt32(control.SecondaryTextFontSize), control.SecondaryTextFontStyle, new Size(Convert.ToInt32(iSecondaryTextWidth), 0), g);
                }

                // The secondary height feeds the footer's Y offset and the overall content height,
                // so it must follow the trimming above.
                int iSecondaryTextHeight = SenseStrings.CalculateStringHeight(control.SecondaryText, control.SecondaryTextFontName, Convert.ToInt32(control.SecondaryTextFontSize), control.SecondaryTextFontStyle, new Size(iSecondaryTextWidth, 0));

                //Footer Column 2 Text
                int iFooterColumn2TextY = (_isVGA()) ? 20 : 10;
                // X for the footer's column, placed against the right reserve the same way as the
                // other two columns.
                int iFooterColumn2TextX = (Screen.PrimaryScreen.Bounds.Width - control.FooterColumn2TextWidth - (Convert.ToInt32(iThumbnailwidthTopX)));
                int iFooterColumn2TextYY = Convert.ToInt32(iPrimaryTextYHeight) + Convert.ToInt32(iSecondaryTextHeight) + ((_isVGA()) ? 10 : 5);
                int iFooterColumn2TextWidth = Convert.ToInt32(control.FooterColumn2TextWidth);
                int iFooterColumn2TextHeight = SenseStrings.CalculateStringHeight(control.FooterColumn2Text, control.FooterColumn2TextFontName, Convert.ToInt32(control.FooterColumn2TextFontSize), control.FooterColumn2TextFontStyle, new Size(iFooterColumn2TextWidth, 0));

                //Footer Text
                int iFooterTextYPadding = (_isVGA()) ? 20 : 10;
                int iFooterTextX = Convert.ToInt32(iThumbnailTopX);
                int iFooterTextY = Convert.ToInt32(iPrimaryTextYHeight) + Convert.ToInt32(iSecondaryTextHeight) + ((_isVGA()) ? 10 : 5);
                // The footer width subtracts only the thumbnails, not the footer column. The
                // footer text can therefore run under its column.
                int iFooterTextWidth = Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width - Convert.ToInt32(Convert.ToInt32(iThumbnailTopX) + Convert.ToInt32(iThumbnailwidthTopX)));

                int iFooterTextHeight = SenseStrings.CalculateStringHeight(control.FooterText, control.FooterTextFontName, Convert.ToInt32(control.FooterTextFontSize), control.FooterTextFontStyle, new Size(iFooterTextWidth, 0));

                table._primaryColumn2TextRectangle = new Rectangle(iPrimaryColumn2TextY, iPrimaryColumn2TextHeightY, iPrimaryColumn2TextWidth, iPrimaryColumn2TextHeight);
                table._primaryTextRectangle = new Rectangle(iPrimaryTextX, iPrimaryTextY, iPrimaryTextWidth, iPrimaryTextYHeight);

                // Both secondary rectangles share the same Y: the primary height plus the row gap.
                table._secondaryColumn2TextRectangle = new Rectangle(iSecondaryColumn2TextY, Convert.ToInt32(iPrimaryTextYHeight) + ((_isVGA()) ? 20 : 10), iSecondaryColumn2TextWidth, iSecondaryColumn2TextHeight);
                table._secondaryTextRectangle = new Rectangle(iSecondaryTextX, Convert.ToInt32(iPrimaryTextYHeight) + ((_isVGA()) ? 20 : 10), iSecondaryTextWidth, iSecondaryTextHeight);

                // Footer rectangles start below the primary and secondary heights plus a smaller
                // gap (5 or 10).
                table._footerColumn2TextRectangle = new Rectangle(iFooterColumn2TextX, (Convert.ToInt32(iPrimaryTextYHeight) + Convert.ToInt32(iSecondaryTextHeight) + ((_isVGA()) ? 10 : 5)), iFooterColumn2TextWidth, iFooterColumn2TextHeight);
                table._footerTextRectangle = new Rectangle(iFooterTextX, (Convert.ToInt32(iPrimaryTextYHeight) + Convert.ToInt32(iSecondaryTextHeight) + ((_isVGA()) ? 10 : 5)), iFooterTextWidth, iFooterTextHeight);


                // Picks the taller of the two thumbnails. When neither image is set, this stays 0.
                int iThumbnailheightTopYww = 0;
                if (Convert.ToInt32(iThumbnailTopY) > Convert.ToInt32(iThumbnailwidthTopY))
                {
                    iThumbnailheightTopYww = Convert.ToInt32(iThumbnailTopY);
                }
                else
                {
                    iThumbnailheightTopYww = Convert.ToInt32(iThumbnailwidthTopY);
                }

                int iRectHeight = 0;
                // The test adds the paddings, but the height it assigns does not. For example,
                // with heights 15, 13 and 13 and paddings of 10, the test gives 71 > 48
                // (thumbnail), so the content height becomes 41.
                if (iPrimaryTextYPadding + iPrimaryTextYHeight + iPrimaryTextYPadding + iSecondaryTextHeight + iFooterTextYPadding + iFooterTextHeight > iThumbnailheightTopYww)
                {
                    iRectHeight = Convert.ToInt32(iPrimaryTextYHeight + iSecondaryTextHeight + iFooterTextHeight);
                }
                else
                {
                    iRectHeight = iThumbnailheightTopYww;
                }

                //Panel Height

                if (iRectHeight > control.Height)
                {
                    // Content taller than the control: the panel grows to the content plus 20 (30
                    // on VGA).
                    table._size = new Size(Screen.PrimaryScreen.Bounds.Width, Convert.ToInt32(iRectHeight + ((_isVGA()) ? 30 : 20)));
                }
                else
                {
                    // Small content: the height is the taller thumbnail plus padding, floored at
                    // 37 (75 on VGA). For example, 41 < 55 with a 48-pixel thumbnail gives 58.
                    if (iRectHeight < 55)
                    {
                        if (iThumbnailheightTopYww + ((_isVGA()) ? 20 : 10) > ((_isVGA()) ? 75 : 37))
                        {
                            table._size = new Size(Screen.PrimaryScreen.Bounds.Width, iThumbnailheightTopYww + ((_isVGA()) ? 20 : 10));
                        }
                        else
                        {
                            table._size = new Size(Screen.PrimaryScreen.Bounds.Width, (_isVGA()) ? 75 : 37);
                        }
                    }
                    else
                    {
                        // Otherwise the control keeps its current height plus a small margin.
                        table._size = new Size(Screen.PrimaryScreen.Bounds.Width, control.Height + ((_isVGA()) ? 10 : 5));
                    }

                }

                // The success entry is written only when the log level equals the debug group
                // value.
                if (control.LogLevel == SenseLogsHandler.LogLevelGroupDebug)
                {
                    SenseLogsHandler.AddLogEntry(control.ToString(), SenseLogsHandler.LogLevel.Debug, "All Ok");
                }

                return table;
            }
            catch (Exception ex)
            {
                // The error is logged only for the plain Debug level, which is a different value
                // from the group check above. Callers then receive a default table with no
                // rectangles or size set.
                if (control.LogLevel == SenseLogsHandler.LogLevel.Debug)
                {
                    SenseLogsHandler.AddLogEntry(control.ToString(), SenseLogsHandler.LogLevel.Error, ex.Message.ToString());
                }
                return new DrawingCEEx.SenseAPIsEx.SenseControlsManager.PropertyTableValues();
            }
        }

        /// <summary>
        /// Exposes the resolution flag that drives every VGA-dependent spacing choice above. Any
        /// failure surfaces as a new Exception carrying only the original message.
        /// </summary>
        public static bool _isVGA()
        {
            try
            {
                return StedySoft.SenseSDK.DrawingCE.Resolution.ScreenIsVGA;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}

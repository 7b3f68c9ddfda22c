using System;
using System.Linq;
using System.Windows.Forms;
using StedySoft.SenseSDK;
using DrawingCE = StedySoft.SenseSDK.DrawingCE;
using System.Reflection;

using System.Drawing;
using Microsoft.Drawing;

namespace BriteLin
{
	/// <summary>
	/// Summary description for SenseAboutBox.
	/// </summary>
	internal sealed class SenseAboutBox
	{
		#region Private Fields
		/// <summary>
		/// Result returned by Show. It starts as None and only the click handler changes it; being
		/// static and never reset, it keeps OK across later calls once set.
		/// </summary>
		private static DialogResult _dr = System.Windows.Forms.DialogResult.None;
		#endregion

		// The form can be closed from this static method
		private static void OnSenseClick(object sender)
		{ 
			// The result is set before closing because closing ends ShowDialog in Show, which then
			// reads this field.
			_dr = System.Windows.Forms.DialogResult.OK;
            ((ITranslucentForm)sender).Close(); 
		}

		#region OnRender
		private static void OnRender(Graphics g)
		{
			int tHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
			int tWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;


			int centerPoint = tHeight / 2;
            string tBottomText;
            // The logo is loaded from a Resources folder beside the executing assembly and
            // released after drawing, so it is reloaded on every render.
            IImage tIImage = DrawingCE.SenseAPIs.SenseImage.LoadIImageFromFile(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Resources\LogoJack.png");
            System.Drawing.Size tImageSize = DrawingCE.SenseAPIs.SenseImage.GetIImageSize(tIImage);

            // On non-VGA screens the image is drawn at half size, e.g. 200x100 becomes 100x50;
            // integer division drops odd remainders.
            if (!DrawingCE.Resolution.ScreenIsVGA)
            {
                tImageSize.Width = tImageSize.Width / 2;
                tImageSize.Height = tImageSize.Height / 2;
            }

			// The logo is centred horizontally and on the quarter-height line: on a 240x320 screen
			// with a 100x50 image, ImageX = 120 - 50 = 70 and ImageY = 80 - 25 = 55.
			int ImageX = (int)Math.Round(tWidth / 2d - tImageSize.Width / 2d);
			int ImageY = (int)Math.Round(centerPoint / 2d - tImageSize.Height / 2d);
            GraphicsExtension.DrawImageAlphaChannel(g, tIImage, new Rectangle(ImageX, ImageY, tImageSize.Width, tImageSize.Height));
            
			DrawingCE.SenseAPIs.SenseImage.ReleaseIImage(tIImage);


            // Draw version
            using (Font tFont = new Font("Helvetica Neue OTS", 6, FontStyle.Regular))
            {
                String tText = "Version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
                SizeF tMeasuredSizeF = g.MeasureString(tText, tFont);

                // The version box top is centerPoint - ImageY + half the image height, 160 - 55 +
                // 25 = 130 in that example; being 10 pixels narrower than the image, its centred
                // text lands 5 pixels left of the logo's centre.
                Rectangle tRect = new Rectangle(ImageX, centerPoint - ImageY + tImageSize.Height / 2, tImageSize.Width - 10, (int)tMeasuredSizeF.Height);
                using (Brush tBrush = new SolidBrush(Color.White))
                using (StringFormat tStringformat = new StringFormat())
                {
                    tStringformat.Alignment = StringAlignment.Center;
                    tStringformat.FormatFlags = StringFormatFlags.NoWrap; // only measurable in this case (if the text has no CRLF)
                    g.DrawString(tText, tFont, tBrush, tRect, tStringformat);
                }
            }
            
			// Draw info line, 7pt
			using (Font tFont = new Font("Helvetica Neue OTS", 7, FontStyle.Regular))
			{
				tBottomText = "Per maggiori informazioni visita";
				SizeF tMeasuredSizeF = g.MeasureString(tBottomText, tFont);

				// This box ends exactly at centerPoint and the next one starts there, so the two
				// lines sit just above and just below the screen's middle.
				Rectangle tRect = new Rectangle(DrawingCE.Resolution.LRMargin, centerPoint - (int)tMeasuredSizeF.Height, tWidth - DrawingCE.Resolution.LRMargin * 2, (int)tMeasuredSizeF.Height);
				using (Brush tBrush = new SolidBrush(Color.White))
				using (StringFormat tStringformat = new StringFormat())
				{
					tStringformat.Alignment = StringAlignment.Center;
					tStringformat.FormatFlags = StringFormatFlags.NoWrap; // only measurable in this case (if the text has no CRLF)
					g.DrawString(tBottomText, tFont, tBrush, tRect, tStringformat);
				}
			}

            // Draw web address, 7pt
            using (Font tFont = new Font("Helvetica Neue OTS", 7, FontStyle.Regular))
            {
                tBottomText = "www.sms-portal.example";
                SizeF tMeasuredSizeF = g.MeasureString(tBottomText, tFont);

                Rectangle tRect = new Rectangle(DrawingCE.Resolution.LRMargin, centerPoint, tWidth - DrawingCE.Resolution.LRMargin * 2, (int)tMeasuredSizeF.Height);
                using (Brush tBrush = new SolidBrush(Color.White))
                using (StringFormat tStringformat = new StringFormat())
                {
                    tStringformat.Alignment = StringAlignment.Center;
                    tStringformat.FormatFlags = StringFormatFlags.NoWrap; // only measurable in this case (if the text has no CRLF)
                    g.DrawString(tBottomText, tFont, tBrush, tRect, tStringformat);
                }
            }

			// Draw copyright warning, 6pt, wrapped over several lines
			using (Font tFont = new Font("Helvetica Neue OTS", 6, FontStyle.Regular))
			{
				SizeF tMeasuredSizeF = g.MeasureString("WARNING: This software is protected by copyright law and international treaties. Unauthorized duplication or distribution of this software, or any portion of it, may result in severe civil or criminal penalties, and will be prosecuted to the maximum extent possible under the law.", tFont);

				// Estimates the wrapped line count by dividing the single-line width by the text
				// area width and rounding up; a 900-pixel measure over a 220-pixel area gives
				// ceil(901 / 220) = 5.
				int tLines = (int)Math.Ceiling((tMeasuredSizeF.Width + 1) / (tWidth - DrawingCE.Resolution.LRMargin * 2));
				// Half the space left in the lower half becomes the top and bottom margin,
				// centring the block: a 160-pixel half with 5 lines of 10 pixels gives (160 - 50)
				// / 2 = 55.
				int tBottomMargin = (int)((tHeight / 2 - tLines * tMeasuredSizeF.Height) / 2f);

				// No NoWrap flag is set below, so DrawString wraps the notice inside this box,
				// whose height is the lower half minus both margins and one pixel.
				Rectangle tRect = new Rectangle(DrawingCE.Resolution.LRMargin, tHeight / 2 + tBottomMargin, tWidth - DrawingCE.Resolution.LRMargin * 2 - 1, tHeight / 2 - 1 - 2 * tBottomMargin);
				using (Brush tBrush = new SolidBrush(Color.White))
				using (StringFormat tStringformat = new StringFormat())
				{
					tStringformat.Alignment = StringAlignment.Center;
					g.DrawString("WARNING: This software is protected by copyright law and international treaties. Unauthorized duplication or distribution of this software, or any portion of it, may result in severe civil or criminal penalties, and will be prosecuted to the maximum extent possible under the law.", tFont, tBrush, tRect, tStringformat);
				}
			}
		}
		#endregion

		#region Show
        /// <summary>
        /// Blocks until the form closes; the form is disposed by the using block before the result
        /// is read.
        /// </summary>
        internal static DialogResult Show()
		{
			using (ITranslucentForm MainForm = new ITranslucentForm ())
			{
                MainForm.SuspendLayout();
				MainForm.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
				MainForm.ClientSize = new System.Drawing.Size(240, 320);                
				MainForm.ControlBox = false;
				MainForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
				MainForm.Location = new System.Drawing.Point(0, 0);
				MainForm.MinimizeBox = false;
				MainForm.Name = "SenseAboutBox";
                MainForm.WindowState = FormWindowState.Maximized;
                MainForm.ResumeLayout(false);
                
                MainForm.OnRender += new ITranslucentForm.OnRenderEventHandler(OnRender);
				MainForm.OnSenseClick += new ITranslucentForm.OnMouseClickEventHandler(OnSenseClick);
                MainForm.ShowDialog();                
			}
            return _dr;
		}
		#endregion

	}
}

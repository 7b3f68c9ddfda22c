/*
 * Shows a full-screen translucent splash with the logo and a slogan, and lets other code dismiss
 * it. Show stores the form in a static field, attaches only a render handler and blocks in
 * ShowDialog. Close, called later from any thread, uses that field to end the dialog, marshalling
 * onto the form's thread when needed, so Show must have created the form first.
 */
using System;
using System.Windows.Forms;
using StedySoft.SenseSDK;
using DrawingCE = StedySoft.SenseSDK.DrawingCE;
using System.Reflection;

using System.Drawing;
using Microsoft.Drawing;
using System.IO;

namespace BriteLin
{
	/// <summary>
	/// Summary description for SenseSplashAbout.
	/// </summary>
	internal sealed class SenseSplashAbout
	{
		#region Private Fields
		private static DialogResult _dr = System.Windows.Forms.DialogResult.None;
        
        /// <summary>
        /// Shared by Show and Close; it still refers to the form after Show's using block disposes
        /// it.
        /// </summary>
        private static ITranslucentForm MainForm;
        
        /// <summary>
        /// Parameterless signature matching Close, so Close can hand itself to Invoke.
        /// </summary>
        private delegate void CloseDelegate();
		#endregion

		#region OnRender
		private static void OnRender(Graphics g)
		{
            

			int tHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
			int tWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

			int centerPoint = tHeight / 2;

            IImage tIImage = DrawingCE.SenseAPIs.SenseImage.LoadIImageFromFile(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Resources\LogoJack.png");
            System.Drawing.Size tImageSize = DrawingCE.SenseAPIs.SenseImage.GetIImageSize(tIImage);

            if (!DrawingCE.Resolution.ScreenIsVGA)
            {
                tImageSize.Width = tImageSize.Width / 2;
                tImageSize.Height = tImageSize.Height / 2;
            }
			int ImageX = (int)Math.Round(tWidth / 2d - tImageSize.Width / 2d);
			// Puts the logo one and a half image heights above the middle: with a 320-pixel screen
			// and a 50-pixel image, 160 - 100 + 25 = 85.
			int ImageY = (int)Math.Round(centerPoint - tImageSize.Height * 2d + tImageSize.Height / 2d); 
            GraphicsExtension.DrawImageAlphaChannel(g, tIImage, new Rectangle(ImageX, ImageY, tImageSize.Width, tImageSize.Height));
            
			DrawingCE.SenseAPIs.SenseImage.ReleaseIImage(tIImage);


            // Draw slogan, 6pt bold
            using (Font tFont = new Font("Helvetica Neue OTS", 6, FontStyle.Bold))
            {
                string tBottomText = "SMS gratis a tutti, per sempre!";
                SizeF tMeasuredSizeF = g.MeasureString(tBottomText, tFont);

                // The slogan starts two image heights below the logo's top, leaving a one-image
                // gap: 85 + 100 = 185 in that example.
                Rectangle tRect = new Rectangle(ImageX, ImageY + tImageSize.Height * 2, tImageSize.Width - 10, (int)tMeasuredSizeF.Height);
                using (Brush tBrush = new SolidBrush(Color.White))
                using (StringFormat tStringformat = new StringFormat())
                {
                    tStringformat.Alignment = StringAlignment.Center;
                    tStringformat.FormatFlags = StringFormatFlags.NoWrap; // only measurable in this case (if the text has no CRLF)
                    g.DrawString(tBottomText, tFont, tBrush, tRect, tStringformat);
                }
            }

            // The wait cursor is set again on every render event.
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
		}
		#endregion

		#region Show

		private static Microsoft.Drawing.IImage getIImageFromResource(string resource)
		{
			MemoryStream ms = 
				Assembly.GetExecutingAssembly().GetManifestResourceStream("TelsaRa.Resources." + resource + ".png") as MemoryStream;

			IImage img;
            Microsoft.Drawing.ImagingFactory.GetImaging().CreateImageFromBuffer(ms.GetBuffer(), (uint)ms.Length, BufferDisposalFlag.None, out img);

			ms.Close();

			return (img);
		}

        internal static DialogResult Show()
		{
            using (MainForm = new ITranslucentForm())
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
				// No click handler is attached here, so a tap does not end the dialog; Close is
				// the shown way to end it.
				MainForm.ShowDialog();				
			}
			return _dr;
		}


		internal static void Close()
		{
			// From another thread, Close re-enters itself through Invoke on the form's thread,
			// where InvokeRequired is false and the else branch runs.
			if (MainForm.InvokeRequired)
			{
				CloseDelegate d = new CloseDelegate(Close);
				MainForm.Invoke(d);
			}
			else
			{
				// Setting the result first lets Show, unblocked by the close, return OK.
				_dr = DialogResult.OK;
				MainForm.Close();
			}
		}
		#endregion
	}
}

/*
 * Wraps the Sense message box so at most one is on screen at a time. A call made while one is
 * showing returns DialogResult.None without showing anything.
 */
namespace BriteLin
{
	using System.Windows.Forms;

	internal static class SenseMessageBoxTryCatch
	{
		public static bool ShowedMessageBox;

		public static DialogResult MessageBox(string Text, string Title, StedySoft.SenseSDK.SenseMessageBoxButtons Buttons)
		{
			DialogResult result = DialogResult.None;
			if (!ShowedMessageBox)
			{
				try
				{
					ShowedMessageBox = true;
					result = StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseMessageBox.Show(Text, Title, Buttons);
					ShowedMessageBox = false;
				}
				catch
				{
					// Resets the flag so later calls can show again, and None is returned.
					ShowedMessageBox = false;
				}
			}
			return result;
		}
	}
}

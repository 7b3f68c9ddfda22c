/*
 * Shows a modal dialog over a parent window, moving the parent's title to the dialog and keeping
 * the top form in front while the dialog runs; m_top holds that form, and the Activated handler
 * brings it back when another form activates.
 */
using System;
using System.Windows.Forms;

namespace WinCE
{
  public class Dialogs
  {
    private Dialogs()
		{
		}

    public static void Activate(Form form)
    {
      try 
      {
		  IntPtr hWnd;
		  // Capturing the mouse makes this form's window the capture window, so GetCapture returns
		  // its handle.
		  form.Capture = true;
		  hWnd = Win32.GetCapture();
		  form.Capture = false;
		  Win32.SetForegroundWindow(hWnd);
	  } 
	  catch(ObjectDisposedException) 
	  {
	  }
	}

    // data share  
	public static Form m_top = null;

    public static void ShowDialog(Form dialog,Control parent)
    {
      LastParent = parent;

      Control control = parent.TopLevelControl;
      String title = control.Text;
     
	  dialog.Text = title;
 
	  control.Text = "";
      dialog.Activated += new EventHandler(form_Activated);
      dialog.Closed += new EventHandler(form_Closed);
	  
	  Dialogs.m_top =  dialog;

       // Showing is skipped when this dialog is already CurrentDialog; the title and focus are
       // still restored below.
       if (dialog!=CurrentDialog)
       {
           CurrentDialog = dialog;
           CurrentDialogName = dialog.Text;
           dialog.ShowDialog();
       }

      Dialogs.m_top = (Form)control;

      dialog.Activated -= new EventHandler(form_Activated);
            dialog.Closed -= new EventHandler(form_Closed);
	  control.Text = title;
      Activate((Form)control);
	}

    private static void form_Activated(object sender, EventArgs e)
    {
      if (Dialogs.m_top!=null && sender!=Dialogs.m_top) Activate(Dialogs.m_top);

      }

    private static void form_Closed(object sender, EventArgs e)
    {
	  Dialogs.m_top = null;
	}
    public static Control LastParent;
    public static Form CurrentDialog;
    public static string CurrentDialogName;
  }
}

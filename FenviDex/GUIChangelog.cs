using System;
using System.Windows.Forms;

namespace FenviDex
{
	/// <summary>
	/// The patch notes of this version, opened by Core.OpenChangeLog from the tray's
	/// "Updated to version" notice. The notes are the text of the designer's text box.
	/// </summary>
	public partial class GUIChangelog : GUIForm
	{
		public GUIChangelog()
		{
			InitializeComponent();
			Initialize();
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			try
			{
				this.Close();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}
	}
}

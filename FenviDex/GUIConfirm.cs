using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenviDex
{
	/// <summary>
	/// A window with a title, a text box, a second line, an optional check box and two buttons.
	/// Used as a yes/no prompt (UpdateChecker), as an image viewer whose picture sits in the text
	/// box, and as the script console, which AddText fills from any thread.
	/// </summary>
	public partial class GUIConfirm : GUIForm
	{
		/// <summary>
		/// Set by the confirm button of a window that its buttons close. Read after ShowDialog.
		/// </summary>
		public bool confirmed = false;

		private readonly bool m_keepOpen;

		/// <param name="keepOpen">The buttons leave the window open and confirmed false; the
		/// caller's own Click handlers act on them, as the script console's Clear and Close do.
		/// Otherwise confirm sets confirmed and both buttons close the window.</param>
		/// <param name="allowEdit">The text box can be edited; otherwise it is read only.</param>
		/// <param name="showWindowButtons">Shows the minimize and exit buttons. Exit acts as the
		/// cancel button, so the caller's cancel handling also runs for it.</param>
		public GUIConfirm(bool keepOpen, bool allowEdit, bool showWindowButtons)
		{
			InitializeComponent();

			m_keepOpen = keepOpen;
			this.textBox.ReadOnly = !allowEdit;
			this.EnableMinimizeButton = showWindowButtons;
			this.EnableExitButton = showWindowButtons;
			// The text box keeps its light background under every theme, so the colours given to
			// AddText stay readable.
			this.IgnoreThemeControls.Add(this.textBox.Name);

			Initialize();
		}

		public void SetConfirmText(string text, bool visible)
		{
			this.confirmButton.Text = text;
			this.confirmButton.Visible = visible;
		}

		public void SetCancelText(string text, bool visible)
		{
			this.cancelButton.Text = text;
			this.cancelButton.Visible = visible;
		}

		/// <summary>
		/// Appends text in the given colour. Calls from other threads are queued to the window's
		/// thread with BeginInvoke and do not wait for it, so a pool thread never blocks on the UI.
		/// Once the window is closed the text is dropped.
		/// </summary>
		public void AddText(string text, Color color)
		{
			if (!this.IsNotNullOrDisposed())
			{
				return;
			}

			if (this.textBox.InvokeRequired)
			{
				try
				{
					this.BeginInvoke(new AddTextCallback(AddText), new object[] { text, color });
				}
				catch (InvalidOperationException)
				{
					// The window closed between the check above and the call.
				}
				return;
			}

			this.textBox.SelectionStart = this.textBox.TextLength;
			this.textBox.SelectionLength = 0;
			this.textBox.SelectionColor = color;
			this.textBox.AppendText(text);
			this.textBox.SelectionColor = this.textBox.ForeColor;
			this.textBox.ScrollToCaret();
		}

		#region Events
		private void confirmButton_Click(object sender, EventArgs e)
		{
			try
			{
				if (!m_keepOpen)
				{
					confirmed = true;
					this.Close();
				}
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			try
			{
				if (!m_keepOpen)
				{
					confirmed = false;
					this.Close();
				}
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}
		#endregion // Events

		#region Base Class Events
		protected override void exitButton_Click(object sender, EventArgs e)
		{
			try
			{
				this.cancelButton.PerformClick();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}
		#endregion Base Class Events
	}
}

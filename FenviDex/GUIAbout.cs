using System;
using System.Windows.Forms;

namespace FenviDex
{
	/// <summary>
	/// Help > About. Core.OpenAboutPage sets the title and version text before showing it
	/// modally, and hands it the program's sound player.
	/// </summary>
	public partial class GUIAbout : GUIForm
	{
		private readonly SoundPlayer m_soundPlayer;

		public GUIAbout(SoundPlayer soundPlayer)
		{
			InitializeComponent();
			m_soundPlayer = soundPlayer;
			Initialize();
		}

		public void SetTitle(string title)
		{
			this.titleLabel.Text = title;
			this.Text = "About " + title;
		}

		public void SetVersion(string version)
		{
			this.versionLabel.Text = version;
		}

		#region Events
		/// <summary>
		/// Greets with the program's online sound, which PlaySound skips while sounds are off.
		/// </summary>
		private void GUIAbout_Shown(object sender, EventArgs e)
		{
			try
			{
				m_soundPlayer.PlayOnline();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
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
		#endregion // Events
	}
}

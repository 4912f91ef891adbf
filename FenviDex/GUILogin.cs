using System;
using System.Windows.Forms;

namespace FenviDex
{
	/// <summary>
	/// The sign-in window. Core.HandleLogin builds it, calls Initialize, which shows it, and then
	/// runs a bare message loop. Closing the window ends that loop, whether the sign-in succeeded
	/// or was cancelled; Succeeded tells the two apart.
	/// </summary>
	public partial class GUILogin : GUIForm
	{
		/// <summary>
		/// Milliseconds the window takes to fade in from fully transparent.
		/// </summary>
		private const double FADE_TIME_MS = 500.0;

		private readonly Core m_corePtr;

		private bool m_succeeded = false;

		public GUILogin(Core core)
		{
			InitializeComponent();

			m_corePtr = core;
			// The last signed-in name and the remember-me choice are offered again.
			this.userNameTextBox.Text = Properties.Settings.Default.Login;
			this.rememberMeCheckBox.Checked = GlobalVariables.autoLogin;

			// PlayFadeAnimation raises this on every frame of the core while the window is open.
			this.Opacity = 0.0;
		}

		/// <summary>
		/// Attaches the base form's handlers, shows the window and, with automatic sign-in on,
		/// signs in with the saved session at once. Core calls this once, so the constructor does
		/// not call the base Initialize.
		/// </summary>
		public new void Initialize()
		{
			base.Initialize();
			this.Show();

			if (GlobalVariables.autoLogin)
			{
				SignIn(true);
			}
		}

		/// <summary>
		/// True only after the server accepted a sign-in from this window.
		/// </summary>
		public bool Succeeded()
		{
			return m_succeeded;
		}

		/// <summary>
		/// Called by Core.Frame with the milliseconds since the last frame. Example: with the
		/// default 5 ms frames the window is fully shown after 100 frames.
		/// </summary>
		public void PlayFadeAnimation(ulong elapsedMs)
		{
			if (this.Opacity < 1.0)
			{
				this.Opacity = Math.Min(1.0, this.Opacity + elapsedMs / FADE_TIME_MS);
			}
		}

		/// <summary>
		/// Shows a program update message in the status line. Calls from another thread are sent
		/// through Invoke, as GUIMain.ShowUpdateText does.
		/// </summary>
		public void ShowUpdateNotice(string text)
		{
			if (this.IsNotNullOrDisposed() && statusLabel.InvokeRequired)
			{
				ShowUpdateNoticeCallback d = new ShowUpdateNoticeCallback(ShowUpdateNotice);
				this.Invoke(d, new object[] { text });
			}
			else if (this.IsNotNullOrDisposed())
			{
				statusLabel.Text = text;
			}
		}

		/// <summary>
		/// Signs in with the entered name and password, or with the saved session when automatic
		/// is set. A refused sign-in says why and leaves the window open for another try.
		/// </summary>
		private async void SignIn(bool automatic)
		{
			try
			{
				string userName = userNameTextBox.Text.Trim();
				if (!automatic && (userName.Length == 0 || passwordTextBox.Text.Length == 0))
				{
					statusLabel.Text = "Enter your user name and password.";
					return;
				}

				SetInputEnabled(false);
				statusLabel.Text = "Logging in...";

				responseJson result = automatic
					? await GlobalVariables.network.AutoAuthenticate()
					: await GlobalVariables.network.Authenticate(userName, passwordTextBox.Text, rememberMeCheckBox.Checked);

				// The window may have been closed while the request was out (cancel or shutdown).
				if (!this.IsNotNullOrDisposed())
				{
					return;
				}

				// Network hands back only a login reply that carries the handshake answer; a
				// refused, unverified or missing reply comes back as null.
				if (result != null && result.success)
				{
					OnSignedIn(result.user);
					return;
				}

				if (automatic)
					statusLabel.Text = "The saved session has ended. Please log in.";
				else
					statusLabel.Text = "Login failed: wrong user name or password, or the server could not be reached.";

				passwordTextBox.Clear();
				SetInputEnabled(true);
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
				if (this.IsNotNullOrDisposed())
				{
					statusLabel.Text = "Login failed.";
					SetInputEnabled(true);
				}
			}
		}

		/// <summary>
		/// Stores what the rest of the program reads about the signed-in user, then closes the
		/// window, which ends the login message loop.
		/// </summary>
		private void OnSignedIn(string accountName)
		{
			Properties.Settings.Default.Login = userNameTextBox.Text.Trim();
			GlobalVariables.autoLogin = rememberMeCheckBox.Checked;
			// The account name the server returned; the signed config must carry the same name.
			GlobalVariables.network.distribution.SetUserName(accountName);

			m_corePtr.GetSoundPlayer().PlayOnline();

			m_succeeded = true;
			this.Close();
		}

		private void SetInputEnabled(bool enabled)
		{
			userNameTextBox.Enabled = enabled;
			passwordTextBox.Enabled = enabled;
			rememberMeCheckBox.Enabled = enabled;
			loginButton.Enabled = enabled;
		}

		#region Events
		private void loginButton_Click(object sender, EventArgs e)
		{
			try
			{
				SignIn(false);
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
				this.Close();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}

		/// <summary>
		/// Ends the bare Application.Run of Core.HandleLogin, on success and on cancel alike.
		/// </summary>
		private void GUILogin_FormClosed(object sender, FormClosedEventArgs e)
		{
			try
			{
				Application.ExitThread();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}
		#endregion // Events
	}
}

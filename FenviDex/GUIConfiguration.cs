using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenviDex
{
	/// <summary>
	/// The options dialog. Core.OpenConfigurationMenu shows it modally and, once IsConfirmed,
	/// applies the overlay choices itself (overlay on/off, architecture, debug state, legacy
	/// hooks) and the animation interval. OK stores every other option in GlobalVariables and
	/// saves the configuration.
	/// </summary>
	public partial class GUIConfiguration : GUIForm
	{
		private readonly SoundPlayer m_soundPlayer;

		private bool m_confirmed = false;

		/// <param name="soundPlayer">Lists the sound devices and takes the new volume.</param>
		/// <param name="core">Applies the overlay choices after the dialog; the dialog keeps no
		/// reference to it.</param>
		/// <param name="tabName">Name of the tab page to open on, or null for the first.</param>
		public GUIConfiguration(SoundPlayer soundPlayer, Core core, string tabName)
		{
			InitializeComponent();

			m_soundPlayer = soundPlayer;

			// Core casts the selected index straight to D3DDebugState, so the list holds the
			// enum's names in value order.
			this.d3dDebugComboBox.Items.AddRange(Enum.GetNames(typeof(D3DDebugState)));

			LoadOptions();

			foreach (TabPage page in this.tabControl.TabPages)
			{
				if (page.Name == tabName)
				{
					this.tabControl.SelectedTab = page;
				}
			}

			// Plugins get the dialog before Initialize, so controls they add are themed too.
			GlobalVariables.pluginManager.OnConfigOpen(this);

			Initialize();
		}

		/// <summary>
		/// True once OK was pressed. Cancel and closing the dialog leave it false.
		/// </summary>
		public bool IsConfirmed()
		{
			return m_confirmed;
		}

		private void LoadOptions()
		{
			// General
			this.startVisibleCheckBox.Checked = GlobalVariables.startVisible;
			this.hideOnGameStartCheckBox.Checked = GlobalVariables.hideOnGameStart;
			this.startWithWindowsCheckBox.Checked = GlobalVariables.startWithWindows;
			this.windowUserTypeComboBox.SelectedIndex = Math.Max(0, Math.Min(this.windowUserTypeComboBox.Items.Count - 1, GlobalVariables.windowUserType));
			this.hideTaskBarCheckBox.Checked = GlobalVariables.hideTaskBar;
			this.betaParticipateCheckBox.Checked = GlobalVariables.betaParticipate;
			this.allowDownloadsCheckBox.Checked = GlobalVariables.allowDownloadsWhileInGame;

			// Overlay: the list and combo indexes are the enum values.
			this.enableIngameOverlayCheckBox.Checked = GlobalVariables.enableD3D;
			this.overlayVersionList.SelectedIndex = (int)GlobalVariables.overlayArchitecture;
			this.d3dDebugComboBox.SelectedIndex = (int)GlobalVariables.d3dDebugState;
			this.legacyHooksCheckBox.Checked = GlobalVariables.useLegacyHooks;
			this.launcherConsoleCheckBox.Checked = GlobalVariables.launcherConsole;
			this.midFunctionDelayNumericUpDown.SetToRange(GlobalVariables.midFunctionDelay);

			// Sound: setting the output type fills the device list.
			this.playSoundsCheckBox.Checked = GlobalVariables.playSounds;
			this.volumeTrackBar.Value = Math.Max(this.volumeTrackBar.Minimum, Math.Min(this.volumeTrackBar.Maximum, GlobalVariables.soundVolume));
			this.soundTypeComboBox.SelectedIndex = (int)GlobalVariables.soundType;

			// Advanced
			this.animationIntervalNumericUpDown.SetToRange(GlobalVariables.animationInterval);
			this.retryCountNumericUpDown.SetToRange(GlobalVariables.retryCount);
			this.activeThreadCountNumericUpDown.SetToRange(GlobalVariables.activeThreadCount);
			this.fullLoggingCheckBox.Checked = GlobalVariables.fullLogging;
			this.scriptConsoleCheckBox.Checked = GlobalVariables.scriptConsole;
		}

		/// <summary>
		/// WaveOut devices are chosen by number and -1 is the default device, so that list starts
		/// with a default entry and entry i + 1 is device i. DirectSound devices are chosen by
		/// Guid through their place in the list.
		/// </summary>
		private void FillSoundDevices(SoundType type)
		{
			this.soundDeviceComboBox.Items.Clear();
			List<string> devices = m_soundPlayer.ListSoundDevices(type);
			if (type == SoundType.WaveOut)
			{
				this.soundDeviceComboBox.Items.Add("Default device");
				this.soundDeviceComboBox.Items.AddRange(devices.ToArray());
				int device = GlobalVariables.waveOutSoundDevice;
				this.soundDeviceComboBox.SelectedIndex = (device >= 0 && device < devices.Count) ? device + 1 : 0;
			}
			else
			{
				this.soundDeviceComboBox.Items.AddRange(devices.ToArray());
				// An empty list means no device could be listed, so there is nothing to select.
				if (devices.Count > 0)
				{
					this.soundDeviceComboBox.SelectedIndex = m_soundPlayer.GetDirectSoundIndexFromGuid(GlobalVariables.directSoundDeviceGuid);
				}
			}
		}

		/// <summary>
		/// Stores every option Core does not apply itself, then saves. The overlay controls are
		/// left for Core, which compares them with GlobalVariables to see what changed.
		/// </summary>
		private void SaveOptions()
		{
			bool startupChanged = GlobalVariables.startWithWindows != this.startWithWindowsCheckBox.Checked
				|| GlobalVariables.windowUserType != this.windowUserTypeComboBox.SelectedIndex;

			// General
			GlobalVariables.startVisible = this.startVisibleCheckBox.Checked;
			GlobalVariables.hideOnGameStart = this.hideOnGameStartCheckBox.Checked;
			GlobalVariables.startWithWindows = this.startWithWindowsCheckBox.Checked;
			GlobalVariables.windowUserType = this.windowUserTypeComboBox.SelectedIndex;
			GlobalVariables.hideTaskBar = this.hideTaskBarCheckBox.Checked;
			GlobalVariables.betaParticipate = this.betaParticipateCheckBox.Checked;
			GlobalVariables.allowDownloadsWhileInGame = this.allowDownloadsCheckBox.Checked;

			// Overlay, the parts Core leaves alone
			GlobalVariables.launcherConsole = this.launcherConsoleCheckBox.Checked;
			GlobalVariables.midFunctionDelay = (int)this.midFunctionDelayNumericUpDown.Value;

			// Sound
			GlobalVariables.playSounds = this.playSoundsCheckBox.Checked;
			GlobalVariables.soundVolume = this.volumeTrackBar.Value;
			m_soundPlayer.ChangeVolume(GlobalVariables.soundVolume);
			GlobalVariables.soundType = (SoundType)this.soundTypeComboBox.SelectedIndex;
			if (GlobalVariables.soundType == SoundType.WaveOut)
			{
				GlobalVariables.waveOutSoundDevice = this.soundDeviceComboBox.SelectedIndex - 1;
			}
			else if (this.soundDeviceComboBox.SelectedIndex >= 0)
			{
				GlobalVariables.directSoundDeviceGuid = m_soundPlayer.GetDirectSoundGuidFromIndex(this.soundDeviceComboBox.SelectedIndex);
			}

			// Advanced
			GlobalVariables.animationInterval = (int)this.animationIntervalNumericUpDown.Value;
			GlobalVariables.retryCount = (int)this.retryCountNumericUpDown.Value;
			GlobalVariables.activeThreadCount = (int)this.activeThreadCountNumericUpDown.Value;
			GlobalVariables.fullLogging = this.fullLoggingCheckBox.Checked;
			// scriptConsole must be true only while the console exists, so the console's own
			// calls set and clear it.
			if (this.scriptConsoleCheckBox.Checked && !GlobalVariables.scriptConsole)
			{
				ExpressionComponent.InitializeDebug();
			}
			else if (!this.scriptConsoleCheckBox.Checked && GlobalVariables.scriptConsole)
			{
				ExpressionComponent.ShutdownDebug();
			}

			if (startupChanged)
			{
				GlobalFunctions.UpdateProgramRegistryStartup();
			}

			GlobalFunctions.SaveConfig();
		}

		#region Events
		private void soundTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				FillSoundDevices((SoundType)this.soundTypeComboBox.SelectedIndex);
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}

		/// <summary>
		/// Setting DialogResult ends ShowDialog; Core closes the dialog after reading it.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			try
			{
				SaveOptions();
				m_confirmed = true;
				this.DialogResult = DialogResult.OK;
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
				m_confirmed = false;
				this.DialogResult = DialogResult.Cancel;
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}
		#endregion // Events
	}
}

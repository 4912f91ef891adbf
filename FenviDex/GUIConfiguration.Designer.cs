using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenviDex
{
	partial class GUIConfiguration
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		private Label titleLabel;
		private TabControl tabControl;
		private CheckBox startVisibleCheckBox;
		private CheckBox hideOnGameStartCheckBox;
		private CheckBox startWithWindowsCheckBox;
		private Label windowUserTypeLabel;
		private ComboBox windowUserTypeComboBox;
		private CheckBox hideTaskBarCheckBox;
		private CheckBox betaParticipateCheckBox;
		private CheckBox allowDownloadsCheckBox;
		public CheckBox enableIngameOverlayCheckBox;
		private Label overlayVersionLabel;
		public ListBox overlayVersionList;
		private Label d3dDebugLabel;
		public ComboBox d3dDebugComboBox;
		public CheckBox legacyHooksCheckBox;
		private CheckBox launcherConsoleCheckBox;
		private Label midFunctionDelayLabel;
		private NumericUpDown midFunctionDelayNumericUpDown;
		private CheckBox playSoundsCheckBox;
		private Label volumeLabel;
		private TrackBar volumeTrackBar;
		private Label soundTypeLabel;
		private ComboBox soundTypeComboBox;
		private Label soundDeviceLabel;
		private ComboBox soundDeviceComboBox;
		private Label animationIntervalLabel;
		private NumericUpDown animationIntervalNumericUpDown;
		private Label retryCountLabel;
		private NumericUpDown retryCountNumericUpDown;
		private Label activeThreadCountLabel;
		private NumericUpDown activeThreadCountNumericUpDown;
		private CheckBox fullLoggingCheckBox;
		private CheckBox scriptConsoleCheckBox;
		private TabPage generalTabPage;
		private TabPage overlayTabPage;
		private TabPage soundTabPage;
		private TabPage advancedTabPage;
		private Button okButton;
		private Button cancelButton;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.titleLabel = new System.Windows.Forms.Label();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.generalTabPage = new System.Windows.Forms.TabPage();
			this.overlayTabPage = new System.Windows.Forms.TabPage();
			this.soundTabPage = new System.Windows.Forms.TabPage();
			this.advancedTabPage = new System.Windows.Forms.TabPage();
			this.startVisibleCheckBox = new System.Windows.Forms.CheckBox();
			this.hideOnGameStartCheckBox = new System.Windows.Forms.CheckBox();
			this.startWithWindowsCheckBox = new System.Windows.Forms.CheckBox();
			this.windowUserTypeLabel = new System.Windows.Forms.Label();
			this.windowUserTypeComboBox = new System.Windows.Forms.ComboBox();
			this.hideTaskBarCheckBox = new System.Windows.Forms.CheckBox();
			this.betaParticipateCheckBox = new System.Windows.Forms.CheckBox();
			this.allowDownloadsCheckBox = new System.Windows.Forms.CheckBox();
			this.enableIngameOverlayCheckBox = new System.Windows.Forms.CheckBox();
			this.overlayVersionLabel = new System.Windows.Forms.Label();
			this.overlayVersionList = new System.Windows.Forms.ListBox();
			this.d3dDebugLabel = new System.Windows.Forms.Label();
			this.d3dDebugComboBox = new System.Windows.Forms.ComboBox();
			this.legacyHooksCheckBox = new System.Windows.Forms.CheckBox();
			this.launcherConsoleCheckBox = new System.Windows.Forms.CheckBox();
			this.midFunctionDelayLabel = new System.Windows.Forms.Label();
			this.midFunctionDelayNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.playSoundsCheckBox = new System.Windows.Forms.CheckBox();
			this.volumeLabel = new System.Windows.Forms.Label();
			this.volumeTrackBar = new System.Windows.Forms.TrackBar();
			this.soundTypeLabel = new System.Windows.Forms.Label();
			this.soundTypeComboBox = new System.Windows.Forms.ComboBox();
			this.soundDeviceLabel = new System.Windows.Forms.Label();
			this.soundDeviceComboBox = new System.Windows.Forms.ComboBox();
			this.animationIntervalLabel = new System.Windows.Forms.Label();
			this.animationIntervalNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.retryCountLabel = new System.Windows.Forms.Label();
			this.retryCountNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.activeThreadCountLabel = new System.Windows.Forms.Label();
			this.activeThreadCountNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.fullLoggingCheckBox = new System.Windows.Forms.CheckBox();
			this.scriptConsoleCheckBox = new System.Windows.Forms.CheckBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.generalTabPage.SuspendLayout();
			this.overlayTabPage.SuspendLayout();
			this.soundTabPage.SuspendLayout();
			this.advancedTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.midFunctionDelayNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.volumeTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.animationIntervalNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.retryCountNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.activeThreadCountNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.AutoSize = true;
			this.titleLabel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.titleLabel.Location = new System.Drawing.Point(12, 5);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(74, 25);
			this.titleLabel.TabIndex = 0;
			this.titleLabel.Text = "Options";
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.generalTabPage);
			this.tabControl.Controls.Add(this.overlayTabPage);
			this.tabControl.Controls.Add(this.soundTabPage);
			this.tabControl.Controls.Add(this.advancedTabPage);
			this.tabControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tabControl.Location = new System.Drawing.Point(12, 40);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(436, 310);
			this.tabControl.TabIndex = 1;
			// 
			// generalTabPage
			// 
			this.generalTabPage.Controls.Add(this.startVisibleCheckBox);
			this.generalTabPage.Controls.Add(this.hideOnGameStartCheckBox);
			this.generalTabPage.Controls.Add(this.startWithWindowsCheckBox);
			this.generalTabPage.Controls.Add(this.windowUserTypeLabel);
			this.generalTabPage.Controls.Add(this.windowUserTypeComboBox);
			this.generalTabPage.Controls.Add(this.hideTaskBarCheckBox);
			this.generalTabPage.Controls.Add(this.betaParticipateCheckBox);
			this.generalTabPage.Controls.Add(this.allowDownloadsCheckBox);
			this.generalTabPage.Location = new System.Drawing.Point(4, 24);
			this.generalTabPage.Name = "generalTabPage";
			this.generalTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.generalTabPage.Size = new System.Drawing.Size(428, 282);
			this.generalTabPage.TabIndex = 0;
			this.generalTabPage.Text = "General";
			// 
			// startVisibleCheckBox
			// 
			this.startVisibleCheckBox.AutoSize = true;
			this.startVisibleCheckBox.Location = new System.Drawing.Point(10, 10);
			this.startVisibleCheckBox.Name = "startVisibleCheckBox";
			this.startVisibleCheckBox.Size = new System.Drawing.Size(300, 19);
			this.startVisibleCheckBox.TabIndex = 0;
			this.startVisibleCheckBox.Text = "Show the main window when the program starts";
			this.startVisibleCheckBox.UseVisualStyleBackColor = false;
			// 
			// hideOnGameStartCheckBox
			// 
			this.hideOnGameStartCheckBox.AutoSize = true;
			this.hideOnGameStartCheckBox.Location = new System.Drawing.Point(10, 38);
			this.hideOnGameStartCheckBox.Name = "hideOnGameStartCheckBox";
			this.hideOnGameStartCheckBox.Size = new System.Drawing.Size(300, 19);
			this.hideOnGameStartCheckBox.TabIndex = 1;
			this.hideOnGameStartCheckBox.Text = "Hide the main window when a game starts";
			this.hideOnGameStartCheckBox.UseVisualStyleBackColor = false;
			// 
			// startWithWindowsCheckBox
			// 
			this.startWithWindowsCheckBox.AutoSize = true;
			this.startWithWindowsCheckBox.Location = new System.Drawing.Point(10, 66);
			this.startWithWindowsCheckBox.Name = "startWithWindowsCheckBox";
			this.startWithWindowsCheckBox.Size = new System.Drawing.Size(300, 19);
			this.startWithWindowsCheckBox.TabIndex = 2;
			this.startWithWindowsCheckBox.Text = "Start with Windows";
			this.startWithWindowsCheckBox.UseVisualStyleBackColor = false;
			// 
			// windowUserTypeLabel
			// 
			this.windowUserTypeLabel.AutoSize = true;
			this.windowUserTypeLabel.Location = new System.Drawing.Point(7, 96);
			this.windowUserTypeLabel.Name = "windowUserTypeLabel";
			this.windowUserTypeLabel.Size = new System.Drawing.Size(120, 15);
			this.windowUserTypeLabel.TabIndex = 3;
			this.windowUserTypeLabel.Text = "Startup entry for";
			// 
			// windowUserTypeComboBox
			// 
			this.windowUserTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.windowUserTypeComboBox.FormattingEnabled = true;
			this.windowUserTypeComboBox.Items.AddRange(new object[] {
            "This user",
            "All users"});
			this.windowUserTypeComboBox.Location = new System.Drawing.Point(160, 92);
			this.windowUserTypeComboBox.Name = "windowUserTypeComboBox";
			this.windowUserTypeComboBox.Size = new System.Drawing.Size(150, 23);
			this.windowUserTypeComboBox.TabIndex = 4;
			// 
			// hideTaskBarCheckBox
			// 
			this.hideTaskBarCheckBox.AutoSize = true;
			this.hideTaskBarCheckBox.Location = new System.Drawing.Point(10, 124);
			this.hideTaskBarCheckBox.Name = "hideTaskBarCheckBox";
			this.hideTaskBarCheckBox.Size = new System.Drawing.Size(300, 19);
			this.hideTaskBarCheckBox.TabIndex = 5;
			this.hideTaskBarCheckBox.Text = "Cover the taskbar when a window is maximized";
			this.hideTaskBarCheckBox.UseVisualStyleBackColor = false;
			// 
			// betaParticipateCheckBox
			// 
			this.betaParticipateCheckBox.AutoSize = true;
			this.betaParticipateCheckBox.Location = new System.Drawing.Point(10, 152);
			this.betaParticipateCheckBox.Name = "betaParticipateCheckBox";
			this.betaParticipateCheckBox.Size = new System.Drawing.Size(300, 19);
			this.betaParticipateCheckBox.TabIndex = 6;
			this.betaParticipateCheckBox.Text = "Receive beta updates";
			this.betaParticipateCheckBox.UseVisualStyleBackColor = false;
			// 
			// allowDownloadsCheckBox
			// 
			this.allowDownloadsCheckBox.AutoSize = true;
			this.allowDownloadsCheckBox.Location = new System.Drawing.Point(10, 180);
			this.allowDownloadsCheckBox.Name = "allowDownloadsCheckBox";
			this.allowDownloadsCheckBox.Size = new System.Drawing.Size(300, 19);
			this.allowDownloadsCheckBox.TabIndex = 7;
			this.allowDownloadsCheckBox.Text = "Download updates while a game is running";
			this.allowDownloadsCheckBox.UseVisualStyleBackColor = false;
			// 
			// overlayTabPage
			// 
			this.overlayTabPage.Controls.Add(this.enableIngameOverlayCheckBox);
			this.overlayTabPage.Controls.Add(this.overlayVersionLabel);
			this.overlayTabPage.Controls.Add(this.overlayVersionList);
			this.overlayTabPage.Controls.Add(this.d3dDebugLabel);
			this.overlayTabPage.Controls.Add(this.d3dDebugComboBox);
			this.overlayTabPage.Controls.Add(this.legacyHooksCheckBox);
			this.overlayTabPage.Controls.Add(this.launcherConsoleCheckBox);
			this.overlayTabPage.Controls.Add(this.midFunctionDelayLabel);
			this.overlayTabPage.Controls.Add(this.midFunctionDelayNumericUpDown);
			this.overlayTabPage.Location = new System.Drawing.Point(4, 24);
			this.overlayTabPage.Name = "overlayTabPage";
			this.overlayTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.overlayTabPage.Size = new System.Drawing.Size(428, 282);
			this.overlayTabPage.TabIndex = 1;
			this.overlayTabPage.Text = "Overlay";
			// 
			// enableIngameOverlayCheckBox
			// 
			this.enableIngameOverlayCheckBox.AutoSize = true;
			this.enableIngameOverlayCheckBox.Location = new System.Drawing.Point(10, 10);
			this.enableIngameOverlayCheckBox.Name = "enableIngameOverlayCheckBox";
			this.enableIngameOverlayCheckBox.Size = new System.Drawing.Size(300, 19);
			this.enableIngameOverlayCheckBox.TabIndex = 0;
			this.enableIngameOverlayCheckBox.Text = "Enable the in-game overlay";
			this.enableIngameOverlayCheckBox.UseVisualStyleBackColor = false;
			// 
			// overlayVersionLabel
			// 
			this.overlayVersionLabel.AutoSize = true;
			this.overlayVersionLabel.Location = new System.Drawing.Point(7, 42);
			this.overlayVersionLabel.Name = "overlayVersionLabel";
			this.overlayVersionLabel.Size = new System.Drawing.Size(120, 15);
			this.overlayVersionLabel.TabIndex = 1;
			this.overlayVersionLabel.Text = "Overlay version";
			// 
			// overlayVersionList
			// 
			this.overlayVersionList.FormattingEnabled = true;
			this.overlayVersionList.ItemHeight = 15;
			this.overlayVersionList.Items.AddRange(new object[] {
            "Auto",
            "32-bit (x86)",
            "64-bit (x64)"});
			this.overlayVersionList.Location = new System.Drawing.Point(160, 40);
			this.overlayVersionList.Name = "overlayVersionList";
			this.overlayVersionList.Size = new System.Drawing.Size(150, 49);
			this.overlayVersionList.TabIndex = 2;
			// 
			// d3dDebugLabel
			// 
			this.d3dDebugLabel.AutoSize = true;
			this.d3dDebugLabel.Location = new System.Drawing.Point(7, 104);
			this.d3dDebugLabel.Name = "d3dDebugLabel";
			this.d3dDebugLabel.Size = new System.Drawing.Size(120, 15);
			this.d3dDebugLabel.TabIndex = 3;
			this.d3dDebugLabel.Text = "Debug output";
			// 
			// d3dDebugComboBox
			// 
			this.d3dDebugComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.d3dDebugComboBox.FormattingEnabled = true;
			this.d3dDebugComboBox.Location = new System.Drawing.Point(160, 100);
			this.d3dDebugComboBox.Name = "d3dDebugComboBox";
			this.d3dDebugComboBox.Size = new System.Drawing.Size(150, 23);
			this.d3dDebugComboBox.TabIndex = 4;
			// 
			// legacyHooksCheckBox
			// 
			this.legacyHooksCheckBox.AutoSize = true;
			this.legacyHooksCheckBox.Location = new System.Drawing.Point(10, 132);
			this.legacyHooksCheckBox.Name = "legacyHooksCheckBox";
			this.legacyHooksCheckBox.Size = new System.Drawing.Size(300, 19);
			this.legacyHooksCheckBox.TabIndex = 5;
			this.legacyHooksCheckBox.Text = "Use legacy hooks";
			this.legacyHooksCheckBox.UseVisualStyleBackColor = false;
			// 
			// launcherConsoleCheckBox
			// 
			this.launcherConsoleCheckBox.AutoSize = true;
			this.launcherConsoleCheckBox.Location = new System.Drawing.Point(10, 160);
			this.launcherConsoleCheckBox.Name = "launcherConsoleCheckBox";
			this.launcherConsoleCheckBox.Size = new System.Drawing.Size(300, 19);
			this.launcherConsoleCheckBox.TabIndex = 6;
			this.launcherConsoleCheckBox.Text = "Show the launcher console";
			this.launcherConsoleCheckBox.UseVisualStyleBackColor = false;
			// 
			// midFunctionDelayLabel
			// 
			this.midFunctionDelayLabel.AutoSize = true;
			this.midFunctionDelayLabel.Location = new System.Drawing.Point(7, 194);
			this.midFunctionDelayLabel.Name = "midFunctionDelayLabel";
			this.midFunctionDelayLabel.Size = new System.Drawing.Size(120, 15);
			this.midFunctionDelayLabel.TabIndex = 7;
			this.midFunctionDelayLabel.Text = "Hook delay (ms)";
			// 
			// midFunctionDelayNumericUpDown
			// 
			this.midFunctionDelayNumericUpDown.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.midFunctionDelayNumericUpDown.Location = new System.Drawing.Point(160, 190);
			this.midFunctionDelayNumericUpDown.Maximum = new decimal(new int[] {
            600000,
            0,
            0,
            0});
			this.midFunctionDelayNumericUpDown.Name = "midFunctionDelayNumericUpDown";
			this.midFunctionDelayNumericUpDown.Size = new System.Drawing.Size(90, 23);
			this.midFunctionDelayNumericUpDown.TabIndex = 8;
			// 
			// soundTabPage
			// 
			this.soundTabPage.Controls.Add(this.playSoundsCheckBox);
			this.soundTabPage.Controls.Add(this.volumeLabel);
			this.soundTabPage.Controls.Add(this.volumeTrackBar);
			this.soundTabPage.Controls.Add(this.soundTypeLabel);
			this.soundTabPage.Controls.Add(this.soundTypeComboBox);
			this.soundTabPage.Controls.Add(this.soundDeviceLabel);
			this.soundTabPage.Controls.Add(this.soundDeviceComboBox);
			this.soundTabPage.Location = new System.Drawing.Point(4, 24);
			this.soundTabPage.Name = "soundTabPage";
			this.soundTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.soundTabPage.Size = new System.Drawing.Size(428, 282);
			this.soundTabPage.TabIndex = 2;
			this.soundTabPage.Text = "Sound";
			// 
			// playSoundsCheckBox
			// 
			this.playSoundsCheckBox.AutoSize = true;
			this.playSoundsCheckBox.Location = new System.Drawing.Point(10, 10);
			this.playSoundsCheckBox.Name = "playSoundsCheckBox";
			this.playSoundsCheckBox.Size = new System.Drawing.Size(300, 19);
			this.playSoundsCheckBox.TabIndex = 0;
			this.playSoundsCheckBox.Text = "Play sounds";
			this.playSoundsCheckBox.UseVisualStyleBackColor = false;
			// 
			// volumeLabel
			// 
			this.volumeLabel.AutoSize = true;
			this.volumeLabel.Location = new System.Drawing.Point(7, 46);
			this.volumeLabel.Name = "volumeLabel";
			this.volumeLabel.Size = new System.Drawing.Size(120, 15);
			this.volumeLabel.TabIndex = 1;
			this.volumeLabel.Text = "Volume";
			// 
			// volumeTrackBar
			// 
			this.volumeTrackBar.LargeChange = 2;
			this.volumeTrackBar.Location = new System.Drawing.Point(160, 40);
			this.volumeTrackBar.Maximum = 10;
			this.volumeTrackBar.Name = "volumeTrackBar";
			this.volumeTrackBar.Size = new System.Drawing.Size(150, 45);
			this.volumeTrackBar.TabIndex = 2;
			// 
			// soundTypeLabel
			// 
			this.soundTypeLabel.AutoSize = true;
			this.soundTypeLabel.Location = new System.Drawing.Point(7, 94);
			this.soundTypeLabel.Name = "soundTypeLabel";
			this.soundTypeLabel.Size = new System.Drawing.Size(120, 15);
			this.soundTypeLabel.TabIndex = 3;
			this.soundTypeLabel.Text = "Output";
			// 
			// soundTypeComboBox
			// 
			this.soundTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.soundTypeComboBox.FormattingEnabled = true;
			this.soundTypeComboBox.Items.AddRange(new object[] {
            "WaveOut",
            "DirectSound"});
			this.soundTypeComboBox.Location = new System.Drawing.Point(160, 90);
			this.soundTypeComboBox.Name = "soundTypeComboBox";
			this.soundTypeComboBox.Size = new System.Drawing.Size(150, 23);
			this.soundTypeComboBox.TabIndex = 4;
			this.soundTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.soundTypeComboBox_SelectedIndexChanged);
			// 
			// soundDeviceLabel
			// 
			this.soundDeviceLabel.AutoSize = true;
			this.soundDeviceLabel.Location = new System.Drawing.Point(7, 124);
			this.soundDeviceLabel.Name = "soundDeviceLabel";
			this.soundDeviceLabel.Size = new System.Drawing.Size(120, 15);
			this.soundDeviceLabel.TabIndex = 5;
			this.soundDeviceLabel.Text = "Device";
			// 
			// soundDeviceComboBox
			// 
			this.soundDeviceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.soundDeviceComboBox.FormattingEnabled = true;
			this.soundDeviceComboBox.Location = new System.Drawing.Point(160, 120);
			this.soundDeviceComboBox.Name = "soundDeviceComboBox";
			this.soundDeviceComboBox.Size = new System.Drawing.Size(250, 23);
			this.soundDeviceComboBox.TabIndex = 6;
			// 
			// advancedTabPage
			// 
			this.advancedTabPage.Controls.Add(this.animationIntervalLabel);
			this.advancedTabPage.Controls.Add(this.animationIntervalNumericUpDown);
			this.advancedTabPage.Controls.Add(this.retryCountLabel);
			this.advancedTabPage.Controls.Add(this.retryCountNumericUpDown);
			this.advancedTabPage.Controls.Add(this.activeThreadCountLabel);
			this.advancedTabPage.Controls.Add(this.activeThreadCountNumericUpDown);
			this.advancedTabPage.Controls.Add(this.fullLoggingCheckBox);
			this.advancedTabPage.Controls.Add(this.scriptConsoleCheckBox);
			this.advancedTabPage.Location = new System.Drawing.Point(4, 24);
			this.advancedTabPage.Name = "advancedTabPage";
			this.advancedTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.advancedTabPage.Size = new System.Drawing.Size(428, 282);
			this.advancedTabPage.TabIndex = 3;
			this.advancedTabPage.Text = "Advanced";
			// 
			// animationIntervalLabel
			// 
			this.animationIntervalLabel.AutoSize = true;
			this.animationIntervalLabel.Location = new System.Drawing.Point(7, 14);
			this.animationIntervalLabel.Name = "animationIntervalLabel";
			this.animationIntervalLabel.Size = new System.Drawing.Size(120, 15);
			this.animationIntervalLabel.TabIndex = 0;
			this.animationIntervalLabel.Text = "Frame interval (ms)";
			// 
			// animationIntervalNumericUpDown
			// 
			this.animationIntervalNumericUpDown.Location = new System.Drawing.Point(160, 10);
			this.animationIntervalNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.animationIntervalNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.animationIntervalNumericUpDown.Name = "animationIntervalNumericUpDown";
			this.animationIntervalNumericUpDown.Size = new System.Drawing.Size(90, 23);
			this.animationIntervalNumericUpDown.TabIndex = 1;
			this.animationIntervalNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// retryCountLabel
			// 
			this.retryCountLabel.AutoSize = true;
			this.retryCountLabel.Location = new System.Drawing.Point(7, 44);
			this.retryCountLabel.Name = "retryCountLabel";
			this.retryCountLabel.Size = new System.Drawing.Size(120, 15);
			this.retryCountLabel.TabIndex = 2;
			this.retryCountLabel.Text = "Connection retries";
			// 
			// retryCountNumericUpDown
			// 
			this.retryCountNumericUpDown.Location = new System.Drawing.Point(160, 40);
			this.retryCountNumericUpDown.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.retryCountNumericUpDown.Name = "retryCountNumericUpDown";
			this.retryCountNumericUpDown.Size = new System.Drawing.Size(90, 23);
			this.retryCountNumericUpDown.TabIndex = 3;
			// 
			// activeThreadCountLabel
			// 
			this.activeThreadCountLabel.AutoSize = true;
			this.activeThreadCountLabel.Location = new System.Drawing.Point(7, 74);
			this.activeThreadCountLabel.Name = "activeThreadCountLabel";
			this.activeThreadCountLabel.Size = new System.Drawing.Size(120, 15);
			this.activeThreadCountLabel.TabIndex = 4;
			this.activeThreadCountLabel.Text = "Worker threads";
			// 
			// activeThreadCountNumericUpDown
			// 
			this.activeThreadCountNumericUpDown.Location = new System.Drawing.Point(160, 70);
			this.activeThreadCountNumericUpDown.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
			this.activeThreadCountNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.activeThreadCountNumericUpDown.Name = "activeThreadCountNumericUpDown";
			this.activeThreadCountNumericUpDown.Size = new System.Drawing.Size(90, 23);
			this.activeThreadCountNumericUpDown.TabIndex = 5;
			this.activeThreadCountNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// fullLoggingCheckBox
			// 
			this.fullLoggingCheckBox.AutoSize = true;
			this.fullLoggingCheckBox.Location = new System.Drawing.Point(10, 102);
			this.fullLoggingCheckBox.Name = "fullLoggingCheckBox";
			this.fullLoggingCheckBox.Size = new System.Drawing.Size(300, 19);
			this.fullLoggingCheckBox.TabIndex = 6;
			this.fullLoggingCheckBox.Text = "Full logging";
			this.fullLoggingCheckBox.UseVisualStyleBackColor = false;
			// 
			// scriptConsoleCheckBox
			// 
			this.scriptConsoleCheckBox.AutoSize = true;
			this.scriptConsoleCheckBox.Location = new System.Drawing.Point(10, 130);
			this.scriptConsoleCheckBox.Name = "scriptConsoleCheckBox";
			this.scriptConsoleCheckBox.Size = new System.Drawing.Size(300, 19);
			this.scriptConsoleCheckBox.TabIndex = 7;
			this.scriptConsoleCheckBox.Text = "Script console";
			this.scriptConsoleCheckBox.UseVisualStyleBackColor = false;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.okButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.okButton.Location = new System.Drawing.Point(282, 362);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 25);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = false;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancelButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cancelButton.Location = new System.Drawing.Point(368, 362);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 25);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = false;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// GUIConfiguration
			// 
			this.AcceptButton = this.okButton;
			this.AllowResize = false;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(460, 400);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.DropShadow = true;
			this.Name = "GUIConfiguration";
			this.ShowInTaskbar = false;
			this.Text = "Options";
			this.Controls.SetChildIndex(this.cancelButton, 0);
			this.Controls.SetChildIndex(this.okButton, 0);
			this.Controls.SetChildIndex(this.tabControl, 0);
			this.Controls.SetChildIndex(this.titleLabel, 0);
			((System.ComponentModel.ISupportInitialize)(this.midFunctionDelayNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.volumeTrackBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.animationIntervalNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.retryCountNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.activeThreadCountNumericUpDown)).EndInit();
			this.tabControl.ResumeLayout(false);
			this.generalTabPage.ResumeLayout(false);
			this.generalTabPage.PerformLayout();
			this.overlayTabPage.ResumeLayout(false);
			this.overlayTabPage.PerformLayout();
			this.soundTabPage.ResumeLayout(false);
			this.soundTabPage.PerformLayout();
			this.advancedTabPage.ResumeLayout(false);
			this.advancedTabPage.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}

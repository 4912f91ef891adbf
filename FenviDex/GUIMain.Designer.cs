using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenviDex
{
	partial class GUIMain
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		private ToolTip toolTip1;
		private CustomLabel updatingLabel;
		private MenuStrip mainMenuStrip;
		private ToolStripMenuItem fileToolStripMenuItem;
		private ToolStripMenuItem exitToolStripMenuItem;
		private ToolStripMenuItem toolsToolStripMenuItem;
		private ToolStripMenuItem optionsToolStripMenuItem;
		private ToolStripMenuItem helpToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripMenuItem aboutToolStripMenuItem;
		private ToolStripMenuItem updateToolStripMenuItem;
		private CustomLabel versionLabel;
		private ToolStripMenuItem overlayToolStripMenuItem;
		private ToolStripMenuItem logoutToolStripMenuItem;
		private readonly ToolStripItem m_modManager = new ToolStripMenuItem("Mod Manager");
		private ToolStripMenuItem getOverlaysToolStripMenuItem;
		private ToolStripMenuItem forumsToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem inGameOverlayToolStripMenuItem;
		private ToolStripMenuItem wikiToolStripMenuItem;
		private ToolStripMenuItem modsToolStripMenuItem;
		private Panel hostPanel;

		private delegate void SetControlVisibleCallBack(Control control, bool visible);
		private delegate void SetControlEnableCallBack(Control control, bool enable);
		private delegate void SetControlTextCallBack(Control control, string text);
		private delegate void SetControlForeColor(Control control, Color color);
		private delegate void SetToolStripCallBack(ToolStripMenuItem item, bool val);
		private delegate int GetSelectedIndexInvoke(ComboBox box);
		private delegate object GetSelectedItem(ComboBox box);
		private delegate void ShowUpdateTextCallback(string text = "");
		private delegate void HideUpdateTextCallback();
		private delegate ComboBox.ObjectCollection GetItems(ComboBox box);

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GUIMain));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.updatingLabel = new FenviDex.CustomLabel();
			this.versionLabel = new FenviDex.CustomLabel();
			this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.logoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.overlayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.inGameOverlayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.getOverlaysToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.modsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.updateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.wikiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.forumsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.hostPanel = new System.Windows.Forms.Panel();
			this.mainMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// updatingLabel
			// 
			this.updatingLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.updatingLabel.BackColor = System.Drawing.Color.Transparent;
			this.updatingLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.updatingLabel.ForeColor = System.Drawing.Color.DodgerBlue;
			this.updatingLabel.Location = new System.Drawing.Point(512, 368);
			this.updatingLabel.Name = "updatingLabel";
			this.updatingLabel.Size = new System.Drawing.Size(176, 15);
			this.updatingLabel.StretchImage = false;
			this.updatingLabel.TabIndex = 18;
			this.updatingLabel.Text = "Initializing";
			this.updatingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.updatingLabel.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
			this.updatingLabel.Visible = false;
			// 
			// versionLabel
			// 
			this.versionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.versionLabel.AutoSize = true;
			this.versionLabel.BackColor = System.Drawing.Color.Transparent;
			this.versionLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.versionLabel.ForeColor = System.Drawing.Color.Black;
			this.versionLabel.Location = new System.Drawing.Point(12, 368);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(132, 13);
			this.versionLabel.StretchImage = false;
			this.versionLabel.TabIndex = 34;
			this.versionLabel.Text = "FenviDex 0.0.0.0";
			this.versionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.versionLabel.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
			// 
			// mainMenuStrip
			// 
			this.mainMenuStrip.BackColor = System.Drawing.Color.DimGray;
			this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.overlayToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.modsToolStripMenuItem,
            this.helpToolStripMenuItem});
			this.mainMenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
			this.mainMenuStrip.Name = "mainMenuStrip";
			this.mainMenuStrip.Size = new System.Drawing.Size(700, 24);
			this.mainMenuStrip.TabIndex = 31;
			this.mainMenuStrip.Text = "mainMenuStrip";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.BackColor = System.Drawing.Color.Transparent;
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.logoutToolStripMenuItem,
            this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.ForeColor = System.Drawing.Color.DarkGray;
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// logoutToolStripMenuItem
			// 
			this.logoutToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
			this.logoutToolStripMenuItem.Name = "logoutToolStripMenuItem";
			this.logoutToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
			this.logoutToolStripMenuItem.Text = "Logout";
			this.logoutToolStripMenuItem.Click += new System.EventHandler(this.logoutToolStripMenuItem_Click);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
			this.exitToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
			this.exitToolStripMenuItem.Text = "E&xit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// overlayToolStripMenuItem
			// 
			this.overlayToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.inGameOverlayToolStripMenuItem,
            this.toolStripSeparator1,
            this.getOverlaysToolStripMenuItem});
			this.overlayToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
			this.overlayToolStripMenuItem.Name = "overlayToolStripMenuItem";
			this.overlayToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
			this.overlayToolStripMenuItem.Text = "&Overlay";
			// 
			// inGameOverlayToolStripMenuItem
			// 
			this.inGameOverlayToolStripMenuItem.CheckOnClick = true;
			this.inGameOverlayToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
			this.inGameOverlayToolStripMenuItem.Name = "inGameOverlayToolStripMenuItem";
			this.inGameOverlayToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
			this.inGameOverlayToolStripMenuItem.Text = "In-Game Overlay";
			this.inGameOverlayToolStripMenuItem.ToolTipText = "Enable all DirectX functionality.";
			this.inGameOverlayToolStripMenuItem.Click += new System.EventHandler(this.inGameOverlayToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(168, 6);
			// 
			// getOverlaysToolStripMenuItem
			// 
			this.getOverlaysToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
			this.getOverlaysToolStripMenuItem.Name = "getOverlaysToolStripMenuItem";
			this.getOverlaysToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
			this.getOverlaysToolStripMenuItem.Text = "Get More Overlays";
			this.getOverlaysToolStripMenuItem.Click += new System.EventHandler(this.getOverlaysToolStripMenuItem_Click);
			// 
			// toolsToolStripMenuItem
			// 
			this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem});
			this.toolsToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
			this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			this.toolsToolStripMenuItem.Size = new System.Drawing.Size(47, 20);
			this.toolsToolStripMenuItem.Text = "&Tools";
			// 
			// optionsToolStripMenuItem
			// 
			this.optionsToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
			this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
			this.optionsToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
			this.optionsToolStripMenuItem.Text = "&Options";
			this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
			// 
			// modsToolStripMenuItem
			// 
			this.modsToolStripMenuItem.ForeColor = System.Drawing.Color.DarkGray;
			this.modsToolStripMenuItem.Name = "modsToolStripMenuItem";
			this.modsToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
			this.modsToolStripMenuItem.Text = "&Mods";
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateToolStripMenuItem,
            this.wikiToolStripMenuItem,
            this.forumsToolStripMenuItem,
            this.toolStripSeparator5,
            this.aboutToolStripMenuItem});
			this.helpToolStripMenuItem.ForeColor = System.Drawing.Color.DarkGray;
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
			this.helpToolStripMenuItem.Text = "&Help";
			// 
			// updateToolStripMenuItem
			// 
			this.updateToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
			this.updateToolStripMenuItem.Name = "updateToolStripMenuItem";
			this.updateToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
			this.updateToolStripMenuItem.Text = "Update";
			this.updateToolStripMenuItem.Click += new System.EventHandler(this.updateToolStripMenuItem_Click);
			// 
			// wikiToolStripMenuItem
			// 
			this.wikiToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
			this.wikiToolStripMenuItem.Name = "wikiToolStripMenuItem";
			this.wikiToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
			this.wikiToolStripMenuItem.Text = "Documentation";
			this.wikiToolStripMenuItem.Click += new System.EventHandler(this.wikiToolStripMenuItem_Click);
			// 
			// forumsToolStripMenuItem
			// 
			this.forumsToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
			this.forumsToolStripMenuItem.Name = "forumsToolStripMenuItem";
			this.forumsToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
			this.forumsToolStripMenuItem.Text = "Forums";
			this.forumsToolStripMenuItem.Click += new System.EventHandler(this.forumsToolStripMenuItem_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(200, 6);
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
			this.aboutToolStripMenuItem.Text = "&About FenviDex";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
			// 
			// hostPanel
			// 
			this.hostPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.hostPanel.Location = new System.Drawing.Point(0, 27);
			this.hostPanel.Name = "hostPanel";
			this.hostPanel.Size = new System.Drawing.Size(700, 341);
			this.hostPanel.TabIndex = 78;
			// 
			// GUIMain
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.LightGray;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ClientSize = new System.Drawing.Size(700, 384);
			this.Controls.Add(this.updatingLabel);
			this.Controls.Add(this.versionLabel);
			this.Controls.Add(this.mainMenuStrip);
			this.Controls.Add(this.hostPanel);
			this.DoubleBuffered = true;
			this.DropShadow = true;
			this.EnableExitButton = true;
			this.EnableMaximizeButton = true;
			this.EnableMinimizeButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.mainMenuStrip;
			this.MinimumSize = new System.Drawing.Size(700, 300);
			this.Name = "GUIMain";
			this.ShowOnMouseOver = true;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FenviDex";
			this.Activated += new System.EventHandler(this.GUIMain_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GUIMain_FormClosing);
			this.Load += new System.EventHandler(this.GUIMain_Load);
			this.LocationChanged += new System.EventHandler(this.GUIMain_LocationChanged);
			this.SizeChanged += new System.EventHandler(this.GUIMain_SizeChanged);
			this.Controls.SetChildIndex(this.hostPanel, 0);
			this.Controls.SetChildIndex(this.mainMenuStrip, 0);
			this.Controls.SetChildIndex(this.versionLabel, 0);
			this.Controls.SetChildIndex(this.updatingLabel, 0);
			this.mainMenuStrip.ResumeLayout(false);
			this.mainMenuStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}



		#endregion
	}
}

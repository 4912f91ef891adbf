namespace FenviDex
{
    partial class GUIMainMenu
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.openCloseButton = new System.Windows.Forms.Button();
            this.modsPanel = new System.Windows.Forms.Panel();
            this.activeModsLabel = new System.Windows.Forms.Label();
            this.modManagerButton = new System.Windows.Forms.Button();
            this.modDisplayLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.mainButtonsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.modRadioButton = new System.Windows.Forms.RadioButton();
            this.newsRadioButton = new System.Windows.Forms.RadioButton();
            this.modsPanel.SuspendLayout();
            this.mainButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // openCloseButton
            // 
            this.openCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.openCloseButton.BackColor = System.Drawing.Color.Transparent;
            this.openCloseButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.openCloseButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.openCloseButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.openCloseButton.FlatAppearance.BorderSize = 0;
            this.openCloseButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.openCloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.openCloseButton.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.openCloseButton.ForeColor = System.Drawing.Color.Silver;
            this.openCloseButton.Image = global::FenviDex.Properties.Resources.leftArrowGray;
            this.openCloseButton.Location = new System.Drawing.Point(627, 1);
            this.openCloseButton.Name = "openCloseButton";
            this.openCloseButton.Size = new System.Drawing.Size(33, 344);
            this.openCloseButton.TabIndex = 1;
            this.openCloseButton.UseVisualStyleBackColor = true;
            this.openCloseButton.Click += new System.EventHandler(this.openCloseButton_Click);
            // 
            // modsPanel
            // 
            this.modsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.modsPanel.BackColor = System.Drawing.Color.Transparent;
            this.modsPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.modsPanel.Controls.Add(this.activeModsLabel);
            this.modsPanel.Controls.Add(this.modManagerButton);
            this.modsPanel.Controls.Add(this.modDisplayLayoutPanel);
            this.modsPanel.Location = new System.Drawing.Point(160, 12);
            this.modsPanel.Name = "modsPanel";
            this.modsPanel.Size = new System.Drawing.Size(466, 323);
            this.modsPanel.TabIndex = 3;
            // 
            // activeModsLabel
            // 
            this.activeModsLabel.AutoSize = true;
            this.activeModsLabel.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.activeModsLabel.ForeColor = System.Drawing.Color.Gainsboro;
            this.activeModsLabel.Location = new System.Drawing.Point(3, 14);
            this.activeModsLabel.Name = "activeModsLabel";
            this.activeModsLabel.Size = new System.Drawing.Size(128, 30);
            this.activeModsLabel.TabIndex = 1;
            this.activeModsLabel.Text = "Active Mods";
            // 
            // modManagerButton
            // 
            this.modManagerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.modManagerButton.BackColor = System.Drawing.Color.ForestGreen;
            this.modManagerButton.BackgroundImage = global::FenviDex.Properties.Resources.StandardBackground;
            this.modManagerButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.modManagerButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.modManagerButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.modManagerButton.FlatAppearance.BorderSize = 0;
            this.modManagerButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
            this.modManagerButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PowderBlue;
            this.modManagerButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modManagerButton.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.modManagerButton.Location = new System.Drawing.Point(336, 3);
            this.modManagerButton.Name = "modManagerButton";
            this.modManagerButton.Size = new System.Drawing.Size(127, 41);
            this.modManagerButton.TabIndex = 0;
            this.modManagerButton.Text = "Add Mod";
            this.modManagerButton.UseVisualStyleBackColor = false;
            this.modManagerButton.Click += new System.EventHandler(this.modManagerButton_Click);
            // 
            // modDisplayLayoutPanel
            // 
            this.modDisplayLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.modDisplayLayoutPanel.AutoScroll = true;
            this.modDisplayLayoutPanel.BackColor = System.Drawing.Color.DarkSlateGray;
            this.modDisplayLayoutPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.modDisplayLayoutPanel.Location = new System.Drawing.Point(3, 50);
            this.modDisplayLayoutPanel.Name = "modDisplayLayoutPanel";
            this.modDisplayLayoutPanel.Size = new System.Drawing.Size(460, 273);
            this.modDisplayLayoutPanel.TabIndex = 0;
            // 
            // mainButtonsPanel
            // 
            this.mainButtonsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.mainButtonsPanel.BackColor = System.Drawing.Color.Transparent;
            this.mainButtonsPanel.Controls.Add(this.modRadioButton);
            this.mainButtonsPanel.Controls.Add(this.newsRadioButton);
            this.mainButtonsPanel.Location = new System.Drawing.Point(5, 12);
            this.mainButtonsPanel.Name = "mainButtonsPanel";
            this.mainButtonsPanel.Size = new System.Drawing.Size(149, 323);
            this.mainButtonsPanel.TabIndex = 2;
            // 
            // modRadioButton
            // 
            this.modRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.modRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.modRadioButton.BackgroundImage = global::FenviDex.Properties.Resources.StandardBackground;
            this.modRadioButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.modRadioButton.Checked = true;
            this.modRadioButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.modRadioButton.FlatAppearance.CheckedBackColor = System.Drawing.Color.Snow;
            this.modRadioButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
            this.modRadioButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PowderBlue;
            this.modRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modRadioButton.Font = new System.Drawing.Font("Segoe UI", 14.25F);
            this.modRadioButton.Location = new System.Drawing.Point(3, 3);
            this.modRadioButton.Name = "modRadioButton";
            this.modRadioButton.Size = new System.Drawing.Size(142, 39);
            this.modRadioButton.TabIndex = 5;
            this.modRadioButton.TabStop = true;
            this.modRadioButton.Text = "Mods";
            this.modRadioButton.UseVisualStyleBackColor = false;
            this.modRadioButton.CheckedChanged += new System.EventHandler(this.modRadioButton_CheckedChanged);
            // 
            // newsRadioButton
            // 
            this.newsRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.newsRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.newsRadioButton.BackgroundImage = global::FenviDex.Properties.Resources.StandardBackground;
            this.newsRadioButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.newsRadioButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.newsRadioButton.FlatAppearance.CheckedBackColor = System.Drawing.Color.Snow;
            this.newsRadioButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
            this.newsRadioButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PowderBlue;
            this.newsRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.newsRadioButton.Font = new System.Drawing.Font("Segoe UI", 14.25F);
            this.newsRadioButton.Location = new System.Drawing.Point(3, 48);
            this.newsRadioButton.Name = "newsRadioButton";
            this.newsRadioButton.Size = new System.Drawing.Size(142, 39);
            this.newsRadioButton.TabIndex = 6;
            this.newsRadioButton.Text = "News";
            this.newsRadioButton.UseVisualStyleBackColor = false;
            this.newsRadioButton.Visible = false;
            this.newsRadioButton.CheckedChanged += new System.EventHandler(this.newsRadioButton_CheckedChanged);
            // 
            // GUIMainMenu
            // 
            this.AllowResize = false;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.DarkSlateGray;
            this.BackgroundImage = global::FenviDex.Properties.Resources.StandardBackground;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BorderColor = System.Drawing.Color.DimGray;
            this.BorderType = FenviDex.GUIForm.GUIBorderStyle.StandardBorder;
            this.ClientSize = new System.Drawing.Size(660, 347);
            this.ControlBox = false;
            this.Controls.Add(this.mainButtonsPanel);
            this.Controls.Add(this.openCloseButton);
            this.Controls.Add(this.modsPanel);
            this.DoubleBuffered = true;
            this.GradientColorOne = System.Drawing.Color.DimGray;
            this.GradientColorTwo = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GUIMainMenu";
            this.Opacity = 0.95D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "GUIMainMenu";
            this.Click += new System.EventHandler(this.GUIMainMenu_Click);
            this.Controls.SetChildIndex(this.modsPanel, 0);
            this.Controls.SetChildIndex(this.openCloseButton, 0);
            this.Controls.SetChildIndex(this.mainButtonsPanel, 0);
            this.modsPanel.ResumeLayout(false);
            this.modsPanel.PerformLayout();
            this.mainButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button modManagerButton;
        private System.Windows.Forms.Button openCloseButton;
        private System.Windows.Forms.FlowLayoutPanel modDisplayLayoutPanel;
        private System.Windows.Forms.Panel modsPanel;
        private System.Windows.Forms.Label activeModsLabel;
        private System.Windows.Forms.RadioButton newsRadioButton;
        private System.Windows.Forms.RadioButton modRadioButton;
        private System.Windows.Forms.FlowLayoutPanel mainButtonsPanel;
    }
}

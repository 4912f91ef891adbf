using MetroFramework.Controls;

namespace FenviDex
{
    partial class GUIDistribution
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label distributionLabel;
        private MetroTabControl tabControl;
        private MetroButton CancelButton;
        private MetroTabPage serverTabPage;
        private MetroButton updateCheckButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private MetroButton cancelUpdateButton;
        private MetroTabPage pendingTabPage;
        private MetroButton deletePendingButton;
        private System.Windows.Forms.ListBox pendingListBox;
        private MetroButton installFilesButton;
        public System.Windows.Forms.CheckBox updateConsoleCheckBox;
        private MetroButton repairInstallButton;
        private System.Windows.Forms.ToolTip toolTip1;
        private MetroButton msiUpdateButton;
        private System.Windows.Forms.Label updateTypeLabel;
        public System.Windows.Forms.CheckBox newVersionCheckBox;
        private System.Windows.Forms.Panel totalProgressPanel;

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
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.newVersionCheckBox = new System.Windows.Forms.CheckBox();
            this.repairInstallButton = new MetroFramework.Controls.MetroButton();
            this.msiUpdateButton = new MetroFramework.Controls.MetroButton();
            this.cancelUpdateButton = new MetroFramework.Controls.MetroButton();
            this.updateCheckButton = new MetroFramework.Controls.MetroButton();
            this.updateConsoleCheckBox = new System.Windows.Forms.CheckBox();
            this.installFilesButton = new MetroFramework.Controls.MetroButton();
            this.deletePendingButton = new MetroFramework.Controls.MetroButton();
            this.updateTypeLabel = new System.Windows.Forms.Label();
            this.CancelButton = new MetroFramework.Controls.MetroButton();
            this.tabControl = new MetroFramework.Controls.MetroTabControl();
            this.serverTabPage = new MetroFramework.Controls.MetroTabPage();
            this.totalProgressPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pendingTabPage = new MetroFramework.Controls.MetroTabPage();
            this.pendingListBox = new System.Windows.Forms.ListBox();
            this.distributionLabel = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.serverTabPage.SuspendLayout();
            this.pendingTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // newVersionCheckBox
            // 
            this.newVersionCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.newVersionCheckBox.AutoSize = true;
            this.newVersionCheckBox.BackColor = System.Drawing.Color.DimGray;
            this.newVersionCheckBox.Checked = true;
            this.newVersionCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.newVersionCheckBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.newVersionCheckBox.ForeColor = System.Drawing.Color.Black;
            this.newVersionCheckBox.Location = new System.Drawing.Point(545, 264);
            this.newVersionCheckBox.Name = "newVersionCheckBox";
            this.newVersionCheckBox.Size = new System.Drawing.Size(119, 19);
            this.newVersionCheckBox.TabIndex = 57;
            this.newVersionCheckBox.Text = "New Version Only";
            this.toolTip1.SetToolTip(this.newVersionCheckBox, "Only find a package update that is newer than the current client.");
            this.newVersionCheckBox.UseVisualStyleBackColor = false;
            // 
            // repairInstallButton
            // 
            this.repairInstallButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.repairInstallButton.BackColor = System.Drawing.Color.LightGray;
            this.repairInstallButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.repairInstallButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.repairInstallButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.repairInstallButton.Location = new System.Drawing.Point(560, 104);
            this.repairInstallButton.Name = "repairInstallButton";
            this.repairInstallButton.Size = new System.Drawing.Size(100, 22);
            this.repairInstallButton.TabIndex = 55;
            this.repairInstallButton.Text = "Repair Install";
            this.repairInstallButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.toolTip1.SetToolTip(this.repairInstallButton, "Download all of the latest files from the server.");
            this.repairInstallButton.UseSelectable = true;
            this.repairInstallButton.Click += new System.EventHandler(this.repairInstallButton_Click);
            // 
            // msiUpdateButton
            // 
            this.msiUpdateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.msiUpdateButton.BackColor = System.Drawing.Color.LightGray;
            this.msiUpdateButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.msiUpdateButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.msiUpdateButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.msiUpdateButton.Location = new System.Drawing.Point(560, 236);
            this.msiUpdateButton.Name = "msiUpdateButton";
            this.msiUpdateButton.Size = new System.Drawing.Size(100, 22);
            this.msiUpdateButton.TabIndex = 56;
            this.msiUpdateButton.Text = "Legacy Update";
            this.msiUpdateButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.toolTip1.SetToolTip(this.msiUpdateButton, "Legacy update check for a complete msi installer.");
            this.msiUpdateButton.UseSelectable = true;
            this.msiUpdateButton.Click += new System.EventHandler(this.msiUpdateButton_Click);
            // 
            // cancelUpdateButton
            // 
            this.cancelUpdateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelUpdateButton.BackColor = System.Drawing.Color.LightGray;
            this.cancelUpdateButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.cancelUpdateButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cancelUpdateButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.cancelUpdateButton.Location = new System.Drawing.Point(560, 31);
            this.cancelUpdateButton.Name = "cancelUpdateButton";
            this.cancelUpdateButton.Size = new System.Drawing.Size(100, 22);
            this.cancelUpdateButton.TabIndex = 54;
            this.cancelUpdateButton.Text = "Cancel Update";
            this.cancelUpdateButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.toolTip1.SetToolTip(this.cancelUpdateButton, "Cancel all active downloads.");
            this.cancelUpdateButton.UseSelectable = true;
            this.cancelUpdateButton.Click += new System.EventHandler(this.cancelUpdateButton_Click);
            // 
            // updateCheckButton
            // 
            this.updateCheckButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.updateCheckButton.BackColor = System.Drawing.Color.LightGray;
            this.updateCheckButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.updateCheckButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.updateCheckButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.updateCheckButton.Location = new System.Drawing.Point(560, 3);
            this.updateCheckButton.Name = "updateCheckButton";
            this.updateCheckButton.Size = new System.Drawing.Size(100, 22);
            this.updateCheckButton.TabIndex = 50;
            this.updateCheckButton.Text = "Check for Update";
            this.updateCheckButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.toolTip1.SetToolTip(this.updateCheckButton, "Check for updated files on the Recursion Server.");
            this.updateCheckButton.UseSelectable = true;
            this.updateCheckButton.Click += new System.EventHandler(this.updateCheckButton_Click);
            // 
            // updateConsoleCheckBox
            // 
            this.updateConsoleCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.updateConsoleCheckBox.AutoSize = true;
            this.updateConsoleCheckBox.BackColor = System.Drawing.Color.DimGray;
            this.updateConsoleCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.updateConsoleCheckBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.updateConsoleCheckBox.ForeColor = System.Drawing.Color.Black;
            this.updateConsoleCheckBox.Location = new System.Drawing.Point(559, 31);
            this.updateConsoleCheckBox.Name = "updateConsoleCheckBox";
            this.updateConsoleCheckBox.Size = new System.Drawing.Size(108, 19);
            this.updateConsoleCheckBox.TabIndex = 21;
            this.updateConsoleCheckBox.Text = "Update Window";
            this.toolTip1.SetToolTip(this.updateConsoleCheckBox, "Displays the UI for the external installer.");
            this.updateConsoleCheckBox.UseVisualStyleBackColor = false;
            // 
            // installFilesButton
            // 
            this.installFilesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.installFilesButton.BackColor = System.Drawing.Color.LightGray;
            this.installFilesButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.installFilesButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.installFilesButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.installFilesButton.Location = new System.Drawing.Point(560, 3);
            this.installFilesButton.Name = "installFilesButton";
            this.installFilesButton.Size = new System.Drawing.Size(100, 22);
            this.installFilesButton.TabIndex = 20;
            this.installFilesButton.Text = "Install Files";
            this.installFilesButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.toolTip1.SetToolTip(this.installFilesButton, "Installs all pending files. May require a restart.");
            this.installFilesButton.UseSelectable = true;
            this.installFilesButton.Click += new System.EventHandler(this.installFilesButton_Click);
            // 
            // deletePendingButton
            // 
            this.deletePendingButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.deletePendingButton.BackColor = System.Drawing.Color.LightGray;
            this.deletePendingButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.deletePendingButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.deletePendingButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.deletePendingButton.Location = new System.Drawing.Point(560, 96);
            this.deletePendingButton.Name = "deletePendingButton";
            this.deletePendingButton.Size = new System.Drawing.Size(100, 22);
            this.deletePendingButton.TabIndex = 22;
            this.deletePendingButton.Text = "Delete Selected";
            this.deletePendingButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.toolTip1.SetToolTip(this.deletePendingButton, "Delete only selected files. This only removes temporary files.");
            this.deletePendingButton.UseSelectable = true;
            this.deletePendingButton.Visible = false;
            this.deletePendingButton.Click += new System.EventHandler(this.deletePendingButton_Click);
            // 
            // updateTypeLabel
            // 
            this.updateTypeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.updateTypeLabel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.updateTypeLabel.ForeColor = System.Drawing.Color.DarkSeaGreen;
            this.updateTypeLabel.Location = new System.Drawing.Point(340, 5);
            this.updateTypeLabel.Name = "updateTypeLabel";
            this.updateTypeLabel.Size = new System.Drawing.Size(324, 25);
            this.updateTypeLabel.TabIndex = 10;
            this.updateTypeLabel.Text = "Update Type";
            this.updateTypeLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.BackColor = System.Drawing.Color.LightGray;
            this.CancelButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.CancelButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.CancelButton.FontSize = MetroFramework.MetroButtonSize.Medium;
            this.CancelButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.CancelButton.Location = new System.Drawing.Point(579, 497);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(85, 22);
            this.CancelButton.TabIndex = 9;
            this.CancelButton.Text = "Close";
            this.CancelButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.CancelButton.UseSelectable = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.serverTabPage);
            this.tabControl.Controls.Add(this.pendingTabPage);
            this.tabControl.FontSize = MetroFramework.MetroTabControlSize.Tall;
            this.tabControl.FontWeight = MetroFramework.MetroTabControlWeight.Regular;
            this.tabControl.Location = new System.Drawing.Point(0, 33);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(675, 458);
            this.tabControl.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
            this.tabControl.Style = MetroFramework.MetroColorStyle.White;
            this.tabControl.TabIndex = 1;
            this.tabControl.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.tabControl.UseSelectable = true;
            // 
            // serverTabPage
            // 
            this.serverTabPage.BackColor = System.Drawing.Color.DimGray;
            this.serverTabPage.Controls.Add(this.totalProgressPanel);
            this.serverTabPage.Controls.Add(this.newVersionCheckBox);
            this.serverTabPage.Controls.Add(this.repairInstallButton);
            this.serverTabPage.Controls.Add(this.msiUpdateButton);
            this.serverTabPage.Controls.Add(this.cancelUpdateButton);
            this.serverTabPage.Controls.Add(this.tableLayoutPanel1);
            this.serverTabPage.Controls.Add(this.updateCheckButton);
            this.serverTabPage.HorizontalScrollbarBarColor = true;
            this.serverTabPage.HorizontalScrollbarHighlightOnWheel = false;
            this.serverTabPage.HorizontalScrollbarSize = 10;
            this.serverTabPage.Location = new System.Drawing.Point(4, 44);
            this.serverTabPage.Name = "serverTabPage";
            this.serverTabPage.Size = new System.Drawing.Size(667, 410);
            this.serverTabPage.TabIndex = 3;
            this.serverTabPage.Text = "In-Progress";
            this.serverTabPage.UseCustomBackColor = true;
            this.serverTabPage.VerticalScrollbarBarColor = true;
            this.serverTabPage.VerticalScrollbarHighlightOnWheel = false;
            this.serverTabPage.VerticalScrollbarSize = 10;
            // 
            // totalProgressPanel
            // 
            this.totalProgressPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.totalProgressPanel.Location = new System.Drawing.Point(8, 305);
            this.totalProgressPanel.Name = "totalProgressPanel";
            this.totalProgressPanel.Size = new System.Drawing.Size(533, 87);
            this.totalProgressPanel.TabIndex = 58;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Location = new System.Drawing.Point(8, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(533, 280);
            this.tableLayoutPanel1.TabIndex = 52;
            // 
            // pendingTabPage
            // 
            this.pendingTabPage.BackColor = System.Drawing.Color.DimGray;
            this.pendingTabPage.Controls.Add(this.updateConsoleCheckBox);
            this.pendingTabPage.Controls.Add(this.installFilesButton);
            this.pendingTabPage.Controls.Add(this.deletePendingButton);
            this.pendingTabPage.Controls.Add(this.pendingListBox);
            this.pendingTabPage.HorizontalScrollbarBarColor = true;
            this.pendingTabPage.HorizontalScrollbarHighlightOnWheel = false;
            this.pendingTabPage.HorizontalScrollbarSize = 10;
            this.pendingTabPage.Location = new System.Drawing.Point(4, 44);
            this.pendingTabPage.Name = "pendingTabPage";
            this.pendingTabPage.Size = new System.Drawing.Size(667, 410);
            this.pendingTabPage.TabIndex = 4;
            this.pendingTabPage.Text = "Pending Install";
            this.pendingTabPage.UseCustomBackColor = true;
            this.pendingTabPage.VerticalScrollbarBarColor = true;
            this.pendingTabPage.VerticalScrollbarHighlightOnWheel = false;
            this.pendingTabPage.VerticalScrollbarSize = 10;
            // 
            // pendingListBox
            // 
            this.pendingListBox.BackColor = System.Drawing.Color.DimGray;
            this.pendingListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pendingListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.pendingListBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pendingListBox.FormattingEnabled = true;
            this.pendingListBox.ItemHeight = 20;
            this.pendingListBox.Location = new System.Drawing.Point(8, 3);
            this.pendingListBox.Name = "pendingListBox";
            this.pendingListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.pendingListBox.Size = new System.Drawing.Size(535, 360);
            this.pendingListBox.TabIndex = 2;
            this.pendingListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox_DrawItem);
            // 
            // distributionLabel
            // 
            this.distributionLabel.AutoSize = true;
            this.distributionLabel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.distributionLabel.Location = new System.Drawing.Point(12, 5);
            this.distributionLabel.Name = "distributionLabel";
            this.distributionLabel.Size = new System.Drawing.Size(160, 25);
            this.distributionLabel.TabIndex = 0;
            this.distributionLabel.Text = "Recursion Update";
            // 
            // GUIDistribution
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(676, 531);
            this.Controls.Add(this.distributionLabel);
            this.Controls.Add(this.updateTypeLabel);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.tabControl);
            this.DropShadow = true;
            this.MinimumSize = new System.Drawing.Size(500, 500);
            this.Name = "GUIDistribution";
            this.Text = "Recursion Updater";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GUIDistribution_FormClosing);
            this.Controls.SetChildIndex(this.tabControl, 0);
            this.Controls.SetChildIndex(this.CancelButton, 0);
            this.Controls.SetChildIndex(this.updateTypeLabel, 0);
            this.Controls.SetChildIndex(this.distributionLabel, 0);
            this.tabControl.ResumeLayout(false);
            this.serverTabPage.ResumeLayout(false);
            this.serverTabPage.PerformLayout();
            this.pendingTabPage.ResumeLayout(false);
            this.pendingTabPage.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary> 
        /// For thread-safe updates of forms.
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="progress"></param>
        private delegate void AddProgressCallback(System.Windows.Forms.TableLayoutPanel panel, GUIProgress progress);

        /// <summary>
        /// Clears a panel.
        /// </summary>
        /// <param name="panel"></param>
        private delegate void ClearProgressCallback(System.Windows.Forms.TableLayoutPanel panel);

        /// <summary>
        /// Sets a progress to visible.
        /// </summary>
        /// <param name="progress"></param>
        private delegate void ShowProgressCallback(GUIProgress progress);
    }
}

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenviDex
{
	partial class GUIChangelog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		private Label titleLabel;
		private RichTextBox notesRichTextBox;
		private Button closeButton;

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
			this.notesRichTextBox = new System.Windows.Forms.RichTextBox();
			this.closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.AutoSize = true;
			this.titleLabel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.titleLabel.Location = new System.Drawing.Point(12, 5);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(111, 25);
			this.titleLabel.TabIndex = 0;
			this.titleLabel.Text = "Patch Notes";
			// 
			// notesRichTextBox
			// 
			this.notesRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.notesRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.notesRichTextBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.notesRichTextBox.Location = new System.Drawing.Point(12, 40);
			this.notesRichTextBox.Name = "notesRichTextBox";
			this.notesRichTextBox.ReadOnly = true;
			this.notesRichTextBox.Size = new System.Drawing.Size(376, 210);
			this.notesRichTextBox.TabIndex = 1;
			this.notesRichTextBox.Text = "FenviDex 0.11.0.9\n\nFenviDex has been updated to version 0.11.0.9.";
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.closeButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.closeButton.Location = new System.Drawing.Point(303, 262);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(85, 25);
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = "Close";
			this.closeButton.UseVisualStyleBackColor = false;
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// GUIChangelog
			// 
			this.AcceptButton = this.closeButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(400, 300);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.notesRichTextBox);
			this.Controls.Add(this.closeButton);
			this.DropShadow = true;
			this.MinimumSize = new System.Drawing.Size(300, 200);
			this.Name = "GUIChangelog";
			this.ShowInTaskbar = false;
			this.Text = "Patch Notes";
			this.Controls.SetChildIndex(this.closeButton, 0);
			this.Controls.SetChildIndex(this.notesRichTextBox, 0);
			this.Controls.SetChildIndex(this.titleLabel, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}

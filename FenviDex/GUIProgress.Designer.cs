using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenviDex
{
	partial class GUIProgress
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		private Label nameLabel;
		private Label positionLabel;
		private ProgressBar progressBar;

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
			this.nameLabel = new System.Windows.Forms.Label();
			this.positionLabel = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// nameLabel
			// 
			this.nameLabel.AutoEllipsis = true;
			this.nameLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.nameLabel.Location = new System.Drawing.Point(3, 3);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(164, 17);
			this.nameLabel.TabIndex = 0;
			this.nameLabel.Text = "Name";
			// 
			// positionLabel
			// 
			this.positionLabel.AutoEllipsis = true;
			this.positionLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.positionLabel.Location = new System.Drawing.Point(3, 20);
			this.positionLabel.Name = "positionLabel";
			this.positionLabel.Size = new System.Drawing.Size(164, 15);
			this.positionLabel.TabIndex = 1;
			this.positionLabel.Text = "0";
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(3, 38);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(164, 14);
			this.progressBar.TabIndex = 2;
			// 
			// GUIProgress
			// 
			this.AllowMove = false;
			this.AllowResize = false;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(170, 56);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.positionLabel);
			this.Controls.Add(this.progressBar);
			this.Name = "GUIProgress";
			this.ShowInTaskbar = false;
			this.Text = "GUIProgress";
			this.Controls.SetChildIndex(this.progressBar, 0);
			this.Controls.SetChildIndex(this.positionLabel, 0);
			this.Controls.SetChildIndex(this.nameLabel, 0);
			this.ResumeLayout(false);
		}

		#endregion
	}
}

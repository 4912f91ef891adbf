using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenviDex
{
	partial class GUILogin
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		private Label titleLabel;
		private Label userNameLabel;
		private TextBox userNameTextBox;
		private Label passwordLabel;
		private TextBox passwordTextBox;
		private CheckBox rememberMeCheckBox;
		private Label statusLabel;
		private Button loginButton;
		private Button cancelButton;

		private delegate void ShowUpdateNoticeCallback(string text);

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
			this.userNameLabel = new System.Windows.Forms.Label();
			this.userNameTextBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.rememberMeCheckBox = new System.Windows.Forms.CheckBox();
			this.statusLabel = new System.Windows.Forms.Label();
			this.loginButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.AutoSize = true;
			this.titleLabel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.titleLabel.Location = new System.Drawing.Point(12, 5);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(134, 25);
			this.titleLabel.TabIndex = 0;
			this.titleLabel.Text = "FenviDex Login";
			// 
			// userNameLabel
			// 
			this.userNameLabel.AutoSize = true;
			this.userNameLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.userNameLabel.Location = new System.Drawing.Point(14, 45);
			this.userNameLabel.Name = "userNameLabel";
			this.userNameLabel.Size = new System.Drawing.Size(66, 15);
			this.userNameLabel.TabIndex = 1;
			this.userNameLabel.Text = "User name";
			// 
			// userNameTextBox
			// 
			this.userNameTextBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.userNameTextBox.Location = new System.Drawing.Point(17, 63);
			this.userNameTextBox.Name = "userNameTextBox";
			this.userNameTextBox.Size = new System.Drawing.Size(266, 23);
			this.userNameTextBox.TabIndex = 2;
			// 
			// passwordLabel
			// 
			this.passwordLabel.AutoSize = true;
			this.passwordLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.passwordLabel.Location = new System.Drawing.Point(14, 95);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Size = new System.Drawing.Size(57, 15);
			this.passwordLabel.TabIndex = 3;
			this.passwordLabel.Text = "Password";
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.passwordTextBox.Location = new System.Drawing.Point(17, 113);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.Size = new System.Drawing.Size(266, 23);
			this.passwordTextBox.TabIndex = 4;
			this.passwordTextBox.UseSystemPasswordChar = true;
			// 
			// rememberMeCheckBox
			// 
			this.rememberMeCheckBox.AutoSize = true;
			this.rememberMeCheckBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rememberMeCheckBox.Location = new System.Drawing.Point(17, 145);
			this.rememberMeCheckBox.Name = "rememberMeCheckBox";
			this.rememberMeCheckBox.Size = new System.Drawing.Size(104, 19);
			this.rememberMeCheckBox.TabIndex = 5;
			this.rememberMeCheckBox.Text = "Remember me";
			this.rememberMeCheckBox.UseVisualStyleBackColor = false;
			// 
			// statusLabel
			// 
			this.statusLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.statusLabel.Location = new System.Drawing.Point(14, 172);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(272, 34);
			this.statusLabel.TabIndex = 6;
			// 
			// loginButton
			// 
			this.loginButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.loginButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.loginButton.Location = new System.Drawing.Point(107, 213);
			this.loginButton.Name = "loginButton";
			this.loginButton.Size = new System.Drawing.Size(85, 25);
			this.loginButton.TabIndex = 7;
			this.loginButton.Text = "Login";
			this.loginButton.UseVisualStyleBackColor = false;
			this.loginButton.Click += new System.EventHandler(this.loginButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancelButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cancelButton.Location = new System.Drawing.Point(198, 213);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(85, 25);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = false;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// GUILogin
			// 
			this.AcceptButton = this.loginButton;
			this.AllowResize = false;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(300, 250);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.userNameLabel);
			this.Controls.Add(this.userNameTextBox);
			this.Controls.Add(this.passwordLabel);
			this.Controls.Add(this.passwordTextBox);
			this.Controls.Add(this.rememberMeCheckBox);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.loginButton);
			this.Controls.Add(this.cancelButton);
			this.DropShadow = true;
			this.Name = "GUILogin";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FenviDex Login";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.GUILogin_FormClosed);
			this.Controls.SetChildIndex(this.cancelButton, 0);
			this.Controls.SetChildIndex(this.loginButton, 0);
			this.Controls.SetChildIndex(this.statusLabel, 0);
			this.Controls.SetChildIndex(this.rememberMeCheckBox, 0);
			this.Controls.SetChildIndex(this.passwordTextBox, 0);
			this.Controls.SetChildIndex(this.passwordLabel, 0);
			this.Controls.SetChildIndex(this.userNameTextBox, 0);
			this.Controls.SetChildIndex(this.userNameLabel, 0);
			this.Controls.SetChildIndex(this.titleLabel, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}

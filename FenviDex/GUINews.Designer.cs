namespace FenviDex
{
    partial class GUINews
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GUINews));
            this.newsRichTextBox = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // newsRichTextBox
            // 
            this.newsRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.newsRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.newsRichTextBox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.newsRichTextBox.Location = new System.Drawing.Point(0, 0);
            this.newsRichTextBox.Name = "newsRichTextBox";
            this.newsRichTextBox.ReadOnly = true;
            this.newsRichTextBox.Size = new System.Drawing.Size(363, 318);
            this.newsRichTextBox.TabIndex = 0;
            this.newsRichTextBox.Text = resources.GetString("newsRichTextBox.Text");
            this.newsRichTextBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.newsRichTextBox_LinkClicked);
            // 
            // GUINews
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(363, 318);
            this.Controls.Add(this.newsRichTextBox);
            this.Name = "GUINews";
            this.Text = "GUINews";
            this.Controls.SetChildIndex(this.newsRichTextBox, 0);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.RichTextBox newsRichTextBox;
    }
}

using System;
using System.Windows.Forms;

namespace FenviDex
{
    /// <summary>
    /// The details of the mod selected in the mod manager: its screenshot, title, author, date and
    /// description, with the buttons to install or uninstall, enable or disable and configure it.
    /// The mod manager fills the fields, sets the button texts and handles the button clicks; it
    /// hosts this view in its layout, so it makes it non-top-level itself.
    /// </summary>
    public partial class GUIModFullView : GUIForm
    {
        /// <summary>
        /// The mod shown, or null while the view is closed.
        /// </summary>
        public modPropsJson ModData { get; set; }

        public GUIModFullView()
        {
            InitializeComponent();
            Initialize();

            // Mono's PictureBox throws when a picture is asked for while the
            // last one still loads, and the mod manager sets the screenshot again on every refresh
            // of the selected mod. Waiting for each picture avoids that.
            avatarImage.WaitOnLoad = true;
        }

        /// <summary>
        /// A click on the screenshot shows it enlarged. Safe to call again whenever the view is
        /// re-hosted: the handler is attached once.
        /// </summary>
        public void SetupAvatarImageClick()
        {
            avatarImage.Click -= avatarImage_Click;
            avatarImage.Click += avatarImage_Click;
            avatarImage.Cursor = Cursors.Hand;
        }

        private void avatarImage_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing opens while no screenshot is loaded.
                if (avatarImage.Image != null)
                {
                    // A window that shows a zoomed version of the screenshot, as the component
                    // view shows its sample picture.
                    GUIConfirm confirmForm = new GUIConfirm(false, false, false);
                    confirmForm.TopMost = true;
                    confirmForm.infoLabel.Text = (ModData != null) ? ModData.title : "Screenshot";
                    confirmForm.textBox.Text = "";
                    confirmForm.infoLabel2.Text = "";
                    confirmForm.Name = "Image Viewer";
                    confirmForm.Text = "Image Viewer";
                    confirmForm.Width = 500;
                    confirmForm.Height = 500;

                    confirmForm.textBox.Cursor = Cursors.Arrow;
                    confirmForm.confirmButton.Visible = false;
                    confirmForm.cancelButton.Text = "Close";

                    // The viewer's text box hosts the picture, which fills it and scales with the
                    // window.
                    PictureBox pbox = new PictureBox();
                    pbox.BackgroundImage = avatarImage.Image;
                    pbox.BackgroundImageLayout = ImageLayout.Zoom;
                    confirmForm.textBox.Controls.Add(pbox);
                    pbox.Dock = DockStyle.Fill;

                    confirmForm.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }
    }
}

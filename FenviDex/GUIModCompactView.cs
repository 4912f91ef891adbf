using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FenviDex
{
    /// <summary>
    /// One mod shown small: a tile of the main menu's active mod list, or a row of the mod
    /// manager's browser. A selected row grows to show the mod's components. It always lives inside
    /// a panel, so it is never a top-level window, and it neither moves nor resizes by the mouse.
    /// </summary>
    public partial class GUIModCompactView : GUIForm
    {
        /// <summary>
        /// Called with this view when a size animation ends, so the owner can scroll it into sight.
        /// Null when nobody waits for it.
        /// </summary>
        public Action<Control> onAnimated = null;

        private readonly bool m_tileView;

        /// <summary>
        /// RefreshModData shows it.
        /// </summary>
        public modPropsJson ModData { get; set; }

        /// <param name="tileView">True for a tile of the main menu, false for a row of the mod
        /// manager.</param>
        public GUIModCompactView(bool tileView)
        {
            InitializeComponent();

            // A Form must stop being top-level before it can be added to a panel.
            TopLevel = false;

            m_tileView = tileView;
            if (m_tileView)
            {
                SetTileLayout();
            }
            else
            {
                // The mod manager collapses a row through StopAnimatedSizeChange, which snaps it
                // to the target of its last size animation, (0, 0) if it never had one, and then
                // sets the height back. The minimum size keeps the row's width.
                MinimumSize = Size;
            }

            Initialize();
        }

        /// <summary>
        /// The tile is narrow and taller than a collapsed row: the text goes under the picture and
        /// the component list, which only the mod manager fills, is left out.
        /// </summary>
        private void SetTileLayout()
        {
            componentsTabControl.Visible = false;
            Size = new Size(145, 131);
            avatarImage.Size = new Size(48, 48);
            titleLabel.Location = new Point(57, 4);
            titleLabel.Size = new Size(84, 48);
            authorLabel.Location = new Point(4, 56);
            authorLabel.Size = new Size(137, 16);
            gamesLabel.Location = new Point(4, 72);
            gamesLabel.Size = new Size(137, 16);
            statusLabel.Location = new Point(4, 88);
            statusLabel.Size = new Size(137, 16);
            installProgressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            installProgressBar.Location = new Point(4, 108);
            installProgressBar.Size = new Size(137, 12);
        }

        /// <summary>
        /// Shows ModData: title, author, the games it supports, its state and its picture. The
        /// loading bar stays while any of the mod's files is still to be installed.
        /// </summary>
        public void RefreshModData()
        {
            if (ModData == null)
            {
                return;
            }

            titleLabel.Text = ModData.title;
            authorLabel.Text = "By " + ModData.author;
            gamesLabel.Text = String.Join(", ", GlobalVariables.network.distribution.GetGameInformationForMod(ModData).Select(o => o.name));
            statusLabel.Text = BuildStatusText();

            // Assigning the same address again would load the picture again.
            if (avatarImage.ImageLocation != ModData.avatar)
            {
                avatarImage.ImageLocation = ModData.avatar;
            }

            if (GlobalVariables.network.distribution.AreAllModFilesInstalled(ModData.id))
            {
                installProgressBar.Visible = false;
            }
            else
            {
                UpdateInstallStatus();
            }
        }

        /// <summary>
        /// Shows the loading bar: the mod's files are being fetched, or a change to the mod was
        /// just sent. The next RefreshModData hides it once every file of the mod is installed.
        /// </summary>
        public void UpdateInstallStatus()
        {
            installProgressBar.Visible = true;
            installProgressBar.BringToFront();
            if (ModData != null && !GlobalVariables.network.distribution.AreAllModFilesInstalled(ModData.id))
            {
                statusLabel.Text = "Installing files...";
            }
            else
            {
                statusLabel.Text = "Updating...";
            }
        }

        /// <summary>
        /// Leaves no component selected. Binding a new list selects its first item, which would
        /// open that component's panel.
        /// </summary>
        public void DeselectComponent()
        {
            availableComponentsListBox.SelectedIndex = -1;
        }

        public override void OnAnimatedResizeFinish()
        {
            base.OnAnimatedResizeFinish();
            if (onAnimated != null)
            {
                onAnimated(this);
            }
        }

        /// <summary>
        /// For example "Enabled, Beta, New".
        /// </summary>
        private string BuildStatusText()
        {
            List<string> status = new List<string>();
            if (!ModData.ModIsInstalled())
            {
                status.Add("Not installed");
            }
            else
            {
                status.Add(ModData.ModIsEnabled() ? "Enabled" : "Disabled");
            }

            if (ModData.ModIsBeta())
            {
                status.Add("Beta");
            }

            if (GlobalVariables.network.distribution.IsModNewInstall(ModData.id))
            {
                status.Add("New");
            }
            else if (GlobalVariables.network.distribution.HasModRecentlyUpdated(ModData.id))
            {
                status.Add("Updated");
            }

            return String.Join(", ", status);
        }

        /// <summary>
        /// The list is bound to ComponentInformation items, which show their name.
        /// </summary>
        private void availableComponentsListBox_Format(object sender, ListControlConvertEventArgs e)
        {
            try
            {
                ComponentInformation info = e.ListItem as ComponentInformation;
                if (info != null)
                {
                    e.Value = info.name;
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }
    }
}

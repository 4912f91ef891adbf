/*
 * Side menu that stays pinned to another form and slides between a narrow arrow strip and wider
 * open states using the animated resize inherited from GUIForm. Its body shows one page at a time
 * in the rectangle of modsPanel: the list of enabled mods, a news page, or a form passed in by a
 * caller. Clicking a mod or Add Mod creates a GUIModManager and starts a widening resize. Only
 * when that resize finishes does OnAnimatedResizeFinish move the manager's controls into
 * modsPanel, and Back undoes this the same way. m_openingModManager links the click handlers to
 * that finish callback, while m_open, m_largeMode and m_modManager together choose every target
 * width.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace FenviDex
{
    public partial class GUIMainMenu : GUIForm
    {
        /// <summary>
        /// Form this menu is pinned against. Its position and height set this menu's position and
        /// height, and dragging the menu moves this form in turn.
        /// </summary>
        GUIForm m_attachmentForm
        {
            get;
            set;
        }

        /// <summary>
        /// Non-null from BeginModManagerDisplay until CloseModManagerFull. While it is set,
        /// CalcOpenWidth and CancelAnimationAndSetSize use the full width.
        /// </summary>
        private GUIModManager m_modManager = null;
        /// <summary>
        /// Mod view that was clicked. When set, the manager opens on "showInstalledRadioButton" and
        /// then selects this view's mod.
        /// </summary>
        private GUIModCompactView m_selectedActiveMod = null;
        private GUINews m_news = null;
        /// <summary>
        /// Last installed-mod query result. It is handed to the manager unless the open came from
        /// the Add Mod button.
        /// </summary>
        private Dictionary<string, modPropsJson> m_loadedMods = null;

        /// <summary>
        /// Set when the open animation starts and cleared when the close animation starts, so
        /// during a resize it holds the state being moved toward.
        /// </summary>
        private bool m_open = false;
        /// <summary>
        /// True while a manager transition waits for its resize to end. OnAnimatedResizeFinish then
        /// calls DisplayModManager, and the button and mod click handlers ignore input until then.
        /// </summary>
        private bool m_openingModManager = false;
        private bool m_largeMode = false;

        /// <summary>
        /// Divisor for the mod list's right padding: a 17 px scrollbar gives (int)(17 / 4.0) = 4
        /// px.
        /// </summary>
        private const double SCROLLBAR_MULTIPLIER = 4.0;

        /// <summary>
        /// Caller-supplied page shown in place of modsPanel. The next OpenExternalPage replaces it.
        /// </summary>
        private GUIForm m_externalForm = null;
        

        /// <summary>
        /// Width used whenever m_modManager is non-null; it defaults to 1024.
        /// </summary>
        public int FullOpenedWidth
        {
            get
            {
                return m_fullOpenedWidth;
            }
            set
            {
                m_fullOpenedWidth = value;
            }
        }

        /// <summary>
        /// Opacity while hovered, open or animating. SetOpacity drops to 0.2 only when the menu is
        /// closed and idle, overriding the designer's 0.95.
        /// </summary>
        public double DefaultOpacity = .98;
        /// <summary>
        /// The menu sits TopOffset below the attached form's top. Its height leaves both offsets
        /// out, e.g. 768 − 35 − 14 = 719.
        /// </summary>
        public int TopOffset = 35;
        public int BottomOffset = 14;
        /// <summary>
        /// Matches openCloseButton's 33 px width, so a closed menu shows only the arrow strip.
        /// </summary>
        public int ClosedWidth = 33;
        public int OpenedWidth = 222;
        public int LargeOpenedWidth = 660;
        private int m_fullOpenedWidth = 1024;
        public int FullOpenedHeight = 768;

        /// <summary>
        /// InitializeComponent must run before Initialize and before any control below is touched.
        /// The handler added to attachmentForm.Resize keeps the height in step from then on.
        /// </summary>
        public GUIMainMenu(GUIForm attachmentForm)
        {
            InitializeComponent();
            Initialize();

            SetOpacity();

            //Sometimes GUI Resizing creates some bit maps that don't want to reverse, so for menu we start at correct opened length then adjust
            m_attachmentForm = attachmentForm;
            // Collapses the 660 px designer layout to the strip while m_open is still false, so
            // the arrow starts pointing right.
            this.Width = this.ClosedWidth;

            // Right padding keeps the mod views clear of the vertical scrollbar.
            this.modDisplayLayoutPanel.Padding = new Padding(0, 0, (int)(SystemInformation.VerticalScrollBarWidth / SCROLLBAR_MULTIPLIER), 0);
            // Alpha 0 hides the flat border of both buttons.
            this.openCloseButton.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            this.modManagerButton.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);

            SetArrowDirection();
            // Async and not awaited, so the constructor returns before the mod list is filled.
            DisplayActiveModList();

            m_attachmentForm.Resize += new EventHandler(attachmentForm_Resize);
            OpenMods();
        }

        /// <summary>
        /// Left arrow (click to close) when open, right arrow when closed. It is called when each
        /// resize ends, which re-shows the button that OpenMenu hid.
        /// </summary>
        public void SetArrowDirection()
        {
            this.openCloseButton.Image = this.m_open ? FenviDex.Properties.Resources.leftArrowGray : FenviDex.Properties.Resources.rightArrowGray;
            this.openCloseButton.BringToFront();
            this.openCloseButton.Visible = true;
        }

        /// <summary>
        /// Does nothing if the menu is already open or a resize is running. The default large =
        /// true means both click handlers open to LargeOpenedWidth (660) unless the manager is
        /// present.
        /// </summary>
        public void OpenMenu(bool large = true)
        {
            if (!m_open && !m_animatedResizing)
            {
                this.openCloseButton.Visible = false;
                m_open = true;
                m_largeMode = large;

                // The menu is placed before Show so it first appears at the attached form's edge.
                UpdateLocation();
                Show();
                StartAnimatedResize(CalcOpenWidth(), CalcHeight(), 0.45, 10);
            }
        }

        /// <summary>
        /// m_open is cleared before the resize starts, so SetOpacity stays opaque until the finish
        /// callback sees the menu closed and idle.
        /// </summary>
        public void CloseMenu()
        {
            if (m_open && !m_animatedResizing)
            {
                m_open = false;
                StartAnimatedResize(ClosedWidth, CalcHeight(), 0.45, 10);
            }
        }

        /// <summary>
        /// Left edge matches the attached form and the top sits TopOffset lower. It runs on each
        /// resize step through the overrides below, so the menu tracks its host while animating.
        /// </summary>
        public void UpdateLocation()
        {
            Location = new Point(m_attachmentForm.Location.X, m_attachmentForm.Location.Y + TopOffset);
            this.BringToFront();
        }

        /// <summary>
        /// Inverse of UpdateLocation, used while dragging. A maximized host is set to Normal first,
        /// so dragging the menu un-maximizes it.
        /// </summary>
        protected void UpdateMainFormLocation()
        {
            if (m_attachmentForm.WindowState == FormWindowState.Maximized)
            {
                m_attachmentForm.WindowState = FormWindowState.Normal;
            }

            m_attachmentForm.Location = new Point(this.Location.X, this.Location.Y - TopOffset);
        }

        /// <summary>
        /// Priority: manager present → FullOpenedWidth (1024), else small mode → 222, else 660.
        /// </summary>
        private int CalcOpenWidth()
        {
            if (m_modManager != null)
            {
                return FullOpenedWidth;
            }
            else if (!m_largeMode)
            {
                return OpenedWidth;
            }
            else
            {
                return LargeOpenedWidth;
            }
        }

        public void UpdateHeight()
        {
            this.Height = CalcHeight();
        }

        private int CalcHeight()
        {
            return m_attachmentForm.Height - TopOffset - BottomOffset;
        }

        /// <summary>
        /// Copies size, image, font and flat colours from the hidden newsRadioButton, which serves
        /// only as a style template. The new button goes last in the flow panel with no event
        /// handler, so the caller wires its behaviour.
        /// </summary>
        public RadioButton AddButton(string text, string name)
        {
            RadioButton button = new RadioButton()
            {
                Size = this.newsRadioButton.Size,
                BackgroundImage = this.newsRadioButton.BackgroundImage,
                BackgroundImageLayout = this.newsRadioButton.BackgroundImageLayout,
                BackColor = this.newsRadioButton.BackColor,
                Text = text,
                Name = name,
                Font = this.newsRadioButton.Font,
                FlatStyle = this.newsRadioButton.FlatStyle,
                Appearance = this.newsRadioButton.Appearance,
                UseVisualStyleBackColor = this.newsRadioButton.UseVisualStyleBackColor
            };

            button.FlatAppearance.BorderColor = this.newsRadioButton.FlatAppearance.BorderColor;
            button.FlatAppearance.BorderSize = this.newsRadioButton.FlatAppearance.BorderSize;
            button.FlatAppearance.CheckedBackColor = this.newsRadioButton.FlatAppearance.CheckedBackColor;
            button.FlatAppearance.MouseDownBackColor = this.newsRadioButton.FlatAppearance.MouseDownBackColor;
            button.FlatAppearance.MouseOverBackColor = this.newsRadioButton.FlatAppearance.MouseOverBackColor;

            this.mainButtonsPanel.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Does nothing for null or foreign controls, and does not dispose the removed button.
        /// </summary>
        public void RemoveButton(Control button)
        {
            if (button != null && this.mainButtonsPanel.Controls.Contains(button))
            {
                this.mainButtonsPanel.Controls.Remove(button);
            }
        }

        /// <summary>
        /// Shows the mod list again, closing any external page and any news page.
        /// </summary>
        private void OpenMods()
        {
            CloseExternalPage();
            this.modsPanel.Visible = true;
            this.Controls.Remove(m_news);
            if (m_news.IsNotNullOrDisposed())
            {
                m_news.Close();
                m_news = null;
            }
        }

        /// <summary>
        /// The page takes modsPanel's current size and position, so its size depends on whether the
        /// left buttons are shown.
        /// </summary>
        private void OpenNews()
        {
            CloseExternalPage();
            this.modsPanel.Visible = false;
            // A new page is created on every switch to News, after any earlier one is closed.
            // OpenMods closes it again.
            if (m_news.IsNotNullOrDisposed())
            {
                m_news.Close();
            }
            this.m_news = new GUINews();

            this.m_news.Size = this.modsPanel.Size;
            this.m_news.Location = this.modsPanel.Location;
            // A Form must stop being top-level before it can be added to another control's
            // Controls, or WinForms throws.
            this.m_news.TopLevel = false;
            //All anchor positions
            this.m_news.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.Controls.Add(m_news);
            this.m_news.Visible = true;
        }

        private void CloseExternalPage()
        {
            if (m_externalForm.IsNotNullOrDisposed())
            {
                this.Controls.Remove(m_externalForm);
                m_externalForm.Close();
            }
        }

        /// <summary>
        /// Returns with nothing changed if the form fails IsNotNullOrDisposed. Otherwise it
        /// replaces any earlier external page and closes news, so only one page shows at a time.
        /// </summary>
        public void OpenExternalPage(GUIForm form)
        {
            if (!form.IsNotNullOrDisposed())
            {
                return;
            }

            CloseExternalPage();
            this.modsPanel.Visible = false;

            if (m_news.IsNotNullOrDisposed())
            {
                m_news.Close();
                m_news = null;
            }

            form.Size = this.modsPanel.Size;
            form.Location = this.modsPanel.Location;
            form.TopLevel = false;
            //All anchor positions
            form.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.Controls.Add(form);
            m_externalForm = form;
        }

        /// <summary>
        /// Passes null to the core's OpenConfigurationMenu.
        /// </summary>
        private void OpenOptions()
        {
            RecursionMain.GetCore().OpenConfigurationMenu(null);
        }

        /// <summary>
        /// When visible, modsPanel leaves Fill docking and spans from its left edge to the arrow
        /// button, e.g. 627 − 160 = 467 px with the designer positions. When hidden, it fills the
        /// form with right padding equal to the arrow button's width, so content stays clear of
        /// that strip.
        /// </summary>
        private void ShowMainMenuButtons(bool visible)
        {
            this.mainButtonsPanel.Visible = visible;
            if (visible)
            {
                this.modsPanel.Dock = DockStyle.None;
                this.modsPanel.Padding = new Padding(0);
                this.modsPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                this.modsPanel.Width = this.openCloseButton.Location.X - this.modsPanel.Location.X;
                this.modsPanel.Height = mainButtonsPanel.Height;
            }
            else
            {
                this.modsPanel.Padding = new Padding(0, 0, this.openCloseButton.Width, 0);
                this.modsPanel.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// Changes only RadioButton and Button children, including buttons added with AddButton;
        /// other controls are left alone.
        /// </summary>
        private void EnableMainButtons(bool enable)
        {
            foreach(Control c in this.mainButtonsPanel.Controls)
            {
                RadioButton radioButton = c as RadioButton;
                if (radioButton != null)
                {
                    radioButton.Enabled = enable;
                }

                Button button = c as Button;
                if (button != null)
                {
                    button.Enabled = enable;
                }
            }
        }

        /// <summary>
        /// CheckedChanged fires both on the button losing the check and on the one gaining it, so
        /// only the gaining side acts.
        /// </summary>
        private void modRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                RadioButton rb = sender as RadioButton;
                if (rb.Checked)
                {
                    OpenMods();
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void newsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                RadioButton rb = sender as RadioButton;
                if (rb.Checked)
                {
                    OpenNews();
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void OptionsButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                RadioButton rb = sender as RadioButton;
                if (rb.Checked)
                {
                    OpenOptions();
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Rebuilds the list: disposes the old views, awaits the installed list, then adds one
        /// compact view per enabled mod. Callers continue before the await completes.
        /// </summary>
        public async void DisplayActiveModList()
        {
            // A copy is enumerated because disposing a child removes it from the collection being
            // walked.
            foreach (Control control in modDisplayLayoutPanel.Controls.Cast<Control>().ToList())
            {
                control.Dispose();
            }
            modDisplayLayoutPanel.Controls.Clear();


            //Clear the panel and refresh the scrollbar
            modDisplayLayoutPanel.AutoScroll = false;
            modDisplayLayoutPanel.AutoScroll = true;

            m_loadedMods = await GlobalVariables.network.distribution.GetInstalledModList();
            // A null result leaves the list empty.
            if (m_loadedMods != null)
            {
                foreach (modPropsJson modJson in m_loadedMods.Values.Where(o => o.ModIsEnabled()))
                {
                    GUIModCompactView modView = new GUIModCompactView(true);
                    modView.ModData = modJson;
                    modView.Height = 131;
                    modView.EnableHighlights = true;
                    modView.RefreshModData();
                    // Clicks on the view or its children go to Mod_Click, with
                    // m_controlsToIgnoreInitialize passed along.
                    modView.AddMouseClickAllControls(Mod_Click, m_controlsToIgnoreInitialize);

                    this.TSAddControlToPanel(modDisplayLayoutPanel, modView);
                    this.TSShowControl(modView);
                }
            }
        }

        /// <summary>
        /// Re-reads data into the views already shown without querying the installed list again.
        /// </summary>
        public void VisualRefreshMods()
        {
            foreach (GUIModCompactView control in modDisplayLayoutPanel.Controls)
            {
                control.RefreshModData();
            }
        }

        /// <summary>
        /// Clears the selection and, if a manager exists, disposes every control moved in from it
        /// and restores modsPanel's three original children. It then closes the manager, reloads
        /// the list and animates back to the normal width.
        /// </summary>
        private void CloseModManagerFull()
        {
            m_selectedActiveMod = null;
            if (m_modManager != null)
            {
                // The finish callback then reaches DisplayModManager with m_modManager null, which
                // re-enables and re-shows the left buttons.
                m_openingModManager = true;

                foreach (Control control in this.modsPanel.Controls.Cast<Control>().ToList())
                {
                    if (control != this.modManagerButton
                        && control != this.activeModsLabel
                        && control != this.modDisplayLayoutPanel
                        )
                    {
                        control.Dispose();
                    }
                }

                // Clear also removes the three kept controls, which are then added back.
                this.modsPanel.Controls.Clear();
                this.modsPanel.Controls.Add(this.modManagerButton);
                this.modsPanel.Controls.Add(this.activeModsLabel);
                this.modsPanel.Controls.Add(this.modDisplayLayoutPanel);
                
                m_modManager.Close();
                m_modManager = null;

                this.modManagerButton.Text = "Add Mod";
                this.activeModsLabel.Visible = true;
                this.modDisplayLayoutPanel.Visible = true;
                DisplayActiveModList();
                // With m_modManager now null, CalcOpenWidth returns 222 or 660.
                StartAnimatedResize(CalcOpenWidth(), CalcHeight(), 0.3, 10);
            }
        }

        /// <summary>
        /// Only creates the manager and starts the resize. Its controls are moved in later by
        /// DisplayModManager, and a second call while a manager exists does nothing.
        /// </summary>
        private void BeginModManagerDisplay(bool ignoreLoadedMods = false)
        {
            if (m_modManager == null)
            {
                m_modManager = new GUIModManager(m_selectedActiveMod != null ? "showInstalledRadioButton" : "showAllRadioButton", ignoreLoadedMods ? null : m_loadedMods);


                m_modManager.AllowMove = false;
                m_modManager.AllowResize = false;


                m_openingModManager = true;

                // The left buttons stay disabled until the manager is closed.
                EnableMainButtons(false);

                // m_modManager is already set, so the target width is FullOpenedWidth.
                StartAnimatedResize(CalcOpenWidth(), CalcHeight(), 0.3, 10);
            }
        }

        /// <summary>
        /// Runs from the resize-finish callback. With a manager it moves the manager's controls
        /// into modsPanel, and without one it restores the left buttons after a close.
        /// </summary>
        private void DisplayModManager()
        {
            if (m_modManager != null)
            {
                this.activeModsLabel.Visible = false;
                this.modDisplayLayoutPanel.Visible = false;

                m_modManager.TopLevel = false;
                m_modManager.Location = this.modsPanel.Location;
                m_modManager.EnterDockedMode();

                // The list is copied first, because adding a control to modsPanel removes it from
                // the manager's collection during enumeration.
                foreach (Control control in m_modManager.Controls.Cast<Control>().ToList())
                {
                    // The manager's browser panel fills modsPanel and is registered with
                    // AddMoveMouseEventDown.
                    if(control.Name == "browserTabPagePanel")
                    {
                        control.Dock = DockStyle.Fill;
                        this.AddMoveMouseEventDown(control, true);
                    }

                    this.modsPanel.Controls.Add(control);
                }

                
                // Called only after the manager's controls sit inside modsPanel.
                m_modManager.InitializeModFullView();

                this.modManagerButton.Text = "Back";
                this.modManagerButton.BackColor = Color.Transparent;

                ShowMainMenuButtons(false);

                if (m_selectedActiveMod != null)
                {
                    // Selects the clicked mod once the manager's view is in place.
                    m_modManager.SelectMod(m_selectedActiveMod.ModData);
                }
                m_openingModManager = false;
            }
            else
            {
                EnableMainButtons(true);
                ShowMainMenuButtons(true);
            }
        }

        /// <summary>
        /// Ends each resize. It refreshes the list scroll area, restores the arrow, finishes a
        /// pending manager transition and recomputes opacity.
        /// </summary>
        public override void OnAnimatedResizeFinish()
        {
            base.OnAnimatedResizeFinish();

            //Helps prevent the last item from being cut off
            modDisplayLayoutPanel.TSExecuteMethod(new MethodInvoker(() =>
                {
                    modDisplayLayoutPanel.AutoScroll = false;
                    modDisplayLayoutPanel.AutoScroll = true;
                }));

            SetArrowDirection();

            if (m_openingModManager)
            {
                DisplayModManager();
            }

            // Cleared here in every case, including a resize that ended without a pending manager
            // step.
            m_openingModManager = false;

            SetOpacity();
        }

        /// <summary>
        /// Hover wins, then closed-and-idle gives 0.2, and every other case uses DefaultOpacity.
        /// </summary>
        protected void SetOpacity()
        {
            if (m_mouseHover)
            {
                this.Opacity = DefaultOpacity;
            }
            else if(!m_open && !m_animatedResizing)
            {
                this.Opacity = .2;
            }
            else
            {
                this.Opacity = DefaultOpacity;
            }
        }

        /// <summary>
        /// Re-pins the menu before the base resize begins.
        /// </summary>
        public override void StartAnimatedResize(int absWidth, int absHeight, double timeToCompleteSecond = 1, int msTick = 100)
        {
            UpdateLocation();

            base.StartAnimatedResize(absWidth, absHeight, timeToCompleteSecond, msTick);
        }

        /// <summary>
        /// Re-pins on every step, so the left edge stays at the host's X while the width changes.
        /// </summary>
        public override void UpdateAnimatedResize()
        {
            UpdateLocation();
            base.UpdateAnimatedResize();
        }

        /// <summary>
        /// Opacity follows the pointer: it turns opaque on enter and fades on leave when the menu
        /// is closed.
        /// </summary>
        protected override void Form_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                base.Form_MouseEnter(sender, e); 
                SetOpacity();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        protected override void Form_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                base.Form_MouseLeave(sender, e); 
               SetOpacity();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Stops the animation and snaps to the final size of the current state. It uses the same
        /// width priority as CalcOpenWidth, but picks ClosedWidth when m_open is false.
        /// </summary>
        public void CancelAnimationAndSetSize()
        {
            StopAnimatedSizeChange();

            if (m_open)
            {
                if (m_modManager == null)
                {
                    if (m_largeMode)
                    {
                        this.Width = this.LargeOpenedWidth;
                    }
                    else
                    {
                        this.Width = this.OpenedWidth;
                    }
                }
                else
                {
                    this.Width = this.FullOpenedWidth;
                }
            }
            else
            {
                this.Width = this.ClosedWidth;
            }

            this.Height = CalcHeight();
        }

        #region Moving

        /// <summary>
        /// Only a drag (m_dragging) moves the host. Moves made by UpdateLocation do not feed back
        /// into it.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            try
            {
                base.OnLocationChanged(e);

                if (m_dragging)
                {
                    UpdateMainFormLocation();
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Ignored while a transition is pending. Otherwise it opens the manager with no loaded-mod
        /// list passed, or, labelled Back, closes it.
        /// </summary>
        private void modManagerButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (!m_openingModManager && m_modManager == null)
                {
                    BeginModManagerDisplay(true);
                }
                else if (!m_openingModManager && m_modManager != null)
                {
                    CloseModManagerFull();
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Climbs parents to the enclosing GUIModCompactView, giving up if it passes a
        /// MetroTabControl first, so clicks inside tabs do nothing. Right clicks and clicks with no
        /// view above are ignored.
        /// </summary>
        private void Mod_Click(object sender, MouseEventArgs e)
        {
            try
            {
                if (!m_openingModManager && e.Button == MouseButtons.Left)
                {
                    Control c = sender as Control;
                    while (c.GetType() != typeof(GUIModCompactView) && c.Parent != null)
                    {
                        if (c.GetType() == typeof(MetroFramework.Controls.MetroTabControl)) return;
                        c = c.Parent;
                    }

                    if (c.GetType() == typeof(GUIModCompactView))
                    {
                        m_selectedActiveMod = (GUIModCompactView)c;
                        BeginModManagerDisplay();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void attachmentForm_Resize(object sender, EventArgs e)
        {
            try
            {
                UpdateHeight();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Clicking the menu body opens it in large mode; OpenMenu ignores it if already open.
        /// </summary>
        private void GUIMainMenu_Click(object sender, EventArgs e)
        {
            try
            {
                OpenMenu();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Toggles open and closed, ignoring clicks while a resize runs.
        /// </summary>
        private void openCloseButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (!m_animatedResizing)
                {
                    if (m_open)
                    {
                        CloseMenu();
                    }
                    else
                    {
                        OpenMenu();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        #endregion
    }
}

/*
 * Shows one component's name, author, description and sample image, and lets the user enable,
 * install or remove it, edit its information and open its exposed options. The constructor looks
 * up the exposed options by the component's guid, sets which buttons are usable, fills the labels,
 * and then applies edit mode and dock mode if asked. Enable and install actions find the
 * component's container in GlobalVariables.componentManager by componentInformation.order. After a
 * change they refresh the mod manager and list box given through SetModManager and SetListBox,
 * then update the button labels. Edit mode binds a property grid to the live information object,
 * and a preview toggle re-reads that object into the labels.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MetroFramework.Controls;


namespace FenviDex
{
    public class GUIComponent : GUIForm
    {
        private bool m_editMode = false;
        /// <summary>
        /// Toggled only by HandlePreview; true while the grid is hidden and the labels show the
        /// information as re-read.
        /// </summary>
        private bool m_previewMode = false;
        private bool m_dockMode = false;

        /// <summary>
        /// Filled once in the constructor through the TryGetValue out parameter. It stays null when
        /// the settings manager has no entry for the guid, so every use below checks for null
        /// first.
        /// </summary>
        private readonly ComponentExposedOptions m_exposedOptions;
        /// <summary>
        /// Its componentInformation.order is the key for every container lookup in this form.
        /// </summary>
        private readonly BaseComponents m_selectedComponent;
        /// <summary>
        /// Null until OpenOptions runs, and replaced on each later call, so SaveOptions saves only
        /// the most recently opened options control.
        /// </summary>
        private GUIComponentOptions m_componentOptions;

        /// <summary>
        /// Optional; when set, it is redrawn after an enable or install change so its items reflect
        /// the new state.
        /// </summary>
        private ListBox m_associatedListBox = null;
        /// <summary>
        /// Optional; when set, its component list is refreshed after an enable or install change.
        /// </summary>
        private GUIModManager m_guiModManager;

        /// <summary>
        /// component must not be null: GetGuid, enabled and the two text updates dereference it and
        /// its componentInformation without checks, even though DisplayInformation does check.
        /// </summary>
        public GUIComponent(BaseComponents component, bool editMode = false, bool dockMode = false)
        {
            // Controls are created here, so this must run before any code below touches them.
            InitializeComponent();
            Initialize();

            // Assign component
            m_selectedComponent = component;

            // Get exposed options
            GlobalVariables.componentSettings.settingsManager.exposedOptions.TryGetValue(m_selectedComponent.GetGuid(), out m_exposedOptions);

            // Configure stays disabled, as set in the designer, unless the component is enabled
            // and at least one exposed variable has exposeToUser. TryGetValue leaves
            // m_exposedOptions null when the guid is unknown.
            if (component.enabled && m_exposedOptions != null)
            {
                // For example, a component whose variables all have exposeToUser false keeps
                // Configure disabled, even though OpenOptions would accept any non-empty variable
                // list.
                if (m_exposedOptions.variables.Any(o => o.exposeToUser))
                {
                    configureButton.Enabled = true;
                }
            }

            // Both text updates read GlobalVariables.componentManager and
            // componentInformation.order without null checks, so both must exist when the form is
            // built.
            EnableDisableText();
            // Sets the Add or Remove label, and whether that button is usable, from installation
            // state and CanManualLoad.
            InstallRemoveText();

            // Fills the labels from the component before edit mode binds the grid to the same
            // object.
            DisplayInformation();

            // Edit mode is applied after the labels are filled, and dock mode last, so either can
            // follow the other.
            if (editMode)
            {
                // Enter edit mode
                EnterEditMode();
            }

            if (dockMode)
            {
                // Enter dock mode
                EnterDockMode();
            }
        }

        ///////////////////////////
        //    Form functions     //
        ///////////////////////////

        public void SaveOptions()
        {
            // Does nothing until Configure has opened an options control. The method is public so
            // code holding this form can save as well as the button.
            if (m_componentOptions != null)
            {
                // Save
                m_componentOptions.SaveSettings();
            }
        }

        ///////////////////////////
        //     Setup functions   //
        ///////////////////////////
        
        public void SetListBox(ListBox lbox)
        {
            // Only Refresh is called on this list box later, which redraws it; its items are not
            // rebuilt here.
            m_associatedListBox = lbox;
        }

        public void SetModManager(GUIModManager manager)
        {
            m_guiModManager = manager;
        }

        ///////////////////////////
        //    Enter functions    //
        ///////////////////////////

        public void EnterDockMode()
        {
            // Records the mode; nothing else in this form reads the flag.
            m_dockMode = true;
            // Fill only takes effect once the caller adds this form to a parent control.
            Dock = DockStyle.Fill;

            // A form must be non-top-level before it can be added to another control's Controls
            // collection.
            TopLevel = false;
            AllowMove = false;
        }

        /// <summary>
        /// Reached only from the constructor, so edit mode cannot be entered or left after the form
        /// is built.
        /// </summary>
        private void EnterEditMode()
        {
            m_editMode = true;

            // Single fixed border style
            FormBorderStyle = FormBorderStyle.FixedToolWindow;

            // Show the property grid
            propertyGrid.Visible = true;
            // The preview button is hidden in the designer and shown only here, so preview mode
            // exists only in edit mode.
            previewButton.Visible = true;
            // Docking replaces the designer's anchored zero-width size with the whole client area.
            propertyGrid.Dock = DockStyle.Fill;

            // The grid edits the live componentInformation object, so changes take effect without
            // a separate apply step.
            propertyGrid.SelectedObject = m_selectedComponent.componentInformation;

            // With the grid docked to fill, it would cover the other controls; the preview and
            // close buttons are raised after it so they stay clickable.
            propertyGrid.BringToFront();
            previewButton.BringToFront();
            closeFormButton.BringToFront();
        }

        ///////////////////////////
        //  Toggle Fuctions      //
        ///////////////////////////

        private void DisplayInformation()
        {
            // When the component or its information is null, the labels and picture keep whatever
            // they showed before.
            if (m_selectedComponent != null && m_selectedComponent.componentInformation != null)
            {
                nameLabel.Text = m_selectedComponent.componentInformation.name;
                componentDescriptionTextBox.Text = m_selectedComponent.componentInformation.description;

                authorLabel.Text = m_selectedComponent.componentInformation.author;

                // Load sample image
                if (samplePictureBox.BackgroundImage != null)
                {
                    // The old bitmap is disposed before it is replaced, so repeated previews do
                    // not pile up undisposed images.
                    samplePictureBox.BackgroundImage.Dispose();
                    samplePictureBox.BackgroundImage = null;
                }

                // If nothing loads, the picture box stays empty, because the previous image was
                // already cleared above.
                object image = FileManager.LoadObject(m_selectedComponent.componentInformation.sampleImage, m_selectedComponent.componentData, false, false, typeof(Bitmap));

                if (image != null)
                {
                    samplePictureBox.BackgroundImage = (Bitmap)image;
                }
            }
        }
        
        /// <summary>
        /// Opens only when at least one variable is exposed; each call adds a new options control
        /// on top of this form, which SaveOptions saves.
        /// </summary>
        private void OpenOptions()
        {
            // This check needs only a non-empty list, while the constructor enables Configure only
            // when some variable has exposeToUser.
            if (m_exposedOptions != null && m_exposedOptions.variables.Count > 0)
            {
                // Create a new component options form
                m_componentOptions = new GUIComponentOptions(m_selectedComponent, m_exposedOptions);
                // Earlier options controls are not removed, so each new one is stacked above the
                // older ones as a child of this form.
                Controls.Add(m_componentOptions);
                m_componentOptions.BringToFront();
                m_componentOptions.Show();
            }
        }

        ///////////////////////////
        //    Handle functions   //
        ///////////////////////////

        private void HandlePreview()
        {
            // Entering preview hides the grid and re-reads componentInformation, so grid edits
            // show in the labels and picture.
            if (m_previewMode)
            {
                // Leaving preview only shows the grid again; the labels keep the values read when
                // preview was entered.
                propertyGrid.Visible = true;
                m_previewMode = false;
            }
            else
            {
                propertyGrid.Visible = false;
                m_previewMode = true;

                DisplayInformation();
            }
        }

        /// <summary>
        /// Flips enabled on the component held by the installed container, not on
        /// m_selectedComponent directly.
        /// </summary>
        private void EnableDisable()
        {
            // Lookup is by order; a null container means the component is not installed, and
            // nothing is toggled.
            ComponentManager.ComponentContainer container = GlobalVariables.componentManager.GetComponentContainerByOrder(m_selectedComponent.componentInformation.order);

            if (container != null)
            {
                container.Component.enabled = !container.Component.enabled;

                if (m_exposedOptions != null)
                {
                    // Mirrors the new state into the exposed options so they agree with the
                    // container's component.
                    m_exposedOptions.enabled = container.Component.enabled;
                }

                // Refresh component list on menu
                if (m_guiModManager != null)
                {
                    // The text update at the end runs only when a container was found, so an
                    // uninstalled component leaves the form unchanged.
                    m_guiModManager.RefreshSelectedModComponents();
                }

                if (m_associatedListBox != null)
                {
                    m_associatedListBox.Refresh();
                }

                EnableDisableText();
            }
        }

        /// <summary>
        /// Presence of a container for this order decides between install and uninstall.
        /// </summary>
        private void InstallRemove()
        {
            // Unlike the text updates, this path returns quietly when the manager or the component
            // information is missing.
            if (GlobalVariables.componentManager == null || m_selectedComponent == null || m_selectedComponent.componentInformation == null)
            {
                return;
            }

            if (GlobalVariables.componentManager.GetComponentContainerByOrder(m_selectedComponent.componentInformation.order) == null)
            {
                GlobalVariables.componentManager.InstallComponent(m_selectedComponent, true);
            }
            else
            {
                // Uninstall is by order alone, the same key used for the lookup above.
                GlobalVariables.componentManager.UninstallComponent(m_selectedComponent.componentInformation.order);
            }

            // Refresh component list on menu
            if (m_guiModManager != null)
            {
                m_guiModManager.RefreshSelectedModComponents();
            }

            if (m_associatedListBox != null)
            {
                m_associatedListBox.Refresh();
            }

            // The enable text is refreshed too, because installing or uninstalling changes whether
            // a container exists.
            InstallRemoveText();
            EnableDisableText();
        }
        
        /// <summary>
        /// When the component is not installed, the button is disabled and reads "Enable"; the
        /// starting value from m_selectedComponent is overwritten in both branches.
        /// </summary>
        private void EnableDisableText()
        {
            // Called from the constructor and after each enable or install change, so the label
            // always follows the container's current state.
            ComponentManager.ComponentContainer container = GlobalVariables.componentManager.GetComponentContainerByOrder(m_selectedComponent.componentInformation.order);

            bool enabled = m_selectedComponent.enabled;

            if (container == null || container.Component == null)
            {
                enableButton.Enabled = false;
                enabled = false;
            }
            else
            {
                enableButton.Enabled = true;
                enabled = container.Component != null && container.Component.enabled;
            }
            
            // For example, an installed container whose component has enabled true gives the label
            // "Disable"; clicking then sets it false and the label becomes "Enable".
            enableButton.Text = enabled ? "Disable" : "Enable";
        }

        /// <summary>
        /// The label follows installation state, but the button is disabled whenever CanManualLoad
        /// returns false.
        /// </summary>
        private void InstallRemoveText()
        {
            if (GlobalVariables.componentManager.GetComponentContainerByOrder(m_selectedComponent.componentInformation.order) == null)
            {
                removeButton.Text = "Add";
            }
            else
            {
                removeButton.Text = "Remove";
            }

            // This check runs after the label is set, so a component that cannot be loaded
            // manually still shows the correct Add or Remove text.
            if (!m_selectedComponent.CanManualLoad())
            {
                removeButton.Enabled = false;
                return;
            }
            else
            {
                // Setting true here restores the button if an earlier call had disabled it.
                removeButton.Enabled = true;
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Each click handler routes its action through try/catch, so an exception reaches
        /// ErrorHandling.HandleException instead of escaping the event.
        /// </summary>
        private void previewButton_Click(object sender, EventArgs e)
        {
            try
            {
                HandlePreview();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            try
            {
                SaveOptions();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void configureButton_Click(object sender, EventArgs e)
        {
            try
            {
                OpenOptions();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void closeFormButton_Click(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void enableButton_Click(object sender, EventArgs e)
        {
            try
            {
                EnableDisable();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            try
            {
                InstallRemove();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Wired to the picture box's DoubleClick in the designer, not Click, so a single click
        /// does nothing.
        /// </summary>
        private void samplePictureBox_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // The as cast gives null when the sender is not a PictureBox, which the check
                // below treats the same as having no image.
                PictureBox senderSpecificPictureBox = sender as PictureBox;

                // Nothing opens when no sample image was loaded.
                if (senderSpecificPictureBox != null && senderSpecificPictureBox.BackgroundImage != null)
                {
                    // Open a window that shows a zoomed version of the sample picture
                    GUIConfirm confirmForm = new GUIConfirm(false, false, false);
                    // TopMost keeps the viewer above other top-level windows while it is open.
                    confirmForm.TopMost = true;
                    confirmForm.infoLabel.Text = "Image Viewer";
                    // The text box is emptied because it serves only as the host for the picture
                    // added below.
                    confirmForm.textBox.Text = "";
                    confirmForm.infoLabel2.Text = "";
                    confirmForm.Name = "Image Viewer";
                    confirmForm.Text = "Image Viewer";
                    confirmForm.Width = 500;
                    confirmForm.Height = 500;

                    confirmForm.textBox.Cursor = Cursors.Arrow;
                    // With confirm hidden and cancel renamed to Close, the dialog has only one
                    // button to leave it by.
                    confirmForm.confirmButton.Visible = false;
                    confirmForm.cancelButton.Text = "Close";

                    // Add new picture box to text box
                    PictureBox pbox = new PictureBox();
                    // The viewer gets a reference to the same Bitmap instance the sample box
                    // shows, not a copy.
                    pbox.BackgroundImage = senderSpecificPictureBox.BackgroundImage;
                    // Zoom scales the picture to the box while keeping its aspect ratio.
                    pbox.BackgroundImageLayout = ImageLayout.Zoom;

                    // The confirm dialog's text box hosts the picture; the picture box fills it,
                    // so it scales with the 500 by 500 window.
                    confirmForm.textBox.Controls.Add(pbox);
                    pbox.Dock = DockStyle.Fill;

                    // ShowDialog blocks until the viewer closes, so the sample bitmap cannot be
                    // replaced by a preview while the viewer shows it.
                    confirmForm.ShowDialog(this);
                    // A form shown with ShowDialog is not disposed when it closes, so it is
                    // disposed explicitly here.
                    confirmForm.Dispose();
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void componentDescriptionTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                Uri link;

                // A link that fails the check is ignored silently, so clicking it starts no
                // process.
                if (TryGetWebLink(e.LinkText, out link))
                {
                    // AbsoluteUri passes the parsed, normalised form of the link to the shell,
                    // which opens the scheme's default handler.
                    System.Diagnostics.Process.Start(link.AbsoluteUri);
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Accepts only absolute http, https, ftp and mailto URIs; text with no scheme fails
        /// absolute parsing and returns false, and any other scheme such as file is rejected.
        /// </summary>
        private static bool TryGetWebLink(string text, out Uri link)
        {
            // A failed parse leaves link null, and the method returns false with it.
            if (!Uri.TryCreate(text, UriKind.Absolute, out link))
            {
                return false;
            }

            // Uri normalises the scheme to lower case, so a link typed as "HTTP:" still matches
            // here.
            return link.Scheme == Uri.UriSchemeHttp
                || link.Scheme == Uri.UriSchemeHttps
                || link.Scheme == Uri.UriSchemeFtp
                || link.Scheme == Uri.UriSchemeMailto;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container owns the two context menus created with it, so disposing it releases
            // them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class releases the form's own resources after the components container.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GUIComponent));
            this.metroContextMenu1 = new MetroFramework.Controls.MetroContextMenu(this.components);
            this.metroContextMenu2 = new MetroFramework.Controls.MetroContextMenu(this.components);
            this.nameLabel = new System.Windows.Forms.Label();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.samplePictureBox = new System.Windows.Forms.PictureBox();
            this.previewButton = new MetroFramework.Controls.MetroButton();
            this.authorLabel = new System.Windows.Forms.Label();
            this.configureButton = new MetroFramework.Controls.MetroButton();
            this.closeFormButton = new MetroFramework.Controls.MetroButton();
            this.componentDescriptionTextBox = new System.Windows.Forms.RichTextBox();
            this.enableButton = new MetroFramework.Controls.MetroButton();
            this.removeButton = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.samplePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // metroContextMenu1
            // 
            this.metroContextMenu1.Name = "metroContextMenu1";
            this.metroContextMenu1.Size = new System.Drawing.Size(61, 4);
            // 
            // metroContextMenu2
            // 
            this.metroContextMenu2.Name = "metroContextMenu2";
            this.metroContextMenu2.Size = new System.Drawing.Size(61, 4);
            // 
            // nameLabel
            // 
            this.nameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nameLabel.BackColor = System.Drawing.Color.Transparent;
            this.nameLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nameLabel.Location = new System.Drawing.Point(12, 9);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(299, 25);
            this.nameLabel.TabIndex = 14;
            this.nameLabel.Text = "Name";
            // 
            // propertyGrid
            // 
            this.propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid.Location = new System.Drawing.Point(510, 98);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(0, 113);
            this.propertyGrid.TabIndex = 11;
            this.propertyGrid.Visible = false;
            // 
            // samplePictureBox
            // 
            this.samplePictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.samplePictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.samplePictureBox.Location = new System.Drawing.Point(12, 153);
            this.samplePictureBox.Name = "samplePictureBox";
            this.samplePictureBox.Size = new System.Drawing.Size(408, 97);
            this.samplePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.samplePictureBox.TabIndex = 9;
            this.samplePictureBox.TabStop = false;
            this.samplePictureBox.DoubleClick += new System.EventHandler(this.samplePictureBox_DoubleClick);
            // 
            // previewButton
            // 
            this.previewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.previewButton.BackColor = System.Drawing.Color.LightGray;
            this.previewButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.previewButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.previewButton.FontSize = MetroFramework.MetroButtonSize.Medium;
            this.previewButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.previewButton.Location = new System.Drawing.Point(335, 228);
            this.previewButton.Name = "previewButton";
            this.previewButton.Size = new System.Drawing.Size(85, 22);
            this.previewButton.TabIndex = 13;
            this.previewButton.Text = "Preview";
            this.previewButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.previewButton.UseSelectable = true;
            this.previewButton.Visible = false;
            this.previewButton.Click += new System.EventHandler(this.previewButton_Click);
            // 
            // authorLabel
            // 
            this.authorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.authorLabel.BackColor = System.Drawing.Color.Transparent;
            this.authorLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.authorLabel.Location = new System.Drawing.Point(16, 34);
            this.authorLabel.Name = "authorLabel";
            this.authorLabel.Size = new System.Drawing.Size(295, 25);
            this.authorLabel.TabIndex = 10;
            this.authorLabel.Text = "Author";
            // 
            // configureButton
            // 
            this.configureButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.configureButton.BackColor = System.Drawing.Color.DarkSlateGray;
            this.configureButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.configureButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.configureButton.Enabled = false;
            this.configureButton.FontSize = MetroFramework.MetroButtonSize.Tall;
            this.configureButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.configureButton.Location = new System.Drawing.Point(209, 257);
            this.configureButton.Name = "configureButton";
            this.configureButton.Size = new System.Drawing.Size(102, 38);
            this.configureButton.TabIndex = 15;
            this.configureButton.Text = "Configure";
            this.configureButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.configureButton.UseCustomBackColor = true;
            this.configureButton.UseSelectable = true;
            this.configureButton.Click += new System.EventHandler(this.configureButton_Click);
            // 
            // closeFormButton
            // 
            this.closeFormButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.closeFormButton.BackColor = System.Drawing.Color.DarkSlateGray;
            this.closeFormButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.closeFormButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.closeFormButton.FontSize = MetroFramework.MetroButtonSize.Tall;
            this.closeFormButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.closeFormButton.Location = new System.Drawing.Point(318, 12);
            this.closeFormButton.Name = "closeFormButton";
            this.closeFormButton.Size = new System.Drawing.Size(102, 38);
            this.closeFormButton.TabIndex = 18;
            this.closeFormButton.Text = "Close";
            this.closeFormButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.closeFormButton.UseCustomBackColor = true;
            this.closeFormButton.UseSelectable = true;
            this.closeFormButton.Click += new System.EventHandler(this.closeFormButton_Click);
            // 
            // componentDescriptionTextBox
            // 
            this.componentDescriptionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.componentDescriptionTextBox.BackColor = System.Drawing.Color.DimGray;
            this.componentDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.componentDescriptionTextBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.componentDescriptionTextBox.Location = new System.Drawing.Point(16, 62);
            this.componentDescriptionTextBox.MaxLength = 32768;
            this.componentDescriptionTextBox.Name = "componentDescriptionTextBox";
            this.componentDescriptionTextBox.ReadOnly = true;
            this.componentDescriptionTextBox.Size = new System.Drawing.Size(404, 85);
            this.componentDescriptionTextBox.TabIndex = 18;
            this.componentDescriptionTextBox.Text = "";
            this.componentDescriptionTextBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.componentDescriptionTextBox_LinkClicked);
            // 
            // enableButton
            // 
            this.enableButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.enableButton.BackColor = System.Drawing.Color.DarkSlateGray;
            this.enableButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.enableButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.enableButton.Enabled = false;
            this.enableButton.FontSize = MetroFramework.MetroButtonSize.Tall;
            this.enableButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.enableButton.Location = new System.Drawing.Point(101, 257);
            this.enableButton.Name = "enableButton";
            this.enableButton.Size = new System.Drawing.Size(102, 38);
            this.enableButton.TabIndex = 16;
            this.enableButton.Text = "Enable";
            this.enableButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.enableButton.UseCustomBackColor = true;
            this.enableButton.UseSelectable = true;
            this.enableButton.Click += new System.EventHandler(this.enableButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.removeButton.BackColor = System.Drawing.Color.DarkSlateGray;
            this.removeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.removeButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.removeButton.FontSize = MetroFramework.MetroButtonSize.Tall;
            this.removeButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.removeButton.Location = new System.Drawing.Point(318, 257);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(102, 38);
            this.removeButton.TabIndex = 17;
            this.removeButton.Text = "Remove";
            this.removeButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.removeButton.UseCustomBackColor = true;
            this.removeButton.UseSelectable = true;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // GUIComponent
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.DimGray;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(432, 307);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.enableButton);
            this.Controls.Add(this.componentDescriptionTextBox);
            this.Controls.Add(this.closeFormButton);
            this.Controls.Add(this.configureButton);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.previewButton);
            this.Controls.Add(this.authorLabel);
            this.Controls.Add(this.samplePictureBox);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "GUIComponent";
            this.Text = "Component Information";
            ((System.ComponentModel.ISupportInitialize)(this.samplePictureBox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        
        /// <summary>
        /// Created at the start of InitializeComponent and disposed in Dispose together with the
        /// context menus registered in it.
        /// </summary>
        private IContainer components;
        private MetroFramework.Controls.MetroContextMenu metroContextMenu1;
        private MetroFramework.Controls.MetroContextMenu metroContextMenu2;
        private MetroButton configureButton;
        private Label authorLabel;
        private MetroButton previewButton;
        private PictureBox samplePictureBox;
        private PropertyGrid propertyGrid;
        private Label nameLabel;
        private MetroButton closeFormButton;
        private RichTextBox componentDescriptionTextBox;
        private MetroButton enableButton;
        private MetroButton removeButton;
    }
}

/*
 * Runs the mod manager window. It fetches mods from GlobalVariables.network.distribution using
 * filters built from the radio buttons and the search box, and shows each mod as a
 * GUIModCompactView row in browserLayoutPanel. One row at a time opens in the shared
 * GUIModFullView placed beside the list. Install, remove, enable and disable requests go through
 * ConfigureMod; on success, RefreshMods merges the fetched list back into the existing rows by mod
 * id. Selection state lives in m_selectedModView and m_modFullView.ModData, and reference equality
 * between them decides whether a click opens or collapses a row. Developer and plugin-developer
 * users also get component and plugin tabs, which RefreshPages rebinds; for other users the
 * constructor removes those pages and sets them to null before RefreshPages runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Drawing;
using FenviDex.Plugins;

namespace FenviDex
{
    /// <summary>
    /// A GUIForm whose constructor reads the distribution user and binds the component and plugin
    /// managers from GlobalVariables. It registers itself with LinkModUI, and FormClosing undoes
    /// that through ClearModUI.
    /// </summary>
    public class GUIModManager : GUIForm
    {
        GUIProgress m_totalProgress = new GUIProgress();
        /// <summary>
        /// Single full view reused for every selection. Its ModData is the reference of the mod it
        /// shows, or null once CloseFullView has run. ShowFullModInfoUnsafe compares it with a
        /// row's ModData to choose between opening and collapsing.
        /// </summary>
        GUIModFullView m_modFullView = new GUIModFullView();
        /// <summary>
        /// Non-null only while the constructor runs. While it is set, ListMods shows these mods
        /// instead of fetching.
        /// </summary>
        Dictionary<string, modPropsJson> m_preloadMods;
        /// <summary>
        /// Row most recently passed to ShowFullModInfoUnsafe. When a different row is selected,
        /// this one is reset to the collapsed height and a black border. The component handlers
        /// read their list box from it.
        /// </summary>
        GUIModCompactView m_selectedModView;
        /// <summary>
        /// Options panel for the shown mod. OpenModOptions creates it inside the full view, and
        /// CloseModOptions closes it before every selection change.
        /// </summary>
        GUIModOptions m_modOptions;
        /// <summary>
        /// Detail panel for the item selected in installedComponentListBox. It is parented to
        /// componentInformationPanel and replaced on each selection change.
        /// </summary>
        GUIComponent m_guiComponentDev;
        /// <summary>
        /// Detail panel for a component chosen in the selected row's component list, parented to
        /// the full view. ClearComponentInformation closes it and sets it back to null.
        /// </summary>
        GUIComponent m_guiComponentMini;
        /// <summary>
        /// Starts false, so the first TextChanged after construction only arms the flag and lists
        /// nothing, the same as each TextChanged raised by a placeholder swap.
        /// </summary>
        private bool okayToSearch;
        /// <summary>
        /// Placeholder shown while the box is empty and unfocused. InitializeComponent sets the
        /// same text, so assigning it in the constructor changes nothing.
        /// </summary>
        private string m_searchModDefaultString = "Search for a mod...";

        /// <summary>
        /// Collapsed height of a compact view. ShowFullModInfoUnsafe also compares against it to
        /// tell whether a view is collapsed.
        /// </summary>
        const int miniViewDefaultHeight = 85;

        /// <summary>
        /// Designer container that owns the tool tip and the context menu. Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Lets ShowFullModInfo call itself again through Control.Invoke with the same two
        /// arguments.
        /// </summary>
        private delegate void ShowFullModInfoCallback(GUIModCompactView miniView, bool deselectAllowed);
        private delegate void AnimationFinishedCallback(Control c);

        /// <summary>
        /// radioButtonToCheck is matched against control names. It must be showAllRadioButton,
        /// showAvailableRadioButton or showInstalledRadioButton for the first listing to start,
        /// because checking that button is what triggers ListMods.
        /// </summary>
        public GUIModManager(string radioButtonToCheck = "showAllRadioButton", Dictionary<string, modPropsJson> preloadMods = null)
        {
            // Every control field used below is created here, so this must run first.
            InitializeComponent();
            Initialize();

            m_preloadMods = preloadMods;
            // A Form must stop being top-level before it can be added to another control's
            // Controls collection. WinForms throws otherwise.
            m_modFullView.TopLevel = false;
            // Each handler reads m_modFullView.ModData when clicked, so the buttons act on
            // whichever mod is shown at that moment.
            m_modFullView.installRemoveButton.Click += new EventHandler(InstallRemoveButton_Click);
            m_modFullView.modConfigureButton.Click += new EventHandler(ModConfigureButton_Click);
            m_modFullView.enableButton.Click += new EventHandler(EnableButton_Click);
            m_modFullView.Dock = DockStyle.Fill;

            // Reserves the width of a vertical scrollbar on the right so it does not cover the
            // compact views when it appears.
            browserLayoutPanel.Padding = new Padding(0, 0, SystemInformation.VerticalScrollBarWidth, 0);
            // Mono gives a table's spare height to its last row style (row 1
            // here) rather than to its last row, which opens a gap in the list and pushes rows past
            // the scroll range. Without row styles every row is sized to its view, as on Windows.
            browserLayoutPanel.RowStyles.Clear();
            // masterLayoutPanel has one cell, already holding browserLayoutPanel, and its
            // GrowStyle is AddColumns, so the full view goes into an added column beside the list
            // and fills it.
            masterLayoutPanel.Controls.Add(m_modFullView);

            // Permissions are read once, when the window is built.
            Network.Distribution.User u = GlobalVariables.network.distribution.GetUser();
            bool isDeveloper = u.HasPermission(Network.Distribution.User.Permission.Developer);
            bool isPluginDeveloper = u.HasPermission(Network.Distribution.User.Permission.PluginDeveloper);
            // Developer takes precedence over PluginDeveloper when a user has both permissions.
            accessLevelLabel.Text = "Access Level: " + ((isDeveloper) ? Network.Distribution.User.Permission.Developer.ToString() : (isPluginDeveloper) ? Network.Distribution.User.Permission.PluginDeveloper.ToString() : "Standard");

            // The tab pages are set to null here, before RefreshPages, because ListPlugins and
            // LoadInstalledComponentList treat a null page as "this tab is not shown" and skip it.
            if (!(isDeveloper || isPluginDeveloper))
            {
                tabControl.TabPages.Remove(pluginsTabPage);
                tabControl.TabPages.Remove(componentsTabPage);
                pluginsTabPage.Dispose();
                pluginsTabPage = null;
                componentsTabPage.Dispose();
                componentsTabPage = null;
            }

            // For a standard user both page fields are null by now, so this call binds nothing.
            // For other users it fills the component and plugin lists.
            RefreshPages();

            // set up a radio button to be checked, or just default to show everything
            Control[] controls = Controls.Find(radioButtonToCheck, true);
            if (controls != null)
            {
                foreach (Control c in controls)
                {
                    if (c.GetType().IsAssignableFrom(typeof(RadioButton)))
                    {
                        (c as RadioButton).Checked = true;
                    }
                }
            }

            if (m_preloadMods != null)
            {
                // ListMods has already consumed the preloaded mods synchronously. Clear empties
                // the caller's own dictionary, because it is the same reference, and later
                // listings fetch from the network.
                m_preloadMods.Clear();
                m_preloadMods = null;
            }

            // give the manager the ability to refresh itself automatically
            GlobalVariables.network.distribution.LinkModUI(this);

            // set up search text box
            searchTextBox.Text = m_searchModDefaultString;
            searchTextBox.GotFocus += new EventHandler(SearchTextBox_GotFocus);
            searchTextBox.LostFocus += new EventHandler(SearchTextBox_LostFocus);

            // m_guiComponentDev is only set if binding the installed list during RefreshPages
            // raised a selection change that opened a component panel.
            if (m_guiComponentDev != null)
            {
                m_guiComponentDev.SaveOptions();
            }

            m_modFullView.SetupAvatarImageClick();
        }

        /// <summary>
        /// Rebinds only the component and plugin lists; ListMods, RefreshMods or VisualRefreshMods
        /// handle the mod browser. It is called after a component or plugin is loaded or removed,
        /// and at the end of RefreshMods.
        /// </summary>
        public void RefreshPages()
        {
            ListPlugins();
            LoadInstalledComponentList();
        }

        /// <summary>
        /// Reduces the window to the mod browser alone. The browser panel moves onto the form, and
        /// the tab control is disposed with the components and plugins tabs still inside it.
        /// </summary>
        public void EnterDockedMode()
        {
            RoundedEdges = false;
            // Moving browserTabPagePanel onto the form takes it out of the tab control first.
            // Disposing tabControl disposes everything still inside it, which would include the
            // browser panel.
            this.Controls.Add(browserTabPagePanel);
            tabControl.Controls.Remove(browserTabPagePanel);
            tabControl.Dispose();
            this.BackgroundImage = null;
            accessLevelLabel.Visible = false;
            browserTabPagePanel.BackColor = Color.Transparent;
            // Controls.Add put the panel at the back of the form's z-order, so BringToFront is
            // needed for it to draw above the form's remaining controls.
            browserTabPagePanel.BringToFront();

            m_modFullView.SetupAvatarImageClick();
        }

        /// <summary>
        /// Public entry that runs SetupAvatarImageClick on the full view again without moving any
        /// controls.
        /// </summary>
        public void InitializeModFullView()
        {
            m_modFullView.SetupAvatarImageClick();

        }

        /// <summary>
        /// Show All adds "added=1", Show Installed adds "onlyadded=1", and Show Available adds no
        /// flag. The placeholder text is never sent as a search. Example: Show Installed with "foo"
        /// typed gives ["onlyadded=1", "search=foo"].
        /// </summary>
        private List<string> BuildModFilters()
        {
            List<string> filtersToUse = new List<string>();
            if (showAllRadioButton.Checked)
            {
                filtersToUse.Add("added=1");
            }
            else if (showInstalledRadioButton.Checked)
            {
                filtersToUse.Add("onlyadded=1");
            }

            if (!String.IsNullOrEmpty(searchTextBox.Text) && searchTextBox.Text != m_searchModDefaultString)
            {
                filtersToUse.Add("search=" + searchTextBox.Text);
            }

            return filtersToUse;
        }

        /// <summary>
        /// Repaints every row and the open full view from the ModData they already hold; nothing is
        /// fetched. The loop casts each child to GUIModCompactView, so the panel must contain only
        /// rows.
        /// </summary>
        public void VisualRefreshMods()
        {
            foreach (GUIModCompactView mv in browserLayoutPanel.Controls)
            {
                mv.RefreshModData();
            }

            if (m_modFullView.Visible && m_selectedModView != null)
            {
                // deselectAllowed is false so the open panel is refilled with current data instead
                // of being toggled closed.
                ShowFullModInfo(m_selectedModView, false);
            }
        }

        /// <summary>
        /// Updates the existing rows in place instead of rebuilding them, so the selected row
        /// survives. Rows whose mod id is no longer returned are disposed. Returned mods that have
        /// no row yet are not added here. A null or empty result falls back to a full ListMods.
        /// </summary>
        public async void RefreshMods()
        {
            // refresh available mods
            Task<Dictionary<string, modPropsJson>> fetchMods = GlobalVariables.network.distribution.GetModList(BuildModFilters());
            // Result below is read only after this await, so it returns without blocking.
            await Task.Run(() => fetchMods);

            // we recieved a null list?
            if (fetchMods.Result == null || fetchMods.Result.Count == 0)
            {
                // the mods list is now empty...
                ListMods();
                return;
            }

            // Records whether the selected view was disposed, so the scroll reset below runs only
            // when the layout lost the expanded row.
            bool destroyedFullview = false;

            // otherwise we have a list of mods to verify with what we already have
            // remove control views for mods that no longer exist in the master list (from a copy of
            // the list, because disposing a view removes it from the panel)
            foreach (GUIModCompactView mv in browserLayoutPanel.Controls.Cast<GUIModCompactView>().ToList())
            {
                bool modIsInMasterList = false;
                // Linear search of the fetched dictionary by id for each row, so the merge costs
                // rows times mods comparisons.
                foreach (var m in fetchMods.Result)
                {
                    if ((mv.ModData != null) && (mv.ModData.id == m.Value.id))
                    {
                        // The row now holds the freshly fetched object, which is a different
                        // reference from the one in the full view. Example: row A is open; after
                        // this line A.ModData differs from m_modFullView.ModData, so the
                        // ShowFullModInfo call below refills the panel instead of collapsing it.
                        mv.ModData = m.Value;
                        mv.RefreshModData();
                        modIsInMasterList = true;
                        break;
                    }
                }
                if (!modIsInMasterList) 
                {
                    // When the selected row's mod is gone, the full view is hidden and the
                    // selection cleared before the row is disposed, so no field is left pointing
                    // at a disposed row.
                    if (m_selectedModView == mv)
                    {
                        CloseFullView();
                        m_selectedModView = null;
                        destroyedFullview = true;
                    }
                    mv.Dispose();
                }
            }

            // Toggling AutoScroll off and on makes the panel recalculate its scroll extent after
            // rows have been removed.
            if (destroyedFullview)
            {
                // semi hack for max height turning infinity?
                browserLayoutPanel.AutoScroll = false;
                browserLayoutPanel.AutoScroll = true;
            }

            // refresh the visual data for the selected mod
            if (m_modFullView.Visible && m_selectedModView != null)
            {
                // deselectAllowed is true here, so if the full view still holds the same ModData
                // reference as the compact view, the panel toggles closed instead of being
                // refreshed.
                ShowFullModInfo(m_selectedModView, true);
            }

            RefreshPages();
        }

        /// <summary>
        /// Only selects a mod that currently has a compact view in the browser. Otherwise nothing
        /// happens.
        /// </summary>
        public void SelectMod(modPropsJson mod)
        {
            // The lookup is by reference, so mod must be the very object a row holds, not an equal
            // copy from another fetch.
            GUIModCompactView gMod = GetCompactViewFromModData(mod);
            if (gMod != null)
            {
                m_selectedModView = gMod;
                ShowFullModInfo(m_selectedModView);
            }
        }

        /// <summary>
        /// Adds one row per mod in the dictionary's enumeration order. As an async void method it
        /// returns to its caller at the first await, so the radio and search handlers do not wait
        /// for the fetch. Failures before or after the await reach the catch below.
        /// </summary>
        private async void ListMods()
        {
            try
            {
                // The full view and every compact view are discarded before fetching, so the panel
                // is rebuilt from scratch each time.
                CloseFullView();

                // The list is copied first, because disposing a view removes it from the panel.
                foreach (Control c in browserLayoutPanel.Controls.Cast<Control>().ToList())
                {
                    c.Dispose();
                }

                browserLayoutPanel.Controls.Clear();

                // semi hack for max height turning infinity?
                browserLayoutPanel.AutoScroll = false;
                browserLayoutPanel.AutoScroll = true;

                // Captured before the fetch and compared with the filters current after the await.
                // Example: Show All with "ab" typed gives [added=1, search=ab]. If the user types
                // "abc" meanwhile, the lists differ and this call returns without adding rows.
                List<String> modFilters = BuildModFilters();
                Dictionary<string, modPropsJson> modsToShow;

                // With preloaded mods there is no await, so the whole listing runs synchronously
                // inside the call that triggered it. The constructor relies on this when it clears
                // m_preloadMods right after checking a radio button.
                if (m_preloadMods == null)
                {
                    Task<Dictionary<string, modPropsJson>> fetchMods = GlobalVariables.network.distribution.GetModList(BuildModFilters());
                    // The list was cleared before this await, so a fetch that finishes after the
                    // user has changed a filter or the search text is dropped here. The later
                    // ListMods call started by that change fills the panel instead. A null result
                    // leaves the panel empty.
                    await Task.Run(() => fetchMods);

                    // we recieved a null list?
                    if (fetchMods.Result == null || !BuildModFilters().SequenceEqual(modFilters))
                        return;
                    modsToShow = fetchMods.Result;
                }
                else
                {
                    modsToShow = m_preloadMods;
                }

                foreach (var m in modsToShow)
                {
                    // Rows start at the collapsed height. ShowFullModInfoUnsafe checks that height
                    // before it starts a row's grow animation.
                    GUIModCompactView modView = new GUIModCompactView(false)
                    {
                        ModData = m.Value,
                        Height = miniViewDefaultHeight,
                        EnableHighlights = true,
                    };
                    modView.RefreshModData();
                    // Mod_Click is attached to the row's child controls and walks back up to the
                    // row, so a click anywhere on the row selects the mod.
                    modView.AddMouseClickAllControls(Mod_Click, m_controlsToIgnoreInitialize);

                    // Every row's component list reports to one handler, and that handler works on
                    // m_selectedModView, not on the list that raised the event.
                    modView.availableComponentsListBox.SelectedIndexChanged += new EventHandler(modSpecificAvailableComponentListBox_SelectedIndexChanged);
                    this.TSAddControlToPanel(browserLayoutPanel, modView);

                    if (!GlobalVariables.network.distribution.AreAllModFilesInstalled(m.Value.id))
                    {
                        // Mods whose files are not all installed get their install status shown
                        // right away.
                        ShowLoadingBarForMiniView(modView);
                    }

                    // The row is shown only after its ModData, handlers and install status are in
                    // place.
                    this.TSShowControl(modView);
                }
            }
            catch (Exception ex)
            {
                // Both the synchronous part and the code after the await run inside this try, so
                // failures from either side are handled here.
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Clearing ModData means the next ShowFullModInfo for a row holding a mod, including the
        /// row just shown, takes the open branch rather than the collapse branch. The row's height
        /// and border are not reset here.
        /// </summary>
        public void CloseFullView()
        {
            ClearComponentInformation();
            m_modFullView.Visible = false;
            m_modFullView.ModData = null;
        }

        /// <summary>
        /// Matches by reference and by exact type, so it only finds the view holding this very
        /// ModData object.
        /// </summary>
        private GUIModCompactView GetCompactViewFromModData(modPropsJson modData)
        {
            foreach (Control c in browserLayoutPanel.Controls)
            {
                if (c.GetType() == typeof(GUIModCompactView))
                {
                    if (((GUIModCompactView)c).ModData == modData)
                    {
                        return (GUIModCompactView)c;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Public hook that rebinds the selected row's component list and keeps the current index
        /// when it still exists. It does nothing when no row is selected.
        /// </summary>
        public void RefreshSelectedModComponents()
        {
            if (m_selectedModView != null)
            {
                LoadSpecificModAvailableComponentList(m_selectedModView);
            }
        }

        private void LoadSpecificModAvailableComponentList(GUIModCompactView miniView)
        {
            List<ComponentInformation> compInfo = GlobalVariables.componentManager.GetComponentInformationForModFiles(miniView.ModData.id);
            if (compInfo.Count > 0)
            {
                // Keeps the same row selected after rebinding when that index still exists.
                // Otherwise the open component panel is closed because its item is gone.
                int lastIndex = miniView.availableComponentsListBox.SelectedIndex;

                // Rebinding replaces the items, so the index saved above is the only link to the
                // previous selection.
                miniView.availableComponentsListBox.DataSource = new BindingSource(compInfo, null);
                miniView.availableComponentsListBox.DisplayMember = "Value";

                if (lastIndex >= 0 && lastIndex < miniView.availableComponentsListBox.Items.Count)
                {
                    miniView.availableComponentsListBox.SelectedIndex = lastIndex;
                }
                else
                {
                    ClearComponentInformation();
                }

            }
            else
            {
                miniView.availableComponentsListBox.DataSource = null;
            }
        }

        /// <summary>
        /// Calling this again with no panel open does nothing, because the field is set to null
        /// after Close.
        /// </summary>
        private void ClearComponentInformation()
        {
            if (m_guiComponentMini != null)
            {
                m_guiComponentMini.Close();
                m_guiComponentMini = null;
            }
        }

        /// <summary>
        /// Opens a detail panel for the component picked in the selected row's list and closes any
        /// panel already open. If neither an installed container nor the mod's package yields a
        /// component, no panel is shown.
        /// </summary>
        private void DisplaySelectedAvailableComponent()
        {
            ClearComponentInformation();
            if (m_selectedModView != null && m_selectedModView.availableComponentsListBox.SelectedItem != null)
            {
                BaseComponents comp = null;
                var selectedComponent = (ComponentInformation)m_selectedModView.availableComponentsListBox.SelectedItem;

                // First check if we have the component already. In some cases, it's nice to show details of a component we already have.
                // Otherwise, build an assembly...
                var componentContainer = GlobalVariables.componentManager.GetComponentContainerByOrder(selectedComponent.order);
                if (componentContainer != null)
                {
                    comp = componentContainer.Component;
                }
                else
                {
                    // create the component from the specific mod file
                    var newcomp = ComponentManager.CreateComponentFromPAK(selectedComponent.order);
                    if (newcomp != null)
                    {
                        comp = (BaseComponents)newcomp;
                    }
                }

                if (comp != null)
                {
                    // The panel is docked into the full view and brought to the front, so it
                    // covers the mod details until ClearComponentInformation closes it.
                    m_guiComponentMini = new GUIComponent(comp, false, false);
                    m_guiComponentMini.SetModManager(this);
                    m_guiComponentMini.EnterDockMode();
                    m_guiComponentMini.Parent = m_modFullView;
                    m_guiComponentMini.BringToFront();
                    this.TSShowControl(m_guiComponentMini);
                }
            }
        }

        /// <summary>
        /// Must run on the UI thread; ShowFullModInfo is the marshalling entry. On the open path it
        /// resets the previously selected row and fills the full view from miniView.ModData. It
        /// then grows the row to show its component list, or only scrolls the row into view.
        /// </summary>
        private void ShowFullModInfoUnsafe(GUIModCompactView miniView, bool deselectAllowed = true)
        {
            // Options belong to the mod currently shown, so they are closed before either branch
            // runs.
            CloseModOptions();
            // Clicking the mod that is already shown collapses it: the full view closes and the
            // compact view returns to its default height. deselectAllowed = false forces a refill
            // instead.
            if ((m_modFullView.ModData == miniView.ModData) && deselectAllowed)
            {
                CloseFullView();
                miniView.onAnimated = null;
                miniView.SelectForm(false);
                miniView.BorderColor = Color.Black;
                miniView.StopAnimatedSizeChange();
                miniView.Height = miniViewDefaultHeight;
            }
            else
            {
                // This block also runs when miniView is itself the selected row, as happens with
                // deselectAllowed false. Its height is set back to 85 here, so the check further
                // down sees the collapsed height and starts the grow animation again.
                if (m_selectedModView != null)
                {
                    m_selectedModView.onAnimated = null;
                    m_selectedModView.BorderColor = Color.Black;
                    m_selectedModView.SelectForm(false);
                    m_selectedModView.StopAnimatedSizeChange();
                    m_selectedModView.Height = miniViewDefaultHeight;
                    m_selectedModView = miniView;
                }
                miniView.BorderColor = GlobalVariables.theme.GetColor("SuccessColor");
                miniView.SelectForm(true);
                m_modFullView.BringToFront();
                // The labels are filled straight from the ModData fields; updated is appended as
                // it arrives, with no date formatting.
                m_modFullView.titleLabel.Text = miniView.ModData.title;
                m_modFullView.authorLabel.Text = miniView.ModData.author;
                m_modFullView.descriptionLabel.Text = miniView.ModData.description;
                m_modFullView.updatedDateLabel.Text = "Updated: " + miniView.ModData.updated;
                m_modFullView.Visible = true;
                // Holds the same reference as the row's ModData, which is what the collapse test
                // at the top of this method compares.
                m_modFullView.ModData = miniView.ModData;

                m_modFullView.avatarImage.ImageLocation = miniView.ModData.screenshot;

                // Only installed mods get the enable and configure buttons. The install button's
                // text follows the same added flag that InstallMod uses to choose between add and
                // del.
                if (m_modFullView.ModData.added)
                {
                    m_modFullView.installRemoveButton.Text = "Uninstall";
                    m_modFullView.enableButton.Visible = true;
                    m_modFullView.modConfigureButton.Visible = true;
                    if (m_modFullView.ModData.CanModBeEnabled())
                    {
                        m_modFullView.enableButton.Text = "Enable";
                    }
                    else if (m_modFullView.ModData.CanModBeDisabled())
                    {
                        m_modFullView.enableButton.Text = "Disable";
                    }
                }
                else
                {
                    m_modFullView.installRemoveButton.Text = "Install";
                    m_modFullView.enableButton.Visible = false;
                    m_modFullView.modConfigureButton.Visible = false;
                }

                // The row grows only when its component list can be filled: the mod must be
                // installed and enabled, with all its files present. Otherwise the row stays
                // collapsed and is only scrolled into view.
                if (m_modFullView.ModData.added && m_modFullView.ModData.ModIsEnabled()
                    && GlobalVariables.network.distribution.AreAllModFilesInstalled(m_modFullView.ModData.id))
                {
                    // Rebinding the component list can restore a previous selection and open a
                    // component panel. ClearComponentInformation at the end of this method closes
                    // any such panel.
                    LoadSpecificModAvailableComponentList(miniView);
                    miniView.DeselectComponent();
                    // The grow animation starts only from the collapsed height (85), so
                    // reselecting a view that is already expanded or mid-animation does not
                    // restart it.
                    if (miniView.Height == miniViewDefaultHeight)
                    {
                        miniView.onAnimated = OnMiniViewAnimationFinished;
                        miniView.StartAnimatedResizeIncrease(0, 220, 0.25, 1);
                    }
                }
                else
                {
                    browserLayoutPanel.ScrollControlIntoView(miniView);
                }
            }
            // Runs on both branches so no component detail panel from the previous selection
            // survives. m_selectedModView stays set even after a collapse, but with the full view
            // hidden, refreshes will not reopen it.
            ClearComponentInformation();
            // Set on both branches, so after a collapse the collapsed row is still the selected
            // one. A second click on it counts as a new selection, because the full view's ModData
            // is null by then.
            m_selectedModView = miniView;
        }

        /// <summary>
        /// Set as the row's onAnimated callback when its grow animation starts. Scrolling after the
        /// animation keeps the whole expanded row visible.
        /// </summary>
        public void OnMiniViewAnimationFinished(Control c)
        {
            if (c != null)
            {
                browserLayoutPanel.ScrollControlIntoView(c);
            }
        }

        /// <summary>
        /// Marshals onto the thread that owns miniView through a blocking Invoke, because the body
        /// touches many controls directly.
        /// </summary>
        public void ShowFullModInfo(GUIModCompactView miniView, bool deselectAllowed = true)
        {
            // InvokeRequired is asked of miniView but Invoke is called on the form; both belong to
            // the UI thread once the row sits in browserLayoutPanel.
            if (miniView.InvokeRequired)
            {
                ShowFullModInfoCallback d = new ShowFullModInfoCallback(ShowFullModInfo);
                Invoke(d, new object[] { miniView, deselectAllowed });
            }
            else
            {
                ShowFullModInfoUnsafe(miniView, deselectAllowed);
            }
        }

        /// <summary>
        /// Accepts null because GetCompactViewFromModData returns null when no row holds the mod,
        /// for example when the mod is not in the current listing.
        /// </summary>
        private void ShowLoadingBarForMiniView(GUIModCompactView miniView)
        {
            if (miniView != null)
            {
                miniView.UpdateInstallStatus();
            }
        }

        /// <summary>
        /// Adds or removes modData depending on its added flag. It returns to its caller at the
        /// await, so the button handler's try/catch does not see failures from the request. The
        /// row's install status is updated before the request is sent.
        /// </summary>
        private async void InstallMod(modPropsJson modData)
        {
            if (modData != null)
            {
                ShowLoadingBarForMiniView(GetCompactViewFromModData(modData));

                // The action follows the current state: an installed mod is removed and any other
                // mod is added. The list is refreshed only when the request succeeds.
                if (await GlobalVariables.network.distribution.ConfigureMod(modData, modData.added ? Network.Distribution.ModActions.del : Network.Distribution.ModActions.add))
                {
                    // Mods are not checked for enabling while an update is running.
                    if (!GlobalVariables.network.distribution.IsUpdateInProgress())
                        GlobalVariables.network.distribution.CheckForModsToEnable(true);

                    // The merge lets the rows and the open full view pick up the new added flag
                    // without rebuilding the list.
                    RefreshMods();
                }
            }
        }

        /// <summary>
        /// Same flow as InstallMod, except that the action is enablemod or disablemod.
        /// </summary>
        private async void EnableMod(modPropsJson modData)
        {
            if (modData != null)
            {
                ShowLoadingBarForMiniView(GetCompactViewFromModData(modData));
                Network.Distribution.ModActions enableMod = Network.Distribution.ModActions.enablemod;

                // CanModBeDisabled is read as "currently enabled", so the same button switches
                // between enabling and disabling.
                if (modData.CanModBeDisabled()) // if we are enabled already then we should be disabling instead
                    enableMod = Network.Distribution.ModActions.disablemod;

                if (await GlobalVariables.network.distribution.ConfigureMod(modData, enableMod))
                {
                    if (!GlobalVariables.network.distribution.IsUpdateInProgress())
                        GlobalVariables.network.distribution.CheckForModsToEnable(true);
                    RefreshMods();
                }
            }
        }

        private void CloseModOptions()
        {
            // Closes the options panel and detaches it from the full view. Called before any
            // selection change so the options never belong to a different mod.
            if (m_modOptions.IsNotNullOrDisposed())
            {
                m_modOptions.Close();
                if (m_modFullView.IsNotNullOrDisposed())
                {
                    m_modFullView.Controls.Remove(m_modOptions);
                }
            }
        }

        private void OpenModOptions(modPropsJson modData)
        {
            // The options panel is hosted inside the full view and is created anew each time it
            // opens.
            if (m_modFullView.IsNotNullOrDisposed())
            {
                m_modOptions = new GUIModOptions(modData, this);
                m_modFullView.Controls.Add(m_modOptions);
                m_modOptions.BringToFront();
                m_modOptions.Parent = m_modFullView;
                m_modOptions.Show();
            }
        }

        /// <summary>
        /// A null SelectedItem, as when the list has been unbound, opens nothing.
        /// </summary>
        private void modSpecificAvailableComponentListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ListBox lb = sender as ListBox;
                if (lb.SelectedItem != null)
                {
                    DisplaySelectedAvailableComponent();
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void InstallRemoveButton_Click(Object sender, EventArgs e)
        {
            try
            {
                // InstallMod is async void, so this try only catches what happens before its first
                // await.
                InstallMod(m_modFullView.ModData);
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void EnableButton_Click(Object sender, EventArgs e)
        {
            try
            {
                EnableMod(m_modFullView.ModData);
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void ModConfigureButton_Click(Object sender, EventArgs e)
        {
            try
            {
                // OpenModOptions is synchronous, so a failure while building the panel lands in
                // this catch.
                OpenModOptions(m_modFullView.ModData);
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void Mod_Click(object sender, MouseEventArgs e)
        {
            try
            {
                // Only left clicks select. Right and middle clicks on a row are ignored.
                if (e.Button == MouseButtons.Left)
                {
                    Control ctr = sender as Control;
                    // Walks up from the clicked child to its GUIModCompactView. It stops early at
                    // any interactive control, so clicks on buttons or list boxes inside a compact
                    // view do not toggle the selection.
                    while (ctr.GetType() != typeof(GUIModCompactView) && ctr.Parent != null)
                    {
                        if (ctr.IsInteractive())
                        {
                            return;
                        }
                        ctr = ctr.Parent;
                    }

                    // The walk can also end at a control with no parent and no row above it; this
                    // check then skips the selection.
                    if (ctr.GetType() == typeof(GUIModCompactView))
                    {
                        ShowFullModInfo((GUIModCompactView)ctr);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void showAllRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // CheckedChanged fires for the button being unchecked as well as the one being
                // checked. The check limits each filter switch to one listing.
                if (((RadioButton)sender).Checked)
                {
                    ListMods();
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Same rule as Show All: only the newly checked button lists. BuildModFilters adds no flag
        /// for this filter.
        /// </summary>
        private void showAvailableRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (((RadioButton)sender).Checked)
                {
                    ListMods();
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void showInstalledRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Once checked, this button's listing is sent with onlyadded=1.
                if (((RadioButton)sender).Checked)
                {
                    ListMods();
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// okayToSearch is cleared when a focus change swaps the placeholder text in or out, so the
        /// TextChanged raised by the swap does not start a listing.
        /// </summary>
        void SearchTextBox_GotFocus(Object sender, EventArgs e)
        {
            try
            {
                // Only the exact placeholder is cleared, so any text the user typed is kept when
                // focus returns.
                if (searchTextBox.Text == m_searchModDefaultString)
                {
                    okayToSearch = false;
                    searchTextBox.Text = "";
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        void SearchTextBox_LostFocus(Object sender, EventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(searchTextBox.Text))
                {
                    okayToSearch = false;
                    searchTextBox.Text = m_searchModDefaultString;
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Each accepted text change starts a new ListMods. The filter comparison after the fetch
        /// discards results for text that has since changed.
        /// </summary>
        private void searchTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Example: focusing the box clears the placeholder. That TextChanged sees false,
                // lists nothing and sets the flag to true. Typing "a" then lists with search=a,
                // and each further keystroke starts another ListMods.
                if (okayToSearch)
                {
                    ListMods();
                }
                okayToSearch = true;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Only the in-memory flag changes; nothing in this method writes the components back to
        /// disk.
        /// </summary>
        private void ToggleComponentEnabled(BaseComponents component)
        {
            if (component != null)
            {
                component.enabled = !component.enabled;
                // Refresh redraws the owner-drawn items so the new enabled state shows as a colour
                // change.
                installedComponentListBox.Refresh();
            }
        }

        private void ClearComponentDevInformation()
        {
            if (m_guiComponentDev != null)
            {
                m_guiComponentDev.Close();
                m_guiComponentDev = null;
            }
        }

        /// <summary>
        /// Items are KeyValuePair&lt;Guid, ComponentContainer&gt; entries of the manager's
        /// dictionary. The remove, toggle, draw and detail code casts SelectedItem back to that
        /// type.
        /// </summary>
        private void LoadInstalledComponentList()
        {
            // nothing to load if we're not part of this tab
            if (this.componentsTabPage == null)
                return;

            // With no components, unbinding empties the list.
            if (GlobalVariables.componentManager.components.Count > 0)
            {
                // Reselects the previously selected item after rebinding. The key/value pair finds
                // its match when the component is still present.
                var currentItem = installedComponentListBox.SelectedItem;
                installedComponentListBox.DataSource = new BindingSource(GlobalVariables.componentManager.components, null);
                installedComponentListBox.DisplayMember = "Value";
                installedComponentListBox.ValueMember = "Value";
                // Restoring the selection raises SelectedIndexChanged when it changes the index,
                // and that rebuilds the detail panel.
                installedComponentListBox.SelectedItem = currentItem;
            }
            else
            {
                installedComponentListBox.DataSource = null;
            }
        }

        /// <summary>
        /// Loads a package the user picks, registers and saves it, then rebinds the tabs. A
        /// cancelled dialog, a missing file or a package that yields no component changes nothing.
        /// </summary>
        private void LoadComponent()
        {
            openFileDialog.Title = "Load a component.";
            openFileDialog.Filter = "(*.rtst_pak)|*.rtst_pak";
            // The folder is joined with a backslash, the Windows path separator.
            openFileDialog.InitialDirectory = Application.StartupPath + @"\Components";
            openFileDialog.FileName = "";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (File.Exists(openFileDialog.FileName))
                {
                    var newcomp = ComponentManager.CreateComponentFromPAK(openFileDialog.FileName);
                    if (newcomp != null)
                    {
                        BaseComponents bComp = (BaseComponents)newcomp;
                        // The component is registered, saved to disk and has its input triggers
                        // reloaded before the tabs are rebuilt.
                        GlobalVariables.componentManager.AddComponents(bComp, true, null, true);
                        GlobalVariables.componentManager.SaveComponentsToDisk();
                        RecursionMain.GetCore().LoadInputTriggers();
                        RefreshPages();
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation first. Answering No, or having nothing selected, changes nothing.
        /// </summary>
        private void RemoveSelectedComponent()
        {
            if (installedComponentListBox.SelectedItem != null)
            {
                if (MessageBox.Show("Remove selected component?", "FenviDex", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    var selectedComp = ((KeyValuePair<Guid, ComponentManager.ComponentContainer>)installedComponentListBox.SelectedItem).Value.Component;
                    // Required components cannot be removed. The attempt only plays a sound.
                    if (selectedComp != null && !ComponentManager.IsComponentRequired(selectedComp))
                    {
                        int lastIndex = installedComponentListBox.SelectedIndex;
                        GlobalVariables.componentManager.RemoveComponents(new BaseComponents[] { selectedComp });
                        RefreshPages();
                        // Clamps the old index to the shortened list. Example: removing item 4 of
                        // 5 leaves 4 items, so item 3 is selected. Removing the last remaining
                        // item gives -1, and nothing is selected.
                        int maxIndex = lastIndex;
                        while (maxIndex >= installedComponentListBox.Items.Count)
                            maxIndex--;
                        if (maxIndex >= 0 && maxIndex < installedComponentListBox.Items.Count)
                        {
                            installedComponentListBox.SelectedIndex = maxIndex;
                        }
                    }
                    else
                    {
                        RecursionMain.GetCore().GetSoundPlayer().PlayOffline();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the detail panel for the selected installed component. With no selection the
        /// old panel is closed and no new one opens.
        /// </summary>
        private void DisplaySelectedComponentDev()
        {
            ClearComponentDevInformation();
            if (installedComponentListBox.SelectedItem != null)
            {
                m_guiComponentDev = new GUIComponent(((KeyValuePair<Guid, ComponentManager.ComponentContainer>)installedComponentListBox.SelectedItem).Value.Component, false, false);
                m_guiComponentDev.SetListBox(installedComponentListBox);
                m_guiComponentDev.EnterDockMode();
                m_guiComponentDev.Parent = componentInformationPanel;
                this.TSShowControl(m_guiComponentDev);
            }
        }

        /// <summary>
        /// The menu label names the action a click would take, so it is read from the component's
        /// current enabled flag each time the menu opens and after each toggle.
        /// </summary>
        private void SetComponentContextText()
        {
            if (installedComponentListBox.SelectedItem != null)
            {
                BaseComponents item = ((KeyValuePair<Guid, ComponentManager.ComponentContainer>)installedComponentListBox.SelectedItem).Value.Component;
                componentDisableToolStripMenuItem.Text = (item.enabled) ? "Disable" : "Enable";
            }
        }

        private void installedComponentListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                // The index is -1 when the list has no items to draw.
                if (e.Index < 0)
                {
                    return;
                }
                BaseComponents item = ((KeyValuePair<Guid, ComponentManager.ComponentContainer>)((ListBox)sender).Items[e.Index]).Value.Component;

                // XOR clears the Selected flag so DrawBackground paints SlateGray instead of the
                // system highlight colour.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    // draw the background color for a selected item.
                    e = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, e.State ^ DrawItemState.Selected, e.ForeColor, Color.SlateGray);
                }

                // draw the background
                e.DrawBackground();

                // get the string
                Color toColor = e.ForeColor;
                // Disabled components are drawn in dark gray.
                if (!item.enabled)
                    toColor = Color.DarkGray;

                // Falls back to the component's Guid when it has no name.
                string toString = (item.componentInformation != null) ? item.componentInformation.name : null;
                if (String.IsNullOrEmpty(toString))
                {
                    toString = item.GetGuid().ToString();
                }

                // A brush is created and disposed for each item drawn.
                using (Brush brush = new SolidBrush(toColor))
                    e.Graphics.DrawString(toString, e.Font, brush, e.Bounds, StringFormat.GenericDefault);

                e.DrawFocusRectangle();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void installedComponentListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Every change to the installed selection, including one caused by rebinding,
                // rebuilds the detail panel.
                DisplaySelectedComponentDev();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void loadComponentButton_Click(object sender, EventArgs e)
        {
            try
            {
                LoadComponent();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void installedComponentListBox_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    ListBox lb = sender as ListBox;
                    if (lb != null)
                    {
                        // A right-click first selects the item under the cursor, so the context
                        // menu acts on that item. Clicks on empty space show no menu.
                        int index = lb.IndexFromPoint(e.X, e.Y);
                        if (index >= 0 && index < lb.Items.Count)
                        {
                            lb.SelectedIndex = index;
                            installedComponentContextMenu.Show(lb, e.Location);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void componentDisableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // This is the item that was right-clicked, because MouseDown selected it before it
                // showed the menu.
                if (installedComponentListBox.SelectedItem != null)
                {
                    var selectedComp = ((KeyValuePair<Guid, ComponentManager.ComponentContainer>)installedComponentListBox.SelectedItem).Value.Component;
                    // Required components cannot be toggled. The attempt only plays a sound.
                    if (selectedComp != null && !ComponentManager.IsComponentRequired(selectedComp))
                    {
                        ToggleComponentEnabled(selectedComp);
                        SetComponentContextText();
                    }
                    else
                    {
                        RecursionMain.GetCore().GetSoundPlayer().PlayOffline();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void componentRemoveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                RemoveSelectedComponent();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void installedComponentContextMenu_Opened(object sender, EventArgs e)
        {
            try
            {
                SetComponentContextText();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Plugins are listed as KeyValuePair&lt;Guid, PluginContainer&gt; entries, with the Guid
        /// key as ValueMember.
        /// </summary>
        private void ListPlugins()
        {
            // nothing to list if we're not part of this tab.
            if (this.pluginsTabPage == null)
                return;

            Dictionary<Guid, PluginManager.PluginContainer> plugins = GlobalVariables.pluginManager.GetPlugins();
            // When there are no plugins the previous binding is left in place.
            if (plugins != null && plugins.Count > 0)
            {
                // GetPlugins is called a second time here, and this second result is the one
                // bound.
                pluginListBox.DataSource = new BindingSource(GlobalVariables.pluginManager.GetPlugins(), null);
                pluginListBox.DisplayMember = "Value";
                pluginListBox.ValueMember = "Key";
            }
        }

        private void pluginListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                if (e.Index < 0)
                {
                    return;
                }

                var item = ((KeyValuePair<Guid, PluginManager.PluginContainer>)((ListBox)sender).Items[e.Index]);
                PluginInformation pluginInformation = item.Value.Plugin.GetInformation();
                // Example: with no information object the Guid is drawn in both columns, and the
                // same happens when the information's name is null.
                string toString = (pluginInformation != null) ? (pluginInformation.name ?? item.Key.ToString()) : item.Key.ToString();

                // XOR clears the Selected flag so DrawBackground paints SlateGray instead of the
                // system highlight colour.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    // draw the background color for a selected item.
                    e = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, e.State ^ DrawItemState.Selected, e.ForeColor, Color.SlateGray);
                }

                // draw the background
                e.DrawBackground();

                Color toColor = e.ForeColor;

                using (Brush brush = new SolidBrush(toColor))
                {
                    e.Graphics.DrawString(toString, e.Font, brush, e.Bounds, StringFormat.GenericDefault);
                    // The plugin's Guid is drawn as a second column 250 pixels to the right of the
                    // name.
                    e.Graphics.DrawString(item.Key.ToString(), e.Font, brush, e.Bounds.X + 250, e.Bounds.Y, StringFormat.GenericDefault);
                }

                e.DrawFocusRectangle();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void loadPluginButton_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.Title = "Open a FenviDex Plugin.";
                openFileDialog.Filter = "(*.dll)|*.dll";
                // Starts in the application folder, while components start in its Components
                // subfolder.
                openFileDialog.InitialDirectory = Application.StartupPath;
                openFileDialog.FileName = "";

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The plugin list is rebuilt only after a successful load.
                    if (!GlobalVariables.pluginManager.LoadPlugin(openFileDialog.FileName))
                    {
                        // A failed load leaves the plugin list as it was and only reports the file
                        // name.
                        MessageBox.Show("Could not load plugin " + openFileDialog.FileName);
                    }
                    else
                    {
                        RefreshPages();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Close raises FormClosing, whose handler unlinks this window from the
                // distribution layer.
                Close();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void GUIModManager_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Pairs with LinkModUI in the constructor, so the network layer stops refreshing
                // this window after it closes.
                GlobalVariables.network.distribution.ClearModUI();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Releases the designer container's components, then lets the base form dispose its child
        /// controls.
        /// </summary>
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
        /// Builds the layout. No radio button starts checked, so the constructor's check raises
        /// CheckedChanged. searchTextBox gets its text before TextChanged is hooked, so no event
        /// fires for it here. browserLayoutPanel's row styles are added here and cleared again in
        /// the constructor. Both list boxes are OwnerDrawFixed, so their DrawItem handlers paint
        /// all text. pluginListBox allows extended multi-selection.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.loadPluginButton = new MetroFramework.Controls.MetroButton();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.installedComponentContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.componentRemoveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.componentDisableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl = new MetroFramework.Controls.MetroTabControl();
            this.browserTabPage = new MetroFramework.Controls.MetroTabPage();
            this.browserTabPagePanel = new System.Windows.Forms.Panel();
            this.searchTextBox = new System.Windows.Forms.TextBox();
            this.masterLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.browserLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.showInstalledRadioButton = new System.Windows.Forms.RadioButton();
            this.showAvailableRadioButton = new System.Windows.Forms.RadioButton();
            this.showAllRadioButton = new System.Windows.Forms.RadioButton();
            this.componentsTabPage = new MetroFramework.Controls.MetroTabPage();
            this.loadComponentButton = new MetroFramework.Controls.MetroButton();
            this.componentInformationPanel = new System.Windows.Forms.Panel();
            this.installedComponentListBox = new System.Windows.Forms.ListBox();
            this.pluginsTabPage = new MetroFramework.Controls.MetroTabPage();
            this.pluginListBox = new System.Windows.Forms.ListBox();
            this.distributionLabel = new System.Windows.Forms.Label();
            this.accessLevelLabel = new System.Windows.Forms.Label();
            this.CancelButton = new MetroFramework.Controls.MetroButton();
            this.installedComponentContextMenu.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.browserTabPage.SuspendLayout();
            this.browserTabPagePanel.SuspendLayout();
            this.masterLayoutPanel.SuspendLayout();
            this.componentsTabPage.SuspendLayout();
            this.pluginsTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // loadPluginButton
            // 
            this.loadPluginButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.loadPluginButton.BackColor = System.Drawing.Color.LightGray;
            this.loadPluginButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.loadPluginButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.loadPluginButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.loadPluginButton.Location = new System.Drawing.Point(714, 3);
            this.loadPluginButton.Name = "loadPluginButton";
            this.loadPluginButton.Size = new System.Drawing.Size(100, 22);
            this.loadPluginButton.TabIndex = 20;
            this.loadPluginButton.Text = "Load Plugin";
            this.loadPluginButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.toolTip1.SetToolTip(this.loadPluginButton, "Loads a plugin from disk.");
            this.loadPluginButton.UseSelectable = true;
            this.loadPluginButton.Click += new System.EventHandler(this.loadPluginButton_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // installedComponentContextMenu
            // 
            this.installedComponentContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.componentRemoveToolStripMenuItem,
            this.componentDisableToolStripMenuItem});
            this.installedComponentContextMenu.Name = "installedComponentContextMenu";
            this.installedComponentContextMenu.Size = new System.Drawing.Size(118, 48);
            this.installedComponentContextMenu.Opened += new System.EventHandler(this.installedComponentContextMenu_Opened);
            // 
            // componentRemoveToolStripMenuItem
            // 
            this.componentRemoveToolStripMenuItem.Name = "componentRemoveToolStripMenuItem";
            this.componentRemoveToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.componentRemoveToolStripMenuItem.Text = "Remove";
            this.componentRemoveToolStripMenuItem.Click += new System.EventHandler(this.componentRemoveToolStripMenuItem_Click);
            // 
            // componentDisableToolStripMenuItem
            // 
            this.componentDisableToolStripMenuItem.Name = "componentDisableToolStripMenuItem";
            this.componentDisableToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.componentDisableToolStripMenuItem.Text = "Disable";
            this.componentDisableToolStripMenuItem.Click += new System.EventHandler(this.componentDisableToolStripMenuItem_Click);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.browserTabPage);
            this.tabControl.Controls.Add(this.componentsTabPage);
            this.tabControl.Controls.Add(this.pluginsTabPage);
            this.tabControl.FontSize = MetroFramework.MetroTabControlSize.Tall;
            this.tabControl.FontWeight = MetroFramework.MetroTabControlWeight.Regular;
            this.tabControl.Location = new System.Drawing.Point(0, 36);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(878, 598);
            this.tabControl.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
            this.tabControl.Style = MetroFramework.MetroColorStyle.White;
            this.tabControl.TabIndex = 11;
            this.tabControl.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.tabControl.UseSelectable = true;
            this.tabControl.UseStyleColors = true;
            // 
            // browserTabPage
            // 
            this.browserTabPage.BackColor = System.Drawing.Color.Transparent;
            this.browserTabPage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.browserTabPage.Controls.Add(this.browserTabPagePanel);
            this.browserTabPage.HorizontalScrollbarBarColor = true;
            this.browserTabPage.HorizontalScrollbarHighlightOnWheel = false;
            this.browserTabPage.HorizontalScrollbarSize = 10;
            this.browserTabPage.Location = new System.Drawing.Point(4, 44);
            this.browserTabPage.Name = "browserTabPage";
            this.browserTabPage.Size = new System.Drawing.Size(870, 550);
            this.browserTabPage.TabIndex = 5;
            this.browserTabPage.Text = "Available Mods";
            this.browserTabPage.UseCustomBackColor = true;
            this.browserTabPage.VerticalScrollbarBarColor = true;
            this.browserTabPage.VerticalScrollbarHighlightOnWheel = false;
            this.browserTabPage.VerticalScrollbarSize = 10;
            // 
            // browserTabPagePanel
            // 
            this.browserTabPagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browserTabPagePanel.BackColor = System.Drawing.Color.DarkCyan;
            this.browserTabPagePanel.Controls.Add(this.searchTextBox);
            this.browserTabPagePanel.Controls.Add(this.masterLayoutPanel);
            this.browserTabPagePanel.Controls.Add(this.showInstalledRadioButton);
            this.browserTabPagePanel.Controls.Add(this.showAvailableRadioButton);
            this.browserTabPagePanel.Controls.Add(this.showAllRadioButton);
            this.browserTabPagePanel.Location = new System.Drawing.Point(0, 1);
            this.browserTabPagePanel.Name = "browserTabPagePanel";
            this.browserTabPagePanel.Size = new System.Drawing.Size(870, 550);
            this.browserTabPagePanel.TabIndex = 2;
            // 
            // searchTextBox
            // 
            this.searchTextBox.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.searchTextBox.Location = new System.Drawing.Point(288, 12);
            this.searchTextBox.Name = "searchTextBox";
            this.searchTextBox.Size = new System.Drawing.Size(159, 27);
            this.searchTextBox.TabIndex = 63;
            this.searchTextBox.Text = "Search for a mod...";
            this.searchTextBox.TextChanged += new System.EventHandler(this.searchTextBox_TextChanged);
            // 
            // masterLayoutPanel
            // 
            this.masterLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.masterLayoutPanel.ColumnCount = 1;
            this.masterLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.masterLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.masterLayoutPanel.Controls.Add(this.browserLayoutPanel, 0, 0);
            this.masterLayoutPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.AddColumns;
            this.masterLayoutPanel.Location = new System.Drawing.Point(-1, 54);
            this.masterLayoutPanel.Name = "masterLayoutPanel";
            this.masterLayoutPanel.RowCount = 1;
            this.masterLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.masterLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.masterLayoutPanel.Size = new System.Drawing.Size(873, 484);
            this.masterLayoutPanel.TabIndex = 62;
            // 
            // browserLayoutPanel
            // 
            this.browserLayoutPanel.AutoScroll = true;
            this.browserLayoutPanel.AutoScrollMinSize = new System.Drawing.Size(100, 0);
            this.browserLayoutPanel.BackColor = System.Drawing.Color.DimGray;
            this.browserLayoutPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.browserLayoutPanel.ColumnCount = 1;
            this.browserLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.browserLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.browserLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browserLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.browserLayoutPanel.Name = "browserLayoutPanel";
            this.browserLayoutPanel.RowCount = 1;
            this.browserLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.browserLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.browserLayoutPanel.Size = new System.Drawing.Size(867, 478);
            this.browserLayoutPanel.TabIndex = 58;
            // 
            // showInstalledRadioButton
            // 
            this.showInstalledRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.showInstalledRadioButton.AutoSize = true;
            this.showInstalledRadioButton.FlatAppearance.CheckedBackColor = System.Drawing.Color.Silver;
            this.showInstalledRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showInstalledRadioButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.showInstalledRadioButton.Location = new System.Drawing.Point(187, 12);
            this.showInstalledRadioButton.Name = "showInstalledRadioButton";
            this.showInstalledRadioButton.Size = new System.Drawing.Size(95, 27);
            this.showInstalledRadioButton.TabIndex = 61;
            this.showInstalledRadioButton.Text = "Show Installed";
            this.showInstalledRadioButton.UseVisualStyleBackColor = true;
            this.showInstalledRadioButton.CheckedChanged += new System.EventHandler(this.showInstalledRadioButton_CheckedChanged);
            // 
            // showAvailableRadioButton
            // 
            this.showAvailableRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.showAvailableRadioButton.AutoSize = true;
            this.showAvailableRadioButton.FlatAppearance.CheckedBackColor = System.Drawing.Color.Silver;
            this.showAvailableRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showAvailableRadioButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.showAvailableRadioButton.Location = new System.Drawing.Point(82, 12);
            this.showAvailableRadioButton.Name = "showAvailableRadioButton";
            this.showAvailableRadioButton.Size = new System.Drawing.Size(99, 27);
            this.showAvailableRadioButton.TabIndex = 60;
            this.showAvailableRadioButton.Text = "Show Available";
            this.showAvailableRadioButton.UseVisualStyleBackColor = true;
            this.showAvailableRadioButton.CheckedChanged += new System.EventHandler(this.showAvailableRadioButton_CheckedChanged);
            // 
            // showAllRadioButton
            // 
            this.showAllRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.showAllRadioButton.AutoSize = true;
            this.showAllRadioButton.FlatAppearance.CheckedBackColor = System.Drawing.Color.Silver;
            this.showAllRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showAllRadioButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.showAllRadioButton.Location = new System.Drawing.Point(11, 12);
            this.showAllRadioButton.Name = "showAllRadioButton";
            this.showAllRadioButton.Size = new System.Drawing.Size(65, 27);
            this.showAllRadioButton.TabIndex = 59;
            this.showAllRadioButton.Text = "Show All";
            this.showAllRadioButton.UseVisualStyleBackColor = true;
            this.showAllRadioButton.CheckedChanged += new System.EventHandler(this.showAllRadioButton_CheckedChanged);
            // 
            // componentsTabPage
            // 
            this.componentsTabPage.BackColor = System.Drawing.Color.DimGray;
            this.componentsTabPage.Controls.Add(this.loadComponentButton);
            this.componentsTabPage.Controls.Add(this.componentInformationPanel);
            this.componentsTabPage.Controls.Add(this.installedComponentListBox);
            this.componentsTabPage.HorizontalScrollbarBarColor = true;
            this.componentsTabPage.HorizontalScrollbarHighlightOnWheel = false;
            this.componentsTabPage.HorizontalScrollbarSize = 10;
            this.componentsTabPage.Location = new System.Drawing.Point(4, 35);
            this.componentsTabPage.Name = "componentsTabPage";
            this.componentsTabPage.Size = new System.Drawing.Size(870, 559);
            this.componentsTabPage.TabIndex = 6;
            this.componentsTabPage.Text = "Manage Components";
            this.componentsTabPage.UseCustomBackColor = true;
            this.componentsTabPage.VerticalScrollbarBarColor = true;
            this.componentsTabPage.VerticalScrollbarHighlightOnWheel = false;
            this.componentsTabPage.VerticalScrollbarSize = 10;
            // 
            // loadComponentButton
            // 
            this.loadComponentButton.BackColor = System.Drawing.Color.LightGray;
            this.loadComponentButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.loadComponentButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.loadComponentButton.FontSize = MetroFramework.MetroButtonSize.Medium;
            this.loadComponentButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.loadComponentButton.Location = new System.Drawing.Point(137, 5);
            this.loadComponentButton.Name = "loadComponentButton";
            this.loadComponentButton.Size = new System.Drawing.Size(85, 22);
            this.loadComponentButton.TabIndex = 16;
            this.loadComponentButton.Text = "Load";
            this.loadComponentButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.loadComponentButton.UseSelectable = true;
            this.loadComponentButton.Click += new System.EventHandler(this.loadComponentButton_Click);
            // 
            // componentInformationPanel
            // 
            this.componentInformationPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.componentInformationPanel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.componentInformationPanel.Location = new System.Drawing.Point(228, 5);
            this.componentInformationPanel.Name = "componentInformationPanel";
            this.componentInformationPanel.Size = new System.Drawing.Size(633, 468);
            this.componentInformationPanel.TabIndex = 15;
            // 
            // installedComponentListBox
            // 
            this.installedComponentListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.installedComponentListBox.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.installedComponentListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.installedComponentListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.installedComponentListBox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.installedComponentListBox.ForeColor = System.Drawing.Color.White;
            this.installedComponentListBox.FormattingEnabled = true;
            this.installedComponentListBox.ItemHeight = 21;
            this.installedComponentListBox.Location = new System.Drawing.Point(7, 33);
            this.installedComponentListBox.Name = "installedComponentListBox";
            this.installedComponentListBox.Size = new System.Drawing.Size(215, 441);
            this.installedComponentListBox.TabIndex = 14;
            this.installedComponentListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.installedComponentListBox_DrawItem);
            this.installedComponentListBox.SelectedIndexChanged += new System.EventHandler(this.installedComponentListBox_SelectedIndexChanged);
            this.installedComponentListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.installedComponentListBox_MouseDown);
            // 
            // pluginsTabPage
            // 
            this.pluginsTabPage.BackColor = System.Drawing.Color.DimGray;
            this.pluginsTabPage.Controls.Add(this.loadPluginButton);
            this.pluginsTabPage.Controls.Add(this.pluginListBox);
            this.pluginsTabPage.HorizontalScrollbarBarColor = true;
            this.pluginsTabPage.HorizontalScrollbarHighlightOnWheel = false;
            this.pluginsTabPage.HorizontalScrollbarSize = 10;
            this.pluginsTabPage.Location = new System.Drawing.Point(4, 35);
            this.pluginsTabPage.Name = "pluginsTabPage";
            this.pluginsTabPage.Size = new System.Drawing.Size(870, 559);
            this.pluginsTabPage.TabIndex = 4;
            this.pluginsTabPage.Text = "Manage Plugins";
            this.pluginsTabPage.UseCustomBackColor = true;
            this.pluginsTabPage.VerticalScrollbarBarColor = true;
            this.pluginsTabPage.VerticalScrollbarHighlightOnWheel = false;
            this.pluginsTabPage.VerticalScrollbarSize = 10;
            // 
            // pluginListBox
            // 
            this.pluginListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pluginListBox.BackColor = System.Drawing.Color.DimGray;
            this.pluginListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pluginListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.pluginListBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pluginListBox.FormattingEnabled = true;
            this.pluginListBox.ItemHeight = 20;
            this.pluginListBox.Location = new System.Drawing.Point(8, 3);
            this.pluginListBox.Name = "pluginListBox";
            this.pluginListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.pluginListBox.Size = new System.Drawing.Size(667, 500);
            this.pluginListBox.TabIndex = 2;
            this.pluginListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.pluginListBox_DrawItem);
            // 
            // distributionLabel
            // 
            this.distributionLabel.AutoSize = true;
            this.distributionLabel.BackColor = System.Drawing.Color.Transparent;
            this.distributionLabel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.distributionLabel.Location = new System.Drawing.Point(12, 5);
            this.distributionLabel.Name = "distributionLabel";
            this.distributionLabel.Size = new System.Drawing.Size(132, 25);
            this.distributionLabel.TabIndex = 0;
            this.distributionLabel.Text = "Mod Manager";
            // 
            // accessLevelLabel
            // 
            this.accessLevelLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.accessLevelLabel.BackColor = System.Drawing.Color.Transparent;
            this.accessLevelLabel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.accessLevelLabel.ForeColor = System.Drawing.Color.DarkSeaGreen;
            this.accessLevelLabel.Location = new System.Drawing.Point(542, 5);
            this.accessLevelLabel.Name = "accessLevelLabel";
            this.accessLevelLabel.Size = new System.Drawing.Size(324, 25);
            this.accessLevelLabel.TabIndex = 10;
            this.accessLevelLabel.Text = "Access Level";
            this.accessLevelLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.BackColor = System.Drawing.Color.LightGray;
            this.CancelButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.CancelButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.CancelButton.FontSize = MetroFramework.MetroButtonSize.Medium;
            this.CancelButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
            this.CancelButton.Location = new System.Drawing.Point(781, 637);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(85, 22);
            this.CancelButton.TabIndex = 9;
            this.CancelButton.Text = "Close";
            this.CancelButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.CancelButton.UseSelectable = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // GUIModManager
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.DarkSlateGray;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(878, 671);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.distributionLabel);
            this.Controls.Add(this.accessLevelLabel);
            this.Controls.Add(this.CancelButton);
            this.DoubleBuffered = true;
            this.DropShadow = true;
            this.MinimumSize = new System.Drawing.Size(500, 500);
            this.Name = "GUIModManager";
            this.Text = "Mod Manager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GUIModManager_FormClosing);
            this.installedComponentContextMenu.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.browserTabPage.ResumeLayout(false);
            this.browserTabPagePanel.ResumeLayout(false);
            this.browserTabPagePanel.PerformLayout();
            this.masterLayoutPanel.ResumeLayout(false);
            this.componentsTabPage.ResumeLayout(false);
            this.pluginsTabPage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private ToolTip toolTip1;
        private Label distributionLabel;
        private MetroFramework.Controls.MetroButton CancelButton;
        private Label accessLevelLabel;
        /// <summary>
        /// EnterDockedMode disposes it after moving the browser panel out of it.
        /// </summary>
        private MetroFramework.Controls.MetroTabControl tabControl;
        /// <summary>
        /// The constructor sets this to null for users without developer or plugin-developer
        /// permission, and ListPlugins tests for that null.
        /// </summary>
        private MetroFramework.Controls.MetroTabPage pluginsTabPage;
        private MetroFramework.Controls.MetroButton loadPluginButton;
        private ListBox pluginListBox;
        /// <summary>
        /// Shared by the component and plugin loaders, which each set the title, filter, folder and
        /// file name before showing it.
        /// </summary>
        private OpenFileDialog openFileDialog;
        private MetroFramework.Controls.MetroTabPage browserTabPage;
        /// <summary>
        /// Nulled by the constructor for standard users, and LoadInstalledComponentList returns
        /// early when it is null.
        /// </summary>
        private MetroFramework.Controls.MetroTabPage componentsTabPage;
        private ListBox installedComponentListBox;
        private Panel componentInformationPanel;
        private MetroFramework.Controls.MetroButton loadComponentButton;
        private ContextMenuStrip installedComponentContextMenu;
        private ToolStripMenuItem componentRemoveToolStripMenuItem;
        private ToolStripMenuItem componentDisableToolStripMenuItem;
        private Panel browserTabPagePanel;
        /// <summary>
        /// Holds only GUIModCompactView rows; several loops in this file cast every child to that
        /// type.
        /// </summary>
        private TableLayoutPanel browserLayoutPanel;
        private TableLayoutPanel masterLayoutPanel;
        /// <summary>
        /// Public, and named as the constructor's radioButtonToCheck values expect. Checking any of
        /// the three from outside starts a listing through its CheckedChanged handler.
        /// </summary>
        public RadioButton showInstalledRadioButton;
        public RadioButton showAvailableRadioButton;
        public RadioButton showAllRadioButton;
        /// <summary>
        /// Its text becomes the search filter unless it equals the placeholder.
        /// </summary>
        private TextBox searchTextBox;
    }
}

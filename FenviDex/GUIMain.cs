/*
 * Builds the application's main window and routes its menu and window events to Core. The
 * constructor finishes the designer layout, themes the menu strip and its drop-downs, records
 * where the update label sits, and creates a GUIMainMenu bound to this form. Other code then docks
 * client forms into hostPanel and adds or removes items under the top-level menus through paired
 * Add/Remove methods. Helper setters and getters move control access onto the owning thread with
 * Invoke, so background work can report through ShowUpdateText, ShowError and HideUpdateText. Size
 * and location events keep the GUIMainMenu's size and position in step with the form.
 */
using System;
using System.Threading.Tasks;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using static FenviDex.Theme;

namespace FenviDex
{
    public partial class GUIMain : GUIForm
    {
		/// <summary>
		/// Receives every menu action and several window events; assigned once in the constructor,
		/// and the Activated handler still checks it for null.
		/// </summary>
		private readonly Core m_corePtr;

		/// <summary>
		/// Created after Initialize() and kept for the form's life; SetMainMenuStats copies this
		/// form's Width and Height into it as its full-open size.
		/// </summary>
		private readonly GUIMainMenu m_mainMenu;

		/// <summary>
		/// Update checks currently running. UpdateCheckManagement waits on all of them before
		/// starting another, and locks the list while adding or removing.
		/// </summary>
		private readonly List<Task> m_tasks = new List<Task>();

		/// <summary>
		/// When false, SizeChanged still moves the GUIMainMenu but no longer pushes the new form
		/// size into it.
		/// </summary>
		private bool m_allowAutomaticMenuUpdates = true;

		// The update label's distance from the bottom-right corner, for Mono (see ShowUpdateText).
		private readonly Size m_updatingLabelDistance;

		/// <summary>
		/// Order matters here: the label gap is measured from the untouched designer layout, the
		/// strip's renderer is set before it is copied to each drop-down, and m_mainMenu must exist
		/// before SetMainMenuStats reads it.
		/// </summary>
		public GUIMain(Core core)
		{
			InitializeComponent();
			// With the designer values, a 700x384 client area and a label at (512, 368) sized
			// 176x15, the gap is 700 - 688 = 12 wide and 384 - 383 = 1 high.
			m_updatingLabelDistance = new Size(this.ClientSize.Width - updatingLabel.Right, this.ClientSize.Height - updatingLabel.Bottom);
			DrawPrettySubControls();

			// Some color schemes specify showing this margin, we want to remove it.
			((ToolStripDropDownMenu)fileToolStripMenuItem.DropDown).ShowImageMargin = false;
			((ToolStripDropDownMenu)toolsToolStripMenuItem.DropDown).ShowImageMargin = false;
			((ToolStripDropDownMenu)modsToolStripMenuItem.DropDown).ShowImageMargin = false;
			((ToolStripDropDownMenu)helpToolStripMenuItem.DropDown).ShowImageMargin = false;

			// The loop below casts every top-level item to ToolStripMenuItem; at this point the
			// strip holds only the five designer menu items.
			this.mainMenuStrip.Renderer = new CustomToolStripRenderer();
			// Mono's drop-downs keep the default renderer rather than their menu's
			// (Windows hands it on), which leaves the themed light item text on a light background.
			foreach (ToolStripMenuItem item in mainMenuStrip.Items)
				item.DropDown.Renderer = mainMenuStrip.Renderer;

			m_corePtr = core;
			this.versionLabel.Text = "FenviDex 0.11.0.9";
			Initialize();

			m_mainMenu = new GUIMainMenu(this);

			// This is code specific to the base GUIMain only.
			this.SetSchemeForBaseFormOnly();

			this.AddMouseEnterButtonVisible(new Control[]
			{
				this.mainMenuStrip,
				this.updatingLabel,
				this.hostPanel,
			});

			this.AddMouseLeaveButtonVisible(new Control[]
			{
				this.mainMenuStrip,
				this.updatingLabel,
				this.hostPanel,
			});

			this.HideTopRightButtons();

			// Mirrors the global D3D setting into the check item; CheckOnClick then toggles it,
			// and the Click handler passes the new state on to Core.
			this.inGameOverlayToolStripMenuItem.Checked = GlobalVariables.enableD3D;

			this.DisplayModManager();
			this.SetMainMenuStats();

			// Detaches the base form's MouseDown handler from the label and attaches
			// updatingLabel_Click instead.
			this.updatingLabel.MouseDown -= this.Form_MouseDown;
			this.updatingLabel.Click += updatingLabel_Click;
		}

		/// <summary>
		/// Lets callers stop SizeChanged from resizing the GUIMainMenu; its position is still
		/// updated.
		/// </summary>
		public void AllowAutomaticMenuUpdates(bool val)
		{
			m_allowAutomaticMenuUpdates = val;
		}

		#region Main Menu

		private void UpdateMainMenu()
		{
			m_mainMenu.UpdateLocation();
		}

		/// <summary>
		/// Does nothing once the menu is null or disposed; otherwise makes this form its owner
		/// before opening it with OpenMenu(true).
		/// </summary>
		public void ShowMainMenu()
		{
			if (!m_mainMenu.IsNotNullOrDisposed())
			{
				return;
			}

			m_mainMenu.Owner = this;
			m_mainMenu.OpenMenu(true);
		}

		public void HideMainMenu()
		{
			m_mainMenu.CloseMenu();
		}

		/// <summary>
		/// Ties the menu's visibility to the base class's m_mouseHover flag, skipping a disposed
		/// menu.
		/// </summary>
		private void SetMainMenuVisibility()
		{
			if (m_mainMenu.IsNotNullOrDisposed())
			{
				m_mainMenu.Visible = m_mouseHover;
			}
		}

		public GUIMainMenu GetMainMenu()
		{
			return m_mainMenu;
		}

		/// <summary>
		/// Copies the form's outer Width and Height, not its ClientSize, into the menu. With
		/// forceUpdate it also calls CancelAnimationAndSetSize, which SizeChanged requests on every
		/// resize.
		/// </summary>
		public void SetMainMenuStats(bool forceUpdate = false)
		{
			GUIMainMenu mainMenu = GetMainMenu();
			if (mainMenu.IsNotNullOrDisposed())
			{
				mainMenu.FullOpenedWidth = this.Width;
				mainMenu.FullOpenedHeight = this.Height;
				if (forceUpdate)
				{
					mainMenu.CancelAnimationAndSetSize();
				}
			}
		}
		#endregion // Main Menu

		/// <summary>
		/// Raises this form's minimum size to fit the larger of hostPanel's and the client form's
		/// minimum in each dimension, then adds the height of everything outside hostPanel.
		/// Example: panel minimum 0x0, client minimum 500x250, form height 384 and panel height 341
		/// give a MinimumSize of 500 x 293. Width gets no extra margin.
		/// </summary>
		public void AddClientForm(GUIForm form)
		{
			// This will parent the client form to the GUIMain's hostPanel based on some rules.
			// We will adjust this forms minimum size according to the client forms.
			int minWidth = hostPanel.MinimumSize.Width;
			if (hostPanel.MinimumSize.Width < form.MinimumSize.Width)
			{
				minWidth = form.MinimumSize.Width;
			}

			int minHeight = hostPanel.MinimumSize.Height;
			if (hostPanel.MinimumSize.Height < form.MinimumSize.Height)
			{
				minHeight = form.MinimumSize.Height;
			}

			int nonHostHeight = Math.Abs(this.Height - hostPanel.Height);
			this.MinimumSize = new Size(minWidth, minHeight + nonHostHeight);

			this.SetSchemeForBaseFormOnly();

			// After the client form is added, the menu overlay and the strip are brought to the
			// front so the new form does not cover them.
			hostPanel.Controls.Add(form);

			m_mainMenu.BringToFront();
			mainMenuStrip.BringToFront();

			// We override the previously set MouseDown event and replace it on certain clientforms.
			this.AddMoveMouseEventDown(form, true);
		}

		/// <summary>
		/// Only detaches the form; the minimum size raised by AddClientForm stays as it was.
		/// </summary>
		public void RemoveClientForm(GUIForm form)
		{
			hostPanel.Controls.Remove(form);
		}

		#region GUIForm Overrides
		public void SetSchemeForBaseFormOnly()
		{
		}

		/// <summary>
		/// m_modManager is a single shared item, so the Contains check keeps its Click handler from
		/// being attached again on repeated calls.
		/// </summary>
		public void DisplayModManager()
		{
			if (modsToolStripMenuItem.DropDownItems.Contains(m_modManager))
			{
				return;
			}

			m_modManager.Size = new Size(152, 22);
			m_modManager.Click += new EventHandler(modManagerToolStripMenuItem_Click);

			modsToolStripMenuItem.DropDownItems.Add(m_modManager);
			UpdateControlScheme(mainMenuStrip);
		}

		/// <summary>
		/// Rules shared by every Add*Item method: null or already-present items are ignored, and a
		/// negative index appends. An index from 0 to Count-1 inserts before that item. An index at
		/// or past Count adds nothing, but the scheme is still re-applied. Example: with five
		/// top-level items, index 5 adds nothing, while -1 appends a sixth.
		/// </summary>
		public void AddMenuStripItem(ToolStripItem item, int index = -1)
		{
			if (item != null)
			{
				if (mainMenuStrip.Items.Contains(item))
				{
					return;
				}

				if (index < 0)
				{
					mainMenuStrip.Items.Add(item);
				}
				else if (index >= 0 && index < mainMenuStrip.Items.Count)
				{
					mainMenuStrip.Items.Insert(index, item);
				}

				// Runs UpdateControlScheme over the whole main strip rather than just the new
				// item.
				UpdateControlScheme(mainMenuStrip);
			}
		}

		/// <summary>
		/// Items that are not on the strip are ignored, so removing twice is harmless.
		/// </summary>
		public void RemoveMenuStripItem(ToolStripItem item)
		{
			if (mainMenuStrip.Items.Contains(item))
			{
				mainMenuStrip.Items.Remove(item);
			}
		}

		/// <summary>
		/// Same rules as AddMenuStripItem, applied to the File drop-down; the scheme is still
		/// re-applied to the whole main strip.
		/// </summary>
		public void AddFileItem(ToolStripItem item, int index = -1)
		{
			if (item != null)
			{
				if (fileToolStripMenuItem.DropDownItems.Contains(item))
				{
					return;
				}

				if (index < 0)
				{
					fileToolStripMenuItem.DropDownItems.Add(item);
				}
				else if (index >= 0 && index < fileToolStripMenuItem.DropDownItems.Count)
				{
					fileToolStripMenuItem.DropDownItems.Insert(index, item);
				}

				UpdateControlScheme(mainMenuStrip);
			}
		}

		public void RemoveFileItem(ToolStripItem item)
		{
			if (fileToolStripMenuItem.DropDownItems.Contains(item))
			{
				fileToolStripMenuItem.DropDownItems.Remove(item);
			}
		}

		/// <summary>
		/// Same rules as AddMenuStripItem, applied to the Overlay drop-down.
		/// </summary>
		public void AddOverlayItem(ToolStripItem item, int index = -1)
		{
			if (item != null)
			{
				if (overlayToolStripMenuItem.DropDownItems.Contains(item))
				{
					return;
				}

				if (index < 0)
				{
					overlayToolStripMenuItem.DropDownItems.Add(item);
				}
				else if (index >= 0 && index < overlayToolStripMenuItem.DropDownItems.Count)
				{
					overlayToolStripMenuItem.DropDownItems.Insert(index, item);
				}

				UpdateControlScheme(mainMenuStrip);
			}
		}

		public void RemoveOverlayItem(ToolStripItem item)
		{
			if (overlayToolStripMenuItem.DropDownItems.Contains(item))
			{
				overlayToolStripMenuItem.DropDownItems.Remove(item);
			}
		}

		public void AddToolsItem(ToolStripItem item, int index = -1)
		{
			if (item != null)
			{
				if (toolsToolStripMenuItem.DropDownItems.Contains(item))
				{
					return;
				}

				if (index < 0)
				{
					toolsToolStripMenuItem.DropDownItems.Add(item);
				}
				else if (index >= 0 && index < toolsToolStripMenuItem.DropDownItems.Count)
				{
					toolsToolStripMenuItem.DropDownItems.Insert(index, item);
				}

				UpdateControlScheme(mainMenuStrip);
			}
		}

		public void RemoveToolsItem(ToolStripItem item)
		{
			if (toolsToolStripMenuItem.DropDownItems.Contains(item))
			{
				toolsToolStripMenuItem.DropDownItems.Remove(item);
			}
		}

		/// <summary>
		/// Same rules as AddMenuStripItem, applied to the Mods drop-down, which already holds
		/// m_modManager from DisplayModManager.
		/// </summary>
		public void AddModItem(ToolStripItem item, int index = -1)
		{
			if (item != null)
			{
				if (modsToolStripMenuItem.DropDownItems.Contains(item))
				{
					return;
				}

				if (index < 0)
				{
					modsToolStripMenuItem.DropDownItems.Add(item);
				}
				else if (index >= 0 && index < modsToolStripMenuItem.DropDownItems.Count)
				{
					modsToolStripMenuItem.DropDownItems.Insert(index, item);
				}

				UpdateControlScheme(mainMenuStrip);
			}
		}

		public void RemoveModItem(ToolStripItem item)
		{
			if (modsToolStripMenuItem.DropDownItems.Contains(item))
			{
				modsToolStripMenuItem.DropDownItems.Remove(item);
			}
		}

		public void AddHelpItem(ToolStripItem item, int index = -1)
		{
			if (item != null)
			{
				if (helpToolStripMenuItem.DropDownItems.Contains(item))
				{
					return;
				}

				if (index < 0)
				{
					helpToolStripMenuItem.DropDownItems.Add(item);
				}
				else if (index >= 0 && index < helpToolStripMenuItem.DropDownItems.Count)
				{
					helpToolStripMenuItem.DropDownItems.Insert(index, item);
				}

				UpdateControlScheme(mainMenuStrip);
			}
		}

		public void RemoveHelpItem(ToolStripItem item)
		{
			if (helpToolStripMenuItem.DropDownItems.Contains(item))
			{
				helpToolStripMenuItem.DropDownItems.Remove(item);
			}
		}
		#endregion // GUIForm Overrides

		#region Drawing / Visual Functions

		private void DrawPrettySubControls()
		{
		}

		/// <summary>
		/// Called from a worker thread, it runs itself again through Invoke, which blocks the
		/// caller until the label has changed. Once the form is disposed it does nothing.
		/// </summary>
		public void ShowUpdateText(string text)
		{
			if (this.IsNotNullOrDisposed() && updatingLabel.InvokeRequired)
			{
				ShowUpdateTextCallback d = new ShowUpdateTextCallback(ShowUpdateText);
				this.Invoke(d, new object[] { text });
			}
			else if (this.IsNotNullOrDisposed())
			{
				// With the 700x384 client area, the 12x1 gap and a 176x15 label, the label lands
				// at (512, 368); a client area 100 pixels wider moves it 100 to the right.
				updatingLabel.Text = text;
				// Mono moves no hidden anchored control when the window is resized (Windows does),
				// so the label is put back in its bottom-right place before it shows.
				updatingLabel.Location = new Point(this.ClientSize.Width - m_updatingLabelDistance.Width - updatingLabel.Width, this.ClientSize.Height - m_updatingLabelDistance.Height - updatingLabel.Height);
				updatingLabel.Visible = true;
			}
		}

		/// <summary>
		/// Uses the same thread handling as ShowUpdateText, so the two can be called from any
		/// thread.
		/// </summary>
		public void HideUpdateText()
		{
			if (this.IsNotNullOrDisposed() && updatingLabel.InvokeRequired)
			{
				HideUpdateTextCallback d = new HideUpdateTextCallback(HideUpdateText);
				this.Invoke(d);
			}
			else if (this.IsNotNullOrDisposed())
			{
				updatingLabel.Visible = false;
			}
		}

		/// <summary>
		/// Goes through ShowUpdateText, so errors replace whatever status the label showed and may
		/// be reported from any thread.
		/// </summary>
		public void ShowError(string error)
		{
			this.ShowUpdateText("ERROR: " + error);
		}
		#endregion // Drawing / Visual Functions

        #region Control Helper Functions

		/// <summary>
		/// Every helper in this region follows one pattern. If the control needs invoking, the call
		/// repeats itself on the form's thread through this.Invoke; otherwise it sets the property
		/// directly. A disposed form makes the call do nothing.
		/// </summary>
		public void SetControlText(Control control, string text)
		{
			if (this.IsNotNullOrDisposed() && control.InvokeRequired)
			{
				SetControlTextCallBack d = new SetControlTextCallBack(SetControlText);
				this.Invoke(d, new object[] { control, text });
			}
			else if (this.IsNotNullOrDisposed())
			{
				control.Text = text;
			}
		}

		public void SetControlColor(Control control, Color color)
		{
			if (this.IsNotNullOrDisposed() && control.InvokeRequired)
			{
				SetControlForeColor d = new SetControlForeColor(SetControlColor);
				this.Invoke(d, new object[] { control, color });
			}
			else if (this.IsNotNullOrDisposed())
			{
				control.ForeColor = color;
			}
		}

		public void SetControlVisible(Control control, bool visible)
		{
			if (this.IsNotNullOrDisposed() && control.InvokeRequired)
			{
				SetControlVisibleCallBack d = new SetControlVisibleCallBack(SetControlVisible);
				this.Invoke(d, new object[] { control, visible });
			}
			else if (this.IsNotNullOrDisposed())
			{
				control.Visible = visible;
			}
		}

		public void SetControlEnable(Control control, bool enable)
		{
			if (this.IsNotNullOrDisposed() && control.InvokeRequired)
			{
				SetControlEnableCallBack d = new SetControlEnableCallBack(SetControlEnable);
				this.Invoke(d, new object[] { control, enable });
			}
			else if (this.IsNotNullOrDisposed())
			{
				control.Enabled = enable;
			}
		}

		/// <summary>
		/// ToolStripMenuItem is not a Control, so the thread check uses its current parent strip;
		/// an item with no parent is set directly on the calling thread.
		/// </summary>
		public void SetToolStripCheckedState(ToolStripMenuItem item, bool val)
		{
			if (this.IsNotNullOrDisposed() && item.GetCurrentParent() != null && item.GetCurrentParent().InvokeRequired)
			{
				SetToolStripCallBack d = new SetToolStripCallBack(SetToolStripCheckedState);
				this.Invoke(d, new object[] { item, val });
			}
			else if (this.IsNotNullOrDisposed())
			{
				item.Checked = val;
			}
		}

		public void SetToolStripEnabled(ToolStripMenuItem item, bool enabled)
		{
			if (this.IsNotNullOrDisposed() && item.GetCurrentParent() != null && item.GetCurrentParent().InvokeRequired)
			{
				SetToolStripCallBack d = new SetToolStripCallBack(SetToolStripEnabled);
				this.Invoke(d, new object[] { item, enabled });
			}
			else if (this.IsNotNullOrDisposed())
			{
				item.Enabled = enabled;
			}
		}

		/// <summary>
		/// Returns 0 when the form is disposed, which callers cannot tell apart from a selected
		/// first item.
		/// </summary>
		public int GetSelectedComboBoxIndex(ComboBox box)
		{
			if (this.IsNotNullOrDisposed() && box.InvokeRequired)
			{
				GetSelectedIndexInvoke d = new GetSelectedIndexInvoke(GetSelectedComboBoxIndex);
				return (int)this.Invoke(d, new object[] { box });
			}
			else if (this.IsNotNullOrDisposed())
			{
				return box.SelectedIndex;
			}

			return 0;
		}

		/// <summary>
		/// Returns null when the form is disposed, the same value as an empty selection.
		/// </summary>
		public object GetSelectedComboBoxItem(ComboBox box)
		{
			if (this.IsNotNullOrDisposed() && box.InvokeRequired)
			{
				GetSelectedItem d = new GetSelectedItem(GetSelectedComboBoxItem);
				return this.Invoke(d, new object[] { box });
			}
			else if (this.IsNotNullOrDisposed())
			{
				return box.SelectedItem;
			}

			return null;
		}

		/// <summary>
		/// Returns the box's live Items collection, not a copy, or null once the form is disposed.
		/// </summary>
		public ComboBox.ObjectCollection GetComboBoxItems(ComboBox box)
		{
			if (this.IsNotNullOrDisposed() && box.InvokeRequired)
			{
				GetItems d = new GetItems(GetComboBoxItems);
				return (ComboBox.ObjectCollection)this.Invoke(d, new object[] { box });
			}
			else if (this.IsNotNullOrDisposed())
			{
				return box.Items;
			}

			return null;
		}
		#endregion Control Helper Functions

		/// <summary>
		/// Waits for every recorded check, starts a new one through Core, keeps it in m_tasks until
		/// it finishes, then removes it. Being async void, it gives callers nothing to await, and
		/// its exceptions go to the synchronization context.
		/// </summary>
		private async void UpdateCheckManagement(bool displayDialogue, bool showNoNewUpdates = false)
		{
			await Task.WhenAll(m_tasks);

			Task updateCheck;

			lock(m_tasks)
			{
				m_tasks.Add(updateCheck = m_corePtr.UpdateCheck(displayDialogue, showNoNewUpdates));
			}

			// Task.Run with a task-returning lambda unwraps it, so this await lasts until the
			// update check itself completes.
			await Task.Run(() => { return updateCheck; });

			lock (m_tasks)
			{
				m_tasks.Remove(updateCheck);
			}
		}

		/// <summary>
		/// Setting Checked in code does not raise Click, so Core is not told of this change.
		/// </summary>
		public void CheckInGameOverlay(bool val)
		{
			this.inGameOverlayToolStripMenuItem.Checked = val;
		}

		public bool InGameOverlayCheckState()
		{
			return this.inGameOverlayToolStripMenuItem.Checked;
		}

		#region Events
		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				GlobalLog.Log("Program quitting");
				RecursionMain.Shutdown(false);
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs evt)
		{
			try
			{
				m_corePtr.OpenAboutPage();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}

        /// <summary>
        /// Clears Core's reference to this form first, then reads the placement from the window
        /// handle while it still exists; GUIMain_Load restores it from the same global.
        /// </summary>
        private void GUIMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				m_corePtr.ClearGUIMain();

				this.TSExecuteMethod(new MethodInvoker(delegate
				{
					// Save our current window placement
					GlobalVariables.mainFormPlacement = WindowPlacement.GetPlacement(this.Handle);
				}));
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}

		private void updateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				m_corePtr.OpenDistribution();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}

		private void modManagerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				m_corePtr.OpenModManager();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}

        private void logoutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				m_corePtr.LogOut();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}

		private void eventLogGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			try
			{
				ShowUpdateText("DG ERR: " + e.Context.ToString());
				e.ThrowException = false;
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}

		private void forumsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start(GlobalFunctions.RECURSION_FORUMS);
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}

		private void wikiToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start(GlobalFunctions.RECURSION_WIKI);
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}

		private void getOverlaysToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start("https://community.example/forumdisplay.php?17-Overlay-Graphics");
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}
		#endregion // Events

		#region Base Class Events

		/// <summary>
		/// Runs this.Close() when the base form's minimize button is clicked.
		/// </summary>
		protected override void minimizeButton_Click(object sender, EventArgs e)
		{
			try
			{
				this.Close();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}

		/// <summary>
		/// The base form's exit button calls ExitApplication(true) on Core.
		/// </summary>
		protected override void exitButton_Click(object sender, EventArgs e)
		{
			try
			{
				m_corePtr.ExitApplication(true);
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}
		#endregion Base Class Events

		/// <summary>
		/// Because CheckOnClick is set, Checked already holds the toggled value when Click runs.
		/// </summary>
		private void inGameOverlayToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				m_corePtr.EnableOrDisableD3DOverlay(this.inGameOverlayToolStripMenuItem.Checked);
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}

		private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				m_corePtr.OpenConfigurationMenu();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}

		/// <summary>
		/// The menu is always moved; its size is forced to match only while automatic menu updates
		/// are allowed.
		/// </summary>
		private void GUIMain_SizeChanged(object sender, EventArgs e)
		{
			try
			{
				DrawPrettySubControls();
				UpdateMainMenu();

				if (m_allowAutomaticMenuUpdates)
				{
					SetMainMenuStats(true);
				}
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}

		/// <summary>
		/// Runs Core's managed auto-updates on every activation, so each return of focus to the
		/// window repeats the call.
		/// </summary>
		private void GUIMain_Activated(object sender, EventArgs e)
		{
			try
			{
				if (m_corePtr != null)
				{
					m_corePtr.RunManagedAutoUpdates();
				}
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}

		/// <summary>
		/// Opens the distribution page only while an update is in progress or a restart is
		/// required; other clicks are ignored.
		/// </summary>
		private void updatingLabel_Click(object sender, EventArgs e)
		{
			try
			{
				if (GlobalVariables.network.distribution.IsUpdateInProgress() ||
					GlobalVariables.network.distribution.ProgramRestartRequired())
				{
					m_corePtr.OpenDistribution();
				}
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}

		/// <summary>
		/// Plugin menus are loaded and the saved placement is restored before ShowMainMenu opens
		/// the menu against the final window.
		/// </summary>
		private void GUIMain_Load(object sender, EventArgs e)
		{
			try
			{
				if (!this.IsNotNullOrDisposed())
				{
					return;
				}

				this.SetSchemeForBaseFormOnly();
				GlobalVariables.pluginManager.LoadPluginMainFormMenus();

				// Load our last window placement
				WindowPlacement.SetPlacement(this.Handle, GlobalVariables.mainFormPlacement);

				ShowMainMenu();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}

		/// <summary>
		/// Moves the GUIMainMenu along with the window.
		/// </summary>
		private void GUIMain_LocationChanged(object sender, EventArgs e)
		{
			try
			{
				UpdateMainMenu();
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(this, ex);
			}
		}
	}
}

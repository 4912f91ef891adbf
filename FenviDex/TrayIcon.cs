using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Forms;
using static FenviDex.Network;

namespace FenviDex
{
  public class TrayIcon
  {
    private readonly Core m_corePtr;                                       //Reference to main core for reloading
    private readonly NotifyIcon m_notifyIcon;                              //Tray icon
    private CustomContextMenuStrip m_contextMenu;                          //Tray icon context strip
    private ToolStripMenuItem openMenuItem;                                //Context menu item
    private ToolStripMenuItem optionsMenuItem;                             //Context menu item
    private ToolStripMenuItem updateMenuItem;                              //Context menu item
    private ToolStripMenuItem closeMenuItem;                               //Context menu item 
    private ToolTip toolTip = new ToolTip();                               //Handles balloon tips
    private readonly List<Task> m_tasks = new List<Task>();                //List of tasks currently being handled.

    private bool m_newVersionInfo = false;                                 //Has a new version has been found
    private bool m_initialized = false;                                    //has been shown
    private bool m_balloonShown = false;                                   //Is our tool tip shown
    private bool m_showUpdateNotes = false;                                //Should we open patchnotes on click

    /// <summary>
    /// TrayIcon: Add tray icon to index tray, and initialize with o generic tray icon.
    /// </summary>
    public TrayIcon(Core core)
    {
      m_corePtr = core;
      m_notifyIcon = new NotifyIcon
      {
        Icon = Properties.Resources.RecursionIcon
      };

      // The hover text is set before the icon becomes visible, so it shows from the icon's first
      // appearance.
      RestoreDefaultHoverText();

      m_notifyIcon.Visible = true;
      m_notifyIcon.BalloonTipShown += notifyIcon_BalloonTipShown;
      m_notifyIcon.BalloonTipClosed += notifyIcon_BalloonTipClosed;
      InitializeContextMenu();
      m_notifyIcon.ContextMenuStrip = m_contextMenu;
    }
    /// <summary>
    /// Registers the double click handler and rebuilds the context menu once.
    /// </summary>
    public void Initialize()
    {
      // Guards the DoubleClick subscription so repeated calls attach the handler only once.
      if (!m_initialized)
      {
        m_notifyIcon.DoubleClick += trayIcon_DoubleClick;
        // This builds a new strip that replaces the one made in the constructor, so items added
        // through AddItemToContextMenu before this call are dropped. Add extra items only after
        // Initialize.
        m_contextMenu.Dispose();
        InitializeContextMenu();
        m_notifyIcon.ContextMenuStrip = m_contextMenu;
        
        m_initialized = true;
      }

    }
    /// <summary>
    /// Displays a tool tip on the tray icon for a updated version
    /// </summary>
    public void DisplayUpdateNotification()
    {
      // The click handler is attached only when no notice is pending, so repeated notices do not
      // stack handlers and start the updater more than once per click.
      if (!m_newVersionInfo && !m_showUpdateNotes)
      {
        m_notifyIcon.BalloonTipClicked += notifyIcon_BalloonTipClicked;
      }
      m_newVersionInfo = true;
      // The update notice asks for 30 seconds. The installed notice asks for 5.
      DisplayToolTip("FenviDex", "A new version is ready to install! Click to restart and update.", 30000);
    }
    /// <summary>
    /// Returns if we are initialized. Which means we have registered events and such.
    /// </summary>
    /// <returns></returns>
    public bool IsInitialized()
    {
      return m_initialized;
    }
    /// <summary>
    /// Displays a tool tip on the tray icon for a updated version if the user is notified, and has updated already.
    /// </summary>
    public void DisplayNewInstalledVersion()
    {
      // As for the update notice, the handler is attached only when no notice is pending.
      if (!m_newVersionInfo && !m_showUpdateNotes)
      {
        m_notifyIcon.BalloonTipClicked += notifyIcon_BalloonTipClicked;
      }
      m_showUpdateNotes = true;
      DisplayToolTip("FenviDex", "Updated to version 0.11.0.9 Click to read patch notes.", 5000);
    }
    /// <summary>
    /// Displays a tool tip above the tray icon with custom text.
    /// </summary>
    /// <param name="text"></param>
    public void DisplayToolTip(string title, string text, int timeout = 30000)
    {
      m_notifyIcon.BalloonTipTitle = title;
      m_notifyIcon.BalloonTipText = text;
      // The timeout is in milliseconds.
      m_notifyIcon.ShowBalloonTip(timeout);
    }
    /// <summary>
    /// Remove blance tip from tray icon
    /// </summary>
    public void RemoveToolTip()
    {
      m_showUpdateNotes = false;
      m_notifyIcon.BalloonTipClicked -= notifyIcon_BalloonTipClicked;
      m_newVersionInfo = false;
    }
    /// <summary>
    /// Simply set the hover text on the tray icon.
    /// </summary>
    public void RestoreDefaultHoverText()
    {
      m_notifyIcon.Text = "FenviDex\nVersion: 0.11.0.9";
    }
    /// <summary>
    /// Sets the tray icon boverride hover text on the tray icon.
    /// </summary>
    /// <param name="text"></param>
    public void SetHoverText(string text)
    {
      // NotifyIcon.Text in .NET Framework rejects text longer than 63 characters with an
      // ArgumentException.
      m_notifyIcon.Text = text;
    }
    /// <summary>
    /// Draws the tray icon context menu with the tray background image.
    /// </summary>
    private void DrawContextMenu()
    {
      ImageProcessing.DrawPrettyForm(m_contextMenu, Properties.Resources.TrayBG, ImageLayout.Stretch);
    }
    /// <summary>
    /// Builds the tray icon context menu and its items.
    /// </summary>
    private void InitializeContextMenu()
    {
      // The strip has no parent form, so it gets its own binding context. Other code can fetch it
      // through GetContextMenuBindingContext.
      m_contextMenu = new CustomContextMenuStrip
      {
        BindingContext = new BindingContext(),
        BackColor = System.Drawing.Color.Transparent
      };
      // This fires on both show and hide, so the background is redrawn and plugins are notified
      // each time.
      m_contextMenu.VisibleChanged += contextMenu_VisibleChanged;

      m_contextMenu.ShowImageMargin = false;
      m_contextMenu.ShowCheckMargin = false;

      m_contextMenu.Opacity = 0.9;
      m_contextMenu.Font = new System.Drawing.Font("Segoe UI", 9);

      //Menu Item Definitions
      openMenuItem = new ToolStripMenuItem
      {
        Name = "OpenMenuItem",
        Text = "Open"
      };

      openMenuItem.Click += openMenuItem_Click;
      optionsMenuItem = new ToolStripMenuItem
      {
        Name = "OptionsMenuItem",
        Text = "Options"
      };
      optionsMenuItem.Click += optionsMenuItem_Click;

      updateMenuItem = new ToolStripMenuItem
      {
        Name = "UpdateMenuItem",
        Text = "Update"
      };
      updateMenuItem.Click += updaterMenuItem_Click;

      closeMenuItem = new ToolStripMenuItem
      {
        Name = "CloseMenuItem",
        Text = "Exit"
      };
      closeMenuItem.Click += closeMenuItem_Click;
      m_contextMenu.Items.AddRange(new ToolStripItem[]
      {
        openMenuItem,
        optionsMenuItem,
        updateMenuItem,
        closeMenuItem
      });

    }

    public void AddItemToContextMenu(ToolStripItem item, int index = -1)
    {
      if (item == null) return;

      // A negative index appends. An index at or past the current count is ignored and the item is
      // not added.
      if (index < 0)
      {
        m_contextMenu.Items.Add(item);
      }
      else if (index >= 0 && index < m_contextMenu.Items.Count)
      {
        m_contextMenu.Items.Insert(index, item);
      }
    }

    public void RemoveItemFromContextMenu(ToolStripItem item)
    {
      m_contextMenu.Items.Remove(item);
    }
    /// <summary>
    /// Lets us get the binding context of the tray icon context menu. 
    /// </summary>
    /// <returns></returns>
    public BindingContext GetContextMenuBindingContext()
    {
      return m_contextMenu.BindingContext;
    }
    /// <summary>
    /// Returns if we need to invoke to control the tray icon context menu. 
    /// </summary>
    /// <returns></returns>
    public bool ContextMenuInvokeRequired()
    {
      return m_contextMenu.InvokeRequired;
    }
    /// <summary>
    /// Lets us invoke with the tray icon context menu from another thread.
    /// </summary>
    /// <returns></returns>
    public object InvokeContextMenu(Delegate method, params object[] args)
    {
      // Control.Invoke throws if the strip's window handle has not been created yet.
      return m_contextMenu.Invoke(method, args);
    }
    /// <summary>
    /// Shutdown of the icon
    /// </summary>
    public void Shutdown()
    {
      m_notifyIcon.DoubleClick -= trayIcon_DoubleClick;
      // The icon is hidden before disposal so it leaves the tray right away.
      m_notifyIcon.Visible = false;
      m_notifyIcon.Dispose();
      m_contextMenu.Dispose();
      // Reset so IsInitialized reports false after shutdown.
      m_initialized = false;
    }
    #region Context Menu
    /// <summary>
    /// Opens the main window and brings it to the front, unless the options menu is open.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void trayIcon_DoubleClick(Object sender, EventArgs e)
    {
      try
      {
        // The nullable comparison is false when the core is null, so a null core and an open
        // options menu both leave the main window alone.
        if (m_corePtr?.IsConfigurationMenuOpen() == false)
        {
          var gui = m_corePtr.OpenGUIMain();
          // The returned form is checked before it is brought to the front.
          if (gui.IsNotNullOrDisposed())
          {
            gui.BringToFront();
          }
        }
      }
      catch (Exception errorException)
      {
        ErrorHandling.HandleException(errorException);
      }
    }
    /// <summary>
    /// Opens the main window.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void openMenuItem_Click(Object sender, EventArgs e)
    {
      try
      {
        m_corePtr.OpenGUIMain();
      }
      catch (Exception errorException)
      {
        ErrorHandling.HandleException(errorException);
      }
    }
    /// <summary>
    /// Opens the options menu.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void optionsMenuItem_Click(Object sender, EventArgs e)
    {
      try
      {
        m_corePtr.OpenConfigurationMenu();
      }
      catch (Exception errorException)
      {
        ErrorHandling.HandleException(errorException);
      }
    }
    /// <summary>
    /// Starts the updater process.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void updaterMenuItem_Click(Object sender, EventArgs e)
    {
      try
      {
        m_corePtr.OpenDistribution();
      }
      catch (Exception errorException)
      {
        ErrorHandling.HandleException(errorException);
      }
    }
    /// <summary>
    /// Close the application now.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void closeMenuItem_Click(Object sender, EventArgs e)
    {
      try
      {
        RecursionMain.Shutdown(false);
      }
      catch (Exception errorException)
      {
        ErrorHandling.HandleException(errorException);
      }
    }
    /// <summary>
    /// Redraws the context menu and notifies the plugins when its visibility changes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected virtual void contextMenu_VisibleChanged(Object sender, EventArgs e)
    {
      try
      {
        DrawContextMenu();

        GlobalVariables.pluginManager.TrayContextMenuVisibilityChanged(sender, e);
      }
      catch (Exception errorException)
      {
        ErrorHandling.HandleException(errorException);
      }
    }
    /// <summary>
    /// When the tray icon balloon closes. NOT CLICKED.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void notifyIcon_BalloonTipClosed(Object sender, EventArgs e)
    {
      try
      {
        m_balloonShown = false;
        // A balloon that times out or is dismissed clears both flags and detaches the click
        // handler, so a later balloon shown with DisplayToolTip alone does nothing when clicked.
        RemoveToolTip();
      }
      catch (Exception errorException)
      {
        ErrorHandling.HandleException(errorException);
      }
    }
    /// <summary>
    /// Sets the balloon tip as shown.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void notifyIcon_BalloonTipShown(Object sender, EventArgs e)
    {
      try
      {
        m_balloonShown = true;
      }
      catch (Exception errorException)
      {
        ErrorHandling.HandleException(errorException);
      }
    }
    #endregion Context Menu

    /// <summary>
    /// When the tray icon balloon is clicked this is fired.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void notifyIcon_BalloonTipClicked(Object sender, EventArgs e)
    {
      try
      {
        // The update notice takes precedence when both flags are set. Installing wins over opening
        // the patch notes.
        if (m_newVersionInfo == true)
        {
          m_corePtr.InstallManagedAutoUpdates(Network.Distribution.UpdaterStartType.RestartClient);
          // Cleared so a later click on the same balloon does not start the updater again.
          m_newVersionInfo = false;
        }
        else if (m_showUpdateNotes == true)
        {
          m_corePtr.OpenChangeLog();
        }
      }
      catch (Exception errorException)
      {
        ErrorHandling.HandleException(errorException);
      }
    }
  }
}

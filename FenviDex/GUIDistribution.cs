/*
 * Runs the updater window. On construction it links itself to the shared distribution object,
 * requests a config, binds the pending-install list and adds a total progress control.
 * CheckForUIUpdates then adds one progress control for each download client whose order it has not
 * yet seen. The thread-safe helpers hand any control change made off the UI thread to the form's
 * Invoke, which reruns the same method on the UI thread. Closing the form undoes the restart
 * settings made in the constructor and unlinks the form from the distribution.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace FenviDex
{
    public partial class GUIDistribution : GUIForm
    {
        /// <summary>
        /// Orders that already have a progress control in tableLayoutPanel1. CheckForUIUpdates
        /// skips these, so calling it again adds no duplicates. ClearProgress empties this list
        /// along with the panel, so the next check rebuilds controls for every current client.
        /// </summary>
        private readonly List<Network.Distribution.fistrobutionOrdersOrder> m_viewedOrders = new List<Network.Distribution.fistrobutionOrdersOrder>();
        /// <summary>
        /// Held only around the test-and-set of m_msiCheckRunning in msiUpdateButton_Click.
        /// </summary>
        private readonly object m_msiLock = new object();
        private bool m_msiCheckRunning;
        /// <summary>
        /// The aggregate progress control, kept in totalProgressPanel and tied to totalOrderInfo
        /// rather than to a single order.
        /// </summary>
        private readonly GUIProgress m_totalProgress = new GUIProgress();

        public GUIDistribution()
        {
            InitializeComponent();

            Initialize();

            // Example: betaParticipate false gives "Production Updates". If it is true, a user
            // with AlphaTester permission gets "Alpha Updates" and any other user gets "Beta
            // Updates".
            var s = "Production Updates";
            if (GlobalVariables.betaParticipate)
                s = GlobalVariables.network.distribution.GetUser().HasPermission(Network.Distribution.User.Permission.AlphaTester)
                    ? "Alpha Updates"
                    : "Beta Updates";

            updateTypeLabel.Text = "Receiving " + s;

            // While the form is open, updates restart the client and prompt first.
            // GUIDistribution_FormClosing sets these back to DoNotRun and false.
            GlobalVariables.network.distribution.distributionUpdaterType = Network.Distribution.UpdaterStartType.RestartClient;
            GlobalVariables.network.distribution.promptOnRestart = true;

            Refresh(false);
            // The list box draws these entries itself in listBox_DrawItem, so each item must be an
            // order object.
            pendingListBox.DataSource = GlobalVariables.network.distribution.GetPendingInstalls();

            m_totalProgress = new GUIProgress();
            m_totalProgress.SetName("Total Progress");
            ShowProgress(m_totalProgress);
            // The total control goes in its own panel, not in tableLayoutPanel1, so ClearProgress
            // leaves it in place.
            AddProgressControl(totalProgressPanel, m_totalProgress);

            // Adds controls for any downloads that were already running when the form opened.
            CheckForUIUpdates();
        }

        public void ClearProgress()
        {
            ClearProgressPanels(tableLayoutPanel1);
            tableLayoutPanel1.AutoScroll = false;
            tableLayoutPanel1.AutoScroll = true;
            // Once this list is empty, CheckForUIUpdates treats every active order as new again.
            m_viewedOrders.Clear();
        }

        public void BeginInstall()
        {
            GlobalVariables.network.distribution.BeginInstall(RecursionMain.GetCore().GetD3D(), Network.Distribution.UpdaterStartType.RestartClient, true);
        }

        private void Refresh(bool fullInstall = false)
        {
            // Linking comes before the config request, so the form is registered with the
            // distribution before the request is made. This also relinks the form after
            // ClearDistributionUI has been called.
            GlobalVariables.network.distribution.LinkDistributionUI(this);
            GlobalVariables.network.distribution.RequestConfig(GlobalVariables.betaParticipate, fullInstall, false);
        }

        private void DeleteSelectedPendingOrders()
        {
            // The selection is copied first so that no order is deleted while SelectedItems is
            // still being enumerated.
            var orders = new List<Network.Distribution.fistrobutionOrdersOrder>();
            foreach (Network.Distribution.fistrobutionOrdersOrder order in pendingListBox.SelectedItems)
                orders.Add(order);

            foreach (var order in orders)
                GlobalVariables.network.distribution.DeletePendingOrder(order);

            // Runs once, after all deletions, and writes what is left of the pending list to disk.
            GlobalVariables.network.distribution.SaveOrdersToDisk(Network.Distribution.DISTRIBUTION_PENDING_FILES,
                GlobalVariables.network.distribution.GetPendingInstalls());
        }

        ////////////////////////////////
        // Thread-safe Form Updating //
        ////////////////////////////////

        public void AddProgressControl(Panel panel, GUIProgress progress)
        {
            // If this runs off the UI thread, Invoke reruns it on the UI thread, where
            // InvokeRequired is false and the else branch adds the control.
            if (panel.InvokeRequired)
            {
                AddProgressCallback d = AddProgressControl;
                Invoke(d, new object[] { panel, progress });
            }
            else
            {
                panel.Controls.Add(progress);
            }
        }

        public void ClearProgressPanels(Panel panel)
        {
            if (panel.InvokeRequired)
            {
                ClearProgressCallback d = ClearProgressPanels;
                Invoke(d, new object[] { panel });
            }
            else
            {
                panel.Controls.Clear();
            }
        }

        public void ShowProgress(GUIProgress progress)
        {
            if (progress.InvokeRequired)
            {
                ShowProgressCallback d = ShowProgress;
                Invoke(d, new object[] { progress });
            }
            else
            {
                progress.Show();
            }
        }

        ////////////////////////////////
        // In-Progress Update Control //
        ////////////////////////////////

        public void CheckForUIUpdates()
        {
            // The first call stores the caller's context. The constructor makes that call on the
            // UI thread, and orders without a context of their own take this one below.
            if (GlobalVariables.network.distribution.totalOrderInfo.context == null)
            {
                GlobalVariables.network.distribution.totalOrderInfo.context = SynchronizationContext.Current;
            }

            // The string arguments name the info members each control is tied to. N0 adds group
            // separators: for example, a size of 1234567 shows as "1,234,567" under an en-US
            // culture.
            m_totalProgress.SetPosition(GlobalVariables.network.distribution.totalOrderInfo.size.ToString("N0"),
                GlobalVariables.network.distribution.totalOrderInfo, "formattedSize");
            m_totalProgress.SetProgress(0, GlobalVariables.network.distribution.totalOrderInfo, "progress");

            // Iterating a copy keeps the loop from failing if the distribution adds or removes
            // clients while it runs.
            var webClients = new Dictionary<System.Net.WebClient, Network.Distribution.fistrobutionOrdersOrder>(GlobalVariables.network.distribution.GetWebClients());
            foreach (var client in webClients)
            {
                if (m_viewedOrders.Contains(client.Value))
                    continue;

                m_viewedOrders.Add(client.Value);

                if (client.Value.context == null)
                {
                    client.Value.context = GlobalVariables.network.distribution.totalOrderInfo.context;
                }

                var progress = new GUIProgress();
                progress.SetName(client.Value.name);
                progress.SetPosition(client.Value.size.ToString("N0"), client.Value, "formattedSize");
                progress.SetProgress(0,client.Value, "progress");

                AddProgressControl(tableLayoutPanel1, progress);
                ShowProgress(progress);
            }
        }

        ///////////////
        // GUI Stuff //
        ///////////////

        private void listBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                // A list box can raise DrawItem with index -1, for example when it is empty, so
                // there is nothing to draw.
                if (e.Index < 0) return;
                var order = (Network.Distribution.fistrobutionOrdersOrder)((ListBox)sender).Items[e.Index];

                // Highlight color
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    // Clears the Selected bit, which the test above has just shown is set, and
                    // supplies SlateGray as the back color. DrawBackground then paints SlateGray
                    // instead of the system highlight.
                    e = new DrawItemEventArgs(e.Graphics,
                        e.Font,
                        e.Bounds,
                        e.Index,
                        e.State ^ DrawItemState.Selected,
                        e.ForeColor,
                        System.Drawing.Color.SlateGray);
                }

                e.DrawBackground();

                using (var brush = new System.Drawing.SolidBrush(e.ForeColor))
                {
                    // The name fills the whole row. The restart type, shown as the RestartType
                    // enum name, starts 300 pixels in, and the raw size starts at 450, giving
                    // three columns.
                    e.Graphics.DrawString(order?.name, e.Font, brush, e.Bounds,
                        System.Drawing.StringFormat.GenericDefault);

                    if (order != null)
                    {
                        e.Graphics.DrawString(((Network.Distribution.RestartType)order.restart).ToString(), e.Font,
                            brush, e.Bounds.X + 300, e.Bounds.Y, System.Drawing.StringFormat.GenericDefault);
                        e.Graphics.DrawString(order.size.ToString(), e.Font,
                            brush, e.Bounds.X + 450, e.Bounds.Y, System.Drawing.StringFormat.GenericDefault);
                    }
                }

                e.DrawFocusRectangle();
            }
            catch (Exception exception)
            {
                ErrorHandling.HandleException(exception);
            }
        }

        /////////////////
        // Button Code //
        /////////////////

        private void updateCheckButton_Click(object sender, EventArgs e)
        {
            try
            {
                ClearProgress();
                Refresh(false);
            }
            catch (Exception exception)
            {
                ErrorHandling.HandleException(exception);
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                ErrorHandling.HandleException(exception);
            }
        }

        private void GUIDistribution_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Reverses the constructor's settings, so updates started after the window closes
                // do not restart the client or prompt.
                GlobalVariables.network.distribution.distributionUpdaterType = Network.Distribution.UpdaterStartType.DoNotRun;
                GlobalVariables.network.distribution.promptOnRestart = false;
                GlobalVariables.network.distribution.ClearDistributionUI();
                ClearProgress();
            }
            catch (Exception exception)
            {
                ErrorHandling.HandleException(exception);
            }
        }

        private void cancelUpdateButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Returns without asking when there are no active downloads and no update is in
                // progress.
                if (GlobalVariables.network.distribution.GetActiveDownloads().Count <= 0 &&
                    !GlobalVariables.network.distribution.IsUpdateInProgress())
                    return;

                if (MessageBox.Show("Cancel active downloads?", "FenviDex", MessageBoxButtons.YesNo)
                    != DialogResult.Yes) return;

                GlobalVariables.network.distribution.CancelDownloads();
                // After this the form is no longer linked. Refresh links it again, through Check
                // for Update or Repair Install.
                GlobalVariables.network.distribution.ClearDistributionUI();
                ClearProgress();
            }
            catch (Exception exception)
            {
                ErrorHandling.HandleException(exception);
            }
        }

        private void deletePendingButton_Click(object sender, EventArgs e)
        {
            try
            {
                DeleteSelectedPendingOrders();
            }
            catch (Exception exception)
            {
                ErrorHandling.HandleException(exception);
            }
        }

        private void installFilesButton_Click(object sender, EventArgs e)
        {
            try
            {
                BeginInstall();
            }
            catch (Exception exception)
            {
                ErrorHandling.HandleException(exception);
            }
        }

        private async void msiUpdateButton_Click(object sender, EventArgs e)
        {
            try
            {
                lock (m_msiLock)
                {
                    // The flag stops a second click from starting another check while the first is
                    // still awaited. It is cleared once UpdateCheck completes or throws.
                    if (m_msiCheckRunning)
                        return;
                    m_msiCheckRunning = true;
                }

                // The await sits outside the lock because C# does not allow await inside a lock
                // statement, so the flag carries the busy state across it. The last argument is
                // the negation of the box: with New Version Only checked, which is the default,
                // false is passed.
                await RecursionMain.GetCore().UpdateCheck(true, true, false, UpdateChecker.UpdateType.Any, !newVersionCheckBox.Checked);
                m_msiCheckRunning = false;
            }
            catch (Exception exception)
            {
                m_msiCheckRunning = false;
                ErrorHandling.HandleException(exception);
            }
        }

        private void repairInstallButton_Click(object sender, EventArgs e)
        {
            try
            {
                // If the user confirms, current downloads are cancelled and their controls cleared
                // first. Refresh(true) then requests the config with fullInstall set to true.
                if (MessageBox.Show("Re-install the entire program? This will download every file.", "FenviDex", MessageBoxButtons.YesNo) !=
                    DialogResult.Yes) return;
                
                GlobalVariables.network.distribution.CancelDownloads();
                ClearProgress();
                Refresh(true);
            }
            catch (Exception exception)
            {
                ErrorHandling.HandleException(exception);
            }
        }
    }
}

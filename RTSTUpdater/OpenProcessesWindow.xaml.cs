/*
 * Lists processes that lock files pending update and lets the user kill them one at a time or all
 * together. The window keeps the caller's dictionary, keyed by process id as text, and gives it to
 * one ProcessControl per entry. Killing goes through CloseProcess, which removes the entry from
 * that dictionary and the row from the panel, then closes the window once nothing is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static FenviDex.Updater;

namespace FenviDex
{
    public partial class OpenProcessesWindow : Window
    {
        /// <summary>
        /// Shared by reference, so removals here change the caller's dictionary too.
        /// </summary>
        private Dictionary<string, OpenProcess> m_openProcesses;

        public OpenProcessesWindow(Dictionary<string, OpenProcess> processes)
        {
            InitializeComponent();
            m_openProcesses = processes;
            SetUpProcessControls();
        }

        public void SetUpProcessControls()
        {
            // Cleared first so a refresh rebuilds the rows instead of adding duplicates.
            processStackPanel.Children.Clear();

            foreach (OpenProcess process in m_openProcesses.Values)
            {
                var control = new ProcessControl();
                control.SetProcess(process, m_openProcesses, this);
                processStackPanel.Children.Add(control);
            }
        }

        public void CloseProcess(OpenProcess openProcess, ProcessControl control)
        {
            if (openProcess == null)
                return;

            // Taken before Kill, because the dictionary is keyed by process id and the entry is
            // removed under this key.
            var key = openProcess.process.Id.ToString();

            try
            {
                openProcess.process.Kill();
            }
            catch (Exception x)
            {
                // Kill throws if the process has already exited; that case counts as closed, and
                // only a still-running process rethrows.
                if (!openProcess.process.HasExited)
                    throw x;
            }

            m_openProcesses?.Remove(key);

            if (control != null)
                processStackPanel.Children.Remove(control);

            if (m_openProcesses?.Count == 0)
                Close();
        }

        private void refreshButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var parentForm = Owner as MainWindow;

                if (parentForm != null)
                {
                    parentForm.RefreshProcesses();

                    // Sees a change only if the owner's refresh altered this same dictionary
                    // instance.
                    if (m_openProcesses.Count == 0)
                    {
                        Close();
                    }
                }

                SetUpProcessControls();
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_openProcesses.Count <= 0 ||
                    MessageBox.Show("Shutdown all listed processes?", "Recursion Updater",
                        MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return;

                // A copy, because CloseProcess removes entries from the dictionary, which would
                // break enumeration over its Values.
                var toClose = new List<OpenProcess>(m_openProcesses.Values.ToList());

                while (toClose.Count > 0)
                {
                    // A failing kill throws out of the loop, leaving later processes running and
                    // their rows shown.
                    CloseProcess(toClose[0], null);
                    toClose.RemoveAt(0);
                }

                // Needed because each CloseProcess call above got a null control and removed no
                // row.
                processStackPanel.Children.Clear();
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
        }
    }
}

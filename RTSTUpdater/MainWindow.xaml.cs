/*
 * Displays the updater's log and outcome, and collects the processes found holding files that the
 * install could not replace. The Updater calls AddLog, AddOpenProcess, ShowWarning,
 * ShowCompletedText and the Exception setter, mostly through the window's dispatcher. Both the
 * setter and ShowCompletedText end in Finish. Finish drops exited processes and shows
 * OpenProcessesWindow for the rest. When none remain it asks the updater to Retry the install;
 * otherwise it reveals a button that runs Finish again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;

namespace FenviDex
{
    public partial class MainWindow : Window, System.ComponentModel.INotifyPropertyChanged
    {
        private Updater m_updater;
        private Exception m_exception;

        /// <summary>
        /// Keyed by process id as text, so a process reported for several files gets one entry
        /// whose moduleNames gathers every file name.
        /// </summary>
        private readonly Dictionary<string, Updater.OpenProcess> m_openProcesses =
            new Dictionary<string, Updater.OpenProcess>();

        public void AddLog(string log)
        {
            logOutput.Inlines.Add("\n" + log);
            scrollViewer.ScrollToEnd();
        }

        public void AddOpenProcess(Process process, string moduleName)
        {
            Updater.OpenProcess p;
            if (!m_openProcesses.TryGetValue(process.Id.ToString(), out p))
            {
                p = new Updater.OpenProcess();
                m_openProcesses.Add(process.Id.ToString(), p);
            }

            p.process = process;
            p.moduleNames.Add(moduleName);

        }

        public Exception Exception
        {
            get => m_exception;
            set
            {
                m_exception = value;
                logOutput.Inlines.Add(new System.Windows.Documents.Run("\nError occurred: " + m_exception.ToString())
                {
                    Foreground = System.Windows.Media.Brushes.DarkRed
                });
                progressBar.IsIndeterminate = false;
                ShowWarning("Could not complete update.");
                Finish();
            }
        }

        public void ShowCompletedText()
        {
            label.Text = "Completed update!";
            label.Foreground = System.Windows.Media.Brushes.LimeGreen;
            Finish();
        }

        public void ShowWarning(string text)
        {
            label.Text = text;
            label.Foreground = System.Windows.Media.Brushes.OrangeRed;
        }

        public void RefreshProcesses()
        {
            List<string> removeList = new List<string>();
            // Exited processes are collected first and removed in a second loop, because removing
            // from a Dictionary while enumerating it throws InvalidOperationException.
            foreach (KeyValuePair<string, Updater.OpenProcess> process in m_openProcesses)
            {
                if (process.Value.process.HasExited)
                {
                    removeList.Add(process.Key);
                }
            }

            foreach (string s in removeList)
            {
                m_openProcesses.Remove(s);
            }
        }

        public void Finish()
        {
            // Enabled in every case, so the user can always close the updater after a success or
            // failure.
            button.IsEnabled = true;
            if (m_openProcesses.Count > 0)
            {
                RefreshProcesses();
                if (m_openProcesses.Count > 0)
                {
                    // ShowDialog blocks until the dialog closes; that window receives this same
                    // dictionary instance, so the count is read again afterwards.
                    new OpenProcessesWindow(m_openProcesses) { Owner = this }.ShowDialog();
                }

                // For example, if both of two recorded processes exited before Finish,
                // RefreshProcesses empties the dictionary, no dialog shows, and Retry reruns the
                // install; if one is still open, the button appears instead.
                if (m_openProcesses.Count == 0)
                {
                    // reran install
                    m_updater.Retry();
                }
                else // show the button that will invoke the openprocesswindow
                {
                    openProcessesButton.Visibility = Visibility.Visible;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public MainWindow(Updater updater)
        {
            InitializeComponent();
            m_updater = updater;
            DataContext = this;
            // Stays hidden until Finish finds processes still holding files.
            openProcessesButton.Visibility = Visibility.Hidden;
        }
        


        private void button_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Shutdown closes the window on its dispatcher and exits the process with code 0;
                // any exception it throws is ignored.
                m_updater.Shutdown();
            }
            catch (Exception)
            {

            }
        }

        private void openProcessesButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Repeats the end-of-install check, so the user can rerun the install after
                // closing the listed programs; any error is shown in a message box.
                Finish();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }
    }
}

/*
 * Shows one process as a row: its name, a collapsible list of the locked files it holds, and a
 * button that asks the parent window to kill it.
 */
using System;
using System.Collections.Generic;
using static FenviDex.Updater;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace FenviDex
{
    public partial class ProcessControl : UserControl
    {
        private OpenProcess m_processInfo;

        private Dictionary<string, OpenProcess> m_openProcesses;
        private OpenProcessesWindow m_parentForm;

        public ProcessControl()
        {
            InitializeComponent();
        }

        public void SetProcess(OpenProcess process, Dictionary<string, OpenProcess> processes, OpenProcessesWindow openProcessesWindow)
        {
            m_parentForm = openProcessesWindow;
            m_openProcesses = processes;
            m_processInfo = process;
            label.Content = m_processInfo.process.ProcessName;

            // Inlines are appended, not replaced, so each control takes one SetProcess call; the
            // window builds a fresh control for every process.
            textBlock.Inlines.Add(new Run("Locked files pending update:\n"){ FontWeight = FontWeights.Bold });

            foreach (var fileName in m_processInfo.moduleNames)
                textBlock.Inlines.Add(new Run(fileName + "\n"));
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passing this lets the window drop this row after the kill.
                m_parentForm.CloseProcess(m_processInfo, this);
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
        }

        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A click anywhere on the grid toggles the file list between shown and collapsed.
                textBlock.Visibility = textBlock.Visibility == Visibility.Visible
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
        }
    }
}

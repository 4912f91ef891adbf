/*
 * Read-only rich text news page, embedded in the main menu, that opens clicked links.
 */
using System;
using System.CodeDom;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.Serialization;

namespace FenviDex
{
    public partial class GUINews : GUIForm
    {
        public GUINews()
        {
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// The link text goes straight to Process.Start, and any exception goes to ErrorHandling.
        /// </summary>
        private void newsRichTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                Process.Start(e.LinkText);
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }
    }
}

using System;
using System.Windows.Forms;

namespace FenviDex
{
    /// <summary>
    /// The options of one installed mod, opened by the mod manager's Configure button over its
    /// full view. The option is the mod's beta channel: Save sends a changed choice to the server
    /// and refreshes the manager, as installing or enabling a mod does; Cancel closes unchanged.
    /// </summary>
    /// <remarks>Always a TopLevel = false child of the full view, which it fills.</remarks>
    public partial class GUIModOptions : GUIForm
    {
        private readonly modPropsJson m_modData;
        private readonly GUIModManager m_modManager;

        public GUIModOptions(modPropsJson modData, GUIModManager modManager)
        {
            InitializeComponent();
            Initialize();

            m_modData = modData;
            m_modManager = modManager;

            titleLabel.Text = m_modData.title + " Options";
            betaCheckBox.Checked = m_modData.ModIsBeta();

            Dock = DockStyle.Fill;
            // This form is embedded in the full view; TopLevel must be false for it to be added
            // as a child.
            TopLevel = false;
        }

        private async void saveButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Only a changed choice is sent.
                if (betaCheckBox.Checked != m_modData.ModIsBeta())
                {
                    saveButton.Enabled = false;
                    errorLabel.Text = "";
                    Network.Distribution.ModActions action = betaCheckBox.Checked ? Network.Distribution.ModActions.addbeta : Network.Distribution.ModActions.delbeta;
                    if (!await GlobalVariables.network.distribution.ConfigureMod(m_modData, action))
                    {
                        // The window stays open with the choice, so it can be sent again.
                        errorLabel.Text = "The change could not be saved. Try again later.";
                        saveButton.Enabled = true;
                        return;
                    }

                    // Mods are not checked for enabling while an update is running.
                    if (!GlobalVariables.network.distribution.IsUpdateInProgress())
                        GlobalVariables.network.distribution.CheckForModsToEnable(true);
                    m_modManager.RefreshMods();
                }
                Close();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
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
    }
}

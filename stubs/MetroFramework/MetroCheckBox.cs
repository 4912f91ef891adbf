// Stand-ins for MetroFramework's MetroCheckBox and MetroTextBox (PLAN D5): the program only names
// their types (FormExtensions.IsInteractive), so they are plain WinForms CheckBox and TextBox.

using System.Windows.Forms;

namespace MetroFramework.Controls
{
    /// <summary>A plain CheckBox under the Metro name.</summary>
    public class MetroCheckBox : CheckBox
    {
    }

    /// <summary>A plain TextBox under the Metro name.</summary>
    public class MetroTextBox : TextBox
    {
    }
}

// Stand-in for MetroFramework's MetroButton (PLAN D5): a plain WinForms Button that stores the
// Metro style properties the designer files set. The program colours these buttons itself
// (GUIForm.UpdateControlScheme), so the stored values have no effect on the look.

using System.Windows.Forms;

namespace MetroFramework.Controls
{
    /// <summary>A Button that carries the Metro style settings.</summary>
    public class MetroButton : Button
    {
        public MetroButtonSize FontSize { get; set; }

        public MetroButtonWeight FontWeight { get; set; }

        public MetroThemeStyle Theme { get; set; }

        public bool UseSelectable { get; set; }

        /// <summary>Whether BackColor is kept rather than painted over by the Metro style.</summary>
        public bool UseCustomBackColor { get; set; }

        /// <summary>Whether ForeColor is kept rather than painted over by the Metro style.</summary>
        public bool UseCustomForeColor { get; set; }
    }
}

// Stand-in for MetroFramework's MetroTabControl and MetroTabPage (PLAN D5): plain WinForms
// TabControl and TabPage that store the Metro style properties the designer files set.

using System.Windows.Forms;

namespace MetroFramework.Controls
{
    /// <summary>A TabControl that carries the Metro style settings.</summary>
    public class MetroTabControl : TabControl
    {
        public MetroTabControlSize FontSize { get; set; }

        public MetroTabControlWeight FontWeight { get; set; }

        public MetroColorStyle Style { get; set; }

        public MetroThemeStyle Theme { get; set; }

        public bool UseSelectable { get; set; }

        public bool UseStyleColors { get; set; }
    }

    /// <summary>A TabPage that carries the Metro scrollbar and colour settings.</summary>
    public class MetroTabPage : TabPage
    {
        public bool HorizontalScrollbarBarColor { get; set; }

        public bool HorizontalScrollbarHighlightOnWheel { get; set; }

        public int HorizontalScrollbarSize { get; set; }

        public bool VerticalScrollbarBarColor { get; set; }

        public bool VerticalScrollbarHighlightOnWheel { get; set; }

        public int VerticalScrollbarSize { get; set; }

        public bool UseCustomBackColor { get; set; }
    }
}

// Stand-in for MetroFramework's MetroContextMenu (PLAN D5): a plain WinForms ContextMenuStrip.

using System.ComponentModel;
using System.Windows.Forms;

namespace MetroFramework.Controls
{
    /// <summary>A ContextMenuStrip added to a form's component container.</summary>
    public class MetroContextMenu : ContextMenuStrip
    {
        public MetroContextMenu(IContainer container) : base(container)
        {
        }
    }
}

using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace FenviDex
{
    /// <summary>
    /// Saves and restores where a window was: its normal bounds and whether it was maximized, as
    /// the text "state,x,y,width,height" (for example "Normal,100,80,700,384"). The window is found
    /// from its handle among this program's own forms.
    /// </summary>
    public static class WindowPlacement
    {
        /// <summary>
        /// Null when the handle is not one of this program's forms.
        /// </summary>
        public static string GetPlacement(IntPtr windowHandle)
        {
            Form form = Control.FromHandle(windowHandle) as Form;
            if (form == null)
            {
                return null;
            }

            // While maximized or minimized, RestoreBounds holds the bounds the window returns to.
            // A minimized window is saved as a normal one, so it does not come back minimized.
            Rectangle bounds = (form.WindowState == FormWindowState.Normal) ? form.Bounds : form.RestoreBounds;
            FormWindowState state = (form.WindowState == FormWindowState.Maximized) ? FormWindowState.Maximized : FormWindowState.Normal;
            return String.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}", state, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        /// <summary>
        /// Does nothing for a null or empty placement, text not written by GetPlacement, or a handle
        /// that is not one of this program's forms.
        /// </summary>
        public static void SetPlacement(IntPtr windowHandle, string placement)
        {
            Form form = Control.FromHandle(windowHandle) as Form;
            if (form == null || String.IsNullOrEmpty(placement))
            {
                return;
            }

            string[] parts = placement.Split(',');
            FormWindowState state;
            int x, y, width, height;
            if (parts.Length != 5 || !Enum.TryParse(parts[0], out state)
                || !Int32.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out x)
                || !Int32.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out y)
                || !Int32.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out width)
                || !Int32.TryParse(parts[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out height))
            {
                return;
            }

            // As the system does when restoring a placement, a window that would lie off every
            // screen (a monitor since removed) keeps the place it was given.
            Rectangle bounds = new Rectangle(x, y, width, height);
            if (!Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(bounds)))
            {
                return;
            }

            // Manual keeps the start position from centring the window again after this. The
            // normal bounds are set first, so a maximized window still returns to them.
            form.StartPosition = FormStartPosition.Manual;
            form.WindowState = FormWindowState.Normal;
            form.Bounds = bounds;
            form.WindowState = state;
        }
    }
}

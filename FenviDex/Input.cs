/*
 * Polls the live keyboard through the Win32 GetAsyncKeyState call, splitting any modifier flags
 * out of a Keys value so that each modifier and the remaining base key must all be held at the
 * moment of the call.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FenviDex
{
    public static class Input
    {
        [DllImport("user32.dll", EntryPoint = "GetAsyncKeyState")]
        private static extern int GetAsyncKeyState(Keys vKeys);

        public static bool IsEscapePressed()
        {
            return IsKeyPressed(Keys.Escape);
        }

        public static bool IsKeyPressed(Keys keyToCheck)
        {
            // Modifiers that are not requested stay true, so they never block the result.
            var shiftKey     = true;
            var controlKey   = true;
            var altKey       = true;

            // An empty key combination counts as pressed.
            if (keyToCheck == Keys.None)
                return true;

            if (keyToCheck.HasFlag(Keys.Shift))
            {
                // The high bit 0x8000 is set while the key is down at the time of the call.
                shiftKey = (GetAsyncKeyState(Keys.ShiftKey) & 0x8000) != 0;
                keyToCheck &= ~Keys.Shift;
            }

            if (keyToCheck.HasFlag(Keys.Control))
            {
                controlKey = (GetAsyncKeyState(Keys.ControlKey) & 0x8000) != 0;
                keyToCheck &= ~Keys.Control;
            }

            if (keyToCheck.HasFlag(Keys.Alt))
            {
                altKey = (GetAsyncKeyState(Keys.Menu) & 0x8000) != 0;
                keyToCheck &= ~Keys.Alt;
            }

            // For Keys.Control | Keys.S, this is true only while both Ctrl and S are down; other
            // held modifiers are not checked.
            return (GetAsyncKeyState(keyToCheck) & 0x8000) != 0 && shiftKey && controlKey && altKey;
        }

    }
}

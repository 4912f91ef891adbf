using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenviDex
{
    /// <summary>
    /// A message filter that reports mouse moves and the mouse leaving a window, for every window
    /// of the application's message loop. The events are static, so one handler added with
    /// Application.AddMessageFilter feeds every subscriber. The location passed is in screen
    /// coordinates, whichever window the message was for.
    /// </summary>
    public class GlobalMouseHandler : IMessageFilter
    {
        private const int WM_MOUSEMOVE  = 0x0200;
        private const int WM_MOUSELEAVE = 0x02A3;

        public static event EventHandler<MouseEventArgs> MouseMovedEvent;
        public static event EventHandler<MouseEventArgs> MouseLeftEvent;

        /// <summary>
        /// Always false: the messages are only observed and still reach their windows.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_MOUSEMOVE)
            {
                RaiseEvent(MouseMovedEvent);
            }
            else if (m.Msg == WM_MOUSELEAVE)
            {
                RaiseEvent(MouseLeftEvent);
            }
            return false;
        }

        private void RaiseEvent(EventHandler<MouseEventArgs> handler)
        {
            if (handler != null)
            {
                // The message's own coordinates are relative to its window, so the cursor's screen
                // position is passed instead.
                Point position = Control.MousePosition;
                handler(this, new MouseEventArgs(Control.MouseButtons, 0, position.X, position.Y, 0));
            }
        }
    }
}

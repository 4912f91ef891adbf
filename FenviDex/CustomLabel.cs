using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace FenviDex
{
    /// <summary>
    /// A Label that can stretch its Image over the whole label and paints with a chosen text
    /// rendering hint. It stays a Label, so the form's drag handling treats it like any other
    /// label.
    /// </summary>
    public class CustomLabel : Label
    {
        private bool m_stretchImage = false;
        private TextRenderingHint m_textRenderingHint = TextRenderingHint.SystemDefault;

        /// <summary>
        /// When true, Image is drawn over the whole client area and ImageAlign is ignored.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Appearance")]
        public bool StretchImage
        {
            get { return m_stretchImage; }
            set { m_stretchImage = value; Invalidate(); }
        }

        /// <summary>
        /// How the text is rendered; the default is SystemDefault.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Appearance")]
        public TextRenderingHint TextRenderingHint
        {
            get { return m_textRenderingHint; }
            set { m_textRenderingHint = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The hint must be set before any text is drawn.
            e.Graphics.TextRenderingHint = m_textRenderingHint;
            if (m_stretchImage && Image != null)
            {
                // The stretched image replaces the base drawing, so the text is drawn here on top
                // of it in the label's alignment.
                e.Graphics.DrawImage(Image, ClientRectangle);
                TextFormatFlags flags = TextFormatFlags.WordBreak;
                if (TextAlign == ContentAlignment.TopCenter || TextAlign == ContentAlignment.MiddleCenter || TextAlign == ContentAlignment.BottomCenter)
                    flags |= TextFormatFlags.HorizontalCenter;
                else if (TextAlign == ContentAlignment.TopRight || TextAlign == ContentAlignment.MiddleRight || TextAlign == ContentAlignment.BottomRight)
                    flags |= TextFormatFlags.Right;
                if (TextAlign == ContentAlignment.MiddleLeft || TextAlign == ContentAlignment.MiddleCenter || TextAlign == ContentAlignment.MiddleRight)
                    flags |= TextFormatFlags.VerticalCenter;
                else if (TextAlign == ContentAlignment.BottomLeft || TextAlign == ContentAlignment.BottomCenter || TextAlign == ContentAlignment.BottomRight)
                    flags |= TextFormatFlags.Bottom;
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, flags);
            }
            else
            {
                base.OnPaint(e);
            }
        }
    }
}

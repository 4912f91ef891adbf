/*
 * Supplies the application's colour scheme: a dictionary of named colours read through GetColor,
 * and ToolStrip colour tables applied by a custom renderer. The renderer's constructor reads
 * PrimaryColorTable from the global theme instance. So GlobalVariables.theme must exist, with its
 * table chosen, before any renderer is created, and renderers already built keep the table they
 * were given. PrimaryColorTable starts as the private dark table; the light table is public and
 * can be assigned from outside.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FenviDex
{
    public class Theme
    {
        /// <summary>
        /// Static, so one name is shared by every Theme instance; nothing in this class reads it.
        /// </summary>
        public static string name = "Light";

        /// <summary>
        /// Keys are case-sensitive strings matched by GetColor, so a misspelt key yields
        /// Color.Empty rather than an exception. The defaults are dark greys with light text, with
        /// plain and Selected variants for the success, warning, neutral and failure states. The
        /// field is public and mutable, so entries can be replaced at run time.
        /// </summary>
        public Dictionary<string, Color> Colors = new Dictionary<string, Color>()
        {
            {"ForeColor", Color.Snow },
            {"BackColor", Color.DimGray},
            {"ButtonBackColor", Color.FromArgb(64,64,64) },
            {"ButtonForeColor", Color.LightGray },
            {"ListBackColor",Color.FromArgb(64,64,64) },
            {"ListForeColor", Color.LightGray },
            {"ListSelectedForeColor", Color.Black },
            {"TextBoxBackColor",Color.FromArgb(64,64,64) },
            {"TextBoxForeColor", Color.LightGray },
            {"HighlightedBackColor", Color.LightSlateGray },
            {"HighlightedForeColor", Color.Black },
            {"SelectedBackColor", Color.DimGray },
            {"SelectedForeColor", Color.White },
            {"PressedBackColor", Color.DarkGray },
            {"DisabledForeColor", Color.DarkGray },
            {"RadioButtonSelectedBackColor", Color.DarkSlateGray },
            {"RadioButtonForeColor", Color.White },
            {"RadioButtonBorderColor",Color.Black },
            {"TableLayoutPanelBackColor", Color.FromArgb(64,64,64)},
            {"GUIMainBackColor", Color.Black},
            {"mainMenuStripBackColor", Color.Black },
            {"browserLayoutPanelBackColor", Color.DarkGray},
            {"newsRichTextBoxBackColor", Color.LightGray },
            {"newsRichTextBoxForeColor", Color.Black },
            {"SuccessColor", Color.LightGreen },
            {"SelectedSuccessColor", Color.DarkGreen },
            {"WarningColor",Color.Yellow },
            {"SelectedWarningColor",Color.YellowGreen},
            {"NeutralColor", Color.LightSkyBlue},
            {"SelectedNeutralColor", Color.DarkBlue},
            {"FailureColor", Color.OrangeRed},
            {"SelectedFailureColor", Color.DarkRed },
        };

        /// <summary>
        /// Only the listed colours are overridden; every other ProfessionalColorTable colour keeps
        /// the base class default.
        /// </summary>
        private class DarkColorTable : ProfessionalColorTable
        {
            /// <summary>
            /// A transparent image-margin gradient removes the shaded strip that the professional
            /// renderer draws down the icon column of drop-down menus.
            /// </summary>
            public override Color ImageMarginGradientBegin
            {
                get { return Color.Transparent; }
            }
            public override Color ImageMarginGradientMiddle
            {
                get { return Color.Transparent; }
            }

            public override Color ImageMarginGradientEnd
            {
                get { return Color.Transparent; }
            }

            /// <summary>
            /// A near-black drop-down background (16,16,16) is the main difference from the light
            /// table's 116 grey.
            /// </summary>
            public override Color ToolStripDropDownBackground
            {
                get { return Color.FromArgb(16, 16, 16); }
            }

            /// <summary>
            /// Separators pair a light 204 grey line with a dark 128 grey line.
            /// </summary>
            public override Color SeparatorLight
            {
                get { return Color.FromArgb(204, 204, 204); }
            }

            public override Color SeparatorDark
            {
                get { return Color.FromArgb(128, 128, 128); }
            }

            public override Color MenuItemSelected
            {
                // With four arguments the first is alpha, so this is grey 100 at about 39% opacity
                // (100/255) blended over the drop-down background.
                get { return Color.FromArgb(100, 100, 100, 100); }
            }

            public override Color CheckSelectedBackground
            {
                get { return Color.FromArgb(100, 100, 100, 100); }
            }
            public override Color CheckBackground
            {
                get { return Color.FromArgb(128, 128, 128); }
            }
            public override Color CheckPressedBackground
            {
                get { return Color.FromArgb(75, 75, 75); }
            }
            /// <summary>
            /// Transparent borders hide the outline around hovered, pressed and checked items and
            /// around the strip, so these states show through fill colour.
            /// </summary>
            public override Color MenuItemBorder
            {
                get { return Color.Transparent; }
            }

            public override Color MenuBorder
            {
                get { return Color.FromArgb(204, 204, 204); }
            }

            public override Color ButtonCheckedHighlightBorder
            {
                get { return Color.Transparent; }
            }

            public override Color ButtonPressedBorder
            {
                get { return Color.Transparent; }
            }

            public override Color ButtonPressedHighlightBorder
            {
                get { return Color.Transparent; }
            }

            public override Color ToolStripBorder
            {
                get { return Color.Transparent; }
            }

            public override Color ButtonSelectedBorder
            {
                get { return Color.Transparent; }
            }

            public override Color MenuItemSelectedGradientBegin
            {
                get { return Color.Transparent; }
            }

            /// <summary>
            /// Hover shading runs from transparent to AliceBlue at alpha 50 (about 20%), so the
            /// highlight strengthens across the item.
            /// </summary>
            public override Color MenuItemSelectedGradientEnd
            {
                get { return Color.FromArgb(50, Color.AliceBlue); }
            }

            public override Color MenuItemPressedGradientBegin
            {
                get { return Color.Transparent; }
            }

            public override Color MenuItemPressedGradientEnd
            {
                // Pressed items use the same fade at alpha 150 (about 59%), making them stand out
                // more than hovered ones.
                get { return Color.FromArgb(150, Color.AliceBlue); }
            }
        }

        /// <summary>
        /// Has the same overrides as the dark table. It differs only in the drop-down background
        /// (116 grey), the separators (104 light, 64 dark) and the menu border (104 instead of
        /// 204).
        /// </summary>
        public class LightColorTable : ProfessionalColorTable
        {
            public override Color ImageMarginGradientBegin
            {
                get { return Color.Transparent; }
            }
            public override Color ImageMarginGradientMiddle
            {
                get { return Color.Transparent; }
            }

            public override Color ImageMarginGradientEnd
            {
                get { return Color.Transparent; }
            }

            public override Color ToolStripDropDownBackground
            {
                get { return Color.FromArgb(116, 116, 116); }
            }

            public override Color SeparatorLight
            {
                get { return Color.FromArgb(104, 104, 104); }
            }

            public override Color SeparatorDark
            {
                get { return Color.FromArgb(64,64,64); }
            }

            public override Color MenuItemSelected
            {
                get { return Color.FromArgb(100, 100, 100, 100); }
            }

            public override Color CheckSelectedBackground
            {
                get { return Color.FromArgb(100, 100, 100, 100); }
            }
            public override Color CheckBackground
            {
                get { return Color.FromArgb(128, 128, 128); }
            }
            public override Color CheckPressedBackground
            {
                get { return Color.FromArgb(75, 75, 75); }
            }
            public override Color MenuItemBorder
            {
                get { return Color.Transparent; }
            }

            public override Color MenuBorder
            {
                get { return Color.FromArgb(104, 104, 104); }
            }

            public override Color ButtonCheckedHighlightBorder
            {
                get { return Color.Transparent; }
            }

            public override Color ButtonPressedBorder
            {
                get { return Color.Transparent; }
            }

            public override Color ButtonPressedHighlightBorder
            {
                get { return Color.Transparent; }
            }

            public override Color ToolStripBorder
            {
                get { return Color.Transparent; }
            }

            public override Color ButtonSelectedBorder
            {
                get { return Color.Transparent; }
            }

            public override Color MenuItemSelectedGradientBegin
            {
                get { return Color.Transparent; }
            }

            public override Color MenuItemSelectedGradientEnd
            {
                get { return Color.FromArgb(50, Color.AliceBlue); }
            }

            public override Color MenuItemPressedGradientBegin
            {
                get { return Color.Transparent; }
            }

            public override Color MenuItemPressedGradientEnd
            {
                get { return Color.FromArgb(150, Color.AliceBlue); }
            }
        }

        /// <summary>
        /// Starts as the dark table; assigning a LightColorTable affects only renderers constructed
        /// afterwards.
        /// </summary>
        public ProfessionalColorTable PrimaryColorTable = new DarkColorTable();
        public class CustomToolStripRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// A nested class has no outer instance, so the table is read through the global theme;
            /// a null GlobalVariables.theme throws here.
            /// </summary>
            public CustomToolStripRenderer() : base(GlobalVariables.theme.PrimaryColorTable)
            {

            }

            protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
            {
                // Every arrow, such as those on submenu items and drop-down buttons, is forced to
                // mid grey 128 whatever the table; the base call then draws it in that colour.
                e.ArrowColor = Color.FromArgb(128, 128, 128);
                base.OnRenderArrow(e);
            }
        }

        public Color GetColor(string name)
        {
            Color color;
            if (Colors.TryGetValue(name, out color))
            {
                return color;
            }
            // Color.Empty, not black, marks a missing key, so callers can test IsEmpty to tell a
            // lookup miss from a real colour.
            return Color.Empty;
        }
    }

}

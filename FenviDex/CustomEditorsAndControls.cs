using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using MetroFramework.Controls;
using Microsoft.Win32;

namespace FenviDex
{
    /// <summary>
    /// Handles the Experience Group editing dialog
    /// </summary>
    public class ExperienceGroupEditor : UITypeEditor
    {
        /// <summary>
        /// Obejct to hold the type overloads, makes it so we only have to change one variable to change overload
        /// </summary>
        public static readonly UITypeOverload TypeOverload = new UITypeOverload();
        private object m_extendedObject;

        /// <summary>
        /// Returns the EditorStyle determined by the overload implementation
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // TypeOverload is static, so every instance of this editor shares the same style and
            // editor type.
            return TypeOverload.GetStyle();
        }

        /// <summary>
        /// Shows the Value Editor GUI, dynamically changes based up the overload implementation
        /// </summary>
        /// <returns> The value derived from the GUI selected </returns>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Type t = TypeOverload.GetEditorType();
            // The editor instance is cached and rebuilt only when the overload reports a different
            // editor type, so a swap takes effect on the next edit and any state in the old editor
            // is dropped.
            if (this.m_extendedObject == null || this.m_extendedObject.GetType() != t)
            {
                this.m_extendedObject = GlobalFunctions.CreateInstance(t, new object[0]);
            }
            // When no editor instance was produced, the incoming value is returned as is, so the
            // property keeps its current value.
            if (this.m_extendedObject == null)
            {
                return value;
            }
            // The overload's editor type must derive from UITypeEditor; the cast throws otherwise.
            return ((UITypeEditor)this.m_extendedObject).EditValue(context, provider, value);
        }
    }

    /// <summary>
    /// Handles the Custom collection editing dialog
    /// </summary>
    public class CustomCollectionEditor : UITypeEditor
    {
        /// <summary>
        /// Obejct to hold the type overloads, makes it so we only have to change one variable to change overload
        /// </summary>
        public static readonly UITypeOverload TypeOverload = new UITypeOverload();
        private object m_extendedObject;

        /// <summary>
        /// Returns the EditorStyle determined by the overload implementation
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // TypeOverload is static, so every instance of this editor shares the same style and
            // editor type.
            return TypeOverload.GetStyle();
        }

        /// <summary>
        /// Shows the Value Editor GUI, dynamically changes based up the overload implementation
        /// </summary>
        /// <returns> The value derived from the GUI selected </returns>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Type t = TypeOverload.GetEditorType();
            // The editor instance is cached and rebuilt only when the overload reports a different
            // editor type, so a swap takes effect on the next edit and any state in the old editor
            // is dropped.
            if (this.m_extendedObject == null || this.m_extendedObject.GetType() != t)
            {
                this.m_extendedObject = GlobalFunctions.CreateInstance(t, new object[0]);
            }
            // When no editor instance was produced, the incoming value is returned as is, so the
            // property keeps its current value.
            if (this.m_extendedObject == null)
            {
                return value;
            }
            // The overload's editor type must derive from UITypeEditor; the cast throws otherwise.
            return ((UITypeEditor)this.m_extendedObject).EditValue(context, provider, value);
        }
    }

    /// <summary>
    /// Helps encapsulate properties for the generic editor window
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class PropertyContainer
    {
        /// <summary>
        /// Default contructor, sets the name to value
        /// </summary>
        public PropertyContainer()
        {
            // A new container starts with the name "Value"; description and obj stay null until
            // assigned.
            name = "Value";
        }
        /// <summary>
        /// name of the property
        /// </summary>
        /// <returns> The name of the property </returns>
        public string name { get; set; }
        /// <summary>
        /// Description of the property
        /// </summary>
        /// <returns> The description of the property </returns>
        public string description { get; set; }

        /// <summary>
        /// Object held by this property
        /// </summary>
        /// <returns> The Object represented by this property </returns>
        public object obj { get; set; }
    }

    /// <summary>
    /// Helps encapsulate properties for the collection editor window
    /// </summary>
    public class CustomProperty
    {
        private Type type;

        /// <summary>
        /// name of the property
        /// </summary>
        /// <returns> The name of the property </returns>
        public string Name { get; set; }

        /// <summary>
        /// Default Value of the property
        /// </summary>
        /// <returns> The default value of the property </returns>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Description of the property
        /// </summary>
        /// <returns> The description of the property</returns>
        public string Desc { get; set; }

        /// <summary>
        /// the type of the property
        /// </summary>
        /// <returns> The type of the property </returns>
        public Type Type
        {
            get { return this.type; }
            set
            {
                this.type = value;
                // Setting Type replaces DefaultValue with a new instance built by the
                // parameterless constructor, so set Type before DefaultValue or the assigned
                // default is overwritten.
                DefaultValue = GlobalFunctions.CreateInstance(value, new object[0]);
            }
        }
    }

    /// <summary>
    /// Custom context menu that allows you to render the transparent background of the window
    /// </summary>
    public class CustomContextMenuStrip : ContextMenuStrip
    {
        public CustomContextMenuStrip() : base()
        {
            // The renderer takes whatever BackgroundImage holds at construction; later images
            // reach it through the overridden setter or LinkRenderValues.
            this.Renderer = new CustomRenderer(this.BackgroundImage);
        }

        /// <summary>
        /// Updates renderer when BackgroundImage is updated(For some reason you can't derive ToolSripRenderer and link the BackgroundImage)
        /// </summary>
        public void LinkRenderValues()
        {
            ((CustomRenderer)this.Renderer).backgroundImage = this.BackgroundImage;
        }

        /// <summary>
        /// Background image of Context Menu
        /// </summary>
        /// <returns> The background image of the button </returns>
        public override System.Drawing.Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
                ((CustomRenderer)this.Renderer).backgroundImage = value;
            }
        }
    }

    /// <summary>
    /// Custom menu (Context Menu) that allows you to render the transparent background of the window
    /// </summary>
    public class CustomToolStripDropDown : ToolStripDropDown
    {
        public CustomToolStripDropDown() : base()
        {
            // The renderer takes whatever BackgroundImage holds at construction; later images
            // reach it through the overridden setter or LinkRenderValues.
            this.Renderer = new CustomRenderer(this.BackgroundImage);
        }

        /// <summary>
        /// Updates renderer when BackgroundImage is updated(For some reason you can't derive ToolSripRenderer and link the BackgroundImage)
        /// </summary>
        public void LinkRenderValues()
        {
            ((CustomRenderer)this.Renderer).backgroundImage = this.BackgroundImage;
        }
        /// <summary>
        /// Background image of Menu
        /// </summary>
        /// <returns> The background image of the button </returns>
        public override System.Drawing.Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
                ((CustomRenderer)this.Renderer).backgroundImage = value;
            }
        }
    }

    /// <summary>
    /// Custom comboBox that renders elements how we want rather than the framework deciding for us
    /// </summary>
    public class CustomToolStripComboBox : ToolStripComboBox
    {
        public CustomToolStripComboBox() : base()
        {

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (e != null)
            {
                // Base painting is not called, so the item is drawn only as an AliceBlue rounded
                // rectangle with corner radius 5, sized to the clip rectangle.
                var path = ImageProcessing.CreateRoundedRectangle(0, 0, e.ClipRectangle.Width, e.ClipRectangle.Height, 5, ImageProcessing.RectangleCorners.All);
                e.Graphics.FillPath(Brushes.AliceBlue, path);
            }
        }
    }

    /// <summary>
    /// Custom Class to help render Windows Forms Elements(To implement custom background images and create unique elements)
    /// </summary>
    public class CustomRenderer : ToolStripRenderer
    {
        /// <summary>
        /// background image that we want to render with the custom rendering
        /// </summary>
        /// <returns> The image of the background </returns>
        public System.Drawing.Image backgroundImage { get; set; }
        public CustomRenderer(System.Drawing.Image image) : base()
        {
            this.backgroundImage = image;
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // Without a background image nothing is drawn here.
            if (this.backgroundImage != null)
                e.Graphics.DrawImage(this.backgroundImage, e.AffectedBounds);
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // The image is stretched to the bounds of each drop-down button.
            if (this.backgroundImage != null)
                e.Graphics.DrawImage(this.backgroundImage, e.Item.Bounds);
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            base.OnRenderItemText(e);
        }
    }

    /// <summary>
    /// Custom DataGridView to allow transparent background and font rendering
    /// </summary>
    public class CustomDataGridView : DataGridView
    {
        private bool m_transparentBackground;
        private System.Drawing.Image m_backgroundImage;
        private System.Drawing.Color m_backgroundColor;
        private System.Drawing.Text.TextRenderingHint m_hint;
        private System.ComponentModel.IContainer components;

        public CustomDataGridView() : base()
        {
            // Double buffering cuts flicker from the custom background painting.
            this.DoubleBuffered = true;
        }
        /// <summary>
        /// Background Image of the DataGridView
        /// </summary>
        /// <returns> The background image of the datagridview </returns>
        [System.ComponentModel.Browsable(true)]
        public override System.Drawing.Image BackgroundImage
        {
            get { return m_backgroundImage; }
            set { m_backgroundImage = value; }
        }

        /// <summary>
        /// The background color of the datagridview if there background image is null
        /// </summary>
        /// <returns> The color of the datagridview </returns>
        public System.Drawing.Color SolidBackgroundColor
        {
            get { return m_backgroundColor; }
            set { m_backgroundColor = value; }
        }

        /// <summary>
        /// How the text is rendered in the datagridview
        /// </summary>
        /// <returns> The rendering hint of the datagridview </returns>
        public System.Drawing.Text.TextRenderingHint TextRenderingHint
        {
            get { return m_hint; }
            set { m_hint = value; }
        }

        /// <summary>
        /// Whether or not the background of the cells should be transparent
        /// </summary>
        /// <returns> Whether we want a transparent background </returns>
        public bool TransparentBackground
        {
            get { return m_transparentBackground; }
            set { m_transparentBackground = value; }
        }

        /// <summary>
        /// Create Params overload to get rid of background color rendering
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // With composited painting the window and its children are drawn bottom to top in
                // one buffer, which lets the transparent cells show the background painted beneath
                // them.
                cp.ExStyle |= 0x02000000;  // Turn on WS_EX_COMPOSITED
                return cp;
            }
        }

        /// <summary>
        /// Makes every individual cell transparent
        /// </summary>
        public void SetCellsTransparent()
        {
            // Header visual styles must be off, otherwise the themed header drawing ignores the
            // header BackColor set below.
            this.EnableHeadersVisualStyles = false;
            this.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.Transparent;
            this.RowHeadersDefaultCellStyle.BackColor = System.Drawing.Color.Transparent;

            // Only columns present now are changed; columns added later keep their own style, so
            // call this again after adding columns.
            foreach (DataGridViewColumn column in this.Columns)
            {
                column.DefaultCellStyle.BackColor = System.Drawing.Color.Transparent;
                column.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.Transparent;
            }
        }

        protected override void PaintBackground(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle gridBounds)
        {
            if (m_transparentBackground)
            {
                if (m_backgroundImage != null)
                {
                    // The black fill goes first so any transparent parts of the image show black
                    // instead of whatever was drawn there before.
                    graphics.FillRectangle(Brushes.Black, gridBounds);
                    graphics.DrawImage(m_backgroundImage, gridBounds);
                }
                else
                {
                    // SolidBackgroundColor defaults to Color.Empty (ARGB 0), so this fill draws
                    // nothing visible until a color is set.
                    using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(m_backgroundColor))
                        graphics.FillRectangle(brush, gridBounds);
                }
            }
            else
            {
                // When TransparentBackground is off, the grid paints its normal background and the
                // BackgroundImage property is not used.
                base.PaintBackground(graphics, clipBounds, gridBounds);
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            try
            {
                // The hint must be set before base painting so the cell text is drawn with it; the
                // default is SystemDefault.
                pe.Graphics.TextRenderingHint = TextRenderingHint;
                base.OnPaint(pe);
            }
            catch (Exception ex)
            {
                // Exceptions thrown while painting are handed to the handler and not rethrown, so
                // a frame may be left partly drawn.
                ErrorHandling.HandleException(ex, null, false);
            }
        }

        private const int WM_SETREDRAW = 11;
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        private static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        public void SuspendDrawing()
        {
            // A wParam of 0 stops the window from redrawing; each call must be paired with
            // ResumeDrawing or the grid stays frozen.
            SendMessage(Handle, WM_SETREDRAW, 0, 0);
        }

        public void ResumeDrawing()
        {
            ResumeDrawing(true);
        }

        public void ResumeDrawing(bool redraw)
        {
            // A wParam of 1 turns redrawing back on, but the window is not repainted by this
            // alone.
            SendMessage(Handle, WM_SETREDRAW, 1, 0);

            // With redraw false the content stays stale until something else invalidates the grid.
            if (redraw)
            {
                this.Refresh();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }

    /// <summary>
    /// Custom ComboBox that overides rendering to pretty it up
    /// </summary>
    class CustomComboBox : ComboBox
    {

        public CustomComboBox()
        {
            // UserPaint makes the control paint itself through OnPaint instead of the native combo
            // box drawing.
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            // The styling is reapplied each time the control moves, with no image passed.
            ImageProcessing.DrawPrettyForm(this, null, ImageLayout.Stretch, 20, 20);
            base.OnLocationChanged(e);
        }
    }

    /// <summary>
    /// Custom Panel that correctly renders visual element
    /// </summary>
    public class CustomPanel : Panel
    {
        protected bool m_enableCurvedBorder;
        protected int m_borderRadius = 5;
        protected Pen m_borderPen = Pens.Black;

        public CustomPanel() : base()
        {
        }

        /// <summary>
        /// the amount the corners are curved
        /// </summary>
        /// <returns> The radius of the rounded corners </returns>
        [System.ComponentModel.Category("Appearance")]
        public int BorderRadius
        {
            get { return m_borderRadius; }
            set { m_borderRadius = value; }
        }

        /// <summary>
        /// the color of the border
        /// </summary>
        /// <returns> The color that the border of the panel should be </returns>
        [System.ComponentModel.Category("Appearance")]
        public System.Drawing.Color BorderColor
        {
            // Each assignment builds a new Pen from the color; the getter reads the color back
            // from that pen.
            set { m_borderPen = new Pen(value); }
            get { return this.m_borderPen.Color; }
        }

        /// <summary>
        /// Whether or not the corners should be curved
        /// </summary>
        /// <returns> Whether we want to curvy shit or not </returns>
        [System.ComponentModel.Category("Appearance")]
        public bool EnableCurvedBorder
        {
            get { return m_enableCurvedBorder; }
            set { m_enableCurvedBorder = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Base painting runs first so the border is drawn over the background.
            base.OnPaint(e);

            if(m_enableCurvedBorder)
            {
                // The width and height are each reduced by the radius minus one; for example, a
                // 200 by 100 panel with radius 5 gives a 196 by 96 path.
                System.Drawing.Drawing2D.GraphicsPath rectPath = ImageProcessing.CreateRoundedRectangle(0, 0, this.Width - this.m_borderRadius + 1, this.Height - this.m_borderRadius + 1, this.m_borderRadius, ImageProcessing.RectangleCorners.All);
                e.Graphics.DrawPath(m_borderPen, rectPath);
            }
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            // The border is drawn at fixed client coordinates, so a full repaint after scrolling
            // keeps it in place instead of moving with the scrolled content.
            this.Refresh();
        }
    }
}

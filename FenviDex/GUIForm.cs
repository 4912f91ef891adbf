/*
 * Provides a borderless WinForms base form with several jobs: it paints its own border or gradient
 * background, lets the user drag it by pressing on labels, panels and similar children, and offers
 * a bottom-right resize grip. It also animates size changes on a timer and recolours itself and
 * its child controls from the global theme. Derived forms call Initialize once their controls
 * exist; it wires shared mouse handlers into the control tree and sets up the three top-right
 * buttons. The mouse handlers update the hover, press and selection flags and then call
 * UpdateScheme, whose colour lookup in GetColorForTheme reads those flags to choose state-specific
 * theme keys. StartAnimatedResize hands the work to a Timer whose ticks measure elapsed time and
 * drive UpdateAnimatedResize until StopAnimatedSizeChange snaps the form to the target size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FenviDex.Properties;

namespace FenviDex
{
    /// <summary>
    /// Subclasses get the border, theme, drag, resize and button behaviour by inheriting and then
    /// calling Initialize after their own designer code has run; the constructor only builds the
    /// three top-right buttons and hooks Shown, SizeChanged and the other form events.
    /// </summary>
    public class GUIForm : Form
    {
        /// <summary>
        /// Selects what OnPaint draws: nothing, a rectangle or fixed-radius rounded outline, or an
        /// outline whose corner radius and pen width both come from BorderRadius.
        /// </summary>
        public enum GUIBorderStyle
        {
            NoBorder      = 0,
            StandardBorder= 1,
            CurvedBorder  = 2
        }

        /// <summary>
        /// True only while Form_MouseDown waits inside SendMessage for the system move to end;
        /// BuildColorStringAction never picks the Pressed state while it is set.
        /// </summary>
        protected bool m_dragging       = false; // Dragging the window
        /// <summary>
        /// Set by WndProc when the cursor hit-tests on the resize grip and cleared on every
        /// SizeChanged, so it goes true on grip hover as well as during a resize.
        /// </summary>
        protected bool m_resizing       = false; // Resizing this window
        /// <summary>
        /// Records a left press on the form or a wired child while the form is not selected; a left
        /// MouseUp clears it.
        /// </summary>
        protected bool m_mouseDown      = false;
        protected bool m_mouseHover     = false;
        protected bool m_roundedEdges   = false;
        protected bool m_dropShadow     = false;
        protected bool m_enableExitButton       = false;
        protected bool m_enableMaximizeButton   = false;
        protected bool m_enableMinimizeButton   = false;
        /// <summary>
        /// When true the top-right buttons stay blank until the mouse enters one of them; when
        /// false InitializeTopRightButtonVisibleState shows them at once.
        /// </summary>
        protected bool m_showTopRightButtonsOnMouseOver = false;
        protected GUIBorderStyle m_borderType           = GUIBorderStyle.NoBorder;
        // Used when changing form sizing
        protected bool m_animatedResizing = false,
                       m_allowMove        = true,
                       m_allowResize      = true;
        /// <summary>
        /// Direction of the running animation on each axis, fixed at start; it decides whether the
        /// interpolated value is clamped from above or from below.
        /// </summary>
        private bool   m_widthIncreasing  = true,
                       m_heightIncreasing = true;

        /// <summary>
        /// Size when the animation began and its target; UpdateAnimatedResize interpolates linearly
        /// between the two.
        /// </summary>
        protected Size m_startResizeSize = new Size(0,0),
                       m_desiredSize     = new Size(0,0);

        /// <summary>
        /// Controls passed to every FormExtensions wiring call in Initialize and checked by
        /// AddMoveMouseEventDown; derived forms fill it before calling Initialize.
        /// </summary>
        protected List<Control> m_controlsToIgnoreInitialize = new List<Control>();

        /// <summary>
        /// Elapsed and total animation time in milliseconds; StartAnimatedResize replaces the 1.0
        /// default with seconds times 1000.
        /// </summary>
        protected double m_currentTimeToResize = 0.0,
                         m_maxTimeToResize     = 1.0;

        /// <summary>
        /// Created by the first StartAnimatedResize and reused for every later animation.
        /// </summary>
        protected Timer m_frameTimer         = null;
        protected bool m_reduceFlickering    = true;
        /// <summary>
        /// DateTime ticks, each 100 ns, from the two latest timer ticks; their difference becomes
        /// m_frameProcessTimeMS.
        /// </summary>
        protected long m_currentProcessTime  = DateTime.Now.Ticks,
                       m_lastProcessTime     = DateTime.Now.Ticks;
        protected double m_frameProcessTimeMS= 0.0;
        protected bool m_enableHighlighting  = false,
                       m_allowSelection      = false,
                       m_allowHighlightWhenSelected = false;

        /// <summary>
        /// Serves both as the curved border's corner radius and as the border pen's width, see
        /// CreatePen.
        /// </summary>
        protected int  m_borderRadius = 5;
        protected Pen  m_borderPen    = Pens.Black; // The form has a black border drawn
        protected Color m_borderColor = Color.Black;
        /// <summary>
        /// Reference position for HasMoved, HasMovedGreaterThan and RestoreLocation; Initialize, a
        /// left MouseUp and the start of a drag update it.
        /// </summary>
        protected Point m_lastLocation= Point.Empty;

        /// <summary>
        /// Win32 values: WM_NCLBUTTONDOWN with HT_CAPTION makes Windows treat a press as a
        /// title-bar press, and WM_SETREDRAW switches redrawing of a window off or on.
        /// </summary>
        const int WM_NCLBUTTONDOWN = 0xA1;
        const int HT_CAPTION = 0x2;
        const int WM_SETREDRAW = 0x0B;

        /// <summary>
        /// When false UpdateScheme returns at once, so the form keeps the colours set through the
        /// properties below.
        /// </summary>
        private bool m_useSystemScheme          = true;
        /// <summary>
        /// Matched against Control.Name in UpdateControlScheme; a matching control and everything
        /// beneath it keep their colours.
        /// </summary>
        private HashSet<string> m_ignoreThemeControls  = new HashSet<string>();
        /// <summary>
        /// Only defaults: while UseSystemScheme is true, UpdateScheme overwrites all seven from the
        /// global theme.
        /// </summary>
        private Color m_standardBackColor       = Color.DimGray,
                      m_standardForeColor       = Color.White,
                      m_highlightedBackColor    = Color.Teal,
                      m_highlightedForeColor    = Color.White,
                      m_selectedBackColor       = Color.CadetBlue,
                      m_selectedForeColor       = Color.CadetBlue,
                      m_pressedBackColor        = Color.DarkCyan;

        private bool  m_useGradients    = false;
        private Color m_gradientOne     = Color.Black,
                      m_gradientTwo     = Color.Gray;
        private float m_gradientAngle   = 90F; // Form background vertical gradiant

        protected bool m_isSelected            = false;
        /// <summary>
        /// Message filter that feeds GlobalMouseHandler's static events; it is registered only by
        /// AddMouseHandling.
        /// </summary>
        private GlobalMouseHandler m_mouseHandler = new GlobalMouseHandler();

        private System.ComponentModel.IContainer components = null;
        private Button exitButton;
        private Button maximizeButton;
        private Button minimizeButton;

        /// <summary>
        /// The two SendMessage overloads differ only in wParam: the int form carries HT_CAPTION for
        /// dragging, and the bool form carries the on/off flag for WM_SETREDRAW.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ReleaseCapture();

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, bool wParam, int lParam);

        /// <summary>
        /// Builds only the buttons and the form settings; theming and mouse wiring wait for
        /// Initialize.
        /// </summary>
        public GUIForm()
        {
            InitializeComponent();
        }

        #region GamePanelColors
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors")]
        public bool UseSystemScheme
        {
            get{ return m_useSystemScheme; }
            set{ m_useSystemScheme = value; }
        }

        /// <summary>
        /// Replacing the set changes the lookup used by UpdateControlScheme; a null set would make
        /// its Contains call throw.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors")]
        [System.ComponentModel.Description("Names of controls to ignore theme formatting on.")]
        public HashSet<string> IgnoreThemeControls
        {
            get { return m_ignoreThemeControls; }
            set { m_ignoreThemeControls = value; }
        }

        /// <summary>
        /// Values set here last only while UseSystemScheme is false, because each UpdateScheme
        /// reloads this and the next six colours from the theme.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors")]
        public Color StandardBackColor
        {
            get{ return m_standardBackColor; }
            set{ m_standardBackColor = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors")]
        public Color StandardForeColor
        {
            get{ return m_standardForeColor; }
            set{ m_standardForeColor = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors")]
        public Color HighlightedBackColor
        {
            get{ return m_highlightedBackColor; }
            set{ m_highlightedBackColor = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors")]
        public Color HighlightedForeColor
        {
            get{ return m_highlightedForeColor; }
            set{ m_highlightedForeColor = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors")]
        public Color SelectedBackColor
        {
            get{ return m_selectedBackColor; }
            set{ m_selectedBackColor = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors")]
        public Color SelectedForeColor
        {
            get{ return m_selectedForeColor; }
            set{ m_selectedForeColor = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors")]
        public Color PressedBackColor
        {
            get{ return m_pressedBackColor; }
            set{ m_pressedBackColor = value; }
        }

        /// <summary>
        /// When true OnPaintBackground fills the client area with a linear gradient from
        /// GradientColorOne to GradientColorTwo in place of BackColor, and UpdateControlScheme
        /// themes both gradient colours.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors Gradient")]
        public bool UseGradients
        {
            get{ return m_useGradients; }
            set{ m_useGradients = value; }
        }

        /// <summary>
        /// Angle in degrees handed to LinearGradientBrush; the default 90 runs the gradient from
        /// top to bottom.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors Gradient")]
        public float GradientAngle
        {
            get{ return m_gradientAngle; }
            set{ m_gradientAngle = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors Gradient")]
        public Color GradientColorOne
        {
            get{ return m_gradientOne; }
            set{ m_gradientOne = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Colors Gradient")]
        public Color GradientColorTwo
        {
            get{ return m_gradientTwo; }
            set{ m_gradientTwo = value; }
        }

        /// <summary>
        /// Reports the WndProc flag, which turns on when the cursor hit-tests on the grip and off
        /// at the next SizeChanged.
        /// </summary>
        public bool IsResizing() {
	        return m_resizing;
        }
        #endregion GamePanelColors

        #region CustomBehavior        
        /// <summary>
        /// When set, a right-button press on any wired control calls OnOpenContextMenu, which is
        /// empty here and left for subclasses to override.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Behavior")]
        public bool EnableRightClickContextMenu { get; set; } = false;

        // Determine if form selection can occur.
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Behavior")]
        public bool AllowSelection
        {
            // Without it the Selected and Pressed theme keys are never chosen, even after
            // SelectForm marks the form selected.
            get{ return m_allowSelection; }
            set{ m_allowSelection = value; }
        }

        /// <summary>
        /// Lets a hovered form use the Highlighted theme keys; BuildColorStringAction ranks this
        /// below selection and press.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Behavior")]
        public bool EnableHighlights
        {
            get{ return m_enableHighlighting; }
            set{ m_enableHighlighting = value; }
        }

        /// <summary>
        /// Matters only when selection is disallowed: an allowed selection already outranks
        /// highlighting, and otherwise a selected form shows the highlight only with this flag on.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Behavior")]
        public bool AllowHighlightWhenSelected
        {
            get{ return m_allowHighlightWhenSelected; }
            set{ m_allowHighlightWhenSelected = value; }
        }        

        /// <summary>
        /// Gates only the bottom-right grip in WndProc; programmatic and animated resizing ignore
        /// it.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Behavior")]
        public bool AllowResize
        {
            get { return m_allowResize; }
            set { m_allowResize = value; }
        }

        /// <summary>
        /// Gates the drag that Form_MouseDown starts from labels, panels and similar children.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Behavior")]
        public bool AllowMove
        {
            get { return m_allowMove; }
            set { m_allowMove = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Appearance")]
        public bool RoundedEdges
        {
            get { return m_roundedEdges; }
            set {
                m_roundedEdges = value;
                // Turning it on reshapes the form at once through DrawPrettyForm with 20 by 20
                // values; the Shown and SizeChanged handlers repeat the call so the shape follows
                // later size changes.
                if (value)
                {
                    ImageProcessing.DrawPrettyForm(this, null, ImageLayout.Stretch, 20, 20);
                }
            }
        }

        /// <summary>
        /// Read only in CreateParams, which WinForms consults when the window handle is created, so
        /// a later change has no effect until the handle is recreated.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Appearance")]
        public bool DropShadow
        {
            get { return m_dropShadow; }
            set { m_dropShadow = value; }
        }

        /// <summary>
        /// Read by CreateParams at handle creation and by Initialize, so it must be set before both
        /// to take full effect.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Appearance")]
        public bool ReduceFlickering
        {
            get { return m_reduceFlickering; }
            set { m_reduceFlickering = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Top Right Buttons")]
        public bool EnableExitButton {
            get { return m_enableExitButton; }
            set {
                m_enableExitButton = value;
                // Each setter repositions and shows or hides all three buttons together, so the
                // order in which the three flags are set makes no difference.
                InitializeTopRightButtonVisibleState();
            }
        }
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Top Right Buttons")]
        public bool EnableMaximizeButton {
            get { return m_enableMaximizeButton; }
            set {
                m_enableMaximizeButton = value; 
                InitializeTopRightButtonVisibleState();
            }
        }
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Top Right Buttons")]
        public bool EnableMinimizeButton {
            get { return m_enableMinimizeButton; }
            set {
                m_enableMinimizeButton = value;
                InitializeTopRightButtonVisibleState();
            }
        }

        /// <summary>
        /// Read only in InitializeTopRightButtons and InitializeTopRightButtonVisibleState, so it
        /// must be set before Initialize for the hover handlers to be attached.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Top Right Buttons")]
        public bool ShowOnMouseOver {
            get { return m_showTopRightButtonsOnMouseOver; }
            set { m_showTopRightButtonsOnMouseOver = value; }
        }
        #endregion CustomBehavior

        #region CustomPaint
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Border")]
        public int BorderRadius
        {
            get { return m_borderRadius; }
            // A new pen is built on every change so the next paint uses the new width.
            set { m_borderRadius = value; CreatePen(); }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Border")]
        public Color BorderColor
        {
            get { return m_borderColor; }
            // Rebuilds the pen so the next OnPaint draws in the new colour.
            set { m_borderColor = value; CreatePen(); }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Custom Border")]
        public GUIBorderStyle BorderType
        {
            // Takes effect on the next paint; setting it does not invalidate the form.
            get { return m_borderType; }
            set { m_borderType = value; }
        }
        #endregion CustomPaint

        protected void CreatePen()
        {
            // The pen width equals m_borderRadius, so a radius of 5 draws a 5-pixel stroke centred
            // on the outline.
            m_borderPen = new Pen(m_borderColor, m_borderRadius);
        }

        /// <summary>
        /// Stops Windows from redrawing parent until ResumeDrawing is called; each call must be
        /// paired with one, or the control does not repaint.
        /// </summary>
        public static void SuspendDrawing(Control parent)
        {
            SendMessage(parent.Handle, WM_SETREDRAW, false, 0);
        }

        public static void ResumeDrawing(Control parent)
        {
            SendMessage(parent.Handle, WM_SETREDRAW, true, 0);
            // The message only switches redrawing back on; Refresh then repaints whatever changed
            // while it was off.
            parent.Refresh();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // The flags are added to the base parameters when the window is created, so they
                // reach only handles created afterwards.
                CreateParams cp = base.CreateParams;
                if(m_reduceFlickering)
                    cp.ExStyle |= 0x02000000;   // Turn on WS_EX_COMPOSITED
                if(m_dropShadow)
                    cp.ClassStyle |= 0x00020000;// Turn on CS_DROPSHADOW
                return cp;
            }
        }

		public void SetLastLocation(Point location){
			m_lastLocation = location;
		}

        public Point GetLastLocation(){
            return m_lastLocation;
        }

		public void RestoreLocation(){
			Location = m_lastLocation;
		}

		public bool HasMoved(){
			return Location != m_lastLocation;
		}

		/// <summary>
		/// Compares each axis separately: with a last location of (100,100), the form at (103,90)
		/// and a limit of (5,5), absX is 3 and absY is 10, so the method returns true because
		/// either axis may exceed the limit.
		/// </summary>
		public bool HasMovedGreaterThan(Point absDistance){
			int absX = Math.Abs(Location.X - m_lastLocation.X);
			int absY = Math.Abs(Location.Y - m_lastLocation.Y);
			return (absX > absDistance.X || absY > absDistance.Y);
		}

        /// <summary>
        /// Snaps to the target size whatever time has passed, stops the timer and resumes child
        /// layout through OnAnimatedResizeFinish; it also serves to end an animation early.
        /// </summary>
        public void StopAnimatedSizeChange()
        {
            Size = m_desiredSize;
            m_animatedResizing = false;
            if (m_frameTimer != null)
                m_frameTimer.Stop();
            m_currentTimeToResize = 0.0;
            OnAnimatedResizeFinish();
        }

        /// <summary>
        /// Overrides should call the base version, because it resumes the child layout that
        /// StartAnimatedResize suspended.
        /// </summary>
        public virtual void OnAnimatedResizeFinish()
        {
            FormExtensions.ResumeLayoutAllControls(this);
        }

        /// <summary>
        /// Called once per timer tick; it computes each axis that has a new target by linear
        /// interpolation over elapsed time and clamps the result to the target.
        /// </summary>
        public virtual void UpdateAnimatedResize()
        {
            // The size is reached or we are out of time.
            if (m_currentTimeToResize >= m_maxTimeToResize) {
                StopAnimatedSizeChange();
            }
            else
            {
                // Time is advanced only after the stop check, so the tick that first passes the
                // limit still draws a clamped frame, and the snap to m_desiredSize comes on the
                // following tick.
                m_currentTimeToResize += m_frameProcessTimeMS; // The timer is used to update this value.
                if (m_desiredSize.Width != m_startResizeSize.Width)
                {
                    // Example: starting at 200, targeting 400 over 1000 ms, at 250 ms this gives
                    // 0.25 * 200 + 200 = 250; shrinking from 400 to 200 at the same time gives
                    // 350.
                    int width = (int)((m_currentTimeToResize / m_maxTimeToResize) * ((double)m_desiredSize.Width - (double)m_startResizeSize.Width)) + m_startResizeSize.Width;
                    if (m_widthIncreasing)
                    {
                        // Elapsed time can pass the total between ticks, so the width is clamped
                        // to the target, and also to MaximumSize when that is positive, since 0
                        // means no maximum in WinForms.
                        if (width > m_desiredSize.Width)
                            width = m_desiredSize.Width;
						if (width > MaximumSize.Width) {
							if (MaximumSize.Width > 0)
								width = MaximumSize.Width;
						}
                    }
                    else
                    {
                        // A shrinking width is clamped from below so it never goes past the
                        // target.
                        if (width < m_desiredSize.Width)
                            width = m_desiredSize.Width;
						if (width < MaximumSize.Width) {
							if (MaximumSize.Width < 0)
								width = MaximumSize.Width;
						}
                    }
                    Width = width;
                }
                // Height follows the same formula and clamping as width but on its own, so an axis
                // whose target equals its start size is never written.
                if (m_desiredSize.Height != m_startResizeSize.Height)
                {
					int height = (int)((m_currentTimeToResize / m_maxTimeToResize) * ((double)m_desiredSize.Height - (double)m_startResizeSize.Height)) + m_startResizeSize.Height;
                    if (m_heightIncreasing)
                    {
						if (height > m_desiredSize.Height)
							height = m_desiredSize.Height;
						if (height > MaximumSize.Height) {
							if (MaximumSize.Height > 0)
								height = MaximumSize.Height;
						}
                    }
                    else
                    {
						if (height < m_desiredSize.Height)
							height = m_desiredSize.Height;
						if (height < MaximumSize.Height) {
							if (MaximumSize.Height < 0)
								height = MaximumSize.Height;
						}
                    }
                    Height = height;
                }
            }
        }

		/// <summary>
		/// Turns a relative change into an absolute target: with Width 227 and width 100 the target
		/// width is 327; negative values shrink the form.
		/// </summary>
		public virtual void StartAnimatedResizeIncrease(int width, int height, double timeToCompleteSecond = 1.0, int msTick = 100){
			StartAnimatedResize (Width + width, Height + height, timeToCompleteSecond, msTick);
		}

        /// <summary>
        /// Restarting during an animation measures from the current size, so the new run begins
        /// where the old one stood. msTick is only the timer interval; each step uses the measured
        /// elapsed time.
        /// </summary>
        public virtual void StartAnimatedResize(int absWidth, int absHeight, double timeToCompleteSecond = 1.0, int msTick = 100)
        {
            // Child layout stays suspended for the whole animation and is resumed in
            // OnAnimatedResizeFinish; a restart while it runs suspends it no further.
            if (!m_animatedResizing)
                FormExtensions.SuspendLayoutAllControls(this);
            m_currentTimeToResize = 0.0;
            m_startResizeSize = Size;
            m_desiredSize     = new Size(absWidth, absHeight);
            // Stored in milliseconds to match m_frameProcessTimeMS.
            m_maxTimeToResize = timeToCompleteSecond*1000.0;
            // Direction is decided against the current size before the timer starts and stays
            // fixed for this run.
            m_widthIncreasing = (absWidth > Width);
            m_heightIncreasing= (absHeight > Height);

            if (m_frameTimer == null) {
                m_frameTimer = new Timer();
                m_frameTimer.Tick += new EventHandler(frameTimer_Tick);
            }
            m_frameTimer.Interval = msTick;
            // Both timestamps are reset so the first tick measures only the time since this start,
            // not since an earlier animation.
            m_lastProcessTime = m_currentProcessTime = DateTime.Now.Ticks;
            m_frameTimer.Start();
            m_animatedResizing = true;
        }

        /// <summary>
        /// Example: a parent at (100,50) sized 800x600 and this form at 227x210 gives (100 + 286,
        /// 50 + 195) = (386,245); integer division drops the half pixel, and a null parent leaves
        /// the location unchanged.
        /// </summary>
        public virtual void CenterToForm(Form parent)
        {
	        if (parent != null) {
                Location = new Point(parent.Location.X + (parent.Width-Width)/2, parent.Location.Y + (parent.Height-Height)/2);
	        }
        }

        /// <summary>
        /// Floors the radius at 1 so a zero or negative radius still gives a visible width.
        /// </summary>
        protected float GetBorderWidth()
        {
            if (m_borderRadius < 1)
                return 1f;
            return m_borderRadius;
        }

        /// <summary>
        /// A gradient replaces the base background completely; with gradients off the base class
        /// paints BackColor. Exceptions are sent to ErrorHandling instead of escaping the paint
        /// cycle.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try{
                if (m_useGradients)
                {
                    // The brush spans ClientRectangle; a client area with zero width or height
                    // makes the brush constructor throw, and the catch below reports it.
                    using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle, GradientColorOne, GradientColorTwo, m_gradientAngle))
                    {
                        e.Graphics.FillRectangle(brush, ClientRectangle);
                    }
                }
                else
                    base.OnPaintBackground(e);
            }
            catch (Exception ex) { ErrorHandling.HandleException(this, ex); }
        }

        protected override void OnPaint(PaintEventArgs e) {
            try{
                switch (m_borderType)
                {
                    case GUIBorderStyle.StandardBorder:
                    {
                        if (m_roundedEdges)
                        {
                            // A rounded standard border uses a fixed radius of 10 and is inset by
                            // 2 so the right and bottom strokes stay inside the form.
                            using (System.Drawing.Drawing2D.GraphicsPath path = ImageProcessing.CreateRoundedRectangle(0, 0, this.Width - 2, this.Height - 2, 10, ImageProcessing.RectangleCorners.All))
                                e.Graphics.DrawPath(this.m_borderPen, path);
                        }
                        else
                            e.Graphics.DrawRectangle(this.m_borderPen, this.DisplayRectangle);
                        break;
                    }
                    case GUIBorderStyle.CurvedBorder:
                    {
                        // Example: with radius 5 on a 227x210 form the path is 223x206 with
                        // 5-pixel corners, drawn by a 5-pixel pen.
                        using (System.Drawing.Drawing2D.GraphicsPath path = ImageProcessing.CreateRoundedRectangle(0, 0, this.Width - m_borderRadius + 1, this.Height - m_borderRadius + 1, m_borderRadius, ImageProcessing.RectangleCorners.All))
                            e.Graphics.DrawPath(this.m_borderPen, path);
                        break;
                    }
                }

                // The base call comes last so Paint subscribers draw over the border.
                base.OnPaint(e);
            }
            catch (Exception ex) { ErrorHandling.HandleException(this, ex); }
        }

        /// <summary>
        /// Shared MouseDown handler for the form and its wired children; it records the press,
        /// opens the context menu hook and may hand a drag to Windows.
        /// </summary>
        protected virtual void Form_MouseDown(object sender, MouseEventArgs evt)
        {
            try{
                // A selected form never records a press, so it never shows the Pressed colours.
                if(!m_isSelected && evt.Button == MouseButtons.Left)
                    m_mouseDown = true;

                if (EnableRightClickContextMenu == true && evt.Button == MouseButtons.Right) {
                    OnOpenContextMenu (sender, evt);
                }
                // The panel is being selected so do not move.
                if (m_allowMove == true && sender.GetType() != typeof(SplitContainer) && sender.GetType() != typeof(Button) ) {
                    // Exact-type checks above exclude SplitContainer and Button; these checks
                    // limit dragging to labels, panels, container controls, picture boxes and menu
                    // strips, minus link labels, compact mod views, check boxes and numeric boxes,
                    // and only for the left button.
                    if (sender is Label || sender is Panel || sender is ContainerControl || sender is PictureBox || sender is MenuStrip) {
                        if (!(sender is LinkLabel) && !(sender is GUIModCompactView) && !(sender is CheckBox) && !(sender is NumericUpDown)
                            && evt.Button == MouseButtons.Left)
                        {
							m_lastLocation = Location;
							m_dragging = true; // Begin dragging now.
                            // Releasing capture and sending a caption press hands the move to
                            // Windows; SendMessage returns only when the move ends, so m_dragging
                            // stays true for the whole move.
                            ReleaseCapture();
                            SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
						    m_dragging = false;
                            // MouseUp is called directly here so that m_mouseDown is cleared, the
                            // colours refresh and m_lastLocation takes the position after the
                            // move.
                            Form_MouseUp (sender, evt);
                        }
                    }
                }

				// After a drag Form_MouseUp has already cleared m_mouseDown, so this refresh runs
				// only for a press that did not start a move.
				if (m_mouseDown)
                	UpdateScheme();
            }
            catch (Exception ex) { ErrorHandling.HandleException(this, ex); }
        }

        /// <summary>
        /// Any wired child's MouseLeave lands here, and every call recolours the whole tree,
        /// because UpdateScheme walks it from the form down.
        /// </summary>
        protected virtual void Form_MouseLeave(object sender, EventArgs e)
        {
            try{
                m_mouseHover = false;
				UpdateScheme();
            }
            catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        /// <summary>
        /// Mirrors Form_MouseLeave: the flag is set and the whole tree recoloured on entering any
        /// wired control.
        /// </summary>
        protected virtual void Form_MouseEnter(object sender, EventArgs e)
        {
            try{
                m_mouseHover = true;
				UpdateScheme();
            }catch(Exception ex) { ErrorHandling.HandleException(ex); }
        }

        /// <summary>
        /// Handles GlobalMouseHandler moves, treating e.Location as screen coordinates; it updates
        /// only the hover flag and does not recolour.
        /// </summary>
        protected virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
            try{
                if (FormExtensions.IsNotNullOrDisposed(this)) {
                    m_mouseHover = ClientRectangle.Contains(PointToClient(e.Location));
                }
            }
            catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        /// <summary>
        /// Keeps hover true while the point lies over any direct child; a nested control counts
        /// through its top-level parent's rectangle.
        /// </summary>
        protected virtual void OnMouseLeft(object sender, MouseEventArgs e)
        {
            try{
                if (FormExtensions.IsNotNullOrDisposed(this)) {
                    foreach(Control c in this.Controls)
                        if (c.ClientRectangle.Contains(c.PointToClient(e.Location))) {
                            m_mouseHover = true; // At least one control contains this point.
                            return;
                        }
                    m_mouseHover = false;
                }
            }
            catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        /// <summary>
        /// Only the left button ends a press; right and middle releases leave the state and colours
        /// alone.
        /// </summary>
        protected virtual void Form_MouseUp(object sender, MouseEventArgs e)
        {
            try{
                if (e.Button == MouseButtons.Left)
                {
                    m_lastLocation = Location;
                    m_mouseDown = false;
                    UpdateScheme();
                }
            }
            catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        /// <summary>
        /// Attaches Form_MouseDown to control and, by default, to every draggable descendant;
        /// calling it twice on one control attaches the handler twice.
        /// </summary>
        protected void AddMoveMouseEventDown(Control control, bool recursive = true){
            if (m_controlsToIgnoreInitialize.Contains(control))
                return;
            control.MouseDown += new MouseEventHandler (Form_MouseDown);
            if (!recursive)
                return;
            foreach (Control c in control.Controls) {
                // The root control gets the handler whatever its type; below it only picture boxes
                // and non-link labels, panels, containers and menu strips are wired and searched
                // further, so children of other controls are never reached.
                if (c is PictureBox || ((c is Label || c is Panel || c is ContainerControl || c is MenuStrip) && !(c is LinkLabel) && !(c is GUIModCompactView)))
                    AddMoveMouseEventDown (c);
            }
        }

        /// <summary>
        /// Turns each tick into elapsed wall-clock time, so the animation's pace does not depend on
        /// ticks arriving on time.
        /// </summary>
        private void frameTimer_Tick(object sender, EventArgs e)
        {
            try {
                m_lastProcessTime = m_currentProcessTime;
                m_currentProcessTime = DateTime.Now.Ticks;
                // Example: a tick difference of 1,000,000 ticks is 100 ms, which is then added to
                // m_currentTimeToResize.
                m_frameProcessTimeMS = (new TimeSpan(m_currentProcessTime - m_lastProcessTime)).TotalMilliseconds;
                if (m_animatedResizing)
                    UpdateAnimatedResize ();
            }
            catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        protected override void WndProc(ref Message m)
        {
            try{
                base.WndProc (ref m);
                // 0x0084 is WM_NCHITTEST; the base class runs first so m.Result holds the default
                // answer, and that answer is replaced only over the grip.
                if (m_allowResize && m.Msg== 0x0084) {
		            // The lower order 2 bytes are the x-coordinate of the cursor position--the upper order 2 bytes specify the y-coordinate of the cursor.
		            // Both are signed, as screen coordinates left of or above the primary monitor are negative.
		            int x = (short)(m.LParam.ToInt64() & 65535L);
		            // Example: LParam 0x00C8FFFB gives x = (short)0xFFFB = -5 and y = 0x00C8 =
		            // 200.
		            int y = (short)((m.LParam.ToInt64() & 4294901760L) >> 16);
		            Point pt = PointToClient(new Point(x, y));
		            Size clientSize = ClientSize;
		            // The grip is the 16 by 16 square at the bottom-right of the client area, and
		            // forms shorter than 16 pixels get none; answering 17 (HTBOTTOMRIGHT), or 16
		            // (HTBOTTOMLEFT) when mirrored, lets Windows run a normal corner resize of
		            // this borderless window.
		            if (pt.X >= clientSize.Width - 16 && pt.Y >= clientSize.Height - 16 && clientSize.Height >= 16) {
			            m.Result = IsMirrored ? (IntPtr)16 : (IntPtr)17;
			            m_resizing = true;
		            }
                }
            }
            catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        /// <summary>
        /// Receives the pressed control and its event when EnableRightClickContextMenu is on.
        /// </summary>
        protected virtual void OnOpenContextMenu(object sender, MouseEventArgs e){}
        #region FormSelection
        /// <summary>
        /// Changes colours only when AllowSelection is true, because otherwise
        /// BuildColorStringAction uses m_isSelected just to block highlighting.
        /// </summary>
        public virtual void SelectForm(bool val)
        {
            m_isSelected = val;
            UpdateScheme();
        }
        #endregion FormSelection

        #region EventHandling
        /// <summary>
        /// Applies the rounded shape once the form is shown at its real size.
        /// </summary>
        private void GUIForm_Shown(object sender, EventArgs e)
        {
            try{
                if (m_roundedEdges)
                {
                    ImageProcessing.DrawPrettyForm (this, null, ImageLayout.Stretch, 20, 20);
                }
            }
            catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        private void GUIForm_SizeChanged(object sender, EventArgs e)
        {
            try{
                // Any size change, whether from the grip, a maximize or an animation frame, clears
                // the resize flag.
                m_resizing = false;
                if (m_roundedEdges)
                {
                    ImageProcessing.DrawPrettyForm (this, null, ImageLayout.Stretch, 20, 20);
                }
            }
            catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        private void GUIForm_LocationChanged(object sender, EventArgs e)
        {
        }

        private void GUIForm_VisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wraps the base call so exceptions from Closed handlers are sent to ErrorHandling.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            try{
                base.OnClosed(e);
            }
            catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        #endregion EventHandling

        #region InitSetup
        /// <summary>
        /// Call this once after the derived form's controls exist; a repeated call attaches every
        /// handler again, so one button click would run its action twice.
        /// </summary>
        public void Initialize()
        {
            m_lastLocation = Location;
            if (m_reduceFlickering)
                FormExtensions.ReduceFlickering(this, true);
            UpdateScheme();
            // Every control outside m_controlsToIgnoreInitialize reports presses, enters, leaves
            // and releases here, which keeps the form's single press and hover state in step with
            // the mouse.
            FormExtensions.AddMouseDownAllControls(this, new MouseEventHandler(Form_MouseDown), m_controlsToIgnoreInitialize);
            FormExtensions.AddMouseEnterAllControls(this, new EventHandler(Form_MouseEnter), m_controlsToIgnoreInitialize);
            FormExtensions.AddMouseLeaveAllControls(this, new EventHandler(Form_MouseLeave), m_controlsToIgnoreInitialize);
            FormExtensions.AddMouseUpAllControls(this, new MouseEventHandler(Form_MouseUp), m_controlsToIgnoreInitialize);
            InitializeTopRightButtons();
        }

        /// <summary>
        /// Hooks the button clicks, places and shows the buttons, and attaches the hover handlers
        /// when ShowOnMouseOver is set.
        /// </summary>
        protected virtual void InitializeTopRightButtons() {
	        maximizeButton.Click += maximizeButton_Click;
	        minimizeButton.Click += minimizeButton_Click;
	        exitButton.Click += exitButton_Click;

	        InitializeTopRightButtonVisibleState ();
	        // Hover handlers go on all three buttons, so with ShowOnMouseOver all icons appear on
	        // entering any one of them and vanish on leaving it.
	        if (m_showTopRightButtonsOnMouseOver) {
		        AddMouseEnterButtonVisible(minimizeButton, maximizeButton, exitButton);
		        AddMouseLeaveButtonVisible(minimizeButton, maximizeButton, exitButton);
	        }
        }

	    /// <summary>
	    /// Sets visibility from the flags and lays the enabled buttons out right to left, so
	    /// disabled ones leave no gap.
	    /// </summary>
	    protected void InitializeTopRightButtonVisibleState() {
            maximizeButton.Visible = maximizeButton.Enabled = m_enableMaximizeButton;
            minimizeButton.Visible = minimizeButton.Enabled = m_enableMinimizeButton;
            exitButton.Visible     = exitButton.Enabled = m_enableExitButton;

            // Do not have any button conflicts related to anchoring.
            int buttonsAvailableWidth = Width - exitButton.Width - 5; // This should always be the right-most point of the window
            int yLocation = exitButton.Location.Y;
            // Example: with Width 227 and all three enabled, exit goes to x 198, maximize to 174
            // and minimize to 150; with exit disabled, maximize takes x 198 and minimize 174.
            if (m_enableExitButton) {
                exitButton.Location = new Point(buttonsAvailableWidth, yLocation);
                buttonsAvailableWidth -= maximizeButton.Width;
            }
            if (m_enableMaximizeButton) {
                maximizeButton.Location = new Point(buttonsAvailableWidth, yLocation);
                buttonsAvailableWidth -= minimizeButton.Width;
            }
            if (m_enableMinimizeButton)
                minimizeButton.Location = new Point(buttonsAvailableWidth, yLocation);

            // With ShowOnMouseOver set, the buttons keep their blank look until a hover handler
            // shows them.
            if (!m_showTopRightButtonsOnMouseOver)
                ShowTopRightButtons();
	    }
        #endregion InitSetup

        #region MouseHandling

        /// <summary>
        /// BringToFront keeps the button above any control a derived form placed in the same
        /// corner.
        /// </summary>
        private void ShowButton(Button button, Color color, Bitmap bitmap = null) {
            button.BackColor = color;
            button.BackgroundImage = bitmap;
            button.BringToFront();
        }
        /// <summary>
        /// Clears only the look; Visible and Enabled stay as they were, so the button keeps its
        /// place and state.
        /// </summary>
        private void HideButton(Button button) {
            button.BackColor	   = Color.Transparent;
            button.BackgroundImage = null;
        }
        /// <summary>
        /// Walks each control's children recursively so that entering any nested part also counts.
        /// </summary>
        public void AddMouseEnterButtonVisible(params Control[] controls) {
            foreach (Control c in controls) {
                c.MouseEnter += OnMouseEnterButtonVisible;
                foreach (Control subControl in c.Controls) {
                    AddMouseEnterButtonVisible(subControl);
                }
            }
        }

        public void AddMouseLeaveButtonVisible(params Control[] controls) {
            foreach (Control c in controls) {
                c.MouseLeave += OnMouseLeaveButtonVisible;
		        foreach (Control subControl in c.Controls) {
                    AddMouseLeaveButtonVisible(subControl);
                }
            }
        }

        public void ShowTopRightButtons(){
			ShowButton(minimizeButton, Color.Transparent, Resources.minimizeButton);
			ShowButton(maximizeButton, Color.Transparent, Resources.maximizeButton);
			ShowButton(exitButton, Color.Transparent, Resources.exitButton);
        }

        public void HideTopRightButtons()
		{
			HideButton(minimizeButton);
			HideButton(maximizeButton);
			HideButton(exitButton);
        }

        /// <summary>
        /// Subscribes to GlobalMouseHandler's static events and registers the filter; because the
        /// events are static, they hold this form until RemoveMouseHandling runs.
        /// </summary>
        private void AddMouseHandling() {
            GlobalMouseHandler.MouseMovedEvent += new EventHandler<MouseEventArgs>(OnMouseMove);
            GlobalMouseHandler.MouseLeftEvent  += new EventHandler<MouseEventArgs>(OnMouseLeft);
            Application.AddMessageFilter(m_mouseHandler);
        }

        /// <summary>
        /// Unsubscribing with new delegate instances works because delegates compare equal by
        /// target and method.
        /// </summary>
        private void RemoveMouseHandling() {
            GlobalMouseHandler.MouseMovedEvent -= new EventHandler<MouseEventArgs>(OnMouseMove);
            GlobalMouseHandler.MouseLeftEvent  -= new EventHandler<MouseEventArgs>(OnMouseLeft);
            Application.RemoveMessageFilter(m_mouseHandler);
        }

        public bool MouseInForm()
        {
            return ClientRectangle.Contains (PointToClient (Cursor.Position));
        }
        #endregion MouseHandling

        #region Scheme

		/// <summary>
		/// A transparent colour marks a value that theming must leave alone; GetColorForTheme
		/// returns it unchanged.
		/// </summary>
		private bool CanSetColor(Color c){return (c != Color.Transparent);}

		/// <summary>
		/// Builds the theme key prefix from the form's state only: "Selected" outranks "Pressed",
		/// which outranks "Highlighted", and an idle form gets "", which leads to the plain keys.
		/// </summary>
		protected string BuildColorStringAction(Type type){
			string action = "";
			if (m_allowSelection && m_isSelected)
				action += "Selected";
			else if (m_mouseDown && m_allowSelection && !m_dragging)
				action += "Pressed";
			else if (m_mouseHover && m_enableHighlighting) {
				if (!(m_isSelected && !m_allowHighlightWhenSelected))
					action += "Highlighted";
			}
			return action;
		}

        /// <summary>
        /// Reloads the seven standard colours from the theme, then themes this form and its whole
        /// control tree.
        /// </summary>
        public virtual void UpdateScheme()
        {
            if (!UseSystemScheme)
                return;
            // Each entry is read by key; the theme must supply all seven names.
            StandardBackColor = GlobalVariables.theme.Colors["BackColor"];
            StandardForeColor = GlobalVariables.theme.Colors["ForeColor"];
            HighlightedBackColor = GlobalVariables.theme.Colors["HighlightedBackColor"];
            HighlightedForeColor = GlobalVariables.theme.Colors["HighlightedForeColor"];
            SelectedBackColor = GlobalVariables.theme.Colors["SelectedBackColor"];
            SelectedForeColor = GlobalVariables.theme.Colors["SelectedForeColor"];
            PressedBackColor = GlobalVariables.theme.Colors["PressedBackColor"];

            UpdateControlScheme (this);
        }

        public virtual void UpdateControlScheme(Control control)
        {
            Type type               = control.GetType();
            Color designColor       = Color.Empty;
			// Only this form itself is themed here; a nested GUIForm, or this form with its scheme
			// off, stops the walk at that point, so nested forms keep their own theming.
			if (typeof(GUIForm).IsAssignableFrom (type)) {
				GUIForm form = (GUIForm)control;
				if (!form.UseSystemScheme || form != this)
					return;
				if (form.BorderType != GUIBorderStyle.NoBorder) {
					Color borderColor = GetColorForTheme (type, form.BorderColor, "BorderColor", form.Name);
					if (form.BorderColor != borderColor)
						form.BorderColor = borderColor;
				}
				if (form.UseGradients) {
					Color gradientColorOneTemp = GetColorForTheme (type, form.GradientColorOne, "GradientColorOne", form.Name);
					if (form.GradientColorOne != gradientColorOneTemp)
						form.GradientColorOne = gradientColorOneTemp;
                    Color gradientColorTwoTemp = GetColorForTheme (type, form.GradientColorTwo, "GradientColorTwo", form.Name);
                    if (form.GradientColorTwo != gradientColorTwoTemp)
                        form.GradientColorTwo = gradientColorTwoTemp;
				}
			} else if (typeof(Button).IsAssignableFrom (type)) {
                // Buttons lose their flat border, drawn in fully transparent white, and then fall
                // through to the fore and back colour lookup below.
                Button b = (Button)control;
                b.FlatAppearance.BorderSize = 0;
                b.FlatAppearance.BorderColor = Color.FromArgb (0, 255, 255, 255);
            } else if (typeof(RadioButton).IsAssignableFrom (type)) {
                // Radio buttons get their border, pressed, hover and checked colours from the
                // theme, each looked up under the same state prefix.
                RadioButton button = (RadioButton)control;
                Color borderColor  = GetColorForTheme (type, button.FlatAppearance.BorderColor, "BorderColor",control.Name);
                Color pressedColor = GetColorForTheme (type, button.FlatAppearance.MouseDownBackColor, "PressedBackColor",control.Name);
                Color mouseOverColor = GetColorForTheme (type, button.FlatAppearance.MouseOverBackColor, "HighlightedBackColor", control.Name);
                Color selectedColor= GetColorForTheme (type, button.FlatAppearance.CheckedBackColor, "SelectedBackColor", control.Name);

                if (button.FlatAppearance.BorderColor	  != borderColor)
                    button.FlatAppearance.BorderColor	  =	borderColor;
                if (button.FlatAppearance.MouseDownBackColor != pressedColor)
                    button.FlatAppearance.MouseDownBackColor = pressedColor;
                if (button.FlatAppearance.MouseOverBackColor != mouseOverColor)
                    button.FlatAppearance.MouseOverBackColor = mouseOverColor;
                if (button.FlatAppearance.CheckedBackColor != selectedColor)
                    button.FlatAppearance.CheckedBackColor = selectedColor;
            } else if (typeof(MenuStrip).IsAssignableFrom (type)) {
                // Menu strips are themed and returned before the ignore check, so naming a menu
                // strip in IgnoreThemeControls does not exempt it.
                MenuStrip menu = (MenuStrip)control;
                SetSchemeMenuItems(menu);
                return;
            }

            // An ignored name ends the walk, so the control and all its children keep their
            // colours; border and gradient colours set above still apply.
            if (IgnoreThemeControls.Contains (control.Name))
                return;
            
            if (typeof(MenuStrip).IsAssignableFrom (type)) {
                MenuStrip menu = (MenuStrip)control;
                SetSchemeMenuItems(menu);
            } else {
                // The current colour goes in as the default, so a control with no matching theme
                // key keeps what it had.
                Color tempColor = (designColor != Color.Empty) ? designColor : GetColorForTheme (type, control.ForeColor, "ForeColor", control.Name);
                if (tempColor != control.ForeColor) {
                    control.ForeColor = tempColor;
                }
                Color tempBackColor = GetColorForTheme (type, control.BackColor, "BackColor", control.Name);
                if (tempBackColor != control.BackColor)
                    control.BackColor = tempBackColor;
				// These flags make the MetroButton use the BackColor and ForeColor just assigned
				// in place of its style colours.
				if (type == typeof(MetroFramework.Controls.MetroButton)) {
					((MetroFramework.Controls.MetroButton)control).UseCustomBackColor = true; 
					((MetroFramework.Controls.MetroButton)control).UseCustomForeColor = true; 
				}
				// Children are walked after their parent, each choosing its own keys from its type
				// and name.
				foreach (Control child in control.Controls)
					UpdateControlScheme (child);
            }
        }

        /// <summary>
        /// Tries theme keys from most to least specific and returns the first hit, falling back to
        /// defaultColor.
        /// </summary>
        public Color GetColorForTheme(Type type, Color defaultColor, string colorType = "BackColor", string objectName =  null) {
            Color newColor = defaultColor;
            if (CanSetColor(defaultColor)) {
                string colorAction = BuildColorStringAction (type);
                string formColor = colorAction + type.Name;
                string baseColor = colorAction + type.BaseType.Name;
                // Example for a Label named titleLabel while highlighted, asking for BackColor:
                // HighlightedtitleLabelBackColor, titleLabelBackColor, HighlightedLabelBackColor,
                // HighlightedControlBackColor, LabelBackColor, ControlBackColor,
                // HighlightedBackColor, BackColor.
                if ((!string.IsNullOrEmpty (objectName) && GlobalVariables.theme.Colors.TryGetValue (colorAction + objectName + colorType, out newColor)) || 
                    (!string.IsNullOrEmpty(objectName) && GlobalVariables.theme.Colors.TryGetValue(objectName + colorType, out newColor)) ||
                    GlobalVariables.theme.Colors.TryGetValue (formColor + colorType, out newColor) || 
                    GlobalVariables.theme.Colors.TryGetValue (baseColor + colorType, out newColor) || 
                    GlobalVariables.theme.Colors.TryGetValue (type.Name + colorType, out newColor) || 
                    GlobalVariables.theme.Colors.TryGetValue (type.BaseType.Name + colorType, out newColor) || 
                    GlobalVariables.theme.Colors.TryGetValue (colorAction + colorType, out newColor) || 
                    GlobalVariables.theme.Colors.TryGetValue (colorType, out newColor)) {
                    // A theme entry holding Color.Empty counts as unset, and the input colour is
                    // kept.
                    if (newColor.IsEmpty)
                        newColor = defaultColor;
                }
                else
                    newColor = defaultColor;
            }
            return newColor;
        }

        /// <summary>
        /// Themes each top-level menu item and the items returned for it, then sets the strip's
        /// renderer and colours.
        /// </summary>
        public void SetSchemeMenuItems(MenuStrip menuStrip)
        {
            // The foreach casts every entry to ToolStripMenuItem, so the strip's top-level items
            // are expected to be menu items.
            foreach (ToolStripMenuItem item in menuStrip.Items) {
                item.ForeColor = GetColorForTheme (item.GetType(), item.ForeColor, "ForeColor", item.Name);
                // Each child gets the colour looked up for its own type, fore colour and name.
                foreach(ToolStripMenuItem firstChild in FormExtensions.GetMenuStripItems(item))
                    firstChild.ForeColor = GetColorForTheme (firstChild.GetType(), firstChild.ForeColor, "ForeColor", firstChild.Name);
            }
            // A new renderer is assigned on every call, that is on every UpdateScheme.
            menuStrip.Renderer	 = new Theme.CustomToolStripRenderer();
            menuStrip.BackColor  = GetColorForTheme(menuStrip.GetType(),  menuStrip.BackColor, "BackColor",menuStrip.Name);
            menuStrip.ForeColor  = GetColorForTheme(menuStrip.GetType(),  menuStrip.ForeColor, "ForeColor", menuStrip.Name);
        }
        #endregion Scheme

        #region TopRightButtonHandling
        public void OnMouseEnterButtonVisible(object sender, EventArgs e)
        {
            try{
                ShowTopRightButtons();
            }catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        public void OnMouseLeaveButtonVisible(object sender, EventArgs e)
        {
            try{
                HideTopRightButtons();
            }catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        protected virtual void minimizeButton_Click(object sender, EventArgs e)
        {
            try{
                WindowState = FormWindowState.Minimized;
            }catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        /// <summary>
        /// Toggles between normal and maximized.
        /// </summary>
        protected virtual void maximizeButton_Click(object sender, EventArgs e)
        {
            try{
                if (WindowState == FormWindowState.Maximized) {
                    WindowState = FormWindowState.Normal;
                } else {
                    if (!GlobalVariables.hideTaskBar) {
                        // MaximumSize bounds the maximized window: either the working area of the
                        // screen holding the form, which excludes the taskbar, or the whole
                        // primary screen when GlobalVariables.hideTaskBar is set. The limit stays
                        // after a restore and also caps animated resizes.
                        MaximumSize = Screen.GetWorkingArea(this).Size;
                    } else {
                        MaximumSize = Screen.PrimaryScreen.Bounds.Size;
                    }

	                WindowState = FormWindowState.Maximized;
                }
            }
            catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }

        protected virtual void exitButton_Click(object sender, EventArgs e)
        {
            try{
                Close();
            }catch (Exception ex) { ErrorHandling.HandleException(ex); }
        }
        #endregion TopRightButtonHandling

        #region Designer
        /// <summary>
        /// Disposes the designer container first; the buttons are form controls and are disposed by
        /// the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three 24 by 24 flat buttons anchored top-right at x 154, 178 and 202 in a
        /// 227-pixel-wide client area and hooks the form events;
        /// InitializeTopRightButtonVisibleState later recomputes the x positions from the real
        /// width.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GUIForm));
            exitButton     = new Button();
            maximizeButton = new Button();
            minimizeButton = new Button();
            SuspendLayout();

            exitButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            exitButton.BackColor = Color.Transparent;
            exitButton.BackgroundImageLayout = ImageLayout.Zoom;
            exitButton.FlatAppearance.BorderSize = 0;
            exitButton.FlatAppearance.MouseOverBackColor = Color.Gray;
            exitButton.FlatStyle = FlatStyle.Flat;
            exitButton.Location = new Point(202, 1);
            exitButton.Name = "exitButton";
            exitButton.Size = new Size(24, 24);
            exitButton.TabIndex = 80;
            exitButton.TabStop = false;
            exitButton.UseVisualStyleBackColor = false;

            maximizeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            maximizeButton.BackColor = Color.Transparent;
            maximizeButton.BackgroundImageLayout = ImageLayout.Zoom;
            maximizeButton.FlatAppearance.BorderSize = 0;
            maximizeButton.FlatAppearance.MouseOverBackColor = Color.Gray;
            maximizeButton.FlatStyle = FlatStyle.Flat;
            maximizeButton.Location = new Point(178, 1);
            maximizeButton.Name = "maximizeButton";
            maximizeButton.Size = new Size(24, 24);
            maximizeButton.TabIndex = 79;
            maximizeButton.TabStop = false;
            maximizeButton.UseVisualStyleBackColor = false;

            minimizeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            minimizeButton.BackColor = Color.Transparent;
            minimizeButton.BackgroundImageLayout = ImageLayout.Zoom;
            minimizeButton.FlatAppearance.BorderSize = 0;
            minimizeButton.FlatAppearance.MouseOverBackColor = Color.Gray;
            minimizeButton.FlatStyle = FlatStyle.Flat;
            minimizeButton.Location = new Point(154, 1);
            minimizeButton.Name = "minimizeButton";
            minimizeButton.Size = new Size(24, 24);
            minimizeButton.TabIndex = 78;
            minimizeButton.TabStop = false;
            minimizeButton.UseVisualStyleBackColor = false;

            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.DimGray;
            ClientSize = new Size(227, 210);
            Controls.Add(exitButton);
            Controls.Add(maximizeButton);
            Controls.Add(minimizeButton);
            Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(2);
            Name = "GUIForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "GUIForm";
            Shown += new EventHandler(GUIForm_Shown);
            LocationChanged += new EventHandler(GUIForm_LocationChanged);
            SizeChanged += new EventHandler(GUIForm_SizeChanged);
            VisibleChanged += new EventHandler(GUIForm_VisibleChanged);
            ResumeLayout(false);
        }
        #endregion Designer
    }
}

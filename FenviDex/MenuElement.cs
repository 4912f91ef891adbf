/*
 * Defines the serializable base type for displayed menu components and renders each one into one
 * or more bitmaps. CreateMenuComponent takes a window's background image, which may have several
 * frames, and gathers each item's content, color and font. It either evaluates them on the spot
 * (sync mode) or reads results that ExpressionComponent scripts have already finished. It sets
 * newContent when anything differs from the last call, then composites, filters and positions the
 * output. RunActionsFromMessage runs the scripts of the ActionHandler callbacks that match a
 * message's triggers on the thread pool and blocks until each has signalled. MenuItem stores its
 * color, outline color and font through XML-serializable wrapper objects, and MenuActions folds
 * its trigger list into one combined trigger value.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace FenviDex
{
    /// <summary>
    /// Base Menu Element which all constructs extend from
    /// </summary>
    /// <remarks>
    /// Each MenuElement is the base class for any component on the Guinan Menu that will
    /// be visibly displayed.<br />
    /// 1. All refs to calling objects need to have Browsable on properties.<br />
    /// 2. If adding new variables which are not type MenuElement or string to inherent
    ///    classes, need to add the code to all fields setting and getting.
    /// </remarks>
    [Serializable]
    [XmlInclude(typeof(MenuWindow))]
    [XmlInclude(typeof(MenuPanel))]
    public class MenuElement
    {
        /// <summary>
        /// The leading tab characters are part of the category text. Tab sorts before letters, so
        /// an alphabetically sorted property grid lists this category ahead of the others.
        /// </summary>
        public const string CATEGORY_GLOBAL = "\t\t\t\t\tGlobal";
        public const string CATEGORY_POSITION = "Position";
        public const string CATEGORY_ROTATION = "Rotation";
        public const string CATEGORY_SIZE = "Size";
        public const string CATEGORY_DISPLAY = "Display";
        public const string CATEGORY_CONTENT = "Content";
        public const string CATEGORY_IMAGE = "Image";
        public const string CATEGORY_BEHAVIOR = "Behavior";
        public const string CATEGORY_INTERFACE = "Interface";
        public const string CATEGORY_IDENTITY = "Identity";

        /// <summary>
        /// Constructor
        /// </summary>
        public MenuElement()
        {
            // Defaults for a new element: a visible, left-justified, window-type panel of 512x32
            // at neutral brightness. Anything not set here keeps its zero or null default,
            // including content, x, y, defaultItemYSpacing, boundsWidth and boundsHeight.
            defaultItemXSpacing = 50;
            brightness = 1;
            visible = true;
            name = "New Component";
            width = 512;
            height = 32;
            panelType = PanelType.Window;
            maintainAspect = true;
            moveGroup = true;
            // mainScript, programCallbacks and actionHandler start non-null, so a freshly built
            // element passes the actionHandler null check in RunActionsFromMessage.
            mainScript = new ExpressionComponent();
            programCallbacks = new MenuProgramCallbacks();
            actionHandler = new ActionHandler();
            justification = ImageProcessing.Justification.Left;
        }

        /// <summary>
        /// Creates a composite bitmap of all the contained menu components.
        /// </summary>
        /// <param name="statTracker">The reference to get data from.</param>
        /// <param name="isPak">If this is being used for compilation.</param>
        /// <remarks>
        /// This is the master controller, returning a finished layout to become
        /// the source for an image that will be seen in-game.<br />
        /// Expensive operation, such as creating an array of floats, reduced where possible.
        /// </remarks>
        public Bitmap[] CreateMenuComponentSync(StatTracker statTracker, Guinan guinan, XmlDictionary<string, ComponentData> pakData, bool isPak, ref bool newContent)
        {
            // All four script lists are passed as null with forbidSyncRun false, which makes
            // CreateMenuComponent run in sync mode. Every item is evaluated in place, and
            // newContent becomes true as soon as there is at least one item.
            return CreateMenuComponent(null, null, null, null, statTracker, guinan, pakData, isPak, ref newContent, false);
        }

        /// <summary>
        /// Creates a composite bitmap of all the contained menu components.
        /// </summary>
        /// <param name="statTracker">The reference to get data from.</param>
        /// <param name="isPak">If this is being used for compilation.</param>
        /// <remarks>
        /// This is the master controller, returning a finished layout to become
        /// the source for an image that will be seen in-game.<br />
        /// Expensive operation, such as creating an array of floats, reduced where possible.
        /// </remarks>
        public Bitmap[] CreateMenuComponent(ExpressionComponent imageScript, List<ExpressionComponent> itemScripts, List<ExpressionComponent> colorScripts, List<ExpressionComponent> fontScripts, StatTracker statTracker, Guinan guinan, XmlDictionary<string, ComponentData> pakData, bool isPak, ref bool newContent, bool forbidSyncRun = false, Bitmap bgOverride = null, bool forceFullReset = false)
        {
            // Sync mode is chosen only when all four script lists are null and sync runs are
            // allowed. Outside sync mode, colorScripts is indexed by item position and itemScripts
            // is too, unless that list is null. Those lists need at least content.Length entries,
            // and an individual entry may be null to mean "use the stored value".
            bool forceSync = imageScript == null && itemScripts == null && colorScripts == null && fontScripts == null && !forbidSyncRun;

            // A full reset forces output to be rebuilt here, and further down it also marks the
            // window changed.
            if (forceFullReset)
                newContent = true;

            // These vars are used only for static image generation.
            List<object> bitmaps = new List<object>();
            // These lists are filled in parallel, one entry per content item in index order, and
            // handed together to BuildBitmapGroup. Index i in every list must describe the same
            // item.
            List<Color> colors = new List<Color>();
            List<int> xPositions = new List<int>();
            List<int> yPositions = new List<int>();
            List<Font> fonts = new List<Font>();
            List<Point> itemDimensions = new List<Point>();
            List<Point> maxItemDimensions = new List<Point>();
            List<ImageProcessing.Scaling> scaling= new List<ImageProcessing.Scaling>();
            List<Color> outlineColors = new List<Color>();
            List<int> outlineSizes = new List<int>();

            // Non-window elements always end with texture conversion; a window replaces this with
            // its own configureAsTexture setting.
            bool configureBmpAsTexture = true;

            Bitmap bmp = null;
            Bitmap[] gifBitmaps = null;
            // Kept for the window-type test applied to each output bitmap further down.
            Type typeElement = GetType();
            Bitmap bgImage = null;
            // Only MenuWindow and its subclasses carry a background image, frame handling and
            // change tracking; other elements render their items with a null background.
            if (typeof(MenuWindow).IsAssignableFrom(GetType()))
            {
                MenuWindow win = (MenuWindow)this;
                configureBmpAsTexture = win.configureAsTexture;

                // In sync mode, an explicit bgOverride wins over the window's own current bitmap.
                // The window's hasChanged flag is not recomputed on this path, but a flag already
                // set still propagates below.
                if (forceSync)
                    bmp = bgOverride ?? win.GetCurrentBitmap(statTracker, guinan, pakData, !isPak);
                else
                {
                    // -2 is passed through unchanged to GetCurrentBitmap whenever the image script
                    // supplies no frame number.
                    int frameOverride = -2;
                    if (imageScript != null)
                    {
                        // A Bitmap result becomes the background directly. Any other non-null
                        // result is converted to an int frame number, so a result of 3 gives
                        // frameOverride 3. Convert.ToInt32 throws if the value cannot be
                        // converted.
                        if (imageScript.finishedEvaluation.isValid && imageScript.finishedEvaluation.result[0] != null)
                        {
                            if (imageScript.finishedEvaluation.result[0].GetType() == typeof(Bitmap))
                                bgImage = (Bitmap)imageScript.finishedEvaluation.result[0];
                            else
                                frameOverride = Convert.ToInt32(imageScript.finishedEvaluation.result[0]);
                        }

                        // A finished result that differs from the previous one forces a rebuild.
                        // Storing it here makes the same result count as unchanged on the next
                        // call.
                        if (!imageScript.finishedEvaluation.Equals(imageScript.lastEvaluation))
                        {
                            newContent = true;
                            imageScript.lastEvaluation = imageScript.finishedEvaluation;
                        }
                    }

                    // A bitmap produced by the image script takes priority over both bgOverride
                    // and the window's own bitmap.
                    if (bgImage != null)
                        bmp = bgImage;
                    else
                    {
                        bmp = bgOverride ?? win.GetCurrentBitmap(statTracker, guinan, pakData, !isPak, frameOverride);
                    }

                    // realBitmap is compared with the reference kept from the previous call. Any
                    // difference, or a full reset, marks the window changed, and the current
                    // reference is then remembered for the next comparison.
                    if (forceFullReset || !GlobalFunctions.CompareBitmaps(win.realBitmap, win.lastRealBitmap))
                        win.hasChanged = true;
                    win.lastRealBitmap = win.realBitmap;
                }

                // Every picture built below needs the frames, also when only the items changed.
                if (bmp != null)
                {
                    // Only the first frame dimension is inspected. A single-frame image leaves
                    // gifBitmaps null, so exactly one output bitmap is built from bmp itself.
                    FrameDimension frameDimension = new FrameDimension(bmp.FrameDimensionsList[0]);
                    int frameCount = bmp.GetFrameCount(frameDimension);
                    if (frameCount > 1)
                        gifBitmaps = ImageProcessing.BitmapsFromGIF(bmp, frameDimension);
                }

                // The window's change flag is folded into newContent and then cleared, so a given
                // change triggers a rebuild only once.
                if (win.hasChanged)
                    newContent = true;

                win.hasChanged = false;
            }

            #region Widget Generation
            // With no content, every list stays empty and the output is the background alone,
            // still passed through the filters below.
            if (content != null)
            {
                for (int i = 0; i < content.Length; i++)
                {
                    // Get text or image
                    object content = null;
                    // Sync mode evaluates the item's library expression directly. An invalid
                    // evaluation leaves content null, and newContent is forced true for every item
                    // regardless of the result.
                    if (forceSync)
                    {
                        ExpressionComponent.Evaluation result = this.content[i].libraryItem.EvaluateExpression(statTracker, guinan, this.content[i]);
                        if (result.isValid)
                            content = result.result[0];

                        newContent = true;
                    }
                    else if (itemScripts[i] != null)
                    {
                        // Outside sync mode, the script's finished result is used only when it is
                        // valid and non-null; otherwise the item's content stays null.
                        if (itemScripts[i].finishedEvaluation.isValid && itemScripts[i].finishedEvaluation.result[0] != null)
                        {
                            content = itemScripts[i].finishedEvaluation.result[0];
                        }

                        // Any change in the finished evaluation, including one between invalid
                        // states, triggers a rebuild.
                        if (!itemScripts[i].finishedEvaluation.Equals(itemScripts[i].lastEvaluation))
                        {
                            newContent = true;
                        }
                    }
                    // Unlike the image script, item scripts record their last evaluation on every
                    // call. The list null check is needed because sync mode passes null lists.
                    if (itemScripts != null && itemScripts[i] != null)
                        itemScripts[i].lastEvaluation = itemScripts[i].finishedEvaluation;

                    // Null content is still added so that the indexes of the parallel lists stay
                    // aligned with the items.
                    bitmaps.Add(content);

                    // Color
                    Color color = this.content[i].color;
                    // The stored item color is the fallback. Sync mode replaces it with the
                    // dynamic color, which itself falls back to the stored color.
                    if (forceSync)
                    {
                        color = this.content[i].GetDynamicColor(statTracker, guinan, this.content[i]);
                        newContent = true;
                    }
                    else if (colorScripts[i] != null)
                    {
                        // The script result is expected to be an XmlColor. If the cast fails, the
                        // error is reported and the item's stored color is used instead of
                        // aborting the whole image.
                        if (colorScripts[i].finishedEvaluation.isValid && colorScripts[i].finishedEvaluation.result[0] != null)
                        {
                            try
                            {
                                color = ((XmlColor)colorScripts[i].finishedEvaluation.result[0]).ToColor();
                            }
                            catch (Exception e)
                            {
                                ErrorHandling.HandleException(e, "Dynamic color typecasting failed for image generation.", true);
                                color = this.content[i].color;
                            }
                        }

                        // Change detection runs whether or not the result was valid, mirroring the
                        // item-content path.
                        if (!colorScripts[i].finishedEvaluation.Equals(colorScripts[i].lastEvaluation))
                        {
                            newContent = true;
                        }
                    }

                    // The last color evaluation is recorded on every call so the next comparison
                    // starts from this result.
                    if (colorScripts != null && colorScripts[i] != null)
                        colorScripts[i].lastEvaluation = colorScripts[i].finishedEvaluation;

                    colors.Add(color);

                    // Font
                    Font font = this.content[i].font;
                    // Sync mode uses the item's dynamic font, which falls back to its stored font
                    // when the dynamic manager yields nothing.
                    if (forceSync)
                    {
                        font = this.content[i].GetDynamicFont(statTracker, guinan, this.content[i]);
                        newContent = true;
                    }
                    else if (fontScripts[i] != null && fontScripts[i].finishedEvaluation.isValid && fontScripts[i].finishedEvaluation.result[0] != null)
                    {
                        // The change check sits inside the validity test, so an invalid or null
                        // font result never sets newContent here. The XmlFont cast is not wrapped
                        // in a try, unlike the color cast.
                        font = ((XmlFont)fontScripts[i].finishedEvaluation.result[0]).font;
                        if (!fontScripts[i].finishedEvaluation.Equals(fontScripts[i].lastEvaluation))
                        {
                            newContent = true;
                        }
                    }

                    // The last font evaluation is recorded whether or not the result was usable.
                    if (fontScripts != null && fontScripts[i] != null)
                        fontScripts[i].lastEvaluation = fontScripts[i].finishedEvaluation;

                    fonts.Add(font);

                    // Position, size limits, scaling and outline come straight from the item's
                    // stored settings and are never script-driven.
                    xPositions.Add(this.content[i].itemXPosition);
                    yPositions.Add(this.content[i].itemYPosition);
                    itemDimensions.Add(new Point(this.content[i].width, this.content[i].height));
                    maxItemDimensions.Add(new Point(this.content[i].maxWidth, this.content[i].maxHeight));
                    scaling.Add(this.content[i].scaling);
                    outlineColors.Add(this.content[i].outlineColor);
                    outlineSizes.Add(this.content[i].outlineSize);
                }
            }
            #endregion

            // One output bitmap per GIF frame, or a single one for a still or missing background.
            Bitmap[] menuBitmaps;

            if (gifBitmaps == null)
                menuBitmaps = new Bitmap[1];
            else
                menuBitmaps = new Bitmap[gifBitmaps.Length];

            // When nothing changed, the array is returned with every entry null. Draw coordinates,
            // pixel size and a window's width/height are then left as they were, so callers must
            // treat null entries as "keep the previous image".
            if (newContent)
            {
                // Generate bitmap
                for (int bmpIndex = 0; bmpIndex < menuBitmaps.Length; bmpIndex++)
                {
                    // Each GIF frame becomes the background in turn; the same item lists are drawn
                    // over every frame.
                    if (gifBitmaps != null)
                        bmp = gifBitmaps[bmpIndex];

                    // A null result from BuildBitmapGroup skips all post-processing for that frame
                    // and leaves its slot null.
                    menuBitmaps[bmpIndex] = ImageProcessing.BuildBitmapGroup(bmp, bitmaps, xPositions, yPositions, colors, fonts, itemDimensions, maxItemDimensions, scaling, outlineColors, outlineSizes);

                    if (menuBitmaps[bmpIndex] != null)
                    {
                        // Additional operations
                        if (blurFilter != BlurFilter.NONE)
                        {
                            menuBitmaps[bmpIndex] = ImageProcessing.ImageBlurFilter(menuBitmaps[bmpIndex], blurFilter);
                        }
                        // Exactly 1 is the neutral value and skips the pass; ApplyBrightness
                        // changes the array slot in place through ref.
                        if (brightness != 1f)
                        {
                            ImageProcessing.ApplyBrightness(ref menuBitmaps[bmpIndex], brightness);
                        }
                        if (grayScale)
                        {
                            menuBitmaps[bmpIndex] = ImageProcessing.ConvertToGrayScale(menuBitmaps[bmpIndex]);
                        }
                        if (roundEdges)
                        {
                            menuBitmaps[bmpIndex] = ImageProcessing.CreateRoundedBitmap(menuBitmaps[bmpIndex], 20);
                        }

                        // Update positions
                        CalculateDrawCoordinates(menuBitmaps[bmpIndex].Width, menuBitmaps[bmpIndex].Height);

                        // The draw coordinates above use the size after filtering but before
                        // texture conversion. With several frames they are recomputed for each
                        // frame, so the last non-null frame's size is what remains.
                        if (configureBmpAsTexture)
                            menuBitmaps[bmpIndex] = ImageProcessing.ConvertToD3DTexture(menuBitmaps[bmpIndex]);

                        // Same window test as at the top of the method, repeated here per frame.
                        if (typeElement == typeof(MenuWindow) || typeElement.IsSubclassOf(typeof(MenuWindow)))
                        {
                            MenuWindow menuWin = (MenuWindow)this;
                            // The window's declared width and height are overwritten with the
                            // final bitmap size. With multiple frames, the last non-null frame
                            // decides.
                            if (menuWin.resizeToMatchImage)
                            {
                                menuWin.width = menuBitmaps[bmpIndex].Width;
                                menuWin.height = menuBitmaps[bmpIndex].Height;
                            }
                        }
                    }
                }
            }

            return menuBitmaps;
        }

        /// <summary>
        /// Runs every action callback subscribed to one of the message's triggers, concurrently,
        /// and returns only after all of them have signalled completion.
        /// </summary>
        public void RunActionsFromMessage(InMessage message, StatTracker statTracker, Guinan guinan)
        {
            // A null handler means the element reacts to no messages.
            if (actionHandler == null)
                return;

            // Returns null when there are no triggers or no callbacks, otherwise a possibly empty
            // list in callback order.
            List<ActionCallback> callbacks = actionHandler.GetCallbacksByTrigger(message.actionPerformed.triggers);
            // For thread manager, load each expression and wait.
            if (callbacks != null)
            {
                // Both arrays are indexed by callback position. A callback without a script leaves
                // its slot null and is skipped when waiting.
                ExpressionComponent[] expressions = new ExpressionComponent[callbacks.Count];
                ManualResetEvent[] manualResetEvents = new ManualResetEvent[callbacks.Count];
                for (int i = 0; i < callbacks.Count; i++)
                {
                    expressions[i] = callbacks[i].expressions;
                    if (expressions[i] == null)
                        continue;
                    // Each script gets its own unsignalled event along with this element and the
                    // message before being queued. ThreadPoolCallback receives the callback index
                    // as its state.
                    manualResetEvents[i] = new ManualResetEvent(false);
                    expressions[i].AsyncScript(statTracker, guinan, manualResetEvents[i], this, message);
                    // UnsafeQueueUserWorkItem does not carry the caller's execution context onto
                    // the pool thread.
                    System.Threading.ThreadPool.UnsafeQueueUserWorkItem(expressions[i].ThreadPoolCallback, i);
                }

                // All scripts are queued before any wait starts, so they run in parallel. WaitOne
                // blocks until each event is set, so a script that never signals blocks this
                // method indefinitely.
                foreach (ManualResetEvent e in manualResetEvents)
                {
                    if (e != null)
                    {
                        e.WaitOne();
                        e.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Copies the values of another control internally.
        /// </summary>
        /// <param name="element">The reference element.</param>
        /// <param name="exclude">Properties to ignore.</param>
        public void CopyValuesFrom(MenuElement element, params string[] exclude)
        {
            // Walks the public properties of the source's runtime type and matches each by name on
            // this element's runtime type. A source can therefore be a different subclass, and
            // properties missing on the target are ignored.
            foreach (var sourceProperty in element.GetType().GetProperties())
            {
                // Read-only properties such as pixelWidth, the panelType and type identity
                // properties, and any name in exclude are never copied. A null exclude (passed
                // explicitly) excludes nothing.
                if (sourceProperty.CanWrite
                    && sourceProperty.Name != "panelType"
                    && sourceProperty.Name != "type"
                    && (exclude == null || !exclude.Contains(sourceProperty.Name)))
                {
                    PropertyInfo targetProperty = GetType().GetProperty(sourceProperty.Name);
                    if (targetProperty != null)
                        targetProperty.SetValue(this, sourceProperty.GetValue(element, null), null);
                }
            }
        }

        /// <summary>
        /// Makes a copy by serializing this element to XML and reading it back, so only what
        /// XMLConversion writes survives.
        /// </summary>
        public MenuElement Clone()
        {
            MenuElement clonedElement = XMLConversion.FromXML<MenuElement>(XMLConversion.ToXML(this));
            // The copy is renamed with a suffix, e.g. "New Component" becomes "New
            // Component_copy".
            clonedElement.name = name + "_copy";
            return clonedElement;
        }

        /// <summary>
        /// Builds the panel message sent over the named pipe. The return type is object, so
        /// overrides may return a different message.
        /// </summary>
        public virtual object ToPipeMessage(short menuID, short panelID)
        {
            PanelMessage message = new PanelMessage();

            // The message is initialized first, and only the fields below are overwritten
            // afterwards.
            NamedPipe.InitializePanelMessage(ref message);

            message.menuID = menuID;
            message.type = 1;
            message.panelID = panelID;
            // The flag is added with OR, so flags set during initialization are kept;
            // maintainAspect false simply adds nothing.
            if (this.maintainAspect)
                message.flags |= PanelFlags.MAINTAIN_ASPECT;
            message.x = x;
            message.y = y;
            message.z = z;
            message.width = width;
            message.height = height;

            return message;
        }

        /// <summary>
        /// Expresses this element's draw position and sizes as fractions of a base element's size,
        /// e.g. drawX 128 over a base width 512 gives 0.25, not 25.
        /// </summary>
        public virtual PercentagePositions ConvertPixelsToPercent(MenuElement baseElement)
        {
            PercentagePositions percentagePositions = new PercentagePositions();

            // With no base element the result is returned exactly as newly constructed.
            if (baseElement != null)
            {
                // The draw position, which is already shifted for justification, is used rather
                // than x/y. These are float divisions, so a zero base width or height yields
                // infinity or NaN instead of throwing.
                percentagePositions.x = this.drawX / baseElement.width;
                percentagePositions.y = this.drawY / baseElement.height;
                percentagePositions.width = this.width / baseElement.width;
                percentagePositions.height = this.height / baseElement.height;
                percentagePositions.boundsWidth = this.boundsWidth / baseElement.width;
                percentagePositions.boundsHeight = this.boundsHeight / baseElement.height;
            }

            return percentagePositions;
        }

        #region Parameters
        #region Content

        [Category(CATEGORY_CONTENT)]
        public virtual MenuItem[] content { get; set; }

        #endregion

        #region Position

        [Category(CATEGORY_POSITION)]
        [Description("The relative start pixel of the component. (0,0) is top left.")]
        [DisplayName("x (relative)")]
        public virtual float x { get; set; }

        [Category(CATEGORY_POSITION)]
        [Description("The relative start pixel of the component. (0,0) is top left.")]
        [DisplayName("y (relative)")]
        public virtual float y { get; set; }

        [Category(CATEGORY_POSITION)]
        [Description("The layer of the item. Higher layers will overlap lower layers.")]
        [DisplayName("Layer")]
        public virtual float z { get; set; }

        #endregion

        #region Drawing

        /// <summary>
        /// The draw position and pixel size are written only by CalculateDrawCoordinates and
        /// exposed read-only through drawX, drawY, pixelWidth and pixelHeight.
        /// </summary>
        private float m_drawX { get; set; }

        private float m_drawY { get; set; }

        private float m_drawZ { get; set; }

        private int m_pixelWidth { get; set; }
        private int m_pixelHeight { get; set; }
        /// <summary>
        /// Holds the size of the last bitmap produced, not the declared width; it is read-only, so
        /// CopyValuesFrom skips it.
        /// </summary>
        [Category(CATEGORY_SIZE)]
        public int pixelWidth { get { return m_pixelWidth; } }
        [Category(CATEGORY_SIZE)]
        public int pixelHeight { get { return m_pixelHeight; } }

        [Browsable(false)]
        public virtual float drawX { get { return this.m_drawX; } }

        [Browsable(false)]
        public virtual float drawY { get { return this.m_drawY; } }

        [Browsable(false)]
        public virtual float drawZ { get { return this.m_drawZ; } }

        /// <summary>
        /// Converts the anchor x into the left edge used for drawing, according to justification,
        /// and records the bitmap size. y is never adjusted.
        /// </summary>
        public void CalculateDrawCoordinates(int inWidth, int inHeight)
        {
            m_drawX = x;
            m_drawY = y;
            m_pixelWidth = inWidth;
            m_pixelHeight = inHeight;

            switch (justification)
            {
                case ImageProcessing.Justification.Center:
                    // Integer halving: x 100 and width 51 give 51/2 = 25, so drawX is 75.
                    m_drawX = m_drawX - (inWidth / 2);
                    break;
                // Right justification makes x the right edge: x 100 and width 50 give drawX 50.
                case ImageProcessing.Justification.Right:
                    m_drawX = m_drawX - inWidth;
                    break;
            }
        }

        /// <summary>
        /// Inverse of CalculateDrawCoordinates: takes a left edge (e.g. from dragging) and recovers
        /// the anchor x for the current justification.
        /// </summary>
        public void CalculatePositionFromDraw(int inX, int inY, int inWidth, int inHeight)
        {
            x = inX;
            y = inY;

            // Center with inX 75 and width 51 gives x 75 + 25 = 100. The same integer halving is
            // used in both directions, so the round trip returns drawX 75 exactly.
            switch (justification)
            {
                case ImageProcessing.Justification.Center:
                    this.x = inX + (inWidth / 2);
                    break;
                case ImageProcessing.Justification.Right:
                    this.x = inX + inWidth;
                    break;
            }

            // The draw coordinates are rebuilt from the new anchor so that both stay consistent.
            CalculateDrawCoordinates(inWidth, inHeight);
        }

        #endregion

        #region Size

        /// <summary>
        /// The declared size; resizeToMatchImage can overwrite it, and ConvertPixelsToPercent
        /// divides by it when this element serves as the base.
        /// </summary>
        [Category(CATEGORY_SIZE)]
        [Description("Total width of the Image. Should be a power of 2.")]
        public float width { get; set; }

        [Category(CATEGORY_SIZE)]
        [Description("Total height of the Image. Should be a power of 2.")]
        public float height { get; set; }

        /// <summary>
        /// The collision size, kept separate from the image size and also converted to a fraction
        /// of the base element.
        /// </summary>
        [Category(CATEGORY_SIZE)]
        [Description("Total width for collision.")]
        public float boundsWidth { get; set; }

        [Category(CATEGORY_SIZE)]
        [Description("Total height for collision.")]
        public float boundsHeight { get; set; }

        #endregion

        #region Image

        /// <summary>
        /// Decides how x is turned into drawX in CalculateDrawCoordinates and back again in
        /// CalculatePositionFromDraw.
        /// </summary>
        [Category(CATEGORY_IMAGE)]
        [Description("The type of text justification to apply to the image.")]
        [DisplayName("Justification")]
        public ImageProcessing.Justification justification { get; set; }

        #endregion

        #region Appearance

        [Category(CATEGORY_DISPLAY)]
        [Description("Visibility of the image. Setting it to off is the same as removing the component.")]
        public bool visible { get; set; }

        #endregion

        #region Identity

        [Category(CATEGORY_IDENTITY)]
        [Description("The friendly name used to identify the component.")]
        public virtual string name { get; set; }

        [Category(CATEGORY_IDENTITY)]
        [Description("The panel ID associated with this item.")]
        public short panelID { get; set; }

        /// <summary>
        /// Excluded by name from CopyValuesFrom, so copying values between elements never changes
        /// their panel type.
        /// </summary>
        [Category(CATEGORY_IDENTITY)]
        [Description("The panel component type.")]
        public virtual PanelType panelType { get; set; }

        #endregion

        #region Display

        [Category(CATEGORY_DISPLAY)]
        [Description("Maintain the aspect ratio across resolutions.")]
        public virtual bool maintainAspect { get; set; }

        #endregion

        #region Content

        [Category(CATEGORY_CONTENT)]
        [Description("Automatic spacing to be added between items.")]
        [DisplayName("items default X spacing")]
        public virtual int defaultItemXSpacing { get; set; }

        [Category(CATEGORY_CONTENT)]
        [Description("Automatic spacing to be added between items.")]
        [DisplayName("items default Y spacing")]
        public virtual int defaultItemYSpacing { get; set; }

        #endregion

        #region Group

        /// <summary>
        /// Zero means the element belongs to no group.
        /// </summary>
        [Category(CATEGORY_IDENTITY)]
        [DisplayName("Group ID")]
        [Description("For moving objects in the same group. 0 is none.")]
        public int groupID { get; set; }

        [Category(CATEGORY_IDENTITY)]
        [Description("Will move other objects in the same group.")]
        public bool moveGroup { get; set; }

        #endregion

        #region Behavior

        /// <summary>
        /// NONE skips the blur pass entirely.
        /// </summary>
        [Category(CATEGORY_IMAGE)]
        [Description("The amount to blur the image. PERFORMANCE WARNING")]
        [DisplayName("Blur Amount")]
        public virtual BlurFilter blurFilter { get; set; }

        [Category(CATEGORY_IMAGE)]
        [Description("Make the image gray scale.")]
        [DisplayName("Gray Scale")]
        public virtual bool grayScale { get; set; }

        /// <summary>
        /// Only a value exactly equal to 1 skips the brightness pass.
        /// </summary>
        [Category(CATEGORY_IMAGE)]
        [Description("Adjust the image's brightness. 1.0 is standard.")]
        [DisplayName("Brightness")]
        public virtual float brightness { get; set; }

        [Category(CATEGORY_IMAGE)]
        [Description("Apply an ellipses to the image.")]
        [DisplayName("Rounded Edges")]
        public virtual bool roundEdges { get; set; }

        #endregion

        #region Expressions

        [Category(CATEGORY_CONTENT)]
        [DisplayName("Variables")]
        [Description("Menu Wide Variables.")]
        public int[] variables { get; set; }

        [Category(CATEGORY_CONTENT)]
        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
        [DisplayName("Main Script")]
        [Description("A script with access to the entire component.")]
        public ExpressionComponent mainScript { get; set; }

        [Category(CATEGORY_CONTENT)]
        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
        [DisplayName("Initialization Script")]
        [Description("A script with access to the entire component, run only once.")]
        public ExpressionComponent initializationScript { get; set; }

        #endregion

        #region Interface

        [Category(CATEGORY_CONTENT)]
        public MenuProgramCallbacks programCallbacks { get; set; }

        #endregion

        #region MessageHandler

        /// <summary>
        /// Converted one by one to PanelActionsMessage, with all triggers merged into one value.
        /// </summary>
        [Category(CATEGORY_CONTENT)]
        [DisplayName("Actions")]
        [Description("The containing panel will build a complete action set from individual elements.")]
        public MenuActions[] actions { get; set; }

        /// <summary>
        /// Consulted by RunActionsFromMessage; null disables message handling for this element.
        /// </summary>
        [Category(CATEGORY_CONTENT)]
        [DisplayName("Action Handler")]
        [Description("Handle in-game event messages.")]
        public ActionHandler actionHandler { get; set; }

        #endregion

        #region Global

        /// <summary>
        /// The editor for this property is CustomCollectionEditor.
        /// </summary>
        [Category(CATEGORY_GLOBAL)]
        [Editor(typeof(CustomCollectionEditor), typeof(UITypeEditor))]
        [DisplayName("Data Cache")]
        [Description("Add additional files for use within this component.")]
        public XmlDictionary<string, FileData> dataCache { get; set; }


        #endregion

        #region BrigetPanel

        /// <summary>
        /// DO NOT USE.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public float lastX { get; set; }
        /// <summary>
        /// DO NOT USE.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public float lastY { get; set; }

        /// <summary>
        /// Excluded from XML, so it is not written out when the element is serialized.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Object parent { get; set; }

        #endregion

        #endregion

        /// <summary>
        /// A menu item to be added as a child component, can be text, an image, or an expression.
        /// </summary>
        /// <remarks>
        /// This class is a placeholder. Proper item creation methods will create specialty
        /// instances to manage controls from within using the MenuElement interface.
        /// </remarks>
        [Serializable]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class MenuItem
        {

            /// <summary>
            /// Excluded from XML and recreated by this initializer for every new instance.
            /// </summary>
            [XmlIgnore]
            public BindingCoreClasses boundClasses = new BindingCoreClasses();

            /// <summary>
            /// Constructor
            /// </summary>
            public MenuItem()
            {
                // The constructor assigns color and outlineColor through their setters, which
                // creates the wrapped colorObject and outlineColorObject that the getters later
                // cast back.
                itemXPosition = 0;
                color = Color.White;
                outlineColor = Color.Black;
                // Assigning font stores an XmlFont wrapper in xmlFont; the Font itself is only
                // reached through that wrapper.
                font = new Font("Segoe UI", 14f, FontStyle.Regular);
                dynamicColor = new MenuDynamicColorManager();
                dynamicFont = new MenuDynamicFontManager();
                libraryItem = new ExpressionComponent();
            }

            /// <summary>
            /// Returns the item's dynamic color.
            /// </summary>
            /// <returns>The dynamic color or existing color.</returns>
            public Color GetDynamicColor(StatTracker statTracker, Guinan guinan, Object callingObject)
            {
                // Asks the dynamic color manager first. A null result, or one that cannot be cast
                // to XmlColor (the failure is reported), falls back to the stored color.
                Object result = dynamicColor.GetDynamicProperty(statTracker, guinan, callingObject);
                if (result != null)
                {
                    try
                    {
                        return ((XmlColor)result).ToColor();
                    }
                    catch (Exception e)
                    {
                        ErrorHandling.HandleException(e, "Dynamic color typecasting failed for GetDynamicColor.", true);
                    }
                }

                return color;
            }

            /// <summary>
            /// Returns the item's dynamic font.
            /// </summary>
            /// <returns>The dynamic font or existing font.</returns>
            public Font GetDynamicFont(StatTracker statTracker, Guinan guinan, Object callingObject)
            {
                // The dynamic font result is cast to XmlFont without a try, so a wrong result type
                // throws to the caller; a null result returns the stored font.
                Object result = dynamicFont.GetDynamicProperty(statTracker, guinan, callingObject);
                if (result != null)
                {
                    return ((XmlFont)result).font;
                }

                return font;
            }

            #region Parameters

            #region Content

            /// <summary>
            /// Evaluated directly in sync mode to produce the item's text or image, and used for
            /// ToString.
            /// </summary>
            [Category(CATEGORY_CONTENT)]
            [Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
            [Description("The items to be displayed in this group.")]
            public ExpressionComponent libraryItem { get; set; }

            #endregion

            #region Position

            /// <summary>
            /// Copied unchanged into the xPositions list for BuildBitmapGroup.
            /// </summary>
            [Category(CATEGORY_POSITION)]
            [Description("The X start pixel of the item.")]
            [DisplayName("start position from left")]
            public int itemXPosition { get; set; }

            [Category(CATEGORY_POSITION)]
            [Description("The Y start pixel of the item.")]
            [DisplayName("start position from top")]
            public int itemYPosition { get; set; }

            #endregion

            #region Size

            /// <summary>
            /// Passed to BuildBitmapGroup together with height as one Point(width, height).
            /// </summary>
            [Category(CATEGORY_IMAGE)]
            [Description("The size to set. 0 is auto.")]
            [DisplayName("Width")]
            public int width { get; set; }

            [Category(CATEGORY_IMAGE)]
            [Description("The size to set. 0 is auto.")]
            [DisplayName("Height")]
            public int height { get; set; }

            /// <summary>
            /// Passed with maxHeight as one Point in maxItemDimensions.
            /// </summary>
            [Category(CATEGORY_IMAGE)]
            [Description("If the size goes over this number it will be set to it. 0 is off.")]
            [DisplayName("Max Width")]
            public int maxWidth { get; set; }

            [Category(CATEGORY_IMAGE)]
            [Description("If the size goes over this number it will be set to it. 0 is off.")]
            [DisplayName("Max Height")]
            public int maxHeight { get; set; }

            [Category(CATEGORY_IMAGE)]
            [Description("The type of scaling to apply to the image.")]
            [DisplayName("Scaling")]
            public ImageProcessing.Scaling scaling { get; set; }

            #endregion

            #region Image

            [Category(CATEGORY_DISPLAY)]
            [Description("The outline size for the text.")]
            [DisplayName("Outline Size")]
            public int outlineSize { get; set; }

            /// <summary>
            /// The serialized form of outlineColor; the XmlElement attribute tells the serializer
            /// that this object is an XmlColor.
            /// </summary>
            [Browsable(false)]
            [XmlElement(typeof(XmlColor))]
            public object outlineColorObject { get; set; }

            /// <summary>
            /// Each set wraps the value in a new XmlColor, and each get converts back to a Color.
            /// </summary>
            [Category(CATEGORY_DISPLAY)]
            [Description("The color of the outline.")]
            [Editor(typeof(ColorEditor), typeof(UITypeEditor))]
            [XmlIgnore]
            public Color outlineColor
            {
                get
                {
                    return ((XmlColor)this.outlineColorObject).ToColor();
                }

                set
                {
                    this.outlineColorObject = new XmlColor(value);
                }
            }

            #endregion

            #region Expressions

            [Category(CATEGORY_CONTENT)]
            [DisplayName("Variables")]
            [Description("Item wide Variables.")]
            public int[] variables { get; set; }

            #endregion

            #region Appearance

            /// <summary>
            /// The serialized form of font; the font property reads and writes through it.
            /// </summary>
            [Browsable(false)]
            public virtual XmlFont xmlFont { get; set; }

            /// <summary>
            /// Font is sealed, so the (Font) cast in the getter uses a conversion operator declared
            /// by XmlFont.
            /// </summary>
            [XmlIgnore]
            [Category(CATEGORY_DISPLAY)]
            [Description("Sets the font used for text display.")]
            public Font font
            {
                get
                {
                    return (Font)xmlFont;
                }
                set
                {
                    this.xmlFont = new XmlFont(value);
                }
            }

            /// <summary>
            /// The serialized form of color, stored as an XmlColor.
            /// </summary>
            [XmlElement(typeof(XmlColor))]
            [Browsable(false)]
            public object colorObject { get; set; }

            /// <summary>
            /// Backed by colorObject and converted through XmlColor on every access.
            /// </summary>
            [Category(CATEGORY_DISPLAY)]
            [Description("The color for the component. Difference stats will use the program's positive and negative colors.")]
            [Editor(typeof(ColorEditor), typeof(UITypeEditor))]
            [XmlIgnore]
            public Color color
            {
                get
                {
                    return ((XmlColor)this.colorObject).ToColor();
                }
                set
                {
                    this.colorObject = new XmlColor(value);
                }
            }

            /// <summary>
            /// Used by GetDynamicColor; only its non-null results override color.
            /// </summary>
            [Category(CATEGORY_DISPLAY)]
            [Description("The dynamic color for the component. Will trigger based on given conditions.")]
            public MenuDynamicColorManager dynamicColor { get; set; }

            [Category(CATEGORY_DISPLAY)]
            [Description("The dynamic font for the component. Will trigger based on given conditions.")]
            public MenuDynamicFontManager dynamicFont { get; set; }

            #endregion

            #region HiddenVariables

            [XmlIgnore]
            [Browsable(false)]
            public Object parent { get; set; }

            #endregion

            #endregion

            #region Overrides

            /// <summary>
            /// Shows the library item's text, e.g. in collection editors.
            /// </summary>
            override public String ToString()
            {
                return this.libraryItem.ToString();
            }

            #endregion
        }
    }


    #region Action Types

    /// <summary>
    /// One instruction paired with the triggers that fire it.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuActions
    {

        public PanelInstructions instruction { get; set; }
        public PanelTriggers[] triggers { get; set; }

        /// <summary>
        /// This format is used by the resolver and sent to Guinan.
        /// </summary>
        /// <returns>The identical struct.</returns>
        public PanelActionsMessage ToPanelActionsMessage()
        {
            // Merges every trigger into a single value with bitwise OR, starting from NO_TRIGGER.
            // Triggers [A, B] give NO_TRIGGER | A | B, and null triggers give NO_TRIGGER alone.
            PanelActionsMessage message = new PanelActionsMessage();
            message.instruction = this.instruction;
            message.triggers = PanelTriggers.NO_TRIGGER;
            if (this.triggers != null)
            {
                foreach (var i in this.triggers)
                {
                    message.triggers |= i;
                }
            }

            return message;
        }

        /// <summary>
        /// Only null counts as "No triggers"; an empty array still reports "Using triggers.".
        /// </summary>
        override public String ToString()
        {
            if (triggers != null)
                return "Using triggers.";
            else
                return "No triggers";
        }

    }

    /// <summary>
    /// Pairs a set of triggers with the script that RunActionsFromMessage runs when any of them
    /// matches.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ActionCallback
    {
        [DisplayName("Subscribed Triggers")]
        [Description("These triggers will signal the callback.")]
        public PanelTriggers[] triggers { get; set; }

        [DisplayName("Callback Script")]
        [Description("This script will be executed when a subscribed action is hit.")]
        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
        public ExpressionComponent expressions { get; set; }

        override public String ToString()
        {
            // Unlike MenuActions, an empty trigger array counts as none. A script counts only when
            // its expression text is non-empty.
            var hasTriggers = triggers != null && triggers.Length != 0;
            var hasCallbacks = expressions != null && expressions.expression != null && expressions.expression.Length > 0;
            String str = "";
            if (hasTriggers)
                str += "Using triggers.";
            else
                str += "There are no triggers!";
            
            if (hasCallbacks)
                str += " Using callbacks.";
            else
                str += " There are no callbacks!";

            return str;
        }
    }

    /// <summary>
    /// Objects using this interface will interpret PanelMessages sent from Guinan.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ActionHandler
    {
        /// <summary>
        /// Searched in array order by GetCallbacksByTrigger; null entries are allowed and skipped.
        /// </summary>
        [DisplayName("Callbacks")]
        [Description("Create callback scripts to run when in-game events are triggered such as button clicks, mouse-over events, etc.")]
        public ActionCallback[] callbacks { get; set; }

        /// <summary>
        /// Collects the callbacks subscribed to at least one of the given triggers. Matching is by
        /// enum equality, not by bit overlap.
        /// </summary>
        public List<ActionCallback> GetCallbacksByTrigger(params PanelTriggers[] triggers)
        {
            // Returns null, rather than an empty list, when there is nothing to search or nothing
            // to match against.
            if (triggers == null || triggers.Length == 0 || callbacks == null)
                return null;

            List<ActionCallback> matches = new List<ActionCallback>();

            // Find all callbacks that match the specified triggers
            foreach (var callback in callbacks)
            {
                // Callbacks that are null or have no triggers can never match.
                if (callback == null || callback.triggers == null)
                    continue;

                foreach (PanelTriggers trigger in triggers)
                {
                    // Breaking after the first hit adds each callback at most once: with triggers
                    // [Click] and a query of [Hover, Click], the callback appears once.
                    if (callback.triggers.Contains(trigger))
                    {
                        matches.Add(callback);
                        break;
                    }
                }
            }

            // May be empty; callers then queue no scripts and wait on nothing.
            return matches;
        }

        /// <summary>
        /// Reports the array length, counting null entries as callbacks.
        /// </summary>
        override public String ToString()
        {
            if (callbacks != null && callbacks.Length != 0)
                return callbacks.Length + " callbacks.";
            else
                return "No callbacks";
        }

    }

    #endregion
}

/*
 * Defines the menu element types that a property-grid editor edits and that are saved to XML, plus
 * the helpers that resolve their images and turn them into pipe messages. A window or button picks
 * the bitmap to draw from an assigned bitmap, then a dynamic image chosen by an expression, then
 * its base image. It records the last path that loaded so a change of image sets the shared
 * hasChanged flag. The dynamic object managers evaluate an ExpressionComponent: in index mode the
 * result selects an entry from their object array, otherwise the result itself is returned.
 * ImagePath caches a bitmap that passes file type and size checks, and XmlFont and XmlColor store
 * Font and Color as serializable strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;
using Polenter.Serialization;
using SerializationMode = Polenter.Serialization.SerializationMode;
using System.ComponentModel;

namespace FenviDex
{
    /// <summary>
    /// A window with a second image for the pressed state, a pressed opacity and click or toggle
    /// behavior. It produces two messages: the window message, with extraData set to 3, and a
    /// separate ButtonMessage.
    /// </summary>
    [Serializable]
    public class MenuButton : MenuWindow
    {
        public MenuButton()
        {
            // The MenuWindow constructor runs first and sets panelType to Window. Overwriting it
            // here keeps every window default (opacity 255, resizeToMatchImage,
            // configureAsTexture, dynamicImages) while the element reports itself as a Button.
            panelType = PanelType.Button;
        }

        #region Properties
        /// <summary>
        /// This value is the key passed to FileManager.LoadObject in GetPressedBitmap, resolved the
        /// same way as the base bitmap.
        /// </summary>
        [Category("Image"), DisplayName("Pressed Image"), Description("The background image to be displayed when the button is pressed."), Editor(typeof(ImageNameEditor), typeof(UITypeEditor))]
        public virtual string pressedBitmap { get; set; }

        /// <summary>
        /// The constructor does not set this, unlike opacity and highlightOpacity, so it starts at
        /// 0. It is sent as pressedAlpha.
        /// </summary>
        [Category("Display"), Description("The opacity value when pressed.")]
        public int pressedOpacity { get; set; }

        /// <summary>
        /// Holds the pressedBitmap value from the last successful load, so a different value can be
        /// detected later. It starts null.
        /// </summary>
        string currentlyLoadedPressedBitmap = null;

        /// <summary>
        /// Defaults to CLICK, the first enum value (0).
        /// </summary>
        [Category("Behavior"), Description("How the button should behave.")]
        public Button_Type buttonType { get; set; }

        /// <summary>
        /// Gets the pressed bitmap.
        /// </summary>
        /// <param name="imageLocation">The image location.</param>
        /// <param name="checkFiles">if set to <c>true</c> [check files].</param>
        /// <returns></returns>
        public Bitmap GetPressedBitmap(XmlDictionary<string, ComponentData> imageLocation = null, bool checkFiles = false)
        {
            // Sets the window's shared hasChanged flag before loading when the requested path
            // differs from the last loaded one. The flag therefore stays set even if the load
            // below fails. Nothing here clears it.
            if (!IsPressedBitmapAlreadyLoaded(pressedBitmap))
                hasChanged = true;

            // If the load returns null, the recorded path is left unchanged, so the next call
            // again sees a change and sets hasChanged.
            object obj = FileManager.LoadObject(pressedBitmap, imageLocation, checkFiles, false, typeof(Bitmap));
            if(obj != null)
            {
                currentlyLoadedPressedBitmap = pressedBitmap;
                return (Bitmap)obj;
            }
            return null;
        }

        /// <summary>
        /// Plain string equality against the last successfully loaded pressed path. Two nulls count
        /// as loaded, so an unset pressedBitmap never raises hasChanged before any image has
        /// loaded.
        /// </summary>
        public bool IsPressedBitmapAlreadyLoaded(string path)
        {
            if (path == currentlyLoadedPressedBitmap)
                return true;
            return false;
        }

        #endregion

        #region Parsing
        /// <summary>
        /// Reuses the full window message and only sets extraData to 3, the same value used as
        /// dynamicType in ToButtonPipeMessage. The cast holds because MenuWindow.ToPipeMessage
        /// returns a WindowMessage.
        /// </summary>
        public override object ToPipeMessage(short menuID, short panelID)
        {
            WindowMessage o = (WindowMessage)base.ToPipeMessage(menuID, panelID);
            o.extraData = 3;
            return o;
        }

        /// <summary>
        /// Builds the companion message, which carries only the name, pressed opacity and button
        /// type. The enum is cast to short, so CLICK is sent as 0 and TOGGLE as 1.
        /// </summary>
        public object ToButtonPipeMessage()
        {
            return new ButtonMessage()
            {
                dynamicType = 3,
                name = this.name,
                pressedAlpha = pressedOpacity,
                extraData = (short)buttonType //Useful for tracking as a global (acceptable) for when we only have the message
            };
        }

        #endregion

        #region Related Enums
        /// <summary>
        /// The numeric values are sent through extraData, so reordering these members changes what
        /// receivers get.
        /// </summary>
        public enum Button_Type
        {
            CLICK,
            TOGGLE
        }
        #endregion
    }

    /// <summary>
    /// A menu element with a base image, optional dynamic images, opacity values and in-game
    /// rotation. XmlInclude lets XmlSerializer write and read MenuButton instances wherever a
    /// MenuWindow is declared.
    /// </summary>
    [Serializable] [XmlInclude(typeof(MenuButton))]
    public class MenuWindow : MenuElement
    {
        /// <summary>
        /// dynamicImages is created here because GetCurrentBitmap reads dynamicImages.enable
        /// without a null check.
        /// </summary>
        public MenuWindow()
        {
            dynamicImages = new MenuDynamicImagesManager();
            resizeToMatchImage = true;
            configureAsTexture = true;
            opacity = 255;
            highlightOpacity = 255;
            panelType = PanelType.Window;
        }

        #region Properties

        /// <summary>
        /// Base image to be used.
        /// </summary>
        [Category("Image"), Description("The background image to be displayed."), Editor(typeof(ImageNameEditor), typeof(UITypeEditor))]
        public virtual string bitmap { get; set; }

        /// <summary>
        /// Holds the last path that loaded successfully, from either a dynamic image or the base
        /// bitmap. Both sources share it, so switching between a dynamic image and the base image
        /// sets hasChanged.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public string currentlyLoadedBitmap = null;

        /// <summary>
        /// Gets or sets the real bitmap.
        /// </summary>
        /// <value>
        /// The real bitmap.
        /// </value>
        [XmlIgnore, Browsable(false)]
        public Bitmap realBitmap { get; set; }

        [XmlIgnore, Browsable(false)]
        public Bitmap lastRealBitmap { get; set; }

        /// <summary>
        /// Set to true by GetCurrentBitmap and MenuButton.GetPressedBitmap when a different image
        /// path is requested. Nothing in these classes resets it, so whoever reads it must clear
        /// it.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public bool hasChanged = false;

        [Category("Size"), Description("Sets the width and height to match the bitmap.")]
        public virtual bool resizeToMatchImage { get; set; }

        [Category("Size"), Description("Ensures the image is a power of 2.")]
        public bool configureAsTexture { get; set; }

        [Category("Display"), Description("Sets the opacity of the window.")]
        public virtual int opacity { get; set; }

        [Category("Display"), Description("Sets the highlight opacity of the window.")]
        public virtual int highlightOpacity { get; set; }

        /// <summary>
        /// Overridden only to hide the inherited setting from the grid and from XML for windows.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public override bool maintainAspect { get; set; }

        #region Dynamic
        /// <summary>
        /// Gets or sets the additional images.
        /// </summary>
        /// <value>
        /// The additional images.
        /// </value>
        [Category("Image"), Description("Dynamic images loaded conditionally. This will replace the existing image. No resizing will take place.")]
        public virtual MenuDynamicImagesManager dynamicImages { get; set; }

        /// <summary>
        /// -1 means no dynamic image has been chosen. Each index-mode call to GetCurrentBitmap
        /// overwrites it, even with an out-of-range value.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public int currentDynamicImageIndex = -1;

        #endregion

        #region Rotation
        /// <summary>
        /// The X (Pitch) axis rotation in degrees used in game. Not used in the user interface.
        /// </summary>
        [Category("Rotation"), DisplayName("Rotation X"), Description("X (Pitch) in degrees. This will only show up in game!")]
        public float rotateX { get; set; }
        /// <summary>
        /// The Y (Yaw) axis rotation in degrees used in game. Not used in the user interface.
        /// </summary>
        [Category("Rotation"), DisplayName("Rotation Y"), Description("Y (Yaw) in degrees. This will only show up in game!")]
        public float rotateY { get; set; }
        /// <summary>
        /// The Z (Roll) axis rotation in degrees used in game. Not used in the user interface.
        /// </summary>
        [Category("Rotation"), DisplayName("Rotation Z"), Description("Z (Roll) in degrees. This will only show up in game!")]
        public float rotateZ { get; set; }

        #endregion

        #endregion

        #region Parsing

        /// <summary>
        /// Builds a WindowMessage with dynamicType 1 from position, bounds, rotation and opacity.
        /// The action array always has three slots: extra actions are dropped and unused slots stay
        /// null, so two actions give [a0, a1, null]. menuID and panelID are not used here.
        /// </summary>
        public override object ToPipeMessage(short menuID, short panelID)
        {
            PanelActionsMessage[] pActions = new PanelActionsMessage[3];
            if(actions != null)
            {
                for(int i = 0; i < actions.Length; i++)
                {
                    // The loop walks the whole actions array. This check is what stops writes past
                    // the third slot.
                    if(i < 3)
                        pActions[i] = actions[i].ToPanelActionsMessage();
                }
            }

            return new WindowMessage()
            {
                dynamicType = 1,
                name = this.name,
                xP = x,
                yP = y,
                widthP = width,
                heightP = height,
                bWidthP = boundsWidth,
                bHeightP = boundsHeight,

                xRotation = rotateX,
                yRotation = rotateY,
                zRotation = rotateZ,

                alphaValue = opacity,
                highlightedAlpha = highlightOpacity,

                actions = pActions
            };
        }

        /// <summary>
        /// Returns the bitmap to draw, trying sources in priority order: realBitmap if assigned,
        /// then an enabled dynamic image, then the base bitmap. A givenIndex of -2 means the
        /// expression chooses the index. Any other value is used directly, so -1 skips the dynamic
        /// images and falls back to the base bitmap.
        /// </summary>
        public Bitmap GetCurrentBitmap(StatTracker statTracker, Guinan guinan, XmlDictionary<string, ComponentData> imageLocation = null, bool checkFiles = false, int givenIndex = -2)
        {
            // An assigned realBitmap is returned as is, with no load, no path record and no
            // hasChanged update.
            if (realBitmap != null)
                return realBitmap;
            if (dynamicImages.enable)
            {
                if (dynamicImages.useIndexes)
                {
                    // For example, with three images a givenIndex of 2 loads images[2], while a
                    // givenIndex of 5 fails the bounds check below and falls through to the base
                    // bitmap.
                    if (givenIndex == -2)
                        currentDynamicImageIndex = dynamicImages.ChooseDynamicIndex(statTracker, guinan);
                    else
                        currentDynamicImageIndex = givenIndex;
                    // An out-of-range index or a failed load falls through to the base bitmap.
                    // currentDynamicImageIndex keeps the rejected value.
                    if (dynamicImages.images != null && currentDynamicImageIndex >= 0 && currentDynamicImageIndex < dynamicImages.images.Length)
                    {
                        // The entry's staticObject is cast to string, so index-mode images must
                        // hold image names.
                        string imagePath = (string)dynamicImages.images[currentDynamicImageIndex].staticObject;

                        if (!IsBitmapAlreadyLoaded(imagePath))
                            hasChanged = true;

                        object image = FileManager.LoadObject(imagePath, imageLocation, checkFiles, false, typeof(Bitmap));
                        if (image != null)
                        {
                            currentlyLoadedBitmap = imagePath;
                            return (Bitmap)image;
                        }
                    }
                }
                else
                {
                    // In expression mode the evaluated result is the image itself. A non-null
                    // result is returned through "as Bitmap", so a non-Bitmap result returns null
                    // without trying the base bitmap. This path never touches
                    // currentlyLoadedBitmap or hasChanged.
                    object r = dynamicImages.GetDynamicProperty(statTracker, guinan);
                    if (r != null)
                        return r as Bitmap;
                }
            }

            // The change check runs even when bitmap is null. After some path has loaded, clearing
            // bitmap therefore still sets hasChanged.
            if (!IsBitmapAlreadyLoaded(bitmap))
                hasChanged = true;

            // A null base bitmap skips the load and the method returns null.
            if (bitmap != null)
            {
                object obj = FileManager.LoadObject(bitmap, imageLocation, checkFiles, false, typeof(Bitmap));
                if (obj != null)
                {
                    currentlyLoadedBitmap = bitmap;
                    return (Bitmap)obj;
                }
            }
            return null;
        }

        /// <summary>
        /// Same equality rule as IsPressedBitmapAlreadyLoaded, applied to the shared
        /// currentlyLoadedBitmap.
        /// </summary>
        public bool IsBitmapAlreadyLoaded(string path)
        {
            if (path == currentlyLoadedBitmap)
                return true;
            return false;
        }

        #endregion
    }

    /// <summary>
    /// A top-level menu element placed in absolute screen pixels. Its pipe message is the base
    /// PanelMessage plus flags for input, cursor, drag and drop, memory and visibility, and a copy
    /// of its animation settings.
    /// </summary>
    [Serializable]
    public class MenuPanel : MenuElement
    {
        #region Properties
        /// <summary>
        /// X position on the screen to use.
        /// Does not influence renderer.
        /// </summary>
        [Category("Position"), Description("The absolute start pixel of the component. (0,0) is top left. This will only show up in game!"), DisplayName("x (absolute)")]
        public override float x { get; set; }

        /// <summary>
        /// Y position on the screen to use.
        /// </summary>
        [Category("Position"), Description("The absolute start pixel of the component. (0,0) is top left. This will only show up in game!"), DisplayName("y (absolute)")]
        public override float y { get; set; }

        #region Position & Rotation
        /// <summary>
        /// If the panel should be considered a cursor.<para/>
        /// Only one cursor can be present at a time.
        /// </summary>
        [Category("Interface"), Description("If the panel should be considered a cursor. Only one cursor can be present at a time.")]
        public bool isCursor { get; set; }
        /// <summary>
        /// The cursor is rendered much earlier when meshes are submitted.
        /// </summary>
        [Category("Interface"), Description("The background to render for the cursor. Special handling to render lower than other elements.")]
        public bool isCursorBackdrop { get; set; }
        /// <summary>
        /// Sent as the TAKE_INPUT flag.
        /// </summary>
        [Category("Interface"), Description("Should user input be recognized?")]
        public bool takeControl { get; set; }


        [Category("Display"), DisplayName("Trigger Conditions"), Description("Set multiple trigger conditions for the panel to show up or hide.")]
        public TriggerConditionsManager[] triggerConditions { get; set; }
        [Category("Display"), Description("The animation to play for the panel.")]
        public MenuAnimation animation { get; set; }

        /// <summary>
        /// Forces the panel to stay in memory, even when it would normally be destroyed.
        /// This is useful for caching complex structures.
        /// </summary>
        [Category("Display"), Description("When the panel is no longer displayed should its visibility factor be changed or completely destroyed?")]
        public bool keepInMemory { get; set; }

        [Category("Interface"), Description("Can the panel be drag and dropped when input is taken?")]
        public bool enableDragDrop { get; set; }

        /// <summary>
        /// Forces the panel to be visible (if hidden) or invisible (if visible) when drag and drop is used.
        /// </summary>
        [Category("Interface"), Description("Will make this element visible during drag and drop only.")]
        public bool visibileOnlyDuringDragDrop { get; set; }

        /// <summary>
        /// The X (Pitch) axis rotation in degrees used in game. Not used in the user interface.
        /// </summary>
        [Category("Position"), DisplayName("Rotation X (Pitch)"), Description("The rotation around the X axis (Pitch) of the entire panel. This will only show up in game!")]
        public float xRotation { get; set; }
        /// <summary>
        /// The Y (Yaw) axis rotation in degrees used in game. Not used in the user interface.
        /// </summary>
        [Category("Position"), DisplayName("Rotation Y (Yaw)"), Description("The rotation around the Y axis (Yaw) of the entire panel. This will only show up in game!")]
        public float yRotation { get; set; }
        /// <summary>
        /// The Z (Roll) axis rotation in degrees used in game. Not used in the user interface.
        /// </summary>
        [Category("Position"), DisplayName("Rotation Z (Roll)"), Description("The rotation around the Z axis (Roll) of the entire panel. This will only show up in game!")]
        public float zRotation { get; set; }

        [Category("Interface"), DisplayName("Expose Rotation"), Description("Display the rotation settings to the end user.")]
        public bool exposeRotationOptions { get; set; }
        #endregion

        #region MenuElement Hidden Properties
        /// <summary>
        /// These overrides hide inherited MenuElement settings from the grid and keep them out of
        /// the panel's XML.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public override MenuItem[] content { get; set; }
        [XmlIgnore, Browsable(false)]
        [Description("The next pipe message send will set this to false.")]
        public bool ignoreUserPositionsForOneUpdate = false;

        [XmlIgnore, Browsable(false)]
        public override int defaultItemXSpacing { get; set; }
        [XmlIgnore, Browsable(false)]
        public override int defaultItemYSpacing { get; set; }


        #region Look
        [XmlIgnore, Browsable(false)]
        public override BlurFilter blurFilter { get; set; }
        [XmlIgnore, Browsable(false)]
        public override float brightness { get; set; }
        [XmlIgnore, Browsable(false)]
        public override bool grayScale { get; set; }
        [XmlIgnore, Browsable(false)]
        public override bool roundEdges { get; set; }
        #endregion
        #endregion

        [XmlIgnore, Browsable(false)]
        public bool PipeMessageGenerating = false;
        #endregion

        /// <summary>
        /// animation must stay non-null, because ToPipeMessage reads its fields without a null
        /// check.
        /// </summary>
        public MenuPanel()
        {
            panelType = PanelType.Panel;
            animation = new MenuAnimation();
        }

        #region Parsing

        /// <summary>
        /// Casts the base message to PanelMessage and ORs in one flag for each enabled option.
        /// Flags are only added, never cleared, so any flags the base message already set remain.
        /// HIDDEN is the inverse of visible.
        /// </summary>
        public override object ToPipeMessage(short menuID, short panelID)
        {
            PanelMessage message = (PanelMessage)base.ToPipeMessage(menuID, panelID);

            if (takeControl)
                message.flags |= PanelFlags.TAKE_INPUT;
            if (isCursor)
                message.flags |= PanelFlags.IS_CURSOR;
            if (enableDragDrop)
                message.flags |= PanelFlags.DRAG_DROP;

            if (visibileOnlyDuringDragDrop)
                message.flags |= PanelFlags.DRAG_DROP_VIS;

            if (keepInMemory)
                message.flags |= PanelFlags.KEEP_IN_MEMORY;
            if (!visible)
                message.flags |= PanelFlags.HIDDEN;
            if (isCursorBackdrop)
                message.flags |= PanelFlags.IS_CURSOR_BG;

            // Copies the animation values field by field into a new AnimationMessage, so the
            // message holds its own values rather than a reference to this panel's MenuAnimation.
            message.animation = new AnimationMessage()
            {
                fadeInTimeMS = animation.fadeInTimeMS,
                fadeOutTimeMS = animation.fadeOutTimeMS,
                maxTimeMS = animation.maxTimeMS,
                zoomFactor = animation.zoomFactor,
                zoomTimeMS = animation.zoomTimeMS
            };

            return message;
        }

        #endregion
    }

    /// <summary>
    /// Animation timing values for a panel. ExpandableObjectConverter lets the property grid expand
    /// it in place.
    /// </summary>
    [Serializable] [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuAnimation
    {
        public float maxTimeMS { get; set; }
        public float zoomTimeMS { get; set; }
        public float fadeInTimeMS { get; set; }
        public float fadeOutTimeMS { get; set; }
        public float zoomFactor { get; set; }

        /// <summary>
        /// Builds a summary that lists only nonzero timings, each followed by a space, so
        /// fadeInTimeMS 200 alone gives "Fade In: 200 ". zoomFactor is never included. When every
        /// listed timing is 0 it returns "No Animation".
        /// </summary>
        public override string ToString()
        {
            string s = "";
            if (maxTimeMS != 0)
                s += "Max Time: " + maxTimeMS.ToString() + " ";
            if (fadeInTimeMS != 0)
                s += "Fade In: " + fadeInTimeMS.ToString() + " ";
            if (fadeOutTimeMS != 0)
                s += "Fate Out: " + fadeOutTimeMS.ToString() + " ";
            if (zoomTimeMS != 0)
                s += "Zoom: " + zoomTimeMS.ToString() + " ";

            if (s.Length == 0)
                s += "No Animation";

            return s;
        }
    }

    /// <summary>
    /// One candidate value for a dynamic manager. Subclasses override staticObject to attach their
    /// own editor or XML type.
    /// </summary>
    [Serializable] [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuDynamicObject
    {
        /// <summary>
        /// The object to toggle between when the condition is triggered.
        /// </summary>
        public virtual object staticObject { get; set; }

        public MenuDynamicObject() { }

        /// <summary>
        /// Returns null, not an empty string, when no value is set.
        /// </summary>
        public override string ToString()
        {
            if (staticObject != null)
                return staticObject.ToString();
            return null;
        }
    }

    /// <summary>
    /// Holds a set of candidate objects and an expression. In index mode the expression's numeric
    /// result selects an object; otherwise the result is returned directly. Index mode is on by
    /// default, and the font and color managers turn it off in their constructors.
    /// </summary>
    [Serializable] [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuDynamicObjectManager
    {
        public MenuDynamicObjectManager()
        {
            expressions = new ExpressionComponent();
            useIndexes = true;
        }

        [XmlIgnore]
        public BindingCoreClasses bindingClasses = new BindingCoreClasses();

        /// <summary>
        /// Allow dynamic object to be used.
        /// </summary>
        public virtual bool enable { get; set; }

        /// <summary>
        /// The array of dynamic object to load. Leave empty to be completed through script.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public MenuDynamicObject[] objects { get; set; }

        /// <summary>
        /// Used to toggle between images.
        /// </summary>
        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
        public ExpressionComponent expressions { get; set; }

        /// <summary>
        /// Hidden in this base class. MenuDynamicImagesManager overrides it with Browsable(true) so
        /// it can be edited for images.
        /// </summary>
        [Browsable(false)]
        public virtual bool useIndexes { get; set; }

        /// <summary>
        /// Re-links the expression to the given method groups and components, for example after
        /// loading. A null expression is skipped.
        /// </summary>
        public void RestoreMethodsReferences(List<MethodGroup> methods, BaseComponents components)
        {
            if (expressions != null)
                expressions.RestoreReferences(methods, components);
        }

        public override string ToString()
        {
            if (objects == null)
                return "0 objects";
            return objects.Length + " objects";
        }

        /// <summary>
        /// Returns null when the manager is disabled, when objects is null in index mode, or when
        /// the chosen index is out of range. For example, with three objects an expression result
        /// of 1.7 selects objects[1].
        /// </summary>
        public object GetDynamicProperty(StatTracker statTracker, Guinan guinan, object callingObject = null)
        {
            if (enable)
            {
                if (!useIndexes)
                {
                    return ChooseDynamicProperty(statTracker, guinan, callingObject);
                }
                else
                {
                    if (objects != null)
                    {
                        int index = ChooseDynamicIndex(statTracker, guinan, callingObject);
                        if (index >= 0 && index < objects.Length)
                        {
                            return objects[index].staticObject;
                        }
                    }
                }
            }

            return null;
        }

        public object ChooseDynamicProperty(StatTracker statTracker, Guinan guinan, object callingObject = null)
        {
            // Every input is checked for null here, so a missing tracker or expression yields null
            // instead of an exception.
            if (statTracker != null && guinan != null && expressions != null && expressions.expression != null)
            {
                // The expression is evaluated against callingObject when one is given, otherwise
                // against this manager. Only the first result element is used.
                var eval = expressions.EvaluateExpression(statTracker, guinan, callingObject != null ? callingObject : this);
                if (eval.isValid)
                {
                    return eval.result[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns -1 unless objects, statTracker and guinan are all present and the expression
        /// gives a valid, non-null result. It does not check enable; GetDynamicProperty and
        /// GetCurrentBitmap check that before calling. It relies on expressions being non-null,
        /// which the constructor sets up.
        /// </summary>
        public int ChooseDynamicIndex(StatTracker statTracker, Guinan guinan, object callingObject = null)
        {
            if (objects != null && statTracker != null && guinan != null)
            {
                var eval = expressions.EvaluateExpression(statTracker, guinan, callingObject != null ? callingObject : this);
                // Convert.ToSingle accepts numbers and numeric strings. The cast to int truncates
                // toward zero, so 2.9 gives 2 and -0.5 gives 0.
                if (eval.isValid && eval.result[0] != null)
                    return (int)Convert.ToSingle(eval.result[0]);
            }

            // -1 fails every caller's bounds check, so callers fall back to their default.
            return -1;
        }
    }

    /// <summary>
    /// A font manager in expression mode: the expression must return the font itself, and enable is
    /// relabelled for the grid.
    /// </summary>
    [Serializable] [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuDynamicFontManager : MenuDynamicObjectManager
    {
        public MenuDynamicFontManager()
        {
            useIndexes = false;
        }

        [Description("Allow dynamic fonts to be used. Load them through script.")]
        public override bool enable { get; set; }

        public override string ToString()
        {
            if (!enable)
                return "Disabled";
            else
                return "Enabled";
        }
    }

    [Serializable] [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuDynamicImage : MenuDynamicObject
    {
        public MenuDynamicImage() { }

        [DisplayName("image"), Description("The image to be displayed."), Editor(typeof(ImageNameEditor), typeof(UITypeEditor))]
        public override object staticObject { get; set; }
    }

    [Serializable] [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuDynamicImagesManager : MenuDynamicObjectManager
    {
        [Description("Allow dynamic images to be used.")]
        public override bool enable { get; set; }

        /// <summary>
        /// The images view casts objects to MenuDynamicImage[]. This works when the array was
        /// assigned through images, or when objects is null. An array created as a plain
        /// MenuDynamicObject[] would make the getter throw InvalidCastException.
        /// </summary>
        [Description("The array of dynamic images to load. If no conditions are met the default image is used.")]
        public MenuDynamicImage[] images { get { return (MenuDynamicImage[])objects; } set { objects = value; } }

        /// <summary>
        /// Overridden to show the setting in the grid. It keeps the base default of true.
        /// </summary>
        [Browsable(true), Description("If true then the result of the expression should be a number to pull from the dynamic image array. If false then you must have the expression return an image.")]
        public override bool useIndexes { get; set; }

        public override string ToString()
        {
            if (objects == null)
                return "0 images";
            return objects.Length + " images";
        }
    }

    [Serializable] [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuDynamicSound : MenuDynamicObject
    {
        public MenuDynamicSound() { }

        [DisplayName("Sound"), Description("The sound file to use."), Editor(typeof(SoundNameEditor), typeof(UITypeEditor))]
        public override object staticObject { get; set; }
    }

    [Serializable] [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuDynamicSoundManager : MenuDynamicObjectManager
    {
        [Description("Allow dynamic sounds to be used.")]
        public override bool enable { get; set; }

        /// <summary>
        /// Same typed-view rule as the images array: objects must hold a MenuDynamicSound[] or be
        /// null.
        /// </summary>
        [Description("The array of dynamic sounds to load.")]
        public MenuDynamicSound[] sounds { get { return (MenuDynamicSound[])objects; } set { objects = value; } }

        public override string ToString()
        {
            if (objects == null)
                return "no sound";
            return objects.Length + " sound files";
        }
    }

    /// <summary>
    /// A color candidate whose staticObject holds an XmlColor, so XmlSerializer can write it. The
    /// color property is a view over that value.
    /// </summary>
    [Serializable] [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuDynamicColor : MenuDynamicObject
    {
        public MenuDynamicColor()
        {
            color = Color.White;
            staticObject = new XmlColor(color);
        }

        /// <summary>
        /// The getter casts staticObject to XmlColor. staticObject must therefore always hold one,
        /// which the constructor ensures by starting it at white.
        /// </summary>
        [XmlIgnore, DisplayName("color"), Description("The color to be displayed."), Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        public Color color { get { return ((XmlColor)staticObject).ToColor(); } set { staticObject = new XmlColor(value); } }

        /// <summary>
        /// Tells XmlSerializer that this object-typed property holds an XmlColor, which it could
        /// not otherwise infer.
        /// </summary>
        [XmlElement(Type = typeof(XmlColor)), Browsable(false)]
        public override object staticObject { get; set; }

        public override string ToString()
        {
            return color.ToString();
        }

    }

    [Serializable] [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuDynamicColorManager : MenuDynamicObjectManager
    {
        public MenuDynamicColorManager()
        {
            useIndexes = false;
        }

        [Description("Allow dynamic color to be used.")]
        public override bool enable { get; set; }

        public override string ToString()
        {
            // Also reports "Not enabled" when enable is true but there is no expression.
            if (!enable || expressions == null)
                return "Not enabled";
            else
                return "Enabled";
        }
    }

    /// <summary>
    /// Expression hooks for interface and component lifecycle events. The constructor creates none,
    /// so each starts null until assigned.
    /// </summary>
    [Serializable] [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuProgramCallbacks
    {
        public MenuProgramCallbacks() { }

        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor)), DisplayName("On Interface Activate"), Description("When the user has entered the user interface.")]
        public ExpressionComponent onInterfaceActivate { get; set; }
        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor)), DisplayName("On Interface Exit"), Description("When the user has exited the user interface.")]
        public ExpressionComponent onInterfaceExit { get; set; }
        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor)), DisplayName("On Post-Deactivate"), Description("After the component has deactivated.")]
        public ExpressionComponent onPostDeactivate { get; set; }
        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor)), DisplayName("On Activate"), Description("Occurs before any messages have been sent to the game client.")]
        public ExpressionComponent onActivate { get; set; }
        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor)), DisplayName("On Deativate"), Description("Occurs before any messages have been sent to the game client.")]
        public ExpressionComponent onDeactivate { get; set; }

        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor)), DisplayName("On Loaded"), Description("Occurs before any messages have been sent to the game client, but after all messages have been generated.")]
        public ExpressionComponent onLoaded { get; set; }

        public override string ToString()
        {
            return "Callbacks";
        }
    }

    /// <summary>
    /// A path plus optional size limits and allowed extensions. LoadedBitmap loads the file lazily
    /// and keeps the last bitmap that passed the checks.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ImagePath
    {
        public string path { get; set; }

        /// <summary>
        /// Max width, 0 for no restriction.
        /// </summary>
        public int maxWidth { get; set; }

        /// <summary>
        /// Max height, 0 for no restriction.
        /// </summary>
        public int maxHeight { get; set; }

        public ImageProcessing.FileTypes[] allowedFileTypes { get; set; }

        /// <summary>
        /// These two fields form the cache. They change only when LoadBitmap succeeds.
        /// </summary>
        private Bitmap m_loadedBitmap = null;
        private string m_loadedPath = null;

        [XmlIgnore]
        public Bitmap LoadedBitmap
        {
            get
            {
                // Reloads when nothing is cached or path has changed since the last success.
                // Exceptions are swallowed, so a failed load returns the previously cached bitmap
                // (possibly for an older path) or null, and the next get tries again.
                if (m_loadedBitmap == null || path != m_loadedPath)
                {
                    try
                    {
                        LoadBitmap(path);
                    }
                    catch(Exception)
                    {

                    }
                }
                return m_loadedBitmap;
            }
        }

        public ImagePath()
        {
            // Allowed types are compared by enum name against the file extension, so this list
            // decides which extensions LoadBitmap accepts.
            allowedFileTypes = new ImageProcessing.FileTypes[] {
                ImageProcessing.FileTypes.png,
                ImageProcessing.FileTypes.bmp,
                ImageProcessing.FileTypes.jpeg,
                ImageProcessing.FileTypes.jpg
            };
        }

        /// <summary>
        /// A limit of 0 or below means no limit on that side. A null bitmap always fails.
        /// </summary>
        public bool InSizeConstraints(Bitmap bmp)
        {
            if(bmp == null)
            {
                return false;
            }
            if (maxWidth > 0 && bmp.Width > maxWidth)
                return false;
            if (maxHeight > 0 && bmp.Height > maxHeight)
                return false;
            return true;
        }

        /// <summary>
        /// Checks the extension, loads the file and enforces the size limits. Only a fully
        /// successful load updates the cache. Any failure is logged and rethrown, leaving the cache
        /// as it was. A null or empty path returns the cached bitmap without changing anything.
        /// </summary>
        public Bitmap LoadBitmap(string newPath)
        {
            if (string.IsNullOrEmpty(newPath))
                return m_loadedBitmap;
            try
            {
                // For a name with no extension, GetExtension returns an empty string and Remove
                // then throws. Such paths therefore end in the catch block, the same way a wrong
                // type does.
                string type = Path.GetExtension(newPath);
                if (type != null)
                    type = type.Remove(0, 1);
                // The extension is compared without its dot and ignoring case, so "photo.PNG"
                // gives "PNG", which matches png.
                if (allowedFileTypes.Any(a => a.ToString().Equals(type, StringComparison.InvariantCultureIgnoreCase)))
                {
                    Bitmap bitmap = ImageProcessing.LoadBitmap(newPath, false);
                    if (InSizeConstraints(bitmap))
                    {
                        m_loadedBitmap = bitmap;
                        m_loadedPath = newPath;
                    }
                    else
                    {
                        // The rejected bitmap is disposed before throwing, because it will not be
                        // cached. The message reports the limits, not the image's actual size.
                        bitmap?.Dispose();
                        throw new Exception(String.Format("File not in size constraints: {0} x {1}.", maxWidth, maxHeight));
                    }
                    return bitmap;
                }
                else
                    throw new Exception("Incorrect file type.");
            }
            catch(Exception ex)
            {
                GlobalLog.Log("Error loading bitmap for ImagePath: " + newPath + " ERROR: " + ex.ToString());
                throw ex;
            }
        }

        public override string ToString()
        {
            return path;
        }
    }

    /// <summary>
    /// Wraps a Font for XML by storing it as an invariant-culture string through the Font
    /// TypeConverter.
    /// </summary>
    [Serializable]
    public class XmlFont
    {
        public XmlFont()
        {
            font = null;
        }

        public XmlFont(Font font)
        {
            this.font = font;
        }

        [XmlIgnore]
        public Font font { get; set; }

        [XmlElement("Font")]
        public string FontString
        {
            get
            {
                if (font != null)
                {
                    TypeConverter conv = TypeDescriptor.GetConverter(typeof(Font));

                    Font writtenFont;
                    // When Name differs from OriginalFontName, the requested font was substituted.
                    // In that case the string is written from the font that
                    // ImageProcessing.FindFont returns instead.
                    if(font.Name.Equals(font.OriginalFontName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        writtenFont = font;
                    }
                    else
                    {
                        writtenFont = ImageProcessing.FindFont(font);
                    }

                    return conv.ConvertToInvariantString(writtenFont);
                }
                return null;
            }
            set
            {
                TypeConverter conv = TypeDescriptor.GetConverter(typeof(Font));
                font = (Font)conv.ConvertFromInvariantString(value);
            }
        }

        /// <summary>
        /// x must not be null, because the conversion reads x.font directly.
        /// </summary>
        public static implicit operator Font(XmlFont x)
        {
            return x.font;
        }
        public static implicit operator XmlFont(Font f)
        {
            return new XmlFont(f);
        }

        public override bool Equals(object obj)
        {
            return GlobalFunctions.DynamicCompareObjects(this, obj);
        }

        public override string ToString()
        {
            return FontString;
        }
    }

    /// <summary>
    /// Allows for XML loading and Arrays.
    /// </summary>
    public class XmlColor
    {
        /// <summary>
        /// A new XmlColor is opaque black until a color is assigned.
        /// </summary>
        private Color m_color = Color.Black;

        public XmlColor() { }

        public XmlColor(Color c)
        {
            m_color = c;
        }

        public Color ToColor()
        {
            return m_color;
        }

        public void FromColor(Color c)
        {
            m_color = c;
        }

        public static implicit operator Color(XmlColor x)
        {
            return x.ToColor();
        }

        public static implicit operator XmlColor(Color c)
        {
            return new XmlColor(c);
        }

        /// <summary>
        /// ToHtml drops alpha, so alpha is stored in the separate Alpha attribute. The setter keeps
        /// the current Alpha, so the result is the same whichever of the two attributes is read
        /// first. An unreadable string gives opaque black.
        /// </summary>
        [XmlAttribute]
        public string Web
        {
            get
            {
                return ColorTranslator.ToHtml(m_color);
            }
            set
            {
                try
                {
                    if (Alpha == 255)
                    {
                        m_color = ColorTranslator.FromHtml(value);
                    }
                    else
                    {
                        m_color = Color.FromArgb(Alpha, ColorTranslator.FromHtml(value));
                    }
                }
                catch (Exception) { m_color = Color.Black; }
            }
        }

        [XmlAttribute]
        public byte Alpha
        {
            get { return m_color.A; }
            set
            {
                // Color.FromArgb(alpha, color) keeps the RGB values and replaces only alpha. The
                // check skips rebuilding the color when alpha is unchanged.
                if(value != m_color.A)
                    m_color = Color.FromArgb(value, m_color);
            }
        }

        /// <summary>
        /// XmlSerializer calls this by naming convention, so Alpha is written only for translucent
        /// colors. For example, Color.FromArgb(128, 255, 0, 0) is written as Web "#FF0000" with
        /// Alpha 128, while an opaque color writes only Web.
        /// </summary>
        public bool ShouldSerializeAlpha()
        {
            if (Alpha < 255)
                return true;
            return false;
        }

        public override bool Equals(object obj)
        {
            return GlobalFunctions.DynamicCompareObjects(this, obj);
        }
    }

    /// <summary>
    /// String constants, each equal to its own identifier, so changing a value changes the key used
    /// wherever the constant is referenced.
    /// </summary>
    public class StatLibrary
    {
        public const string GameState = "GameState";
        public const string TrackedPlayer = "TrackedPlayer";
        public const string CoreClasses = "CoreClasses";
        public const string EventLogs = "EventLogs";
        public const string SessionStats = "SessionStats";
    }
}

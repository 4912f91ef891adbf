using System;

namespace FenviDex
{
    // The messages of the game pipe and their enums. Their byte layout and the meaning of each
    // number are written at the top of NamedPipe.cs; changing a value here changes what the
    // overlay receives.

    /// <summary>
    /// A short message, both ways: from the game its type is a MessageInType, to the game an
    /// OutMessageType. Scripts see it as metaData, so the field names are part of the script API.
    /// </summary>
    public struct InMessage
    {
        public int type;
        public short menuID;
        public short panelID;
        public string controlName;
        public InMessageFlags flags;
        public float x;
        public float y;
        public PanelActionsMessage actionPerformed;
    }

    /// <summary>
    /// One panel of a menu. data holds the panel's window and button messages
    /// (NamedPipe.CreateDynamicData).
    /// </summary>
    public struct PanelMessage
    {
        public int type;
        public short menuID;
        public short panelID;
        public PanelFlags flags;
        public float x;
        public float y;
        public float z;
        public float width;
        public float height;
        public AnimationMessage animation;
        public byte[] data;
    }

    /// <summary>
    /// One window of a panel, its position and size as fractions of the panel.
    /// </summary>
    public struct WindowMessage
    {
        public int dynamicType;
        public string name;
        public float xP;
        public float yP;
        public float widthP;
        public float heightP;
        public float bWidthP;
        public float bHeightP;
        public float xRotation;
        public float yRotation;
        public float zRotation;
        public int alphaValue;
        public int highlightedAlpha;
        public PanelActionsMessage[] actions;
        public short extraData;
        public byte[] texture;
    }

    /// <summary>
    /// The pressed state of a button; it follows the button's WindowMessage.
    /// </summary>
    public struct ButtonMessage
    {
        public int dynamicType;
        public string name;
        public int pressedAlpha;
        public short extraData;
        public byte[] texture;
    }

    public struct AnimationMessage
    {
        public float fadeInTimeMS;
        public float fadeOutTimeMS;
        public float maxTimeMS;
        public float zoomFactor;
        public float zoomTimeMS;
    }

    public struct PanelActionsMessage
    {
        public PanelInstructions instruction;
        public PanelTriggers triggers;
    }

    /// <summary>
    /// A window's position and size as fractions of its panel.
    /// </summary>
    public struct PercentagePositions
    {
        public float x;
        public float y;
        public float width;
        public float height;
        public float boundsWidth;
        public float boundsHeight;
    }

    /// <summary>
    /// The types of the messages the game sends.
    /// </summary>
    public enum MessageInType
    {
        ResetGraphics = 1,
        ResetPipe = 2,
        Shutdown = 3,
        OnAction = 4,
        UpdatePanel = 5
    }

    /// <summary>
    /// The types of the messages sent to the game; 1 (show or update a panel) has no name.
    /// </summary>
    public enum OutMessageType
    {
        PANEL_RESET = 2,
        PANEL_HIDE = 3,
        BUTTON_PRESS = 4
    }

    [Flags]
    public enum InMessageFlags
    {
        NONE = 0,
        BUTTON_STATE_PRESSED = 1,
        BUTTON_STATE_UNPRESSED = 2
    }

    [Flags]
    public enum PanelFlags
    {
        MAINTAIN_ASPECT = 1,
        TAKE_INPUT = 2,
        IS_CURSOR = 4,
        DRAG_DROP = 8,
        DRAG_DROP_VIS = 16,
        KEEP_IN_MEMORY = 32,
        HIDDEN = 64,
        IS_CURSOR_BG = 128,
        FULL_RESET = 256,
        DEFAULT_HIDDEN = 512
    }

    public enum PanelType
    {
        Panel,
        Window,
        Button
    }

    /// <summary>
    /// No instruction is named yet; NONE is the value of an action that was never set, which
    /// the XML files must be able to write.
    /// </summary>
    public enum PanelInstructions
    {
        NONE = 0
    }

    [Flags]
    public enum PanelTriggers
    {
        NO_TRIGGER = 0
    }
}

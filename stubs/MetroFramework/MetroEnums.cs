// Stand-in for the enums of the MetroFramework control library (PLAN D5), with only the members
// that the program's designer files assign. They are stored by the controls and change nothing.

namespace MetroFramework
{
    /// <summary>Text size of a MetroButton.</summary>
    public enum MetroButtonSize
    {
        Medium,
        Tall
    }

    /// <summary>Text weight of a MetroButton.</summary>
    public enum MetroButtonWeight
    {
        Regular
    }

    /// <summary>Light or dark look of a Metro control.</summary>
    public enum MetroThemeStyle
    {
        Dark
    }

    /// <summary>Text size of a MetroTabControl's tabs.</summary>
    public enum MetroTabControlSize
    {
        Tall
    }

    /// <summary>Text weight of a MetroTabControl's tabs.</summary>
    public enum MetroTabControlWeight
    {
        Regular
    }

    /// <summary>Accent colour of a Metro control.</summary>
    public enum MetroColorStyle
    {
        White
    }
}

namespace FenviDex
{
    /// <summary>
    /// Whether met trigger conditions activate or deactivate the component. Stored in XML by name;
    /// Activate is the default of a new trigger.
    /// </summary>
    public enum TriggerType
    {
        Activate,
        Deactivate
    }

    /// <summary>
    /// How a key trigger acts: Toggle (the default) switches on each press, PressHold is active
    /// only while the key is held. Stored in XML by name.
    /// </summary>
    public enum InputPressType
    {
        Toggle,
        PressHold
    }
}

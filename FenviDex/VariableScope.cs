namespace FenviDex
{
    /// <summary>
    /// Where a bound library item takes its value from. Stored in XML by name.
    /// Primitive (also written Core) binds to the live objects named by selectedType
    /// (GameState, TrackedPlayer, SessionStats, EventLogs, CoreClasses or a plugin type);
    /// Local and Global read the item's ScriptVariable, Global sharing one variable per name.
    /// </summary>
    public enum VariableScope
    {
        Primitive,
        /// <summary>
        /// The same scope as Primitive: Core.GetLibraryItem calls it Core, ExposedLibrary calls it Primitive.
        /// </summary>
        Core = Primitive,
        Local,
        Global
    }

    /// <summary>
    /// The value type a PrimitiveType wrapper holds. Stored in XML by name.
    /// </summary>
    public enum PrimitiveTypes
    {
        Bool,
        Char,
        Int32,
        Uint32,
        Int64,
        UInt64,
        Single,
        Double
    }
}

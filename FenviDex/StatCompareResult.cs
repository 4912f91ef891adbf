namespace FenviDex
{
    /// <summary>
    /// Result of GlobalFunctions.IsMatch. NotTracked: no stat has a target (negative targets are ignored);
    /// MatchNoChange: matched, but the value equals the compared (last) value.
    /// </summary>
    public enum StatCompareResult
    {
        NotTracked,
        NoMatch,
        Match,
        MatchNoChange
    }

    /// <summary>
    /// Comparison used by GlobalFunctions.CompareValuesToCondition; Equal is the default.
    /// </summary>
    public enum Conditions
    {
        Equal,
        GreaterThan,
        GreaterThanEqual,
        LessThan,
        LessThanEqual,
        NotEqual
    }
}

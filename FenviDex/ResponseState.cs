namespace FenviDex
{
    /// <summary>
    /// Outcome of Network.VerifyResponse for the last JSON reply. FAILED makes Core log out.
    /// </summary>
    public enum ResponseState
    {
        UNKNOWN,
        SUCCESS,
        FAILED
    }

    /// <summary>
    /// Values of the "access" member of a server reply, compared by name (lower case as sent).
    /// </summary>
    public enum AccessResponse
    {
        login
    }
}

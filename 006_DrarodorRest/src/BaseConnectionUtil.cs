namespace Drarodor.Rest
{
    /// <summary>
    /// The gateway's base URL ("host/rest") for the whole process, set from the active connection.
    /// </summary>
    public static class BaseConnectionUtil
    {
        public static string URL { get; set; }
    }
}

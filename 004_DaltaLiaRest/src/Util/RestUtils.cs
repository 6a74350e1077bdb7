namespace DaltaLia.Rest.Util
{
    /// <summary>
    /// The shared JSON and form encoders of both REST clients.
    /// </summary>
    public static class RestUtils
    {
        public static readonly JSONUtil JSON = new JSONUtil();

        public static readonly FORMUtil FORM = new FORMUtil();
    }
}

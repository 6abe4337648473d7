namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// The session the application runs: the store it works for.
    /// </summary>
    public static class ApplicationSession
    {
        private static readonly SessionConfiguration configuration = new SessionConfiguration();

        /// <summary>
        /// The session's configuration.
        /// </summary>
        public static SessionConfiguration Configuration
        {
            get { return configuration; }
        }
    }
}

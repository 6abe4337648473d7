namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// The application's settings.
    /// </summary>
    public static class AppSettings
    {
        private static readonly DatabaseSettings database = new DatabaseSettings();

        /// <summary>
        /// Which database the application uses and how to reach it.
        /// </summary>
        public static DatabaseSettings Database
        {
            get { return database; }
        }
    }
}

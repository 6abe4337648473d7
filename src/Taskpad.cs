using MELDADEX.APP.Core;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all taskpads.
    /// </summary>
    public enum Taskpad
    {
        /// <summary>
        /// Use the register default.
        /// </summary>
        UseRegisterDefault = 1,
        
        /// <summary>
        /// Common Tasks.
        /// </summary>
        CommonTasks = 3
    }
}

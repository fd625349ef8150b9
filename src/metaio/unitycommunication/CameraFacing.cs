namespace metaio.unitycommunication
{
    /// <summary>
    /// Types of camera orientation
    /// </summary>
    public enum CameraFacing
    {
        /// <summary>
        /// Stored as numbers; keep them in sync with the native side.
        /// </summary>
        UNDEFINED = 0,
        BACK      = 1,
        FRONT     = 2
    }
}

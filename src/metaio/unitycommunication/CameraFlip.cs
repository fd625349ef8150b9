namespace metaio.unitycommunication
{
    /// <summary>
    /// Camera flip option
    /// </summary>
    public enum CameraFlip
    {
        /// <summary>
        /// BOTH is 3, the VERTICAL and HORIZONTAL bits combined.
        /// </summary>
        NONE       = 0,
        VERTICAL   = 1,
        HORIZONTAL = 2,
        BOTH       = 3
    }
}

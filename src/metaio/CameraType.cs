namespace metaio
{
    /// <summary>
    /// Render camera types.
    /// </summary>
    public enum CameraType
    {
        /// <summary>
        /// Tracking camera.
        /// </summary>
        Tracking = 1,

        /// <summary>
        /// Rendering camera for mono output.
        /// </summary>
        RenderingMono = 2,

        /// <summary>
        /// Rendering camera for output to the left eye using stereo output.
        /// </summary>
        RenderingStereoLeft = 4,

        /// <summary>
        /// Rendering camera for output to the right eye using stereo output.
        /// </summary>
        RenderingStereoRight = 8,

        /// <summary>
        /// All camera types.
        /// </summary>
        All = 255,
    }
}

namespace metaio
{
	/// <summary>
	/// Tracking state of 3D or 2D content.
	/// </summary>
	public enum TrackingState
	{
		/// <summary>
		/// Content state is unknown.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Content is not tracked.
		/// </summary>
		NotTracking,

		/// <summary>
		/// Content is tracked.
		/// </summary>
		Tracking,

		/// <summary>
		/// Content was lost.
		/// </summary>
		Lost,

		/// <summary>
		/// Content was found.
		/// </summary>
		Found,

		/// <summary>
		/// Sensors are used to keep track of pose until optical tracking provides new pose data.
		/// </summary>
		Extrapolated,

		/// <summary>
		/// Content has been initialized.
		/// 
		/// Note: This is a Desktop SDK exclusive feature.
		/// </summary>
		Initialized,

		/// <summary>
		/// Content has been registered.
		/// 
		/// Note: This is a Desktop SDK exclusive feature.
		/// </summary>
		Registered,

		/// <summary>
		/// Content could not be initialized.
		/// 
		/// Note: This is a Desktop SDK exclusive feature.
		/// </summary>
		InitializationFailed
	}
}

namespace metaio.common
{
	/// <summary>
	/// Generic color formats. Subsets can be used for some features.
	/// 
	/// Note that the Desktop SDK only supports the second half of the enum entries above FLIR8. 
	/// </summary>
	public enum ColorFormat
	{
		/// <summary>
		/// 8-bit per channel encoding with 3 channels in R,G,B order.
		/// </summary>
		RGB8 = 2,

		/// <summary>
		/// 8-bit per channel encoding with 3 channels in B,G,R order.
		/// </summary>
		BGR8 = 3,
		

		/// <summary>
		/// 8-bit per channel encoding with 4 channels in R,G,B, A order.
		/// </summary>
		RGBA8 = 4,

		/// <summary>
		/// 8-bit per channel encoding with 4 channels in B,G,R, A order.
		/// </summary>
		BGRA8 = 5,

		/// <summary>
		/// 8-bit per channel encoding with 2 channels in YUV2 order.
		/// </summary>
		YUY2 = 8,

		/// <summary>
		/// 8-bit per channel encoding with 3 channels in V,U,Y.
		/// </summary>
		YV12 = 10,

		/// <summary>
		/// 8-bit encoding with 1 channel.
		/// </summary>
		GRAY8 = 11,

		/// <summary>
		/// Same as YV12, except the order of the U and V planes is reversed
		/// </summary>
		NV21 = 12,

		/// <summary>
		/// Same as YV12, except the order of the U and V planes
		/// </summary>
		NV12 = 13,

		/// <summary>
		/// 16-bit per channel encoding with 1 channel (depth camera images).
		/// </summary>
		D16 = 100,

		/// <summary>
		/// 32-bit per channel encoding with 4 channels (texture coords and depth camera images).
		/// </summary>
		UV32 = 101,

		/// <summary>
		/// Encoding with 1 channel of flir temperature image.
		/// </summary>
		FLIR8 = 200,

		/// <summary>
		/// Unknown color format.
		/// </summary>
		UNKNOWN = 999 
	};
}

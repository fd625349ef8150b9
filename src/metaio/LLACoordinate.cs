namespace metaio
{
    /// <summary>
    /// LLA coordinate, consists of latitude, longitude, altitude and accuracy
    /// </summary>   
    public struct LLACoordinate
    {
        /// <summary>
        /// Latitude
        /// </summary>
        public double latitude;

        /// <summary>
        /// Longitude
        /// </summary>
        public double longitude;

        /// <summary>
        /// Altitude
        /// </summary>
        public double altitude;

        /// <summary>
        /// Accuracy
        /// </summary>
        public double accuracy;

        /// <summary>
        /// Timestamp
        /// </summary>
        public double timestamp;
    }
}

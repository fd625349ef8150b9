// Stand-in for the metaio SDK's Unity binding, a camera tracking device: plain. A marker is in view
// when the host has put its id (1-based) in Host.Markers; its pose is then the identity.
using System;
using UnityEngine;

namespace metaio
{
    public static class MetaioSDKUnity
    {
        /// <summary>Fills the pose (translation, rotation) and returns above 0 while the marker is tracked.</summary>
        public static int getTrackingValues(int cosID, float[] values)
        {
            if (!Host.Markers.Contains(cosID)) return 0;
            Array.Clear(values, 0, values.Length);
            values[values.Length - 1] = 1f;
            return 1;
        }
    }
}

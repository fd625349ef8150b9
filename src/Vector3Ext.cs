/*
 * Component-wise vector helpers; callers use ReplaceY(0f) to flatten directions onto the
 * horizontal plane.
 */
using UnityEngine;

public static class Vector3Ext {
    public static Vector3 Multiply(Vector3 v, float x, float y, float z) {
        return new Vector3(v.x * x, v.y * y, v.z * z);
    }

    public static Vector3 ReplaceY(this Vector3 v, float y) {
        return new Vector3(v.x, y, v.z);
    }
}

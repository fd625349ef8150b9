/*
 * Checks an object's layer against a mask: layer 8 needs bit 256 set.
 */
using UnityEngine;

public static class MathUtils {
    public static bool IsInLayerMask(GameObject obj, LayerMask mask) {
        return (mask.value & (1 << obj.layer)) != 0;
    }
}

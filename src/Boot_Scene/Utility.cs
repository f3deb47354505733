/*
 * Returns a copy of a Vector3 with only its x or y replaced.
 */
using UnityEngine;

public class Utility
{
    public static Vector3 ChangeVec3X(Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    public static Vector3 ChangeVec3Y(Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }
}

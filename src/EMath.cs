/*
 * Computes a point on an arc between two points: x and z follow a straight line, while y adds a
 * parabolic bump to the straight-line height.
 */
using UnityEngine;

public class EMath
{
    public static Vector3 Parabola(Vector3 start, Vector3 end, float height, float t)
    {
        // Peaks at height when x is 0.5, since 4 * (-h * 0.25 + h * 0.5) = h, and is zero at 0 and
        // 1.
        float Func(float x) => 4 * (-height * x * x + height * x);

        var mid = Vector3.Lerp(start, end, t);


        return new Vector3(mid.x, Func(t) + Mathf.Lerp(start.y, end.y, t), mid.z);
    }

    public static Vector2 Parabola(Vector2 start, Vector2 end, float height, float t)
    {
        float Func(float x) => 4 * (-height * x * x + height * x);

        var mid = Vector2.Lerp(start, end, t);

        return new Vector2(mid.x, Func(t) + Mathf.Lerp(start.y, end.y, t));
    }
}

using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class NumberExt
{
    /// <summary>
    /// Short form of an amount: below 1000 the whole number, then K, M, B, T with up to decimals
    /// decimal places, trailing zeros dropped: 999 → "999", 1500 → "1.5K", 2000000 → "2M".
    /// </summary>
    public static string FormatKM(this float value, int decimals = 0)
    {
        int unit = 0;
        while (value >= 1000f && unit < 4)
        {
            value /= 1000f;
            unit++;
        }
        string format = unit == 0 || decimals == 0 ? "0" : "0." + new string('#', decimals);
        return value.ToString(format, CultureInfo.InvariantCulture) + (unit == 0 ? "" : "KMBT"[unit - 1].ToString());
    }

    public static string FormatKM(this int value, int decimals = 0)
    {
        return ((float)value).FormatKM(decimals);
    }

    // 75 → "01:15".
    public static string FormatMMSS(int seconds)
    {
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    // 3725 → "01:02:05".
    public static string FormatHHMMSS(this int seconds)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }
}

public static class RandomExt
{
    // min inclusive, max exclusive.
    public static int GenerateValue(int min, int max)
    {
        return Random.Range(min, max);
    }

    public static float GenerateValue(float min, float max)
    {
        return Random.Range(min, max);
    }

    // True with the given probability (0 to 1).
    public static bool Ratio(float ratio)
    {
        return Random.value < ratio;
    }
}

public static class PhysicsExt
{
    // True when another collider on layerMask overlaps the box of collider.
    public static bool CheckBoxCollider(BoxCollider collider, int layerMask)
    {
        Transform t = collider.transform;
        Collider[] hits = Physics.OverlapBox(t.TransformPoint(collider.center), Vector3.Scale(collider.size, t.lossyScale) * 0.5f, t.rotation, layerMask);
        foreach (Collider hit in hits)
            if (hit != collider) return true;
        return false;
    }
}

public static class BezierExt
{
    // Quadratic Bezier from start to end pulled towards control.
    public static Vector3 InterpVector3(Vector3 start, Vector3 end, Vector3 control, float t)
    {
        float u = 1f - t;
        return start * (u * u) + control * (2f * u * t) + end * (t * t);
    }
}

public static class VectorExt
{
    public static Vector3 Divide(this Vector3 v, float d)
    {
        return v / d;
    }

    public static Vector3 ZeroZAxis(this Vector3 v)
    {
        return new Vector3(v.x, v.y, 0f);
    }

    // Position of worldPos, seen by cam, in the local space of canvas.
    public static Vector2 ToUGUIPos(this Vector3 worldPos, Camera cam, Canvas canvas)
    {
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, cam.WorldToScreenPoint(worldPos), canvas.worldCamera, out pos);
        return pos;
    }
}

public static class TransformExt
{
    public static void setLocalRotationX(this Transform t, float x)
    {
        Vector3 e = t.localEulerAngles;
        t.localEulerAngles = new Vector3(x, e.y, e.z);
    }

    // Tints every Image on t and under it grey; ClearGrayUIAndSubImages sets them back to white.
    public static void GrayUIAndSubImages(this Transform t)
    {
        foreach (Image image in t.GetComponentsInChildren<Image>()) image.color = Color.gray;
    }

    public static void ClearGrayUIAndSubImages(this Transform t)
    {
        foreach (Image image in t.GetComponentsInChildren<Image>()) image.color = Color.white;
    }
}

public static class ButtonExt
{
    public static void GrayButtonAndSubImages(this Button b)
    {
        b.transform.GrayUIAndSubImages();
    }

    public static void ClearButtonGary(this Button b)
    {
        b.transform.ClearGrayUIAndSubImages();
    }
}

public static class GameObjectExt
{
    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }
}

public static class ListExt
{
    public static List<string> ToListString(this List<object> list)
    {
        return list.ConvertAll(o => o.ToString());
    }
}

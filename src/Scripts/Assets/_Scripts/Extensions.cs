/*
 * General extension methods: a linear array search, grid snapping of transforms built on Grid, and
 * distances and vector edits restricted to the x–z plane. Tags are kept as a list inside
 * GameObject.tag, with each entry followed by a comma and a space.
 */
using UnityEngine;

public static class Extensions
{
    public static int IndexOf<T>(this T[] arr, T item)
    {
        // Returns the first index whose element Equals item, or -1. Elements checked before a
        // match must be non-null, since Equals is called on them.
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i].Equals(item))
            {
                return i;
            }
        }

        return -1;
    }

    public static void SnapWholePosition(this Transform transform)
    {
        transform.position = Grid.GetNearestWholeGridPosition(transform.position);
    }

    public static void SnapWholePosition(this Transform transform, Vector3 direction)
    {
        transform.position = Grid.GetNearestWholeGridPosition(transform.position, direction);
    }

    public static void SnapHalfPosition(this Transform transform)
    {
        transform.position = Grid.GetNearestHalfGridPosition(transform.position);
    }

    public static void SnapWholeOrHalfPosition(this Transform transform)
    {
        transform.position = Grid.GetNearestWholeOrHalfGridPosition(transform.position);
    }

    public static void SnapRotation(this Transform transform)
    {
        // Looks at a point one step along the snapped horizontal direction, giving a yaw that is a
        // multiple of 90 degrees with no pitch.
        transform.LookAt(transform.position + Grid.GetNearestGridDirection(transform.forward));
    }

    public static void Snap(this Transform transform)
    {
        // Scale snaps to whole units and position on all three axes to the nearest half unit; then
        // rotation turns to face the nearest horizontal direction.
        transform.localScale = Grid.GetNearestGridScale(transform.localScale);
        Vector3 pos = Grid.GetNearestWholeOrHalfGridPosition(transform.position);
        pos.y = Grid.GetNearestWholeOrHalfGridPosition(pos.y);
        transform.position = pos;
        transform.LookAt(transform.position + Grid.GetNearestGridDirection(transform.forward));
    }

    public static Transform GetTopLevelTransform(this Component component)
    {
        Transform candidate = component.transform;

        // Follows parent links to the root; an object without a parent returns its own transform.
        while (candidate.parent != null)
        {
            candidate = candidate.parent;
        }

        return candidate;
    }

    /// <summary>
    /// Gets the squared magnitude between two objects, only concerning their x and z proximity
    /// </summary>
    /// <param name="from">Starting point</param>
    /// <param name="to">Ending point</param>
    /// <returns></returns>
    public static float XZSquareMagnitude(this Vector3 from, Vector3 to)
    {
        // Example: from (0, 5, 0) to (3, -2, 4) gives 25 here and 5 from XZMagnitude, since y is
        // ignored.
        Vector2 a = new Vector2(from.x, from.z);
        Vector2 b = new Vector2(to.x, to.z);
        return (b - a).sqrMagnitude;
    }

    /// <summary>
    /// Gets the magnitude between two objects, only concerning their x and z proximity
    /// </summary>
    /// <param name="from">Starting point</param>
    /// <param name="to">Ending point</param>
    /// <returns></returns>
    public static float XZMagnitude(this Vector3 from, Vector3 to)
    {
        Vector2 a = new Vector2(from.x, from.z);
        Vector2 b = new Vector2(to.x, to.z);
        return (b - a).magnitude;
    }

    /// <summary>
    /// Sets the y to zero
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static Vector3 XZFlatten(this Vector3 vector)
    {
        return vector.ReplaceY(0);
    }

    public static Vector3 ReplaceY(this Vector3 vector, float newY)
    {
        return new Vector3(vector.x, newY, vector.z);
    }

    public static string ToPrecisionString(this Vector3 vector)
    {
        // Uses the default float formatting for each component, so the digits are not cut to a
        // fixed count.
        return string.Format("({0}, {1}, {2})", vector.x, vector.y, vector.z);
    }

    /// <summary>
    /// Snaps each of the euler angles to the nearest multiple of 90 degrees
    /// </summary>
    /// <param name="eulerAngles">Eulerangles of the direction</param>
    /// <returns></returns>
    public static Vector3 SnapToWorldDirection(this Vector3 eulerAngles)
    {
        // Example: (44, 136, -100) becomes (0, 180, -90).
        return new Vector3(Mathf.Round(eulerAngles.x / 90.0f) * 90.0f,
                           Mathf.Round(eulerAngles.y / 90.0f) * 90.0f,
                           Mathf.Round(eulerAngles.z / 90.0f) * 90.0f);
    }

    public static bool HasTag(this GameObject o, string tag)
    {
        // Case-insensitive substring test: looking for "Block" also matches an entry such as
        // "Blocker".
        return o.tag.ToLower().Contains(tag.ToLower());
    }

    public static void AddTag(this GameObject o, string tag)
    {
        // Appends the tag followed by a comma and a space, the exact form RemoveTag matches,
        // letter case included.
        o.tag = o.tag + tag + ", ";
    }

    public static void RemoveTag(this GameObject o, string tag)
    {
        o.tag = o.tag.Replace(tag + ", ", string.Empty);
    }

    public static Vector3 Mul(this Vector3 v, Vector3 vector)
    {
        // Vector3 is a struct, so v is a copy and the caller's value is unchanged. Example: (1, 2,
        // 3) times (4, 5, 6) gives (4, 10, 18).
        v.x *= vector.x;
        v.y *= vector.y;
        v.z *= vector.z;
        return v;
    }

    public static Vector3 Right(this Vector3 v)
    {
        Vector3 right;
        // Swaps x and z with a sign change and keeps y: forward (0, 0, 1) gives (1, 0, 0), and
        // right gives (0, 0, -1).
        right.x = v.z;
        right.y = v.y;
        right.z = -v.x;

        return right;
    }

    public static Vector3 Up(this Vector3 v)
    {
        // For forward, the cross product with its Right, (1, 0, 0), is (0, 1, 0).
        return Vector3.Cross(v, v.Right());
    }

    public static Color ReplaceA(this Color color, float a)
    {
        return new Color(color.r, color.g, color.b, a);
    }
}

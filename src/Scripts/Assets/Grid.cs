/*
 * Snapping helpers for a horizontal grid whose cell size GRID_SIZE is 1. Vector3 positions snap on
 * x and z only, with y passed through, either to whole cells, to cell centres at half offsets, or
 * to the nearest multiple of half a cell. Directions snap by angle to the closest of four
 * horizontal or six axis vectors. Several methods are extension methods on Vector3 or Rect.
 * Mathf.Round sends exact halves to the even integer, which decides ties throughout.
 */
using UnityEngine;

public static class Grid
{
    public enum Snap
    {
        Whole,
        Half
    }
    #region Public Fields

    public const float GRID_SIZE = 1.0f;
    public const float HALF_GRID_SIZE = GRID_SIZE / 2;

    #endregion Public Fields

    #region Private Fields

    static Vector3[] gridDirections = { Vector3.forward, Vector3.right, Vector3.back, Vector3.left };
    static Vector3[] worldDirections = { Vector3.forward, Vector3.right, Vector3.back, Vector3.left, Vector3.up, Vector3.down};

    #endregion Private Fields

    #region Public Methods

    /// <summary>
    /// Example: (2.4, 3.7, -1.6) becomes (2, 3.7, -2).
    /// </summary>
    public static Vector3 GetNearestWholeGridPosition(this Vector3 position)
    {
        Vector3 wholePosition = new Vector3(
                                            Mathf.Round(position.x / GRID_SIZE) * GRID_SIZE,
                                            position.y,
                                            Mathf.Round(position.z / GRID_SIZE) * GRID_SIZE
                                           );

        return wholePosition;
    }

    public static Vector3 GetNearestWholeGridPosition(Vector3 position, Vector3 direction)
    {
        // The direction is first reduced to one of six axis vectors, so each branch below sees
        // only -1, 0 or 1 per component.
        direction = GetNearestWorldDirection(direction);

        Vector3 wholePosition = new Vector3(0, position.y, 0);

        // Rounds toward the direction of travel. For position (2.3, 0, 4.6) and direction (0.9, 0,
        // 0.1), the direction snaps to right, so x becomes Ceil(2.3) = 3 and z, which has no
        // direction component, rounds to 5. Up and down leave both axes rounded.
        if (direction.x < 0)
        {
            wholePosition.x = Mathf.Floor(position.x);
        }
        else if (direction.x > 0)
        {
            wholePosition.x = Mathf.Ceil(position.x);
        }
        else
        {
            wholePosition.x = Mathf.Round(position.x);
        }

        if (direction.z < 0)
        {
            wholePosition.z = Mathf.Floor(position.z);
        }
        else if (direction.z > 0)
        {
            wholePosition.z = Mathf.Ceil(position.z);
        }
        else
        {
            wholePosition.z = Mathf.Round(position.z);
        }

        //exclude up and down so that it doesn't fall through stuff it doesn't need to

        return wholePosition;
    }

    public static Vector3 GetNearestHalfGridPosition(Vector3 position)
    {
        // Adding half before rounding and subtracting it after lands on cell centres: 2.2 becomes
        // Round(2.7) - 0.5 = 2.5, and 1.9 becomes Round(2.4) - 0.5 = 1.5.
        Vector3 halfWholePosition = new Vector3(
                                            (Mathf.Round(position.x / GRID_SIZE + HALF_GRID_SIZE) - HALF_GRID_SIZE) * GRID_SIZE,
                                            position.y,
                                            (Mathf.Round(position.z / GRID_SIZE + HALF_GRID_SIZE) - HALF_GRID_SIZE) * GRID_SIZE
                                           );

        return halfWholePosition;
    }

    public static Vector3 GetNearestWholeOrHalfGridPosition(Vector3 position)
    {
        // Dividing by half a cell before rounding gives the nearest multiple of 0.5: 1.3 becomes
        // Round(2.6) × 0.5 = 1.5.
        Vector3 halfHalfPosition = new Vector3(
                                            Mathf.Round(position.x / HALF_GRID_SIZE) * HALF_GRID_SIZE,
                                            position.y,
                                            Mathf.Round(position.z / HALF_GRID_SIZE) * HALF_GRID_SIZE
                                           );

        return halfHalfPosition;
    }

    public static Vector3 GetNearestGridDirection(this Vector3 direction)
    {
        float angle;
        // Vector3.Angle returns at most 180, so starting at 360 guarantees the first candidate is
        // taken. On equal angles the earlier entry wins, in the order forward, right, back, left.
        float currentAngle = 360;
        Vector3 nearestDirection = Vector3.zero;

        for (int i = 0; i < gridDirections.Length; i++)
        {
            angle = Vector3.Angle(direction, gridDirections[i]);
            if (angle < currentAngle)
            {
                currentAngle = angle;
                nearestDirection = gridDirections[i];
            }
        }

        return nearestDirection;
    }

    /// <summary>
    /// Same search as GetNearestGridDirection, with up and down added as candidates after the four
    /// horizontal ones.
    /// </summary>
    public static Vector3 GetNearestWorldDirection(this Vector3 direction)
    {
        float angle;
        float currentAngle = 360;
        Vector3 nearestDirection = Vector3.zero;

        for (int i = 0; i < worldDirections.Length; i++)
        {
            angle = Vector3.Angle(direction, worldDirections[i]);
            if (angle < currentAngle)
            {
                currentAngle = angle;
                nearestDirection = worldDirections[i];
            }
        }

        return nearestDirection;
    }

    public static float GetNearestWholeOrHalfGridPosition(float position)
    {
        return Mathf.Round(position / HALF_GRID_SIZE) * HALF_GRID_SIZE;
    }

    public static Vector3 GetNearestGridScale(Vector3 scale)
    {
        // A component below 0.5 rounds to 0, so a thin scale can collapse to zero.
        return new Vector3(
                            Mathf.Round(scale.x / GRID_SIZE) * GRID_SIZE,
                            Mathf.Round(scale.y / GRID_SIZE) * GRID_SIZE,
                            Mathf.Round(scale.z / GRID_SIZE) * GRID_SIZE
                           );
    }

    public static float GetHeight(Vector3 position)
    {
        RaycastHit hitInfo;
        // Casts straight down from y = 10000 with unlimited range against the given layer mask, so
        // only surfaces below that height are found. NaN signals no hit and must be tested with
        // float.IsNaN, since NaN never equals itself.
        if (Physics.Raycast(new Vector3(position.x, 10000f, position.z), Vector3.down, out hitInfo, Mathf.Infinity, 2097409))
        {
            return hitInfo.point.y;
        }

        return float.NaN;
    }

    public static Rect AddOffset(this Rect rect, Vector2 offset)
    {
        return new Rect(rect.xMin + offset.x, rect.yMin + offset.y,
            rect.width, rect.height );
    }

    #endregion Public Methods


}

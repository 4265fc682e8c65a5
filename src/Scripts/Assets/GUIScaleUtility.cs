/*
 * Maps GUI drawing laid out for a virtual 1920×1080 screen onto the real resolution. Update, meant
 * to run at the start of OnGUI, compares Screen.width and Screen.height with the last size seen.
 * When they differ it recomputes the scale factors and a scaling matrix, and on every call it
 * assigns that matrix to GUI.matrix. The percentage helpers turn 0–100 values into virtual-screen
 * pixels. The mouse helpers turn real mouse coordinates back into virtual ones, using the factors
 * from the latest Update.
 */
using UnityEngine;

public static class GUIScaleUtility
{
    #region Public Constructors

    static GUIScaleUtility()
    { }

    #endregion Public Constructors

    #region Public Properties

    /// <summary>
    /// Get the current scaling factor.
    /// </summary>
    public static Vector2 ScaleFactor
    {
        get { return scaleFactor; }
    }

    /// <summary>
    /// Get the inverse of the scaling factor.
    /// </summary>
    public static Vector2 InvScaleFactor
    {
        get { return invScaleFactor; }
    }

    /// <summary>
    /// Retrieve whether the screen has changed resolution.
    /// </summary>
    public static bool ScreenChanged
    {
        get { return screenChanged; }
    }

    #endregion Public Properties

    #region Public Fields

    public const float WIDTH = 1920f;
    public const float HEIGHT = 1080f;

    public const float INV_WIDTH = 1 / WIDTH;
    public const float INV_HEIGHT = 1 / HEIGHT;
    private const float inv_100 = 1 / 100f;

    #endregion Public Fields

    #region Private Fields

    /// <summary>
    /// True only for the Update call that detected a resolution change; lastWidth and lastHeight
    /// start at zero, so the first Update normally counts as a change.
    /// </summary>
    private static bool screenChanged = false;
    private static float lastWidth;

    private static float lastHeight;
    private static Vector2 scaleFactor;
    private static Vector2 invScaleFactor;
    private static Matrix4x4 scaleMatrix;

    #endregion Private Fields

    #region Public Methods

    /// <summary>
    /// Call this at the start of OnGUI.
    /// This implements automatic scaling for different resolutions.
    /// </summary>
    public static void Update()
    {
        if (lastWidth != Screen.width || lastHeight != Screen.height)
        {
            screenChanged = true;
            UpdateScaleFactor();
            UpdateGUIMatrix();

            lastWidth = Screen.width;
            lastHeight = Screen.height;
        }
        else
        {
            screenChanged = false;
        }

        // Assigned on every call, not only after a change, so GUI drawn after Update always uses
        // the current scale.
        GUI.matrix = scaleMatrix;
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Calculates the scaling factor based on the desired resolution.
    /// </summary>
    private static void UpdateScaleFactor()
    {
        // Example: a 1280×720 screen gives 0.667 on both axes and an inverse factor of 1.5.
        scaleFactor.x = Screen.width * INV_WIDTH;
        scaleFactor.y = Screen.height * INV_HEIGHT;
        invScaleFactor.x = 1f / scaleFactor.x;
        invScaleFactor.y = 1f / scaleFactor.y;
    }

    private static void UpdateGUIMatrix()
    {
        scaleMatrix = new Matrix4x4();
        Vector3 scale = new Vector3();
        scale.x = scaleFactor.x;
        scale.y = scaleFactor.y;
        scale.z = 1;
        // Only x and y are scaled; z stays 1, and no translation or rotation is applied.
        scaleMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
    }

    public static Vector2 GetVectorFromPercentage(Vector2 percentage)
    {
        return new Vector2(percentage.x * inv_100 * WIDTH, percentage.y * inv_100 * HEIGHT);
    }

    public static Rect GetRectFromPercentage(float leftPercentage, float topPercentage, Vector2 sizePercentage)
    {
        // Example: left 10, top 20 and size (50, 25) give the rect (192, 216, 960, 270) in virtual
        // pixels.
        return new Rect(leftPercentage * inv_100 * WIDTH, topPercentage * inv_100 * HEIGHT,
            sizePercentage.x * inv_100 * WIDTH, sizePercentage.y * inv_100 * HEIGHT);
    }

    public static Rect GetRectFromPercentage(float leftPercentage, float topPercentage, float widthPercentage, float heightPercentage)
    {
        return new Rect(leftPercentage * inv_100 * WIDTH, topPercentage * inv_100 * HEIGHT,
            widthPercentage * inv_100 * WIDTH, heightPercentage * inv_100 * HEIGHT);
    }

    public static Rect GetRectFromPercentage(Rect rectPercentage)
    {
        return GetRectFromPercentage(rectPercentage.xMin, rectPercentage.yMin, rectPercentage.width, rectPercentage.height);
    }

    public static Rect GetRectFromCenterPercentage(float centerXPercentage, float centerYPercentage, float widthPercentage, float heightPercentage)
    {
        // Shifts by half the size to reach the top-left corner: centre (50, 50) with size 20×10
        // becomes left 40, top 45, that is (768, 486, 384, 108).
        return GetRectFromPercentage(centerXPercentage - widthPercentage / 2,
                                     centerYPercentage - heightPercentage / 2,
                                     widthPercentage,
                                     heightPercentage);              
    }

    public static Rect GetRectFromCenterPercentage(Rect centerRectPercentage)
    {
        // The argument's xMin and yMin are read as the centre point, not as the corner.
        return GetRectFromCenterPercentage(centerRectPercentage.xMin, centerRectPercentage.yMin,
            centerRectPercentage.width, centerRectPercentage.height);
    }

    public static Vector2 GetMousePosition()
    {
        Vector2 mousePosition = Input.mousePosition;
        // Input.mousePosition has its origin at the bottom-left while GUI uses the top-left, so y
        // is flipped before dividing by the scale. On 1280×720, mouse (640, 180) maps to (960,
        // 810). Update must have run first so that scaleFactor is non-zero.
        return new Vector2(mousePosition.x / scaleFactor.x, (Screen.height - mousePosition.y) / scaleFactor.y);
    }

    public static Vector2 GetMousePercent()
    {
        Vector2 mousePosition = GetMousePosition();
        // Continuing the example, (960, 810) becomes (50, 75) percent.
        return new Vector2(mousePosition.x * 100 / WIDTH, mousePosition.y * 100 / HEIGHT);
    }

    #endregion Private Methods
}

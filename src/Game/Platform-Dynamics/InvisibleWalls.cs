/*
 * Places up to four invisible wall objects around this object's box at start, and previews them in
 * the editor as translucent yellow gizmos. Each enabled side copies the wall prefab's scale,
 * stretches it to the object's length along that side and multiplies its thickness by that side's
 * width factor. The wall named left sits on the +x side and right on -x; top is on +z and buttom
 * on -z. All walls are raised so they rest on the object's top face, and localScale is treated as
 * the object's size.
 */
using UnityEngine;

public class InvisibleWalls : Script
{
    public GameObject invisibleWall;

    public bool addLeft;
    public bool addRight;
    public bool addTop;
    public bool addButtom;
    public float leftWidth = 1;
    public float rightWidth = 1;
    public float topWidth = 1;
    public float buttomWidth = 1;

    private Vector3 leftPosition;
    private Vector3 rightPosition;
    private Vector3 topPosition;
    private Vector3 buttomPosition;

    private Vector3 leftScale;
    private Vector3 rightScale;
    private Vector3 topScale;
    private Vector3 buttomScale;

    /// <summary>
    /// Slots 0 to 3 hold the left, right, top and buttom walls; sides that are not added stay null.
    /// </summary>
    private GameObject[] walls = new GameObject[4];
    /// <summary>
    /// Once Start has run, the gizmos stop recomputing and show the positions that were used for
    /// spawning.
    /// </summary>
    private bool gameStarted;

    // Use this for initialization
    void Start()
    {
        gameStarted = true;
        InitiateWalls();

        if (addLeft)
        {
            walls[0] = (GameObject)Instantiate(invisibleWall, leftPosition, Quaternion.identity);
            walls[0].transform.localScale = leftScale;
        }
        if (addRight)
        {
            walls[1] = (GameObject)Instantiate(invisibleWall, rightPosition, Quaternion.identity);
            walls[1].transform.localScale = rightScale;
        }
        if (addTop)
        {
            walls[2] = (GameObject)Instantiate(invisibleWall, topPosition, Quaternion.identity);
            walls[2].transform.localScale = topScale;
        }
        if (addButtom)
        {
            walls[3] = (GameObject)Instantiate(invisibleWall, buttomPosition, Quaternion.identity);
            walls[3].transform.localScale = buttomScale;
        }

    }

    private void InitiateWalls()
    {
        // Left and right walls take the object's z extent as their length and scale their x by the
        // width; top and buttom take the x extent and scale their z.
        leftScale = invisibleWall.transform.localScale;
        leftScale.z = Transform.localScale.z;
        leftScale.x = leftScale.x * leftWidth;

        rightScale = invisibleWall.transform.localScale;
        rightScale.z = Transform.localScale.z;
        rightScale.x = rightScale.x * rightWidth;

        topScale = invisibleWall.transform.localScale;
        topScale.x = Transform.localScale.x;
        topScale.z = topScale.z * topWidth;

        buttomScale = invisibleWall.transform.localScale;
        buttomScale.x = Transform.localScale.x;
        buttomScale.z = buttomScale.z * buttomWidth;

        // Example: object at the origin with scale (10,1,6), prefab scale (1,2,1) and leftWidth 2
        // gives leftScale (2,2,6) and leftPosition (6,1.5,0), flush against the +x face with its
        // base at the top face.
        leftPosition = Transform.position +
              new Vector3(Transform.localScale.x / 2f + leftScale.x / 2f, Transform.localScale.y / 2f +
                                                                          invisibleWall.transform.localScale.y / 2f, 0);
        rightPosition = Transform.position +
                        new Vector3(-Transform.localScale.x / 2f - rightScale.x / 2f,
                            Transform.localScale.y / 2f + invisibleWall.transform.localScale.y / 2f, 0);
        topPosition = Transform.position +
                        new Vector3(0, Transform.localScale.y / 2f + invisibleWall.transform.localScale.y / 2f,
                            Transform.localScale.z / 2f + topScale.z / 2f);
        buttomPosition = Transform.position +
                        new Vector3(0, Transform.localScale.y / 2f + invisibleWall.transform.localScale.y / 2f,
                            -Transform.localScale.z / 2f - buttomScale.z / 2f);
    }

    void OnDrawGizmos()
    {
        if (!gameStarted)
        {
            InitiateWalls();
        }

        Color c = Color.yellow;
        c.a = .3f;
        Gizmos.color = c;
        if (addLeft)
        {
            Gizmos.DrawCube(leftPosition, leftScale);
        }
        if (addRight)
        {
            Gizmos.DrawCube(rightPosition, rightScale);
        }
        if (addTop)
        {
            Gizmos.DrawCube(topPosition, topScale);
        }
        if (addButtom)
        {
            Gizmos.DrawCube(buttomPosition, buttomScale);
        }
    }
}

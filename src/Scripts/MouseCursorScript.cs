/*
 * Replaces the system cursor with 3D icon objects placed where the mouse ray hits the masked
 * layers. A hand shows when PlayerInteraction has an object highlighted, a place marker shows when
 * it reports a valid drop spot, and otherwise a pointer aligned with the player shows. Each icon
 * is instantiated from its prefab on first use and later reused by toggling its renderer. Menu,
 * on-screen buttons and win each hold their own disable flag, and the icons are hidden when the
 * combined state turns from enabled to disabled.
 */
using System;
using UnityEngine;

public class MouseCursorScript : Script
{
    /// <summary>
    /// Separate flags mean one source clearing its flag cannot re-enable a cursor that another
    /// source still disables.
    /// </summary>
    private bool cursorDisabledByMenu = false;
    private bool cursorDisabledByOnScreenButtons = false;
    private bool cursorDisabledByWin = false;
    private GameObject player;
    private Ray mouseRay;
    public LayerMask mask;
    private Vector3 point;
    private Vector3 pointNormal;
    public UnityEngine.Object cursorPrefab, handPrefab, placePrefab, safePrefab;
    private GameObject cursor, hand, safe, place;
    private bool canPickObject, canPlaceObject, mouseInSafeZone;
    private PlayerInteraction playerInteraction;
    private PlayerRaycastMovement playerMovement;

    public bool CursorDisabledByWin
    {
        get
        {
            return cursorDisabledByWin;
        }
        set
        {
            // Assigning the current value returns early. Comparing the combined state before and
            // after the change hides the icons once, on the move to disabled. Clearing a flag
            // hides nothing, and Update redraws on the next frame.
            if (cursorDisabledByWin == value) return;
            bool wasEnabled = !cursorDisabledByMenu && !cursorDisabledByOnScreenButtons && !cursorDisabledByWin;
            cursorDisabledByWin = value;
            if (wasEnabled && (cursorDisabledByMenu || cursorDisabledByOnScreenButtons || cursorDisabledByWin))
            {
                HideAllIcons();
            }
        }
    }

    public bool CursorDisabledByMenu
    {
        get
        {
            return cursorDisabledByMenu;
        }
        set
        {
            if (cursorDisabledByMenu == value) return;
            bool wasEnabled = !cursorDisabledByMenu && !cursorDisabledByOnScreenButtons && !cursorDisabledByWin;
            cursorDisabledByMenu = value;
            if (wasEnabled && (cursorDisabledByMenu || cursorDisabledByOnScreenButtons || cursorDisabledByWin))
            {
                HideAllIcons();
            }
        }
    }

    public bool CursorDisabledByOnScreenButtons
    {
        get
        {
            return cursorDisabledByOnScreenButtons;
        }
        set
        {
            if (cursorDisabledByOnScreenButtons == value) return;
            bool wasEnabled = !cursorDisabledByMenu && !cursorDisabledByOnScreenButtons && !cursorDisabledByWin;
            cursorDisabledByOnScreenButtons = value;
            if (wasEnabled && (cursorDisabledByMenu || cursorDisabledByOnScreenButtons || cursorDisabledByWin))
            {
                HideAllIcons();
            }
        }
    }

    public bool CursorEnabled
    {
        get
        {
            return !cursorDisabledByMenu && !cursorDisabledByOnScreenButtons && !cursorDisabledByWin;
        }
    }

    private void Start()
    {
        player = GameObject.FindWithTag("Player");
        // The OS cursor stays hidden for the whole scene while the icon objects stand in for it.
        Screen.showCursor = false;

        playerInteraction = player.GetComponent<PlayerInteraction>();
        playerMovement = player.GetComponent<PlayerRaycastMovement>();
    }

    private void Update()
    {
        // While disabled nothing is drawn, so the icons keep the hidden state the flag setters
        // left.
        if (!CursorEnabled) return;
        DrawCursor();
    }

    private void DrawCursor()
    {
        mouseRay = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit mouseHit;
        // On a miss, point and pointNormal keep the last hit. Before any hit they are the zero
        // vector.
        if (Physics.Raycast(mouseRay, out mouseHit, Mathf.Infinity, mask))
        {
            point = mouseHit.point;
            pointNormal = mouseHit.normal;
        }

        // In the choice below, picking outranks placing, and the pointer is the fallback.
        canPickObject = (playerInteraction.objectHighlighted != null);
        canPlaceObject = playerInteraction.mousePlacedOK;
        mouseInSafeZone = playerMovement.MouseInMoveSafeZone();

        // Hiding everything first leaves only the icon chosen below visible this frame.
        HideAllIcons();
        if (canPickObject)
        {
            ShowHand();
        }
        else if (canPlaceObject)
        {
            ShowPlace();
        }
        else
        {
            ShowCursor();
        }
    }

    private void HideAllIcons()
    {
        // Unity's object-to-bool test lets this run before any icon has been created.
        if (cursor){
            cursor.renderer.enabled = false;
        }
        if (hand)
        {
            hand.renderer.enabled = false;
        }
        if (safe)
        {
            safe.renderer.enabled = false;
        }
        if (place)
        {
            place.renderer.enabled = false;
        }
    }

    private void ShowHand()
    {
        if (hand)
        {
            hand.renderer.enabled = true;
            hand.transform.position = point + (pointNormal * 0.1f);
            hand.transform.LookAt(Camera.mainCamera.transform.position);
        }
        else
        {
            // On first use the icon is spawned 0.5 units off the surface and turned toward the
            // camera. Later frames reuse it at 0.1 units off.
            hand = Instantiate(handPrefab, point + (pointNormal * 0.5f), Quaternion.Euler(player.transform.rotation.eulerAngles + new Vector3(0, 90, 0))) as GameObject;
            hand.transform.LookAt(Camera.mainCamera.transform.position);
        }
    }

    private void ShowCursor()
    {
        if (cursor)
        {
            cursor.renderer.enabled = true;
            // The pointer is lifted 0.1 along the surface normal and pulled 0.3 back along the
            // player's forward axis. It then takes the player's local rotation, which replaces the
            // up assignment, and is turned 90 degrees about its up axis and 90 about its right
            // axis.
            cursor.transform.position = point + (pointNormal * 0.1f) - (player.transform.forward*0.3f);
            cursor.transform.up = player.transform.up;
            cursor.transform.localRotation = player.transform.localRotation;
            cursor.transform.RotateAround(cursor.transform.position, cursor.transform.up, 90);
            cursor.transform.RotateAround(cursor.transform.position, cursor.transform.right, 90);
        }
        else
        {
            // The spawn branch applies the same offset and the same follow-up rotations, so the
            // first frame matches later ones.
            cursor = Instantiate(cursorPrefab, point + (pointNormal * 0.1f) - (player.transform.forward*0.3f), Quaternion.Euler(player.transform.rotation.eulerAngles + new Vector3(90, 90, 0))) as GameObject;
            cursor.transform.up = player.transform.up;
            cursor.transform.localRotation = player.transform.localRotation;
            cursor.transform.RotateAround(cursor.transform.position, cursor.transform.up, 90);
            cursor.transform.RotateAround(cursor.transform.position, cursor.transform.right, 90);
        }
    }

    private void ShowPlace()
    {
        if (place)
        {
            place.renderer.enabled = true;
            place.transform.position = point + (pointNormal * 0.1f);
            place.transform.LookAt(Camera.mainCamera.transform.position);
        }
        else
        {
            // The place marker follows the hand pattern: spawned 0.5 off the surface the first
            // time, then moved to 0.1 off and faced to the camera.
            place = Instantiate(placePrefab, point + (pointNormal * 0.5f), Quaternion.Euler(player.transform.rotation.eulerAngles + new Vector3(0, 90, 0))) as GameObject;
            place.transform.LookAt(Camera.mainCamera.transform.position);
        }
    }

    /// <summary>
    /// Safe-zone icon, shown with the same spawn-then-reuse pattern as the hand.
    /// </summary>
    private void ShowSafe()
    {
        if (safe)
        {
            safe.renderer.enabled = true;
            safe.transform.position = point + (pointNormal * 0.1f);
            safe.transform.LookAt(Camera.mainCamera.transform.position);
        }
        else
        {
            safe = Instantiate(safePrefab, point + (pointNormal * 0.5f), Quaternion.Euler(player.transform.rotation.eulerAngles + new Vector3(0, 90, 0))) as GameObject;
            safe.transform.LookAt(Camera.mainCamera.transform.position);
        }
    }
}

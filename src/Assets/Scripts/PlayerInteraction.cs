/*
 * Lets the player pick up a tagged object under the mouse within reach, carry it at a hand point,
 * preview a grid-snapped drop spot with a ghost, and set it down. Update reads the Interact button
 * and refreshes the highlight each frame, while FixedUpdate runs HandleState, which moves the
 * interacting state from PickingUp to PickedUp and, once a drop is accepted, through Dropping back
 * to Idle. While carrying, CalculatePosition must run before CheckForObstructions, because the
 * check reads the finalPosition and objectDiagonal it writes. objectInFront, finalPosition,
 * placeCheck and placementOK are shared by the pickup, preview and drop steps.
 */
using UnityEngine;

public class PlayerInteraction : Script {

    /// <summary>
    /// Awake inverts this mask into finalLayerMask, so layers listed here are skipped by every
    /// raycast that uses finalLayerMask.
    /// </summary>
    public LayerMask placementMask;
    public GameObject ghostPrefab;
    public bool showGrid;
    /// <summary>
    /// Index 0 is the ghost material when placement passes and index 1 when it fails, so at least
    /// two entries are needed.
    /// </summary>
    public Material[] materials;
    

    /// <summary>
    /// Where the player is put during Dropping; computed once on entering that state, then applied
    /// every fixed step by MovePlayerUp.
    /// </summary>
    private Vector3 dropFinalPosition;
    /// <summary>
    /// Degrees of spin left for the carried object; MoveObjectWithPlayer subtracts
    /// objectRotationSpeed per step, and PickUpObject sets it to 0, which makes that method reset
    /// the local rotation instead.
    /// </summary>
    private float amountRotated;

    private bool objectAlignmentPlayer;

    
    /// <summary>
    /// Unit xz vector of the held object's yaw snapped to 90 degrees; CalculateDimensions uses it
    /// to swap width and depth, and DropUntilPlaced uses it as the facing while lowering.
    /// </summary>
    private Vector3 snappedRotationVector;
    /// <summary>
    /// Half the footprint in cells on x and z after the rotation swap; a 1x4 scale gives (0.5, 0,
    /// 2) unrotated and (2, 0, 0.5) when turned 90 degrees.
    /// </summary>
    private Vector3 objectDiagonal;

    /// <summary>
    /// Layer saved at pickup and restored when the drop finishes.
    /// </summary>
    private int objectOriginalLayer;

    
    private int objectWidthCells;
    private int objectHeightCells;
    private float targetPositionX;
    private float targetPositionZ;
    /// <summary>
    /// CalculateSafetyDistance writes these int fields and CalculateHeight reads them;
    /// CalculatePositionSameSquare and CalculateTargetPosition declare same-named float locals, so
    /// they leave the fields alone.
    /// </summary>
    private int distOffsetX;
    private int distOffsetZ;
    private int finalLayerMask;
    /// <summary>
    /// Player facing snapped to 90 degrees; its component signs choose which way half-cell offsets
    /// go.
    /// </summary>
    private Vector3 playerSnappedVector;
    private Vector3 placementVector;



    private Vector3[] corners;
    /// <summary>
    /// Centre of the drop spot, recomputed on every PickedUp step; DropUntilPlaced moves the object
    /// toward it.
    /// </summary>
    private Vector3 finalPosition;
    private Vector3 targetPosition;
    private Vector3 targetRotaVec;
    private Vector3 screenPosition;
    private Vector3 castDirection;

    /// <summary>
    /// Compares current and previous interacting state in PlayerState; Dropping unparents and sets
    /// dropFinalPosition only while the two differ.
    /// </summary>
    public bool StateChanged
    {
        get { return PlayerState.CurrentInteractingState != PlayerState.PreviousInteractingState; }
    }



    /// <summary>
    /// The carried object; set by CheckForObjects, cleared when DropUntilPlaced finishes.
    /// </summary>
    internal GameObject objectInFront = null;
    /// <summary>
    /// Candidate for highlighting, set either from the mouse ray or by CheckObjectBelow.
    /// </summary>
    private GameObject objectTargeted = null;
    internal GameObject objectHighlighted = null;
    public float pickRange = 4.0f;

    public AudioClip fishSound;
    public AudioClip fruitSound;

    public AudioClip fishPlaceSound;
    public AudioClip fruitPlaceSound;


    /// <summary>
    /// Parallel arrays captured at highlight time so ResetPreviousHighlight can put each renderer's
    /// colour back.
    /// </summary>
    private Color[] originalColors;
    private Renderer[] renderers;

    public float lightStrength = 1f;

    private Camera mainCamera;

    /// <summary>
    /// Set by CheckForObstructions when a plank's middle cells have no ground beneath; each flag
    /// re-enables one pair of the plank's wall colliders on drop.
    /// </summary>
    private bool needsWalls1;
    private bool needsWalls2;


    private bool standingOnPlank;
    /// <summary>
    /// Set by the Portal trigger callbacks; a drop is refused while true.
    /// </summary>
    private bool inPortal;


    private GameObject ghost;
    /// <summary>
    /// Working flag for one placement evaluation: set true in CalculatePosition and cleared by any
    /// failing height or cell check.
    /// </summary>
    private bool placeCheck;
    /// <summary>
    /// Result of the last CheckForObstructions; a drop can start only when true.
    /// </summary>
    private bool placementOK;
    /// <summary>
    /// True while carrying if the mouse ray on layer 2 alone hits an object tagged Ghost.
    /// </summary>
    public bool mousePlacedOK;


    /// <summary>
    /// Filled from plank children 2 to 5 at pickup; entries 0-1 follow needsWalls1 and 2-3 follow
    /// needsWalls2.
    /// </summary>
    BoxCollider[] wallColliders = new BoxCollider[4];


    private PlayerGravityHandler playerGravity;
    private PlayerRaycastMovement playerMovement;
    private bool normalGravity = true;

    /// <summary>
    /// Hand point the carried object is pulled toward.
    /// </summary>
    private Transform appleDummy;

    private Vector3 objectRotationOffset = new Vector3(0f, 0f, 0f);
    private float objectRotationSpeed = 10f;

    /// <summary>
    /// Grid cell size in world units; positions are divided by it before rounding to a cell index.
    /// </summary>
    private float cellSpan = 1.0f;

    private float playerRadius = 0.5f;

    private void Awake()
    {
        // Collision between layers 11 and 19 starts on; the IgnoreWalls trigger callbacks turn it
        // off and on later.
        Physics.IgnoreLayerCollision(11, 19, false);

        mainCamera = Camera.mainCamera;
        finalLayerMask = ~placementMask;

        playerGravity = GetComponent<PlayerGravityHandler>();
        playerMovement = GetComponent<PlayerRaycastMovement>();

        // If this path is not in the scene, Find returns null and reading .transform throws here.
        appleDummy = GameObject.Find("/Player" +
            "/KatSubBobAnimation11" +
            "/Dummy002").transform;
    }


    private void Start () {

        finalPosition = new Vector3(0.0f, 0.0f, 0.0f);

        PlayerState.SetState(PlayerState.InteractingState.Idle);
    }
	
	/// <summary>
	/// Input and highlighting run per frame; the state machine runs per physics step in
	/// FixedUpdate.
	/// </summary>
	private void Update () {

        DrawDebug();
        GetActionInput();
        UpdateCastDirection();
        UpdateGravityFlag();
        HighlightObject();
    }

    void FixedUpdate() {

        HandleState();   
    }

    void UpdateCastDirection()
    {
        // Forward scaled by pickRange, minus up; with pickRange 4 that points 4 units ahead and 1
        // down.
        castDirection = Transform.forward * pickRange - Transform.up;
    }

    void UpdateGravityFlag()
    {
        Vector3 gravityDirection = playerGravity.gravityDirection;

        // Vector3.Equals compares components exactly, unlike Vector3 ==, so only a normalized
        // gravity of exactly (0, -1, 0) counts as normal.
        gravityDirection.Normalize();

        if (gravityDirection.Equals(Vector3.down))
        {
            normalGravity = true;
        }
        else
        {
            normalGravity = false;
        }
    }

    /// <summary>
    /// Returns the first hit with the tag in the array RaycastAll gives, which is not sorted by
    /// distance, or null when none match.
    /// </summary>
    GameObject CheckGameobjectUnderMouse(string ObjectTag)
    {
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);

        RaycastHit[] allHits;

        int groundLayer = 1 << 19;

        // Skips the layers in placementMask and layer 19 as well.
        int layerMask = finalLayerMask & (~groundLayer);


        allHits = Physics.RaycastAll(ray, Mathf.Infinity, layerMask);

        foreach (RaycastHit hit in allHits)
        {
            if (hit.transform.tag == ObjectTag)
            {
                return hit.transform.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// An object below the player that is also under the mouse wins; otherwise a tagged object
    /// under the mouse within pickRange. The old highlight is always cleared first, so
    /// HighlightCurrentTarget reads unbrightened colours and repeated frames do not compound.
    /// </summary>
    void HighlightObject()
    {
        if (!CheckObjectBelow())
        {
            GameObject gameObjectUI = CheckGameobjectUnderMouse("UsableObject");

            if (gameObjectUI != null)
            {
                // Distance is measured between pivots, not surfaces.
                if (Vector3.Distance(transform.position, gameObjectUI.transform.position) <= pickRange)
                {
                    objectTargeted = gameObjectUI;

                    ResetPreviousHighlight();
                    HighlightCurrentTarget();
                }
                else
                {
                    ResetPreviousHighlight();
                }
            }
            else
            {
                ResetPreviousHighlight();
            }
        }
        else
        {
            ResetPreviousHighlight();
            HighlightCurrentTarget();
        }
    }

    void HighlightCurrentTarget()
    {
        // During spawn, despawn, outro or win, nothing is lit and objectHighlighted stays null
        // after the reset.
        if(PlayerState.CurrentState != PlayerState.State.Spawning
            && PlayerState.CurrentState != PlayerState.State.Despawning
            && WorldState.CurrentState != WorldState.State.Outro
            && WorldState.CurrentState != WorldState.State.YouWin)
        {
            objectHighlighted = objectTargeted;

            // Reading renderer.material gives each renderer its own material instance, so only
            // this object's colours change.
            renderers = objectHighlighted.GetComponentsInChildren<Renderer>();

            originalColors = new Color[renderers.Length];

            for (int j = 0; j < originalColors.Length; j++)
            {
                originalColors[j] = renderers[j].material.color;
            }

            for (int i = 0; i < originalColors.Length; i++)
            {
                // The three-argument Color has alpha 1, so with lightStrength 1 a colour (0.2,
                // 0.3, 0.4, 1) becomes (1.2, 1.3, 1.4, 2).
                renderers[i].material.color = originalColors[i] + new Color(lightStrength, lightStrength, lightStrength);
            }
        }
        
    }

    void ResetPreviousHighlight()
    {
        // Unity's bool test is false for a destroyed object as well as null, so colours are
        // restored only on a live one.
        if (objectHighlighted)
        {
            for (int i = 0; i < originalColors.Length; i++)
            {
                renderers[i].material.color = originalColors[i];
            }
        }

        originalColors = null;
        renderers = null;
        objectHighlighted = null;
    }

    void HandleState()
    {
        switch (PlayerState.CurrentInteractingState)
        {
            case PlayerState.InteractingState.Idle:

                mousePlacedOK = false;

                break;

            // PickingUp lasts a single fixed step before becoming PickedUp.
            case PlayerState.InteractingState.PickingUp:

                PlayerState.SetState(PlayerState.InteractingState.PickedUp);

                break;

            case PlayerState.InteractingState.PickedUp:

                MoveObjectWithPlayer();

                CalculatePositionAndDrawPreview();

                // Layer 2 only, mask 1 << 2 = 4, so other layers cannot block the Ghost hit.
                mousePlacedOK = CheckMousePlacement("Ghost", 2);

                break;


            case PlayerState.InteractingState.Dropping:

                mousePlacedOK = false;

                if (StateChanged)
                {
                    // Unparenting stops MoveObjectWithPlayer, which only acts on a parented
                    // object.
                    objectInFront.transform.parent = null;

                    if (ghost)
                    {
                        Destroy(ghost);
                    }

                    // Player keeps its x and z and is raised from the ground under it: with ground
                    // at y 0 and cellSpan 1 the height is 0.5, plus 0.2 for Plank or Glove and 1
                    // for anything else.
                    if (objectInFront.name == "Plank" || objectInFront.name == "Glove")
                    {
                        dropFinalPosition = new Vector3(
                        Transform.position.x,
                        CalculateHeightSameSquare(),
                        Transform.position.z) + Transform.up * 0.2f;
                    }
                    else
                    {
                        dropFinalPosition = new Vector3(
                        Transform.position.x,
                        CalculateHeightSameSquare(),
                        Transform.position.z) + Transform.up * 1f;
                    }
                }

                // Both run on every Dropping step until DropUntilPlaced returns the state to Idle.
                DropUntilPlaced();
                MovePlayerUp();

                break;
        }

        // Writes the current state back through SetState at the end of each step.
        PlayerState.SetState(PlayerState.CurrentInteractingState);
    }

    void MovePlayerUp()
    {
        Transform.position = dropFinalPosition;
    }

    void DropUntilPlaced()
    {
        if (objectInFront != null && placementOK)
        {
            // Vector3.Slerp treats the two positions as vectors from the origin, so the path
            // curves; with t 0.2 each step, a gap of 1 falls below 0.01 after roughly twenty
            // steps.
            objectInFront.transform.position = Vector3.Slerp(objectInFront.transform.position, finalPosition, 0.2f);

            objectInFront.transform.LookAt(objectInFront.transform.position + snappedRotationVector);

            if ((objectInFront.transform.position - finalPosition).magnitude < 0.01f)
            {
                // Planks get their child 0 and 1 colliders back plus only the wall pairs whose
                // flags were set during the last preview.
                if (objectInFront.name == "Plank")
                {
                    if (needsWalls1)
                    {
                        wallColliders[0].enabled = true;
                        wallColliders[1].enabled = true;
                    }

                    if (needsWalls2)
                    {
                        wallColliders[2].enabled = true;
                        wallColliders[3].enabled = true;
                    }

                    objectInFront.transform.GetChild(0).gameObject.collider.enabled = true;
                    objectInFront.transform.GetChild(1).gameObject.collider.enabled = true;
                }
                else if (objectInFront.name == "Glove")
                {
                    EnableGloveCollider();
                }
                objectInFront.GetComponent<BoxCollider>().enabled = true;

                objectInFront.layer = objectOriginalLayer;
                
                objectInFront.transform.Snap();

                // Clearing placementOK here means the next carry must pass CheckForObstructions
                // again before dropping.
                objectInFront = null;
                placementOK = false;

                PlayerState.SetState(PlayerState.InteractingState.Idle);
            }
        }
    }

    void MoveObjectWithPlayer()
    {
        // Only while parented to the player; Dropping unparents, which ends this pull.
        if (objectInFront != null && objectInFront.transform.parent != null)
        {
            // Target is 0.45 units in front of the hand dummy, closing 20% of the gap per step in
            // Slerp terms.
            objectInFront.transform.position = Vector3.Slerp(
                objectInFront.transform.position, appleDummy.position + appleDummy.forward * 0.45f, 0.2f);

            if (amountRotated > 0)
            {
                objectInFront.transform.Rotate(new Vector3(0f, 
                    objectRotationSpeed, 0f));

                amountRotated -= objectRotationSpeed;
            }
            else
            {
                // Identity local rotation makes the parented object face the same way as the
                // player.
                objectInFront.transform.localRotation = Quaternion.identity;
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(targetPosition, 0.2f);
        Gizmos.DrawSphere(finalPosition, 0.2f);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "IgnoreWalls")
        {
            Physics.IgnoreLayerCollision(11, 19, true);

            standingOnPlank = true;
        }
        else if (other.tag == "Portal")
        {
            inPortal = true;
        }
    }

    /// <summary>
    /// Repeats the Enter work each physics step while overlapping.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.tag == "IgnoreWalls")
        {
            Physics.IgnoreLayerCollision(11, 19, true);

            standingOnPlank = true;
        }
        else if (other.tag == "Portal")
        {
            inPortal = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "IgnoreWalls")
        {
            Physics.IgnoreLayerCollision(11, 19, false);

            standingOnPlank = false;
        }
        else if (other.tag == "Portal")
        {
            inPortal = false;
        }
    }

    void CalculatePositionAndDrawPreview()
    {
        if (objectInFront != null)
        {
            // Order matters: CheckForObstructions reads finalPosition and objectDiagonal set by
            // CalculatePosition.
            CalculatePosition();

            CheckForObstructions();

            // The ghost shows only under normal gravity and outside the win state; otherwise any
            // existing ghost is destroyed.
            if (normalGravity && WorldState.CurrentState != WorldState.State.YouWin)
            {
                DrawGhost();
            }
            else if (ghost)
            {
                Destroy(ghost);
            }
        }
    }

    void DrawDebug()
    {
    }

    /// <summary>
    /// Sets objectInFront to the tagged object under the mouse within pickRange, or null.
    /// </summary>
    void CheckForObjects()
    {
        GameObject gameObjectUI = CheckGameobjectUnderMouse("UsableObject");

        if (gameObjectUI != null)
        {
            if (Vector3.Distance(transform.position, gameObjectUI.transform.position) <= pickRange)
            {
                objectInFront = gameObjectUI;
            }
            else
            {
                objectInFront = null;
            }
        }
        else
        {
            objectInFront = null;
        }
    }

    /// <summary>
    /// The ray starts 2 units above the player along its up axis; the first hit must be tagged
    /// UsableObject and also be the first thing under the mouse.
    /// </summary>
    bool CheckObjectBelow()
    {
        bool hit = false;
        RaycastHit objBelow;
        Vector3 down = -Transform.up;


        if (Physics.Raycast(Transform.position + Transform.up * 2, down, out objBelow, Mathf.Infinity, finalLayerMask))
        {
            if (objBelow.collider.tag == "UsableObject")
            {
                if (CheckMousePlacement(objBelow.collider))
                {
                    objectTargeted = objBelow.collider.gameObject;
                    hit = true;
                }
            }
        }

        return hit;
    }

    /// <summary>
    /// A hit on an untagged collider returns false and leaves objectInFront unchanged; only a
    /// complete miss clears it.
    /// </summary>
    bool GetObjectBelow()
    {
        bool hit = false;
        RaycastHit objBelow;
        Vector3 down = -Transform.up;


        if (Physics.Raycast(Transform.position + Transform.up * 2, down, out objBelow, Mathf.Infinity, finalLayerMask))
        {
            if (objBelow.collider.tag == "UsableObject")
            {
                objectInFront = objBelow.collider.gameObject;
                hit = true;
            }
        }
        else
        {
            objectInFront = null;
        }

        return hit;
    }

    void GetActionInput()
    {
        if (Input.GetButtonDown("Interact"))
        {
            switch (PlayerState.CurrentInteractingState)
            {
                case PlayerState.InteractingState.Idle:

                    // PickUpObject falls back to Idle when nothing was found, so PickingUp is
                    // entered only with an object in hand.
                    CheckForObjects();

                    PickUpObject();

                    if(objectInFront)
                    PlayerState.SetState(PlayerState.InteractingState.PickingUp);

                    break;

                case PlayerState.InteractingState.PickingUp:



                    break;

                case PlayerState.InteractingState.PickedUp:

                    // A drop needs the last placement check to pass, normal gravity and the player
                    // outside any portal.
                    if (placementOK && normalGravity && !inPortal)
                    {
                        PlayerState.SetState(PlayerState.InteractingState.Dropping);

                        if(objectInFront.name == "Plank"){
                            Audio.clip = fishPlaceSound;
                            Audio.Play();
                        }
                        else{
                            Audio.clip = fruitPlaceSound;
                            Audio.Play();
                        }
                    }

                    break;

                case PlayerState.InteractingState.Dropping:

                    break;
            }
        }
    }

    /// <summary>
    /// The nearest hit, ignoring placementMask layers and layer 19, must be this collider itself.
    /// </summary>
    bool CheckMousePlacement(Collider collider)
    {
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, finalLayerMask & (~(1 << 19)))
            && hit.transform == collider.transform)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same ray and mask as the collider overload, but matches on the nearest hit's tag.
    /// </summary>
    bool CheckMousePlacement(string tag)
    {
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, finalLayerMask & (~(1 << 19)))
            && hit.transform.tag == tag)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Casts against the single given layer only.
    /// </summary>
    bool CheckMousePlacement(string tag, int layer)
    {
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        LayerMask layerMask = 1 << layer;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)
            && hit.transform.tag == tag)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// For a plank, its wall, child 0 and model colliders go off; a glove loses its child 1
    /// collider; every object then loses its root BoxCollider, moves to layer 11 and becomes a
    /// child of the player.
    /// </summary>
    void PickUpObject()
    {
        if (objectInFront != null)
        {
            if (objectInFront.name == "Plank")
            {
                DisablePlankWalls();

                DisableWallIgnorer();

                DisablePlankModelCollider();

                Audio.clip = fishSound;
                Audio.Play();
            }
            else
            {
                Audio.clip = fruitSound;
                Audio.Play();
            }

            if(objectInFront.name == "Glove")
            {
                DisableGloveCollider();
            }

            objectInFront.GetComponent<BoxCollider>().enabled = false;

            objectOriginalLayer = objectInFront.layer;
            // The layer is saved before overwriting so DropUntilPlaced can restore it.
            objectInFront.layer = 11;
            
            objectInFront.transform.parent = Transform;
            amountRotated = 0;

            // Faces the object along the player's forward; MoveObjectWithPlayer replaces this with
            // identity local rotation on the next carry step.
            objectInFront.transform.LookAt(objectInFront.transform.position + transform.forward);
        }
        else
        {
            PlayerState.SetState(PlayerState.InteractingState.Idle);
        }
    }

    void DisableGloveCollider()
    {
        objectInFront.transform.GetChild(1).GetComponent<BoxCollider>().enabled = false;
    }

    void EnableGloveCollider()
    {
        objectInFront.transform.GetChild(1).GetComponent<BoxCollider>().enabled = true;
    }

    void DisableWallIgnorer()
    {
        // Turns layer 11-19 collision back on and switches off the plank's child 0 collider.
        Physics.IgnoreLayerCollision(11, 19, false);

        objectInFront.transform.GetChild(0).gameObject.collider.enabled = false;
    }

    void DisablePlankWalls()
    {
        for (int i = 0; i < 4; i++)
        {
            // Children 2 to 5 are taken as walls, so the plank needs at least six children or
            // GetChild throws.
            wallColliders[i] = objectInFront.transform.GetChild(i + 2).gameObject.GetComponent<BoxCollider>();

            wallColliders[i].enabled = false;
        }
    }

    void DisablePlankModelCollider()
    {
        objectInFront.transform.GetChild(1).gameObject.collider.enabled = false;
    }

    void CalculatePosition()
    {
        float rotationAngle = objectInFront.transform.rotation.eulerAngles.y;
        
        snappedRotationVector = GetSnappedVector(rotationAngle, 90);

        CalculateDimensions();

        // Reset before CalculatePositionSameSquare, whose height check may already clear it.
        placeCheck = true;

        CalculatePositionSameSquare();
    }

    void CalculatePositionSameSquare()
    {
        float distOffsetX;
        float distOffsetZ;

        // A half-cell remainder means an odd cell count, centred on a cell: width 3 gives 1.5,
        // offset 0; width 4 gives 2, offset 0.5, centred on a cell edge.
        if (objectDiagonal.x % 1f == 0.5f)
        {
            distOffsetX = 0f;
        }
        else
        {
            distOffsetX = 0.5f;
        }

        if (objectDiagonal.z % 1f == 0.5f)
        {
            distOffsetZ = 0f;
        }
        else
        {
            distOffsetZ = 0.5f;
        }

        playerSnappedVector = GetSnappedVector(Transform.rotation.eulerAngles.y, 90);

        // Mathf.Sign returns 1 for 0, so a zero facing component still gives a positive offset.
        distOffsetX *= Mathf.Sign(playerSnappedVector.x);
        distOffsetZ *= Mathf.Sign(playerSnappedVector.z);

        // Example: player at (2.3, y, 5.6) facing +z with an unrotated 1x4 plank gives offsets (0,
        // 0.5) and finalPosition (2, h, 6.5) + (0, 0, 1) = (2, h, 7.5). Other objects go on the
        // player's own cell.
        if(objectInFront.name == "Plank")
        {

            finalPosition = new Vector3(
            Mathf.RoundToInt(Transform.position.x / cellSpan) + distOffsetX,
            CalculateHeightSameSquare(),
            Mathf.RoundToInt(Transform.position.z / cellSpan) + distOffsetZ) + (playerSnappedVector);
        }
        else
        {

            finalPosition = new Vector3(
            Mathf.RoundToInt(Transform.position.x / cellSpan),
            CalculateHeightSameSquare(),
            Mathf.RoundToInt(Transform.position.z / cellSpan));
        }
    }

    /// <summary>
    /// Casts down onto each footprint cell. For a plank, the middle cells (index 1 or 2) must hit
    /// nothing in the blocking tag list, while end cells must hit Floor within 0.5 of the player's
    /// height. A missing end cell fails; a missing middle cell sets a wall flag instead.
    /// </summary>
    void CheckForObstructions()
    {
        bool plank = objectInFront.name == "Plank";

        needsWalls1 = false;
        needsWalls2 = false;


        if (placeCheck)
        {
            // Loop counts are the footprint in cells: diagonal (0.5, 0, 2) gives 1 by 4.
            for (int _i = 0; _i < Mathf.RoundToInt(objectDiagonal.x * 2); _i++)
            {
                for (int _j = 0; _j < Mathf.RoundToInt(objectDiagonal.z * 2); _j++)
                {
                    // Cell centre, lifted a cell: for finalPosition z 7.5 and diagonal z 2 the z
                    // centres are 6, 7, 8 and 9.
                    Vector3 offsetWidth = finalPosition - objectDiagonal * cellSpan + new Vector3(
                    ((_i + 0.5f) * cellSpan),
                    cellSpan,
                    ((_j + 0.5f) * cellSpan));

                    RaycastHit hit;

                    if (Physics.Raycast(offsetWidth + Vector3.up * 3, Vector3.down, out hit, Mathf.Infinity, finalLayerMask))
                    {
                        if (plank)
                        {
                            if (_i == 1 || _j == 1 || _i == 2 || _j == 2)
                            {
                                if (hit.collider.tag == "UsableObject" ||
                                    hit.collider.tag == "SolidObject" ||
                                    hit.collider.tag == "Sleepwalker" ||
                                    hit.collider.tag == "Dog" ||
                                    hit.collider.tag == "Slope" ||
                                    hit.collider.tag == "Stairs" ||
                                    hit.collider.tag == "ManHole" ||
                                    hit.collider.tag == "Rails" ||
                                    hit.collider.tag == "Whale")
                                {
                                    placeCheck = false;
                                }
                            }
                            else
                            {
                                if (hit.collider.tag != "Floor")
                                {
                                    placeCheck = false;
                                }

                                if (Mathf.Abs(Transform.position.y - hit.point.y) > 0.5f)
                                {
                                    placeCheck = false;
                                }
                            }
                        }
                        else
                        {
                            if (hit.collider.tag == "UsableObject" ||
                                hit.collider.tag == "SolidObject" ||
                                hit.collider.tag == "Sleepwalker" ||
                                hit.collider.tag == "Dog" ||
                                hit.collider.tag == "Slope" ||
                                hit.collider.tag == "Stairs" ||
                                hit.collider.tag == "ManHole" ||
                                hit.collider.tag == "Rails" ||
                                hit.collider.tag == "Whale")
                            {
                                placeCheck = false;
                            }
                        }

                    }
                    else
                    {
                        if (plank)
                        {
                            // For a 1x4 plank the ends are (0,0) and (0,3), or (0,0) and (3,0)
                            // when rotated; middle j or i of 1 sets needsWalls1, 2 sets
                            // needsWalls2.
                            if ((_i == 0 && _j == 3) || (_j == 0 && _i == 3) || (_j == 0 && _i == 0))
                            {
                                placeCheck = false;
                            }
                            else
                            {
                                if (_i == 1 || _j == 1)
                                {
                                    needsWalls1 = true;
                                }
                                else
                                {
                                    needsWalls2 = true;
                                }
                            }


                        }
                    }
                }
            }
        }

        // Copies the verdict so a drop reads the result of the last full check.
        if (placeCheck)
        {
            placementOK = true;
        }
        else
        {
            placementOK = false;
        }
    }

    /// <summary>
    /// Casts from 2 units above the player along its up axis, straight down in world space; returns
    /// hit height plus half a cell. A blocking tag or a miss clears placeCheck, and a miss returns
    /// 0.
    /// </summary>
    float CalculateHeightSameSquare()
    {
        RaycastHit hit;
        float placementHeight = 0f;

        if (Physics.Raycast(Transform.position + Transform.up * 2f, Vector3.down, out hit, Mathf.Infinity, finalLayerMask))
        {
            placementHeight = hit.point.y + cellSpan / 2;

            if (hit.collider.tag == "UsableObject" ||
                hit.collider.tag == "SolidObject" ||
                hit.collider.tag == "Sleepwalker" ||
                hit.collider.tag == "Dog" ||
                hit.collider.tag == "Slope" ||
                hit.collider.tag == "Stairs" ||
                hit.collider.tag == "ManHole" ||
                hit.collider.tag == "Rails" ||
                hit.collider.tag == "Whale")
            {
                placeCheck = false;
            }
        }
        else
        {
            placeCheck = false;
        }

        return placementHeight;
    }

    /// <summary>
    /// Same rule, but cast from 3 units above the player's height at the target cell moved by the
    /// integer offset fields.
    /// </summary>
    float CalculateHeight()
    {
        RaycastHit hit;
        float placementHeight = 0f;

        if (Physics.Raycast(new Vector3(
            (targetPositionX + distOffsetX) * cellSpan,
            (Transform.position.y + 3),
            (targetPositionZ + distOffsetZ) * cellSpan),
            Vector3.down, out hit, Mathf.Infinity, finalLayerMask))
        {
            placementHeight = hit.point.y + cellSpan / 2;

            if (hit.collider.tag == "UsableObject" ||
                hit.collider.tag == "SolidObject" ||
                hit.collider.tag == "Sleepwalker" ||
                hit.collider.tag == "Dog" ||
                hit.collider.tag == "Slope" ||
                hit.collider.tag == "Stairs" ||
                hit.collider.tag == "ManHole" ||
                hit.collider.tag == "Rails" ||
                hit.collider.tag == "Whale")
            {
                placeCheck = false;
            }
        }
        else
        {
            placeCheck = false;
        }

        return placementHeight;
    }

    /// <summary>
    /// Measures how far the player's radius overlaps the target's extent on each axis and rounds
    /// that up to whole cells, pushing away from the player. Example: target z 6, player z 5.2,
    /// diagonal z 1, radius 0.5 gives 1 - (0.8 - 0.5) = 0.7, so distOffsetZ is 1. The offset on the
    /// axis the player is not facing is zeroed.
    /// </summary>
    void CalculateSafetyDistance()
    {
        Vector3 distanceToPlayer = new Vector3(targetPositionX * cellSpan, cellSpan, targetPositionZ * cellSpan) - Transform.position;
        if (Transform.position.z + playerRadius >= targetPositionZ * cellSpan - objectDiagonal.z
            || Transform.position.z - playerRadius <= targetPositionZ * cellSpan + objectDiagonal.z)
        {
            if (Transform.position.x + playerRadius >= targetPositionX * cellSpan - objectDiagonal.x
                || Transform.position.x - playerRadius <= targetPositionX * cellSpan + objectDiagonal.x)
            {

                float yCatetus = objectDiagonal.z - (Mathf.Abs(distanceToPlayer.z) - playerRadius);
                float xCatetus = objectDiagonal.x - (Mathf.Abs(distanceToPlayer.x) - playerRadius);

                distOffsetZ = Mathf.RoundToInt(Mathf.CeilToInt(yCatetus) * Mathf.Sign(distanceToPlayer.z));
                distOffsetX = Mathf.RoundToInt(Mathf.CeilToInt(xCatetus) * Mathf.Sign(distanceToPlayer.x));

                if (Mathf.Abs(playerSnappedVector.x) < 0.01)
                {
                    distOffsetX = 0;
                }
                else
                {
                    distOffsetZ = 0;
                }
            }
        }
    }

    /// <summary>
    /// Takes the cell one unit ahead of the player and adds half a cell on any axis with an even
    /// cell count, swapped for rotation: width 2, depth 1, unrotated, gives offsets (0.5, 0).
    /// </summary>
    void CalculateTargetPosition()
    {

        playerSnappedVector = GetSnappedVector(Transform.rotation.eulerAngles.y, 90);

        placementVector = Transform.forward * 1f;

        float distOffsetX = 0.0f;
        float distOffsetZ = 0.0f;

        if (Mathf.Abs(snappedRotationVector.x) < 0.01)
        {
            distOffsetX = objectWidthCells % 2 == 0 ? cellSpan / 2 : 0;
            distOffsetZ = objectHeightCells % 2 == 0 ? cellSpan / 2 : 0;
        }
        else
        {
            distOffsetX = objectHeightCells % 2 == 0 ? cellSpan / 2 : 0;
            distOffsetZ = objectWidthCells % 2 == 0 ? cellSpan / 2 : 0;
        }

        distOffsetX *= Mathf.Sign(playerSnappedVector.x);
        distOffsetZ *= Mathf.Sign(playerSnappedVector.z);

        targetPositionX = Mathf.RoundToInt(Transform.position.x + placementVector.x) + distOffsetX;
        targetPositionZ = Mathf.RoundToInt(Transform.position.z + placementVector.z) + distOffsetZ;

        targetPosition = new Vector3(targetPositionX * cellSpan, cellSpan, targetPositionZ * cellSpan);

    }

    /// <summary>
    /// Cell counts come from localScale rounded by cellSpan, so a scale of (1, 1, 4) is 1 wide and
    /// 4 deep.
    /// </summary>
    void CalculateDimensions()
    {
        Vector3 objectSize = objectInFront.transform.localScale;

        objectWidthCells = Mathf.RoundToInt(objectSize.x / cellSpan);
        objectHeightCells = Mathf.RoundToInt(objectSize.z / cellSpan);

        if (Mathf.Abs(snappedRotationVector.x) < 0.01)
        {
            objectDiagonal = new Vector3(objectWidthCells / 2f, 0f, objectHeightCells / 2f);
        }
        else
        {
            objectDiagonal = new Vector3(objectHeightCells / 2f, 0f, objectWidthCells / 2f);
        }
    }

    /// <summary>
    /// The ghost is created once and then moved each step; its scale is the footprint plus one cell
    /// of height, divided by 10, so diagonal (0.5, 0, 2) gives (0.1, 0.1, 0.4).
    /// </summary>
    void DrawGhost()
    {
        if (!ghost)
        {
            ghost =
                (GameObject)Instantiate(ghostPrefab,
                finalPosition - new Vector3(0, cellSpan / 2.3f, 0),
                Quaternion.Euler(new Vector3(0f, objectInFront.transform.rotation.y, 0f)));

            ghost.transform.localScale = (objectDiagonal * 2 + new Vector3(0f, cellSpan, 0f)) * 1f / 10f;
        }
        else
        {
            // Updates sit 0.05 lower than the spawn position.
            ghost.transform.position = finalPosition - new Vector3(0, cellSpan / 2.3f + 0.05f, 0);
            ghost.transform.rotation = Quaternion.Euler(new Vector3(0f, objectInFront.transform.rotation.y, 0f));

            ghost.transform.localScale = (objectDiagonal * 2 + new Vector3(0f, cellSpan, 0f)) * 1f / 10f;
        }

        if(objectInFront.name == "Glove")
        {
            BoxCollider ghostCollider = ghost.GetComponent<BoxCollider>();

            ghostCollider.size = new Vector3(20f, 18f, 20f);
        }

        if (placeCheck)
        {
            ghost.renderer.material = materials[0];
        }
        else
        {
            ghost.renderer.material = materials[1];
            // A failing ghost is pinned to world height 0.53 whatever finalPosition is.
            ghost.transform.position = new Vector3(ghost.transform.position.x, 0.53f, ghost.transform.position.z);
        }
    }

    /// <summary>
    /// Rounds the angle to the nearest multiple and returns its sine and cosine as an xz unit
    /// vector: 100 degrees becomes 90 and gives about (1, 0, 0). RoundToInt rounds halves to even,
    /// so 225 becomes 180, not 270.
    /// </summary>
    Vector3 GetSnappedVector(float angle, int degreeSnap)
    {
        Vector3 snappedVector = new Vector3();

        angle = Mathf.RoundToInt(angle / degreeSnap) * degreeSnap;

        snappedVector.x = Mathf.Sin(angle * Mathf.Deg2Rad);
        snappedVector.y = 0;
        snappedVector.z = Mathf.Cos(angle * Mathf.Deg2Rad);

        return snappedVector;
    }

    /// <summary>
    /// Rounds x and z to cell indices and keeps y: (2.6, 1, -0.4) with cellSpan 1 gives (3, 1, 0).
    /// </summary>
    Vector3 GetCell(Vector3 pos)
    {
        return new Vector3(
            Mathf.RoundToInt(pos.x / cellSpan),
            pos.y,
            Mathf.RoundToInt(pos.z / cellSpan));
    }
}

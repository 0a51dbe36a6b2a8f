/*
 * Runs a dungeon camera that orbits a movable target point. Each LateUpdate reads touch, mouse,
 * gesture or controller input, moves the target across the 10-unit dungeon grid, orbits the camera
 * around it at a clamped pitch and distance, and draws health bars. Awake must run before Start,
 * because Start uses the target and the DungeonMaster found there. Yaw and pitch are kept in x and
 * y and written to the transform by HandleCameraRotation, so ResetCamera and RotateObject mostly
 * change those fields and let the next frame apply them. When transparency is on, a camera move
 * raycasts to fill the DungeonMaster's wall and door lists and to flag static objects that hide
 * entities. Tutorial events can restrict the direction of zoom and rotation, and are notified once
 * the required amount is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class DungeonCamera : MonoBehaviour
{
    /// <summary>
    /// While true, HandleCameraMovement skips its input-blocking checks and recenters the target
    /// once even with zero input. That pass sets it back to false.
    /// </summary>
    private bool firstPass = true;
    public Transform target = null;
    /// <summary>
    /// Orbit radius from the target. ZoomCamera, GetCameraPos and HandleCameraRotation keep it
    /// within distanceMin..distanceMax (20..80).
    /// </summary>
    private float distance = 50.0f;
    /// <summary>
    /// Set through ToggleTargeting. When true, LateUpdate skips cursor movement, target movement
    /// and rotation, but still draws health bars.
    /// </summary>
    private bool bDontTarget = false;
    //android rotation vars
    private Vector2 touchInitPos1 = Vector2.zero;
    private Vector2 touchInitPos2 = Vector2.zero;
    /// <summary>
    /// Position of the secondary touch when the last zoom step was applied. LateUpdate moves it
    /// only when a step fires, so small drags add up across frames until they pass the 6-pixel
    /// step.
    /// </summary>
    private Vector2 touchLastPos = Vector2.zero;
    private float touchInitDistance = 0;
    private float touchLastDistance = 0;
    private float touchInitAngle = 0;
    private Vector2 touchInitVector = Vector2.zero;
    /// <summary>
    /// Pending yaw input stored by SetRotationX. The iOS camera-style-1 branch of
    /// HandleCameraRotation multiplies it by 5 and then resets it to 0.
    /// </summary>
    private float rotationX = 0;
    /// <summary>
    /// Rotation drag for Android and BlackBerry, stored by SetAndroidDrag and read on every frame
    /// that rotates. This class does not reset it after use.
    /// </summary>
    private Vector2 androidDragDelta = Vector2.zero;
    
    /// <summary>
    /// Reset to 75 at the start of each HandleCameraMovement call, so this initial value only lasts
    /// until the first movement pass.
    /// </summary>
    private float moveSpeed = 100.0f;
    private float xSpeed = 100.0f;
    /// <summary>
    /// Scales vertical mouse motion into pitch degrees on desktop devices. xSpeed does the same for
    /// yaw.
    /// </summary>
    private float ySpeed = 1000.0f;
    
    // rotation limiting vars
    private int yMinLimit = 25;
    /// <summary>
    /// Pitch range in degrees that ClampAngle applies to y every rotation pass. 90 means looking
    /// straight down at the target.
    /// </summary>
    private int yMaxLimit = 90;
    
    //zoom limiting vars
    private int distanceMin = 20;
    /// <summary>
    /// Upper zoom bound in world units. distanceMin is the lower bound.
    /// </summary>
    private int distanceMax = 80;
    //zoom vars
    private BoxCollider boxCollider = null;
    // variables for input
    private float x = 0.0f;
    
    /// <summary>
    /// Yaw (x) and pitch (y) in degrees, combined by Quaternion.Euler(y, x, 0). Start seeds them
    /// from the transform's current Euler angles.
    /// </summary>
    private float y = 0.0f;
    //FOR PC controls only
    private float gCursorRate = 0.2f;
    /// <summary>
    /// Set to Time.time plus gCursorRate each time HandleCursorMovement moves the cursor.
    /// </summary>
    private float gCursorTime = 0.0f;
    //The current x,y on the dungeons grid that the camera is currently over( So monsters can be shown.
    private int gridPosX;
    
    /// <summary>
    /// A grid cell is a world coordinate divided by 10 and rounded: gridPosX from -z, gridPosY from
    /// x. For example, a target at x=34, z=-57 gives gridPosX = round(5.7) = 6 and gridPosY =
    /// round(3.4) = 3.
    /// </summary>
    private int gridPosY;
    //List of objects that need to be turned transparent when the camera is rotated - hold local changes until all calculatiosn are done.
    private GameObject dynamicLayer = null;
    /// <summary>
    /// Transforms that setObjectTransparency flagged as blocking the view. They are unflagged at
    /// the start of the next call before the list is rebuilt.
    /// </summary>
    private Array gBlockingList = new Array();
    private Dungeon gDungeon;
    private DungeonGUI gGUI;
    //To prevent the player from freaking out, they have to move the
    //camera a certain amount in the direction they are
    //told to before the event goes off.
    private bool bWaitForThreshhold = false;
    /// <summary>
    /// Rotation in the allowed direction, accumulated during a rotate-tutorial step. It is
    /// restarted when bWaitForThreshhold is false, and the step completes at 90.
    /// </summary>
    private float gAmtToThreshhold = 0.0f;
    //Need this for when the player zooms so we don't check to see if rotation
    //is being done.
    private bool bZooming = false;
    //Determines if the walls that are in the way should become transparent or not.
    public bool enableTransparency = false;
    //The various rotation points for the camera
    public Vector3[] rotatePositions;

    /// <summary>
    /// Most recent drag from OnDrag. HandleCameraMovement consumes it once and then sets it to
    /// null.
    /// </summary>
    private DragGesture dragGesture = null;
    private TwistGesture twistGesture = null;
    /// <summary>
    /// Value of TotalRotation at the last quarter-turn snap. Each further 30 degrees of twist past
    /// it triggers another snap.
    /// </summary>
    private float twistDegreesTracker = 0;


    /// <summary>
    /// HealthBarScript instances filled by AddHealthBar. Player bars are drawn every frame; enemy
    /// bars are drawn only while their enemy is visible.
    /// </summary>
    private Array playerHealthBars = new Array();
    private Array enemyHealthBars = new Array();

    /// <summary>
    /// Pressed states from the previous HandleCursorMovement call, so each direction moves the
    /// cursor once per press, not on every frame it is held.
    /// </summary>
    private bool prevDPAD_Left = false;
    private bool prevDPAD_Right = false;
    private bool prevDPAD_Up = false;
    private bool prevDPAD_Down = false;

    private DungeonMaster gDM;

    public virtual void  Awake()
    {
        // Looks up its collaborators by object name. If "Dungeon" or "CameraTarget" is absent,
        // Find returns null and the member access that follows throws.
        boxCollider = this.GetComponent(typeof(BoxCollider)) as BoxCollider;
        GameObject dungeonObject = GameObject.Find("Dungeon");
        gDungeon = dungeonObject.GetComponent(typeof(Dungeon)) as Dungeon;
        gGUI = dungeonObject.GetComponent(typeof(DungeonGUI)) as DungeonGUI;
        gDM = gDungeon.GetComponent(typeof(DungeonMaster)) as DungeonMaster;
        // The transparency preference is read only here. A later change to the preference does not
        // affect this camera until it is recreated.
        this.enableTransparency = PlayerPrefsScript.transparentWalls;
        target = GameObject.Find("CameraTarget").transform;
    }

    Transform[] playerList;
    private EntityInfo[] entityInfos;

    public virtual void  Start()
    {
        // Converts the target's world position to grid cells, using the same divide-by-10 rule
        // that HandleCameraMovement uses when testing moves.
        gridPosX = UnityBuiltins.parseInt(Mathf.Round(- target.transform.position.z / 10));
        gridPosY = UnityBuiltins.parseInt(Mathf.Round(target.transform.position.x / 10));
        dynamicLayer = GameObject.Find("Dungeon/Dynamic");
        // Seeding yaw and pitch from the current rotation keeps the first HandleCameraRotation
        // from snapping the camera to a default angle.
        Vector3 angles = this.transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        // Forcing firstPass before the call lets this initial recenter run even while GUI input is
        // blocked.
        this.SetFirstPass();
        this.HandleCameraMovement();
        // Registers bars for players, enemies and an escort if one exists. AddHealthBar skips
        // entries that have no HealthBar child.
        Transform[] playerList = gDM.GetPlayerList();
        for (int i = 0; i < playerList.Length; i++)
            AddHealthBar(playerList[i], false);

        Transform[] enemyList = gDM.GetEnemyList();
        for (int i = 0; i < enemyList.Length; i++)
            AddHealthBar(enemyList[i], true);

        Transform escort = gDM.GetEscort();
        if (escort)
            AddHealthBar(escort, false);
        // Pitch at or above 75 degrees calls ClearWalls, and lower pitches call RemoveWalls. The
        // same rule appears in HandleCameraRotation and UnlockCamera.
        if (this.enableTransparency)
        {
            CalculateRemoveWalls();
            if (this.transform.eulerAngles.x >= 75)
                gDM.ClearWalls();
            else
                gDM.RemoveWalls();
        }
        // Caches each player's EntityInfo so HandleCameraRotation can delay the transparency pass
        // while any player is moving. This array must line up with GetPlayerList at Start time.
        playerList = gDM.GetPlayerList();
        entityInfos = new EntityInfo[playerList.Length];
        for (int i = 0; i < playerList.Length; i++)
            entityInfos[i] = playerList[i].GetComponent(typeof(EntityInfo)) as EntityInfo;
    }

    /// <summary>
    /// Finds a child named "HealthBar" carrying HealthBarScript and adds it to the enemy or player
    /// list. It ignores null objects and missing bars, and does not check for duplicates, so adding
    /// the same object twice draws its bar twice per frame.
    /// </summary>
    public virtual void  AddHealthBar(Transform barObject, bool isEnemy)
    {
        if (barObject)
        {
            HealthBarScript healthBar = null;
            Transform healthBarTrans = barObject.Find("HealthBar");
            if (healthBarTrans)
                healthBar = healthBarTrans.GetComponent(typeof(HealthBarScript)) as HealthBarScript;
            if (healthBar)
            {
                if (isEnemy)
                    enemyHealthBars.Push(healthBar);
                else
                {
                    playerHealthBars.Push(healthBar);
                }
            }
        }
    }

    public virtual void  LateUpdate()
    {
        // While the DungeonMaster reports a pause, nothing runs: no input, no camera motion and no
        // health-bar drawing.
        if (gDM && gDM.gPauseGame)
            return;
        if (Application.platform == RuntimePlatform.Android)
        {
            // On the listed device models, vertical motion of the secondary touch surface zooms
            // the camera. For example, a 12-pixel upward move gives deltaY=12, which is over 6, so
            // ZoomCamera(-2) runs and distance grows by 2.
            if ((SystemInfo.deviceModel.Contains("Sony Ericsson") && SystemInfo.deviceModel.Contains("R800"))
                || SystemInfo.deviceModel.Contains("Z1i"))
            {
                Touch t = new Touch();
                Vector2 touchCurPos = Vector2.zero;
                Vector2 initPos = Vector2.zero;
                if (AndroidInput.touchCountSecondary > 0)
                {
                    t = AndroidInput.GetSecondaryTouch(0);
                    touchCurPos = t.position;
                    Debug.Log("touchPos: " + touchCurPos);
                    Debug.Log("lastPos: " + touchLastPos);
                    if (t.phase == TouchPhase.Began)
                    {
                        initPos = touchCurPos;
                        touchLastPos = initPos;
                    }
                    else if (t.phase == TouchPhase.Moved)
                    {
                        float deltaY = touchCurPos.y - touchLastPos.y;
                        if (Mathf.Abs(deltaY) > 6.0f)
                        {
                            Debug.Log("deltaY: " + deltaY);
                            ZoomCamera(-deltaY / 6.0f);
                            touchLastPos = touchCurPos;
                        }
                    }
                }
            }
        }
        // Cursor and target move before rotation, so the orbit position computed in
        // HandleCameraRotation follows the target in the same frame.
        if (target != null && bDontTarget == false)
        {
            if (gDM && gDM.bConsoleControls == true)
                this.HandleCursorMovement();
            this.HandleCameraMovement();
            this.HandleCameraRotation();
        }
        HealthBarScript temp;

        // Player bars are drawn unconditionally. Each enemy bar reads EnemyBehavior from its
        // parent, so an enemy bar object must sit under an object carrying that component.
        for (int i = 0; i < playerHealthBars.length; i++)
        {
            temp = playerHealthBars[i] as HealthBarScript;
            if (temp)
                temp.DrawHealthBar();
        }
        for (int i = 0; i < enemyHealthBars.length; i++)
        {
            temp = enemyHealthBars[i] as HealthBarScript;
            if (temp)
            {
                EnemyBehavior parent = temp.transform.parent.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
                if (parent.bEnemyVisible)
                    temp.DrawHealthBar();
                else if (!parent.bEnemyVisible && temp.renderer.enabled)
                {
                    UIProgressBar progressBar = temp.GetComponent(typeof(UIProgressBar)) as UIProgressBar;
                    progressBar.Hide(true);
                }
            }
        }
    }

    public virtual void  ZoomCamera(float zoomFactor)
    {
        bool validControls = true;
        bool validTutorial = true;
        bool zoomEvent = false;
        // Zoom is gated by any running tutorial event. A WAIT_FOR_ZOOM step allows only one
        // direction, and any other running event disables zoom entirely.
        if (gDM.myGUI.GetCurrentEvent() && gDM.myGUI.GetCurrentEvent().EventRunning())
        {
            if (gDM.myGUI.CheckForCurrentAction(TUTORIAL_ACTIONS.WAIT_FOR_ZOOM))
            {
                zoomEvent = true;
                // A positive zoomFactor lowers distance (zooms in). With boolean1 false only
                // zooming out is allowed; with boolean1 true only zooming in is allowed.
                if (!gDM.myGUI.GetCurrentEvent().thisSequence.tutorialSequence.boolean1 && zoomFactor > 0)
                    return;
                else if (gDM.myGUI.GetCurrentEvent().thisSequence.tutorialSequence.boolean1 && zoomFactor < 0)
                    return;
            }
            else
                validControls = false;
        }
        bZooming = false;
        if (validControls)
        {
            bZooming = true;
            // Example: distance 50 and zoomFactor 3 give 47. A zoomFactor of 40 gives 10, which is
            // clamped up to 20. The camera moves at once along its current rotation.
            distance = Mathf.Clamp(distance - zoomFactor, distanceMin, distanceMax);
            Vector3 vTarget = this.transform.rotation * new Vector3(0, 0, -distance) + target.position;
            this.transform.position = vTarget;
            if (zoomEvent)
            {
                // The step completes when distance reaches int1: at or below it when zooming in
                // (boolean1 true), at or above it when zooming out.
                if (gDM.myGUI.GetCurrentEvent().thisSequence.tutorialSequence.boolean1)
                {
                    if (gDM.myGUI.GetCurrentEvent().thisSequence.tutorialSequence.int1 >= distance)
                        gDM.myGUI.CheckValidInput(EVENT_KEYS.ZOOM);
                }
                else
                {
                    if (gDM.myGUI.GetCurrentEvent().thisSequence.tutorialSequence.int1 <= distance)
                        gDM.myGUI.CheckValidInput(EVENT_KEYS.ZOOM);
                }
            }
        }
    }

    /// <summary>
    /// Returns where the camera would sit at its current rotation and clamped distance. As a side
    /// effect it writes the clamped value back into distance.
    /// </summary>
    public virtual Vector3 GetCameraPos()
    {
        distance = Mathf.Clamp(distance, distanceMin, distanceMax);
        return this.transform.rotation * new Vector3(0, 0, -distance) + target.position;
    }

    public virtual Vector2 ModifyRotateForTutorial(Vector2 curDelta)
    {
        // During a rotate-tutorial step, pitch input is cancelled and yaw in the wrong direction
        // is zeroed. Yaw in the allowed direction counts toward a 90-degree goal.
        if (gDM.myGUI.CheckForCurrentAction(TUTORIAL_ACTIONS.WAIT_FOR_ROTATE))
        {
            curDelta.y = 0;
            bool restrictedInput = false;
            if (!gDM.myGUI.GetCurrentEvent().thisSequence.tutorialSequence.boolean1 && curDelta.x > 0)
                restrictedInput = true;
            if (gDM.myGUI.GetCurrentEvent().thisSequence.tutorialSequence.boolean1 && curDelta.x < 0)
                restrictedInput = true;
            if (restrictedInput)
                curDelta.x = 0;
            else
            {
                if (!bWaitForThreshhold)
                {
                    bWaitForThreshhold = true;
                    gAmtToThreshhold = 0;
                }

                if (!gDM.myGUI.GetCurrentEvent().thisSequence.tutorialSequence.boolean1)
                    gAmtToThreshhold -= curDelta.x;
                else
                    gAmtToThreshhold += curDelta.x;
                // On the frame the total passes 90, the overshoot is taken off this frame's delta.
                // For example, with boolean1 true, a total of 85 and a delta of 8 give 93, so the
                // delta becomes 5 and the counted rotation ends at exactly 90. With boolean1
                // false, a delta of -8 becomes -5.
                if (gAmtToThreshhold >= 90)
                {
                    if (!gDM.myGUI.GetCurrentEvent().thisSequence.tutorialSequence.boolean1)
                        curDelta.x = curDelta.x + (gAmtToThreshhold - 90);
                    else
                        curDelta.x = curDelta.x - (gAmtToThreshhold - 90);
                    bWaitForThreshhold = false;
                    gDM.myGUI.CheckValidInput(EVENT_KEYS.ROTATE);
                }
            }
        }
        else if (gDM.myGUI.CheckValidInput(EVENT_KEYS.ROTATE) && gDM.myGUI.CheckValidInput(EVENT_KEYS.SELECT))
        {
        }
        return curDelta;
    }

    public virtual void  SetRotationX(float angle)
    {
        this.rotationX = angle;
    }
    
    public virtual void  SetAndroidDrag(Vector2 delta)
    {
        this.androidDragDelta = delta;
    }

    public virtual void  HandleCameraRotation()
    {
        int numFingersTapping = 0;
        bool rotateButtonPressed = false;
        
        var curDragPos = Vector2.zero;

        Touch[] touches = new Touch[2];
        // Each 30 degrees of twist past the tracker starts a quarter-turn, in the direction
        // opposite to the twist's sign. RotateAround unpauses the game right after the animation
        // starts.
        if (twistGesture)
        {
            if (twistGesture.TotalRotation - twistDegreesTracker > 30)
            {
                gDM.PauseGame(true);
                twistDegreesTracker = twistGesture.TotalRotation;
                RotateAround(-90);
            }
            else if (twistGesture.TotalRotation - twistDegreesTracker < -30)
            {
                gDM.PauseGame(true);
                twistDegreesTracker = twistGesture.TotalRotation;
                RotateAround(90);
            }
        }else
            twistDegreesTracker = 0;
        
        // Touch and mouse rotation run only when console controls are off. Clamping, zoom and pose
        // updates below run in either case.
        if (gDM && !gDM.bConsoleControls)
        {
            int realTouches = 0;
            Touch[] touchInput = Input.touches;
            for (int i = 0; i < touchInput.Length; i++)
            {                
                int index = 0;
                // Touches that have not ended or been cancelled count as real. Those past their
                // Began phase also count as tapping, so a two-finger rotation needs exactly two
                // fingers, both already past Began.
                if (touchInput[i].phase != TouchPhase.Ended
                    && touchInput[i].phase != TouchPhase.Canceled)
                {
                    realTouches++;
                    if (touchInput[i].phase != TouchPhase.Began)
                    {
                        numFingersTapping++;
                        if (index < 2)
                        {
                            touches[index] = touchInput[i];
                            index++;
                        }
                    }
                }
            }

            // Holding the right mouse button rotates when PC controls are enabled, whatever the
            // touch count.
            if ((realTouches == 2 && numFingersTapping == 2) || 
                (PlayerPrefsScript.PCControls && Input.GetMouseButton(1)))
                rotateButtonPressed = true;

            if (rotateButtonPressed)
            {
                GameObject pointer = null;
                var pointerScript = null as MousePointer;
                switch (gDM.deviceType)
                {
                    case DeviceTypes.Mac:
                    case DeviceTypes.PC:
                    case DeviceTypes.Web:
                        // Horizontal motion is scaled by distance, so yaw turns faster when zoomed
                        // out. For example, Mouse X 1 at distance 50 gives 1*100*50*0.005 = 25
                        // degrees, while Mouse Y 1 gives 1000*0.005 = 5 degrees of pitch.
                        curDragPos.x = Input.GetAxis("Mouse X") * xSpeed * distance * 0.005f;
                        curDragPos.y = Input.GetAxis("Mouse Y") * ySpeed * 0.005f;
                        // The cursor is locked and the pointer object hidden only when both axes
                        // moved in the same frame and the cursor is not already locked.
                        if (curDragPos.x != 0 && curDragPos.y != 0 && !Screen.lockCursor)
                        {
                            Screen.lockCursor = true;
                            pointer = GameObject.Find("Mouse Pointer");
                            if (pointer)
                            {
                                pointerScript = pointer.GetComponent(typeof(MousePointer)) as MousePointer;
                                if (pointerScript)
                                    pointerScript.HidePointer();
                            }
                        }
                        break;
                    default:
                        if (gDM.deviceType == DeviceTypes.iOS)
                        {
                            // iOS camera style 1 rotates by the stored rotationX times 5 and
                            // forces pitch to 45 degrees. Other iOS styles leave the drag at zero.
                            if (PlayerPrefsScript.gCameraStyle == 1)
                            {
                                curDragPos.x = rotationX * 5;
                                rotationX = 0;
                                curDragPos.y = 0;
                                y = 45f;
                            }
                        }
                        else if (gDM.deviceType == DeviceTypes.Android ||
                            gDM.deviceType == DeviceTypes.BlackBerry)
                        {
                            curDragPos.x = androidDragDelta.x;
                            curDragPos.y = androidDragDelta.y;
                        }
                        else
                        {
                            // Other devices use fixed factors 25 and 500 in place of xSpeed and
                            // ySpeed. For example, Mouse X 1 at distance 50 gives 6.25 degrees.
                            curDragPos.x = Input.GetAxis("Mouse X") * 25 * distance * 0.005f;
                            curDragPos.y = Input.GetAxis("Mouse Y") * 500 * 0.005f;
                        }
                        break;
                }
                
            
                curDragPos = this.ModifyRotateForTutorial(curDragPos);

                x += curDragPos.x;
                // Pitch is subtracted, so positive vertical drag lowers the pitch toward
                // yMinLimit.
                y -= curDragPos.y;
            }
            else if (Screen.lockCursor) {
                Screen.lockCursor = false;
                GameObject pointer = GameObject.Find("Mouse Pointer");
                if (pointer) {
                    var pointerScript = pointer.GetComponent(typeof(MousePointer)) as MousePointer;
                    if (pointerScript)
                        pointerScript.ShowPointer();
                }
            }
        }
        // Keeps pitch within 25..90 degrees, so the camera cannot go below 25 degrees or past
        // straight down.
        y = ClampAngle(y, yMinLimit, yMaxLimit);

        Quaternion rotation = Quaternion.Euler(y, x, 0);
        // Scroll-wheel zoom goes through ZoomCamera, so tutorial gating applies to it. The factor
        // is 30 units per axis unit.
        if (Input.GetAxis("Mouse ScrollWheel") != 0)
            ZoomCamera(Input.GetAxis("Mouse ScrollWheel") * 30);
        else
            distance = Mathf.Clamp(distance, distanceMin, distanceMax);

        Vector3 position = rotation * new Vector3(0, 0, -distance) + target.position;

        // The pose is written, and wall and transparency work is done, only when the computed pose
        // differs from the current one. An idle camera skips the raycasts.
        if (transform.position != position || transform.rotation != rotation)
        {
            transform.rotation = rotation;
            transform.position = position;

            if (this.enableTransparency)
            {
                CalculateRemoveWalls();
                if (this.transform.eulerAngles.x >= 75)
                    gDM.ClearWalls();
                else
                    gDM.RemoveWalls();
            }
            if (this.enableTransparency)
            {
                // The return leaves the whole method, so object transparency is skipped while any
                // cached player is moving and recomputed on the next pose change.
                for (int i = 0; i < entityInfos.Length; i++)
                {
                    if (entityInfos[i].IsMoving())
                        return;
                }
                setObjectTransparency();
            }
        }
    }

    public virtual void  HandleCameraMovement()
    {
        // After the first pass, movement stops when GUI input is blocked or SELECT is not
        // currently valid.
        if (!firstPass)
        if (gGUI.InputBlocked() || !gGUI.CheckValidInput(EVENT_KEYS.SELECT))
            return;
        float inputX = 0, inputZ = 0, inputThreshold = 10.0f, inputMagMin = 0.0f;
        moveSpeed = 75f;

        // Target movement input is read only on the player's turn. Otherwise inputX and inputZ
        // stay 0 and only a first pass recenters.
        if (gDM.bPlayerTurn)
        {
            if (PlayerPrefsScript.PCControls)
            {
                inputX = Input.GetAxisRaw("Vertical");
                inputZ = Input.GetAxisRaw("Horizontal");
            }
            else
            {
                int numFingersTapping = 0;
                int realTouches = 0;
                Touch touch1 = new Touch();
                Touch[] touchInput = Input.touches;
                for (int i = 0; i < touchInput.Length; i++)
                {
                    if (touchInput[i].phase != TouchPhase.Ended 
                        && touchInput[i].phase != TouchPhase.Canceled)
                    {
                        realTouches++;
                        if (touchInput[i].phase != TouchPhase.Began)
                        {
                            numFingersTapping++;
                            touch1 = touchInput[i];
                        }
                    }
                }

                // A one-finger pan needs exactly one active touch past Began. Its pixel delta is
                // divided by inputThreshold (10).
                if (realTouches == 1 && numFingersTapping == 1)
                {
                    inputX = -(touch1.deltaPosition.y / inputThreshold);
                    inputZ = -(touch1.deltaPosition.x / inputThreshold);
                }
            }
            if (!PlayerPrefsScript.PCControls)
            {
                inputX = 0;
                inputZ = 0;
            }

            // A pending drag gesture overrides the other input and is consumed. For example,
            // DeltaMove (20, -40) gives inputX = -(-40*0.05) = 2 and inputZ = -(20*0.05) = -1.
            if (dragGesture)
            {
                inputX = -(dragGesture.DeltaMove.y * 0.05f);
                inputZ = -(dragGesture.DeltaMove.x * 0.05f);
                dragGesture = null;
            }
        }
        if (Mathf.Abs(inputX) > inputMagMin || Mathf.Abs(inputZ) > inputMagMin || firstPass == true)
        {
            gDM.myGUI.iTrackHoldTime = 0;
            firstPass = false;
            // The target's rotation is built from the camera's quaternion x and z components. The
            // forward vector below comes from it, and right is that vector turned a quarter-turn
            // within the XZ plane.
            this.target.transform.rotation = new Quaternion(this.transform.rotation.x, 0, this.transform.rotation.z, 0);
            var forward = this.target.transform.TransformDirection(Vector3.forward); //Right > direction to be moved
            forward = forward.normalized;
            var right = new Vector3(forward.z, 0, -forward.x);
            right = right.normalized;
            // Input is scaled by frame time. For example, inputX 2 at 60 fps with moveSpeed 75
            // moves 2*75/60 = 2.5 units.
            inputX *= Time.deltaTime * moveSpeed; //Clamps to keep motion smooth if frame rate is varying incorrectly
            inputZ *= Time.deltaTime * moveSpeed;
            var dir2 = inputZ * right + inputX * forward;
            var next = this.target.transform.position - dir2;
            int oldGridX = this.gridPosX;
            int oldGridY = this.gridPosY;
            int nextGridX = UnityBuiltins.parseInt(Mathf.Round(-next.z / 10));
            int nextGridY = UnityBuiltins.parseInt(Mathf.Round(next.x / 10));
            // Each axis is tested on its own, pairing the new cell on one axis with the old cell
            // on the other. A blocked axis then stops only its own motion, and the target can
            // slide along the open one.
            if (gDungeon.positionViewable(new Vector2(nextGridX,oldGridY)))
            {
                this.target.transform.position = new Vector3(this.target.transform.position.x, this.target.transform.position.y, next.z);
                this.gridPosX = nextGridX;
                gDM.targetXYChanged = true;
            }
            if (gDungeon.positionViewable(new Vector2(oldGridX,nextGridY)))
            {
                this.target.transform.position = new Vector3(next.x, this.target.transform.position.y, this.target.transform.position.z);
                this.gridPosY = nextGridY;
                gDM.targetXYChanged = true;
            }
        }
    }

    public virtual void  HandleCursorMovement()
    {
        // Uses the same input-blocking rule as HandleCameraMovement. Outside the matching
        // platforms and controller types, no direction registers as pressed, but the target
        // rotation below is still rewritten.
        if (gGUI.InputBlocked() || !gGUI.CheckValidInput(EVENT_KEYS.SELECT)) return;
        bool upPressed = false;
        bool downPressed = false;
        bool leftPressed = false;
        bool rightPressed = false;

        if (gDM.controllerType == ControllerTypes.Sony)
        {
            if (Application.platform == RuntimePlatform.OSXPlayer
                || Application.platform == RuntimePlatform.OSXEditor
                || Application.platform == RuntimePlatform.OSXWebPlayer)
            {
                // Stick axes count as pressed beyond 0.25 in either direction. For this controller
                // type, buttons and sticks are read only on macOS players, the editor and the web
                // player.
                upPressed = Input.GetKeyDown(KeyCode.JoystickButton4) || Input.GetAxis("Joy1 Axis 2") < -0.25;
                downPressed = Input.GetKeyDown(KeyCode.JoystickButton6) || Input.GetAxis("Joy1 Axis 2") > 0.25;
                leftPressed = Input.GetKeyDown(KeyCode.JoystickButton7) || Input.GetAxis("Joy1 Axis 1") < -0.25;
                rightPressed = Input.GetKeyDown(KeyCode.JoystickButton5) || Input.GetAxis("Joy1 Axis 1") > 0.25;
            }
        }
        else if (gDM.controllerType == ControllerTypes.OUYA)
        {
            upPressed = OuyaExampleCommon.GetButtonDown(OuyaSDK.KeyEnum.DPAD_UP, OuyaExampleCommon.Player) 
                || OuyaExampleCommon.GetAxis(OuyaSDK.KeyEnum.LS_Y, OuyaExampleCommon.Player) < -0.25;
            downPressed = OuyaExampleCommon.GetButtonDown(OuyaSDK.KeyEnum.DPAD_DOWN, OuyaExampleCommon.Player)
                || OuyaExampleCommon.GetAxis(OuyaSDK.KeyEnum.LS_Y, OuyaExampleCommon.Player) > 0.25;
            leftPressed = OuyaExampleCommon.GetButtonDown(OuyaSDK.KeyEnum.DPAD_LEFT, OuyaExampleCommon.Player)
                || OuyaExampleCommon.GetAxis(OuyaSDK.KeyEnum.LS_X, OuyaExampleCommon.Player) < -0.25;
            rightPressed = OuyaExampleCommon.GetButtonDown(OuyaSDK.KeyEnum.DPAD_RIGHT, OuyaExampleCommon.Player)
                || OuyaExampleCommon.GetAxis(OuyaSDK.KeyEnum.LS_X, OuyaExampleCommon.Player) > 0.25;
        }
        else if (gDM.controllerType == ControllerTypes.NVIDIA)
        {
            upPressed = Input.GetAxis("Joy1 Axis 2") < -0.25 || Input.GetAxis("Joy1 Axis 6") < -0.25;
            downPressed = Input.GetAxis("Joy1 Axis 2") > 0.25 || Input.GetAxis("Joy1 Axis 6") > 0.25;
            leftPressed = Input.GetAxis("Joy1 Axis 1") < -0.25 || Input.GetAxis("Joy1 Axis 5") < -0.25;
            rightPressed = Input.GetAxis("Joy1 Axis 1") > 0.25 || Input.GetAxis("Joy1 Axis 5") > 0.25;
        }

        //Code below is essentially a copy and paste of how the camera moves.
        this.target.transform.rotation = new Quaternion(this.transform.rotation.x, 0, this.transform.rotation.z, 0);
        var forward = this.target.transform.TransformDirection(Vector3.forward); //Right > direction to be moved
        forward = forward.normalized;
        var right = new Vector3(forward.z, 0, -forward.x);
        right = right.normalized;

        // These sign tests choose which grid axis and sign each direction maps to. forwardNegZ is
        // computed from forward.x as written.
        bool forwardNegX = forward.x * right.x < 0;
        bool rightNegX = right.x < 0;
        bool forwardNegZ = forward.x < 0;

        bool prevPressed = false;
        Vector2 gridMovement = new Vector2();
        //This is all screwy because the way the rotation is set up. It goes a little...differently for each axis.
        if (rightPressed && rightPressed != prevDPAD_Right)//right
        {
            // Each press moves the cursor by one 10-unit cell. For example, with forwardNegX and
            // rightNegX both false, right gives (0, 10) and left gives (0, -10).
            gridMovement += !forwardNegX ? new Vector2(0, !rightNegX ? 10 : -10) : new Vector2(!rightNegX ? -10 : 10, 0);
            prevPressed = true;
        }
        if (leftPressed && leftPressed != prevDPAD_Left)//left
        {
            gridMovement += !forwardNegX ? new Vector2(0, !rightNegX ? -10 : 10) : new Vector2(!rightNegX ? 10 : -10, 0);
            prevPressed = true;
        }      
        if (upPressed && upPressed != prevDPAD_Up)//up
        {      
            gridMovement += !forwardNegX ? new Vector2(!forwardNegZ ? -10 : 10, 0) : new Vector2(0, !forwardNegZ ? 10 : -10);
            prevPressed = true;
        }        
        if (downPressed && downPressed != prevDPAD_Down)//down
        {
            gridMovement += !forwardNegX ? new Vector2(!forwardNegZ ? 10 : -10, 0) : new Vector2(0, !forwardNegZ ? -10 : 10);
            prevPressed = true;
        }        
        // Only a newly pressed direction reaches MoveCursor. Presses in the same frame are summed,
        // so up plus right moves diagonally.
        if (prevPressed)
        {
            gDM.MoveCursor(gridMovement);
            gDM.targetXYChanged = true;
            gCursorTime = Time.time + gCursorRate;
        }
        prevDPAD_Up = upPressed;
        prevDPAD_Down = downPressed;
        prevDPAD_Left = leftPressed;
        prevDPAD_Right = rightPressed;
    }

    public virtual void  CalculateRemoveWalls()
    {
        const int groundLayer = 8;
        const int wallLayer = 15;
        // Rays hit only layers 8 and 15. Every ray runs at height 3, from the target area back
        // toward the camera.
        const int mask = (1 << groundLayer) | (1 << wallLayer);

        RaycastHit[] hits = null;
        /*The point in the middle of the camera*/
        var dir_Origin = new Vector3(this.transform.position.x, 3, this.transform.position.z);
        // Side origins sit 20 units to the camera's left and right, so the side rays catch walls
        // near the edges of the view, not just on the center line.
        var dleft_Origin = dir_Origin + this.transform.right * -20;
        var dright_Origin = dir_Origin + this.transform.right * 20;
        var dir_Target = new Vector3(this.target.transform.position.x, 3, this.target.transform.position.z);
        // stores the vector.distance between camera and target
        var dir_AlignedRay = (dir_Target - dir_Origin).normalized;
        var dir_Magnitude = Vector3.Distance(dir_Origin, dir_Target);
        var leftRay = (dir_Target - dleft_Origin).normalized;
        var leftMag = Vector3.Distance(dleft_Origin, dir_Target);
        var rightRay = (dir_Target - dright_Origin).normalized;
        var rightMag = Vector3.Distance(dright_Origin, dir_Target);

        Vector2 playerPos = new Vector2(Mathf.RoundToInt(dir_Target.x / 10), Mathf.RoundToInt(-dir_Target.z / 10));
        int nx, ny;
        nx = 0;
        ny = 0;
        // The loops cover offsets -1 and 0 on each axis, giving four rays from the target's cell
        // and the cells 10 units toward -x and -z. Each ray uses the camera's center direction and
        // length.
        for (nx = -1; nx < 1; nx++)
        {
            for (ny = -1; ny < 1; ny++)
            {
                dir_Target = new Vector3(this.target.transform.position.x + nx * 10, 3, this.target.transform.position.z + ny * 10);
                hits = Physics.RaycastAll(dir_Target, -dir_AlignedRay, dir_Magnitude, mask);
                CheckWallHits(hits);
            }
        }
        //RAYCASTS ARE BETTER - FIXES MULTIPLE WALL PROBLEM
        //target -> camera
        hits = Physics.RaycastAll(dir_Target, -dir_AlignedRay, dir_Magnitude, mask);
        CheckWallHits(hits);
        hits = Physics.RaycastAll(dir_Target, -leftRay, leftMag, mask);
        CheckWallHits(hits);
        // The debug rays show in the editor for one second, drawn from the side origins and the
        // target.
        Debug.DrawRay(dleft_Origin, -leftRay * leftMag, Color.red, 1f);
        hits = Physics.RaycastAll(dir_Target, -rightRay, rightMag, mask);
        CheckWallHits(hits);
        Debug.DrawRay(dright_Origin, -rightRay * rightMag, Color.red, 1f);
        Debug.DrawRay(dir_Target, -dir_AlignedRay * dir_Magnitude, Color.red, 1f);
    }
    
    /// <summary>
    /// A hit carrying WallInfo goes to the DungeonMaster's wall list and is not checked as a door.
    /// Otherwise DoorInfo sends it to the door list. Nothing removes duplicates, so a wall crossed
    /// by several rays is pushed several times.
    /// </summary>
    public virtual void  CheckWallHits(RaycastHit[] hits)
    {
        WallInfo pWallInfo = null;
        DoorInfo pDoorInfo = null;
        SecretDoorInfo pSecretDoorInfo = null;
        for (int i = 0; i < hits.Length; i++)
        {
            pWallInfo = hits[i].transform.GetComponent(typeof(WallInfo)) as WallInfo;
            if (pWallInfo)
            {
                gDM.gTriggeredWallsList.Push(pWallInfo);
                continue;
            }

            pDoorInfo = hits[i].transform.GetComponent(typeof(DoorInfo)) as DoorInfo;
            if (pDoorInfo)
                gDM.gTriggeredDoorList.Push(pDoorInfo);
        }
    }

    public virtual void  setObjectTransparency()
    {
        int i;
        i = 0;
        StaticInfo staticScript = null;
        //Clear Blocking List
        Transform[] tempTrans = gBlockingList.ToBuiltin(typeof(Transform)) as Transform[];
        for (i = 0; i < tempTrans.Length; i++)
        {
            staticScript = tempTrans[i].GetComponent(typeof(StaticInfo)) as StaticInfo;
            if (staticScript)
                staticScript.OnUnblockingCamera();
        }
        gBlockingList.Clear();

        //Go through each dynamicObject and perform raycasts om the camera->dynamicObject.
        //Based on the raycasts, figure out what is blocking the camera and set their flags accordingly - should be persistent until the camera moves again.
        Transform child;
        DynamicInfo dynamicScript;
        EnemyBehavior enemyScript;
        EntityInfo entityScript;

        foreach (Transform child_loopVariable in dynamicLayer.transform)
        {
            child = child_loopVariable;
            dynamicScript = child.GetComponent(typeof(DynamicInfo)) as DynamicInfo;
            enemyScript = child.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
            entityScript = child.GetComponent(typeof(EntityInfo)) as EntityInfo;

            // Skips inactive children, enemies that are not visible and hidden entities. Only
            // children carrying EntityInfo are tested below.
            if (!child.gameObject.active||(enemyScript && !enemyScript.bEnemyVisible) || (entityScript && entityScript.bEntityHidden))
                continue;
            if (entityScript)
            {
                const int pathLayer = 8;
                const int ground = 9;
                const int wallLayer = 15;
                const int mask = (1 << pathLayer) | (1 << wallLayer) | (1 << ground);
                var direction = (child.transform.position - this.transform.position).normalized;
                var distance = Vector3.Distance(this.transform.position, child.transform.position);
                // Casts from the camera to the entity on layers 8, 9 and 15. The hits are then
                // sorted nearest first, because RaycastAll returns them in no set order.
                RaycastHit[] hits = Physics.RaycastAll(this.transform.position, direction, distance, mask);

                System.Array.Sort(hits, CompareHits);
                Array tempTransforms = new Array();
                for (i = 0; i < hits.Length; i++)
                {
                    var newTransform = hits[i].transform;
                    var wallScript = newTransform.GetComponent(typeof(WallInfo)) as WallInfo;
                    // Reaching a wall unflags everything gathered so far. Only blockers beyond the
                    // last wall on the way to the entity stay flagged, since nearer ones are
                    // already hidden behind that wall.
                    if (wallScript)
                    {
                        var tempTrans2 = tempTransforms.ToBuiltin(typeof(Transform)) as Transform[];
                        foreach (Transform t in tempTrans2)
                        {
                            staticScript = t.GetComponent(typeof(StaticInfo)) as StaticInfo;
                            if (staticScript)
                                staticScript.OnUnblockingCamera();
                        }
                        tempTransforms.Clear();
                        continue;
                    }
                    staticScript = newTransform.GetComponent(typeof(StaticInfo)) as StaticInfo;
                    // An object is kept only when OnBlockingCamera returns true. These kept
                    // objects are appended to gBlockingList, which the next call unflags.
                    if (staticScript && staticScript.OnBlockingCamera())
                        tempTransforms.Push(newTransform);
                }
                gBlockingList = gBlockingList.Concat(tempTransforms);
            }
        }
    }

    /// <summary>
    /// Orders hits by ascending distance from the ray origin, for System.Array.Sort.
    /// </summary>
    public virtual int CompareHits(RaycastHit x, RaycastHit y)
    {
        return x.distance.CompareTo(y.distance);
    }

    /// <summary>
    /// Wraps by 360 at most once and then clamps. For example, 400 becomes 40, which stays 40
    /// within 25..90, while -370 becomes -10, which is clamped to 25.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Sets yaw 135 and pitch 40. These take effect on the next HandleCameraRotation, which eases
    /// nothing and jumps straight to the new pose.
    /// </summary>
    public virtual void  ResetCamera()
    {
        y = 40.0f;
        x = 135.0f;
    }

    /// <summary>
    /// Makes the next HandleCameraMovement recenter the target even with no input or blocked GUI
    /// input.
    /// </summary>
    public virtual void  SetFirstPass()
    {
        firstPass = true;
    }

    public virtual void  TogglePlayerHealthBars(bool onOff)
    {
        // Free-move mode forces player bars hidden, whatever is requested. Each bar needs a
        // UIProgressBar to change.
        if (gDM && gDM.bFreeMove)
            onOff = false;
        for (int i = 0; i < playerHealthBars.length; i++)
        {
            HealthBarScript bar = playerHealthBars[i] as HealthBarScript;
            UIProgressBar progressBar = bar.GetComponent(typeof(UIProgressBar)) as UIProgressBar;
            if (progressBar)
                progressBar.Hide(!onOff);
        }
    }

    public virtual void  ToggleEnemyHealthBars(bool onOff)
    {
        // Null entries are skipped, but each remaining bar is expected to carry UIProgressBar.
        for (int i = 0; i < enemyHealthBars.length; i++)
        {
            HealthBarScript bar = enemyHealthBars[i] as HealthBarScript;
            if (bar)
            {
                UIProgressBar progressBar = bar.GetComponent(typeof(UIProgressBar)) as UIProgressBar;
                progressBar.Hide(!onOff);
            }
        }
    }

    public virtual void  ToggleTargeting(bool onOff)
    {
        // Passing false makes LateUpdate stop moving and rotating the camera. Passing true
        // restores it.
        bDontTarget = !onOff;
    }

    public virtual void  UnlockCamera()
    {
        // Clears walls first and then recomputes them for the current pose when transparency is
        // on, before unpausing the game.
        Transform player = gDM.GetEntity();
        EntityInfo entityInfo = null;
        gDM.ClearWalls();
        if (player)
            entityInfo = player.GetComponent(typeof(EntityInfo)) as EntityInfo;
        
        // Player bars are shown again only when the current entity has this name and its current
        // attack heals.
        if (entityInfo && entityInfo.stats.entityName == "Roy" && entityInfo.getCurrentAttack().healing)
            TogglePlayerHealthBars(true);
        if (this.enableTransparency)
        {
            CalculateRemoveWalls();
            if (this.transform.eulerAngles.x >= 75)
                gDM.ClearWalls();
            else
                gDM.RemoveWalls();
        }
        gDM.PauseGame(false);
    }

    public virtual Transform GetCameraTarget()
    {
        return target;
    }

    /// <summary>
    /// Starts a half-second eased yaw turn around the target and unpauses right away, without
    /// waiting for the turn to finish.
    /// </summary>
    public virtual void  RotateAround(float rotateAmount)
    {
        StartCoroutine(RotateObject(target.position, Vector3.up, rotateAmount, 0.5f));
        gDM.PauseGame(false);
    }
    /// <summary>
    /// Spreads rotateAmount over frames by adding the change in SmoothStep progress to yaw on each
    /// frame. For example, rotateAmount 90 and rotateTime 0.5 give rate 2, and at 60 fps the first
    /// frame adds 90 * SmoothStep(1/30), about 0.29 degrees.
    /// </summary>
    public virtual IEnumerator RotateObject(Vector3 point, Vector3 axis, float rotateAmount, float rotateTime)
    {
        float step = 0.0f;
        float rate = 1f / rotateTime;
        float smoothStep = 0.0f;
        float lastStep = 0.0f;

        while (step < 1.0f)
        {
                step += Time.deltaTime * rate;
                smoothStep = Mathf.SmoothStep(0.0f, 1.0f, step);
                x += rotateAmount * (smoothStep - lastStep);
                lastStep = smoothStep;
                yield return null;
            
        }
        
        if(step > 1.0f)
            transform.RotateAround(point, axis, rotateAmount * (1 - lastStep));
    }

    /// <summary>
    /// Gesture callback that stores the drag for HandleCameraMovement to consume on its next
    /// player-turn pass.
    /// </summary>
    public virtual void OnDrag(DragGesture gesture)
    {
        dragGesture = gesture;
    }

    /// <summary>
    /// Keeps the twist gesture for HandleCameraRotation. A TotalRotation of 0 marks a new twist, so
    /// the snap tracker restarts from 0.
    /// </summary>
    public virtual void OnTwist(TwistGesture gesture)
    {
        twistGesture = gesture;
        if (gesture.TotalRotation == 0)
            twistDegreesTracker = 0;
    }
}

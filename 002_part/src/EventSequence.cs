/**
 * @file EventSequence.cs
 * @brief Manipulates the event sequence visuals, players, and timing. Does not handle triggering.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Plays one scripted event as an ordered array of steps: BeginEvent prepares the scene and calls
/// NextEvent, which dismisses the previous step, advances the index held on the shared
/// EventSequenceController, and dispatches the new step by its sequence type. Steps advance through
/// the Update timer, the end of a camera animation, the NextEventIn coroutine after tutorial input,
/// or outside calls to NextEvent. Running past the last step calls EndEvent, which reverses the
/// setup and starts the next queued event.
/// </summary>
[System.Serializable]
public class EventSequence : MonoBehaviour
{
    public bool bWaitForInput;
    /// <summary>
    /// Steps run in array order. The current position is stored in
    /// gEvtController.gEventSequenceIndex rather than on this object, so any code that changes that
    /// index changes which step this event treats as current.
    /// </summary>
    public SequenceContainerObject[] sequence;
    /// <summary>
    /// The step being run. NextEvent, DismissEvent, CheckForCurrentAction and ProcessInput all
    /// reassign it from the controller index before they read it, and Update reads its timer and
    /// camera settings every frame.
    /// </summary>
    public SequenceContainerObject thisSequence;

    /// <summary>
    /// The gameplay camera. The camera steps, DisplayConversation and CameraFade switch between it
    /// and the controller's cutsceneCamera. EndEvent always turns it back on.
    /// </summary>
    private Camera mainCamera;
    protected DungeonMaster gDM;

    private GameObject ezGUI;
    protected EventSequenceController gEvtController;
    /// <summary>
    /// Set to true when a walk starts and cleared when an actor step is dismissed.
    /// </summary>
    private bool updateWalk;

    /// <summary>
    /// Gates the per-frame countdown in Update. EndEvent clears it, and so does a non-tutorial skip
    /// to the end, so a stale timer cannot fire NextEvent again.
    /// </summary>
    protected bool eventRunning;
    /// <summary>
    /// Set by tutorial steps and cleared by ProcessInput once the awaited input arrives. The
    /// Waiting* accessors below expose these flags to the input code.
    /// </summary>
    private bool bWaitingForInput;
    private bool bWaitingForSelection;
    private bool bWaitingForAttack;
    /// <summary>
    /// Sticky skip state. Once a skip starts, it carries across steps for as long as each step
    /// auto-advances and does not stop on skip. The first step that waits for input or has
    /// bStopOnSkip set clears it.
    /// </summary>
    public bool bSkipToNextSkippable;
    public bool isTutorial;
    public bool pauseDMOnStart;

    public bool bSelectionMade;
    public bool bActorsOn;
    /// <summary>
    /// Passed to ResumeGame when the event ends or a tutorial step runs. A NEXT_EVENTSEQUENCE_FRONT
    /// step sets it to false, so the HUD is not restored for the rest of this object's life.
    /// </summary>
    public bool bTurnHudBackOn = true;

    private GameObject gNextEvent;
    private GameObject bgMusic;
    /// <summary>
    /// Set by PlayMusic so that EndEvent knows to stop this object's clip and fade the background
    /// music back in.
    /// </summary>
    private bool bMusicPlaying;
    private float tempMusicVol;
    private GameObject eventSequenceGO;
    private GameObject eventText;
    private int gTutorialTypeIndex;
    private GameObject bobbingArrow;
    private UIBtnChangePanel nextEventButton;
    /// <summary>
    /// Remaining delay of the NextEventIn coroutine. A NextEvent call while this is positive only
    /// zeroes it, which ends the coroutine early instead of advancing a step.
    /// </summary>
    private float timeToElapse;

    /// <summary>
    /// Set by BeginCameraAnimation. Update polls it to advance once the cutsceneCamera's animation
    /// stops.
    /// </summary>
    private bool playingCameraAnimation;
    /// <summary>
    /// Indexed by whoIsActing and whoIsSpeaking from the step data, so those indices must lie
    /// within this array.
    /// </summary>
    public ActorInfo[] actorsInScene;

    private SpriteText convoText;
    private SpriteText convoName;
    private SpriteText tapToContinue;

    /// <summary>
    /// Caches scene objects by name. The Dungeon, EZ GUI, Event Sequence and Event Text objects and
    /// the three conversation child paths must exist, or the lookups that follow them fail. The
    /// Bobbing Arrow is left null when it is missing.
    /// </summary>
    public virtual void Awake() 
    {
        GameObject dungeonObject =  GameObject.Find("Dungeon");
        gDM = (DungeonMaster)dungeonObject.GetComponent(typeof(DungeonMaster));
        gEvtController = (EventSequenceController)dungeonObject.GetComponent(typeof(EventSequenceController));

        mainCamera = (Camera)gDM.gCamera.GetComponent(typeof(Camera));
        ezGUI = GameObject.Find("EZ GUI");

        eventSequenceGO = GameObject.Find("Event Sequence");
        Transform bobbingArrowTrf = eventSequenceGO.transform.Find("Bobbing Arrow");
        if(bobbingArrowTrf)
            bobbingArrow = bobbingArrowTrf.gameObject;
        eventText =  GameObject.Find("Event Text");

        // Adds the full-screen fade overlay that CameraFade's iTween.CameraFadeTo calls later
        // animate.
        iTween.CameraFadeAdd();

        Transform convoTransform = ezGUI.transform.Find("Conversation Panel Manager/Conversation/ConvoText");
        convoText = (SpriteText)convoTransform.GetComponent(typeof(SpriteText));

        convoTransform = ezGUI.transform.Find("Conversation Panel Manager/Conversation/ConvoName");
        convoName = (SpriteText)convoTransform.GetComponent(typeof(SpriteText));

        convoTransform = ezGUI.transform.Find("Conversation Panel Manager/Conversation/TapToContinue");
        tapToContinue = (SpriteText)convoTransform.GetComponent(typeof(SpriteText));

        // Must run after gDM is assigned above, because the text choice reads gDM's control
        // settings.
        SetTapToContinueText();
    }

    public virtual void Start()
    {
        // This lookup goes through the controller's event panel transform, so it is done in Start,
        // after every Awake has run.
        Transform nextEvtTransform = gEvtController.gEventPanelTransform.Find("Next Event Button");
        nextEventButton = (UIBtnChangePanel) nextEvtTransform.GetComponent(typeof(UIBtnChangePanel));
    }

    /// <summary>
    /// Two auto-advance paths. The first is a countdown for steps that don't wait for input. The
    /// second fires when a camera animation flagged nextEventOnEnd finishes.
    /// </summary>
    public virtual void Update() 
    {
        if (eventRunning && !gDM.gPauseGame && thisSequence.bDontWaitForInput)
        {

            // Counts down only while the game is unpaused. For example, a timer of 2.0 at 60
            // frames per second loses about 0.0167 a frame and goes below zero after about 120
            // frames. A timer of 0 fires on the next frame, because the test is strict.
            thisSequence.nextEventTimer =  thisSequence.nextEventTimer - Time.deltaTime;
            if (thisSequence.nextEventTimer < 0)
                NextEvent(bSkipToNextSkippable, false);

        }

        if(playingCameraAnimation && thisSequence.cameraSequence.nextEventOnEnd && !gEvtController.cutsceneCamera.animation.isPlaying)
        {
            // The flag is cleared before advancing, so a finished animation triggers NextEvent
            // only once.
            playingCameraAnimation = false;
            NextEvent(bSkipToNextSkippable, false);
        }
    }

    /// <summary>
    /// Lookups repeat those in Awake for the case where gDM is not yet set when the event begins.
    /// </summary>
    public virtual void BeginEvent(GameObject eventObject)
    {
        if (!gDM)
        {
            GameObject dungeonObject =  GameObject.Find("Dungeon");
            gDM = (DungeonMaster)dungeonObject.GetComponent(typeof(DungeonMaster));
            gEvtController = (EventSequenceController)dungeonObject.GetComponent(typeof(EventSequenceController));
        }

        Dungeon theDungeon = (Dungeon)gDM.GetComponent(typeof(Dungeon));

        // The HD build switches the cutscene camera to forward rendering.
        if(theDungeon.bHdVersion)
            gEvtController.cutsceneCamera.renderingPath = RenderingPath.Forward;

        // Registers this object as the running event. The walls are saved and cleared for the
        // cutscene, and EndEvent restores them.
        gDM.eventRunningGO = this;
        gDM.SaveWalls();
        gDM.ClearWalls();

        gDM.myGUI.SetSkipButton(true);
        if(pauseDMOnStart)
            gDM.PauseDM(true);
        gDM.SetBlockInput(true);
        // Starting at -1 means the increment in NextEvent lands on step 0, and DismissEvent is
        // skipped because no step has run yet.
        gEvtController.gEventSequenceIndex = -1;
        nextEventButton.Hide(false);
        eventRunning = true;
        gDM.bEventRunning = true;

        NextEvent(false, false);
    }

    /// <summary>
    /// Undoes BeginEvent's setup in roughly reverse order. It then releases input and the HUD,
    /// hides helpers, turns the actors off, and finally starts the next queued event.
    /// </summary>
    public virtual void EndEvent()
    {
        bgMusic = GameObject.Find("BG Music");
        // Parks the event text far below the view at y = -1000 instead of deactivating it.
        eventText.transform.position = new Vector3(0, -1000, 0);
        gDM.myGUI.SetTutorialMessage(" ");

        #region Cleanup
        eventRunning = false;
        nextEventButton.Hide(true);
        gEvtController.gConvoPanelBackground.SetColor(new Color(255, 255,255, 0));

        mainCamera.enabled = true;
        // Copies the main camera's transform onto the cutscene camera, so the next cutscene starts
        // from the gameplay view.
        gEvtController.cutsceneCamera.transform.position = mainCamera.transform.position;
        gEvtController.cutsceneCamera.transform.rotation = mainCamera.transform.rotation;
        gEvtController.cutsceneCamera.enabled = false;
        gDM.SetBlockInput(false);
        gDM.myGUI.ResumeGame(bTurnHudBackOn);
        gDM.PauseDM(false);
        gDM.SetSelectionTargets(null, null);
        gDM.myGUI.DisableAllButtons(false, false, false, false, false);
        gDM.myGUI.SetSkipButton(false);
        gEvtController.gNotification.Dismiss();
        gDM.myGUI.gPointerGlove.Hide(true);
        TurnActorsOff();

        // Both running flags are cleared before NextEventFromQueue below, so a queued event can
        // begin cleanly from inside this call.
        gDM.bEventRunning = false;
        eventRunning = false;

        // Only when PlayMusic ran: stops this object's clip and uses iTween to fade this object's
        // volume to 0 and the background music back to the saved music volume over one second.
        if (bMusicPlaying)
        {
            audio.Stop();
            iTween.AudioTo(gameObject, 0.0F, 1.0F, 1);
            iTween.AudioTo(bgMusic, PlayerPrefsScript.musicVol, 1.0F, 1);
        }

        if(convoText)
            convoText.Text = string.Empty;

        if(convoName)
            convoName.Text = string.Empty;
        
        // Only hides the prompt when its object is active.
        if(tapToContinue && tapToContinue.gameObject.activeSelf)
            tapToContinue.Hide(true);

        gDM.RestoreHiddenWalls();
        gDM.NextEventFromQueue();

        #endregion
    }

    /// <summary>
    /// Resumes after a tutorial step's delay. Unlike BeginEvent, it does not reset the index, save
    /// walls or pause the dungeon master, so NextEvent continues from the current step.
    /// </summary>
    public virtual void ContinueEvent()
    {
        nextEventButton.Hide(false);

        if (!gDM)
        {
            GameObject dungeonObject =  GameObject.Find("Dungeon");
            gDM = (DungeonMaster)dungeonObject.GetComponent(typeof(DungeonMaster));
            gEvtController = (EventSequenceController)dungeonObject.GetComponent(typeof(EventSequenceController));
        }

        // Input is blocked again because tutorial steps unblock it while the player acts.
        gDM.SetBlockInput(true);
        DungeonCamera dcam = (DungeonCamera)gDM.gCamera.GetComponent(typeof(DungeonCamera));
        eventRunning = true;
        gDM.bEventRunning = true;

        NextEvent(false, false);
    }

    /** 
     * @brief Turns the actors on, hiding the grid, the indicators and the living dynamic characters.
     */
    public virtual void TurnActorsOn()
    {
        Debug.Log("TurnActorsOn() " +bActorsOn);
        // The guard keeps a repeated call from hiding things twice or shifting the goblins up
        // another 1000 units. bActorsOn is set afterwards either way.
        if(!bActorsOn)
        {

            GameObject grid = GameObject.Find("Dungeon/Path");
            // The true argument includes renderers on inactive children, so hidden path and
            // indicator tiles are also switched off.
            Component[] paths = grid.transform.GetComponentsInChildren(typeof(MeshRenderer), true);
            GameObject indicators = GameObject.Find("Dungeon/Indicator");
            Component[] indicatorComponents = indicators.transform.GetComponentsInChildren(typeof(MeshRenderer), true);

            foreach(MeshRenderer mR in paths)
                mR.enabled = false;

            foreach(MeshRenderer iC in indicatorComponents)
                iC.enabled = false;

            GameObject dynamicChars = GameObject.Find("Dungeon/Dynamic");
            Component[] characters = dynamicChars.transform.GetComponentsInChildren(typeof(Transform), true);
            EntityInfo entInfo = null;

            // Only entities with health above zero are deactivated, and TurnActorsOff reactivates
            // only living ones. Dead entities keep whatever state they had.
            foreach(Transform ent in characters)
            {
                entInfo = (EntityInfo)ent.GetComponent(typeof(EntityInfo));
                if(entInfo && entInfo.getHealth() > 0)
                    ent.gameObject.SetActiveRecursively(false);
            }

            // Goblin pool entities and the goblin king are moved up by 1000 instead of being
            // deactivated, so their objects keep running out of view; TurnActorsOff moves them back.
            if(gDM.GetComponent(typeof(GKDungeonMaster)) != null)
            {
                dynamicChars = GameObject.Find("GoblinPool");
                characters = dynamicChars.transform.GetComponentsInChildren(typeof(Transform), true);

                foreach(Transform ent in characters)
                {
                    entInfo = (EntityInfo)ent.GetComponent(typeof(EntityInfo));
                    if(entInfo && entInfo.getHealth() > 0)
                        ent.position = new Vector3(ent.position.x, ent.position.y + 1000, ent.position.z);
                }

                Transform goblinKing = dynamicChars.transform.Find("GoblinKing");
                if(goblinKing)
                    goblinKing.position = new Vector3(goblinKing.position.x, goblinKing.position.y + 1000, goblinKing.position.z);
            }

            // Each scripted actor is activated. Outside the HD build, every Light under the actor
            // is also deactivated.
            for(int i = 0; i < actorsInScene.Length; i++)
            {
                actorsInScene[i].gameObject.SetActiveRecursively(true);

                if(!gDM.GetDungeon().bHdVersion)
                {
                    Component[] actorLights = actorsInScene[i].transform.GetComponentsInChildren(typeof(Light), true);
                    foreach(Light li in actorLights)
                    {
                        GameObject obj = li.gameObject;
                        obj.active = false;
                    }
                }

                // Parks the portrait off-screen at x = 1000. DisplayConversation later slides it
                // into view.
                if(actorsInScene[i].portrait)
                    actorsInScene[i].portrait.gameObject.transform.position = new Vector3(1000, actorsInScene[i].portrait.gameObject.transform.position.y, actorsInScene[i].portrait.gameObject.transform.position.z);

                // Each actor needs an Idle01 clip in its Animation component.
                actorsInScene[i].gameObject.animation.Play("Idle01");
            }

        }

        bActorsOn = true;
    }

    /** 
     * @brief Turns the actors off, showing the grid, the indicators and the living dynamic characters again.
     */
    public virtual void TurnActorsOff()
    {
        // The guard pairs the -1000 goblin offset with a preceding +1000, so positions return
        // exactly to where they were.
        if(bActorsOn)
        {
            GameObject grid = GameObject.Find("Dungeon/Path");
            Component[] paths = grid.transform.GetComponentsInChildren(typeof(MeshRenderer), true);
            GameObject indicators = GameObject.Find("Dungeon/Indicator");
            Component[] indicatorComponents = indicators.transform.GetComponentsInChildren(typeof(MeshRenderer), true);

            foreach(MeshRenderer mR in paths)
                mR.enabled = true;

            foreach(MeshRenderer iC in indicatorComponents)
                iC.enabled = true;

            Debug.Log("Turning dynamic characters on...");
            GameObject dynamicChars = GameObject.Find("Dungeon/Dynamic");
            Component[] characters = dynamicChars.transform.GetComponentsInChildren(typeof(Transform), true);
            EntityInfo entInfo = null;

            foreach(Transform ent in characters)
            {
                entInfo = (EntityInfo)ent.GetComponent(typeof(EntityInfo));
                if(entInfo && entInfo.getHealth() > 0)
                {
                    ent.gameObject.SetActiveRecursively(true);
                    // Reactivated entities also have trail renderers and lights switched with
                    // false arguments.
                    entInfo.ToggleTrailRenderers(false, null); entInfo.ToggleLights(false);
                }
            }

            if(gDM.GetComponent(typeof(GKDungeonMaster)) != null)
            {
                dynamicChars = GameObject.Find("GoblinPool");
                characters = dynamicChars.transform.GetComponentsInChildren(typeof(Transform), true);

                foreach(Transform ent in characters)
                {
                    entInfo = (EntityInfo)ent.GetComponent(typeof(EntityInfo));
                    if(entInfo && entInfo.getHealth() > 0)
                        ent.position = new Vector3(ent.position.x, ent.position.y - 1000, ent.position.z);
                }

                Transform goblinKing = dynamicChars.transform.Find("GoblinKing");
                if(goblinKing)
                    goblinKing.position = new Vector3(goblinKing.position.x, goblinKing.position.y - 1000, goblinKing.position.z);
            }

            // The scripted actors are deactivated again.
            for(int i = 0; i < actorsInScene.Length; i++)
                actorsInScene[i].gameObject.SetActiveRecursively(false);
        }

        bActorsOn = false;
    }

    /** 
     * @brief The heartbeat function of the sequence, goes through each @ref SequenceContainerObject .
     * @param bSkipToNext Should we skip to the next skippable sequence?
     * @param bSkipToEnd Should we skip to the end of the sequence?
     */
    public virtual void NextEvent(bool bSkipToNext, bool bSkipToEnd)
    {

        // A tap during a NextEventIn delay lands here. Zeroing the delay makes the coroutine exit
        // at its next tick and call ContinueEvent, which then advances once with the delay at 0,
        // so the step is not advanced twice.
        if(timeToElapse > 0)
        {
            timeToElapse = 0;
            return;
        }

        // Dismisses the event
        if(gEvtController.gEventSequenceIndex > -1 && gEvtController.gEventSequenceIndex < sequence.Length)
            DismissEvent();

        // For example, with 8 steps a tutorial jumps to index 7, so its final step still runs.
        // Other events jump to index 8, stop running, and reach EndEvent below.
        if(bSkipToEnd)
        {
            if(isTutorial)
                gEvtController.gEventSequenceIndex = sequence.Length - 1;
            else
                {
                    gEvtController.gEventSequenceIndex = sequence.Length;
                    eventRunning = false;
                }
        }
        else
            gEvtController.gEventSequenceIndex++;

        gDM.myGUI.gPointerGlove.Hide(true);

        if(gEvtController.gEventSequenceIndex < sequence.Length)
        {
            thisSequence = sequence[gEvtController.gEventSequenceIndex];

            // Disabled steps are skipped by recursion, one level per consecutive disabled step.
            // The recursion passes no skip arguments, but bSkipToNextSkippable still carries over.
            // Each skipped step also goes through DismissEvent on the next call.
            if(thisSequence.disabled)
            {
                NextEvent(false, false);
                return;
            }

            // A step that auto-advances and has no stop-on-skip flag keeps the skip going: its
            // timer is set to 0, so Update advances again on the next frame. For example, three
            // such steps in a row pass in three frames.
            if(bSkipToNext || bSkipToNextSkippable)
            {
                if(!thisSequence.bStopOnSkip && thisSequence.bDontWaitForInput)
                {
                    bSkipToNextSkippable = true;
                    thisSequence.bDontWaitForInput = true;
                    thisSequence.nextEventTimer = 0;
                }else
                    bSkipToNextSkippable =  false;
            }

            #region Switch Sequence Types
            // Tutorial actions hand control back to the player. The cutscene camera goes off,
            // input and the HUD return, and the event then waits for ProcessInput or the next
            // button.
            if(thisSequence.sequenceType == SEQUENCE_TYPES.TUTORIAL_ACTION)
            {
                gEvtController.cutsceneCamera.enabled = false; // Don't need camera on
                gDM.SetBlockInput(false);
                gDM.myGUI.ResumeGame(bTurnHudBackOn);
                gDM.PauseDM(false);
                gDM.myGUI.DisableAllButtons(false, false, false, false, false);
                gDM.myGUI.SetSkipButton(false);
                eventRunning = true;
                bWaitingForInput = true;
                nextEventButton.Hide(true);

                // The pointer is shown only if this step enables it for the current control
                // scheme: console, PC or touch.
                if(gDM.bConsoleControls) // Console Cursor
                {
                    if(thisSequence.tutorialSequence.bConsoleCursor)
                        ShowPointer(thisSequence.tutorialSequence.pos);
                }else
                {
                    if(PlayerPrefsScript.PCControls && thisSequence.tutorialSequence.bPCCursor)
                        ShowPointer(thisSequence.tutorialSequence.pos);
                    else if(!PlayerPrefsScript.PCControls && thisSequence.tutorialSequence.bTouchCursor)
                        ShowPointer(thisSequence.tutorialSequence.pos);
                }

                // Selects the message variant by control scheme. Index 3 is for the named device
                // model, 2 for console, 1 for PC controls and 0 for touch, so uniqueID needs four
                // entries.
                if(SystemInfo.deviceModel.Contains("OUYA"))
                    gDM.myGUI.SetTutorialMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.TUTORIAL, thisSequence.tutorialSequence.uniqueID[3]));
                else if(gDM.bConsoleControls)
                    gDM.myGUI.SetTutorialMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.TUTORIAL, thisSequence.tutorialSequence.uniqueID[2]));
                else if(PlayerPrefsScript.PCControls)
                    gDM.myGUI.SetTutorialMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.TUTORIAL, thisSequence.tutorialSequence.uniqueID[1]));
                else
                    gDM.myGUI.SetTutorialMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.TUTORIAL, thisSequence.tutorialSequence.uniqueID[0]));

                TUTORIAL_ACTIONS tutorialAction = thisSequence.tutorialSequence.tutorialAction;

                switch(tutorialAction)
                {
                // A plain message waits only for the next-event button.
                case TUTORIAL_ACTIONS.MESSAGE:
                    nextEventButton.Hide(false);
                    break;
                // Restricts selection to one or two target objects. When boolean1 is set, a
                // bobbing arrow is placed over the first target at arrowHeight.
                case TUTORIAL_ACTIONS.WAIT_FOR_SELECTION:
                    bWaitingForSelection = true;
                    if(thisSequence.tutorialSequence.object2)
                        gDM.SetSelectionTargets(thisSequence.tutorialSequence.@object.transform, thisSequence.tutorialSequence.object2.transform);
                    else
                        gDM.SetSelectionTargets(thisSequence.tutorialSequence.@object.transform, null);

                    if(thisSequence.tutorialSequence.boolean1)
                    {
                        Vector3 arrowPos = thisSequence.tutorialSequence.@object.transform.position;
                        bobbingArrow.transform.position = new Vector3(arrowPos.x, thisSequence.tutorialSequence.arrowHeight, arrowPos.z);
                        bobbingArrow.SetActiveRecursively(true);
                    }
                    break;
                case TUTORIAL_ACTIONS.WAIT_FOR_CONFIRMATION:
                    bWaitingForSelection = true;
                    break;
                // Both flags are set, so WaitingForSelection also reports true during an attack
                // wait.
                case TUTORIAL_ACTIONS.WAIT_FOR_ATTACK:
                    bWaitingForAttack = true;
                    bWaitingForSelection = true;
                    break;
                case TUTORIAL_ACTIONS.WAIT_FOR_ROTATE:
                    // Rotate help appears only outside console controls. boolean1 picks the left
                    // direction and otherwise the right.
                    if(!gDM.bConsoleControls)
                    {
                        if(thisSequence.tutorialSequence.boolean1)
                            gDM.myGUI.DisplayRotateHelp(DIRECTIONS.LEFT, false);
                        else
                            gDM.myGUI.DisplayRotateHelp(DIRECTIONS.RIGHT, false);
                    }
                    break;
                case TUTORIAL_ACTIONS.BOBBING_ARROW:
                    Vector3 arrowActPos = thisSequence.tutorialSequence.pos;
                    bobbingArrow.transform.position = new Vector3(arrowActPos.x, thisSequence.tutorialSequence.arrowHeight, arrowActPos.z);
                    bobbingArrow.SetActiveRecursively(true);
                    break;
                default:
                    break;
                }
            }
            else if(thisSequence.sequenceType == SEQUENCE_TYPES.MISC_ACTION)
            {
                // Misc actions act once and return. Whether the event moves on depends on the
                // step's timer in Update or on the next-event button.
                MISC_ACTIONS miscActionType = thisSequence.miscSequence.miscAction;
                switch(miscActionType)
                {
                case MISC_ACTIONS.SELECT_TILE:
                    SelectTile(thisSequence.miscSequence);
                    break;
                case MISC_ACTIONS.SHOW_POINTER:
                    ShowPointer(thisSequence.miscSequence.pos);
                    break;
                case MISC_ACTIONS.SET_SKIP:
                    // The flag is inverted: a true boolean1 hides the skip button.
                    if(thisSequence.miscSequence.boolean1)
                        gDM.myGUI.SetSkipButton(false);
                    else
                        gDM.myGUI.SetSkipButton(true);
                    break;
                case MISC_ACTIONS.HIDE_WALLS:
                    // A true boolean1 restores the hidden walls, and a false one saves and clears
                    // them again.
                    if(thisSequence.miscSequence.boolean1)
                        gDM.RestoreHiddenWalls();
                    else
                    {
                        gDM.SaveWalls();
                        gDM.ClearWalls();
                    }
                    break;
                case MISC_ACTIONS.TURN_HUD:
                    gDM.myGUI.SetMainHUD(thisSequence.miscSequence.turnHud, false, true);
                    break;
                case MISC_ACTIONS.PAUSE_DM:
                    // The pause state is read from the turnHud field.
                    gDM.PauseDM(thisSequence.miscSequence.turnHud);
                    break;
                case MISC_ACTIONS.ENABLE_GROUP_MOVE:
                    gDM.EnableGroupMove(thisSequence.miscSequence.boolean1);
                    break;
                case MISC_ACTIONS.ACTIVATE_PLAYER:
                    ActivatePlayer(thisSequence.miscSequence);
                    break;
                case MISC_ACTIONS.INSTANTIATE_OBJECT:
                    Instantiate(thisSequence.miscSequence.@object, thisSequence.miscSequence.pos, Quaternion.identity);
                    break;
                case MISC_ACTIONS.FADE_TEXT:
                    // Fades the object to fully opaque when fade is set and to fully transparent
                    // otherwise, over fadeTime.
                    iTween.FadeTo(thisSequence.miscSequence.@object, ((thisSequence.miscSequence.fade)? 1 : 0), thisSequence.miscSequence.fadeTime);
                    break;
                case MISC_ACTIONS.SET_TEXT:
                    SpriteText spriteText = null;
                    spriteText = (SpriteText)thisSequence.miscSequence.@object.GetComponent(typeof(SpriteText));
                    // A textID of -1 or less selects the literal string1 instead of a localized
                    // EXTRAS entry. The object must carry a SpriteText.
                    if(thisSequence.miscSequence.textID > -1)
                        spriteText.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.EXTRAS, thisSequence.miscSequence.textID);
                    else
                        spriteText.Text = thisSequence.miscSequence.string1;
                    break;

                case MISC_ACTIONS.SHOW_TEXT:
                    break;
                case MISC_ACTIONS.MOVE_OBJECT:
                    thisSequence.miscSequence.@object.transform.position = thisSequence.miscSequence.pos;
                    break;
                case MISC_ACTIONS.MOVE_PLAYER_AND_SET_POS:
                    // Updates the transform, the entity's own stored position, and the camera
                    // together, so all three agree.
                    EntityInfo entityInfo = (EntityInfo)thisSequence.miscSequence.@object.GetComponent(typeof(EntityInfo));
                    thisSequence.miscSequence.@object.transform.position = thisSequence.miscSequence.pos;
                    entityInfo.setPosition(thisSequence.miscSequence.pos);
                    gDM.SnapCamera(thisSequence.miscSequence.pos);
                    break;
                case MISC_ACTIONS.PLAY_MUSIC:
                    PlayMusic(thisSequence.miscSequence);
                    break;
                case MISC_ACTIONS.PLAY_SOUND:
                    PlaySound(thisSequence.miscSequence);
                    break;
                case MISC_ACTIONS.QUIT_LEVEL:
                    // Loads scene index 0 straight away, without running EndEvent.
                    Application.LoadLevel(0);
                    break;
                case MISC_ACTIONS.END_LEVEL:
                    gDM.EndLevel();
                    break;
                case MISC_ACTIONS.TOGGLE_OBJ_ENABLE:
                    if(thisSequence.miscSequence.boolean2)
                        thisSequence.miscSequence.@object.SetActiveRecursively(true);
                    else
                        thisSequence.miscSequence.@object.SetActiveRecursively(false);
                    break;
                case MISC_ACTIONS.NEXT_EVENTSEQUENCE:
                    gDM.myGUI.BeginEvent(thisSequence.miscSequence.@object);
                    break;
                case MISC_ACTIONS.NEXT_EVENTSEQUENCE_FRONT:
                    // This object's EndEvent will then pass false to ResumeGame. The next event is
                    // started through BeginEventImmediately rather than BeginEvent.
                    bTurnHudBackOn = false;
                    gDM.myGUI.BeginEventImmediately(thisSequence.miscSequence.@object);
                    break;
                case MISC_ACTIONS.PLAY_ANIMATION:
                    PlayAnimation(thisSequence.miscSequence.@object, thisSequence.miscSequence.animClip);
                    break;
                case MISC_ACTIONS.TOGGLE_RESET_ON_DEATH:
                    // Sets whether the dungeon master's reset-on-death flag is on.
                    gDM.bResetOnDeath = thisSequence.miscSequence.boolean1;
                    break;
                default:
                    break;
                }
            }

            else if(thisSequence.sequenceType == SEQUENCE_TYPES.ACTOR_ACTION)
            {
                // Actor actions with no matching branch do nothing.
                if(thisSequence.actorSequence.actorAction == ACTOR_ACTIONS.LOCATION)
                    MoveActorTo(thisSequence.actorSequence);
                else if(thisSequence.actorSequence.actorAction == ACTOR_ACTIONS.WALK_TO)
                    WalkActorTo(thisSequence.actorSequence);
                else if(thisSequence.actorSequence.actorAction == ACTOR_ACTIONS.TURN_ACTORS_ON)
                    TurnActorsOn();
                else if(thisSequence.actorSequence.actorAction == ACTOR_ACTIONS.TURN_ACTORS_OFF)
                    TurnActorsOff();
                else if(thisSequence.actorSequence.actorAction == ACTOR_ACTIONS.PLAY_ANIMATION)
                    BeginActorAnimation(thisSequence.actorSequence);
            }
            else if(thisSequence.sequenceType == SEQUENCE_TYPES.CAMERA_ACTION)
            {
                // Every camera action completes at once except PLAY_ANIMATION, which can advance
                // on its own through Update when nextEventOnEnd is set.
                CAMERA_ACTIONS cameraAction = thisSequence.cameraSequence.cameraAction;
                switch(cameraAction)
                {
                case CAMERA_ACTIONS.LOCATION:   // Move the camera to the position         
                    MoveCamera(thisSequence.cameraSequence);
                    break;
                case CAMERA_ACTIONS.PLAY_ANIMATION: // Play an animation
                    BeginCameraAnimation(thisSequence.cameraSequence);
                    break;
                case CAMERA_ACTIONS.CAMERA_FADE_IN: // Turn the fade in effect on 
                    CameraFade(true, thisSequence.cameraSequence.fadeTime, thisSequence.cameraSequence.useCutsceneCamera);
                    break; 
                case CAMERA_ACTIONS.CAMERA_FADE_OUT: // Turn the fade out effect on 
                    CameraFade(false, thisSequence.cameraSequence.fadeTime, thisSequence.cameraSequence.useCutsceneCamera);
                    break;
                case CAMERA_ACTIONS.DISABLE_CUTSCENECAMERA: // Turn off cutscene camera
                    gEvtController.cutsceneCamera.enabled = false;
                    mainCamera.enabled = true;
                    break;
                case CAMERA_ACTIONS.ENABLE_CUTSCENECAMERA: // Turn on cutscene camera
                    mainCamera.enabled = false;
                    gEvtController.cutsceneCamera.enabled = true;
                    break;
                case CAMERA_ACTIONS.SET_CAMERATARGET: // Snap the main camera to the target position
                    gDM.SnapCamera(thisSequence.cameraSequence.moveToPos);
                    break;
                case CAMERA_ACTIONS.SHAKE_CAM: // Shake the cutscene camera
                    // fadeTime is reused as the shake duration. The amplitude is 2 on x and y, and
                    // the shake is applied to the cutscene camera only.
                    Hashtable hash = new Hashtable();
                    hash.Add("x", 2f);
                    hash.Add("y", 2f);
                    hash.Add("time", thisSequence.cameraSequence.fadeTime);
                    Debug.Log("Shaking camera for " +thisSequence.cameraSequence.fadeTime);
                    iTween.ShakePosition(gEvtController.cutsceneCamera.gameObject, hash);
                    break;
                default:
                    break;
                }
            }
            else if(thisSequence.sequenceType == SEQUENCE_TYPES.CONVERSATION)
                DisplayConversation(thisSequence.conversation);
            else if(thisSequence.sequenceType == SEQUENCE_TYPES.NOTIFICATION)
                gEvtController.DisplayEventNotification(thisSequence.notification);
            #endregion // Sequence Event Types

            // The event panel is brought in after every step, whatever its type.
            gEvtController.gEventPanel.BringIn();
        }
        else
            EndEvent();
    }

    /// <summary>
    /// Clears what the step being left put on screen. It runs before the index moves, so it reads
    /// the old step.
    /// </summary>
    public virtual void DismissEvent()
    {
        thisSequence = sequence[gEvtController.gEventSequenceIndex];
        gDM.myGUI.SetTutorialMessage(" ");

        if(thisSequence.sequenceType == SEQUENCE_TYPES.ACTOR_ACTION)
            updateWalk = false;
        else if(thisSequence.sequenceType == SEQUENCE_TYPES.CAMERA_ACTION)
            return;
        else if(thisSequence.sequenceType == SEQUENCE_TYPES.CONVERSATION)
        {
            gEvtController.gConvoPanelManager.Dismiss();
            gEvtController.gConvoPanelBackground.SetColor(new Color(255, 255,255, 0));

            // whoIsSpeaking must index a valid actor, even when that actor has no portrait.
            if(actorsInScene[thisSequence.conversation.whoIsSpeaking].portrait)
                actorsInScene[thisSequence.conversation.whoIsSpeaking].portrait.gameObject.active = false;
        }
        else if(thisSequence.sequenceType == SEQUENCE_TYPES.NOTIFICATION)
        {
            gEvtController.gNotification.Dismiss();
            gDM.myGUI.gPointerGlove.Hide(true);
        }
        else if(thisSequence.sequenceType == SEQUENCE_TYPES.MISC_ACTION)
            gDM.myGUI.gPointerGlove.Hide(true);
    }

    /** 
     * @brief Fake a selection of a tile for tutorial purposes, typically used for camera positioning.
     * @param thisMiscSequence Pass the misc sequence to access the object
     */
    public virtual void SelectTile(MiscSequence thisMiscSequence)
    {
        // The object must carry an ObjectInfo. The selection is driven directly instead of through
        // player input.
        ObjectInfo objBeingClicked = (ObjectInfo)thisMiscSequence.@object.GetComponent(typeof(ObjectInfo));
        objBeingClicked.OnObjectSelected(true);
    }

    /** 
     * @brief Shows the pointer.
     * @param pointerPos The position of the pointer
     */
    public virtual void ShowPointer(Vector3 pointerPos)
    {
        gDM.myGUI.gPointerGlove.Hide(false);
        // The position is local, so pos is measured in the pointer glove's parent space.
        gDM.myGUI.gPointerGlove.transform.localPosition = pointerPos;
        gDM.myGUI.gPointerGlove.PlayAnim(0);
    }

    public virtual void ActivatePlayer(MiscSequence thisMiscSequence)
    {
        Debug.Log("Am i setting the player or what?!" + thisMiscSequence.@object);
        // When deactivating, the object's name with a Static prefix is pushed onto the dungeon
        // master's deactivated-this-turn list. The object is then set active or inactive to match
        // boolean1.
        if(!thisMiscSequence.boolean1)
            gDM.sDeactivatedThisTurnList.Push("Static" + thisMiscSequence.@object.name);

        thisMiscSequence.@object.SetActiveRecursively(thisMiscSequence.boolean1);
    }

    public virtual void PlayMusic(MiscSequence thisMiscSequence)
    {
        // Mutes the background music after storing its volume, then plays the clip as a one-shot
        // on this object's AudioSource at the music volume. EndEvent fades the background music
        // back in.
        bMusicPlaying = true;
        bgMusic = GameObject.Find("BG Music");

        AudioSource thisMusic = (AudioSource)bgMusic.GetComponent(typeof(AudioSource));
        if(thisMusic)
        {
            tempMusicVol = thisMusic.volume;
            thisMusic.volume = 0.0f;
        }

        audio.volume = PlayerPrefsScript.musicVol;
        audio.PlayOneShot(thisMiscSequence.musicClip);
    }

    public virtual void PlaySound(MiscSequence thisMiscSequence)
    {
        // Uses the sound-effect volume but reads the same musicClip field as PlayMusic.
        audio.volume = PlayerPrefsScript.soundVol;
        audio.PlayOneShot(thisMiscSequence.musicClip);
    }

    public virtual void PlayAnimation(GameObject @object, AnimationClip animClip)
    {
        Debug.Log("Playing: " +animClip.name+ " on " +@object.name);
        // The clip is played by name, so it must already be in the object's Animation component.
        @object.animation.Play(animClip.name);
    }

    public virtual void MoveActorTo(ActorSequence thisActorSequence)
    {
        // The check catches an empty actor slot, but whoIsActing must still be within the array.
        if(actorsInScene[thisActorSequence.whoIsActing])
        {
            actorsInScene[thisActorSequence.whoIsActing].transform.position = thisActorSequence.moveToPos;
            actorsInScene[thisActorSequence.whoIsActing].transform.eulerAngles = thisActorSequence.rot;
        }else
            Debug.Log("ERROR: MoveActorTo() - No Actor Sequence.");
    }

    /** 
     * @brief Sends the actors to a specificed location.
     * @param thisActorSequence Pass the actor sequence to access the object/s
     */
    public virtual void WalkActorTo(ActorSequence thisActorSequence)
    {
        // Starts a linear iTween move at walkSpeed units per second. For example, 10 units at
        // speed 2 take 5 seconds. iTween then calls WalkFinished on this object with the step as
        // its argument. LookAt turns the actor toward the target as it sets off.
        updateWalk = true;
        actorsInScene[thisActorSequence.whoIsActing].gameObject.animation.Play("Walk");
        GameObject charObj = actorsInScene[thisActorSequence.whoIsActing].gameObject;

        Hashtable moveParams = new Hashtable();
        moveParams.Add("position", thisActorSequence.moveToPos);
        moveParams.Add("speed", thisActorSequence.walkSpeed);
        moveParams.Add("easetype", "Linear");
        moveParams.Add("oncomplete", "WalkFinished");
        moveParams.Add("oncompleteparams", thisActorSequence);
        moveParams.Add("oncompletetarget", this.gameObject);

        iTween.MoveTo(charObj, moveParams);

        actorsInScene[thisActorSequence.whoIsActing].transform.LookAt(thisActorSequence.moveToPos);
    }

    /** 
     * @brief The functions called after the walk ends, transforms the character back into an idle state.
     * @param thisActorSequence Pass the actor sequence to access the object/s
     */
    public virtual void WalkFinished(ActorSequence thisActorSequence)
    {
        // Blends the walking actor back into its idle loop.
        actorsInScene[thisActorSequence.whoIsActing].animation.CrossFade("Idle01");
    }

    /** 
     * @brief Plays an animation on the actor, reverting them back to idle if it doesn't loop.
     * @param thisActorSequence Pass the actor sequence to access the object/s
     */
    public virtual void BeginActorAnimation(ActorSequence thisActorSequence)
    {
        // When boolean1 is false, Idle01 is queued with a one-second crossfade to start after the
        // current clip completes. When it is true, the clip is left running.
        actorsInScene[thisActorSequence.whoIsActing].gameObject.animation.Play(thisActorSequence.animClip.name);

        if(!thisActorSequence.boolean1)
            actorsInScene[thisActorSequence.whoIsActing].gameObject.animation.CrossFadeQueued("Idle01", 1f, QueueMode.CompleteOthers);
    }

    /** 
     * @brief Plays an animation on the camera.
     * @param thisCameraSequence Pass the camera sequence to access the object/s
     */
    public virtual void BeginCameraAnimation(CameraSequence thisCameraSequence)
    {
        // Field of view is reset to 60 because MoveCamera may have changed it. The flag set at the
        // end lets Update advance once the clip stops.
        mainCamera.enabled = false;
        gEvtController.cutsceneCamera.fieldOfView = 60;
        gEvtController.cutsceneCamera.enabled = true;
        gEvtController.cutsceneCamera.animation.clip = thisCameraSequence.animClip;
        gEvtController.cutsceneCamera.animation.Play();

        playingCameraAnimation = true;
    }

    /** 
     * @brief Move the camera to a specified location.
     * @param thisCameraSequence Pass the camera sequence to access the object/s
     */
    public virtual void MoveCamera(CameraSequence thisCameraSequence)
    {
        mainCamera.enabled = false;
        gEvtController.cutsceneCamera.enabled = true;
        // Stops any running camera animation, which would otherwise keep moving the camera away
        // from the position set here.
        gEvtController.cutsceneCamera.animation.Stop();
        gEvtController.cutsceneCamera.transform.position = thisCameraSequence.moveToPos;
        gEvtController.cutsceneCamera.transform.rotation = Quaternion.Euler(thisCameraSequence.rotateTo);
        gEvtController.cutsceneCamera.fieldOfView = thisCameraSequence.fieldOfView;
    }

    /** 
     * @brief A simple camera fade.
     * @param fadeIn Fade in or out?
     * @param fadeTime How long will it take?
     * @param cameraOn Cutscene or main camera?
     */
    public virtual void CameraFade(bool fadeIn, float fadeTime, bool cameraOn)
    {
        // cameraOn selects which camera renders. A target alpha of 0 clears the overlay and 1
        // makes it fully black. A fadeTime of 0 sets the overlay colour directly instead of
        // tweening.
        mainCamera.enabled = !cameraOn;
        gEvtController.cutsceneCamera.enabled = cameraOn;
        int interpType = 0;
        if(fadeIn)
        {
            Debug.Log("Fading In!");
            if(fadeTime == 0)   gDM.cameraTexture.guiTexture.color = new Color(0, 0, 0, 0);
            else                iTween.CameraFadeTo(0, fadeTime);
        }else
        {
            if(fadeTime == 0)   gDM.cameraTexture.guiTexture.color = new Color(0, 0, 0, 1);
            else                iTween.CameraFadeTo(1, fadeTime);
        }
    }

    /** 
     * @brief Displays the conversation and who is currently speaking
     * @param thisConvo Important conversation information, pass in the container.
     */
    public virtual void DisplayConversation(Conversation thisConvo)
    {
        Transform convoPanelManager = null;
        SpriteText convoTextTemp = null;
        bool bChangingActors = true;

        ActorInfo actorInfo = actorsInScene[thisConvo.whoIsSpeaking];
        // The prompt text is refreshed on every line, so a change of control scheme shows up in
        // the next conversation line.
        SetTapToContinueText();

        if(thisConvo.playAnimation)
        {
            actorInfo.gameObject.animation.Play(thisConvo.animClip.name);
            actorInfo.gameObject.animation.CrossFadeQueued("Idle01", 1f, QueueMode.CompleteOthers);
        }

        // Compared only when the previous step was also a conversation. The same speaker keeps
        // their portrait, and a different speaker hides the previous portrait.
        if(gEvtController.gEventSequenceIndex > 0)
        {
            Conversation prevConvo = sequence[gEvtController.gEventSequenceIndex - 1].conversation;
            if(prevConvo != null && sequence[gEvtController.gEventSequenceIndex - 1].sequenceType == SEQUENCE_TYPES.CONVERSATION)
            {
                if(prevConvo.whoIsSpeaking == thisConvo.whoIsSpeaking)
                    bChangingActors = false;
                else
                {
                    ActorInfo previousActorInfo = actorsInScene[prevConvo.whoIsSpeaking];
                    if(previousActorInfo.portrait)
                        previousActorInfo.portrait.gameObject.active = false;
                }
            }
        }
        
        gEvtController.gConvoPanelManager.BringIn("Conversation");

        // The line is looked up in the CONVO localization table by uniqueID.
        convoText.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.CONVO, thisConvo.uniqueID);

        if(!thisConvo.tapToContinue)    tapToContinue.Hide(true);
        else                            tapToContinue.Hide(false);

        Transform actorTrans = actorInfo.transform;
        convoName.Text = actorInfo.characterName;

        if(actorInfo.portrait)
        {
            // The portrait sits 3 units closer than the panel manager on z.
            float depth = gEvtController.gConvoPanelManager.transform.position.z - 3;

            actorInfo.portrait.gameObject.active = true;
            // For the right side, the portrait starts at x = 1000 and slides to 498. For the left
            // side, it starts at -1000 and slides to -489. Both sides use y = -362, and the slide
            // takes 0.6 seconds with easeOutQuad.
            actorInfo.portrait.gameObject.transform.position = (thisConvo.whichSide)? new Vector3(1000, -362, depth) : new Vector3(-1000, -362, depth);
            Vector3 newPos = (thisConvo.whichSide)? new Vector3(498, -362, depth) : new Vector3(-489, -362, depth);

            // The y component of the portrait's rotation is set to 180 on the left side and 0 on
            // the right.
            if(!thisConvo.whichSide)
            {
                Quaternion portraitRot = actorInfo.portrait.transform.rotation;
                portraitRot.y = 180;
                actorInfo.portrait.transform.rotation = portraitRot;
            }
            else
            {
                Quaternion portraitRot = actorInfo.portrait.transform.rotation;
                portraitRot.y = 0;
                actorInfo.portrait.transform.rotation = portraitRot;
            }

            iTween.MoveTo(actorInfo.portrait.gameObject, iTween.Hash("position", newPos,
                                                              "time", 0.6f,
                                                              "easetype", "easeOutQuad"));
        }

        // Places the cutscene camera at height 9 over the speaker, moves it 10 units along the
        // speaker's forward direction, and aims it at height 7. For example, a speaker at (4, 0,
        // 2) facing +z gives a camera at (4, 9, 12) looking at (4, 7, 2).
        if(thisConvo.cameraLookAt)
        {
            gEvtController.cutsceneCamera.animation.Stop();
            mainCamera.enabled = false;
            gEvtController.cutsceneCamera.enabled = true;
            gEvtController.cutsceneCamera.transform.position = new Vector3(actorTrans.position.x, 9, actorTrans.position.z);
            gEvtController.cutsceneCamera.transform.Translate(actorTrans.forward * 10, Space.World);
            gEvtController.cutsceneCamera.transform.LookAt(new Vector3(actorTrans.position.x, 7, actorTrans.position.z));
        }
    }

    public virtual bool EventRunning()
    {
        return eventRunning;
    }

    public virtual void SetEventRunning(bool onOff)
    {
        eventRunning = onOff;
    }

    public virtual bool WaitingForInput()
    {
        return bWaitingForInput;
    }

    public virtual bool WaitingForSelection()
    {
        // True while either a selection or an attack is still pending.
        return (bWaitingForSelection || bWaitingForAttack);
    }

    public virtual bool WaitingForAttack()
    {
        return bWaitingForAttack;
    }

    public virtual bool CheckForCurrentAction(TUTORIAL_ACTIONS action)
    {
        // Also resets thisSequence from the controller index, which must point at a valid step.
        thisSequence = sequence[gEvtController.gEventSequenceIndex];
        return (thisSequence.tutorialSequence.tutorialAction == action) ? true : false;
    }

    /// <summary>
    /// Returns true when the input was consumed by the tutorial. Confirm always advances, whatever
    /// the action. Left mouse is swallowed while a selection is pending. The other controls succeed
    /// only when they match the current tutorial action, and SkipEventSequence matches
    /// WAIT_FOR_PLAYER_TURN.
    /// </summary>
    public virtual bool ProcessInput(int input)
    {
        thisSequence = sequence[gEvtController.gEventSequenceIndex];
        bool bSuccesfulProcess = false;

        switch (input)
        {
            case (int)DMControls.Confirm:
                // Selection targets and the arrow are cleared only for confirmation and attack
                // waits. The remaining flags are reset in every case.
                if(thisSequence.tutorialSequence.tutorialAction == TUTORIAL_ACTIONS.WAIT_FOR_CONFIRMATION || thisSequence.tutorialSequence.tutorialAction == TUTORIAL_ACTIONS.WAIT_FOR_ATTACK)
                {
                    gDM.SetSelectionTargets(null, null);
                    bobbingArrow.SetActiveRecursively(false);
                }

                bWaitingForSelection = false;
                bWaitingForAttack = false;
                gDM.myGUI.SetTutorialMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.TUTORIAL, thisSequence.tutorialSequence.completionMessageID));
                bWaitingForInput = false;
                StartCoroutine(NextEventIn(thisSequence.tutorialSequence.nextEventDelay));
                return true;
            case (int)DMControls.LeftMouse: // Tutorial selection, must wait for proper objects to be selected
                if(bWaitingForSelection)
                    return true;
                break;
            case (int)DMControls.RotateLeft:
                if(thisSequence.tutorialSequence.tutorialAction == TUTORIAL_ACTIONS.WAIT_FOR_ROTATE)
                    bSuccesfulProcess = true;
                break;
            case (int)DMControls.ZoomCam:
                if(thisSequence.tutorialSequence.tutorialAction == TUTORIAL_ACTIONS.WAIT_FOR_ZOOM)
                    bSuccesfulProcess = true;
                break;
            case (int)DMControls.ChangeCharacter:
                if(thisSequence.tutorialSequence.tutorialAction == TUTORIAL_ACTIONS.WAIT_FOR_CHANGE_PLAYERS)
                    bSuccesfulProcess = true;
                break;
            case (int)DMControls.NextAbility:
                if(thisSequence.tutorialSequence.tutorialAction == TUTORIAL_ACTIONS.WAIT_FOR_CHANGE_ABILITY)
                    bSuccesfulProcess = true;
                break;
            case (int)DMControls.EndTurn:
                if(thisSequence.tutorialSequence.tutorialAction == TUTORIAL_ACTIONS.WAIT_FOR_END_TURN)
                    bSuccesfulProcess = true;
                break;
            case (int)DMControls.Inventory:
                if(thisSequence.tutorialSequence.tutorialAction == TUTORIAL_ACTIONS.WAIT_FOR_INVENTORY)
                    bSuccesfulProcess = true;
                break;
            case (int)DMControls.SkipEventSequence:
                if(thisSequence.tutorialSequence.tutorialAction == TUTORIAL_ACTIONS.WAIT_FOR_PLAYER_TURN)
                    bSuccesfulProcess = true;
            break;
            default:
                break;
        }

        if(bSuccesfulProcess)
        {
            // The second call replaces the first, so the localized completion message is the one
            // left on screen.
            gDM.myGUI.SetTutorialMessage(thisSequence.tutorialSequence.completionMessage);
            gDM.myGUI.SetTutorialMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.TUTORIAL, thisSequence.tutorialSequence.completionMessageID));

            gDM.myGUI.DismissRotateHelp();
            bWaitingForInput = false;
            StartCoroutine(NextEventIn(thisSequence.tutorialSequence.nextEventDelay));
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Polls in steps of 0.1 seconds. For example, a time of 0.35 goes 0.25, 0.15, 0.05, then
    /// -0.05, which takes four waits or about 0.4 seconds. A time of 0 skips the loop and continues
    /// at once.
    /// </summary>
    public virtual IEnumerator NextEventIn(float time)
    {
        timeToElapse = time;
        nextEventButton.Hide(false);
        while(timeToElapse > 0)
        {
            yield return new WaitForSeconds(0.1f);
            timeToElapse -= 0.1f;
        }

        nextEventButton.Hide(true);
        // ContinueEvent advances to the next step and shows the next-event button again.
        ContinueEvent();
    }

    public virtual void SetTapToContinueText()
    {
        // The desktop platforms choose click or controller wording. Android sets text only under
        // console controls. On any other platform, or for an unmatched desktop controller type,
        // the text is left unchanged.
        switch(Application.platform)
        {
        case RuntimePlatform.WindowsPlayer: case RuntimePlatform.WindowsEditor: case RuntimePlatform.OSXPlayer: case RuntimePlatform.OSXEditor:
            if(!gDM.bConsoleControls)
                tapToContinue.Text = "Click to Continue";
            else
            {
                if(gDM.controllerType == ControllerTypes.Sony)
                    tapToContinue.Text = "Press X to Continue";
                else if(gDM.controllerType == ControllerTypes.XBOX)
                    tapToContinue.Text = "Press A to Continue";
            }
            break;
        case RuntimePlatform.Android:
            if(gDM.bConsoleControls)
            {
                if(gDM.controllerType == ControllerTypes.OUYA)
                    tapToContinue.Text = "Press O to Continue";
                else if(gDM.controllerType == ControllerTypes.Sony)
                    tapToContinue.Text = "Press X to Continue";
                else
                    tapToContinue.Text = "Press A to Continue";
            }
            break;
        default:
            break;
        }

    }
}

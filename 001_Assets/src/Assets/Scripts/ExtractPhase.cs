/*
 * Runs the block-extraction phase of a stacking-tower game: each call to Extract shrinks a corner
 * marker, advances a touch state machine in inputState, then runs one handler chosen by
 * interactMode. The handlers pass control to each other only by writing interactMode, and they
 * save the previous value in interactModeLast so that later steps can tell where they came from.
 * The flow goes from choosing a brick (Selecting), to framing it with the camera (CamPanning), to
 * waiting for a touch on it (Selected), to telling a tap from a hold (Interact). From there it
 * goes to a physics drag (Dragging) or to waiting for a pushed brick to settle (BlockMove), and
 * free camera control (CamUser) can break in along the way. Awake must run before any other
 * method, because every handler uses the sibling components and camera scripts that it caches.
 * CheckBlockExtracted ends the phase: it removes the brick from its layer and switches the game
 * phase to iTRANSITION.
 */
using UnityEngine;

[System.Serializable]
public class ExtractPhase : MonoBehaviour
{
    
    
    //--------------------------------------------------------------------------------------------------------
    //  MonoBehaviour methods

    
    
    private TaskManagerScript taskMgr;

    
    private AudioManager audioMgr;

    
    private GameFlow gameFlow;

    
    private GameTimer gameTimer;

    
    private TowerSetUp towerSetUp;

    
    private BrickSelect brickSelect;

    
    private DragRigidbody dragRigidbody;

    
    private Replace replace;

    
    private Approx approx;

    
    private ArcadeScript arcadeScript;

    
    private OnlineMultiplayerManagerScript onlineMgrScript;

    
    private TowerStateCache towerCache;

    
    private InputMgr inputMgr;

    
    private MasterCamera camMaster;

    
    private UserCamera userCamera;

    
    private ZoomCamera zoomCamera;

    
    private PassNPlay pnpScript;

    
    private OSDElements OSD;

    
    /// <summary>
    /// Touch state that Extract derives each call: TOUCH on a new press, DRAG once the finger moves
    /// far enough, TAP when a TOUCH is released, otherwise NONE.
    /// </summary>
    public eInputState inputState;

    
    /// <summary>
    /// Selects the handler in Extract: 0 Selecting, 3 CamPanning, 4 CamUser, 1 Selected, 5
    /// Interact, 2 Dragging, 6 BlockMove.
    /// </summary>
    public int interactMode;

    
    /// <summary>
    /// Mode that was current before the last switch; CamPanning tests it for 0, and the release
    /// branch of Interact tests it for 6.
    /// </summary>
    public int interactModeLast;

    
    /// <summary>
    /// Brick under the current or last touch; it may be null when the touch hit nothing or hit a
    /// row that cannot be selected.
    /// </summary>
    public BrickData brickTouched;

    
    public BrickData brickReleased;

    
    public bool canTapPosX;

    
    public bool canTapNegX;

    
    public bool canPullPosX;

    
    public bool canPullNegX;

    
    public bool canDrag;

    
    public Vector3 touchPos;

    
    /// <summary>
    /// Counts calls to Interact while a touch is held; 5 shows the lock-on marker, and more than 8
    /// turns the touch into a drag instead of a tap.
    /// </summary>
    public int touchTicks;

    
    /// <summary>
    /// Set to 1 second on each new selection and counted down to 0 in Selected.
    /// </summary>
    public float easyInteractTime;

    
    public bool HUDFlash;

    
    /// <summary>
    /// Frame counter for the flash ring, advanced at 30 per second in Extract; the flash stops at
    /// 5, which takes about 0.17 seconds.
    /// </summary>
    public float HUDFlashFame;

    
    public Vector3 HUDFlashFamePos;

    
    public new virtual void Awake()
    {
        // The application-level managers sit on a separate object that may be absent, so those
        // three references stay null when it is missing; the components after this are looked up
        // on this object and on the main camera without such a check.
        GameObject ctrl = null;
        ctrl = GameObject.Find("ApplicationController");
        if (ctrl)
        {
            this.taskMgr = (((TaskManagerScript)(ctrl.GetComponent(typeof(TaskManagerScript)))));
            this.audioMgr = (((AudioManager)(ctrl.GetComponent(typeof(AudioManager)))));
            this.onlineMgrScript = (((OnlineMultiplayerManagerScript)(ctrl.GetComponent(typeof(OnlineMultiplayerManagerScript)))));
        }

        this.gameFlow = (((GameFlow)(this.GetComponent(typeof(GameFlow)))));
        this.gameTimer = (((GameTimer)(this.GetComponent(typeof(GameTimer)))));
        this.towerSetUp = (((TowerSetUp)(this.GetComponent(typeof(TowerSetUp)))));
        this.brickSelect = (((BrickSelect)(this.GetComponent(typeof(BrickSelect)))));
        this.dragRigidbody = (((DragRigidbody)(this.GetComponent(typeof(DragRigidbody)))));
        this.replace = (((Replace)(this.GetComponent(typeof(Replace)))));
        this.approx = (((Approx)(this.GetComponent(typeof(Approx)))));
        this.inputMgr = (((InputMgr)(this.GetComponent(typeof(InputMgr)))));
        this.arcadeScript = (((ArcadeScript)(this.GetComponent(typeof(ArcadeScript)))));
        this.pnpScript = (((PassNPlay)(this.GetComponent(typeof(PassNPlay)))));
        this.towerCache = (((TowerStateCache)(this.GetComponent(typeof(TowerStateCache)))));
        this.camMaster = (((MasterCamera)(Camera.main.GetComponent(typeof(MasterCamera)))));
        this.userCamera = (((UserCamera)(Camera.main.GetComponent(typeof(UserCamera)))));
        this.zoomCamera = (((ZoomCamera)(Camera.main.GetComponent(typeof(ZoomCamera)))));
        // The on-screen display comes from a separate OSDCamera object, and OnGUI draws its touch
        // rings through it.
        this.OSD = (((OSDElements)(GameObject.Find("OSDCamera").GetComponent(typeof(OSDElements)))));
    }

    
    /// <summary>
    /// Resets the phase to plain selection: clears any selected brick and pinch zoom, centres the
    /// camera focus on the tower axis at distance 10, and ends in mode 0 with no input state.
    /// </summary>
    public virtual void Sstart()
    {
        this.brickSelect.Clear_Selected();
        this.dragRigidbody.SetCentreOfMassOnly(false);
        this.userCamera.CancelPinchZoom();
        this.camMaster.camDestFocalPoint.x = 0;
        this.camMaster.camDestFocalPoint.z = 0;
        this.camMaster.camDestDistance = 10;
        // Reverts all approximation, then applies it again from layer 0 to height-2 and
        // de-approximates the top layer (index height-1) on its own.
        this.approx.SuperApprox_RevertAll();
        this.approx.SuperApprox_Layers(0, this.towerSetUp.height - 2, 5);
        this.towerSetUp.DeApproximateLayer(this.towerSetUp.height - 1);
        this.interactMode = 0;
        this.inputState = eInputState.NONE;
    }

    //--------------------------------------------------------------------------------------------------------
    //  General Methods

    
    public virtual void setNewSelection(BrickData brick)
    {
        // Restarts sound effect 1 so that a repeated selection plays the click again from its
        // start.
        AudioManager.StopSoundEffect(1);
        AudioManager.Play(AudioTag.SOUNDFX, 1, 1.0f, 1.0f, false);
        // The top layer and any row above height-2 cannot be selected; with height 18, rows 0 to
        // 16 are allowed and row 17 turns into a deselect.
        if ((brick != null) && (brick.row > (this.towerSetUp.height - 2))) { brick = null; }
        if (brick == null)
        {
            // Deselect work, such as the stat, the approximation reset and re-centring the camera,
            // happens only if something was selected, but the mode always returns to 0.
            if (this.brickSelect.GetSelectedBrickData() != null)
            {
                this.brickSelect.Clear_Selected();
                StatLog.LogStat(EStatItem.BLOCK_DESELECTED, 0);
                this.approx.SuperApprox_RevertAll();
                this.approx.SuperApprox_Layers(0, this.towerSetUp.height, 5);
                this.camMaster.camDestFocalPoint.x = 0;
                this.camMaster.camDestFocalPoint.z = 0;
            }
            this.interactMode = 0;
        }
        else
        {
            StatLog.LogStat(EStatItem.BLOCK_SELECTED, 0);
            this.brickSelect.HighlightOff();
            this.brickSelect.SetBrickSelected(brick);
            this.brickSelect.BrickSelect_SetCamera();
            // taskMgr may be null when ApplicationController was not found, so arcade parameters
            // are set only when it exists and arcade mode is on.
            if (((bool)(this.taskMgr)) && this.taskMgr.GetGameModeArcade())
                this.arcadeScript.SetSelectedBlockParameters(this.brickSelect.brickSelected);
            this.interactModeLast = this.interactMode;
            // Mode 3 hands over to CamPanning, which waits for the camera to frame the new brick
            // before it allows any interaction; user camera control is turned off during that
            // move.
            this.interactMode = 3;
            this.userCamera.enabled = false;
            this.easyInteractTime = 1.0f;
        }
    }

    
    /// <summary>
    /// Treats a body as moving only while it is awake and either its speed is above 0.05 (squared
    /// 0.0025) or its angular speed is above 0.3 rad/s (squared 0.09).
    /// </summary>
    public virtual bool rb_moving2(Rigidbody rgd)
    {
        if ((!rgd.IsSleeping()) && ((Vector3.SqrMagnitude(rgd.velocity) > 0.0025f) || (rgd.angularVelocity.sqrMagnitude > 0.09f)))
        {
            return true;
        }
        return false;
    }

    
    /// <summary>
    /// Success test for the selected brick: it needs a BrickSelectedScript on the brick object, and
    /// it needs more than 5 updates on that script with collisionCount2 at 0.
    /// </summary>
    public virtual bool CheckBlockExtracted()
    {
        BrickData select = null;
        BrickSelectedScript script = null;
        select = (this.brickSelect.GetSelectedBrickData());
        if (select != null)
        {
            script = (((BrickSelectedScript)(select.obj.GetComponent(typeof(BrickSelectedScript)))));
            if ((script.updated > 5) && (script.collisionCount2 == 0))
            {
                // Stops the active drag first, so that the static DragRigidbody.brick check below
                // can see that no brick is being dragged in the same call.
                this.dragRigidbody.Terminate();
            }

            // Counts the brick as removed only when no drag is active and the contact conditions
            // still hold; otherwise it returns false and the caller keeps its current mode.
            if (((DragRigidbody.brick == null) && (script.updated > 5)) && (script.collisionCount2 == 0))
            {
                this.towerSetUp.BrickRemoveFromLayer(select);
                // Edge 0 marks a centre brick; any other value is logged as an edge removal.
                if (select.edge == 0)
                { StatLog.LogStat(EStatItem.CENTER_BLOCK_REMOVED, 0); }
                else
                { StatLog.LogStat(EStatItem.EDGE_BLOCK_REMOVED, 0); }
                if (((bool)(this.taskMgr)) && this.taskMgr.GetGameModeArcade())
                    this.arcadeScript.SetBlockSuccessfullyRemoved();
                this.gameFlow.SetGamePhase(GamePhases.iTRANSITION);

                return true;
            }
        }

        return false;
    }

    
    /// <summary>
    /// Mode 0 handler. A press highlights the brick under the finger, a large enough move passes
    /// control to the free camera, and a release selects whatever brick lies under the release
    /// point.
    /// </summary>
    public virtual void Selecting()
    {
        if ((this.inputMgr.InpMgr_GetTouchCount() == 1) && (this.inputMgr.InpMgr_GetTouchPressed(0)))
        {
            // Touch colliders are set up only around the BrickUnder query and torn down right
            // after it, in the same order each time the code picks a brick.
            this.brickSelect.UpdateTouchColliders();
            this.brickTouched = this.brickSelect.BrickUnder(this.inputMgr.InpMgr_GetTouchPos(0));
            if ((this.brickTouched != null) && (this.brickTouched.row < (this.towerSetUp.height - 1)))
            {
                this.brickSelect.Highlight(this.brickTouched);
            }
            this.touchTicks = 0;
            this.brickSelect.EndTouchColliders();
            this.touchPos = this.inputMgr.InpMgr_GetTouchPos(0);
        }
        if ((this.inputMgr.InpMgr_GetTouchCount() == 2) || (this.inputMgr.InpMgr_GetTouchCount() == 1))
            if (this.inputMgr.InpMgr_GetTouchMove(0).magnitude > (8.0f / TaskManagerScript.resolutionScale.y))
            {
                this.brickTouched = null;
                this.brickSelect.HighlightOff();
                this.interactModeLast = this.interactMode;
                this.interactMode = 4;
                this.userCamera.enabled = true;
                this.zoomCamera.enabled = true;
                this.touchTicks = 0;
            }
        // A release runs after the move test in the same call, so a drag that ends on this frame
        // still reaches setNewSelection.
        if (this.inputMgr.InpMgr_GetTouchReleased(0))
        {
            this.brickSelect.UpdateTouchColliders();
            this.brickReleased = this.brickSelect.BrickUnder(this.inputMgr.InpMgr_GetTouchPos(0));
            this.brickSelect.EndTouchColliders();
            this.touchTicks = 0;
            this.brickTouched = this.brickReleased;
            if ((this.brickTouched != null) && (this.brickTouched.row > (this.towerSetUp.height - 2)))
            { this.brickTouched = null; }
            this.setNewSelection(this.brickTouched);
        }
    }

    
    /// <summary>
    /// Mode 3 handler: keeps user camera control off until the master camera reaches its target,
    /// then moves to mode 1.
    /// </summary>
    public virtual void CamPanning()
    {
        this.userCamera.enabled = false;
        this.touchPos = this.inputMgr.InpMgr_GetTouchPos(0);
        if (this.camMaster.Cam_IsAtTarget())
        {
            // The interaction approximation is set only when the selection came straight from
            // Selecting (last mode 0), not when it came back from the free camera.
            if (this.interactModeLast == 0)
            { this.brickSelect.BS_SetApproxForInteractions(); }
            // Aligns the drag frame with the brick's current world orientation before the allowed
            // moves are worked out.
            this.dragRigidbody.SetOrientation(this.brickSelect.brickSelected.obj.transform.localToWorldMatrix);
            this.EnableValidInteraction();
            this.interactModeLast = this.interactMode;
            this.interactMode = 1;
        }
    }

    
    /// <summary>
    /// Mode 1 handler for a selected brick. A press on that same brick starts Interact (mode 5), a
    /// press elsewhere goes back to Selecting and highlights the other brick, and two touches or a
    /// drag give the camera to the user (mode 4).
    /// </summary>
    public virtual void Selected()
    {
        bool cornerStuff = default(bool);
        BrickData brickSel = null;
        Vector3 oldBrickSelect = default(Vector3);
        this.easyInteractTime -= Time.deltaTime;
        if (this.easyInteractTime <= 0)
        {
            this.easyInteractTime = 0;
            cornerStuff = false;
        }
        // cornerStuff is true on any screen size other than GAME_SCREEN_MAC, and there it makes
        // the code try a hit test against the selected brick with enlarged extents before it falls
        // back to the plain touch lookup.
        if (this.taskMgr.UIScreenSize != ScreenSize.GAME_SCREEN_MAC)
        { cornerStuff = true; }

        if ((this.inputMgr.InpMgr_GetTouchCount() == 1)
                && (this.inputMgr.InpMgr_GetTouchPressed(0)))
        {
            RaycastHit hit = default(RaycastHit);
            if (cornerStuff
                    && (this.brickSelect.brickSelected != null))
            {
                // Tests the touch against the selected brick with extents 3.0 x 1.392 x 1.8, which
                // makes touches near its edges easier to hit.
                hit = this.brickSelect.CheckForCurrentBrick2(new Vector3(3.0f, 1.392f, 1.8f));
                this.touchPos = this.inputMgr.InpMgr_GetTouchPos(0);
                if (((bool)(hit.collider)))
                {
                    this.userCamera.enabled = false;
                    this.interactModeLast = this.interactMode;
                    this.brickSelect.brickSelectWorldPosition = hit.point;
                    // The hit is stored in world space and also in the brick's local space, so
                    // that the touch point follows the brick if the brick moves.
                    this.brickSelect.brickSelectPosition = this.brickSelect.brickSelected.obj.transform.InverseTransformPoint(hit.point);
                    this.brickSelect.brickSelectDistance = hit.distance;
                    oldBrickSelect = this.brickSelect.brickSelectPosition;
                    this.brickSelect.SetSelection(this.brickSelect.brickSelected, hit);
                    brickSel = this.brickSelect.brickSelected;
                }
                else
                {
                    this.brickSelect.UpdateTouchColliders();
                    brickSel = this.brickSelect.BrickUnder(this.inputMgr.InpMgr_GetTouchPos(0));
                    this.brickSelect.EndTouchColliders();
                    // When the enlarged hit misses, the saved grab point is the previous world
                    // position turned into the brick's local space; it is applied again only if
                    // the touch still lands on the selected brick.
                    oldBrickSelect = this.brickSelect.brickSelectWorldPosition;
                    oldBrickSelect = this.brickSelect.brickSelected.obj.transform.InverseTransformPoint(oldBrickSelect);
                }
            }
            else
            {
                this.brickSelect.UpdateTouchColliders();
                brickSel = this.brickSelect.BrickUnder(this.inputMgr.InpMgr_GetTouchPos(0));
                this.brickSelect.EndTouchColliders();
                oldBrickSelect = this.brickSelect.brickSelectWorldPosition;
                oldBrickSelect = this.brickSelect.brickSelected.obj.transform.InverseTransformPoint(oldBrickSelect);
            }
            
            // Brick identity is compared with the runtime equality helper; only a touch on the
            // brick that is already selected starts an interaction.
            if ((brickSel != null) && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.brickSelect.brickSelected, brickSel))
            {
                this.userCamera.enabled = false;
                this.interactModeLast = this.interactMode;
                this.interactMode = 5;
                this.brickSelect.brickSelectPosition = oldBrickSelect;
                this.touchPos = this.inputMgr.InpMgr_GetTouchPos(0);
                // Starts the hold count at 1, so Interact can count up to the lock-on (5) and drag
                // (above 8) thresholds.
                this.touchTicks = 1;
                this.brickSelect.brickFaceTouched = this.brickSelect.GetSelectedFaceFromPos();
            }
            else
            {
                this.brickTouched = brickSel;
                if ((this.brickTouched != null) && (this.brickTouched.row < (this.towerSetUp.height - 1)))
                {
                    this.brickSelect.Highlight(this.brickTouched);
                    this.touchTicks = 0;
                }
                if ((this.brickTouched == null))
                { this.touchTicks = 0; }
                this.touchPos = this.inputMgr.InpMgr_GetTouchPos(0);
                this.interactModeLast = this.interactMode;
                // Going back to mode 0 lets Selecting make the highlighted brick the new selection
                // when the finger is released.
                this.interactMode = 0;
            }
        }

        // Runs after the press handling in the same call, so two fingers or a DRAG state win over
        // a mode 5 or mode 0 just set above.
        if ((this.inputMgr.InpMgr_GetTouchCount() == 2) || (this.inputState == eInputState.DRAG))
        {
            this.interactModeLast = this.interactMode;
            this.interactMode = 4;
            this.userCamera.enabled = true;
            this.brickSelect.HighlightOff();
        }
    }

    
    /// <summary>
    /// Mode 5 handler. It tells a tap from a hold on the selected brick: a hold of more than 8
    /// calls, or a DRAG state, starts a physics drag, and a release pushes the brick away from the
    /// touched face.
    /// </summary>
    public virtual void Interact()
    {
        int side = this.brickSelect.BrickSelect_GetFaceSelected();
        this.brickSelect.brickSelected.obj.rigidbody.WakeUp();
        this.touchTicks++;
        if (((this.inputMgr.InpMgr_GetTouchCount() == 1) && (this.touchTicks > 8))
                || ((this.inputState == eInputState.DRAG)))
        {
            this.towerSetUp.lockOnCornerObj.transform.parent = null;
            // Hides and detaches the lock-on marker from the brick so that it is not carried along
            // by the drag that follows.
            this.towerSetUp.lockOnCornerObj.active = false;
            this.canDrag = true;
            if (this.canDrag)
            {
                this.dragRigidbody.SetOrientation(this.brickSelect.brickSelected.obj.transform.localToWorldMatrix);
                side = this.brickSelect.brickFaceTouched;
                // Faces 0 and 2 are the ends of the brick and are logged as end pulls; any other
                // face is logged as a side pull.
                if (((side == 0)
                        || (side == 2)))
                { StatLog.LogStat(EStatItem.ENDPULL, 0); }
                else
                { StatLog.LogStat(EStatItem.SIDEPULL, 0); }
                
                this.dragRigidbody.RBUpdateNew();
                this.interactModeLast = this.interactMode;
                this.interactMode = 2;
            }
            else
            {
                this.interactModeLast = this.interactMode;
                this.interactMode = 1;
            }
        }
        else if ((this.inputMgr.InpMgr_GetTouchCount() == 0))
        {
            float force = default(float);
            this.towerSetUp.lockOnCornerObj.transform.parent = null;
            this.towerSetUp.lockOnCornerObj.active = false;
            BrickData brick = null;
            // The brick under the finger is checked again only when this did not come from
            // BlockMove (mode 6); a release over a different brick changes the selection and
            // leaves without a push.
            if (this.interactModeLast != 6)
            {
                this.brickSelect.UpdateTouchColliders();
                brick = this.brickSelect.BrickUnder(this.inputMgr.InpMgr_GetTouchPos(0));
                this.brickSelect.EndTouchColliders();
                if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(brick, this.brickSelect.brickSelected))
                {
                    this.interactMode = 0;
                    this.brickTouched = brick;
                    this.setNewSelection(this.brickTouched);
                    return;
                }
            }
            BrickSelectedScript script = null;
            script = (((BrickSelectedScript)(this.brickSelect.brickSelected.obj.GetComponent(typeof(BrickSelectedScript)))));
            // Clears the update counter, so that BlockMove and CheckBlockExtracted measure
            // settling from this push.
            script.updated = 0;
            side = this.brickSelect.brickFaceTouched;
            // A release after more than 8 ticks is a hold, not a tap, so side -1 sends it to the
            // branch that does nothing but give the camera back.
            if (this.touchTicks > 8)
            { side = -1; }
            // Push strength falls with height: (17 - row), clamped at 0, times 100 plus 1250. Row
            // 5 gives 2450, row 0 gives 2950, and row 17 or higher gives 1250.
            force = 17 - this.brickSelect.brickSelected.row;
            if (!(force >= 0))
            {
                force = 0;
            }
            force *= 100;
            force += 1250;
            this.touchTicks = 0;
            if ((side == 0))
            {
                // The force is in the brick's local frame: face 0 pushes along -X, face 2 along
                // +X, face 1 along -Z and face 3 along +Z, each away from the touched face.
                this.brickSelect.brickSelected.obj.rigidbody.AddRelativeForce(new Vector3(-force, 0, 0));
                StatLog.LogStat(EStatItem.ENDTAP, 0);
                // Sound plays only if the AudioManager component was found, although the call
                // itself is static.
                if (((UnityEngine.Object)this.audioMgr != (UnityEngine.Object)null))
                { AudioManager.Play(AudioTag.SOUNDFX, 1, 1.0f, 1.0f, false); }
                this.interactModeLast = this.interactMode;
                // Mode 6 hands the pushed brick to BlockMove, which waits for it to settle or be
                // extracted.
                this.interactMode = 6;
            }
            else if ((side == 2))
            {
                this.brickSelect.brickSelected.obj.rigidbody.AddRelativeForce(new Vector3(force, 0, 0));
                StatLog.LogStat(EStatItem.ENDTAP, 0);
                if (((UnityEngine.Object)this.audioMgr != (UnityEngine.Object)null))
                { AudioManager.Play(AudioTag.SOUNDFX, 1, 1.0f, 1.0f, false); }
                this.interactModeLast = this.interactMode;
                this.interactMode = 6;
            }
            else if ((side == 1))
            {
                this.brickSelect.brickSelected.obj.rigidbody.AddRelativeForce(new Vector3(0, 0, -force));
                StatLog.LogStat(EStatItem.SIDETAP, 0);
                if (((UnityEngine.Object)this.audioMgr != (UnityEngine.Object)null))
                { AudioManager.Play(AudioTag.SOUNDFX, 1, 1.0f, 1.0f, false); }
                this.interactModeLast = this.interactMode;
                this.interactMode = 6;
            }
            else if ((side == 3))
            {
                this.brickSelect.brickSelected.obj.rigidbody.AddRelativeForce(new Vector3(0, 0, force));
                StatLog.LogStat(EStatItem.SIDETAP, 0);
                if (((UnityEngine.Object)this.audioMgr != (UnityEngine.Object)null))
                { AudioManager.Play(AudioTag.SOUNDFX, 1, 1.0f, 1.0f, false); }
                this.interactModeLast = this.interactMode;
                this.interactMode = 6;
            }
            else
            {
                // No push is made for an unknown face or a long hold; camera and zoom control come
                // back and the brick stays selected in mode 1.
                this.userCamera.enabled = true;
                this.zoomCamera.enabled = true;
                this.interactModeLast = this.interactMode;
                this.interactMode = 1;
            }
        }
        else if ((this.touchTicks == 5))
        {
            this.towerSetUp.lockOnCornerObj.active = true;
            this.towerSetUp.lockOnCornerObj.transform.position = this.brickSelect.brickSelected.obj.transform.position;
            this.towerSetUp.lockOnCornerObj.transform.rotation = this.brickSelect.brickSelected.obj.transform.rotation;
            this.towerSetUp.lockOnCornerObj.transform.parent = this.brickSelect.brickSelected.obj.transform;
            this.towerSetUp.lockOnCornerObj.transform.localScale = new Vector3(0.012f, 0.012f, 0.012f);
            this.towerSetUp.lockOnCornerObj.renderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 0.2f));
        }
        else
        {
            float s = default(float);
            // On other held ticks the marker scale shrinks by 0.0015 per tick toward 0.01 at tick
            // 8; tick 1 gives 0.0205 and tick 7 gives 0.0115.
            s = 0.01f + ((8 - this.touchTicks) * 0.0015f);
            this.towerSetUp.lockOnCornerObj.transform.localScale = new Vector3(s, s, s);
        }
    }

    
    /// <summary>
    /// Mode 2 handler. It keeps the brick awake while it is dragged, and when the drag ends without
    /// an extraction (DragRigidbody.brick is null) it moves to mode 6 so the brick can settle.
    /// </summary>
    public virtual void Dragging()
    {
        this.brickSelect.brickSelected.obj.rigidbody.WakeUp();
        if (!this.CheckBlockExtracted())
        {
            this.touchPos = this.inputMgr.InpMgr_GetTouchPos(0);
            if ((DragRigidbody.brick == null))
            {
                this.interactModeLast = this.interactMode;
                this.interactMode = 6;
            }
        }
    }

    
    /// <summary>
    /// Mode 4 handler for free camera control. It does nothing while the right mouse button is
    /// held, and it ends once no finger is touching.
    /// </summary>
    public virtual void CamUser()
    {
        // The vertical swipe threshold is 80 pixels divided by the resolution scale; a swipe past
        // it either way clears the selection and re-centres the camera focus.
        float touchdistance = 80.0f / TaskManagerScript.resolutionScale.y;
        if (Input.GetMouseButton(1))
        { return; }

        if ((this.inputMgr.InpMgr_GetTouchCount() == 1))
        {
            if ((this.inputMgr.InpMgr_GetTouchMove(0).y > touchdistance)
                || (this.inputMgr.InpMgr_GetTouchMove(0).y < -touchdistance))
            {
                StatLog.LogStat(EStatItem.CAM_DESELECT, 0);
                this.brickSelect.Clear_Selected();
                StatLog.LogStat(EStatItem.BLOCK_DESELECTED, 0);
                this.camMaster.camDestFocalPoint.x = 0;
                this.camMaster.camDestFocalPoint.z = 0;
            }
            this.touchPos = this.inputMgr.InpMgr_GetTouchPos(0);
        }
        else if ((this.inputMgr.InpMgr_GetTouchCount() == 0))
        {
            // When the touch ends with a brick still selected, the face toward the camera is
            // chosen and mode 3 frames the brick again; with no selection the mode returns to 0.
            if ((this.brickSelect.GetSelectedBrickData() != null))
            {
                this.EdgeFacingCam(this.brickSelect.brickSelected, false);
                this.interactModeLast = this.interactMode;
                this.interactMode = 3;
            }
            else
            {
                this.interactMode = 0;
            }
        }
    }

    
    /// <summary>
    /// Mode 6 handler, run after a tap or a drag. It keeps checking for extraction, and once the
    /// brick has had more than 4 updates and stopped moving it goes back to mode 1 with the allowed
    /// moves worked out again.
    /// </summary>
    public virtual void BlockMove()
    {
        this.brickSelect.brickSelected.obj.rigidbody.WakeUp();
        if (!this.CheckBlockExtracted())
        {
            BrickSelectedScript script = null;
            script = (((BrickSelectedScript)(this.brickSelect.brickSelected.obj.GetComponent(typeof(BrickSelectedScript)))));
            if ((script.updated > 4)
                    && !this.rb_moving2(this.brickSelect.brickSelected.obj.rigidbody))
            {
                this.EnableValidInteraction();
                this.interactModeLast = this.interactMode;
                this.interactMode = 1;
                return;
            }
        }

        // While the brick settles, a new press on it (extents 3.0 x 1.044 x 1.8) goes straight to
        // Interact, without waiting for it to come to rest.
        if (((this.inputMgr.InpMgr_GetTouchCount() == 1)
                && this.inputMgr.InpMgr_GetTouchPressed(0))
                && this.brickSelect.brickSelected != null)
        {
            RaycastHit hit = default(RaycastHit);
            this.touchTicks = 0;
            hit = this.brickSelect.CheckForCurrentBrick2(new Vector3(3.0f, 1.044f, 1.8f));
            this.touchPos = this.inputMgr.InpMgr_GetTouchPos(0);
            if (((bool)(hit.collider)))
            {
                this.userCamera.enabled = false;
                this.interactModeLast = this.interactMode;
                this.interactMode = 5;
                this.brickSelect.brickSelectWorldPosition = hit.point;
                this.brickSelect.brickSelectPosition = this.brickSelect.brickSelected.obj.transform.InverseTransformPoint(hit.point);
                this.brickSelect.brickSelectDistance = hit.distance;
                this.brickSelect.SetSelection(this.brickSelect.brickSelected, hit);
            }
        }
    }

    
    /// <summary>
    /// Per-call entry point of the phase: it animates the selected-corner marker and the flash
    /// ring, updates inputState from the touch input, then runs the handler for the current
    /// interactMode.
    /// </summary>
    public virtual void Extract()
    {
        int mode;
        float newXscale;
        Vector3 ccTemp;
        float newYscale;
        Vector3 ccTemp2;
        float newZscale;
        Vector3 ccTemp3;
        float newXscale2;
        Vector3 ccTemp4;
        float newYscale2;
        Vector3 ccTemp42;
        float newZscale2;
        Vector3 ccTemp43;
        // Shrinks every axis of the corner marker by 0.02 per second while its X scale is above
        // 0.01; the next block clamps all axes to 0.01 once X drops below it.
        if ((this.towerSetUp.selectedCornerObj.transform.localScale.x > 0.01f))
        {
            newXscale = this.towerSetUp.selectedCornerObj.transform.localScale.x - ((0.02f * Time.deltaTime));
            ccTemp = this.towerSetUp.selectedCornerObj.transform.localScale;
            ccTemp.x = newXscale;
            this.towerSetUp.selectedCornerObj.transform.localScale = ccTemp;
            newYscale = this.towerSetUp.selectedCornerObj.transform.localScale.y - ((0.02f * Time.deltaTime));
            ccTemp2 = this.towerSetUp.selectedCornerObj.transform.localScale;
            ccTemp2.y = newYscale;
            this.towerSetUp.selectedCornerObj.transform.localScale = ccTemp2;
            newZscale = this.towerSetUp.selectedCornerObj.transform.localScale.z - ((0.02f * Time.deltaTime));
            ccTemp3 = this.towerSetUp.selectedCornerObj.transform.localScale;
            ccTemp3.z = newZscale;
            this.towerSetUp.selectedCornerObj.transform.localScale = ccTemp3;
        }

        if ((this.towerSetUp.selectedCornerObj.transform.localScale.x < 0.01f))
        {
            newXscale2 = 0.01f;
            ccTemp4 = this.towerSetUp.selectedCornerObj.transform.localScale;
            ccTemp4.x = newXscale2;
            this.towerSetUp.selectedCornerObj.transform.localScale = ccTemp4;
            newYscale2 = 0.01f;
            ccTemp42 = this.towerSetUp.selectedCornerObj.transform.localScale;
            ccTemp42.y = newYscale2;
            this.towerSetUp.selectedCornerObj.transform.localScale = ccTemp42;
            newZscale2 = 0.01f;
            ccTemp43 = this.towerSetUp.selectedCornerObj.transform.localScale;
            ccTemp43.z = newZscale2;
            this.towerSetUp.selectedCornerObj.transform.localScale = ccTemp43;
        }

        if (this.HUDFlash)
        {
            // At 30 frame steps per second the flash runs from 0 to 5, which takes about a sixth
            // of a second.
            this.HUDFlashFame += Time.deltaTime * 30.0f;
            if ((this.HUDFlashFame >= 5))
            {
                this.HUDFlash = false;
            }
        }
        // Press sets TOUCH and starts the flash; a held touch that moves more than 12 pixels
        // divided by the resolution scale becomes DRAG. Two or more touches leave the state
        // unchanged.
        if ((this.inputMgr.InpMgr_GetTouchCount() == 1))
        {
            if ((this.inputMgr.InpMgr_GetTouchPressed(0)))
            {
                this.inputState = eInputState.TOUCH;
                this.HUDFlash = true;
                this.HUDFlashFame = 0;
            }
            else
                if ((this.inputMgr.InpMgr_GetTouchMove(0).magnitude > (12.0f / TaskManagerScript.resolutionScale.y)))
            { this.inputState = eInputState.DRAG; }
        }
        else if ((this.inputMgr.InpMgr_GetTouchCount() == 0))
        {
            // On release a TOUCH becomes a TAP and a DRAG becomes NONE; any frame with no touch
            // and no release clears the state to NONE.
            if (this.inputMgr.InpMgr_GetTouchReleased(0))
            {
                if ((this.inputState == eInputState.DRAG))
                { this.inputState = eInputState.NONE; }
                else if ((this.inputState == eInputState.TOUCH))
                { this.inputState = eInputState.TAP; }
            }
            else
            { this.inputState = eInputState.NONE; }
        }
        // Each call runs exactly one handler, so a mode change made inside a handler takes effect
        // on the next call to Extract.
        mode = this.interactMode;
        switch (mode)
        {
            case 0:
                this.Selecting();
                break;
            case 3:
                this.CamPanning();
                break;
            case 4:
                this.CamUser();
                break;
            case 1:
                this.Selected();
                break;
            case 5:
                this.Interact();
                break;
            case 2:
                this.Dragging();
                break;
            case 6:
                this.BlockMove();
                break;
        }
    }

    //--BRICK HELEPERS--//
    
    
    public virtual void EnableValidInteraction()
    {
        int  faceTouched = default(int);
        BrickData selected = null;
        faceTouched = (this.brickSelect.BrickSelect_GetFaceSelected());
        selected = this.brickSelect.brickSelected;
        this.canDrag = false;
        if ((selected.edge != 0))
        {
            this.canTapPosX = true;
            this.canTapNegX = true;
            this.dragRigidbody.SetPlane(DragPlanes.XZ);
            this.dragRigidbody.ClearConstraint();
            this.dragRigidbody.AddConstraint(1);
            this.canDrag = true;
        }
        else if ((faceTouched != 0))
        {
            this.dragRigidbody.SetPlane(DragPlanes.XZ);
            this.dragRigidbody.ClearConstraint();
            this.dragRigidbody.AddConstraint(1);
            this.canDrag = true;
        }
        else if ((faceTouched != 2))
        {
            this.dragRigidbody.SetPlane(DragPlanes.XZ);
            this.dragRigidbody.ClearConstraint();
            this.dragRigidbody.AddConstraint(1);
            this.canDrag = true;
        }
    }

    
    /// <summary>
    /// Sets the selected face from how the brick's local X (end) and Z (row) axes line up with row
    /// 2 of the camera-to-world matrix. It returns 0 in every case, so callers get the face only
    /// through SetSelectedFace.
    /// </summary>
    public virtual int EdgeFacingCam(BrickData brick, bool endsOnly)
    {
        float distanceEnd = Vector3.Dot(brick.obj.transform.localToWorldMatrix.GetColumn(0), Camera.mainCamera.cameraToWorldMatrix.GetRow(2));
        float distanceRow = Vector3.Dot(brick.obj.transform.localToWorldMatrix.GetColumn(2), Camera.mainCamera.cameraToWorldMatrix.GetRow(2));
        // With endsOnly the row term is zeroed, so only end faces 0 or 2 can be chosen.
        if (endsOnly)
        { distanceRow = 0; }
        // The row axis wins only when it outweighs the end axis: for example, an end value of 0.3
        // with a row value of 0.8 gives face 1, and with -0.8 gives face 3. Otherwise the sign of
        // the end value picks face 2 (negative) or face 0.
        if ((distanceRow > Mathf.Abs(distanceEnd)))
        { this.brickSelect.SetSelectedFace(1); }
        else if ((distanceRow < -Mathf.Abs(distanceEnd)))
        { this.brickSelect.SetSelectedFace(3); }
        else if ((distanceEnd < 0))
        { this.brickSelect.SetSelectedFace(2); }
        else
        { this.brickSelect.SetSelectedFace(0); }
        return 0;
    }

    
    /// <summary>
    /// Reports whether any brick in the layer above lies more than 1.8 units past this brick's
    /// centre along its local X, in the direction of side (+1 or -1). It needs a layer to exist at
    /// row+1.
    /// </summary>
    public virtual bool EdgeCovered(BrickData brick, int side)
    {
        int  j = default(int);
        LayerData layer = null;
        Vector3 rPos = default(Vector3);
        layer = (this.towerSetUp.layers[brick.row + 1]);
        for (j = 0; j < layer.brickCount; j++)
        {
            rPos = layer.bricks[j].obj.transform.position;
            rPos = brick.obj.transform.InverseTransformPoint(rPos);
            if ((rPos.x * side) > 1.8f)
            {
                return true;
            }
        }
        return false;
    }

    
    /// <summary>
    /// The reverse test with a 0.8 limit: it returns false as soon as any brick above lies more
    /// than 0.8 units toward side, and true if none does, including when the layer above has no
    /// bricks.
    /// </summary>
    public virtual bool EdgeProtruding(BrickData brick, int side)
    {
        int  j = default(int);
        LayerData layer = null;
        Vector3 rPos = default(Vector3);
        layer = (this.towerSetUp.layers[brick.row + 1]);
        for (j = 0; j < layer.brickCount; j++)
        {
            rPos = layer.bricks[j].obj.transform.position;
            rPos = brick.obj.transform.InverseTransformPoint(rPos);
            if ((rPos.x * side) > 0.8f)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Walks the layers upward from the given index while they lie below the tower height; the
    /// inner loop skips on while a layer and the one above it both use approximation and the upper
    /// one's parentLayer is not the lower layer.
    /// </summary>
    public virtual void Layers_HingeAllApproxAbove(int layer)
    {
        int  j = default(int);
        FixedJoint joint1 = null;
        FixedJoint joint2 = null;
        Vector3 rPos = default(Vector3);
        int  xIndex = default(int);
        int  zIndex = default(int);
        LayerData layerAbove = null;
        LayerData layerBelow;
        layerBelow = (this.towerSetUp.layers[layer]);
        while ((layer < this.towerSetUp.height))
        {
            while ((layerBelow.usingApprox && this.towerSetUp.layers[layer + 1].usingApprox))
            {
                if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.towerSetUp.layers[layer + 1].parentLayer, layerBelow))
                {
                    break;
                }
                layer++;
            }
            layer++;
            layerBelow = (this.towerSetUp.layers[layer]);
        }
        if (this.towerSetUp.layers[layer].usingApprox)
        {
        }
    }

    
    /// <summary>
    /// Advances j from 1 while layer 0 and layer j both use approximation, and returns as soon as j
    /// reaches layer+1.
    /// </summary>
    public virtual void Layers_HingeAllApproxBelow(int layer)
    {
        int  j = default(int);
        LayerData layerBelow = null;
        j = 1;
        layerBelow = (this.towerSetUp.layers[0]);
        while ((layerBelow.usingApprox && this.towerSetUp.layers[j].usingApprox))
        {
            if ((j == (layer + 1)))
            {
                return;
            }
            j++;
        }
    }

    //--------------------------------------------------------------------------------------------------------
    //  GUI methods

    public virtual void OnGUI()
    {
        // Draws nothing while an interstitial ad is visible.
        if(ChartboostExample.IsInterstitialVisible())
        {
            return;
        }

        float hw = default(float);
        int  i = default(int);
        // The overlay also needs the task manager, which is absent when ApplicationController was
        // not found.
        if (!((bool)(this.taskMgr))) return;
            Color c = new Color(1.0f, 1.0f, 1.0f, .15f);
        // Rings are drawn only on Repaint events, so the other OnGUI event passes add no extra
        // draws. Dragging shows a fixed ring of 75 at the touch point, and the flash ring is
        // scaled by the resolution scale and driven by the current flash frame.
        if (this.interactMode == 2)
        {
            if (Event.current.type.Equals(UnityEngine.EventType.Repaint))
            {
                this.OSD.OSD_Circle(this.touchPos, (75), 1, c);
            }
        }
        else if (this.HUDFlash)
        {
            if (Event.current.type.Equals(UnityEngine.EventType.Repaint))
            {
                this.OSD.OSD_Circle(this.touchPos, 80 * TaskManagerScript.resolutionScale.y, (int)this.HUDFlashFame, c);
            }
        }
    }

    public virtual void Main()
    {
    }
}

/*
 * Draws the arcade game's on-screen overlay: score, timer, coin counter, combo meter, floating
 * point popups, the brick and gyro icons, and an animated burst of falling coins. Awake looks up
 * the other game components, creates the text elements, builds a seven-quad mesh plus a one-quad
 * combo bar, and lays them out in a 320 by 480 space. Update then reads score, time and combo
 * values from ArcadeScript and GameTimer each frame, rewrites text only when a cached value
 * changes, draws the meshes on the overlay camera, and turns a touch press and release on the
 * clock or gyro quad into pause or gyro toggling. The static eleStatus array records which of the
 * seven quads is visible, so that HideElement and ShowElement flip each quad only once. TurnOff
 * destroys the text objects and then the component itself.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class OSDArcade : MonoBehaviour
{
	/// <summary>
	/// Layer that every overlay mesh is drawn on with Graphics.DrawMesh, together with OSDCam.
	/// </summary>
	[NonSerialized]
	public static int OSDLayer = 9;

	/// <summary>
	/// Downward acceleration for coins in overlay units per second squared; CoinsBegin uses it to
	/// aim the coins and CoinsUpdate to move them.
	/// </summary>
	[NonSerialized]
	public static float coinGravity = 700f;

	public TaskManagerScript taskMgrScript;

	public ArcadeScript arcadeScript;

	public GameFlow gameFlow;

	public GameTimer gameTimer;

	public BrickSelect brickSelect;

	public ExtractPhase extract;

	public GyroCam gyroCam;

	public TowerSetUp towerSetUpScript;

	public InputMgr inpMgr;

	public OSDArcadeText arcadeOSDText;

	[NonSerialized]
	public static Camera OSDCam;

	public UnityEngine.Font OSDFont;

	public Material material2;

	public OSD_Mesh mesh;

	public OSD_Mesh meshComboBar;

	public OSD_Mesh meshCoins;

	public OSD_TextElement scoreOSDText;

	public OSD_TextElement coinsOSDText;

	public OSD_TextElement timeOSDText;

	public OSD_TextElement removePointOSDText;

	public OSD_TextElement comboPointOSDText;

	public OSD_TextElement layerCompletePointOSDText;

	public OSD_TextElement comboSequenceCountOSDText;

	/// <summary>
	/// One visibility flag per quad of mesh, indexed like the quads (0 to 6); true means shown.
	/// </summary>
	[NonSerialized]
	public static bool[] eleStatus;

	[NonSerialized]
	public static OSDElements OSDEle;

	public bool displayRemovePointOSD;

	public bool displayComboPointOSD;

	public bool displayLayerCompletePointOSD;

	public float fScreenXPosShiftFactor;

	public int coinsValue;

	public Vector3 pointsOSDPosition;

	public Vector3 meterPosTL;

	public Vector3 meterPosTR;

	public Vector3 meterPosBL;

	public Vector3 meterPosBR;

	/// <summary>
	/// Set by CoinsBegin when at least one coin is launched, and cleared only by OSDReset or by a
	/// later CoinsBegin with no coins; while true, Update calls CoinsUpdate each frame.
	/// </summary>
	private bool coinsActive;

	/// <summary>
	/// Number of leading coin slots CoinsUpdate steps through; the rest were parked by CoinsBegin.
	/// </summary>
	private int coinsCount;

	private Vector3 coinsStartPos;

	private TCoin[] coins;

	/// <summary>
	/// Half of coinGravity (350 at the default 700), used for the extra displacement term in
	/// CoinsUpdate.
	/// </summary>
	private float coinGravityHalf;

	/// <summary>
	/// Last score, combo and whole second written to the text; set to -1 in Awake so the first
	/// Update always writes them.
	/// </summary>
	public int cachedScore;

	public int cachedCombo;

	public int timeCached;

	/// <summary>
	/// Quad index under the touch when it was pressed, compared with the index where it is released
	/// so that a tap only counts when both are on the same quad.
	/// </summary>
	public int iTouchEle;

	public int iReleasedEle;

	public float osdDisplayTime;

	public float timerValueScale;

	public Vector2 leftSize;

	public Vector2 middleSize;

	public Vector2 rightSize;

	public int removalComboSequenceCount;

	public int comboPointComboSequenceCount;

	public int laywerCompleteComboSequenceCount;

	public OSDArcade()
	{
		// Computed once from the static gravity value at construction, so a later change to
		// coinGravity does not reach this field.
		this.coinGravityHalf = OSDArcade.coinGravity * 0.5f;
	}

	public virtual void CreateCoinMesh()
	{
		// Five coin quads, one per TCoin slot, all starting on element 18, the first frame of the
		// eight-frame coin animation used by CoinsUpdate.
		this.meshCoins = OSDMeshUtils.CreateMesh(5, OSDArcade.OSDEle.material);
		OSDMeshUtils.SetQuad(this.meshCoins, 0, OSDElements.eles[18]);
		OSDMeshUtils.SetQuad(this.meshCoins, 1, OSDElements.eles[18]);
		OSDMeshUtils.SetQuad(this.meshCoins, 2, OSDElements.eles[18]);
		OSDMeshUtils.SetQuad(this.meshCoins, 3, OSDElements.eles[18]);
		OSDMeshUtils.SetQuad(this.meshCoins, 4, OSDElements.eles[18]);
		OSDMeshUtils.SubmitMesh(this.meshCoins);
		this.coins = new TCoin[5];
		this.coins[0] = new TCoin();
		this.coins[1] = new TCoin();
		this.coins[2] = new TCoin();
		this.coins[3] = new TCoin();
		this.coins[4] = new TCoin();
	}

	/// <summary>
	/// Launches val coins from pos so that they fall towards the coin counter near the bottom left;
	/// val is expected to lie between 0 and 5, the number of coin slots.
	/// </summary>
	public virtual void CoinsBegin(int val, Vector3 pos)
	{
		int i = 0;
		float startSpeed;
		this.coinsStartPos = pos;
		this.coinsCount = val;
		startSpeed = 30f;
		// velScale becomes the reciprocal of the flight time of a coin thrown up at 30 that falls
		// to y = 64: t = (30 + sqrt(900 + 2g(y - 64))) / g. Example: a start at y = 64 gives (30 +
		// 30) / 700 = 0.0857 s, so velScale is about 11.67.
		float velScale = startSpeed * startSpeed;
		velScale = velScale + 2f * OSDArcade.coinGravity * (this.coinsStartPos.y - 64f);
		velScale = Mathf.Sqrt(velScale) + startSpeed;
		velScale = velScale * (1f / OSDArcade.coinGravity);
		velScale = 1f / velScale;
		this.coinsActive = false;
		while (i < val)
		{
			this.coins[i].used = true;
			this.coins[i].pos = this.coinsStartPos;
			this.coins[i].pos.z = 5f;
			this.coins[i].frame = UnityEngine.Random.Range(0f, 8f);
			// Horizontal speed is the distance to x = 64 minus 10 per coin, divided by the flight
			// time, so the coins land side by side. Example: x = 200, shift 0, coin 0 gives (64 -
			// 200) * 11.67, about -1587.
			this.coins[i].vel.x = (64f - (this.coinsStartPos.x + this.fScreenXPosShiftFactor) - i * 10f) * velScale;
			// Only coin 0 matches the 30 upward speed used for the timing; later coins go higher,
			// and velScale drops by 0.1 per coin, so they spread out.
			this.coins[i].vel.y = i * 60 + 30f;
			velScale -= 0.1f;
			this.coinsActive = true;
			i++;
		}
		// Unused slots are placed at the start point and flipped with QuadFlipX, the same call
		// HideElement and ShowElement use to switch a quad's visibility.
		while (i < 5)
		{
			OSDMeshUtils.SetQuadPosSize(this.meshCoins, i, this.coins[i].pos, new Vector3(32f, 32f, 0f));
			OSDMeshUtils.QuadFlipX(this.meshCoins, i);
			this.coins[i].used = false;
			i++;
		}
	}

	/// <summary>
	/// Moves each live coin, advances its animation, and retires it once it drops below y = 64,
	/// adding one to the shown coin count per landed coin. After every coin has landed this still
	/// resubmits and draws the mesh each frame.
	/// </summary>
	public virtual void CoinsUpdate()
	{
		int i = 0;
		while (i < this.coinsCount)
		{
			if (this.coins[i].used)
			{
				// The speed is lowered before the position step, and the half-g dt squared term
				// then takes a further bit off the height each frame.
				this.coins[i].vel.y = this.coins[i].vel.y - OSDArcade.coinGravity * Time.deltaTime;
				this.coins[i].pos = this.coins[i].pos + this.coins[i].vel * Time.deltaTime;
				this.coins[i].pos.y = this.coins[i].pos.y - this.coinGravityHalf * (Time.deltaTime * Time.deltaTime);
				// Animation runs at 12 frames per second and wraps within 0 to 8, so frameIndex
				// selects elements 18 to 25.
				this.coins[i].frame = this.coins[i].frame + Time.deltaTime * 12f;
				if (this.coins[i].frame >= 8f)
				{
					this.coins[i].frame = this.coins[i].frame - 8f;
				}
				int frameIndex = (int)this.coins[i].frame;
				OSDMeshUtils.SetQuad(this.meshCoins, i, OSDElements.eles[18 + frameIndex]);
				OSDMeshUtils.SetQuadPosSize(this.meshCoins, i, this.coins[i].pos, new Vector3(32f, 32f, 0f));
				// y = 64 is the same landing height CoinsBegin aims for; the quad is flipped to
				// hide it and the slot is freed.
				if (this.coins[i].pos.y < 64f)
				{
					OSDMeshUtils.QuadFlipX(this.meshCoins, i);
					this.coins[i].used = false;
					AudioManager.Play(AudioTag.SOUNDFX, 13, 1f, 1f, false);
					// The shown count climbs by one per landing but never past the coins
					// ArcadeScript reports as earned.
					if (this.coinsValue < this.arcadeScript.GetPlayerCoinsEarned())
					{
						this.coinsValue = this.coinsValue + 1;
						// With three or more digits the text is moved from x = 25 to x = 18 (both
						// divided by orthoScale) to make room.
						if (this.coinsValue > 99)
						{
							this.coinsOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3((18f / OSDMeshUtils.orthoScale), 22f, 4f));
						}
						this.coinsOSDText.guiText.text = RuntimeServices.op_Addition(string.Empty, this.coinsValue);
					}
				}
			}
			i++;
		}
		OSDMeshUtils.SubmitMesh(this.meshCoins);
		Graphics.DrawMesh(this.meshCoins.mesh, Matrix4x4.identity, this.mesh.material, OSDArcade.OSDLayer, OSDArcade.OSDCam);
	}

	/// <summary>
	/// The null check lets this be called after TurnOff has cleared the text references.
	/// </summary>
	public virtual void SetCoins(int value)
	{
		this.coinsValue = value;
		if (this.coinsOSDText != null)
		{
			this.coinsOSDText.guiText.text = RuntimeServices.op_Addition(string.Empty, this.coinsValue);
			if (this.coinsValue > 99)
			{
				this.coinsOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3((18f / OSDMeshUtils.orthoScale), 22f, 4f));
			}
		}
	}

	public virtual void OSD_Message(int index)
	{
		this.arcadeOSDText.OSD_MessageSet(index);
	}

	public virtual void Awake()
	{
		bool isMacScreen;
		// Seven flags for the seven quads built below, all visible at first.
		OSDArcade.eleStatus = new bool[7];
		this.arcadeOSDText = (OSDArcadeText)GameObject.Find("OSDCamera").AddComponent(typeof(OSDArcadeText));
		for (int i = 0; i < 7; i++)
		{
			OSDArcade.eleStatus[i] = true;
		}
		this.taskMgrScript = (TaskManagerScript)GameObject.Find("ApplicationController").GetComponent(typeof(TaskManagerScript));
		this.gameFlow = (GameFlow)GameObject.Find("GameControlObj").GetComponent(typeof(GameFlow));
		this.gameTimer = (GameTimer)GameObject.Find("GameControlObj").GetComponent(typeof(GameTimer));
		this.towerSetUpScript = (TowerSetUp)GameObject.Find("GameControlObj").GetComponent(typeof(TowerSetUp));
		this.inpMgr = (InputMgr)GameObject.Find("GameControlObj").GetComponent(typeof(InputMgr));
		this.arcadeScript = (ArcadeScript)GameObject.Find("GameControlObj").GetComponent(typeof(ArcadeScript));
		this.brickSelect = (BrickSelect)GameObject.Find("GameControlObj").GetComponent(typeof(BrickSelect));
		this.extract = (ExtractPhase)GameObject.Find("GameControlObj").GetComponent(typeof(ExtractPhase));
		this.gyroCam = (GyroCam)Camera.main.GetComponent(typeof(GyroCam));
		// The Mac screen size only changes where the timer text is placed.
		isMacScreen = this.taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC;
		this.scoreOSDText = OSDMeshUtils.CreateText("TEST", OSDArcade.OSDLayer);
		this.timeOSDText = OSDMeshUtils.CreateText("TIME", OSDArcade.OSDLayer);
		this.coinsOSDText = OSDMeshUtils.CreateText("CoinsOSD", OSDArcade.OSDLayer);
		this.removePointOSDText = OSDMeshUtils.CreateText("RemovalPoints", OSDArcade.OSDLayer);
		this.comboPointOSDText = OSDMeshUtils.CreateText("ComboPoints", OSDArcade.OSDLayer);
		this.layerCompletePointOSDText = OSDMeshUtils.CreateText("layerCompletedPoints", OSDArcade.OSDLayer);
		this.comboSequenceCountOSDText = OSDMeshUtils.CreateText("ComboSequencePoints", OSDArcade.OSDLayer);
		OSDArcade.OSDCam = (Camera)GameObject.Find("OSDCamera").GetComponent(typeof(Camera));
		OSDArcade.OSDEle = (OSDElements)GameObject.Find("OSDCamera").GetComponent(typeof(OSDElements));
		this.fScreenXPosShiftFactor = 0f;
		OSDArcade.OSDEle.OSD_TextApplyFont(this.scoreOSDText);
		OSDArcade.OSDEle.OSD_TextApplyFont(this.timeOSDText);
		OSDArcade.OSDEle.OSD_TextApplyFont(this.coinsOSDText);
		OSDArcade.OSDEle.OSD_TextApplyFont(this.removePointOSDText);
		OSDArcade.OSDEle.OSD_TextApplyFont(this.comboPointOSDText);
		OSDArcade.OSDEle.OSD_TextApplyFont(this.layerCompletePointOSDText);
		OSDArcade.OSDEle.OSD_TextApplyFont(this.comboSequenceCountOSDText);
		this.comboSequenceCountOSDText.guiText.material.color = Color.black;
		// Quad indices in mesh: 0 combo score bar, 1 clock (tapping it pauses), 2 gyro button, 3
		// to 5 the three brick icons bottom to top, 6 the EHE.ePig element. Update, SetBricks and
		// HideElement rely on these indices.
		this.mesh = OSDMeshUtils.CreateMesh(7, OSDArcade.OSDEle.material);
		this.meshComboBar = OSDMeshUtils.CreateMesh(1, OSDArcade.OSDEle.material);
		OSDMeshUtils.SetQuad(this.mesh, 0, OSDElements.eles[2]);
		OSDMeshUtils.SetQuad(this.meshComboBar, 0, OSDElements.eles[11]);
		OSDMeshUtils.SetQuad(this.mesh, 1, OSDElements.eles[1]);
		// The gyro quad shows element 8 when the gyro camera is on and element 7 when it is off;
		// ApplyGyro swaps them later.
		if (ProfileManager.GetUseGyroCamera())
		{
			OSDMeshUtils.SetQuad(this.mesh, 2, OSDElements.eles[8]);
		}
		else
		{
			OSDMeshUtils.SetQuad(this.mesh, 2, OSDElements.eles[7]);
		}
		OSDMeshUtils.SetQuad(this.mesh, 3, OSDElements.eles[3]);
		OSDMeshUtils.SetQuad(this.mesh, 4, OSDElements.eles[4]);
		OSDMeshUtils.SetQuad(this.mesh, 5, OSDElements.eles[5]);
		OSDMeshUtils.SetQuad(this.mesh, 6, OSDElements.eles[6]);
		Vector3 size = (Vector3)OSDElements.ODSEle_GetSize(EHE.eComboScoreBar);
		// Each rect is given a top anchor minus the element size. Example: the combo bar sits at
		// (size.x, 480) minus size, touching the top-left corner.
		OSDMeshUtils.SetQuadRectLeft(this.mesh, 0, new Vector3(size.x - this.fScreenXPosShiftFactor, 480f, 5f) - size, size);
		size = (Vector3)OSDElements.ODSEle_GetSize(EHE.eClockClassic);
		OSDMeshUtils.SetQuadRectRight(this.mesh, 1, new Vector3(320f + this.fScreenXPosShiftFactor, 480f, 5f) - size, size);
		size = (Vector3)OSDElements.ODSEle_GetSize(EHE.eGyroOff);
		OSDMeshUtils.SetQuadRectRight(this.mesh, 2, new Vector3(315f + this.fScreenXPosShiftFactor, 45f, 5f) - size, size);
		size = (Vector3)OSDElements.ODSEle_GetSize(EHE.eBrickBottom);
		OSDMeshUtils.SetQuadRectLeft(this.mesh, 3, new Vector3(143f - this.fScreenXPosShiftFactor, 464f, 5f) - size, size);
		size = (Vector3)OSDElements.ODSEle_GetSize(EHE.eBrickMid);
		OSDMeshUtils.SetQuadRectLeft(this.mesh, 4, new Vector3(141f - this.fScreenXPosShiftFactor, 472f, 5f) - size, size);
		size = (Vector3)OSDElements.ODSEle_GetSize(EHE.eBrickTop);
		OSDMeshUtils.SetQuadRectLeft(this.mesh, 5, new Vector3(139f - this.fScreenXPosShiftFactor, 480f, 5f) - size, size);
		size = (Vector3)OSDElements.ODSEle_GetSize(EHE.ePig);
		OSDMeshUtils.SetQuadRectLeft(this.mesh, 6, new Vector3(0f - this.fScreenXPosShiftFactor, 0f, 5f), size);
		// Full-length corners of the combo meter; Update rebuilds them each frame and shortens the
		// right edge by the timer value.
		this.meterPosTL = new Vector3(20f - this.fScreenXPosShiftFactor, 453f, 5f);
		this.meterPosTR = new Vector3(77f - this.fScreenXPosShiftFactor, 453f, 5f);
		this.meterPosBL = new Vector3(24f - this.fScreenXPosShiftFactor, 446f, 5f);
		this.meterPosBR = new Vector3(81f - this.fScreenXPosShiftFactor, 446f, 5f);
		this.scoreOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3((27f / OSDMeshUtils.orthoScale), 454f, 4f));
		this.timeOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(((!isMacScreen ? 220f + this.fScreenXPosShiftFactor : 320f - OSDElements.ODSEle_GetSize(EHE.eClockClassic).x / OSDMeshUtils.orthoScale)), 446f, 4f));
		this.comboSequenceCountOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3((85f / OSDMeshUtils.orthoScale), 440f, 4f));
		this.coinsOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3((25f / OSDMeshUtils.orthoScale), 22f, 4f));
		this.removePointOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(27f, 468f, 4f));
		this.comboPointOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(220f + this.fScreenXPosShiftFactor + this.fScreenXPosShiftFactor, 468f, 4f));
		this.layerCompletePointOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(20f, 48f, 4f));
		// Point popups and the combo count start hidden and are only shown by the SetDisplay
		// methods or Update.
		this.removePointOSDText.go.active = false;
		this.comboPointOSDText.go.active = false;
		this.layerCompletePointOSDText.go.active = false;
		this.comboSequenceCountOSDText.go.active = false;
		// Devices without full motion support get the gyro button hidden from the start.
		if (MotLibPlugin.MotLib_IsFullMotionSupported() == 0)
		{
			this.HideElement(2);
		}
		OSDMeshUtils.SubmitMesh(this.mesh);
		this.CreateCoinMesh();
		// Starts the coin counter at the already earned total, while its text stays empty until
		// SetCoins or a landed coin writes it.
		this.coinsValue = this.arcadeScript.GetPlayerCoinsEarned();
		this.cachedScore = -1;
		this.cachedCombo = -1;
		this.timeCached = -1;
		this.coinsOSDText.guiText.text = string.Empty;
	}

	/// <summary>
	/// Hides the popups and stops coin updates; each reference is checked because TurnOff sets them
	/// to null.
	/// </summary>
	public virtual void OSDReset()
	{
		if (this.removePointOSDText != null)
		{
			this.removePointOSDText.go.active = false;
		}
		if (this.comboPointOSDText != null)
		{
			this.comboPointOSDText.go.active = false;
		}
		if (this.layerCompletePointOSDText != null)
		{
			this.layerCompletePointOSDText.go.active = false;
		}
		if (this.comboSequenceCountOSDText != null)
		{
			this.comboSequenceCountOSDText.go.active = false;
		}
		this.coinsActive = false;
	}

	public virtual void SetShowComboSequenceCount(bool flag)
	{
		if (this.comboSequenceCountOSDText != null)
		{
			this.comboSequenceCountOSDText.go.active = flag;
		}
	}

	/// <summary>
	/// Shows or hides the removal popup and fixes its text, e.g. 50 points with combo sequence 3
	/// gives "+50 x3", while a sequence of 1 or less gives "+50". The text is parked at y = -100
	/// until Update moves it to the points position, which it does only while the flag is set.
	/// </summary>
	public virtual void SetDisplayRemovalPointOSD(bool flag)
	{
		this.displayRemovePointOSD = flag;
		this.removePointOSDText.go.active = flag;
		this.removalComboSequenceCount = this.arcadeScript.GetComboSequence();
		this.removePointOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(0f, -100f, 3f));
		if (flag)
		{
			if (this.removalComboSequenceCount <= 1)
			{
				this.removePointOSDText.guiText.text = RuntimeServices.op_Addition("+", this.arcadeScript.GetPointsForRemoval());
			}
			else
			{
				string arg = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("+", this.arcadeScript.GetPointsForRemoval()), " x"), this.removalComboSequenceCount);
				this.removePointOSDText.guiText.text = arg;
			}
		}
	}

	/// <summary>
	/// Same as the removal popup but for combo points; Update shifts it 40 to the left when the
	/// layer popup is also shown.
	/// </summary>
	public virtual void SetDisplayComboPointOSD(bool flag)
	{
		this.displayComboPointOSD = flag;
		this.comboPointOSDText.go.active = flag;
		this.comboPointComboSequenceCount = this.arcadeScript.GetComboSequence();
		this.comboPointOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(0f, -100f, 3f));
		if (flag)
		{
			if (this.comboPointComboSequenceCount <= 1)
			{
				this.comboPointOSDText.guiText.text = RuntimeServices.op_Addition("+", this.arcadeScript.GetPointsForCombo());
			}
			else
			{
				string arg = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("+", this.arcadeScript.GetPointsForCombo()), " x"), this.comboPointComboSequenceCount);
				this.comboPointOSDText.guiText.text = arg;
			}
		}
	}

	/// <summary>
	/// Same pattern for the layer complete points; Update places this popup 80 to the right of the
	/// shared points position.
	/// </summary>
	public virtual void SetDisplayLayerCompletePointOSD(bool flag)
	{
		this.displayLayerCompletePointOSD = flag;
		this.layerCompletePointOSDText.go.active = flag;
		this.laywerCompleteComboSequenceCount = this.arcadeScript.GetComboSequence();
		this.layerCompletePointOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(0f, -100f, 3f));
		if (flag)
		{
			if (this.laywerCompleteComboSequenceCount <= 1)
			{
				this.layerCompletePointOSDText.guiText.text = RuntimeServices.op_Addition("+", this.arcadeScript.GetPointsForLayerComplete());
			}
			else
			{
				string arg = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("+", this.arcadeScript.GetPointsForLayerComplete()), " x"), this.laywerCompleteComboSequenceCount);
				this.layerCompletePointOSDText.guiText.text = arg;
			}
		}
	}

	/// <summary>
	/// Shows the gyro state on quad 2 and starts or stops the gyro through GameFlow. Turning it on
	/// also records that the gyro was used, which ends the per-frame repositioning done near the
	/// end of Update.
	/// </summary>
	public virtual void ApplyGyro()
	{
		if (ProfileManager.GetUseGyroCamera())
		{
			OSDMeshUtils.SetQuad(this.mesh, 2, OSDElements.eles[8]);
			this.gameFlow.GyroStart();
			Vector3 size = (Vector3)OSDElements.ODSEle_GetSize(EHE.eGyroOff);
			OSDMeshUtils.SetQuadRectRight(this.mesh, 2, new Vector3(315f - this.fScreenXPosShiftFactor, 45f, 5f) - size, size);
			ProfileManager.SetGyroCameraUsed(true);
		}
		else
		{
			OSDMeshUtils.SetQuad(this.mesh, 2, OSDElements.eles[7]);
			this.gameFlow.GyroStop();
		}
		OSDMeshUtils.SubmitMesh(this.mesh);
	}

	public virtual void Update()
	{
		// Keeps the button and GameFlow in step when the profile setting and the gyro camera
		// component disagree, e.g. after the setting changed elsewhere.
		if (ProfileManager.GetUseGyroCamera() != this.gyroCam.enabled)
		{
			this.ApplyGyro();
		}
		if (this.cachedScore != this.arcadeScript.GetPlayerScore())
		{
			this.scoreOSDText.guiText.text = Convert.ToString(this.arcadeScript.GetPlayerScore(), 10);
			this.cachedScore = this.arcadeScript.GetPlayerScore();
		}
		// Timer text is rewritten once per whole second rather than every frame.
		int seconds = (int)this.gameTimer.GetFloatTotalSeconds();
		if (this.timeCached != seconds)
		{
			this.timeOSDText.guiText.text = this.gameTimer.GetString();
			this.timeCached = seconds;
		}
		Graphics.DrawMesh(this.mesh.mesh, Matrix4x4.identity, this.mesh.material, OSDArcade.OSDLayer, OSDArcade.OSDCam);
		// The combo bar and combo count are only drawn while ArcadeScript reports that the combo
		// timer is running.
		if (this.arcadeScript.GetUpdateComboTimer())
		{
			Graphics.DrawMesh(this.meshComboBar.mesh, Matrix4x4.identity, this.mesh.material, OSDArcade.OSDLayer, OSDArcade.OSDCam);
			if (this.cachedCombo != this.arcadeScript.GetComboSequence())
			{
				this.comboSequenceCountOSDText.go.active = true;
				// A sequence of 1 or less hides the count; higher values show "X" and the number,
				// such as "X4".
				if (this.arcadeScript.GetComboSequence() <= 1)
				{
					this.comboSequenceCountOSDText.go.active = false;
					this.comboSequenceCountOSDText.guiText.text = string.Empty;
				}
				else
				{
					this.comboSequenceCountOSDText.go.active = true;
					this.comboSequenceCountOSDText.guiText.text = RuntimeServices.op_Addition("X", this.arcadeScript.GetComboSequence());
				}
				this.cachedCombo = this.arcadeScript.GetComboSequence();
			}
			this.timerValueScale = this.arcadeScript.GetComboTimerValueScale();
			// Corners are reset to full length before scaling, so the scale never builds on last
			// frame's value. Example: scale 0.5 gives a top-right x of 20 + (77 - 20) * 0.5 =
			// 48.5.
			this.meterPosTL = new Vector3(20f - this.fScreenXPosShiftFactor, 453f, 5f);
			this.meterPosTR = new Vector3(77f - this.fScreenXPosShiftFactor, 453f, 5f);
			this.meterPosBL = new Vector3(24f - this.fScreenXPosShiftFactor, 446f, 5f);
			this.meterPosBR = new Vector3(81f - this.fScreenXPosShiftFactor, 446f, 5f);
			this.meterPosTR = this.meterPosTL + (this.meterPosTR - this.meterPosTL) * this.timerValueScale;
			this.meterPosBR = this.meterPosBL + (this.meterPosBR - this.meterPosBL) * this.timerValueScale;
			OSDMeshUtils.SetQuadVertices(this.meshComboBar, 0, this.meterPosTL, this.meterPosTR, this.meterPosBL, this.meterPosBR);
			OSDMeshUtils.SubmitMesh(this.meshComboBar);
		}
		if (this.displayRemovePointOSD)
		{
			this.pointsOSDPosition = this.arcadeScript.GetOSDPositonForPoints();
			this.removePointOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(this.pointsOSDPosition.x, this.pointsOSDPosition.y, 3f));
		}
		if (this.displayLayerCompletePointOSD)
		{
			this.pointsOSDPosition = this.arcadeScript.GetOSDPositonForPoints();
			this.layerCompletePointOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(this.pointsOSDPosition.x + 80f, this.pointsOSDPosition.y, 3f));
		}
		if (this.displayComboPointOSD)
		{
			this.pointsOSDPosition = this.arcadeScript.GetOSDPositonForPoints();
			int xOffset = 0;
			if (this.displayLayerCompletePointOSD)
			{
				xOffset = -40;
			}
			this.comboPointOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(this.pointsOSDPosition.x + xOffset, this.pointsOSDPosition.y, 3f));
		}
		// The touch position is scaled into overlay coordinates before hit testing against the
		// quads.
		Vector3 touchPos = this.inpMgr.InpMgr_GetTouchPos(0);
		touchPos.x = touchPos.x * TaskManagerScript.resolutionScale.x;
		touchPos.y = touchPos.y * TaskManagerScript.resolutionScale.y;
		// Escape or Menu is checked first, so a touch press or release in the same frame is not
		// handled.
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Menu))
		{
			if (!this.gameFlow.IsPaused() && !this.gameFlow.IsInCameraMode() && !this.gameFlow.IsInTutorial())
			{
				this.gameFlow.StartPause();
			}
		}
		else if (this.inpMgr.InpMgr_GetTouchPressed(0))
		{
			this.iTouchEle = OSDMeshUtils.PointInQuad(this.mesh, touchPos);
		}
		else if (this.inpMgr.InpMgr_GetTouchReleased(0))
		{
			this.iReleasedEle = OSDMeshUtils.PointInQuad(this.mesh, touchPos);
			if (this.iTouchEle == this.iReleasedEle)
			{
				if (this.iReleasedEle == 1)
				{
					if (!this.gameFlow.IsPaused() && !this.gameFlow.IsInCameraMode() && !this.gameFlow.IsInTutorial())
					{
						this.gameFlow.StartPause();
					}
				}
				else if (this.iReleasedEle == 2 && !this.gameFlow.IsPaused() && !this.gameFlow.IsInCameraMode() && !this.gameFlow.IsInTutorial())
				{
					ProfileManager.SetUseGyroCamera(!ProfileManager.GetUseGyroCamera());
					StatLog.LogStat(EStatItem.TOGGLED_GYRO, 0);
					this.ApplyGyro();
				}
			}
		}
		// Until the gyro has been used once, quad 2 is recentred each frame on (315 + shift, 45).
		if (OSDArcade.eleStatus[2] && !ProfileManager.GetGyroCameraUsed())
		{
			Vector3 gyroSize = (Vector3)OSDElements.ODSEle_GetSize(EHE.eGyroOff);
			OSDMeshUtils.SetQuadPosSize(this.mesh, 2, new Vector3(315f + this.fScreenXPosShiftFactor, 45f, 5f) - gyroSize / 2f, gyroSize);
			OSDMeshUtils.SubmitMesh(this.mesh);
		}
		if (this.coinsActive)
		{
			this.CoinsUpdate();
		}
		this.arcadeOSDText.OSD_MessageProcess();
		OSDArcade.OSDEle.OSD_CautionUpdate(touchPos);
	}

	/// <summary>
	/// Flips the quad only when it is visible, so repeated calls leave it hidden; the mesh still
	/// has to be submitted by the caller.
	/// </summary>
	public virtual void HideElement(int ele)
	{
		if (OSDArcade.eleStatus[ele])
		{
			OSDMeshUtils.QuadFlipX(this.mesh, ele);
			OSDArcade.eleStatus[ele] = false;
		}
	}

	public virtual void ShowElement(int ele)
	{
		if (!OSDArcade.eleStatus[ele])
		{
			OSDMeshUtils.QuadFlipX(this.mesh, ele);
			OSDArcade.eleStatus[ele] = true;
		}
	}

	/// <summary>
	/// Flips without checking the state, so eleStatus and the quad stay in step only when they
	/// already agree.
	/// </summary>
	public virtual void ToggleElement(int ele)
	{
		OSDMeshUtils.QuadFlipX(this.mesh, ele);
		OSDArcade.eleStatus[ele] = !OSDArcade.eleStatus[ele];
	}

	/// <summary>
	/// Hides only the bottom brick icon and the score text.
	/// </summary>
	public virtual void HideElements()
	{
		this.HideElement(3);
		OSDMeshUtils.SubmitMesh(this.mesh);
		this.scoreOSDText.go.active = false;
	}

	/// <summary>
	/// Counts 0 and 3 both show all three brick icons, 1 and 2 show that many from the bottom, and
	/// any other count changes no quad before the mesh is submitted.
	/// </summary>
	public virtual void SetBricks(int count)
	{
		if (count == 0)
		{
			this.ShowElement(3);
			this.ShowElement(4);
			this.ShowElement(5);
		}
		if (count == 1)
		{
			this.ShowElement(3);
			this.HideElement(4);
			this.HideElement(5);
		}
		if (count == 2)
		{
			this.ShowElement(3);
			this.ShowElement(4);
			this.HideElement(5);
		}
		if (count == 3)
		{
			this.ShowElement(3);
			this.ShowElement(4);
			this.ShowElement(5);
		}
		OSDMeshUtils.SubmitMesh(this.mesh);
	}

	/// <summary>
	/// Disables the component, deactivates and destroys each text object, and sets the references
	/// to null so the null-checked methods do nothing afterwards. The static camera, elements and
	/// eleStatus are left as they are.
	/// </summary>
	public virtual void TurnOff()
	{
		this.enabled = false;
		this.scoreOSDText.go.active = false;
		this.coinsOSDText.go.active = false;
		this.timeOSDText.go.active = false;
		this.removePointOSDText.go.active = false;
		this.comboPointOSDText.go.active = false;
		this.layerCompletePointOSDText.go.active = false;
		this.comboSequenceCountOSDText.go.active = false;
		UnityEngine.Object.Destroy(this.arcadeOSDText);
		UnityEngine.Object.Destroy(this.scoreOSDText.go);
		this.scoreOSDText = null;
		UnityEngine.Object.Destroy(this.timeOSDText.go);
		this.timeOSDText = null;
		UnityEngine.Object.Destroy(this.coinsOSDText.go);
		this.coinsOSDText = null;
		UnityEngine.Object.Destroy(this.removePointOSDText.go);
		this.removePointOSDText = null;
		UnityEngine.Object.Destroy(this.comboPointOSDText.go);
		this.comboPointOSDText = null;
		UnityEngine.Object.Destroy(this.layerCompletePointOSDText.go);
		this.layerCompletePointOSDText = null;
		UnityEngine.Object.Destroy(this.comboSequenceCountOSDText.go);
		this.comboSequenceCountOSDText = null;
		UnityEngine.Object.Destroy(this);
	}
}

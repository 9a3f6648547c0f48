/*
 * Keeps score, combo, countdown clock, coins and power-ups for an arcade mode played on a tower of
 * 54 bricks. GenerateBrickProperties deals out a shuffled set of colours and places power-ups
 * based on the profile's upgrade levels; it must run before StartArcade or RestartGame, because
 * their reset step writes into the per-layer colour array it allocates. During play,
 * SetSelectedBlockParameters, SetBlockSuccessfullyRemoved, SetBlockSuccessfullyPlacedOnTop and
 * SetNewLayerCompleted are called as bricks are picked, pulled out, stacked and as layers fill.
 * Update then animates point pop-ups, shows encouragement messages, drains the combo timer and
 * ends the game when time runs out. Coins go to the profile only through AssignCoinsForFinalScore.
 */
using System;
using UnityEngine;

[Serializable]
public class ArcadeScript : MonoBehaviour
{
    public GameFlow gameFlowScript;
    public TowerSetUp towerSetUpScript;

    /// <summary>
    /// Running score for the current game, zeroed by StartArcade and RestartGame and only ever
    /// increased by removals, top placements and completed layers.
    /// </summary>
    public int playerScore;
    /// <summary>
    /// Brick the player is handling; most event methods index arcadeBrickProperties by its id, so
    /// it must be set before they are called.
    /// </summary>
    public BrickData currentSelectedBrick;

    TaskManagerScript taskMgrScript;
    AudioManager audioMgrScript;
    public OSDArcade arcadeOSDScript;
    /// <summary>
    /// The three display flags below can be raised together; Update treats any of them as a request
    /// to run one shared pop-up animation.
    /// </summary>
    public bool displayRemovePointOSD;
    public bool displayLayerCompletePointOSD;
    public bool displayComboPointOSD;
    public bool displayCoinsAnimation;
    public Vector3 currentPointOSDPosition;

    /// <summary>
    /// Pop-up lifetime in abstract units: Update subtracts fifteen per second, so a value of 10
    /// lasts about two thirds of a second.
    /// </summary>
    public float displayDurationTime;
    public ArcadePointDisplayState displayPointState;

    /// <summary>
    /// Counts down from 540 after each removal; when it drops below zero the combo counter is
    /// cleared.
    /// </summary>
    public float comboTimer;
    /// <summary>
    /// Multiplier applied to every point award; it goes up by one per removal and by two from the
    /// combo power-up.
    /// </summary>
    public int comboSequenceCounter;
    public bool updateComboTimer;
    public bool updateArcadeTimer;
    public GameTimer arcadeTimer;
    public float timeSecFloat;
    public float timeMinFloat;

    public Color[] ColourTable;

    /// <summary>
    /// Colour ids of up to three bricks placed on top since the last completed layer; 4 marks a
    /// free-brick power-up that takes its neighbours' colour.
    /// </summary>
    public int[] createdLayerBlockColorsIndex;
    /// <summary>
    /// Colour of the previous completed layer; values below zero mean there is none yet.
    /// </summary>
    public int lastLayerColourMachedIndex;
    /// <summary>
    /// Index of the next free slot in createdLayerBlockColorsIndex, which has three slots.
    /// </summary>
    public int currentCountExtracted;
    /// <summary>
    /// Holds the profile's currency plus coins earned this game, not only this game's earnings,
    /// since it is what gets written back to the profile.
    /// </summary>
    public int totalCoinsEarned;
    public int coinsForRemoval;

    public bool rewindBonuseActivated;
    public bool freeBrickBonusActivated;

    /// <summary>
    /// Id of the brick whose power-up is waiting to be used; the free-brick one is consumed when
    /// the layer completes, the rewind one when TriggeredRewindPowerup runs.
    /// </summary>
    public int freeBrickBonusBrickID;
    public int rewindBonusBrickID;
    public BrickProperties[] arcadeBrickProperties;

    /// <summary>
    /// Number of matched-colour layers in a row; it picks the layer bonus and the flash count.
    /// </summary>
    public int layerColourMatchedBonusCount;
    /// <summary>
    /// The colours of the last four matched layers, oldest first, handed to the flash effect.
    /// </summary>
    public int[] matchedColourTable;
    public ArcadeFlash arcadeFlash;

    public EHTEXT lastScoreMessage;

    /// <summary>
    /// Points per brick removal, indexed by colour id 0 to 3 and multiplied by the combo counter.
    /// </summary>
    public float[] brickScoreValue;
    public int pointsForRemoval;
    public int pointsForCombo;
    public int pointsForLayerComplete;
    public bool arcadeInitialised;
    /// <summary>
    /// Points from the latest removal plus any combo and layer bonuses added after it; a new
    /// removal starts it again, and Update checks it against the encouragement thresholds.
    /// </summary>
    public int totalScoreThisFrame;


        /// <summary>
        /// The 54 brick colours, nine red, twelve purple, fifteen blue and eighteen green;
        /// shuffling only changes which brick gets which colour.
        /// </summary>
        eBrickColours[] brickColourAllocation = new eBrickColours[] {
            eBrickColours.RED,
            eBrickColours.RED,
            eBrickColours.RED,
            eBrickColours.RED,
            eBrickColours.RED,
            eBrickColours.RED,
            eBrickColours.RED,
            eBrickColours.RED,
            eBrickColours.RED,

            eBrickColours.PURPLE,
            eBrickColours.PURPLE,
            eBrickColours.PURPLE,
            eBrickColours.PURPLE,
            eBrickColours.PURPLE,
            eBrickColours.PURPLE,
            eBrickColours.PURPLE,
            eBrickColours.PURPLE,
            eBrickColours.PURPLE,
            eBrickColours.PURPLE,
            eBrickColours.PURPLE,
            eBrickColours.PURPLE,


            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,
            eBrickColours.BLUE,


            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN,
            eBrickColours.GREEN
        };

    /// <summary>
    /// Resets all per-game state and connects to the scene objects; arcadeInitialised stays false
    /// until the end, so a coin commit requested midway does nothing.
    /// </summary>
    public virtual void StartArcade()
    {
        arcadeInitialised = false;

        GameObject appController = null;
        appController = GameObject.Find("ApplicationController");
        if (appController) {
            taskMgrScript = (TaskManagerScript)appController.GetComponent( typeof( TaskManagerScript ) );
            audioMgrScript = (AudioManager)appController.GetComponent( typeof( AudioManager ) );
        }

        // Unlike the application controller lookup, these lookups are not null-checked, so the
        // scene must contain the OSD camera and the game control object.
        arcadeOSDScript = (OSDArcade)GameObject.Find("OSDCamera").GetComponent( typeof( OSDArcade ) );
        gameFlowScript = (GameFlow)GetComponent( typeof( GameFlow ) );
        towerSetUpScript = (TowerSetUp)GetComponent( typeof( TowerSetUp ) );

        matchedColourTable = new int[4];

        // The flash component is added here, so each call of StartArcade on the same object adds
        // another one.
        arcadeFlash = (ArcadeFlash)gameObject.AddComponent( typeof( ArcadeFlash ) );
        arcadeFlash.enabled = false;

        currentCountExtracted = 0;
        arcadeOSDScript.SetBricks(currentCountExtracted);

        // Indexes 0 to 3 match the colour ids that removal scoring accepts.
        brickScoreValue = new float[4];
        brickScoreValue[0] = 100f;
        brickScoreValue[1] = 25f;
        brickScoreValue[3] = 50f;     // Blue
        brickScoreValue[2] = 75f;     // Green

        layerColourMatchedBonusCount = 0;

        comboTimer = 0;
        comboSequenceCounter = 0;
        updateComboTimer = false;
        arcadeOSDScript.SetShowComboSequenceCount(false);

        updateArcadeTimer = false;
        arcadeTimer = (GameTimer)GameObject.Find("GameControlObj").GetComponent( typeof( GameTimer ) );
        // The clock is paused at two minutes and only starts once a brick is selected through
        // SetSelectedBlockParameters.
        arcadeTimer.Pause();
        SetArcadeClock(2f, 0f);

        freeBrickBonusActivated = false;
        rewindBonuseActivated = false;
        rewindBonusBrickID = -1;
        freeBrickBonusBrickID = 1;

        playerScore = 0;
        totalCoinsEarned = ProfileManager.GetCurrency();
        // A profile that has never played arcade and has no coins starts with 60, and that
        // starting amount is included when the total is saved at the end.
        if ((ProfileManager.GetTrackerValue(EProfileTrackers.ARCADE_PLAYED) == 0) && (totalCoinsEarned == 0))
            totalCoinsEarned = 60;

        arcadeOSDScript.SetCoins(totalCoinsEarned);

        coinsForRemoval = 0;
        lastScoreMessage = EHTEXT.eEleCount;

        ResetTrackingExtractedBricksInfo();

        arcadeInitialised = true;
    }

    /// <summary>
    /// Applies the power-up of the brick just placed on top. Combo and extra time take effect at
    /// once and use up one level of the profile upgrade; free brick and rewind are only armed here
    /// and use their level later.
    /// </summary>
    public virtual void ApplyBrickPowerUpProperty()
    {
        int powerUpLevel;

        if(arcadeBrickProperties[currentSelectedBrick.id].type == PowerUpType.LayerMultiplierBonus)
        {
            // Adds two to the multiplier at once, so a removal at combo 3 followed by this
            // power-up makes the next layer bonus count five times.
            comboSequenceCounter += 2;
            StatLog.LogStat(EStatItem.GOT_COMBO, comboSequenceCounter);
            AssignBrickNormalProperties(currentSelectedBrick.id, -1);

            // Profile power-up slots are indexed from zero, hence the minus one on the enum value.
            powerUpLevel = ProfileManager.GetPowerupLevel(((int)eProfilePowerups.COMBO) - 1);
            powerUpLevel--;
            ProfileManager.SetPowerupLevel(((int)eProfilePowerups.COMBO) - 1, powerUpLevel);

            AudioManager.Play(AudioTag.SOUNDFX, 22, 1f, 1f, false);//SFx_PowerUpgained
            AudioManager.Play(AudioTag.SOUNDFX, 22, 1f, 1f, false);//SFx_PowerUpgained
            StatLog.LogStat(EStatItem.BOOST_USED, 1);
        }
        else if(arcadeBrickProperties[currentSelectedBrick.id].type == PowerUpType.FreeBrickBonus)
        {
            freeBrickBonusActivated = true;
            freeBrickBonusBrickID = currentSelectedBrick.id;

            AudioManager.Play(AudioTag.SOUNDFX, 19, 1f, 1f, false);//SFx_PowerUpgained
            AudioManager.Play(AudioTag.SOUNDFX, 19, 1f, 1f, false);//SFx_PowerUpgained
            StatLog.LogStat(EStatItem.BOOST_USED, 0);
        }
        else if(arcadeBrickProperties[currentSelectedBrick.id].type == PowerUpType.Rewind)
        {
            rewindBonuseActivated = true;
            rewindBonusBrickID = currentSelectedBrick.id;

            AudioManager.Play(AudioTag.SOUNDFX, 21, 1f, 1f, false);//SFx_PowerUpgained
            AudioManager.Play(AudioTag.SOUNDFX, 21, 1f, 1f, false);//SFx_PowerUpgained
            StatLog.LogStat(EStatItem.BOOST_USED, 3);
        }
        else if(arcadeBrickProperties[currentSelectedBrick.id].type == PowerUpType.ExtraTime)
        {
            timeMinFloat = arcadeTimer.GetFloatMinutes();
            timeSecFloat = arcadeTimer.GetFloatSeconds();
            // Adds 30 to the current seconds reading before SetArcadeClock truncates both values
            // to whole numbers; for example 1 minute 20.7 seconds becomes a request for 1 minute
            // 50 seconds.
            SetArcadeClock(timeMinFloat, timeSecFloat + 30);
            AssignBrickNormalProperties(currentSelectedBrick.id, -1);

            powerUpLevel = ProfileManager.GetPowerupLevel(((int)eProfilePowerups.TIME) - 1);
            powerUpLevel--;
            ProfileManager.SetPowerupLevel(((int)eProfilePowerups.TIME) - 1, powerUpLevel);

            AudioManager.Play(AudioTag.SOUNDFX, 20, 1f, 1f, false);//SFx_PowerUpgained
            AudioManager.Play(AudioTag.SOUNDFX, 20, 1f, 1f, false);//SFx_PowerUpgained
            StatLog.LogStat(EStatItem.BOOST_USED, 2);
        }
    }

    /// <summary>
    /// Returns -1 for ids outside 0 to 53 so that callers can ask about any id without going out of
    /// bounds.
    /// </summary>
    public virtual int GetBrickColor(int brickID)
    {
        if( (brickID < 0) || (brickID >= 54) )
            return -1;

        return arcadeBrickProperties[brickID].colourID;
    }

    public virtual PowerUpType GetBrickType(int brickID)
    {
        if( (brickID < 0) || (brickID >= 54) )
            return PowerUpType.None;

        return arcadeBrickProperties[brickID].type;
    }

    /// <summary>
    /// Called when a layer of three is finished: it adds eight seconds, awards the layer bonus
    /// times the current combo, flashes the matched colours and clears the per-layer tracking for
    /// the next layer.
    /// </summary>
    public virtual void SetNewLayerCompleted()
    {
        timeMinFloat = arcadeTimer.GetFloatMinutes();
        timeSecFloat = arcadeTimer.GetFloatSeconds();
        SetArcadeClock(timeMinFloat, timeSecFloat + 8);

        pointsForLayerComplete = CalculatePointsForNewLayerCompleted();
        // If the combo has already expired the counter is zero, so the layer bonus adds nothing
        // even though the points are still shown.
        totalScoreThisFrame += pointsForLayerComplete * comboSequenceCounter;
        playerScore += pointsForLayerComplete * comboSequenceCounter;
        StatLog.LogStat(EStatItem.GOT_SCORE, 0);

        int flashCounter = 0;
        flashCounter = layerColourMatchedBonusCount;

        // The matched colour table has four slots, so the flash never gets a count above four.
        if(flashCounter > 4)
            flashCounter = 4;

        if(flashCounter != 0 )
        {
            arcadeFlash.SetParams(matchedColourTable, flashCounter);
            arcadeFlash.StartFlash();
        }

        // CalculatePointsForNewLayerCompleted returns at least 50, so the else branch only runs if
        // that scoring changes.
        if(pointsForLayerComplete > 0)
        {
            displayLayerCompletePointOSD = true;
            displayPointState = ArcadePointDisplayState.Start;
            displayDurationTime = 10f;
        }
        else
            AudioManager.Play(AudioTag.SOUNDFX, 18, 1f, 1f, false);//SFx_LayerFull

        ResetTrackingExtractedBricksInfo();
    }

    /// <summary>
    /// Handles a successful pull: it restarts the combo window, raises the multiplier, rolls coins,
    /// and scores the brick's colour value times the new combo.
    /// </summary>
    public virtual void SetBlockSuccessfullyRemoved()
    {
        // Clears the previous removal's total so that the encouragement thresholds are checked
        // against this removal and what follows it.
        totalScoreThisFrame = 0;

        displayRemovePointOSD = true;
        displayPointState = ArcadePointDisplayState.Start;
        displayDurationTime = 10f;

        // A full window of 540 units; Update drains it at a rate that rises with the combo.
        comboTimer = 540f;
        updateComboTimer = true;
        comboSequenceCounter++;
        arcadeOSDScript.SetShowComboSequenceCount(true);

        AssignCoinsForRemoval();

        // Colour ids above 3 have no score entry, and pointsForRemoval then keeps its previous
        // value.
        if(arcadeBrickProperties[currentSelectedBrick.id].colourID <= 3)
            pointsForRemoval = (int)brickScoreValue[arcadeBrickProperties[currentSelectedBrick.id].colourID];

        StatLog.LogStat(EStatItem.REMOVED_ARCADE_BLOCK, arcadeBrickProperties[currentSelectedBrick.id].colourID);
        StatLog.LogStat(EStatItem.GOT_COMBO, comboSequenceCounter);

        //Combo increments
        int index = 0;
        // Maps combo 1, 2 and 3 or more to offsets 0, 1 and 2, choosing one of three rising combo
        // sounds when no milestone message plays.
        index = comboSequenceCounter - 1;
        if(index > 2)
            index = 2;

        //combo sound effects
        if(comboSequenceCounter == 5)
        {
            //// x5 ////
            arcadeOSDScript.OSD_Message(0);
            AudioManager.Play(AudioTag.SOUNDFX, 29, 1f, 1f, false);//SFx_5combo
        }
        else if(comboSequenceCounter == 10)
        {
            //// x10 ////
            arcadeOSDScript.OSD_Message(1);
            AudioManager.Play(AudioTag.SOUNDFX, 30, 1f, 1f, false);//SFx_10combo
        }
        else if(comboSequenceCounter == 15)
        {
            //// x15 ////
            arcadeOSDScript.OSD_Message(2);
            AudioManager.Play(AudioTag.SOUNDFX, 31, 1f, 1f, false);//SFx_15combo
        }
        else
        {
            // Stops the timer warning and the previous combo sounds so they do not overlap the new
            // one.
            AudioManager.StopSoundEffect(27);
            AudioManager.StopSoundEffect(3);
            AudioManager.StopSoundEffect(4);
            AudioManager.StopSoundEffect(5);
            AudioManager.Play(AudioTag.SOUNDFX, 3 + index, 1f, 0.8f, false);//SFx_COMBO
        }

        // For example, a brick worth 100 removed as the third in a combo gives 300 points.
        totalScoreThisFrame = pointsForRemoval * comboSequenceCounter;
        playerScore += pointsForRemoval * comboSequenceCounter;
        StatLog.LogStat(EStatItem.GOT_SCORE, 0);
    }

    /// <summary>
    /// Called when the pulled brick is placed on top: it pays a combo bonus of 50 times the combo,
    /// records the brick's colour for layer matching and applies its power-up. At most three calls
    /// may happen before a reset, because the colour array has three slots.
    /// </summary>
    public virtual void SetBlockSuccessfullyPlacedOnTop()
    {
        // Point Combo //
        if(comboSequenceCounter > 0)
        {
            displayComboPointOSD = true;
            displayPointState = ArcadePointDisplayState.Start;
            displayDurationTime = 10f;

            pointsForCombo = 50;
            totalScoreThisFrame += pointsForCombo * comboSequenceCounter;
            playerScore += pointsForCombo * comboSequenceCounter;
            StatLog.LogStat(EStatItem.GOT_SCORE, 0);
        }

        // A free-brick power-up is stored as 4 so CalculatePointsForNewLayerCompleted can replace
        // it with a neighbouring colour.
        if(arcadeBrickProperties[currentSelectedBrick.id].type == PowerUpType.FreeBrickBonus)
            createdLayerBlockColorsIndex[currentCountExtracted] = 4;
        else
            createdLayerBlockColorsIndex[currentCountExtracted] = arcadeBrickProperties[currentSelectedBrick.id].colourID;

        ++currentCountExtracted;
        arcadeOSDScript.SetBricks(currentCountExtracted);

        ApplyBrickPowerUpProperty();
    }

    /// <summary>
    /// Runs every frame while enabled. It ends the game on timeout, shows encouragement messages,
    /// steps the point pop-up through Start, Process and End, and drains the combo timer.
    /// </summary>
    public virtual void Update()
    {
        //Time Limit Game Over
        if(arcadeTimer.GetFloatMinutes() <= 0)
        {
            AssignCoinsForFinalScore();
            gameFlowScript.SetGamePhase(GamePhases.iGAMEOVER);
            enabled = false;
        }

        // Messages Encouragements PointBar //
        // ### Encouragement Rainboy Font ### //
        if((lastScoreMessage != EHTEXT.eGreat) && (totalScoreThisFrame >= 3500) && (totalScoreThisFrame < 15000))
        {
            lastScoreMessage = EHTEXT.eGreat;
            arcadeOSDScript.OSD_Message((int)lastScoreMessage);
            AudioManager.Play(AudioTag.SOUNDFX, 28, 1f, 1f, false);//SFx_Encouragement
        }
        else if((lastScoreMessage != EHTEXT.eOutstanding) && (totalScoreThisFrame >= 15000) && (totalScoreThisFrame < 20000))
        {
            lastScoreMessage = EHTEXT.eOutstanding;
            arcadeOSDScript.OSD_Message((int)lastScoreMessage);
            AudioManager.Play(AudioTag.SOUNDFX, 28, 1f, 1f, false);//SFx_Encouragement
        }
        else if((lastScoreMessage != EHTEXT.eAwesome) && (totalScoreThisFrame >= 20000))
        {
            lastScoreMessage = EHTEXT.eAwesome;
            arcadeOSDScript.OSD_Message((int)lastScoreMessage);
            AudioManager.Play(AudioTag.SOUNDFX, 28, 1f, 1f, false);//SFx_Encouragement
        }

        // ### OSD Points ### //
        if( (displayRemovePointOSD
        ||  displayComboPointOSD
        ||  displayLayerCompletePointOSD))
        {
            // Start runs for one frame: it fixes the pop-up at the selected brick's screen
            // position and starts the coin animation if coins were just rolled.
            if(displayPointState == ArcadePointDisplayState.Start)
            {
                Camera cam = (Camera)GameObject.Find("OSDCamera").GetComponent("Camera");
                currentPointOSDPosition  = cam.WorldToScreenPoint(currentSelectedBrick.obj.transform.position);

                // Converts camera pixels to the OSD's reference resolution.
                currentPointOSDPosition.x = currentPointOSDPosition.x * TaskManagerScript.resolutionScale.x;
                currentPointOSDPosition.y = currentPointOSDPosition.y * TaskManagerScript.resolutionScale.y;

                if(displayCoinsAnimation)
                {
                    arcadeOSDScript.CoinsBegin(coinsForRemoval, currentPointOSDPosition);
                    StatLog.LogStat(EStatItem.COIN_COLLECTED, 0);
                    displayCoinsAnimation = false;
                }

                displayPointState = ArcadePointDisplayState.Process;

                //Pass Info to OSD
                arcadeOSDScript.SetDisplayComboPointOSD(displayComboPointOSD);
                arcadeOSDScript.SetDisplayLayerCompletePointOSD(displayLayerCompletePointOSD);
                arcadeOSDScript.SetDisplayRemovalPointOSD(displayRemovePointOSD);
            }
            else if(displayPointState == ArcadePointDisplayState.Process)
            {
                // With a duration of 10, about ten units are used up, so the pop-up rises about
                // 100 units over about two thirds of a second.
                float dispSeconds = Time.deltaTime * 15;
                if(displayDurationTime <= 0)
                    displayPointState = ArcadePointDisplayState.End;
                else
                {
                    displayDurationTime -= dispSeconds;
                    currentPointOSDPosition.y += dispSeconds * 10;
                }
            }
            else if(displayPointState == ArcadePointDisplayState.End)
            {
                // Clearing all three flags makes the outer check false, so End runs only once.
                displayDurationTime = 0;

                displayRemovePointOSD = false;
                displayLayerCompletePointOSD = false;
                displayComboPointOSD = false;

                arcadeOSDScript.SetDisplayRemovalPointOSD(false);
                arcadeOSDScript.SetDisplayComboPointOSD(false);
                arcadeOSDScript.SetDisplayLayerCompletePointOSD(false);
            }
        }  // end pont osd animation

        // ### COMBO TIMER ###
        if(updateComboTimer)
        {
            float modifierRating = 0;
            // The drain rate scales from 0.525 at combo 1 up to a cap of 1.0 from combo 20 onward.
            // At combo 1 the 540-unit window drains at about 36.75 per second and lasts about 14.7
            // seconds; at combo 20 or more it lasts about 7.7 seconds.
            modifierRating = (comboSequenceCounter / 40.0f) + 0.5f;

            if(modifierRating > 1.0f)
                modifierRating = 1.0f;

            comboTimer -= 70 * Time.deltaTime * modifierRating;
            if(comboTimer < 0)
            {
                comboTimer = 0;
                comboSequenceCounter = 0;
                updateComboTimer = false;

                arcadeOSDScript.SetShowComboSequenceCount(false);
                AudioManager.StopSoundEffect(27);
                AudioManager.Play(AudioTag.SOUNDFX, 26, 1f, 1f, false);//SFx_comboOff
            }
            else
            {
                // In the last 210 units the warning sound is played on each frame that advances
                // time, so a paused game (zero delta time) stays silent.
                if(comboTimer < 210)
                {
                    if(Time.deltaTime > 0)
                        AudioManager.Play(AudioTag.SOUNDFX, 27, 1f, 1f, false);
                }
            }
        }  // end combo update
    }

    /// <summary>
    /// Both values are truncated to whole numbers before the timer is set, and the timer is put
    /// into countdown mode each time.
    /// </summary>
    public virtual void SetArcadeClock(float minutes, float seconds)
    {
        timeSecFloat = seconds;
        timeMinFloat = minutes;
        int timeSecInt  = (int)timeSecFloat;
        int timeMinInt  = (int)timeMinFloat;

        arcadeTimer.Set( timeMinInt, timeSecInt );
        arcadeTimer.SetMode( ETIMERMODE.eDown );
    }

    /// <summary>
    /// Returns an empty string if the timer was never found.
    /// </summary>
    public virtual string GetTimeString()
    {
        string timerText = string.Empty;

        if(arcadeTimer)
            timerText = arcadeTimer.GetString();

        return timerText;
    }

    public virtual bool GetUpdateComboTimer()
    {
        return updateComboTimer;
    }

    public virtual int GetComboSequence()
    {
        return comboSequenceCounter;
    }

    public virtual int GetComboTimerValue()
    {
        return (int)comboTimer;
    }

    /// <summary>
    /// Remaining combo window as a fraction: 1 right after a removal, 0 when the combo ends.
    /// </summary>
    public virtual float GetComboTimerValueScale()
    {
        return comboTimer/540f;
    }

    public virtual int GetPlayerScore()
    {
        return playerScore;
    }

    public virtual int GetPlayerCoinsEarned()
    {
        return totalCoinsEarned;
    }

    public virtual bool GetDisplayPointRemovedOSD()
    {
        return displayRemovePointOSD;
    }

    public virtual bool GetDisplayLayerCompletePointOSD()
    {
        return displayLayerCompletePointOSD;
    }

    public virtual bool GetDisplayComboPointOSD()
    {
        return displayComboPointOSD;
    }

    public virtual int GetPointsForRemoval()
    {
        return pointsForRemoval;
    }

    public virtual int GetPointsForCombo()
    {
        return pointsForCombo;
    }

    public virtual int GetPointsForLayerComplete()
    {
        return pointsForLayerComplete;
    }

    public virtual Vector3 GetOSDPositonForPoints()
    {
        return currentPointOSDPosition;
    }

    /// <summary>
    /// Starts disabled, so Update does not run until something enables the component; the pop-up
    /// starts in its End state so that no animation plays.
    /// </summary>
    public virtual void Awake()
    {
        GameObject appController = null;
        appController = GameObject.Find("ApplicationController");
        if (appController)
            taskMgrScript = (TaskManagerScript)appController.GetComponent( typeof( TaskManagerScript ) );

        enabled = false;
        displayRemovePointOSD = false;
        displayLayerCompletePointOSD = false ;
        displayComboPointOSD = false;
        displayCoinsAnimation = false;
        displayPointState = ArcadePointDisplayState.End;
        currentPointOSDPosition = new Vector3(0,0,0);
        RemoveTemporaryOSDEffects();

        comboTimer = 0;
        comboSequenceCounter = 0;
        updateComboTimer = false;
        // Set below -1 so the first matched layer never resets the chain.
        lastLayerColourMachedIndex = -2;
    }

    public virtual void RemoveTemporaryOSDEffects()
    {
        displayDurationTime = 0;
    }

    /// <summary>
    /// A null brick is accepted and only clears the selection; a non-null one starts the clock.
    /// </summary>
    public virtual void SetSelectedBlockParameters(BrickData selectedBick)
    {
        currentSelectedBrick = selectedBick;

        if(currentSelectedBrick != null)
            arcadeTimer.Start();
    }

    /// <summary>
    /// Requires createdLayerBlockColorsIndex, which GenerateBrickProperties allocates; -1 in every
    /// slot means no colours, so an empty layer never matches.
    /// </summary>
    public virtual void ResetTrackingExtractedBricksInfo()
    {
        currentCountExtracted = 0;
        createdLayerBlockColorsIndex[0] = -1;
        createdLayerBlockColorsIndex[1] = -1;
        createdLayerBlockColorsIndex[2] = -1;
        arcadeOSDScript.SetBricks(currentCountExtracted);
    }

    /// <summary>
    /// True only when all three recorded colours are equal; with fewer than three placements a
    /// remaining -1 makes it fail.
    /// </summary>
    public virtual bool CheckMatchedLayerColours()
    {
        if( (createdLayerBlockColorsIndex[0] == createdLayerBlockColorsIndex[1]) &&
            (createdLayerBlockColorsIndex[0] == createdLayerBlockColorsIndex[2]))
            return true;

        return false;
    }

    /// <summary>
    /// Works out the layer bonus. It first resolves any free-brick slot, then extends or resets the
    /// matched-colour chain: 100, 250, 500, then 1000 for each further match of the same colour in
    /// a row, or 50 for a mixed layer.
    /// </summary>
    public virtual int CalculatePointsForNewLayerCompleted()
    {
        int pointsForLayer = 0;
        bool validMatch = false;

        if(freeBrickBonusActivated)
        {
            // Each free slot takes a neighbour's colour: [4,2,2] and [2,4,2] become [2,2,2], and
            // in [2,2,4] the last slot copies the middle one.
            if(createdLayerBlockColorsIndex[0] == 4)
                createdLayerBlockColorsIndex[0] = createdLayerBlockColorsIndex[1];
            if(createdLayerBlockColorsIndex[1] == 4)
                createdLayerBlockColorsIndex[1] = createdLayerBlockColorsIndex[0];

            if(createdLayerBlockColorsIndex[2] == 4)
                createdLayerBlockColorsIndex[2] = createdLayerBlockColorsIndex[1];

            freeBrickBonusActivated = false;

            // The free brick takes on the colour it stood in for and loses its power-up, and one
            // level of the profile upgrade is used up.
            AssignBrickNormalProperties(freeBrickBonusBrickID, createdLayerBlockColorsIndex[2]);
            int powerUpLevel = ProfileManager.GetPowerupLevel(((int)eProfilePowerups.FREE) - 1);
            powerUpLevel--;
            ProfileManager.SetPowerupLevel(((int)eProfilePowerups.FREE) - 1, powerUpLevel);
        }

        validMatch = true;

        if(!CheckMatchedLayerColours())
            validMatch = false;
        else if( (lastLayerColourMachedIndex > -1) &&
        (lastLayerColourMachedIndex != createdLayerBlockColorsIndex[0]))
            layerColourMatchedBonusCount = 0;

        // Recorded for every layer, matched or not, so the next match is compared with the most
        // recent layer.
        lastLayerColourMachedIndex = createdLayerBlockColorsIndex[2];

        if(validMatch)
        {
            int tableIndex = 0;
            tableIndex = layerColourMatchedBonusCount;

            // Once four colours are stored, the oldest is dropped by shifting left and the new one
            // goes into the last slot; for example a chain count of 5 writes at index 3 after the
            // shift.
            if(tableIndex > 3)
            {
                tableIndex = 3;
                matchedColourTable[0] = matchedColourTable[1];
                matchedColourTable[1] = matchedColourTable[2];
                matchedColourTable[2] = matchedColourTable[3];
            }

            matchedColourTable[tableIndex] = createdLayerBlockColorsIndex[2];

            layerColourMatchedBonusCount++;
            StatLog.LogStat(EStatItem.LAYER_MATCHED, 0);

            if(layerColourMatchedBonusCount == 1)
                pointsForLayer = 100;
            else if(layerColourMatchedBonusCount == 2)
                pointsForLayer = 250;
            else if(layerColourMatchedBonusCount == 3)
                pointsForLayer = 500;
            else
                pointsForLayer = 1000;
        }
        else
        {
            layerColourMatchedBonusCount = 0;
            pointsForLayer = 50;
        }

        return pointsForLayer;
    }

    //this just shuffle the order of the colors
    //this is not changing the color distribution between them
    public virtual void ShuffleBrickColors()
    {
        int i = 0;
        int child1 = 0;
        int child2 = 0;

        // Six hundred swaps of random pairs; a pair can be the same brick, and that swap changes
        // nothing.
        for(i = 0; i < 100*6; i++)
        {
            int save;
            child1 = UnityEngine.Random.Range(0,54);
            child2 = UnityEngine.Random.Range(0,54);

            save = (int) brickColourAllocation[child1];
            brickColourAllocation[child1] = brickColourAllocation[child2];
            brickColourAllocation[child2] = (eBrickColours)save;
        }
    }

    /// <summary>
    /// Builds the per-game brick table: it shuffles the colours, gives each of the 54 bricks one,
    /// then places each profile power-up level on a random brick. Each group of three consecutive
    /// ids (ids 0 to 2, 3 to 5, and so on, 18 groups) gets at most one power-up of any kind.
    /// </summary>
    public virtual void GenerateBrickProperties()
    {
        int counterAssign = 0;
        freeBrickBonusActivated = false;
        arcadeBrickProperties = new BrickProperties[54];

        // Display colours looked up by index elsewhere; the order here is not the order of the
        // colour ids.
        ColourTable = new Color[10];

        ColourTable[0] = new Color(0f,1f,0f,1f);                  // lime
        ColourTable[1] = new Color(0.3f,0.1f,0.5f,1f);            // purple
        ColourTable[2] = new Color(0f,0f,1f,1f);                  // blue
        ColourTable[3] = new Color(1f,0f,0f,1f);                  // red
        ColourTable[4] = new Color(1f,0f,1f,1f);                  // pink
        ColourTable[5] = new Color(0.6f,0.44f,0.44f,0.5f);        // invbrick
        ColourTable[6] = new Color(0.5f,0.5f,0.5f,1f);            // rewind
        ColourTable[7] = new Color(1f,1f,1f,1f);                  // whitebrick
        ColourTable[8] = new Color(0f,1f,1f,1f);                  // cyan
        ColourTable[9] = new Color(0f,1f,1f,1f);                  // cyan

        createdLayerBlockColorsIndex = new int[3];

        ShuffleBrickColors();
        for(counterAssign = 0; counterAssign < 54; counterAssign++)
        {
            arcadeBrickProperties[counterAssign] = new BrickProperties();
            arcadeBrickProperties[counterAssign].type = PowerUpType.None;
            arcadeBrickProperties[counterAssign].colourID = (int)brickColourAllocation[counterAssign];
        }

        int tiersAvailable;
        int i;
        int index;
        bool[] tiers;

        // fill matrix of tiers
        tiersAvailable = ProfileManager.GetPowerupLevel(((int)eProfilePowerups.TIME) - 1);

        // One flag per group of three brick ids, shared by all four power-up loops, so a group
        // taken by extra time cannot also take rewind.
        tiers = new bool[18];
        i = 0;

        for (i=0;i<18;i++)
            tiers[i] = false;

        // assign powerup TIME to random positions
        i = 0;
        // Keeps drawing random bricks until this many placements succeed, so a profile level of n
        // puts exactly n bricks of this power-up in separate groups.
        while (i < tiersAvailable)
        {
            index = UnityEngine.Random.Range(0, 54);
            int tierIndex = index / 3;

            if (tiers[tierIndex] == false && arcadeBrickProperties[index].type == PowerUpType.None)
            {
                tiers[tierIndex] = true;
                arcadeBrickProperties[index].type = PowerUpType.ExtraTime;

                ++i; // point to next powerup level
            }
        }

        // assign powerup REWIND to random positions
        tiersAvailable = ProfileManager.GetPowerupLevel(((int)eProfilePowerups.REWIND) - 1);
        i = 0;
        while (i < tiersAvailable)
        {
            index = UnityEngine.Random.Range(0, 54);
            int tierIndex = index / 3;

            if (tiers[tierIndex] == false && arcadeBrickProperties[index].type == PowerUpType.None)
            {
                tiers[tierIndex] = true;
                arcadeBrickProperties[index].type = PowerUpType.Rewind;

                ++i; // point to next powerup level
            }
        }

        // assign powerup FREE to random positions
        tiersAvailable = ProfileManager.GetPowerupLevel(((int)eProfilePowerups.FREE) - 1);
        i = 0;
        while (i < tiersAvailable)
        {
            index = UnityEngine.Random.Range(0, 54);
            int tierIndex = index / 3;

            if (tiers[tierIndex] == false && arcadeBrickProperties[index].type == PowerUpType.None)
            {
                tiers[tierIndex] = true;
                arcadeBrickProperties[index].type = PowerUpType.FreeBrickBonus;

                ++i; // point to next powerup level
            }
        }

        // assign powerup COMBO to random positions
        tiersAvailable = ProfileManager.GetPowerupLevel(((int)eProfilePowerups.COMBO) - 1);
        i = 0;
        while (i < tiersAvailable)
        {
            index = UnityEngine.Random.Range(0, 54);
            int tierIndex = index / 3;

            if (tiers[tierIndex] == false && arcadeBrickProperties[index].type == PowerUpType.None)
            {
                tiers[tierIndex] = true;
                arcadeBrickProperties[index].type = PowerUpType.LayerMultiplierBonus;

                ++i; // point to next powerup level
            }
        }
    }

    /// <summary>
    /// Used when the tower falls rather than on timeout; it commits coins and clears the OSD.
    /// </summary>
    public virtual void GameEndedFromTowerTopple()
    {
        AssignCoinsForFinalScore();
        arcadeOSDScript.OSDReset();
    }

    /// <summary>
    /// Only writes coins after a full StartArcade or RestartGame, so a half-reset game cannot
    /// overwrite the profile.
    /// </summary>
    public virtual void AssignCoinsForFinalScore()
    {
        if(arcadeInitialised)
            ProfileManager.SetCurrency(totalCoinsEarned);
    }

    /// <summary>
    /// Turns a power-up brick back into a plain brick. A colour index outside 0 to 3, such as -1,
    /// keeps the current colour, and the tower redraws the brick either way.
    /// </summary>
    public virtual void AssignBrickNormalProperties(int brickID, int desiredColourIndex)
    {
        if(desiredColourIndex > -1 && desiredColourIndex < 4)
            arcadeBrickProperties[brickID].colourID = desiredColourIndex;

        arcadeBrickProperties[brickID].type = PowerUpType.None;
        towerSetUpScript.BrickSetVisual(towerSetUpScript.newBricks[ brickID ], arcadeBrickProperties[brickID].colourID);
    }

    public virtual int GetNumberBricksExtracted()
    {
        return currentCountExtracted;
    }

    public virtual bool GetRewindPowerUp()
        {
        return rewindBonuseActivated;
    }

    /// <summary>
    /// Used up only once: it clears the armed flag, restores the brick and takes one level off the
    /// rewind upgrade.
    /// </summary>
    public virtual void TriggeredRewindPowerup()
    {
        if(rewindBonuseActivated)
        {
            rewindBonuseActivated = false;
            AssignBrickNormalProperties(rewindBonusBrickID, -1);

            int powerUpLevel = ProfileManager.GetPowerupLevel(((int)eProfilePowerups.REWIND) - 1);
            powerUpLevel--;
            ProfileManager.SetPowerupLevel(((int)eProfilePowerups.REWIND) - 1, powerUpLevel);
            arcadeOSDScript.OSD_Message(6);//RewindActivated
        }
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so load 0 or 1 gives 1 coin, load 2
    /// gives 2 or 3, and load 3 gives 4. Any other load keeps the previous coinsForRemoval, which
    /// is added to the total again.
    /// </summary>
    public virtual void AssignCoinsForRemoval()
    {
        if(currentSelectedBrick.load == 0 || currentSelectedBrick.load == 1)
        {
            coinsForRemoval = UnityEngine.Random.Range(1,2);
        }
        else if(currentSelectedBrick.load == 2 )
        {
            coinsForRemoval = UnityEngine.Random.Range(2,4);
        }
        else if(currentSelectedBrick.load == 3 )
        {
            coinsForRemoval = UnityEngine.Random.Range(4,5);
        }

        if(coinsForRemoval > 0)
            displayCoinsAnimation = true;

        totalCoinsEarned += coinsForRemoval;
    }

    /// <summary>
    /// Does the same resets as StartArcade without looking up components again, and also rebuilds
    /// the tower and clears the OSD and this game's score total.
    /// </summary>
    public virtual void RestartGame()
    {
        arcadeInitialised = false;
        towerSetUpScript.ResetTower();
        arcadeFlash.enabled = false;

        currentCountExtracted = 0;
        arcadeOSDScript.SetBricks(currentCountExtracted);

        arcadeOSDScript.OSDReset();
        layerColourMatchedBonusCount = 0;

        comboTimer = 0;
        comboSequenceCounter = 0;
        updateComboTimer = false;
        arcadeOSDScript.SetShowComboSequenceCount(false);

        updateArcadeTimer = false;
        arcadeTimer.Pause();
        SetArcadeClock(2f, 0f);

        playerScore = 0;
        totalCoinsEarned = ProfileManager.GetCurrency();
        if ((ProfileManager.GetTrackerValue(EProfileTrackers.ARCADE_PLAYED) == 0) && (totalCoinsEarned == 0))
            totalCoinsEarned = 60;

        arcadeOSDScript.SetCoins(totalCoinsEarned);

        coinsForRemoval = 0;
        freeBrickBonusActivated = false;
        rewindBonuseActivated = false;
        freeBrickBonusBrickID = -1;
        rewindBonusBrickID = -1;
        lastScoreMessage = EHTEXT.eEleCount;
        totalScoreThisFrame = 0;

        ResetTrackingExtractedBricksInfo();
        arcadeInitialised = true;
    }

    public virtual void QuitGame()
    {
        // Runs the same commit as the other end-of-game paths, so it only writes if a game was
        // fully set up.
        AssignCoinsForFinalScore(); // commit coins earned
    }

    public virtual void Main()
    {
    }
}

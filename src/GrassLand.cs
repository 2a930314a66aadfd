/*
 * Scripts one level from start to end: an intro cutscene, a tutorial led by the board computer,
 * scripted encounters with three drones and the boss Gundian, and an ending cutscene that loads
 * the title menu. StartHandler resolves the characters, locks several inputs and starts
 * UpdateRoutine, which plays or skips the intro and then opens the manual. The remaining overrides
 * react to game events and move the level forward through shared fields such as manualStep,
 * scriptInAction, noticedDrones and gundianHits. Dialogue advances by reassigning
 * confirmationCallback inside each callback. While a scene runs, its objects are added to
 * BlockField.I.objectsToWait and removed again when it ends. Destroying Gundian places a repair
 * kit and leads into the Ending coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GrassLand : CoreScript {
    /// <summary>
    /// The three drones are resolved by label in StartHandler. Their order matches the value of
    /// noticedDrones that selects each drone's scene in CheckActivatedEnemies and GetCurrentDrone.
    /// </summary>
    private Drone drone1;
    private Drone drone2;
    private Drone drone3;
    private Gundian gundian;

    /// <summary>
    /// When true, UpdateRoutine puts the player and commander straight onto their positions and
    /// skips the drive-in sequence. The dialogue that follows the intro still plays.
    /// </summary>
    private bool skipIntro = false;

    /// <summary>
    /// Set inside the delayed callback in NoticeBlockItem, so the terrain-block tip is shown at
    /// most once per level load.
    /// </summary>
    private bool noticeBlockGrass = false;
    private bool noticeBlockSeed = false;

    /// <summary>
    /// Counts drone activations reported while no scene is running. The values 1 to 3 pick the
    /// drone scene in CheckActivatedEnemies and the drone that GetCurrentDrone watches.
    /// </summary>
    public int noticedDrones = 0;
    /// <summary>
    /// Set in NoticeGunHit from the last character of the hit drone's label, e.g. "Drone3" gives 3.
    /// It selects the branch that handles that drone's defeat.
    /// </summary>
    public int currentDrone = 0;

    /// <summary>
    /// Becomes true in NoticeGunMute the first time a gun is muted during the mute-shot tutorial.
    /// Until then the tutorial is offered again at every aiming phase. It is also a precondition
    /// for the safe tutorial and the stuck-gun help.
    /// </summary>
    private bool noticeMuteGun = false;
    private bool isNoticeMute = false;
    /// <summary>
    /// Keeps the hit-item tip in NoticeSetBlock to a single showing.
    /// </summary>
    private bool isNoticeSetItem = false;
    /// <summary>
    /// Set when a speed item is placed on any cell other than the player's own cell.
    /// </summary>
    private bool SpeedItemdown = false;
    /// <summary>
    /// Set at the start of Ending. It stops UpdateComputerPos from moving the computer while the
    /// cutscene positions it.
    /// </summary>
    private bool isEnding = false;

    /// <summary>
    /// True while a scripted scene owns the computer and the dialogue. Most triggers check it, so
    /// scenes do not overlap. Each scene clears it in its last callback, often one that runs long
    /// after the starting method has returned.
    /// </summary>
    public bool scriptInAction = false;

    /// <summary>
    /// These two are set only on the restart path of UpdateRoutine. That path skips the mute-shot
    /// tutorial and the push reminder, and because of noticeMuteGun's role it also skips the safe
    /// tutorial and the stuck-gun help.
    /// </summary>
    private bool skipShiftTut = false;
    private bool skipPushTut = false;
    /// <summary>
    /// The stuck-gun help in OnGameSimModeChangedEvent runs at most once, because it sets this
    /// flag.
    /// </summary>
    private bool stucked = false;
    private bool speedUp = false;
    /// <summary>
    /// Set just before ScriptSafeTut starts, not when it ends, so NoticeNextRound cannot start the
    /// tutorial a second time in a later round.
    /// </summary>
    private bool safeTutFinished = false;
    /// <summary>
    /// True for the whole ScriptSafeTut coroutine. NoticeSetBlock reads it to keep the hit-item tip
    /// from interrupting the tutorial.
    /// </summary>
    private bool isSafeTutRunning = false;
    /// <summary>
    /// Only recorded here from NoticeSpeedUpFinished.
    /// </summary>
    private bool speedUpNoticed = false;

    /// <summary>
    /// Created where Gundian is destroyed. In Ending, drone1 flies to this block's grid cell, and
    /// when that flight ends the item is collected through Item.CollectAndRemoveItem.
    /// </summary>
    private Block repairkit = null;
    /// <summary>
    /// Tracks the manual tutorial. It is 0 until UpdateRoutine sets 1, NoticeSetBlock moves it to 2
    /// on the first placed block, OnGameSimModeChangedEvent sets 3 on the next fire phase, and 4
    /// once the manual is hidden. The terrain-block tip waits for 4.
    /// </summary>
    private int manualStep = 0;
    private int manualAngleCycles = 0;
    /// <summary>
    /// Counts fire phases that happen while a scene runs and noticedDrones is 1.
    /// </summary>
    private int droneHits = 0;
    /// <summary>
    /// One flag per scene makes sure each drone scene and the Gundian scene start only once, even
    /// though CheckActivatedEnemies runs at every next-round phase.
    /// </summary>
    private bool drone1Done = false;
    private bool drone2Done = false;
    private bool drone3Done = false;
    /// <summary>
    /// Counts Gundian hits that leave it alive. The values 1 to 3 choose the taunt shown each round
    /// in NoticeNextRound, and the bubble is hidden again at the next aiming phase.
    /// </summary>
    private int gundianHits = 0;
    /// <summary>
    /// Set only for an activated GUNDIAN whose label is exactly "Gundian". CheckActivatedEnemies
    /// starts the boss scene once all three drone checks fail.
    /// </summary>
    private bool gundianFound = false;
    /// <summary>
    /// Once the boss scene has started, GetCurrentDrone returns null, so the missed-drone check can
    /// no longer end the level.
    /// </summary>
    private bool gundianDone = false;

    /// <summary>
    /// Created by CreateBackgroundIsland during Ending, which then waits until the island reports
    /// hasFadeFinished.
    /// </summary>
    private BackgroundIsland island = null;

    /// <summary>
    /// The marker that the terrain-block tip places on a soil block. The mute-shot tutorial
    /// destroys it and clears the reference.
    /// </summary>
    private GameObject terrainBlockMarker;

    /// <summary>
    /// The grid X that the ending is built around. It is replaced with the player's X + 8 when
    /// Gundian is destroyed. For example, a player at 60 gives 68, so the drones start at 46 and
    /// the island appears at world x 83.
    /// </summary>
    private int goalPos = 95;

    public override void AwakeHandler() {

    }

    /// <summary>
    /// Runs once at level start. It resolves every character by label, locks the trajectory, the
    /// safe slot and the second action, attaches the speech bubbles to their speakers and builds
    /// the camera checkpoints. It then hands control to UpdateRoutine.
    /// </summary>
    public override void StartHandler() {
        captain     = Gunchar.FindByLabel("Crew_Captain");
        commander   = Gunchar.FindByLabel("Crew_Commander");
        drone1      = GunUtils.I.FindByLabel("Drone1").GetComponent<Drone>();
        drone2      = GunUtils.I.FindByLabel("Drone2").GetComponent<Drone>();
        drone3      = GunUtils.I.FindByLabel("Drone3").GetComponent<Drone>();
        wutzi       = GunUtils.I.FindByLabel("Crew_WutziCaptain").GetComponent<Wutzi>();
        gundian     = GunUtils.I.FindByLabel("Gundian").GetComponent<Gundian>();
        mechanic    = Gunchar.FindByLabel("Crew_Gamer1");

        // These locks are released later: the trajectory in UpdateRoutine, the safe in
        // ScriptSafeTut or on restart, and the second action at the mute-shot tutorial or on
        // restart.
        Trajectory.locked = true;
        ItemBar.safeIsLocked = true;
        InputGame.I.action2Locked = true;

        ScriptUtils.InitBubble(speechBubble1, commander.gameObject);
        ScriptUtils.InitBubble(speechBubble2, captain.gameObject);
        // The computer does not exist yet; UpdateRoutine creates it and attaches this bubble
        // later. Until then the bubble stays hidden.
        ScriptUtils.HideBubble(speechBubbleComputer);
        ScriptUtils.InitBubble(speechBubble4, wutzi.gameObject);

        speechBubbleComputer.GetComponent<GuiSpeechBubbleFollow>().keepAlwaysWithinViewport = true;

        // Checkpoints 3 and 4 keep the level camera's y and z but use the fixed x values 102 and
        // 112. Ending uses them for the island shot and the final pan.
        Vector3 camCheckpoint3 = BlockLevel.cameraPos;
        camCheckpoint3.x = 102;
        Vector3 camCheckpoint4 = camCheckpoint3;
        camCheckpoint4.x += 10;

        // Index 0 is raised 15 units for the start of the intro, 1 is where the intro drive ends,
        // 2 frames the block field, and 3 and 4 are used only in Ending.
        camCheckpoints = new Vector3[] {
            // camera checkpoints
            BlockLevel.cameraPos + new Vector3(-1, 15, 0),
            BlockLevel.cameraPos + new Vector3(-1, 0, 0),
            BlockLevel.cameraPos + new Vector3(22, 0, 0),
            camCheckpoint3,
            camCheckpoint4
        };

        StartCoroutine("UpdateRoutine");
    }

    /// <summary>
    /// Loads the ToBeContinuedText prefab from Resources, places it at a fixed world position and
    /// fades it in over 4 seconds. Ending calls this during its last camera pan.
    /// </summary>
    private void ShowTBCText() {
        GameObject go = (GameObject)Instantiate(Resources.Load("ToBeContinuedText"));
        go.transform.position = new Vector3(104, 13, -5);
        StartCoroutine(FadeIn(go.gameObject, 4.0f));
    }

    /// <summary>
    /// Emits a smoke puff every 0.15 seconds with no end of its own. UpdateRoutine starts it by
    /// name so that StopCoroutine("ShowSmoke") can end it once the intro drive is over. Unity stops
    /// a coroutine by string only if it was started by string.
    /// </summary>
    private IEnumerator ShowSmoke() {
        while (true) {
            Smoke.Create(BlockLevel.BL.gameObject, 8, 1.5f, new Vector3(4.5f, 6, -0.3f), new Vector3(2.5f, 0.5f, 0), 0.007f, 70);
            yield return new WaitForSeconds(0.15f);
        }
    }



    /// <summary>
    /// INGAME EVENTS
    /// </summary>



    // NOTICE ITEM EVENTS

    public override void NoticeCollectItem(ITEM item) {
        // REPAIR is the only item that gets a reaction here. NoticeGunHit adds it to the inventory
        // when the player's gun is knocked out during the boss fight.
        if (item == ITEM.REPAIR) {
            computer.SetMood(BoardComputer.MOOD.HAPPY);
            computer.LookAt(BoardComputer.EYEPOS.RIGHT);
            ComputerSays("baselevel.1.computer.gunrepaired");
        }
    }

    /// <summary>
    /// The computer always turns sad and its bubble is hidden. The boss music fades out only if the
    /// game over happens in the BOSS state.
    /// </summary>
    public override void NoticeGameOver() {
        BoardComputer.I.SetMood(BoardComputer.MOOD.SAD);
        ScriptUtils.HideBubble(speechBubbleComputer);
        if (GameManager.I.state == GAME_STATE.BOSS) {
            SoundManager.I.FadeOutMusic(MUSIC_ID.LAVA);
            print("game over during boss fight");
        }
    }

    public override void NoticeBlockItem(Block item) {
        switch (item.tileID) {
        case (int)ITEM.SOIL:
            // The terrain-block tip needs the manual to be closed (step 4) and no scene running.
            // The 1 s delay lets the block settle first. item is checked again because it may be
            // gone by then.
            if (!scriptInAction && !noticeBlockGrass && manualStep >= 4) {
                GameManager.DelayCallback(1.0f, () => {
                    noticeBlockGrass = true;
                    if (item != null) {
                        terrainBlockMarker = Marker.Create(0, 1, item.gameObject);
                    }
                    computer.LookAt(BoardComputer.EYEPOS.RIGHT);
                    computer.SetMood(BoardComputer.MOOD.HAPPY);
                    ComputerSays("computer.tip.item.terrainblock");
                });
            }
            break;
        default:
            break;
       }
    }

    /// <summary>
    /// Drones that activate while a scene is running are not counted, so a drone scene cannot be
    /// triggered in the middle of another scene. The Gundian flag is set whatever the scene state,
    /// but its scene starts only from CheckActivatedEnemies.
    /// </summary>
    public override void NoticeEnemyActivation(Gun gun) {
        if (gun.charType == CHAR_TYPE.DRONE) {
            if (!scriptInAction) {
                noticedDrones++;
            }
        } else if (gun.charType == CHAR_TYPE.GUNDIAN && gun.label == "Gundian") {
            gundianFound = true;
        }
    }
    
    
    
    // SCRIPT

    IEnumerator ScriptSafeTut() {
        // The object adds itself to objectsToWait while the computer speaks. It removes itself
        // while the player has to act, then adds itself again for the next explanation.
        isSafeTutRunning = true;
        BlockField.I.objectsToWait.Add(gameObject);
        computer.SetMood(BoardComputer.MOOD.HAPPY);
        ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("baselevel.1.computer.safe1"), GuiSpeechBubble.TipMode.LEFT, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);
        while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) {
            // While the first bubble is open, the falling block is held at row 21: any block at or
            // below 21 is set back to 21.
            if (BlockField.currentBlock != null && BlockField.currentBlock.GetGY() <= 21) {
                BlockField.currentBlock.b.SetGY(21);
            }
            yield return null;
        }
        computer.LookAt(BoardComputer.EYEPOS.RIGHT_TOP);
        // unsafeLocked stays on until the player has stored a block, so the block can be put into
        // the safe but not taken out yet.
        InputGame.I.unsafeLocked = true;
        ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("baselevel.1.computer.safe2"));
        ItemBar.safeIsLocked = false;
        ItemBar.SAFE.AniIn();
        while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
        ScriptUtils.HideBubble(speechBubbleComputer);
        speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = false;
        BlockField.I.objectsToWait.Remove(gameObject);
        bool hintShowed = false;
        // The time taken here starts the idle hint. If the player has stored nothing more than 3
        // seconds later, for example by 43.0 after starting at 40.0, the safe2.tip bubble is shown
        // once.
        float pressedNothing = Time.timeSinceLevelLoad;
        while (ItemBar.SAFE.IsSafeEmpty()) {
            if (Time.timeSinceLevelLoad - pressedNothing > 3f && !hintShowed) { 
                hintShowed = true;
                computer.LookAt(BoardComputer.EYEPOS.RIGHT);
                ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("baselevel.1.computer.safe2.tip"));
            }
            // During this wait the block is held at row 18 instead of 21.
            if (BlockField.currentBlock != null && BlockField.currentBlock.GetGY() <= 18) {
                BlockField.currentBlock.b.SetGY(18);
            }
            yield return null;
        }
        BlockField.I.objectsToWait.Add(gameObject);
        speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true;
        yield return new WaitForSeconds(1);
        ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("baselevel.1.computer.safe2.done"));
        while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
        speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = false;
        ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("baselevel.1.computer.safe3"));
        // Taking the block out is allowed again only after it has been stored and safe3 has been
        // shown.
        InputGame.I.unsafeLocked = false;
        while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

        hintShowed = false;
        pressedNothing = Time.timeSinceLevelLoad;
        // Waits until the safe reports empty again, which means the stored block has been taken
        // back out.
        while (!ItemBar.SAFE.IsSafeEmpty()) {
            if (Time.timeSinceLevelLoad - pressedNothing > 3f && !hintShowed) { 
                hintShowed = true;
            }
            yield return null;
        }

        speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true;
        yield return new WaitForSeconds(0.5f);
        computer.LookAt(BoardComputer.EYEPOS.RIGHT);
        ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("baselevel.1.computer.safe3.done"));
        while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

        BlockField.I.objectsToWait.Remove(gameObject);
        ScriptUtils.HideBubble(speechBubbleComputer);
        // isSafeTutRunning is cleared one frame after the last bubble is hidden.
        yield return null;
        isSafeTutRunning = false;
    }

    /// <summary>
    /// Starts the first drone scene. The drone complains first, and the computer reacts after 2
    /// seconds. This method never clears scriptInAction; that happens in NoticeGunHit when drone 1
    /// is brought to 0 HP, so until then the missed-drone check in OnGameSimModeChangedEvent stays
    /// active.
    /// </summary>
    void ScriptDrone1() {
        scriptInAction = true;
        BlockField.I.objectsToWait.Add(gameObject);
        ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("baselevel.1.drone.pissed"), GuiSpeechBubble.TipMode.LEFT, GunUtils.I.FindByLabel("Drone1").gameObject, GuiSpeechBubble.Mode.BLUE, false);
        // objectsToWait is held only during the 2 second delay. The confirmation chain that
        // follows does not block the field.
        GameManager.DelayCallback(2.0f, () => {
            BlockField.I.objectsToWait.Remove(gameObject);
            computer.SetMood(BoardComputer.MOOD.HAPPY);
            computer.LookAt(BoardComputer.EYEPOS.RIGHT);
            computer.onFlyFinishCallback = delegate() {
                computer.SetMood(BoardComputer.MOOD.SAD);
            };
            // GetComputerMinPos keeps the target at least 4 columns to the right of the grid's
            // left edge. The computer first hovers 5 columns left of the drone, then backs off to
            // 12 columns left after the last confirmation.
            computer.FlyToX(GetComputerMinPos(GunUtils.I.FindByLabel("Drone1").GetGX() - 5));
            ComputerSays("baselevel.1.computer.drone1found", true, GuiSpeechBubble.TipMode.LEFT);
            confirmationCallback = delegate() {
                computer.LookAt(BoardComputer.EYEPOS.LEFT);
                ScriptUtils.HideBubble(speechBubble4);
                ComputerSays("baselevel.1.computer.drone1repair", true);
                confirmationCallback = delegate() {
                    ComputerSays("baselevel.1.computer.drone1dangerous", true);
                    confirmationCallback = delegate(){
                        computer.FlyToX(GetComputerMinPos(GunUtils.I.FindByLabel("Drone1").GetGX() - 12));
                        computer.LookAt(BoardComputer.EYEPOS.RIGHT);
                    };
                };
            };
        });
    }

    /// <summary>
    /// Works like ScriptDrone1 without the drone's own line or the 2 second delay. scriptInAction
    /// stays true until drone 2's defeat sequence in NoticeGunHit finishes.
    /// </summary>
    void ScriptDrone2() {
        scriptInAction = true;
        computer.SetMood(BoardComputer.MOOD.HAPPY);
        computer.LookAt(BoardComputer.EYEPOS.RIGHT);
        computer.FlyToX(GetComputerMinPos(GetComputerMinPos(GunUtils.I.FindByLabel("Drone2").GetGX() - 5)));
        ComputerSays("baselevel.1.computer.drone2found", true);
        confirmationCallback = delegate() {
            ScriptUtils.HideBubble(speechBubble4);
            computer.FlyToX(GetComputerMinPos(GunUtils.I.FindByLabel("Drone2").GetGX() - 12));
        };
    }

    /// <summary>
    /// The third drone's scene opens with a sad computer. scriptInAction is cleared at the end of
    /// drone 3's defeat sequence in NoticeGunHit.
    /// </summary>
    void ScriptDrone3() {
        scriptInAction = true;
        computer.SetMood(BoardComputer.MOOD.SAD);
        computer.LookAt(BoardComputer.EYEPOS.RIGHT);
        computer.FlyToX(GetComputerMinPos(GunUtils.I.FindByLabel("Drone3").GetGX() - 5));
        ComputerSays("baselevel.1.computer.drone3found", true);
        confirmationCallback = delegate() {
            ScriptUtils.HideBubble(speechBubble4);
            computer.FlyToX(GetComputerMinPos(GunUtils.I.FindByLabel("Drone3").GetGX() - 12));
        };
    }

    /// <summary>
    /// Opens the boss fight as one nested dialogue. At each step the next confirmationCallback is
    /// assigned before WaitForBubbleConfirmation is started for the bubble just shown. The final
    /// callback switches the game to the BOSS state and clears scriptInAction.
    /// </summary>
    void ScriptGundian() {
        scriptInAction = true;

        // Gundian stays in objectsToWait for the whole conversation and is removed only in the
        // last callback.
        BlockField.I.objectsToWait.Add(gundian.gameObject);
        SoundManager.I.FadeOutMusic();
        SoundManager.I.PlaySound(SOUND_ID.Wind, SOUND_ID.Wind_vol, true);

        ScriptUtils.PrepareBubble(speechBubble4, "!!!", GuiSpeechBubble.TipMode.CENTER, gundian.gameObject, GuiSpeechBubble.Mode.PINK, false);
        GameManager.DelayCallback(1.0f, () => {
            computer.LookAt(BoardComputer.EYEPOS.RIGHT);
            computer.SetMood(BoardComputer.MOOD.NORMAL);
            ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("baselevel.1.gundian.welcome"), GuiSpeechBubble.TipMode.RIGHT, gundian.gameObject, GuiSpeechBubble.Mode.PINK, true);
            confirmationCallback = delegate() {
                ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.player.askgundian"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);
                confirmationCallback = delegate() {
                    ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("baselevel.1.gundian.welcome2"));
                    confirmationCallback = delegate() {
                        gundian.g.ActivateInfos(true);
                        ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.player.askguardian2"));
                        confirmationCallback = delegate() {
                            ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("baselevel.1.gundian.welcome3"));
                            confirmationCallback = delegate() {
                                ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.player.askguardian3"));
                                confirmationCallback = delegate() {
                                    // To show the boss's aim, trajectories are unlocked and
                                    // Gundian is set to angle 2 and told to aim. The dialogue
                                    // continues from OnAimComplete rather than from a bubble
                                    // confirmation.
                                    gundian.g.lockShotMode = false;
                                    GunUtils.I.lockTrajectories = false;
                                    gundian.g.SetAngle(2);
                                    gundian.g.DrawTrajectory(false);
                                    gundian.AdjustAim();
                                    gundian.OnAimComplete = delegate() {
                                        ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.player.worstday"));
                                        confirmationCallback = delegate() {
                                            computer.SetMood(BoardComputer.MOOD.ANGRY);
                                            computer.LookAt(BoardComputer.EYEPOS.RIGHT);
                                            ComputerSays("baselevel.1.computer.attack");
                                            confirmationCallback = delegate() {
                                                ComputerSays("baselevel.1.computer.becareful");                                                
                                                confirmationCallback = delegate() {
                                                    // Trajectories are locked and removed again before
                                                    // the fight, so the demonstrated aim is not left on
                                                    // screen.
                                                    GunUtils.I.lockTrajectories = true;
                                                    GunUtils.I.RemoveTrajectories();
                                                    BlockField.I.objectsToWait.Remove(gundian.gameObject);
                                                    SoundManager.I.PlayMusic(MUSIC_ID.LAVA);
                                                    GameManager.I.state = GAME_STATE.BOSS;
                                                    scriptInAction = false;
                                                };
                                            };
                                        };
                                        StartCoroutine("WaitForBubbleConfirmation", speechBubble1);
                                    };
                                    StartCoroutine("WaitForBubbleConfirmation", speechBubble1);
                                };
                                StartCoroutine("WaitForBubbleConfirmation", speechBubble1);
                            };
                            StartCoroutine("WaitForBubbleConfirmation", speechBubble4);
                        };
                        StartCoroutine("WaitForBubbleConfirmation", speechBubble1);
                    };
                    StartCoroutine("WaitForBubbleConfirmation", speechBubble4);
                };
                StartCoroutine("WaitForBubbleConfirmation", speechBubble1);
            };
            StartCoroutine("WaitForBubbleConfirmation", speechBubble4);
        });
    }

    /// <summary>
    /// Keeps the computer at least 5 grid columns to the right of the grid's left edge. For
    /// example, with grid X 30 and computer X 33, deltaX is 3, so it flies 2 units right. Nothing
    /// happens once Ending has started.
    /// </summary>
    void UpdateComputerPos() {
        if (!isEnding) {
            int deltaX = computer.GetGX() - BlockField.GetGridX();
            if (deltaX < 5) {
                computer.FlyToX((int)computer.transform.position.x + (5 - deltaX));
            }
        }
    }

    /// <summary>
    /// Clamps a target X to at least the grid's left edge + 4. For example, with grid X 30 and a
    /// drone at 32, the target 32 − 5 = 27 becomes 34.
    /// </summary>
    private int GetComputerMinPos(int pos) {
        return Mathf.Max(pos, BlockField.GetGridX() + 4);
    }



    // NOTICE BLOCK EVENTS

    public override void NoticeSetBlock(DropBlock block) {
        // The first block set while the manual shows step 1 advances it to step 2. Only
        // OnGameSimModeChangedEvent moves it further.
        if (manualStep == 1) {
            ComputerSays("baselevel.1.computer.manualstep2", false);
            manualStep = 2;
            computer.manual.ShowNextStep(2);
        } else {
            if (block.type == BLOCK_TYPE.ITEM && block.tileID == (int)ITEM.SPEED) {             
                // A block placed on the player's own cell does not count as a placed item, both
                // here and for the tip below.
                if (block.GetGX() != player.GetGX() || block.GetGY() != player.GetGY()) {
                    SpeedItemdown = true; 
                 } 
            }     

            if (!isSafeTutRunning) {
                // Shows the hit-item tip once, for the first item placed away from the player
                // while the safe tutorial is not running. If that item is a speed item, another
                // speed item is added to the inventory.
                if (block.type == BLOCK_TYPE.ITEM && !isNoticeSetItem) {
                    if (block.GetGX() != player.GetGX() || block.GetGY() != player.GetGY()) {
                        isNoticeSetItem = true;
                        computer.SetMood(BoardComputer.MOOD.NORMAL);
                        ComputerSays("computer.tip.hititem");
                        if (block.tileID == (int)ITEM.SPEED) {
                            ItemBar.INVENTAR.AddItem((int)ITEM.SPEED, true);
                            GameManager.DelayCallback(0.1f, () => { });
                        }
                        confirmationCallback = delegate() {
                            computer.SetMood(BoardComputer.MOOD.HAPPY);
                        };
                    }
                }
            }
        }
    }



    // OTHER

    public override void NoticeNextRound(int round) {
        // Round 0 is ignored. From round 1 on, the computer is kept in view each round.
        this.round = round;
        if (round >= 1) {
            UpdateComputerPos();
            // skipPushTut is set only after a restart, so the reminder appears once, in round 3 of
            // a fresh run.
            if (round == 3 && !skipPushTut) {
                ComputerSays("baselevel.1.computer.pushupreminder");
            }
            // The safe tutorial comes once, after the mute shot and the push reminder, in the first
            // round free of other scenes. After a restart it is skipped, like the mute shot.
            if (round >= 4 && noticeMuteGun && !skipShiftTut && !safeTutFinished && !scriptInAction) {
                safeTutFinished = true;
                StartCoroutine("ScriptSafeTut");
            }
            // Shows the taunt for the current hit count, e.g. "baselevel.1.gundian.hit2" after the
            // second hit. It repeats every round until the next hit. From the fourth hit on, none
            // is shown.
            if (gundianHits > 0 && gundianHits <= 3) {
                ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("baselevel.1.gundian.hit" + gundianHits), GuiSpeechBubble.TipMode.LEFT, gundian.gameObject, GuiSpeechBubble.Mode.PINK, false);
            }
        }
    }

    /// <summary>
    /// Returns the drone whose number equals noticedDrones, but only while it still has HP, so a
    /// defeated drone cannot count as missed. After the boss scene starts it always returns null.
    /// </summary>
    Drone GetCurrentDrone() {
        Drone result = null;
        if (noticedDrones == 1 && drone1.g.GetHP() > 0) {
            result = drone1;
        } else if (noticedDrones == 2 && drone2.g.GetHP() > 0) {
            result = drone2;
        } else if (noticedDrones == 3 && drone3.g.GetHP() > 0) {
            result = drone3;
        }
        if (gundianDone) {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Starts at most one scene per call, the first unfinished one in drone 1, 2, 3, Gundian order,
    /// and returns true if it did. The drone checks require noticedDrones to match exactly, so if
    /// the count jumps from 1 to 2 before a next-round phase, only drone 2's scene plays.
    /// </summary>
    private bool CheckActivatedEnemies() {
        bool result = false;
        if (!drone1Done && noticedDrones == 1) {
            ScriptDrone1();
            drone1Done = true;
            result = true;
        } else if (!drone2Done && noticedDrones == 2) {
            ScriptDrone2();
            drone2Done = true;
            result = true;
        } else if (!drone3Done && noticedDrones == 3) {
            ScriptDrone3();
            drone3Done = true;
            result = true;
        } else if (!gundianDone && gundianFound) {
            ScriptGundian();
            gundianDone = true;
            result = true;
        }
        return result;
    }

    public override void NoticeSpeedUpFinished() {
        speedUpNoticed = true;
    }

    /// <summary>
    /// Runs on every game-sim mode change. The checks below run in order on the same event, and the
    /// earlier ones set locals and flags that later ones read, so changing their order changes
    /// which scene wins a phase.
    /// </summary>
    public override void OnGameSimModeChangedEvent(GameSim.ModeChangeEvent m) {
        bool droneMissed = false;
        bool activatedEnemy = false;

        // manual step 2 -> 3
        if (manualStep == 2 && m.newMode == MODE.MODE_FIRE) {
            GameManager.DelayCallback(1.5f, () => {
                computer.manual.ShowNextStep(3);
                ComputerSays("baselevel.1.computer.manualstep3");
                confirmationCallback = delegate() {
                    GameManager.DelayCallback(2.0f, () => {
                        computer.HideManual();
                        manualStep = 4;
                        Bird.CreateSwarm(new Vector3(-30, 30, 45), BlockField.I.gameObject, 1, 20);
                        Bird.CreateSwarm(new Vector3(-40, 30, 45), BlockField.I.gameObject, 1, 20);
                    });
                };
            });
            manualStep = 3;
        }
        if (m.newMode == MODE.MODE_MOVE_BLOCKS) {
            UpdateComputerPos();
        }

        // ---

        // check unnoticed drone or drone behind player
        if (!scriptInAction && m.newMode == MODE.MODE_NEXTROUND) {
            activatedEnemy = CheckActivatedEnemies();
        }

        // check missed enemy
        if (scriptInAction && m.newMode == MODE.MODE_NEXTROUND) {
            Drone currentDrone = GetCurrentDrone();
            if (currentDrone != null && player.GetGX() > currentDrone.GetGX()) {
                droneMissed = true;
                computer.SetMood(BoardComputer.MOOD.SAD);
                ComputerSays("baselevel.1.computer.dronemissed");
                confirmationCallback = delegate() {
                    BlockField.I.objectsToWait.Add(gameObject); // GAME OVER
                    GameManager.RestartLevel();     // RESTART LEVEL
                };
            }
        }

        // drone hits
        if (scriptInAction && m.newMode == MODE.MODE_FIRE) {
            if (noticedDrones == 1) droneHits++;
        }

        // helpdrone
        if (!droneMissed && scriptInAction && m.newMode == MODE.MODE_NEXTROUND &&
            noticedDrones == 1 && round >= 4 && drone1.g.GetHP() > 0 && 
            !drone1.g.IsHPFull() && player.GetGX() > 46) {
            ComputerSays("baselevel.1.computer.helpdrone", false);
        }

        // helpstucked
        if (!activatedEnemy && m.newMode == MODE.MODE_NEXTROUND && !stucked && player.g.stuckCnt > GameSim.I.numMovesPerRound && noticeMuteGun && round >= 3) {
            scriptInAction = true;
            stucked = true;
            ComputerSays("baselevel.1.computer.helpstuckedgun");
            computer.SetMood(BoardComputer.MOOD.NORMAL);
            computer.LookAt(BoardComputer.EYEPOS.CENTER);
            confirmationCallback = delegate() {
                ComputerSays("baselevel.1.computer.helpstuckedgun2");
                confirmationCallback = delegate() {
                    scriptInAction = false;
                    computer.LookAt(BoardComputer.EYEPOS.RIGHT);
                    computer.SetMood(BoardComputer.MOOD.HAPPY);
                    ItemBar.INVENTAR.AddItem((int)ITEM.CONTAINER, true);
                    BlockField.I.objectsToWait.Remove(gameObject);
                };
            };
        }

        // ---

        // mute shot
        if (!skipShiftTut && !scriptInAction && round >= 2 && !noticeMuteGun && m.newMode == MODE.MODE_GUNS_AIMING) {
            if (terrainBlockMarker != null) {
                Destroy(terrainBlockMarker.gameObject);
                terrainBlockMarker = null;
            }
            computer.FlyToX(GetComputerMinPos(player.GetGX() - 3));
            BlockField.I.objectsToWait.Add(gameObject);
            ComputerSays("baselevel.1.computer.muteshot");
            InputGame.I.action2Locked = false;
            confirmationCallback = delegate() {
                computer.SetMood(BoardComputer.MOOD.ANGRY);
                ComputerSays("baselevel.1.computer.muteshot1", false);
            };
            InputGame.I.actionLocked = true;
        }

        if (gundianHits > 0 && gundianHits <= 3 && m.newMode == MODE.MODE_GUNS_AIMING) {
            ScriptUtils.HideBubble(speechBubble4);
        }
    }

    /// <summary>
    /// Handles only the first mute during the tutorial. The pending muteshot1 callback is cleared
    /// first, so confirming muteshotdone runs only the callback set below. Fire input and gun
    /// firing are restored at once and again after the confirmation.
    /// </summary>
    public override void NoticeGunMute(Gun gun) {
        if (!noticeMuteGun && !skipShiftTut) {
            noticeMuteGun = true;
            confirmationCallback = null;
            InputGame.I.actionLocked = false;
            GameSim.I.InitFireGuns();
            ComputerSays("baselevel.1.computer.muteshotdone");
            computer.SetMood(BoardComputer.MOOD.HAPPY);
            confirmationCallback = delegate() {
                BlockField.I.objectsToWait.Remove(gameObject);
                BlockField.I.objectsToWait.Remove(gameObject);
                InputGame.I.actionLocked = false;
                GameSim.I.InitFireGuns();
            };
        }
    }

    public override void NoticeGunAngleCycle(int angle) {
    }

    /// <summary>
    /// Branches on the hit gun's type. The player's gun in the boss fight can be knocked out or
    /// only damaged, a drone's defeat plays its scripted return, and Gundian either taunts or ends
    /// the fight.
    /// </summary>
    public override void NoticeGunHit(Gun gun) {

        // player gun
        if (gun.charType == CHAR_TYPE.GUN && gun.GetHP() == 0 && !gun.active && GameManager.I.state == GAME_STATE.BOSS) {
            // update GAME STATE MACHINE
            scriptInAction = true;
            computer.SetMood(BoardComputer.MOOD.SAD);
            computer.onFlyFinishCallback = delegate() {
                computer.LookAt(BoardComputer.EYEPOS.CENTER);
                ComputerSays("computer.tip.repair");
                ItemBar.INVENTAR.AddItem((int)ITEM.REPAIR, false);
                scriptInAction = false;
            };
            computer.FlyToX(player.GetGX() - 2);
        }
        
        // drones
        else if (gun.charType == CHAR_TYPE.DRONE) {
            // refob to current drone
            currentDrone = int.Parse(gun.label.Substring(gun.label.Length - 1)); // "Drone1" -> 1, "Drone2" -> 2, "Drone3" -> 3

            // check if drone is hit the first time:
            if (currentDrone == 1) {
                // Drone 1 reacts only at 0 HP; partial hits get no comment. Its defeat ends the
                // scene that ScriptDrone1 started.
                if (gun.GetHP() <= 0) {

                    ScriptUtils.HideBubble(speechBubbleComputer);
                    computer.onFlyFinishCallback = delegate() {
                        computer.LookAt(BoardComputer.EYEPOS.RIGHT);
                        ComputerSays("baselevel.1.computer.dronenormal1", false);
                    };
                    int flyToX = GetComputerMinPos(player.GetGX() - 2);
                    computer.FlyToX(flyToX);
                    computer.SetMood(BoardComputer.MOOD.HAPPY);
                    computer.LookAt(BoardComputer.EYEPOS.CENTER);

                    // The drone stays in objectsToWait until its return flight ends, so play does
                    // not continue while it moves.
                    BlockField.I.objectsToWait.Add(gun.gameObject);
                    Drone drone = gun.GetComponent<Drone>();
                    drone.onFlyFinishCallback = delegate() {
                        Emo emo = Emo.Create(EMO_TYPE.HEART, drone.gameObject, EMO_ALIGN.LEFT);
                        SoundManager.I.PlaySound(SOUND_ID.DroneKiss, SOUND_ID.DroneKiss_vol);
                        emo.onFinishCallback = delegate() {
                            BlockField.I.objectsToWait.Add(drone.gameObject);
                            Vector3 dronePos = drone.transform.position;
                            dronePos.z = 0.002f;
                            drone.transform.position = dronePos;
                            // The step entries add up to (−2, −1). The drone is moved by grid
                            // steps after the heart animation, with the first entry (0, 0) adding
                            // no movement.
                            drone.flyQueue = new List<Vector2>(){
                                new Vector2(0, 0),
                                new Vector2(1, 0),
                                new Vector2(0, -1),
                                new Vector2(0, -1),
                                new Vector2(-1, 0),
                                new Vector2(-1, 0),
                                new Vector2(-1, 0),
                                new Vector2(0, 1)
                            };
                            drone.onFlyFinishCallback = delegate() {
                                BlockField.I.objectsToWait.Remove(drone.gameObject);
                                computer.LookAt(BoardComputer.EYEPOS.CENTER);
                                confirmationCallback = delegate() {
                                    computer.LookAt(BoardComputer.EYEPOS.RIGHT);
                                };
                                BlockField.I.objectsToWait.Add(computer.gameObject);
                                GameManager.DelayCallback(1.0f, () => {
                                    BlockField.I.objectsToWait.Remove(computer.gameObject);
                                    ComputerSays("baselevel.1.computer.droneback1", false);
                                    GameManager.DelayCallback(2.5f, () => {
                                        ScriptUtils.HideBubble(speechBubbleComputer);
                                    });
                                });
                                // After the loop the computer activates its third drone, and drone
                                // 1 itself is moved to grid (0, 0), the position Ending later
                                // resets it from.
                                computer.ActivateThirdDrone();
                                computer.FlyByY(1, 2.0f);
                                BlockField.I.objectsToWait.Remove(gun.gameObject);
                                scriptInAction = false;
                                drone.g.b.SetPos(0, 0);
                            };
                            drone.StartFlyQeue(1.0f);
                        };
                    };
                    // The drone's return offset aims 3 columns right of the computer's target and
                    // one row short of the vertical gap. For example, with flyToX 40, drone X 50,
                    // gun Y 12 and computer Y 15, it moves by (−7, 2).
                    int deltaX = flyToX + 3 - drone.GetGX();
                    int deltaY = Mathf.Abs(gun.GetGY() - computer.GetGY()) - 1;
                    Vector3 pos = drone.transform.position;
                    pos.z = 0.0005f;
                    drone.transform.position = pos;
                    drone.ReturnToNormal(deltaX, deltaY);
                }
            }
            
            // check if drone is hit the second time
            else if (currentDrone == 2) {
                // Like drone 1, but the return runs as three flights in a row. The queues add up
                // to (−1, −2), then (−3, 1), then (−15, −1). The last one zigzags between rows.
                if (gun.GetHP() <= 0) {
                    computer.onFlyFinishCallback = delegate() {
                        computer.LookAt(BoardComputer.EYEPOS.RIGHT);
                        ComputerSays("baselevel.1.computer.dronenormal2", false);
                    };
                    int flyToX = GetComputerMinPos(player.GetGX() - 2);
                    computer.FlyToX(flyToX);
                    computer.SetMood(BoardComputer.MOOD.HAPPY);
                    computer.LookAt(BoardComputer.EYEPOS.CENTER);
                    
                    BlockField.I.objectsToWait.Add(gun.gameObject);
                    Drone drone = gun.GetComponent<Drone>();
                    drone.onFlyFinishCallback = delegate() {
                        Emo emo = Emo.Create(EMO_TYPE.HEART, drone.gameObject, EMO_ALIGN.LEFT);
                        SoundManager.I.PlaySound(SOUND_ID.DroneKiss, SOUND_ID.DroneKiss_vol);
                        emo.onFinishCallback = delegate() {
                            BlockField.I.objectsToWait.Add(gun.gameObject);
                            drone.flyQueue = new List<Vector2>(){
                                new Vector2(0, 0),
                                new Vector2(1, 0),
                                new Vector2(0, -1),
                                new Vector2(0, -1),
                                new Vector2(-1, 0),
                                new Vector2(-1, 0)
                            };
                            drone.StartFlyQeue(1.0f);
                            
                            drone.onFlyFinishCallback = delegate() {
                                BlockField.I.objectsToWait.Add(gun.gameObject);
                                computer.LookAt(BoardComputer.EYEPOS.CENTER);
                                drone.flyQueue = new List<Vector2>(){
                                    new Vector2(-1, 0),
                                    new Vector2(-1, 0),
                                    new Vector2(-1, 1)
                                };
                                drone.StartFlyQeue(1.0f);
                                
                                drone.onFlyFinishCallback = delegate() {
                                    BlockField.I.objectsToWait.Add(gun.gameObject);
                                    computer.LookAt(BoardComputer.EYEPOS.LEFT);
                                    drone.flyQueue = new List<Vector2>(){
                                        new Vector2(-1, -1),
                                        new Vector2(-1, 1),
                                        new Vector2(-1, -1),
                                        new Vector2(-1, 1),
                                        new Vector2(-1, -1),
                                        new Vector2(-1, 1),
                                        new Vector2(-1, -1),
                                        new Vector2(-1, 1),
                                        new Vector2(-1, -1),
                                        new Vector2(-1, 1),
                                        new Vector2(-1, -1),
                                        new Vector2(-1, 1),
                                        new Vector2(-1, -1),
                                        new Vector2(-1, 1),
                                        new Vector2(-1, -1)
                                    };
                                    drone.StartFlyQeue(1.0f);
                                    // The scene ends 1 second into the zigzag, so play continues
                                    // while drone 2 is still flying away.
                                    GameManager.DelayCallback(1.0f, () => {
                                        computer.LookAt(BoardComputer.EYEPOS.RIGHT);
                                        BlockField.I.objectsToWait.Remove(gun.gameObject);
                                        BlockField.I.objectsToWait.Remove(drone2.gameObject);
                                        ScriptUtils.HideBubble(speechBubbleComputer);
                                        scriptInAction = false;
                                    });
                                };
                            };
                        };
                    };
                    int deltaX = flyToX + 3 - drone.GetGX();
                    int deltaY = Mathf.Abs(gun.GetGY() - computer.GetGY()) - 1;
                    drone.ReturnToNormal(deltaX, deltaY);
                } else if (!gun.IsHPFull()) {
                    ComputerSays("baselevel.1.computer.dronearmor");
                }
            }
            
            // check if drone is hit the third time
            else if (currentDrone == 3) {
                // Drone 3 first refuses. After the computer's line is confirmed, it flies 4 rows
                // down and 3 columns right, shows the heart, then flies 12 columns left. The scene
                // ends 3 seconds after that last flight starts.
                if (gun.GetHP() <= 0) {
                    computer.onFlyFinishCallback = delegate() {
                        computer.LookAt(BoardComputer.EYEPOS.RIGHT);
                        ComputerSays("baselevel.1.computer.dronenormal3", false);
                    };
                    int flyToX = GetComputerMinPos(player.GetGX() - 2);
                    computer.FlyToX(flyToX);
                    computer.SetMood(BoardComputer.MOOD.HAPPY);
                    computer.LookAt(BoardComputer.EYEPOS.CENTER);
                    BlockField.I.objectsToWait.Add(gun.gameObject);
                    Drone drone = gun.GetComponent<Drone>();
                    drone.onFlyFinishCallback = delegate() {
                        ComputerSays("baselevel.1.computer.dronenokiss3");
                        computer.SetMood(BoardComputer.MOOD.ANGRY);
                        computer.LookAt(BoardComputer.EYEPOS.LEFT_TOP);
                        confirmationCallback = delegate() {
                            ScriptUtils.HideBubble(speechBubbleComputer);
                            computer.LookAt(BoardComputer.EYEPOS.LEFT);
                            BlockField.I.objectsToWait.Add(gun.gameObject);
                            drone.flyQueue = new List<Vector2>(){
                                new Vector2(0, -1),
                                new Vector2(0, -1),
                                new Vector2(0, -1),
                                new Vector2(0, -1),
                                new Vector2(1, 0),
                                new Vector2(1, 0),
                                new Vector2(1, 0)
                            };
                            drone.onFlyFinishCallback = delegate() {
                                ScriptUtils.HideBubble(speechBubbleComputer);
                                BlockField.I.objectsToWait.Add(gun.gameObject);
                                computer.SetMood(BoardComputer.MOOD.HAPPY);
                                Emo emo = Emo.Create(EMO_TYPE.HEART, drone.gameObject, EMO_ALIGN.RIGHT);
                                SoundManager.I.PlaySound(SOUND_ID.DroneKiss, SOUND_ID.DroneKiss_vol);
                                emo.onFinishCallback = delegate() {
                                    drone.flyQueue = new List<Vector2>(){
                                        new Vector2(-1, 0),
                                        new Vector2(-1, 0),
                                        new Vector2(-1, 0),
                                        new Vector2(-1, 0),
                                        new Vector2(-1, 0),
                                        new Vector2(-1, 0),
                                        new Vector2(-1, 0),
                                        new Vector2(-1, 0),
                                        new Vector2(-1, 0),
                                        new Vector2(-1, 0),
                                        new Vector2(-1, 0),
                                        new Vector2(-1, 0)
                                    };
                                    GameManager.DelayCallback(0.5f, () => {
                                        ComputerSays("baselevel.1.computer.dronenokissed3", false);
                                        computer.LookAt(BoardComputer.EYEPOS.CENTER);
                                        BlockField.I.objectsToWait.Remove(gun.gameObject);
                                        BlockField.I.objectsToWait.Remove(drone3.gameObject);
                                        GameManager.DelayCallback(2.5f, () => {
                                            computer.LookAt(BoardComputer.EYEPOS.RIGHT);
                                            ScriptUtils.HideBubble(speechBubbleComputer);
                                            scriptInAction = false;
                                        });
                                    });
                                    drone.StartFlyQeue(1.0f);
                                };
                            };
                            drone.StartFlyQeue(1.0f);
                        };
                    };
                    // Drone 3 returns to a point 4 columns left of the computer's target and 3
                    // rows past the vertical gap, unlike the offsets used for drones 1 and 2.
                    int deltaX = flyToX - 4 - drone.GetGX();
                    int deltaY = Mathf.Abs(gun.GetGY() - computer.GetGY()) + 3;
                    drone.ReturnToNormal(deltaX, deltaY);
                } else if (!gun.IsHPFull()) {
                    computer.SetMood(BoardComputer.MOOD.HAPPY);
                    ComputerSays("baselevel.1.computer.dronearmor");
                }
            }
        }
        else if (gun.charType == CHAR_TYPE.GUNDIAN) {
            if (gun.GetHP() > 0) {
                // The counter keeps rising, but the message index is capped. The first hit gives
                // gundianhit_1, and the fourth gives gundianHits 4 and n 3.
                int n = System.Math.Min(++gundianHits, 3);
                ComputerSays("baselevel.1.computer.gundianhit_" + n, false, GuiSpeechBubble.TipMode.CENTER);
                computer.SetMood(BoardComputer.MOOD.ANGRY);
            } else {
                // Gundian is destroyed; place the repair kit
                GameManager.I.state = GAME_STATE.GAME;
                repairkit = Item.Create((int)ITEM.REPAIRKIT, gun.GetGX(), gun.GetGY(), BlockField.BF.gameObject, true);
                repairkit.GetComponent<Item>().goalType = GOAL_TYPE.PRIMARY;
                // goalPos is set from the player's current X here, so everything Ending places
                // relative to goalPos follows where the fight was won.
                goalPos = player.GetGX() + 8;
                SoundManager.I.FadeOutMusic(MUSIC_ID.LAVA);
                SoundManager.I.PlaySound(SOUND_ID.Win, SOUND_ID.Win_vol);

                // Computer is proud
                computer.SetMood(BoardComputer.MOOD.HAPPY);
                computer.LookAt(BoardComputer.EYEPOS.CENTER);

                // End of the level
                BlockField.I.objectsToWait.Add(gameObject);
                ScriptUtils.HideBubble(speechBubbleComputer);
                // After 2 seconds the computer flies next to the defeated boss, and Ending starts
                // only when that flight finishes.
                GameManager.DelayCallback(2.0f, () => {
                    computer.FlyToX(gun.GetGX() - 3);
                    computer.onFlyFinishCallback = delegate() {
                        StartCoroutine("Ending");
                    };
                });
            }
        }
        else if (gun.charType == CHAR_TYPE.GUN && gun.GetHP() > 0 && GameManager.I.state == GAME_STATE.BOSS) {
            ComputerSays("baselevel.1.computer.gunhit", false, GuiSpeechBubble.TipMode.CENTER);
            computer.SetMood(BoardComputer.MOOD.SAD);
        }
    }

    /// <summary>
    /// Loads the Cloud prefab, attaches it to the level object and sets its frame before returning
    /// the component.
    /// </summary>
    private Cloud CreateCloud(int frame) {
        GameObject go = (GameObject)Instantiate(Resources.Load("Cloud"));
        go.transform.parent = BlockLevel.I.gameObject.transform;
        Cloud c = go.GetComponent<Cloud>();
        c.frame = frame;
        return c;
    }

    /// <summary>
    /// Places the island relative to goalPos, 15 columns further right and pushed back in depth.
    /// goalPos 68, for example, puts it at world x 83.
    /// </summary>
    void CreateBackgroundIsland() {        
        island = BackgroundIsland.Create(9);
        SoundManager.I.PlaySound(SOUND_ID.Reveal, SOUND_ID.Reveal_vol);
        island.transform.position = new Vector3(goalPos + 15, 25, 60);
    }   

    void ItemHitMessage(int tileID) {
    }

    /// <summary>
    /// Plays the ending cutscene as one coroutine. Bubbles are waited on one at a time, and flights
    /// are waited on through hasFlightFinished or callbacks. It finishes by fading to black and
    /// loading the title menu.
    /// </summary>
    IEnumerator Ending() {
        isEnding = true;
        scriptInAction = true;

        BlockField.I.objectsToWait.Add(gameObject);
        player.g.SetAngle(14);

        computer.SetMood(BoardComputer.MOOD.HAPPY);

        ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("baselevel.1.computer.kitfound"), GuiSpeechBubble.TipMode.LEFT, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);
        while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) {
            yield return null;
        }
        ScriptUtils.HideBubble(speechBubbleComputer);

        // Drone 1 is shown on its own next to the computer while it collects the kit, and it is
        // merged back into the computer afterwards.
        computer.DeactivateThirdDrone();
        drone1.g.b.SetPos(computer.GetGX() + 1, computer.GetGY() - 1);

        // The kit's offset from drone 1 is measured in grid cells. With the kit at (70, 8) and the
        // drone at (64, 13), for example, the drone flies (6, −5).
        int deltaX = repairkit.GetGX() - drone1.g.GetGX();
        int deltaY = repairkit.GetGY() - drone1.g.GetGY();
        drone1.FlyBySteps(deltaX, deltaY, true);
        drone1.StartFlyQeue(1.0f);
        drone1.onFlyFinishCallback = delegate() {
            Item.CollectAndRemoveItem(repairkit.GetComponent<Item>());
        };
        yield return new WaitForSeconds(3.0f);
        computer.LookAt(BoardComputer.EYEPOS.RIGHT_TOP);

        ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("baselevel.1.computer.kitcollected"), GuiSpeechBubble.TipMode.LEFT, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);
        while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) {
            yield return null;
        }
        ScriptUtils.HideBubble(speechBubbleComputer);

        bool flightFinished = false;
        // The return flight reverses that offset minus one extra row, so the drone ends one row
        // below where it started before it is folded back in.
        drone1.FlyBySteps(-deltaX, -deltaY - 1, false);
        drone1.StartFlyQeue(1.0f);
        drone1.onFlyFinishCallback = delegate() {
            flightFinished = true;
        };
        while (!flightFinished) yield return null;
        computer.ActivateThirdDrone();
        drone1.b.SetPos(0, 0);
        yield return new WaitForSeconds(0.1f);


        ItemBar.DeactivateItembars();
        player.g.DeactivateInfos();

        // drones begin to fly back
        SoundManager.SM.FadeOutMusic();
        SoundManager.SM.PlaySound(SOUND_ID.Wind, SOUND_ID.Wind_vol, true);

        // computer flies to height
        computer.LookAt(BoardComputer.EYEPOS.CENTER);
        computer.FlyToY(20);
        while (!computer.hasFlightFinished) yield return null;

        // computer flies in front of commander
        computer.FlyToX(goalPos - 7);

        // commander gets onto the drone
        int startPos = 22;
        // Parenting the commander to the drone body makes him ride along. ignorePhysics keeps the
        // drone from being moved by the game's physics while it is flown by script.
        commander.transform.parent = drone2.bodyGO.transform;
        commander.transform.localPosition = new Vector3(0, 0.7f, -0.0001f);
        commander.g.TurnRight();
        commander.StartSitAni();
        drone2.g.ignorePhysics = true;
        drone2.g.b.SetPos(goalPos - startPos, 16);
        drone2.FlyBySteps(startPos, 0, true);
        drone2.StartFlyQeue(0.6f);
        drone2.g.isEnemy = false;
        drone2.SetDriveParticleNormal();
        while (!drone2.hasFlightFinished) yield return null;

        // commander takes item and cheers
        computer.LookAt(BoardComputer.EYEPOS.RIGHT);
        yield return new WaitForSeconds(0.2f);

        ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.commander.kitfound"), GuiSpeechBubble.TipMode.LEFT, commander.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
        ScriptUtils.HideBubble(speechBubble1);

        // captain goes on drone
        captain.transform.parent = drone3.bodyGO.transform;
        captain.transform.localPosition = new Vector3(0, 0.7f, 0);
        captain.StartSitAni();
        // Resets the tilt set in the intro.
        captain.transform.rotation = Quaternion.identity;
        captain.main.transform.localPosition = new Vector3(0, 0, -0.0001f);
        captain.transform.localScale = new Vector3(1, 1, 1);

        drone3.g.ignorePhysics = true;
        drone3.g.b.SetPos(goalPos - startPos, 13);
        drone3.FlyBySteps(startPos - 2, 0);
        drone3.StartFlyQeue(1.0f);
        drone3.g.isEnemy = false;
        drone3.SetDriveParticleNormal();

        while (!drone3.hasFlightFinished) yield return null;
        yield return new WaitForSeconds(0.2f);
        ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("baselevel.1.captain.kitfound"), GuiSpeechBubble.TipMode.LEFT, captain.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;
        ScriptUtils.HideBubble(speechBubble2);
        speechBubble1.GetComponent<GuiSpeechBubbleFollow>().keepAlwaysWithinViewport = true;
        ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.player.aretheyflying"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
        ScriptUtils.HideBubble(speechBubble1);
        ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.commander.repair"), GuiSpeechBubble.TipMode.LEFT, commander.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;

        commander.g.TurnLeft();
        drone2.FlyBySteps(-2, 0);
        drone2.StartFlyQeue(1.0f);
        ScriptUtils.HideBubble(speechBubble1);
        while (!drone2.hasFlightFinished) yield return null;
        drone2.FlyBySteps(-2, 0);
        drone2.StartFlyQeue(1.0f);
        drone2.onFlyFinishCallback = delegate() {
            commander.g.TurnRight();
            commander.StartSitAni();
        };

        drone3.FlyBySteps(2, 0);
        drone3.StartFlyQeue(1.0f);

        ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("baselevel.1.captain.wait"), GuiSpeechBubble.TipMode.LEFT, captain.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;
        ScriptUtils.HideBubble(speechBubble2);

        yield return new WaitForSeconds(1.0f);

        // The camera flight to checkpoint 3 always moves right. If the camera is already at or
        // past that x, for example at 105, the target is moved to 106.
        Vector3 camp = camCheckpoints[3];
        if (camp.x <= Camera.main.transform.position.x)
            camp.x = Camera.main.transform.position.x + 1;
        CamFlight(camp, 4.0f, "none");

        CreateBackgroundIsland();

        while (!island.hasFadeFinished) yield return null;

        ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("baselevel.1.captain.island"), GuiSpeechBubble.TipMode.LEFT, captain.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;
        ScriptUtils.HideBubble(speechBubble2);

        drone3.FlyBySteps(12, 0);
        drone3.StartFlyQeue(1.0f);

        yield return new WaitForSeconds(2.0f);

        ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.commander.noway"), GuiSpeechBubble.TipMode.LEFT, commander.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
        ScriptUtils.HideBubble(speechBubble1);

        // computer flies away
        computer.FlyByX(14, 0.5f);
        computer.SetMood(BoardComputer.MOOD.NORMAL);
        while (!computer.hasFlightFinished) yield return null;

        computer.FlyByY(-2, 1.0f);
        computer.SetMood(BoardComputer.MOOD.SAD);
        while (!computer.hasFlightFinished) yield return null;

        ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("baselevel.1.computer.demoend"), GuiSpeechBubble.TipMode.CENTER, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);
        while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
        ScriptUtils.HideBubble(speechBubbleComputer);

        iTween.MoveBy(drone3.gameObject, iTween.Hash("y", -0.3f, "time", 1, "easetype", "easeInOutQuad"));
        computer.LookAt(BoardComputer.EYEPOS.LEFT);
        computer.SetMood(BoardComputer.MOOD.NORMAL);

        ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.commander.gohome"), GuiSpeechBubble.TipMode.LEFT, commander.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
        ScriptUtils.HideBubble(speechBubble1);

        commander.g.TurnLeft();
        yield return new WaitForSeconds(0.1f);

        drone2.FlyBySteps(-21, 0);
        drone2.StartFlyQeue(1.0f);
        yield return new WaitForSeconds(0.5f);

        computer.FlyByX(-27, 1);
        yield return new WaitForSeconds(2);

        // commander cheers, captain approaches
        computer.LookAt(BoardComputer.EYEPOS.RIGHT);
        ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("baselevel.1.captain.dontgo"), GuiSpeechBubble.TipMode.LEFT, captain.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;

        // captain walks offscreen
        ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("baselevel.1.captain.canfly"), GuiSpeechBubble.TipMode.LEFT, captain.gameObject, GuiSpeechBubble.Mode.WHITE, false);
        yield return new WaitForSeconds(0.2f);
        // Before the captain falls, he is given drone 3's grid cell and moved back under the block
        // field so he no longer follows the drone.
        captain.g.b.gx = drone3.GetGX();
        captain.g.b.gy = captain.g.b.ogy = drone3.GetGY();
        captain.transform.parent = BlockField.I.gameObject.transform;
        commander.g.ignorePhysics = false;
        captain.g.MoveRight();
        yield return new WaitForSeconds(0.2f);
        iTween.MoveBy(drone3.gameObject, iTween.Hash("y", 0.3f, "time", 1, "easetype", "easeInOutQuad"));
        yield return new WaitForSeconds(0.2f);
        captain.AniFall(false);
        iTween.MoveBy(captain.gameObject, iTween.Hash("y", -15, "time", 1.5f, "easetype", "linear"));

        // tongue can see drone
        yield return new WaitForSeconds(3);
        ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.player.whatdo"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
        ScriptUtils.HideBubble(speechBubble1);
        drone3.FlyBySteps(-10, 0);
        drone3.StartFlyQeue(1.0f);

        yield return new WaitForSeconds(1.5f);
        ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.player.takeme"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
        ScriptUtils.HideBubble(speechBubble1);
        yield return new WaitForSeconds(0.6f);
        drone3.ShowTongue();
        yield return new WaitForSeconds(2.2f);

        // speed up drone away and player is sad/angry
        drone3.FlyBySteps(-30, 0);
        drone3.StartFlyQeue(0.4f);
        drone3.StopTongue();
        yield return new WaitForSeconds(1);
        player.g.TurnLeft();

        // mad
        yield return new WaitForSeconds(0.1f);
        ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.player.hatedrone"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
        ScriptUtils.HideBubble(speechBubble1);
        yield return new WaitForSeconds(0.1f);
        player.g.TurnRight();

        // sad
        yield return new WaitForSeconds(1);
        ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.player.alone"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);
        while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
        ScriptUtils.HideBubble(speechBubble1);

        // ending
        SoundManager.I.FadeOutMusic();
        // The final pan to checkpoint 4 runs together with the fade-in text. The fade starts 6
        // seconds later and loads TitleMenu in its completion callback while the wind sound fades
        // out.
        ShowTBCText();
        CamFlight(camCheckpoints[4], 10, "none");
        yield return new WaitForSeconds(6);
        CameraFade.StartAlphaFade(Color.black, false, 4.0f, 0.5f, () => { Application.LoadLevel("TitleMenu"); } );
        SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.Wind), 0.0f, 3.0f);

        yield return null;
    }


    /// <summary>
    /// Runs once from StartHandler. After a restart it sets up the field straight away. Otherwise
    /// it plays the intro, the computer's greeting and the manual introduction, then leaves
    /// manualStep at 1 for NoticeSetBlock.
    /// </summary>
    IEnumerator UpdateRoutine() {
        // Shifts the block field 22 units right and registers this object as the observer for
        // blocks and guns before either path runs.
        BlockField.gridPos.x += 22f;
        Block.observer = gameObject;
        GunUtils.I.observer = gameObject;

        // skip intro after a restart
        if (GameManager.I.restarted) {
            GameManager.I.restarted = false;
            InputGame.I.action2Locked = false;
            ItemBar.safeIsLocked = false;
            computer = BoardComputer.Create();
            player.g.b.SetPos(36, 7);
            CamFlight(camCheckpoints[2], 0.0f);
            Trajectory.locked = false;
            skipShiftTut = true;
            skipPushTut = true;
            StartLevel();
            // The computer is set up after a 0.1 second delay, the same delay the fresh-start path
            // waits between creating and activating it.
            GameManager.DelayCallback(0.1f, () => {
                computer.Activate();
                computer.SetPos(9 + 10, 10 + 4);
                computer.LookAt(BoardComputer.EYEPOS.RIGHT);
                computer.SetMood(BoardComputer.MOOD.HAPPY);
                computer.FlyToX(20 + 10);
            });
        } else {
            if (skipIntro) {
                player.g.b.SetPos(33, 7);
                commander.g.b.SetPos(35, 7);
                CamFlight(camCheckpoints[2], 0.0f);
            } else {
                // start engine and drive to blockfield
                SoundManager.I.PlaySound(SOUND_ID.Wind, 0.0f, true);
                SoundManager.I.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.Wind), SOUND_ID.Wind_vol, 4.0f);
                CamFlight(camCheckpoints[0], 0.0f);
                yield return new WaitForSeconds(0.1f);
                GameObject.Find("EngineSound").GetComponent<AudioSource>().mute = false;
                CamFlight(camCheckpoints[1], 5.0f, "-y");
                StartCoroutine("ShowSmoke");
                commander.g.ignorePhysics = true;

                // captain falls from ship
                captain.SetBodyStartPos();
                captain.SetShoeFrame(FRAME_SHOES.JUMP);
                // This tilt, offset and scale stay on the captain until Ending resets them before
                // he boards drone 3.
                captain.transform.Rotate(new Vector3(0, 0, 20), Space.Self);
                captain.main.transform.localPosition = new Vector3(-0.21f, 0, -0.0001f);
                captain.transform.localScale = new Vector3(1.1f, 1.1f, 1);
                yield return new WaitForSeconds(3);

                // commander walk out
                player.AniStepPause *= 2;
                commander.AniStepPause *= 2;
                commander.g.steps = 2;
                commander.g.MoveRight();
                yield return new WaitForSeconds(1);
                commander.g.MoveDown(2);

                // player walk out
                player.g.steps = 3;
                player.g.MoveRight();
                yield return new WaitForSeconds(1);

                // commander walk left and look at captain
                commander.g.TurnLeft();
                yield return new WaitForSeconds(0.5f);
                commander.g.steps = 2;
                commander.g.MoveLeft();
                yield return new WaitForSeconds(0.7f);

                player.g.MoveDown(2);
                yield return new WaitForSeconds(0.7f);
                player.g.MoveRight();
                yield return new WaitForSeconds(0.5f);
                player.g.TurnLeft();

                ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.commander.check"), GuiSpeechBubble.TipMode.LEFT, commander.gameObject, GuiSpeechBubble.Mode.WHITE, true);
                while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
                ScriptUtils.HideBubble(speechBubble1);
                yield return new WaitForSeconds(0.5f);

                ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("ship.intro.wutzi.hello"), GuiSpeechBubble.TipMode.RIGHT, wutzi.gameObject, GuiSpeechBubble.Mode.PINK, false);
                ScriptUtils.LockBubbleSfx(speechBubble4);
                SoundManager.I.PlaySound(SOUND_ID.WutziComplain, SOUND_ID.WutziComplain_vol);
                yield return new WaitForSeconds(0.5f);

                commander.g.TurnRight();
                yield return new WaitForSeconds(1);
                ScriptUtils.HideBubble(speechBubble4);
                yield return new WaitForSeconds(0.5f);
                ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.commander.brief"), GuiSpeechBubble.TipMode.LEFT, commander.gameObject, GuiSpeechBubble.Mode.WHITE, true);
                while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
                ScriptUtils.HideBubble(speechBubble1);
                yield return new WaitForSeconds(0.5f);

                // The commander walks 19 steps right while the camera flies to the block field
                // over 10 seconds, and the player follows with 14 steps.
                commander.g.steps = 19;
                commander.g.MoveRight();
                ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("baselevel.1.captain.complain"), GuiSpeechBubble.TipMode.LEFT, captain.gameObject, GuiSpeechBubble.Mode.WHITE, false);

                // jump
                CamFlight(camCheckpoints[2], 10.0f, "x");

                yield return new WaitForSeconds(2);

                // player is ramped off
                player.g.TurnRight();
                yield return new WaitForSeconds(0.5f);
                player.g.steps = 14;
                player.g.MoveRight();
                commander.g.ignorePhysics = false;
                yield return new WaitForSeconds(2);
                ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.commander.answer"), GuiSpeechBubble.TipMode.LEFT, commander.gameObject, GuiSpeechBubble.Mode.WHITE, false);
                yield return new WaitForSeconds(1);
                ScriptUtils.HideBubble(speechBubble2);
                yield return new WaitForSeconds(2);
                ScriptUtils.HideBubble(speechBubble1);
                yield return new WaitForSeconds(2);

                // The smoke started by name at the beginning of the drive is stopped by name here.
                StopCoroutine("ShowSmoke");
            }

            ScriptUtils.HideBubble(speechBubble2);
            ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.commander.brief2"), GuiSpeechBubble.TipMode.LEFT, commander.gameObject, GuiSpeechBubble.Mode.WHITE, true);
            while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
            ScriptUtils.HideBubble(speechBubble1);
            yield return new WaitForSeconds(1);

            // commander push for brief
            player.g.steps = 3;
            player.g.MoveRight();
            yield return new WaitForSeconds(0.3f);
            commander.g.TurnLeft();
            commander.g.MoveLeft();
            yield return new WaitForSeconds(0.6f);
            commander.g.TurnRight();
            yield return new WaitForSeconds(0.5f);
            ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("baselevel.1.commander.rescuecaptain"), GuiSpeechBubble.TipMode.LEFT, commander.gameObject, GuiSpeechBubble.Mode.WHITE, true);
            while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
            ScriptUtils.HideBubble(speechBubble1);
            commander.g.TurnLeft();
            commander.g.steps = 2;
            commander.g.MoveLeft();
            yield return new WaitForSeconds(0.7f);
            commander.g.MoveDown(1);
            yield return new WaitForSeconds(0.5f);
            commander.g.steps = 12;
            commander.g.MoveLeft();
            yield return new WaitForSeconds(1);
            ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("baselevel.1.player.extrahours"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);
            while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;
            ScriptUtils.HideBubble(speechBubble2);

            // computer raises his eyes, says hello and begins demo
            computer = BoardComputer.Create();
            ScriptUtils.InitBubble(speechBubbleComputer, computer.gameObject);

            yield return new WaitForSeconds(0.1f);
            Trajectory.locked = false;
            computer.Activate();
            computer.SetPos(9 + 10, 10 + 4);
            computer.LookAt(BoardComputer.EYEPOS.RIGHT);
            computer.FlyToX(20 + 10);
            Destroy(GameObject.Find("EngineSound").gameObject);
            
            yield return new WaitForSeconds(2);
            computer.SetMood(BoardComputer.MOOD.HAPPY);
            speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = false;
            
            computer.StartSpeaking(10);
            ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("baselevel.1.computer.hello"), GuiSpeechBubble.TipMode.LEFT, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);
            while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
            ScriptUtils.HideBubble(speechBubbleComputer);

            player.SetEyeFrame(FRAME_EYES.CARRY);
            ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("baselevel.1.player.answercomputer"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);
            while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;
            ScriptUtils.HideBubble(speechBubble2);
            player.SetEyeFrame(FRAME_EYES.DEFAULT);
            yield return new WaitForSeconds(0.5f);

            // COMPUTER/PLAYER IS MOVING NOW ...
            
            StartLevel();
            BlockField.I.objectsToWait.Add(gameObject);
            SoundManager.I.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.Wind), 0.0f, 5.0f);
            ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("baselevel.1.computer.manualintro"));

            // MANUAL

            // manual step 1: click into battlefield
            while(!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
            speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = false;
            ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("baselevel.1.computer.manualstep1"));
            // The 1 second pause lets the step 1 text appear before the manual is created and
            // opened at step 1.
            yield return new WaitForSeconds(1.0f);
            computer.CreateManual();
            computer.manual.ShowNextStep(1);
            BlockField.I.objectsToWait.Remove(gameObject);
            manualStep = 1;
            // --> NoticeSetBlock
        }

        yield return null;
    }

}

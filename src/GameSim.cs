/*
 * Runs each round as a mode state machine: the UpdateMode coroutine handles the current mode, then
 * waits for a time taken from that mode's value. Phases usually hand over through MODE_WAIT or
 * MODE_PROCESS_PILLOWING, which switch to nextMode once physics, moving items and guns, and the
 * block field's wait list have settled. A round places blocks from the item bar, lets the player
 * aim, fires each gun, moves guns and blocks, then starts a new sequence. Each assignment to mode
 * or nextMode is sent to the observer if one is set.
 */
using UnityEngine;
using System.Collections;

public class GameSim : MonoBehaviour
{
	private const string ModeChangedEvent = "OnGameSimModeChangedEvent";
	private const string NextModeChangedEvent = "OnGameSimNextModeChangedEvent";
	static public GameSim I;
	public GameObject observer = null;
	MODE _mode = MODE.MODE_NULL;
	MODE _nextMode = MODE.MODE_NULL;
	public int numBlocksPerRound = 2;
	public int numMovesPerRound = 4;
	public Vector2 movingDir = new Vector2 (1, 0);
	public BlockField blockField = null;
	public int roundCnt = 0;
	public bool skipFallBlockUpdate = false;
	public bool readyForNextRound = true;
	public  bool isPillowing = false;
	public bool introStarted = false;
	private float camOffsetX = -43.95754f;

	public MODE mode
	{
		get
		{
			return _mode;
		}
		set
		{
			var oldM = _mode;

			_mode = value;
			if (observer != null)
			{
				observer.SendMessage(ModeChangedEvent, new ModeChangeEvent(oldM, value), SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public MODE nextMode
	{
		get
		{
			return _nextMode;
		}
		set
		{
			var oldM = _nextMode;
			
			_nextMode = value;
			if (observer != null)
			{
				observer.SendMessage(NextModeChangedEvent, new ModeChangeEvent(oldM, value), SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// The mode's enum value is read as milliseconds; for example, a value of 500 would give a 0.5
	/// second wait between UpdateMode passes.
	/// </summary>
	public float GetModeTime()
	{ 
		return  (int) mode / 1000.0f; 
	}
	
	public class ModeChangeEvent
	{
		public MODE oldMode;
		public MODE newMode;

		public ModeChangeEvent(MODE oldMode, MODE newMode)
		{
			this.oldMode = oldMode;
			this.newMode = newMode;
		}
	}

	void Awake()
	{
		I = this; 
		blockField = GameObject.Find ("BlockField").GetComponent<BlockField>();
	}

	void Start () 
	{
		GameManager.I.state = GAME_STATE.INTRO;  
		GameManager.InitAnimations ();
		mode = MODE.MODE_NULL;
	}

	/// <summary>
	/// Starts physics pillowing and parks the loop in MODE_PROCESS_PILLOWING, which moves on to
	/// nextMode once everything has settled.
	/// </summary>
	public void RequestPillowing()
	{
		blockField.physic.RequestPillowing ();
		isPillowing = true;
		mode = MODE.MODE_PROCESS_PILLOWING;
	}

	/// <summary>
	/// Without a speed gun the round returns to block placement after pillowing. With one, nextMode
	/// keeps whatever was set earlier, such as MODE_SPEED_GUN from InitSpeedGun.
	/// </summary>
	public void BlockIsFinish()
	{
		if (GunUtils.I.speedGun == null) {
			nextMode = MODE.MODE_SET_BLOCKS;
		}
            
		GunUtils.I.DrawTrajectories ();
		RequestPillowing ();
		RestartUpdate ();
	}

	public void StartIntro()
	{
		if (introStarted == false) {
			introStarted = true;
			GunUtils.I.ActivateEnemies ();
			GunUtils.I.ActivateGunchars ();
		}
	}

	public void StartLevel()
	{
		InitNewSequence ();

		GunUtils.I.lockTrajectories = true;
		GameManager.GM.state = GAME_STATE.GAME;
		GunUtils.I.introMode = false;

		StopCoroutine ("UpdateMode");
		StartCoroutine ("UpdateMode");
	}

	public void StopLevel()
	{
		StopCoroutine ("UpdateMode");
	}

	/// <summary>
	/// Toggling the object active stops every coroutine on it, so a mode change takes effect in a
	/// fresh loop rather than after the current wait.
	/// </summary>
	public void RestartUpdate()
	{
		StopCoroutine ("UpdateMode");
		gameObject.SetActive (false);
		gameObject.SetActive (true);
		StartCoroutine ("UpdateMode");
	}

	public void InitLevel()
	{
		blockField.Initialize();
		ItemBar.SAFE.RestoreSafe ();
	}

	public void InitSpeedGun()
	{
		mode = MODE.MODE_PROCESS_PILLOWING;
		nextMode = MODE.MODE_SPEED_GUN;
	}
	
	/// <summary>
	/// Locks the safe, shows the crosshair and hands input to gun aiming. MODE_GUNS_AIMING does
	/// nothing in the loop, so leaving it takes a later call such as InitFireGuns.
	/// </summary>
	public void InitAimGuns()
	{
		ItemBar.SAFE.LockSsafe ();
		GunUtils.I.InitCrosshair ();
		InputGame.I.StartGunAimInput ();
		mode = MODE.MODE_GUNS_AIMING;
		GunUtils.I.lockTrajectories = false;
		GunUtils.I.DrawTrajectories ();
		RestartUpdate ();
	}
	
	public void InitFireGuns()
	{
		ItemBar.INVENTAR.Reset (); 
		GunUtils.I.RemoveCrosshair ();
		GunUtils.I.InitFireGuns ();
		InputGame.I.StopInput ();
		mode = MODE.MODE_FIRE;
		RestartUpdate ();
	}
	
	/// <summary>
	/// Refills the per-round block and move counters and the item bar, counts the round and tells
	/// the observer its number. Only from MODE_NULL does it enter MODE_WAIT aimed at block
	/// placement; MODE_NEXTROUND sets MODE_NULL just before calling it.
	/// </summary>
	public void InitNewSequence()
	{
		blockField.currentRoundCounter = numBlocksPerRound;
		blockField.currentMoveCounter = numMovesPerRound;
		roundCnt++;
		ReloadItembar (); 
		if (observer != null)
		{
			observer.SendMessage("NoticeNextRound", roundCnt, SendMessageOptions.DontRequireReceiver);
		}	
		ItemBar.SAFE.UnlockSsafe ();
        
		if (mode == MODE.MODE_NULL) 
		{
			mode = MODE.MODE_WAIT;
			nextMode = MODE.MODE_SET_BLOCKS;
		}
        
		GunUtils.I.DrawTrajectories ();
		GunUtils.I.lockTrajectories = false;
		GunUtils.I.AdjustAims();
	}

	public void ReloadItembar()
	{
		for (int i = 0; i < numBlocksPerRound; i++)
		{
			AddNextBlock();
		} 
	}

	public void AddNextBlock()
	{
		int id = BlockField.GetNextBlockID ();
		BLOCK_TYPE type = BlockLevel.GetTypeInfo(id).type;
		int[][] shapeCustom = BlockField.GetNextShape();
		ItemBar.INVENTAR.AddBlock (type, id, shapeCustom); 
	}

	public bool isRoundFinished()
	{
		return BlockField.currentBlock == null;
	}

	/// <summary>
	/// The fade lasts 3 seconds and its callback loads the world map scene. Meanwhile MODE_GAMEOVER
	/// keeps the loop idle.
	/// </summary>
	public void GameOver()
	{
		CameraFade.StartAlphaFade (Color.black, false, 3.0f, 0, delegate() {
			Application.LoadLevel ("WorldmapScene");
		});

		mode = MODE.MODE_GAMEOVER;
		SoundManager.SM.FadeOutMusic ();
	}
	
	public void GameWon()
	{
		SaveGame.SG.UnlockCurrentMap ();

		CameraFade.StartAlphaFade (Color.black, false, 3.0f, 0, delegate() {
			Application.LoadLevel ("WorldmapScene");
		});

		mode = MODE.MODE_GAMEOVER;
		SoundManager.SM.FadeOutMusic ();
	}

	/// <summary>
	/// Acts only when the bar has a block, none is falling and the bar's wait list is empty. The
	/// TNT, FUSE and CONTAINER items map to terrain frames and become normal blocks, with FUSE
	/// taking a shape from the next-shape queue. Other items drop as item blocks, and each piece is
	/// added twice, as the live block and as its ghost.
	/// </summary>
	public  void SetNextBlock()
	{
		if (!ItemBar.INVENTAR.IsEmpty() && BlockField.currentBlock == null && ItemBar.objectsToWait.Count == 0)
		{
			GunUtils.I.lockTrajectories = false;
			GunUtils.I.DrawTrajectories ();
			ItemBarBlock itemBarBlock = ItemBar.INVENTAR.GetNext();
			bool blockCreation = true;
			int blockID = itemBarBlock.tileID; 
			BLOCK_TYPE blockType = BLOCK_TYPE.HALF;
			int[][] shape = new  int[][]{new int[]{1}};
			if (itemBarBlock.isItem == true) 
			{
				blockType = BLOCK_TYPE.ITEM;
				if (blockID == (int)ITEM.TNT){ blockID = (int)FRAME.TNT; blockType = BlockLevel.GetTypeInfo(blockID).type;}
				else if (blockID == (int)ITEM.FUSE){ blockID = (int)FRAME.FUSE; blockType = BlockLevel.GetTypeInfo(blockID).type; 
         shape = TerrainBlock.CalculateVariationAndShade(BlockField.GetNextShape(), blockID);}
				else if (blockID == (int)ITEM.CONTAINER){ blockID = (int)FRAME.CONTAINER; blockType = BlockLevel.GetTypeInfo(blockID).type; } 
				else {blockCreation = false; blockField.AddNewBlock (DropBlock.CreateItem(blockID, 1, 1));
					blockField.AddGhostBlock (DropBlock.CreateItem(blockID, 1, 1));}
			} else 
			{blockType = BlockLevel.GetTypeInfo(blockID).type; shape = itemBarBlock.shape;}

    		if (blockCreation == true)
			{
				blockField.AddNewBlock (DropBlock.CreateBlock(blockType, blockID, shape, 1, 1));
				blockField.AddGhostBlock (DropBlock.CreateBlock(blockType, blockID, shape, 1, 1));
			}      		
			Destroy (itemBarBlock.gameObject); //remove the block the player dragged into the field (it was just visual)
		}
	}

	/// <summary>
	/// True when nothing is left to place: the bar is empty, no block is falling, no pillowing is
	/// running and there is no speed gun.
	/// </summary>
	private bool IsNoNextBlock()
	{
		return ItemBar.INVENTAR.IsEmpty() && BlockField.currentBlock == null && !isPillowing && GunUtils.I.speedGun == null;
	}

	public IEnumerator UpdateMode() //update
	{
		while (true) 
		{
			switch(mode)
			{
				// While blocks remain, one is taken per pass; once the bar's wait list is empty,
				// falling input starts and the loop restarts in MODE_BLOCK_FALL. With nothing
				// left, the round moves on to aiming.
				case MODE.MODE_SET_BLOCKS:
				if( !IsNoNextBlock())
				{
					SetNextBlock();
					if (ItemBar.objectsToWait.Count == 0)
					{

						InputGame.I.StartBlockFallInput();
						mode = MODE.MODE_BLOCK_FALL;
						RestartUpdate();
					}
				}                                              
				else
				{
					InitAimGuns(); //no InitFireGuns() here
				}
				break;
               
				//block is falling
				case MODE.MODE_BLOCK_FALL:
					if(skipFallBlockUpdate == false)
				{
					blockField.UpdateLevel();
				}
					skipFallBlockUpdate = false;
				break;
				//item animation
				case MODE.MODE_WAIT:
					// Once the block field's wait list is empty, control passes to pillowing,
					// which later switches to nextMode.
					if (BlockField.I.objectsToWait.Count == 0)
					{
						RequestPillowing();
						if (!isPillowing && !GunUtils.I.IsBusy() && !blockField.IsScrolling && BlockField.I.objectsToWait.Count == 0)	
						{
							mode = nextMode;
						} 
					}


				break;
			//guns shoot -> timebased
				case MODE.MODE_GUNS_AIMING:
				break;
				
				// Each pass readies the next gun and starts its action. A shot waits in
				// MODE_PROCESS_BULLETS until no bullets remain, a move waits for settling, and
				// both come back here; with no guns left, the guns move next.
				case MODE.MODE_FIRE:
					if(GunUtils.I.PrepareNextGun())
					{
                        var action = GunUtils.I.StartAction();
						GunUtils.I.RemoveTrajectories();
						GunUtils.I.lockTrajectories = true;

						if (action == CHAR_ACTION.FIRE)
						{
							mode = MODE.MODE_PROCESS_BULLETS;
						}
						else if (action == CHAR_ACTION.MOVE)
						{
							nextMode = MODE.MODE_FIRE;
							mode = MODE.MODE_WAIT;
						}
					} else
					{
						nextMode = MODE.MODE_MOVE_GUNS;
						mode = MODE.MODE_WAIT;
						if (GameManager.I.state == GAME_STATE.BOSS)
						{
							// In the boss state the move phase is limited to a single step.
							blockField.currentMoveCounter = 1; //speed in BOSS mode
						}
					}
				break;
				
				case MODE.MODE_PROCESS_BULLETS:
				if(Bullet.bullets.Count == 0) 
				{
					nextMode = MODE.MODE_FIRE;
					mode = MODE.MODE_WAIT;
				} 
				break;
				
				case MODE.MODE_NEXTROUND:
					mode = MODE.MODE_NULL;
					GunUtils.I.ReloadGuns();
					InitNewSequence();
				break;
				
				// Item and gun positions are stepped on every pass. The mode only advances to
				// nextMode when pillowing has stopped and nothing else is moving, busy or waited
				// on.
				case MODE.MODE_PROCESS_PILLOWING:
				bool pillowing = blockField.physic.IsPillowing();
				bool movingItems = Item.UpdateItemPos (ITEM_UPDATE.ALL);
				bool movingGuns = GunUtils.I.UpdateGunPos (GUN_UPDATE.ALL); 
				
				if (pillowing)
				{ 
					//shake
					blockField.physic.Check();
				} else if (!pillowing && !movingItems && !movingGuns && !GunUtils.I.IsBusy() && BlockField.I.objectsToWait.Count == 0)
				{
					isPillowing = false;
					mode = nextMode;
				}                          
				break;
				
				// Each pass spends one move on both guns and blocks in movingDir. If a gun reached
				// a gate, the mode stays here and skips the settling step; otherwise it waits
				// first. With no moves left the round goes to MODE_NEXTROUND, or keeps waiting
				// while readyForNextRound is false.
				case MODE.MODE_MOVE_GUNS:
				if (blockField.currentMoveCounter > 0)
				{	
					GunUtils.I.ResetMutes();
					bool gunInGate = GunUtils.I.MoveGuns();
					blockField.MoveBlocks(movingDir);
					blockField.currentMoveCounter--;
					if(gunInGate)
					{ 
						break;
					} else 
					{
						mode = MODE.MODE_WAIT;
						nextMode = MODE.MODE_MOVE_GUNS;
					}
				}                            
				else
				{
					mode = MODE.MODE_WAIT; 
					if (readyForNextRound)
					{
						nextMode = MODE.MODE_NEXTROUND;
					} else
					{
						nextMode = MODE.MODE_WAIT;
					} 
				}
                            
                break;
                
				// Each speed step is followed by pillowing and then returns here until speedGun is
				// cleared. After that, trajectories are unlocked and block placement resumes.
				case MODE.MODE_SPEED_GUN:
				if (GunUtils.I.speedGun != null)
				{
					GunUtils.I.speedGun.NextSpeedStep();
					mode = MODE.MODE_PROCESS_PILLOWING;
					nextMode = MODE.MODE_SPEED_GUN;
				} else
				{
					GunUtils.I.lockTrajectories = false; 
					GunUtils.I.DrawTrajectories (); 
					mode = MODE.MODE_SET_BLOCKS; 
					if (observer != null)
					{
						observer.SendMessage("NoticeSpeedUpFinished", SendMessageOptions.DontRequireReceiver);
					}
				}
				break;
				
				case MODE.MODE_MOVE_BLOCKS:
				blockField.MoveBlocks(movingDir); 
				blockField.currentMoveCounter--;
				mode = MODE.MODE_WAIT; 
				nextMode = MODE.MODE_MOVE_GUNS; 
				break;
				
				case MODE.MODE_GAMEOVER:
				break;
			}

			// The wait is read after the case has run, so a mode changed in this pass sets the
			// length of this wait.
			yield return new WaitForSeconds(GetModeTime());
		}
	}
}

using UnityEngine;
using System;
using System.Collections;
public class Gunchar : MonoBehaviour
{

	/// <summary>
	/// Local y the Main child rises to at the top of a jump hop.
	/// </summary>
	private static float JUMP_HEIGHT = 0.2f;
	private static float BODY_ANI = 0.05f;
	/// <summary>
	/// Base duration of one step; AniMove scales it by AniTimeModifier and spends half of it on the
	/// hop.
	/// </summary>
	private static float ANI_JUMP_TIME = 0.2f;
	private static int SPRITE_SIZE = 8;

	public float AniTimeModifier = 1.1f;
	public float AniStepPause = 0.1f;

	/// <summary>
	/// Which decoration frame this character uses; Init switches it for some crew labels.
	/// </summary>
	public FRAME_DECO deco = FRAME_DECO.PLAYER;

	public Block b;
	public Gun g;

	private bool isCrew = false;
	private bool breathing = false;
	private bool forceBlinking = false;
	private bool isSitting = false;

	private int talkCnt = 0;
	private int bodyFrame = 0;

	/// <summary>
	/// Main is the parent of all sprite maps, so jump tweens move body, eyes and shoes together.
	/// </summary>
	public GameObject main;
	public Spritemap body;
	public Spritemap eyes;
	public Spritemap shoesFront;
	public Spritemap shoesBack;

    private String speechBubbleSfx;

	/// <summary>
	/// Animation ids returned by Spritemap.AddAnim in Init; they are only valid after Init has run.
	/// </summary>
	private int ANI_BLINK;
	private int ANI_RUN_L;
	private int ANI_RUN_R;

	#region STATIC
	
	/// <summary>
	/// Returns the Gunchar on the first gun in GunUtils.I.guns whose label matches, or null when
	/// none matches.
	/// </summary>
	public static Gunchar FindByLabel( string label )
	{
		foreach( Gun g in GunUtils.I.guns )
		{
			if( g.label == label )
			{
				return g.GetComponent<Gunchar>();
			}
		}
		return null;
	}
	
	public int GetGX()
	{
		return b.GetGX();
	}
	public int GetGY()
	{
		return b.GetGY();
	}
	public int GetAngleID()
	{
		return g.GetAngleID();
	}
	public void SetPrisoner()
	{
		g.inPrison = true;
	}

	#endregion
	#region INIT

	private void Awake()
	{
		b = GetComponent<Block>();
		g = GetComponent<Gun>();
		g.isEnemy = false;
		
		main = transform.FindChild("Main").gameObject;
		body = main.transform.FindChild("Body").gameObject.GetComponent<Spritemap>();
		eyes = main.transform.FindChild("Body").gameObject.transform.FindChild("Eyes").gameObject.GetComponent<Spritemap>();
		shoesFront = main.transform.FindChild("ShoesFront").gameObject.GetComponent<Spritemap>();
		shoesBack = main.transform.FindChild("ShoesBack").gameObject.GetComponent<Spritemap>();
	}
	void Start()
	{
		Init();
	} 
	
	/// <summary>
	/// When the gun faces left (dir -1), startX is moved 128 along the atlas before it is returned.
	/// Example: a startX of 0 becomes 128.
	/// </summary>
	public Atlas GetAtlas( ATLAS_ID atlasID )
	{
		Atlas atlas = Atlas.GetAtlas( atlasID );

		if( g.dir == -1 )
		{
			atlas.startX += 128;
		}
		return atlas;
	}

	public void Init()
	{
		// Crew labels have the form Crew_Name. The facing is set here, before InitSpritemap, so
		// the two left-facing crew members get the shifted atlas.
		if( g.label != null && g.label.Split( char.Parse( "_" ) )[0] == "Crew" )
		{
			string s = g.label.Split( char.Parse( "_" ) )[1];
			if( s == "Gamer2" || s == "Sleeper2" )
			{
				g.dir = -1;
			}
		}
		
		// The atlas is chosen by matching the sub-type's enum name to an ATLAS_ID name.
		InitSpritemap( (ATLAS_ID)Enum.Parse( typeof( ATLAS_ID ), g.charSubType.ToString() ) );
		SetBodyFrame( FRAME_BODY.DEFAULT );
		SetEyeFrame( FRAME_EYES.DEFAULT );
		SetShoeFrame( FRAME_SHOES.DEFAULT );
		StartBreathingAni();

		g.SetAngle( g.GetAngleID() );
		g.trajectoryColor = "ffffff";
		
		// 2 * 8 + 1 = 17, so the blink plays frames 18, 17, 18, 17 at 0.1s each.
		int eyeFrame = 2 * SPRITE_SIZE + 1;
		ANI_BLINK = eyes.AddAnim( new int[] { eyeFrame + 1, eyeFrame, eyeFrame + 1, eyeFrame }, 0.1f, false );
		StartCoroutine( "Blink" );
		// The two shoe maps cycle the same three frames in different orders, so the feet are out
		// of step while running.
		ANI_RUN_L = shoesFront.AddAnim( new int[] { 18, 19, 20, 18, 19, 20 }, 0.05f, true );
		ANI_RUN_R = shoesBack.AddAnim( new int[] { 20, 18, 19, 20, 19, 18 }, 0.05f, true );

		if( g.charSubType == CHAR_SUBTYPE.MECHANIC )
		{
			gameObject.AddComponent<Mechanic>();
		}
		if( g.inPrison )
		{
			SetPrisoner();
		}
        // The Player check runs last, so a label that also contains Player overrides the Captain
        // or Commander choice. Labels with none of these words leave the sfx null, and Speak then
        // plays no sound.
        if (g.label != null && g.label.IndexOf("Captain") != -1)
            speechBubbleSfx = "SpeechBubble2";
        else if (g.label != null && g.label.IndexOf("Commander") != -1)
            speechBubbleSfx = "SpeechBubble1";
        
        if (g.label != null && g.label.IndexOf("Player") != -1)
            speechBubbleSfx = "SpeechBubble2";

			
		if( g.label != null && g.label.Split( char.Parse( "_" ) )[0] == "Crew" )
		{
			isCrew = true;
			string s = g.label.Split( char.Parse( "_" ) )[1];
			
			switch( s )
			{
				// Besides sitting, the seated captain breathes more slowly and is raised 0.24
				// units.
				case "CaptainSit":
					StartSitAni();
					forceBlinking = true;
					g.breathingSpeed = 2;
					Vector3 p = transform.position;
					p.y += 0.24f;
					transform.position = p;
					deco = FRAME_DECO.CAPTAIN;
					break;
				case "Captain":
					deco = FRAME_DECO.CAPTAIN;
					AniTimeModifier = 1.5f;
					AniStepPause *= 4;
					break;
				case "Commander":
					forceBlinking = true;
					Vector3 p2 = transform.position;
					// Places the Commander half a layer in front of the gun layer.
					p2.z = BlockField.GetLayer( LAYER.GUN ) - 0.5f;
					transform.position = p2;
					break;
				case "Player":
					StartSitAni();
					forceBlinking = true;
					breathing = false;
					// Breathing is stopped and the body is held at a fixed seated height instead.
					iTween.Stop( body.gameObject );
					Vector3 p3 = body.transform.localPosition;
					p3.y = -0.12f; 
					body.transform.localPosition = p3;
					break;
				case "Gamer1":
					StartSitAni();
					forceBlinking = true;
					break;
				case "Gamer2":
					StartSitAni();
					forceBlinking = true;
					break;
				case "Dreamer":
					g.breathingSpeed = 0.2f;
					SetEyeFrame( FRAME_EYES.BLINK );
					deco = FRAME_DECO.EARPHONES;
					break;
				case "Sleeper1":
					SetShoeFrame( FRAME_SHOES.SIT );
					StartBreathingAni();
					break;
				case "Sleeper2":
					SetShoeFrame( FRAME_SHOES.SIT );
					StartBreathingAni();
					break;
			}
		}
	}

	/// <summary>
	/// Reloads the atlas, for example after facing or sub-type changes, and keeps each map's
	/// current frame number so the pose is unchanged.
	/// </summary>
	public void UpdateSpritemap()
	{
		int bF = body.GetFrameNum();
		int eF = eyes.GetFrameNum();
		int backF = shoesBack.GetFrameNum();
		int frontF = shoesFront.GetFrameNum();

		InitSpritemap((ATLAS_ID)Enum.Parse(typeof(ATLAS_ID), g.charSubType.ToString()));

		body.SetFrameNum( bF );
		eyes.SetFrameNum( eF );
		shoesBack.SetFrameNum( backF );
		shoesFront.SetFrameNum( frontF );
	}

	private void InitSpritemap( ATLAS_ID id )
	{
		body.Initialize( GetAtlas( id ) );
		eyes.Initialize( GetAtlas( id ) );
		shoesFront.Initialize( GetAtlas( id ) );
		shoesBack.Initialize( GetAtlas( id ) );
	}
	
	/// <summary>
	/// Crew members stay inactive unless force is true. Info display is turned on 0.1s after
	/// activation.
	/// </summary>
	public void Activate( bool force = false )
	{
		if( !isCrew || force ) 
		{
			g.active = true;
			GameManager.DelayCallback ( 0.1f,
			() => 
			{ 
				g.ActivateInfos( true );
			});
		}
	}
	
	public void HideDeco()
	{
		if( body.transform.FindChild( "GunDeco(Clone)" ) != null )
		{
			body.transform.FindChild( "GunDeco(Clone)" ).renderer.enabled = false;
		}
	}
	#endregion
	#region ANIMS
	
	/// <summary>
	/// Angle id 0 shows the switched-off pose and freezes the body at sleeping height. Any other id
	/// maps the angle to a body frame. Example: with 11 gun angles the divisor is (11 - 1) / 5 = 2,
	/// so id 7 gives 7 / 2 = 3 in integer division, then 3 + 1 = frame 4. Id 1 gives 0, which is
	/// raised to 1, giving frame 2.
	/// </summary>
	public void UpdateAngle()
	{
		if( g.GetAngleID() == 0 )
		{
			SetBodyFrame( FRAME_BODY.OFF );
			SetEyeFrame( FRAME_EYES.OFF );
			Aim.I.Hide();
			if( breathing )
			{
				StartSleepingAni();
			}
		}
		else
		{
			bodyFrame = (int)Mathf.Max( 1, Mathf.Round( g.GetAngleID() / ((GunUtils.I.gunAngles.Length - 1) / 5) ) ) + 1;
			SetBodyFrame( bodyFrame );
			SetEyeFrame( FRAME_EYES.DEFAULT );
			if( !breathing )
			{
				StartBreathingAni();
			}
		}
	} 
	
	/// <summary>
	/// Acts only on guns of the requested side that are active, free, and not swimming. When
	/// blocked it hops in place for 0.1s and counts how long it has been stuck.
	/// </summary>
	public void TryMoving( bool enemies )
	{
		if( g.isEnemy == enemies && !g.inPrison && g.active && !g.isSwimming )
		{
			GunUtils.I.ShooAwayAnimals( GetGX(), GetGY() );

			if( BlockField.IsGunPassable( GetGX(), GetGY(), g.dir ) )
			{
				if( g.dir == 1 )
				{
					g.MoveRight();
				}
				else
				{
					g.MoveLeft();
				}
				g.stuckCnt = 0;
			}
			else
			{
				AniJump( ANI_JUMP_TIME / 2 );
				g.stuckCnt++;
			}
		}
	} 
	
	/// <summary>
	/// diff is the old grid row minus the new one. Main is first offset by that many blocks so the
	/// sprite starts where it was, then it tweens up to JUMP_HEIGHT. Example: diff 1 and time 0.1
	/// gives 0.3s up, and AniJumpDown takes 0.1s down.
	/// </summary>
	public void AniJump(  float time  )
	{
		g.busy = true;
		int diff = b.GetOGY() - GetGY();
		
		main.transform.localPosition = new Vector3( 0, diff * BlockField.BLOCK_SIZE, 0 );
		float ti = time + Mathf.Abs( diff ) * 0.2f;

		SetShoeFrame( FRAME_SHOES.JUMP );
		iTween.MoveTo(  main, iTween.Hash ( "y", JUMP_HEIGHT, "time", ti, "isLocal", true, "easetype", "easeOutQuad", "oncomplete", "AniJumpDown", 
		"oncompletetarget", gameObject, "oncompleteparams", time) );
	}
	
	public void AniJumpDown(  float time  )
	{
		SetShoeFrame( FRAME_SHOES.FALL );
		iTween.MoveTo(  main, iTween.Hash ( "y", 0, "time", time, "isLocal", true, "easetype", "easeInQuad", "oncomplete", "FinishJumpAni", 
		"oncompletetarget", gameObject) );
	}
	
	public void AniUp()
	{
		SetShoeFrame( FRAME_SHOES.JUMP );
	}
	/// <summary>
	/// With ani true it marks the gun busy, offsets Main by the rows fallen, and slides it back to
	/// zero in a fixed 0.1s before FinishAni runs.
	/// </summary>
	public void AniFall( bool ani )
	{
		SetShoeFrame( FRAME_SHOES.FALL );
		if( ani )
		{
			g.busy = true;
			int diff = b.GetOGY() - GetGY();
			Vector3 p = transform.localPosition;
			p.x = 0;
			p.y = diff * BlockField.BLOCK_SIZE;
			main.transform.localPosition = p;
			
			float ti = Mathf.Abs( diff ) * 0.1f;
			ti = 0.1f;
			iTween.MoveTo(  main, iTween.Hash ( "position", new Vector3( 0, 0, 0 ), "time", ti, "isLocal", true, "easetype", "linear", "oncomplete", "FinishAni", 
			"oncompletetarget", gameObject) );
		}
	}
	
	/// <summary>
	/// Steps up a block when the current cell is solid and the one above is free. The transform is
	/// moved back one block against dir and then tweened forward, so the logical move is already
	/// done while the sprite catches up. With the default modifier of 1.1 the slide lasts 0.22s and
	/// each hop phase 0.11s.
	/// </summary>
	public void AniMove()
	{
		if( !g.ignorePhysics
		   && !BlockField.IsPassable( GetGX(), GetGY() )
		   && BlockField.IsPassable( GetGX(), GetGY() + 1 )
		   )
		{
			b.SetUp();
		}
		
		AniJump(  ANI_JUMP_TIME * AniTimeModifier / 2 );
		Vector3 p = transform.position;
		p.x -= BlockField.BLOCK_SIZE * g.dir;
		transform.position = p;
		iTween.MoveBy(  gameObject, iTween.Hash (  "amount", new Vector3( BlockField.BLOCK_SIZE * g.dir, 0, 0), "time", ANI_JUMP_TIME * AniTimeModifier,  "easetype", "linear" ) );
	}

	public void StartRunAni()
	{
		shoesFront.Play( ANI_RUN_L, true );
		shoesBack.Play( ANI_RUN_R, true );
	}
	public void StopRunAni()
	{
		shoesFront.Stop( ANI_RUN_L );
		shoesBack.Stop( ANI_RUN_R );
		SetShoeFrame( FRAME_SHOES.DEFAULT );
	}
	
	/// <summary>
	/// Recoil moves the body opposite the shot velocity (vel / 150) over 0.1s, then ShootFinishAni
	/// returns it to 0,0 over 0.3s. The muzzle flash is offset along x by the angle value / 100 and
	/// rotated by 90 minus that angle.
	/// </summary>
	public void StartShootAni()
	{
		breathing = false;
		
		Vector3 vel = GunUtils.I.GetVelocityFromGun( g, 0 );
		SetEyeFrame( FRAME_EYES.OFF );
		SetBodyStartPos();
		
		GameObject GO = (GameObject)GameObject.Instantiate ( Resources.Load( "MuzzleFlash" ) );
		GO.transform.parent = BlockField.BF.transform;
		GO.transform.position = g.transform.position + new Vector3( GunUtils.I.gunAngles[ g.GetAngleID() ] / 100f,  0, BlockField.GetLayer( LAYER.ENEMY ) );
		float angle = 90 - GunUtils.I.gunAngles[ g.GetAngleID() ];
		GO.transform.Rotate( Vector3.forward, angle );
		
		iTween.MoveBy(  body.gameObject, iTween.Hash ( "amount", ( vel / 150 ) * -1, "time", 0.1f, "isLocal", true, "easetype", "easeOutQuad", "oncomplete", "ShootFinishAni", 
		"oncompletetarget", gameObject) );
	} 
	public void ShootFinishAni()
	{
		Vector3 p = body.transform.localPosition;
		p.y = 0;
		p.x = 0;
		
		iTween.MoveTo(  body.gameObject, iTween.Hash ( "position", p, "time", 0.3f, "isLocal", true, "easetype", "easeOutQuad", "oncomplete", "FinishAni", 
		"oncompletetarget", gameObject) );
	}

	public void FinishJumpAni()
	{
		SoundManager.I.PlaySound( SOUND_ID.GunStep, SOUND_ID.GunStep_vol );
		FinishAni();
	}
	
	/// <summary>
	/// End point of the jump, fall and shoot tween chains. It releases g.busy before
	/// CheckBottomBlockAction, and then queues a repeat step for any gun except the speed gun while
	/// more than one step remains.
	/// </summary>
	public void FinishAni()
	{
		g.busy = false;
		b.AdaptOldPos();
		if( g.isCarrying )
		{
			SetShoeFrame( FRAME_SHOES.CARRY );
		}
		else
		{
			SetShoeFrame( FRAME_SHOES.DEFAULT );
		}
		
		if( g.active )
		{
			SetEyeFrame( FRAME_EYES.DEFAULT );
			StartBreathingAni();
		}
		
		g.CheckBottomBlockAction();
		if( GunUtils.I.speedGun != g && g.steps > 1 )
		{
			StartCoroutine( "MoveAgain" ); 
		}
    }

    /// <summary>
    /// Waits AniStepPause, uses up one step and moves again. StopCoroutine ends this routine at its
    /// next yield, so each start gives a single step.
    /// </summary>
    IEnumerator MoveAgain()
	{
        while (true)
        {
            yield return new WaitForSeconds(AniStepPause);

            g.steps--;
            if (g.dir == 1)
            {
                g.MoveRight();
            }
            else
            {
                g.MoveLeft();
            }
            StopCoroutine("MoveAgain");
        }
	}
	
	/// <summary>
	/// talkCnt is the number of mouth toggles. The default is large enough to act as talking until
	/// stopped.
	/// </summary>
	public void StartSpeaking( int talkCnt = 99999 )
	{
		this.talkCnt = talkCnt;
		
		StartCoroutine( "Speak" );
	}
	
	/// <summary>
	/// Each 0.13s tick plays one of three speech clips (Range with ints excludes 4) and swaps the
	/// body between the talk and body rows. With talkCnt 3 it toggles three times, and on the
	/// fourth tick it restores the body row and stops.
	/// </summary>
	IEnumerator Speak()
	{
        while (true)
        {
            if (speechBubbleSfx != null)
                SoundManager.I.PlaySound("speech/" + speechBubbleSfx + "-" + UnityEngine.Random.Range(1, 4), 0.2f);
            if (this.talkCnt-- <= 0)
            {
                body.SetFrame((int)FRAME_ROW.BODY, bodyFrame);
                StopCoroutine("Speak");
            }
            else if (body.GetFrameRow() == (int)FRAME_ROW.BODY)
                body.SetFrame((int)FRAME_ROW.TALK, bodyFrame);
            else
                body.SetFrame((int)FRAME_ROW.BODY, bodyFrame);
            yield return new WaitForSeconds(0.13f);
        }
	}
	
	/// <summary>
	/// The smoke loop runs until EndDamageAni stops it by name. EndDamageAni also reactivates the
	/// gun with 1 HP.
	/// </summary>
	public void SetDamageAni()
	{
		SetBodyFrame( FRAME_BODY.DAMAGED );
		SetEyeFrame( FRAME_EYES.DAMAGED );
		g.DeactivateInfos();
		
		if( breathing )
		{
			StartSleepingAni();
		}

		StartCoroutine( "SmokeAni" );
	}

	IEnumerator SmokeAni()
	{
        while (true)
        {
            Smoke.Create(gameObject, 1, 1);
            yield return new WaitForSeconds( 0.75f );
        }
	}
	
	public void EndDamageAni()
	{
		g.active = true;
		UpdateAngle();
		g.SetHP( 1 );
		g.ActivateInfos( true );
		StopCoroutine( "SmokeAni" );
	}

	public void StartCarryAni()
	{
		SetEyeFrame( FRAME_EYES.CARRY );
		body.SetFrameNum( (int)FRAME_BODY.CARRY );
		SetShoeFrame( FRAME_SHOES.CARRY );
		SetBodyStartPos();
	}
	public void StopCarryAni()
	{
		SetShoeFrame( FRAME_SHOES.DEFAULT );
		UpdateAngle();
		StartBreathingAni();
	}
	
	/// <summary>
	/// Snaps the block to its position, drops it 0.4 units, and starts an endless bob of a fifth of
	/// a block between SwimDown and SwimUp. Only iTween.Stop in StopSwimAni ends it.
	/// </summary>
	public void StartSwimAni()
	{
		SetEyeFrame( FRAME_EYES.SWIM );
		SetShoeFrame( FRAME_SHOES.FALL );
		iTween.Stop( gameObject );

		b.JumpToPos();

		Vector3 p = transform.position;
		p.y -= 0.4f;
		transform.position = p;

		SwimDown();
	}
	
	public void StopSwimAni()
	{
		SetShoeFrame( FRAME_SHOES.DEFAULT );
		iTween.Stop( gameObject );

		b.JumpToPos();
	}
	
	private void SwimDown()
	{
		iTween.MoveBy( gameObject, iTween.Hash ( "amount", new Vector3( 0, -BlockField.BLOCK_SIZE / 5, 0 ), "time", 1, "easetype", "easeInOutQuad", "oncomplete", "SwimUp", 
		"oncompletetarget", gameObject ) );
	}
	private void SwimUp()
	{
		iTween.MoveBy( gameObject, iTween.Hash ( "amount", new Vector3( 0, BlockField.BLOCK_SIZE / 5, 0 ), "time", 1, "easetype", "easeInOutQuad", "oncomplete", "SwimDown", 
		"oncompletetarget", gameObject ) );
	}

	/// <summary>
	/// The guard keeps one bob chain at a time. The body starts a third of BODY_ANI up, or 0.077
	/// lower when seated. The first move has a random delay of up to 1s so that characters are out
	/// of step. After that, MoveBodyDownAni and MoveBodyUpAni alternate at g.breathingSpeed.
	/// </summary>
	public void StartBreathingAni()
	{
		if( !breathing )
		{
			breathing = true;
			Vector3 p = body.transform.localPosition;
			p.y = BODY_ANI / 3;
			if( isSitting )
			{
				p.y -= 0.077f;
			}
			body.transform.localPosition = p;
			iTween.MoveBy(  body.gameObject, iTween.Hash (  "amount", new Vector3( 0, -BODY_ANI, 0), "time", 1, "delay", UnityEngine.Random.value, "easetype", "easeInOutQuad", "oncomplete", "MoveBodyDownAni", "oncompletetarget", gameObject ) );
		}
	}
	private void MoveBodyUpAni()
	{
		iTween.MoveBy(  body.gameObject, iTween.Hash (  "amount", new Vector3( 0, -BODY_ANI, 0), "time", g.breathingSpeed, "easetype", "easeInOutQuad", "oncomplete", "MoveBodyDownAni", "oncompletetarget", gameObject ) );
	}
	private void MoveBodyDownAni()
	{
		iTween.MoveBy(  body.gameObject, iTween.Hash (  "amount", new Vector3( 0, BODY_ANI, 0), "time", g.breathingSpeed, "easetype", "easeInOutQuad", "oncomplete", "MoveBodyUpAni", "oncompletetarget", gameObject ) );
	}
	
	/// <summary>
	/// Stops the bob chain and clears the flag so a later StartBreathingAni can restart it.
	/// </summary>
	public void SetBodyStartPos()
	{
		breathing = false;
		iTween.Stop( body.gameObject );
		Vector3 p = body.transform.localPosition;
		p.y = 0;
		body.transform.localPosition = p;
	}
	
	private void StartSleepingAni()
	{
		breathing = false;
		iTween.Stop( body.gameObject );
		Vector3 p = body.transform.localPosition;
		p.y = -0.06001472f;
		body.transform.localPosition = p;
	}
	
	
	public void StartSitAni()
	{
		SetShoeFrame( FRAME_SHOES.SIT );
		isSitting = true;
		SetBodyStartPos();
		StartBreathingAni();
	}
	
	/// <summary>
	/// Blinks only while the eyes show column 0, then waits a random 0 to 5 seconds.
	/// </summary>
	IEnumerator Blink()
	{
        while (true)
        {
            if (eyes.GetFrameColumn() == 0)
                eyes.Play(ANI_BLINK, true);
            yield return new WaitForSeconds(UnityEngine.Random.value * 5);
        }
	}
	#endregion
	#region FRAME_CONTROL
	
	private void SetBodyFrame( int frame )
	{
		body.SetFrame( (int)FRAME_ROW.BODY, frame );
	}
	private void SetBodyFrame( FRAME_BODY label )
	{
		body.SetFrame( (int)FRAME_ROW.BODY, (int)label );
	}
	public void SetEyeFrame( FRAME_EYES label )
	{
		eyes.SetFrame( (int)FRAME_ROW.EYES, (int)label );
	}
	/// <summary>
	/// Both shoe maps take the same column, each from its own row.
	/// </summary>
	public void SetShoeFrame( FRAME_SHOES label )
	{
		shoesFront.SetFrame( (int)FRAME_ROW.SHOES_FRONT, (int)label );
		shoesBack.SetFrame( (int)FRAME_ROW.SHOES_BACK, (int)label );
	}

	#endregion
}

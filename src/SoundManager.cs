/*
 * Plays music and sound clips loaded by name from Resources on a pool of sixteen AudioSources made
 * in Awake. Each request takes the first idle channel, and volume changes and fades find a channel
 * by the playing clip. MUSIC_ID and SOUND_ID hold clip names, and SOUND_ID pairs each name with a
 * volume for PlaySound. The music and sound switches are read from the save game in Awake and
 * saved whenever they change.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// SPACESHIP and NIGHT load the same music clip.
/// </summary>
public struct MUSIC_ID
{
	public static string Worldmap = "Main_Menu";
	public static string SPACESHIP = "Night";
	
	public static string DAY = "Day";
	public static string SUNSET= "Sunset";
	public static string NIGHT = "Night";
	
	public static string LAVA = "Lava";
	
	public static string BOSS = "203338__artist-a__military-march-intro2";

}

/// <summary>
/// Each name has a matching _vol field for the volume overload of PlaySound.
/// </summary>
public struct SOUND_ID
{
	
	public static string Wind  = "17727__artist-b__elements-wind-01-outdoor-windy-ambience";
	public static float Wind_vol  = 0.5f;
	
	public static string SpaceshipIntro  = "63409__artist-c__spaceflight"; 
	public static float SpaceshipIntro_vol  = 1.3f; 
	
		
	
	public static string Block  = "49964__artist-d__studs-moln-v2";
	public static float Block_vol  = 1; 
	
	
	public static string GunStep  = "gunstep";
	public static float GunStep_vol  = 0.6f;

	public static string Shot  = "143611__artist-e__weapons-synth-blast-01";
	public static float Shot_vol  = 0.6f; 

	public static string Hit  = "51467__artist-f__missile-explosion";
	public static float Hit_vol  = 0.5f; 
	
	public static string Explosion  = "explosion_01";
	public static float Explosion_vol  = 0.5f; 
	
	public static string Collect  = "item_collect";
	
	
	public static float Collect_vol  = 1; 
	
	public static string Upgrade  = "126422__artist-g__level-up";
	public static float Upgrade_vol  = 1; 
	
	public static string ChangeAngle  = "changeAngle";
	public static float ChangeAngle_vol  = 1; 

	public static string Rotate  = "swoosh";
	public static float Rotate_vol  = 0.5f; 
	
	public static string RotateBack  = "swoosh_back";
	public static float RotateBack_vol  = 0.5f; 

	public static string Alert  = "204426__artist-h__alarm-1";
	public static float Alert_vol  = 0.2f;
	
	public static string Blop = "161628__artist-i__blop";
	public static float Blop_vol  = 0.5f;
	 
	public static string Bing = "91926__artist-c__ding";
	public static float Bing_vol  = 1;

	public static string Reveal = "119457__artist-j__revealed";
	public static float Reveal_vol  = 1;

	public static string GameOver = "133283__artist-k__game-over";
	public static float GameOver_vol  = 1;

	public static string Win = "113989__artist-l__gewonnen";
	public static float Win_vol  = 1;

	public static string Landing = "103297__artist-m__like-a-jet-aircraft-landing"; 
	public static float Landing_vol  = 1;

	public static string ShipCrash = "59263__artist-n__crash-glass";
	public static float ShipCrash_vol  = 1; 
	
	public static string DamagedEngine = "19107__artist-o__engine-damaged";
	public static float DamagedEngine_vol  = 0.2f;

	
	public static string WutziBasic = "233158__artist-p__pig-snort-9-96khz";
	public static float WutziBasic_vol  = 0.5f;
	
	public static string WutziComplain = "233170__artist-p__pig-grunt-2-96khz";
	public static float WutziComplain_vol  = 0.5f;
	
	public static string DroneStart = "Drone_start";
	public static float DroneStart_vol  = 0.6f;
	
	public static string DroneFlying = "Drone_flying";
	public static float DroneFlying_vol  = 0.2f;
	
	public static string DroneKiss = "63097__artist-q__00551-kiss-short-3";
	public static float DroneKiss_vol  = 1; 
	
	public static string DroneSfx1 = "162374__artist-r__activate-1";
	public static float DroneSfx1_vol  = 0.4f;
	
	public static string DroneEatChips = "eatchips";
	public static float DroneEatChips_vol  = 0.3f;
	
	public static string DroneCharging = "175391__artist-s__energy-weapon-charge-001";
	public static float DroneCharging_vol  = 1; 
	 
	public static string DroneTongue = "124738__artist-q__03311-cartoon-mocking-tongue";
	public static float DroneTongue_vol  = 1; 

	public static string BirdFlyAway	= "241032__artist-t__bird-flying-away";
	public static float BirdFlyAway_vol  = 0.6f; 

	public static string BirdAfraid = "241032__artist-t__bird-flying-away_short";
	public static float BirdAfraid_vol  = 0.2f; 
	

	public static string PushUp  = "";
	public static float PushUp_vol  = 1; 

}

public class SoundManager : MonoBehaviour {

	public static SoundManager SM;
	public static SoundManager I;

	private AudioSource[] channels;
	
	private float volumeMusic;
	private float volumeSound;
	
	private bool musicOn = true;
	private bool soundOn = true;
	
	
	/// <summary>
	/// Looping clips start at the music volume of 0.7 and one-shot clips at the sound volume of 1;
	/// FadeInMusic also fades up to 0.7.
	/// </summary>
	public SoundManager(){
		
		this.volumeMusic = 0.7f;
		this.volumeSound = 1.0f;
		
		
	}
	
	void Awake()
	{
		SM = this;
		I = this;	
		
		// SaveGame.SG must already be set when this Awake runs.
		this.musicOn = SaveGame.SG.GetSaveGame().musicOn;
		this.soundOn = SaveGame.SG.GetSaveGame().soundOn;
		
		// The pool size caps how many clips play at once.
		this.channels = new AudioSource[16];
		for( int i = 0; i < this.channels.Length; i++ )
		{
			this.channels[i] = gameObject.AddComponent<AudioSource>();
		}

	}
	
	/// <summary>
	/// Saves only when the value changes; the flag gates later PlayMusic and FadeInMusic calls and
	/// does not stop music already playing.
	/// </summary>
	public bool MusicOn{
		get{
			return this.musicOn;
		}set{
			if(musicOn!=value){
				musicOn = value;
				SaveGame.SG.GetSaveGame().musicOn = musicOn;
				SaveGame.SG.Save();
			}
		}
	}
	
	public bool SoundOn{
		get{
			return this.soundOn;
		}set{
			if(soundOn!=value){
				soundOn = value;
				SaveGame.SG.GetSaveGame().soundOn = soundOn;
				SaveGame.SG.Save();
			}
		}
	}
	
	/// <summary>
	/// Resources.Load returns null for an unknown name, so such a name gives a null clip.
	/// </summary>
	public AudioClip GetMusicClip( string id )
	{
		return (AudioClip)Resources.Load( "Audio/Music/" + id );
	}
	public AudioClip GetSoundClip( string id )
	{
		return (AudioClip)Resources.Load( "Audio/Sound/" + id );
	}
	
	public void PlayMusic( string id )
	{
		
		//LOOP
		if (MusicOn == true) {	
			PlayClip (GetMusicClip (id), true);
		}
	}
	
	public void PlaySound( string id, bool loop = false )
	{
		if (this.SoundOn)
			this.PlayClip( GetSoundClip( id ), loop );
	}
	/// <summary>
	/// Overrides the channel volume after PlayClip, so PlaySound(SOUND_ID.Block,
	/// SOUND_ID.Block_vol) plays at 1; with no free channel the index is -1 and nothing is set.
	/// </summary>
	public void PlaySound( string id, float volume, bool loop = false )
	{
		if (this.SoundOn) {
			int idx = PlayClip( GetSoundClip( id ), loop );
			if (idx >= 0)
				this.channels [idx].volume = volume;
		}
	}
	
	/// <summary>
	/// Fades the first channel playing this clip to 0, where FadeSound stops it; a clip that is not
	/// playing is ignored.
	/// </summary>
	public void StopSound( string id, float fadetime = 0.5f )
	{
		this.FadeVolumeTo( this.GetSoundClip(id), 0, fadetime );
	}
	
	public void SetVolume( AudioClip audioClip, float volume )
	{
		AudioSource src = GetSource( audioClip );
		if( src != null )
			src.volume = volume;
	}
	
	
	public void FadeVolumeTo( AudioClip audioClip, float newVolume, float time )
	{
		AudioSource src = GetSource( audioClip );
		if( src != null )
		{
			StartCoroutine( FadeSound( src, newVolume, time ) );
		}
	}
	

	/// <summary>
	/// Fades out the current map's music over two seconds.
	/// </summary>
	public void FadeOutMusic(){	

		LevelInfo map = GameManager.GetCurrentMapInfo ();
		FadeVolumeTo( GetMusicClip(map.musicID), 0, 2.0f );
	}
	public void FadeOutMusic( string id ){
		FadeVolumeTo( GetMusicClip(id), 0f, 2.0f );
	}
	
	/// <summary>
	/// Starts the loop, sets it to 0 at once, then fades it up to volumeMusic over eight seconds.
	/// If the clip also plays on an earlier channel, the volume change and fade act on that channel
	/// instead.
	/// </summary>
	public void FadeInMusic( string id )
	{
		if (MusicOn == true) {
			PlayClip (GetMusicClip (id), true);

			SetVolume( GetMusicClip(id), 0 );
			FadeVolumeTo( GetMusicClip(id), volumeMusic, 8.0f );
		
		}
		
	
	}
	

	
	/// <summary>
	/// Returns the index of the channel used, or -1 when all sixteen are playing; the request is
	/// then dropped and nothing is stopped.
	/// </summary>
	private int PlayClip( AudioClip audioClip, bool loop)
	{
		foreach( AudioSource source in this.channels )
		{
			if( !source.isPlaying )
			{
				source.clip = audioClip;
				source.loop = loop;
				// Looping clips get the music volume, one-shot clips the sound volume.
				if (loop) {
					source.volume = volumeMusic;
				} else {
					source.volume = volumeSound;
				}
				source.Play();
				return System.Array.IndexOf( channels, source );
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Matches by clip reference among the playing channels; a channel that finished keeps its clip
	/// but no longer counts.
	/// </summary>
	private AudioSource GetSource( AudioClip audioClip )
	{
		foreach( AudioSource source in this.channels )
		{
			if( source.clip == audioClip && source.isPlaying )
			{
				return source;
			}
		}
		return null;
	}
	
	

	
	
	/// <summary>
	/// t grows by deltaTime/time each frame, so a 2 s fade at 50 fps takes 100 steps. Lerp clamps
	/// t, so the last step lands exactly on newVolume, and a fade to 0 stops the source. With time
	/// 0, t becomes infinite and the fade ends after one step.
	/// </summary>
	private IEnumerator FadeSound( AudioSource source, float newVolume, float time )
	{
		float t = 0;
		float startVolume = source.volume;
		while( t <= 1 ){
			
			t += Time.deltaTime / time;
			source.volume = Mathf.Lerp( startVolume, newVolume, t );
			
			if( source.volume==0 )
				source.Stop();

			yield return null;
		}

		if( source.volume==0 )
			source.Stop();
		

	}	
}

/*
 * Persistent background-music player whose static entry points do nothing until an instance
 * exists. PlayMusic uses LoadMusic to pick the menu clip in the garage scene and the game clip
 * elsewhere. Every path is skipped when IsGalaxyY reports true.
 */
using UnityEngine;

public class MusicManager : SingletonDontDestroy<MusicManager>{
	
	/// <summary>
	/// Starts at -100, unlike the -1 and 0 that PlayMusic passes, so the first LoadMusic call
	/// always loads.
	/// </summary>
	private int musicIndex = -100;
	private AudioClip mAudioClip;
	
	public string musicPath;
	public static void SetMusicOn(bool on){
		if(SingletonDontDestroy<MusicManager>._instance == null){
			return ;
		}
		SingletonDontDestroy<MusicManager>.Instance.PlayMusic(on);
	}
	
	public static void PauseMusic(bool pause){
		if(SingletonDontDestroy<MusicManager>._instance == null){
			return ;
		}
		SingletonDontDestroy<MusicManager>.Instance.PauseMusicX(pause);
	}
	
	/// <summary>
	/// Returns true when nothing was loaded, because of the same index or the flag. It returns
	/// false after swapping in a new looping clip: -1 selects menu, any other index selects game.
	/// </summary>
	private bool LoadMusic(int musicIndex){	
		if(GlobalDefine.IsGalaxyY()){
			return true;
		}
		if(musicIndex == this.musicIndex){//预留函数，以支持后续音乐的增加
			return true;
		}
		if(mAudioClip != null){
			Resources.UnloadAsset(mAudioClip);
		} 
		this.musicIndex = musicIndex;
		if(musicIndex == -1){
			mAudioClip = ((UnityEngine.AudioClip)(Resources.Load((@"music/menu"))));
		}else{
			mAudioClip = ((UnityEngine.AudioClip)(Resources.Load((@"music/game"))));
		}
		this.audio.clip = mAudioClip;
		this.audio.loop = true;
		return false;
	}
	
	private void PlayMusic(bool on){
		if(GlobalDefine.IsGalaxyY()){
			return ;
		}
		if(on){
			bool isLoadClip = false;
			if(Application.loadedLevelName.Equals(GameHelper.SCENE_GARAGE)){
				isLoadClip = LoadMusic(-1);
			}else{	
				isLoadClip = LoadMusic(0);
			}
			// E.g. a second call in the garage: LoadMusic(-1) returns true, so a clip already
			// playing keeps going instead of restarting.
			if(isLoadClip && this.audio.isPlaying){
				return ;
			}
			this.audio.Play();
		}else{
			this.audio.Stop();
		}
	}
	
	private void PauseMusicX(bool pause){
		if(GlobalDefine.IsGalaxyY()){
			return ;
		}
		if(this.audio == null){
			return ;
		}
		if(pause){
			// Stop rather than Pause, so resuming starts the clip over.
			this.audio.Stop();
		}else{
			if(DoodlePref.GetBoolValue("IsMusicOn", true)){
				if(!this.audio.isPlaying)
					this.audio.Play();
			}
		}
	}
}

/*
 * Plays background music and sound effects through one AudioSource per clip. The sources are
 * created on this object at Start and indexed by the BGMLIST and EFFECTLIST values. Start then
 * applies the saved switches from DataManager, where 0 means muted, and the mute methods switch
 * whole groups at once. Play, volume and mute calls made before Start find empty source slots.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{

		/// <summary>
		/// Must equal the member counts of BGMLIST (6) and EFFECTLIST (25), since the enum values
		/// index the source and clip arrays directly.
		/// </summary>
		private const int bgmMax = 6;
		private const int effectMax = 25;
		
		private static SoundManager _instance;
	
		public enum BGMLIST
		{
				INTRO = 0,
				SELECT,
				HOWLING,
				INGAME,
				SCORE,
				HELGI
		}
		
		public enum EFFECTLIST
		{
				HIT = 0,
				SHOOT,
				BOMB,
				DOG,
				SHEEP_BABY,
				SHEEP_MOM,
				SHEEP_DAD,
				WOLF_DIE,
				BOSSWOLF_DIE,
				RELOAD,
				SHEEP_BACK,
				BUTTON,
				COIN_DROP,
				PET_SKILL,
				FOX_DEAD,
				ITEM_BULLET,
				ITEM_WHISTLE,
				ITEM_POWERUP,
				ITEM_RADIO,
				PET_WAKEUP,
				SHEEP_PLUS,
				UPGRADE,
				HIGH_SCORE,
				LEVEL_UP,
				MATERIALS
		}

		private AudioSource[] bgmSources = new AudioSource[bgmMax];
		private AudioSource[] effectSources = new AudioSource[effectMax];
		
		public AudioClip[] bgmClips = new AudioClip[bgmMax];
		public AudioClip[] effectClips = new AudioClip[effectMax];

		/// <summary>
		/// Kept out of serialization; Start sets both from the saved switches so they mirror the
		/// mute state.
		/// </summary>
		[System.NonSerialized]
		public bool m_isBGMSoundPlay = true;
		[System.NonSerialized]
		public bool m_isEffectSoundPlay = true;

		public static SoundManager Instance
		{
				get
				{
						if (_instance == null) {
								_instance = FindObjectOfType (typeof(SoundManager)) as SoundManager;
								if (_instance == null) {
										_instance = new GameObject ("gameManager").AddComponent<SoundManager> ();
								}
						}
						return _instance; 
				} 
		}	
	
		public void OnApplicationQuit ()
		{
				// Clears the cached instance, so a later Instance call searches the scene again.
				_instance = null;
		}
		// Use this for initialization
		void Start ()
		{
				InitSound ();
				if (DataManager.Instance.swBGM == 0) {
						MuteBgmSwitch(true);
						m_isBGMSoundPlay = false;
				} else {
						MuteBgmSwitch(false);
						m_isBGMSoundPlay = true;
				}

				if (DataManager.Instance.swEffSound == 0) {
						MuteEffSwitch(true);
						m_isEffectSoundPlay = false;
				} else {
						MuteEffSwitch(false);
						m_isEffectSoundPlay = true;
				}
		}
		
		private void InitSound ()
		{
				
				for (int i = 0; i < bgmMax; i++) {
						// Each clip is bound to its own source, so clips play independently;
						// bgmClips and effectClips need at least bgmMax and effectMax entries.
						bgmSources [i] = gameObject.AddComponent ("AudioSource") as AudioSource;
						bgmSources [i].clip = bgmClips [i];
						bgmSources [i].loop = true;
						bgmSources [i].playOnAwake = false;
						bgmSources [i].rolloffMode = AudioRolloffMode.Linear;
				}
				for (int i = 0; i < effectMax; i++) {
						effectSources [i] = gameObject.AddComponent ("AudioSource") as AudioSource;
						effectSources [i].clip = effectClips [i];
						effectSources [i].playOnAwake = false;
						effectSources [i].rolloffMode = AudioRolloffMode.Linear;
				}
				
		}
		
		public void PlayBGM (BGMLIST _item, bool _onOff, bool _bLoop, float _volumeScale = 1)
		{
				// Turning a track on does nothing while that track already plays. Looped tracks
				// play the source's own clip at _volumeScale, while unlooped ones play a one-shot
				// of the clip. Turning a track off clears looping and stops the source.
				if (_onOff) {
						if (!bgmSources [(int)_item].isPlaying) {
								if (_bLoop) {
										bgmSources [(int)_item].loop = true;
										bgmSources [(int)_item].Play ();
										bgmSources [(int)_item].volume = _volumeScale;
								} else {
										bgmSources [(int)_item].loop = false;
										bgmSources [(int)_item].PlayOneShot (bgmClips [(int)_item],_volumeScale);
								}
						}
				} else {
						bgmSources [(int)_item].loop = false;
						bgmSources [(int)_item].Stop ();
				}
		}

		public bool IsBGMPlaying (BGMLIST _item)
		{
				return bgmSources [(int)_item].isPlaying;
		}

		public void SetBGMVolume(BGMLIST _item,float _volumeScale,float _pitch=1)
		{
				bgmSources[(int)_item].volume = _volumeScale;
				bgmSources[(int)_item].pitch = _pitch;
		}
		
		public void PlayEffectSound (EFFECTLIST _item, float _volumeScale = 1, float _pitch = 1)
		{
				effectSources [(int)_item].PlayOneShot (effectClips [(int)_item], _volumeScale);
				// The pitch stays set on this effect's source after the call.
				effectSources [(int)_item].pitch = _pitch;
		}
		
		
		/// <summary>
		/// Mutes or unmutes every source at once without touching m_isBGMSoundPlay or
		/// m_isEffectSoundPlay.
		/// </summary>
		public void MuteSwitch (bool _onOff)
		{
				for (int i = 0; i < bgmMax; i++) {
						bgmSources [i].mute = _onOff;
				}
				for (int i = 0; i < effectMax; i++) {
						effectSources [i].mute = _onOff;
				}
		}
		
		public void MuteBgmSwitch(bool _sw) {
				for (int i = 0; i < bgmMax; i++) {
						bgmSources [i].mute = _sw;
				}
		}

		public void MuteEffSwitch (bool _sw)
		{
				for (int i = 0; i < effectMax; i++) {
						effectSources [i].mute = _sw;
				}
		}

}

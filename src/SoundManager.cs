/*
 * Plays, stops and fades the game's audio through AudioSources set in the inspector. Awake
 * collects the AudioSource components on several holder objects into arrays and lists, which the
 * counter-driven methods for eggs, implodes and splodes, stars and enemies step through.
 * _activeBackgroundMusic is the single shared music slot: Play_MainMenu, Play_Theme,
 * Play_MM_Boss_Crawler and FadeSound set it, while FadeOutTheme and FadeSound fade it down. Fades
 * change volume by a per-second step derived from fadeDuration. InitNewGame stops every coroutine
 * on this component before starting a new round.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public bool isVolumesMuted;

	public float fadeDuration;

	public float fadeStartVolLevel;

	public AudioSource mm_MainMenu_AudioSource;

	public AudioSource mm_Boss_Crawler_AudioSource;

	public GameObject mm_Swipe_Start;

	public GameObject mm_Swipe_Loops;

	/// <summary>
	/// Play_SwipeSound only ever plays element 0 of this array.
	/// </summary>
	private AudioSource[] _swipeStartSourceArray;

	private AudioSource[] _swipeLoopSourceArray;

	private List<AudioSource> _activeSwipeSourceList;

	public AudioSource mm_Forest_Theme_AudioSource;

	public AudioSource mm_Cave_Theme_AudioSource;

	public AudioSource mm_Mountain_Theme_AudioSource;

	public float maxLevelMusicLevel;

	public AudioSource mm_LumEnter_AudioSource;

	public AudioSource mm_LumAscent_AudioSource;

	public AudioSource mm_LumLightAttack_AudioSource;

	public AudioSource mm_LumRevive_AudioSource;

	public AudioSource mm_LumLose_AudioSource;

	public AudioSource objectiveCompletedAudioSource;

	public GameObject mm_CrawlersSound;

	private AudioSource[] _crawlersSourceArray;

	public GameObject mm_MaskedSound;

	private AudioSource[] _maskedSourceArray;

	public GameObject mm_WingedSound;

	private AudioSource[] _wingedSourceArray;

	/// <summary>
	/// Filled once by InitEnemySounds with every crawler source, then every masked source, then
	/// every winged source. PlayEnemySounds reads it by position, and nothing removes from it.
	/// </summary>
	private List<AudioSource> _deactiveEnemySource;

	/// <summary>
	/// Holds enemy sources whose clip is still playing. WaitForEndOfClip2 adds a source when it
	/// starts and removes it after the clip length.
	/// </summary>
	private List<AudioSource> _activeEnemySource;

	public GameObject crawlerBossGrowlSound;

	private List<AudioSource> _crawlerBossGrowlSoundList;

	public GameObject crawlerBossAttackSound;

	private List<AudioSource> _crawlerBossAttackSoundList;

	public GameObject crawlerBossTakeDamageSound;

	private List<AudioSource> _crawlerBossTakeDamageSoundList;

	public AudioSource crawlerBossJumpSound;

	public AudioSource crawlerBossDieSound;

	public GameObject wingedBossGrowlSound;

	private List<AudioSource> _wingedBossGrowlSoundList;

	public GameObject eggSound;

	private List<AudioSource> _eggAudioSourceList;

	private int _eggIndex;

	public GameObject mm_Splode;

	private AudioSource[] _splodeSourceArray;

	private List<AudioSource> _deactiveEnemySplodeSource;

	public GameObject mm_Implode;

	private AudioSource[] _implodeSourceArray;

	private List<AudioSource> _deactiveEnemyImplodeSource;

	/// <summary>
	/// Queue of implode indices waiting for their splode. PlayImplodeSounds appends to it, and
	/// PlaySplodeSounds takes from the front.
	/// </summary>
	private List<int> _lastImplodeSourceIndexList;

	private int _implodeIndex;

	public AudioSource buttonClick_AudioSource;

	public AudioSource purchase_AudioSource;

	public GameObject mm_StarCollect_Sound;

	private AudioSource[] _starCollectedSourceArray;

	private int _starQueueCount;

	private int _starStartIndex;

	public AudioSource rain_AudioSource;

	private AudioSource _activeBackgroundMusic;

	private AudioSource _activeSwipeStartAudio;

	private AudioSource _activeSwipeLoopAudio;

	public AudioSource mm_screenShakeShort;

	public AudioSource mm_screenShakeLong;

	public AudioSource mm_bonustheme;

	public AudioSource alchemistFailSound;

	public AudioSource BlastSound;

	public AudioSource ShieldSound;

	public AudioSource EnergizeSound;

	public AudioSource MagnetSound;

	public AudioSource FreezeSound;

	public AudioSource SantaSound;

	private void Awake()
	{
		_swipeLoopSourceArray = mm_Swipe_Loops.GetComponents<AudioSource>();
		_swipeStartSourceArray = mm_Swipe_Start.GetComponents<AudioSource>();
		_splodeSourceArray = mm_Splode.GetComponents<AudioSource>();
		_implodeSourceArray = mm_Implode.GetComponents<AudioSource>();
		_starCollectedSourceArray = mm_StarCollect_Sound.GetComponents<AudioSource>();
		_eggAudioSourceList = eggSound.GetComponents<AudioSource>().ToList();
		// The splode and implode lists come from parallel holders, so PlaySplodeSounds pairs index
		// i in one with index i in the other.
		_deactiveEnemySplodeSource = _splodeSourceArray.ToList();
		_deactiveEnemyImplodeSource = _implodeSourceArray.ToList();
		_lastImplodeSourceIndexList = new List<int>();
		InitEnemySounds();
	}

	private void InitEnemySounds()
	{
		_crawlerBossGrowlSoundList = crawlerBossGrowlSound.GetComponents<AudioSource>().ToList();
		_crawlerBossAttackSoundList = crawlerBossAttackSound.GetComponents<AudioSource>().ToList();
		_crawlerBossTakeDamageSoundList = crawlerBossTakeDamageSound.GetComponents<AudioSource>().ToList();
		_wingedBossGrowlSoundList = wingedBossGrowlSound.GetComponents<AudioSource>().ToList();
		_crawlersSourceArray = mm_CrawlersSound.GetComponents<AudioSource>();
		_maskedSourceArray = mm_MaskedSound.GetComponents<AudioSource>();
		_wingedSourceArray = mm_WingedSound.GetComponents<AudioSource>();
		_deactiveEnemySource = new List<AudioSource>();
		_activeEnemySource = new List<AudioSource>();
		// The adding order fixes the index mapping in PlayEnemySounds: enum value 1 reads index 0,
		// which is the first crawler source when mm_CrawlersSound has one.
		_deactiveEnemySource.AddRange(_crawlersSourceArray);
		_deactiveEnemySource.AddRange(_maskedSourceArray);
		_deactiveEnemySource.AddRange(_wingedSourceArray);
	}

	public void Play_LumAscendSound()
	{
		mm_LumAscent_AudioSource.Play();
	}

	public void Play_LumLightAttackSound()
	{
		mm_LumLightAttack_AudioSource.Play();
	}

	public void Play_LumReviveSound()
	{
		mm_LumRevive_AudioSource.Play();
	}

	public void Play_LumLoseSound()
	{
		mm_LumLose_AudioSource.Play();
	}

	public void Play_ScreenShakeLongSound()
	{
		mm_screenShakeLong.Play();
	}

	public void Play_AlchemistFailSound()
	{
		alchemistFailSound.Play();
	}

	public void Play_ScreenShakeShortSound()
	{
		mm_screenShakeShort.Play();
	}

	public void Stop_ScreenShakeSounds()
	{
		mm_screenShakeLong.Stop();
		mm_screenShakeShort.Stop();
	}

	public void PlayBlastSound()
	{
		BlastSound.Play();
	}

	public void SetShiledSound(bool isActive)
	{
		if (isActive)
		{
			ShieldSound.Play();
		}
		else
		{
			ShieldSound.Stop();
		}
	}

	public void PlayEnergizeSound()
	{
		EnergizeSound.Play();
	}

	public void PlayFreezeSound()
	{
		FreezeSound.Play();
	}

	public void PlaySantaSound()
	{
		SantaSound.Play();
	}

	public void SetMagnetSound(bool isActive)
	{
		if (isActive)
		{
			MagnetSound.Play();
		}
		else
		{
			MagnetSound.Stop();
		}
	}

	public void Play_MainMenu()
	{
		// The guard keeps repeated calls from restarting the track. FadeOutBackground must come
		// before the assignment below, because StartCoroutine runs FadeOutTheme up to its first
		// yield at once and so captures the previous music. If the two were swapped, the main menu
		// track would fade itself out.
		if (!mm_MainMenu_AudioSource.isPlaying)
		{
			FadeOutBackground();
			mm_MainMenu_AudioSource.volume = maxLevelMusicLevel;
			mm_MainMenu_AudioSource.Play();
			_activeBackgroundMusic = mm_MainMenu_AudioSource;
		}
	}

	public void Play_MM_Boss_Crawler(bool fade)
	{
		if (!fade)
		{
			mm_Boss_Crawler_AudioSource.volume = maxLevelMusicLevel;
			mm_Boss_Crawler_AudioSource.Play();
			_activeBackgroundMusic = mm_Boss_Crawler_AudioSource;
		}
		else
		{
			// FadeSound crossfades from the current background music and then makes this source
			// the active one.
			StartCoroutine(FadeSound(mm_Boss_Crawler_AudioSource));
		}
	}

	public void Play_RainSound(bool fade)
	{
		if (!fade)
		{
			rain_AudioSource.volume = maxLevelMusicLevel;
			rain_AudioSource.Play();
		}
		else
		{
			StartCoroutine(FadeIn(Sourcetype.Rain));
		}
	}

	public void Stop_RainSound(bool fade)
	{
		if (!fade)
		{
			rain_AudioSource.Stop();
		}
		else
		{
			StartCoroutine(FadeOut(Sourcetype.Rain));
		}
	}

	public void Play_SwipeSound(SoundAction action)
	{
		if (action == SoundAction.Play)
		{
			// A string StopCoroutine only halts coroutines started under that name. So it cancels
			// the swipe fades from FadeOutSwipe, which would otherwise silence the new sound, but
			// not the rain fade started by Stop_RainSound.
			StopCoroutine("FadeOut");
			if (_activeSwipeLoopAudio != null)
			{
				_activeSwipeLoopAudio.Stop();
			}
			if (_activeSwipeStartAudio != null)
			{
				_activeSwipeStartAudio.Stop();
			}
			// Chooses one loop source at random. The loop plays at 0.35 volume under the start
			// sound at full volume.
			int num = Utilities.NextInt(0, _swipeLoopSourceArray.Length);
			_swipeLoopSourceArray[num].volume = 0.35f;
			_swipeLoopSourceArray[num].Play();
			_swipeStartSourceArray[0].volume = 1f;
			_swipeStartSourceArray[0].Play();
			_activeSwipeLoopAudio = _swipeLoopSourceArray[num];
			_activeSwipeStartAudio = _swipeStartSourceArray[0];
		}
		else
		{
			// Any action other than Play stops and forgets both swipe sources.
			if (_activeSwipeLoopAudio != null)
			{
				_activeSwipeLoopAudio.Stop();
				_activeSwipeLoopAudio = null;
			}
			if (_activeSwipeStartAudio != null)
			{
				_activeSwipeStartAudio.Stop();
				_activeSwipeStartAudio = null;
			}
		}
	}

	public void FadeOutSwipe()
	{
		StartCoroutine("FadeOut", Sourcetype.SwipeLoop);
		StartCoroutine("FadeOut", Sourcetype.SwipeStart);
	}

	public void Play_Level_Theme(bool fade)
	{
		FadeOutBackground();
		// Only Forest, Cave and Mountain start a theme. For any other map the old music still
		// fades and nothing replaces it.
		switch (Accessor.MapManagerScript.curMap)
		{
		case MapEnum.Forest:
			Play_Theme(mm_Forest_Theme_AudioSource, fade);
			break;
		case MapEnum.Cave:
			Play_Theme(mm_Cave_Theme_AudioSource, fade);
			break;
		case MapEnum.Mountain:
			Play_Theme(mm_Mountain_Theme_AudioSource, fade);
			break;
		}
	}

	public void Play_Theme(AudioSource themeSound, bool fade)
	{
		if (!fade)
		{
			themeSound.volume = maxLevelMusicLevel;
			themeSound.Play();
			_activeBackgroundMusic = themeSound;
		}
		else
		{
			StartCoroutine(FadeSound(themeSound));
		}
	}

	public void FadeOutBackground()
	{
		StartCoroutine("FadeOutTheme");
	}

	public void InitEnemySoundsAccordingToMap()
	{
	}

	public void PlayEnemySounds(EnemyNameEnum enemyNameEnum)
	{
		AudioSource audioSource = _deactiveEnemySource[(int)(enemyNameEnum - 1)];
		// A source still in _activeEnemySource is skipped, so each enemy sound plays at most once
		// at a time.
		if (!_activeEnemySource.Contains(audioSource))
		{
			StartCoroutine(WaitForEndOfClip2(audioSource, _activeEnemySource));
		}
	}

	public void PlayBossGrowl(MapEnum familType)
	{
		List<AudioSource> list = new List<AudioSource>();
		// Forest and Cave share the crawler growls while Mountain uses the winged growls. One
		// source from the chosen list is picked at random.
		switch (familType)
		{
		case MapEnum.Forest:
		case MapEnum.Cave:
			list = _crawlerBossGrowlSoundList;
			break;
		case MapEnum.Mountain:
			list = _wingedBossGrowlSoundList;
			break;
		}
		int index = Utilities.NextInt(0, list.Count);
		list[index].Play();
	}

	public void Play_BossTakeDamageSound(MapEnum familType)
	{
		List<AudioSource> list = new List<AudioSource>();
		switch (familType)
		{
		case MapEnum.Forest:
		case MapEnum.Cave:
		case MapEnum.Mountain:
			list = _crawlerBossTakeDamageSoundList;
			break;
		}
		int index = Utilities.NextInt(0, list.Count);
		list[index].Play();
	}

	public void Play_BossAttackSound(MapEnum familType)
	{
		List<AudioSource> list = new List<AudioSource>();
		switch (familType)
		{
		case MapEnum.Forest:
		case MapEnum.Cave:
		case MapEnum.Mountain:
			list = _crawlerBossAttackSoundList;
			break;
		}
		int index = Utilities.NextInt(0, list.Count);
		list[index].Play();
	}

	public void Play_BossJumpSound(MapEnum familyType)
	{
		AudioSource audioSource = null;
		switch (familyType)
		{
		case MapEnum.Forest:
		case MapEnum.Cave:
		case MapEnum.Mountain:
			audioSource = crawlerBossJumpSound;
			break;
		}
		audioSource.Play();
	}

	public void Play_BossDieSound(MapEnum familyType)
	{
		AudioSource audioSource = null;
		switch (familyType)
		{
		case MapEnum.Forest:
		case MapEnum.Cave:
		case MapEnum.Mountain:
			audioSource = crawlerBossDieSound;
			break;
		}
		audioSource.Play();
	}

	public void ResetEggSounds()
	{
		_eggIndex = 0;
	}

	public void Play_EggSounds()
	{
		// Plays the egg sources in order, one per call. With three sources, the first three calls
		// play 0, 1 and 2, and later calls are silent until ResetEggSounds.
		if (_eggIndex < _eggAudioSourceList.Count)
		{
			_eggAudioSourceList[_eggIndex].Play();
			_eggIndex++;
		}
	}

	public void InitImpoldeSounds()
	{
		_implodeIndex = 0;
	}

	public void PlayImplodeSounds()
	{
		if (_deactiveEnemyImplodeSource.Count > 0)
		{
			// Clamps at the last source. With four sources, the fifth and later calls replay index
			// 3 until InitImpoldeSounds resets the index.
			if (_implodeIndex >= _deactiveEnemyImplodeSource.Count)
			{
				_implodeIndex = _deactiveEnemyImplodeSource.Count - 1;
			}
			_lastImplodeSourceIndexList.Add(_implodeIndex);
			_deactiveEnemyImplodeSource[_implodeIndex].volume = 0.5f;
			_deactiveEnemyImplodeSource[_implodeIndex].pitch = 1f;
			_deactiveEnemyImplodeSource[_implodeIndex].Play();
			_implodeIndex++;
		}
	}

	public void PlaySplodeSounds()
	{
		if (_deactiveEnemySplodeSource.Count > 0 && _lastImplodeSourceIndexList.Count > 0 && _lastImplodeSourceIndexList.Count > 0)
		{
			// Works first in, first out. After implodes at 0 and 1, the next call plays splode 0
			// and stops implode 0, and the call after that pairs index 1.
			_deactiveEnemySplodeSource[_lastImplodeSourceIndexList[0]].Play();
			_deactiveEnemyImplodeSource[_lastImplodeSourceIndexList[0]].Stop();
			_lastImplodeSourceIndexList.RemoveAt(0);
		}
	}

	public void InitStarCollected(int starCount)
	{
		// Both counters start equal, so the first PlayStarCollected uses offset 0.
		_starQueueCount = starCount;
		_starStartIndex = starCount;
	}

	public void PlayStarCollected()
	{
		// The offset grows by one per call as _starStartIndex counts down. After
		// InitStarCollected(5), calls play sources 0, 1, 2 and so on, and once the offset reaches
		// the array length the last source repeats.
		int num = _starQueueCount - _starStartIndex;
		if (num < 0 || num >= _starCollectedSourceArray.Length)
		{
			_starCollectedSourceArray[_starCollectedSourceArray.Length - 1].Play();
		}
		else
		{
			_starCollectedSourceArray[num].Play();
		}
		_starStartIndex--;
	}

	public void PlayButtonClicked()
	{
		buttonClick_AudioSource.Play();
	}

	public void PlayPurchased()
	{
		purchase_AudioSource.Play();
	}

	public void PlayObjectiveCompleted()
	{
		objectiveCompletedAudioSource.Play();
	}

	private IEnumerator WaitForEndOfClip(AudioSource source, List<AudioSource> list)
	{
		list.Remove(source);
		source.Play();
		yield return new WaitForSeconds(source.clip.length);
		list.Add(source);
	}

	private IEnumerator WaitForEndOfClip2(AudioSource source, List<AudioSource> list)
	{
		// WaitForSeconds uses scaled time, so the source stays marked active for the clip length
		// in game time.
		list.Add(source);
		source.Play();
		yield return new WaitForSeconds(source.clip.length);
		list.Remove(source);
	}

	public IEnumerator InitNewGame()
	{
		// Stopping every coroutine also cancels pending WaitForEndOfClip2 removals, which is why
		// the active enemy list is cleared next. Without that, those sources would stay blocked.
		StopAllCoroutines();
		_activeEnemySource.Clear();
		// The entry sound crossfades in as a one-shot. After four seconds the level theme starts
		// unfaded, and FadeOutBackground fades whatever is the active music then, which FadeSound
		// sets to the entry sound once its crossfade ends.
		StartCoroutine(FadeSound(mm_LumEnter_AudioSource, PlayType.OneShot));
		yield return new WaitForSeconds(4f);
		Play_Level_Theme(fade: false);
	}

	private IEnumerator FadeOut(Sourcetype sourceType)
	{
		AudioSource source = null;
		float maxLevel = 1f;
		switch (sourceType)
		{
		case Sourcetype.SwipeLoop:
			source = _activeSwipeLoopAudio;
			break;
		case Sourcetype.SwipeStart:
			source = _activeSwipeStartAudio;
			break;
		case Sourcetype.Rain:
			source = rain_AudioSource;
			break;
		}
		// Example: fadeDuration 2 gives a step of 0.5. With fixedDeltaTime 0.02 and timeScale 1,
		// each pass lowers volume by 0.01, so a full-volume source needs 100 passes before Stop.
		float step = maxLevel / fadeDuration;
		if (source != null)
		{
			while (source.volume > 0f)
			{
				source.volume -= step * Time.fixedDeltaTime / Time.timeScale;
				yield return new WaitForEndOfFrame();
			}
			source.Stop();
		}
	}

	private IEnumerator FadeOutTheme()
	{
		float maxLevel = maxLevelMusicLevel;
		// Captures the music active when the coroutine starts, so later changes to
		// _activeBackgroundMusic don't redirect this fade.
		AudioSource source = _activeBackgroundMusic;
		float step = maxLevel / fadeDuration;
		if (source != null)
		{
			while (source.volume > 0f)
			{
				source.volume -= step * Time.fixedDeltaTime / Time.timeScale;
				yield return new WaitForFixedUpdate();
			}
			source.Stop();
		}
	}

	private IEnumerator FadeIn(Sourcetype sourceType)
	{
		AudioSource source = null;
		float maxLevel = 1f;
		switch (sourceType)
		{
		case Sourcetype.Theme:
			maxLevel = maxLevelMusicLevel;
			source = _activeBackgroundMusic;
			break;
		case Sourcetype.SwipeStart:
			source = _activeSwipeLoopAudio;
			break;
		case Sourcetype.Rain:
			source = rain_AudioSource;
			break;
		}
		// Restarts the source from silence and raises it by the step each fixed update until it
		// reaches maxLevel. That is maxLevelMusicLevel for Theme and 1 otherwise.
		source.Play();
		source.volume = 0f;
		float step = maxLevel / fadeDuration;
		while (source.volume < maxLevel)
		{
			source.volume += step * Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
	}

	public IEnumerator FadeSound(AudioSource source, PlayType type = PlayType.Loop)
	{
		// Example: maxLevelMusicLevel 0.8, fadeDuration 2 and fadeStartVolLevel 0.4 give a down
		// step of 0.4 and an up step of 0.8 per second.
		float levelDownStep = maxLevelMusicLevel / fadeDuration;
		float levelUpStep = levelDownStep * (maxLevelMusicLevel / fadeStartVolLevel);
		source.volume = 0f;
		// Phase one only lowers the old music, in the example from 0.8 to 0.4 over one second,
		// before the new source starts.
		while (_activeBackgroundMusic.volume > fadeStartVolLevel)
		{
			_activeBackgroundMusic.volume -= levelDownStep * Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		if (type == PlayType.OneShot)
		{
			// loop stays false on this source afterward, since nothing here sets it back.
			source.loop = false;
		}
		source.Play();
		// Phase two: the old music falls from 0.4 to 0 while the new source rises from 0 to 0.8,
		// both over one more second, so the two finish together.
		while (_activeBackgroundMusic.volume > 0f)
		{
			_activeBackgroundMusic.volume -= levelDownStep * Time.fixedDeltaTime;
			source.volume += levelUpStep * Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		// Snaps both sources to exact end values, since stepping can land off target, then hands
		// the active-music slot to the new source.
		source.volume = maxLevelMusicLevel;
		_activeBackgroundMusic.volume = 0f;
		_activeBackgroundMusic.Stop();
		_activeBackgroundMusic = source;
	}
}

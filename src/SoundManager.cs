using UnityEngine;

/// <summary>
/// Plays the game's sounds. No audio device is part of this build: a sound plays by being
/// recorded as the last one of its type.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum SoundType
	{
		bgm,
		effect,
		ingame,
		character,
	}

	public enum effectSoundName
	{
		btn_equip,
		btn_fail,
		btn_item_use,
		btn_main,
		btn_scout,
		level_up,
		slotmachine_lever,
		train,
	}

	public enum ingameSoundName
	{
		friend_summon,
		item_fireball_1,
		item_nuclear_1,
		item_stoptime,
		item_windstorm,
		mission_complete,
		mission_fail,
	}

	public enum characterSoundName
	{
		none,
		hit_basic,
		hit_camp,
		tower_attack,
		tower_elevator,
		tower_iced,
		tower_neutral,
		tower_poison,
		tower_ready,
	}

	static SoundManager s_instance;

	public static SoundManager instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GameObject("SoundManager").AddComponent<SoundManager>();
				DontDestroyOnLoad(s_instance.gameObject);
			}
			return s_instance;
		}
	}

	/// <summary>
	/// The last sound played of each SoundType.
	/// </summary>
	public string[] lastSound = new string[4];

	public void PlaySound(SoundType soundType, string soundName, bool isLoop = false)
	{
		lastSound[(int)soundType] = soundName;
	}

	/// <summary>
	/// The volume of music and of the other sounds, from the saved settings: 1 when on, 0 when off.
	/// </summary>
	public float[] volume = new float[] { 1f, 1f };

	public void PlayBgm(SoundType soundType, string soundName)
	{
		PlaySound(soundType, soundName, true);
	}

	public void StopBgm()
	{
		lastSound[(int)SoundType.bgm] = null;
	}

	public void ChangeVolum()
	{
		volume[0] = PlayerPrefsManager.IsOnMusic() ? 1f : 0f;
		volume[1] = PlayerPrefsManager.IsOnSFX() ? 1f : 0f;
	}

	public void PlayUISound(SoundType soundType, string soundName, bool isLoop = false)
	{
		PlaySound(soundType, soundName, isLoop);
	}
}

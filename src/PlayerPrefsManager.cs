/*
 * Caches app settings and login state that live in PlayerPrefs. GetPlayerPrefsData reads every
 * cached key once and sets isGetData. Before that, the getters read PlayerPrefs directly on each
 * call; after it, they return the cached fields. Setters write to both the cache and PlayerPrefs.
 * RemovePlayerPrefs deletes the login and settings keys and reloads the cache, so the deleted
 * values return to their defaults.
 */
using UnityEngine;
using System;
using System.Globalization;

public class PlayerPrefsManager {

	/// <summary>
	/// Once true, the getters trust the static fields instead of PlayerPrefs.
	/// </summary>
	private static bool isGetData = false;
	private static int langType;
	private static int musicOn;
	private static int sfxOn;
	private static int alreadyLogin;
	private static int userType;
	/// <summary>
	/// One stored item id per slot, for slots 0 to 2; a slot with nothing stored reads as -1.
	/// </summary>
	private static int[] equipItemId = new int[3];
	private static int equipSummonId;
	private static string cookie = string.Empty;
	private static bool isUnzipUnitAsset = false;
	private static DateTime showTimeForCRM;

	private static bool s_isAuto = false;
	private static bool s_isHeroAuto = false;
	private static bool s_isAutoRetry = false;
	private static int s_gameSpeed = 0;

	public static bool IsUnzipUnitAsset
	{
		set{
			PlayerPrefs.SetInt ("isUnzipUnitAsset", value ? 1 : 0);
			isUnzipUnitAsset = value;
		}
		get{
			// Before the bulk load, every read goes to PlayerPrefs.
			if (!isGetData) {
				isUnzipUnitAsset = (1 == PlayerPrefs.GetInt ("isUnzipUnitAsset", 0));
			}
			return isUnzipUnitAsset;
		}
	}

	/// <summary>
	/// 게임내 자동
	/// </summary>
	public static bool IsAuto
	{
		set
		{
			PlayerPrefs.SetInt("isAuto", value == true ? 1 : 0);
			s_isAuto = value;
		}
		get
		{
			if (!isGetData)
			{
				s_isAuto = (1 == PlayerPrefs.GetInt("isAuto", 0));
			}

			return s_isAuto;
		}
	}

	/// <summary>
	/// 용사의 길 자동
	/// </summary>
	public static bool IsHeroAuto
	{
		set
		{
			PlayerPrefs.SetInt("isHeroAuto", value == true ? 1 : 0);
			s_isHeroAuto = value;
		}
		get
		{
			if (!isGetData)
			{
				s_isHeroAuto = (1 == PlayerPrefs.GetInt("isHeroAuto", 0));
			}

			return s_isHeroAuto;

		}
	}

	/// <summary>
	/// Held in memory only and never written to PlayerPrefs, so it starts as false on each run.
	/// </summary>
	public static bool IsAutoRetry
	{
		set
		{
			s_isAutoRetry = value;

		}
		get
		{
			return s_isAutoRetry;
		}
	}

	public static int GameSpeed
	{
		set
		{
			PlayerPrefs.SetInt("gameSpeed", value);
			s_gameSpeed = value;

		}
		get
		{
			if (!isGetData)
			{
				// A missing key reads as speed 1.
				s_gameSpeed = PlayerPrefs.GetInt("gameSpeed", 1);
			}

			return s_gameSpeed;
		}
	}

	public static void GetPlayerPrefsData()
	{
		if (!isGetData)
		{
			langType = PlayerPrefs.GetInt("LangType", 0);
			musicOn = PlayerPrefs.GetInt("MusicOn", 1);
			sfxOn = PlayerPrefs.GetInt("SFXOn", 1);
			alreadyLogin = PlayerPrefs.GetInt("AlreadyLogin", 0);
			userType = PlayerPrefs.GetInt("userType", 0);
			cookie = PlayerPrefs.GetString("Cookie", string.Empty);
			// The time is kept as a yyyyMMddHHmmss string in the invariant culture; a missing key
			// falls back to a default string in the same format.
			showTimeForCRM = DateTime.ParseExact(PlayerPrefs.GetString("showTimeForCRM", "19700101120000"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			isUnzipUnitAsset = (1 == PlayerPrefs.GetInt("isUnzipUnitAsset", 0));
			s_gameSpeed = PlayerPrefs.GetInt("gameSpeed", 1);
			s_isAuto = (1 == PlayerPrefs.GetInt("isAuto", 0));
			s_isHeroAuto = (1 == PlayerPrefs.GetInt("isHeroAuto", 0));

			for (int i = 0; i < equipItemId.Length; i++)
			{
				equipItemId[i] = PlayerPrefs.GetInt(string.Format("equipItemId{0}", i), -1);
			}

			// Set after all fields are filled, so the getters switch to the cache only once it is
			// complete.
			isGetData = true;
		}
	}

	public static DateTime GetShowTimeForCRM()
	{
		if (isGetData)
		{
			return showTimeForCRM;
		}
		else
		{
			return DateTime.ParseExact(PlayerPrefs.GetString("showTimeForCRM", "19700101120000"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
		}
	}
	public static void SetShowTimeForCRM(DateTime showTime)
	{
		showTimeForCRM = showTime;
		PlayerPrefs.SetString("showTimeForCRM", showTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// slotNumber must be 0 to 2, the size of equipItemId.
	/// </summary>
	public static int GetEquipItemId(int slotNumber)
	{
		if (isGetData)
		{
			return equipItemId[slotNumber];
		}
		else
		{
			return PlayerPrefs.GetInt(string.Format("equipItemId{0}", slotNumber), -1);
		}
	}
	
	public static void SetEquipItemId(int slotNumber, int itemId)
	{
		equipItemId[slotNumber] = itemId;
		PlayerPrefs.SetInt(string.Format("equipItemId{0}", slotNumber), itemId);
	}

	public static void SetCookieInfo(string s)
	{
		cookie = s;
		PlayerPrefs.SetString("Cookie", cookie);
	}

	public static string GetCookieInfo()
	{
		if (isGetData)
		{
			return cookie;
		}
		else
		{
			return PlayerPrefs.GetString("Cookie", string.Empty);
		}
	}

	/// <summary>
	/// Any non-empty stored cookie counts as valid.
	/// </summary>
	public static bool isValidCookieInfo()
	{
		return ( string.Empty != GetCookieInfo() );
	}

	public static int GetLang()
	{
		if (isGetData)
		{
			return langType;
		}
		else
		{
			return PlayerPrefs.GetInt("LangType", 0);
		}
	}

	public static bool IsLangDefault()
	{
		if (isGetData)
		{
			return langType == 0;
		}
		else
		{
			return PlayerPrefs.GetInt("LangType", 0) == 0;
		}
	}

	public static void SetLangType(int lang)
	{
		PlayerPrefs.SetInt("LangType", lang);
		langType = lang;
	}

	public static bool IsOnMusic()
	{
		if (isGetData)
		{
			return musicOn == 1;
		}
		else
		{
			return PlayerPrefs.GetInt("MusicOn", 1) == 1;
		}
	}

	public static void SetMusicOn(bool isON)
	{
		musicOn = isON == true ? 1 : 0;
		PlayerPrefs.SetInt("MusicOn", musicOn);
	}

	public static bool IsOnSFX()
	{
		if (isGetData)
		{
			return sfxOn == 1;
		}
		else
		{
			return PlayerPrefs.GetInt("SFXOn", 1) == 1;
		}
	}

	public static void SetSFXOn(bool isON)
	{
		sfxOn = isON == true ? 1 : 0;
		PlayerPrefs.SetInt("SFXOn", sfxOn);
	}

	public static bool IsAlreadyLogin()
	{
		if (isGetData)
		{
			return alreadyLogin == 1;
		}
		else
		{
			return PlayerPrefs.GetInt("AlreadyLogin", 0) == 1;
		}
	}

	public static User.UserType GetUserType()
	{
		if (isGetData)
		{
			return (User.UserType)userType;
		}
		else
		{
			return (User.UserType)PlayerPrefs.GetInt("userType", 0);
		}
	}

	public static void SetAlreadyLogin()
	{
		PlayerPrefs.SetInt("AlreadyLogin", 1);
		alreadyLogin = 1;
	}
	public static void ResetAlreadyLogin()
	{
		PlayerPrefs.SetInt("AlreadyLogin", 0);
		alreadyLogin = 0;
	}

	public static void SetUserType(User.UserType type)
	{
		userType = (int)type;
		PlayerPrefs.SetInt("userType", userType);
	}

	/// <summary>
	/// Stores the user type and marks the account as logged in, in both the cache and PlayerPrefs.
	/// </summary>
	public static void LoginSuccess(User.UserType type)
	{
		userType = (int)type;
		PlayerPrefs.SetInt("userType", userType);
		SetAlreadyLogin();
	}

	public static string GetUniqueID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// Copies the current values into the cache, deletes the login, language, sound, cookie,
	/// CRM-time and equipped-item keys, then reloads. gameSpeed, isAuto and isHeroAuto are not
	/// deleted and keep their stored values.
	/// </summary>
	public static void RemovePlayerPrefs()
	{
		// 지우기 전에 백업으로 가져가기
		PlayerPrefs.GetInt("LangType", 0);
		PlayerPrefs.GetInt("MusicOn", 1);
		PlayerPrefs.GetInt("SFXOn", 1);
		alreadyLogin = PlayerPrefs.GetInt("AlreadyLogin", 0);
		userType = PlayerPrefs.GetInt("userType", 0);
		cookie = PlayerPrefs.GetString("Cookie", string.Empty);
		showTimeForCRM = DateTime.ParseExact(PlayerPrefs.GetString("showTimeForCRM", "19700101120000"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
		isUnzipUnitAsset = (1 == PlayerPrefs.GetInt("isUnzipUnitAsset", 0));

		for (int i = 0; i < equipItemId.Length; i++)
		{
			equipItemId[i] = PlayerPrefs.GetInt(string.Format("equipItemId{0}", i), -1);
		}

		// 지우기
		PlayerPrefs.DeleteKey("LangType");
		PlayerPrefs.DeleteKey("MusicOn");
		PlayerPrefs.DeleteKey("SFXOn");
		PlayerPrefs.DeleteKey("AlreadyLogin");
		PlayerPrefs.DeleteKey("userType");
		PlayerPrefs.DeleteKey("Cookie");
		PlayerPrefs.DeleteKey("showTimeForCRM");

		for (int i = 0; i < 3; i++)
		{
			PlayerPrefs.DeleteKey(string.Format("equipItemId{0}", i));
		}

		// 다시 백업 넣어주기
		IsUnzipUnitAsset = isUnzipUnitAsset;

		// Resetting the flag forces GetPlayerPrefsData to read again, so the deleted keys come
		// back as their defaults.
		isGetData = false;
		GetPlayerPrefsData();
	}
}

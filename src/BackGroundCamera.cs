/*
 * Creates one camera object on demand from the UI/BackGroundCamera prefab and keeps it across
 * scene loads; the static ShowBackGround and HideBackGround calls switch its blackObj child on and
 * off.
 */
using UnityEngine;

public class BackGroundCamera : MonoBehaviour
{

	//-------------------------static
	static BackGroundCamera s_instance;

	public float ManualHeight;
	public float ManualWidth;
	public UIRoot uiRoot;

	public GameObject blackObj;

	public static BackGroundCamera Instance
	{
		get
		{
			if (s_instance == null)
			{
				CreateObject(); 
			}
			return s_instance;
		}
	}

	public static void CreateObject()
	{
		if (s_instance == null)
		{
			var prefabAsset = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, "UI/BackGroundCamera");
			var cameraObject = GameObject.Instantiate(prefabAsset);
			s_instance = cameraObject.GetComponent<BackGroundCamera>();
			// s_instance is already set at this point, so reading Instance does not call
			// CreateObject again. blackObj starts inactive.
			Instance.blackObj.SetActive(false);
		}
	}

	private void Awake()
	{
		float offsetH = 0;

		float offsetV = 0;

		float rateH = 1;

		float rateV = 1;


		if (((float)Screen.width / (float)Screen.height) < (ManualWidth / ManualHeight))
		{
			rateV = Mathf.RoundToInt(((Screen.width) * (ManualHeight / ManualWidth) / (Screen.height)) * 1000) * 1f / 1000;
			offsetV = (1f - rateV) / 2f;
		}
		else
		{
			rateH = Mathf.RoundToInt(((Screen.height) * (ManualWidth / ManualHeight) / (Screen.width)) * 1000) * 1f / 1000;
			offsetH = (1f - rateH) / 2f;
		}
		
		// Keeps the camera alive across scene loads, so the static instance stays valid.
		DontDestroyOnLoad(gameObject);
	}

	public static void ShowBackGround()
	{
		Instance.blackObj.SetActive(false);
	}

	public static void HideBackGround()
	{
		Instance.blackObj.SetActive(true);
	}

}

/*
 * A modal popup that asks for a birthday as an eight-digit YYYYMMDD number, checks it, sends it to
 * the server and then tells the caller the outcome. ShowPopup creates one shared instance from a
 * prefab, and init resets the animation state and the input field. Update first scales and fades
 * the box in. When OnClickClose or a successful server reply sets the hide flag, Update plays the
 * reverse, destroys the object, calls the stored callback with the result flag and clears the
 * static instance so a later ShowPopup can build a new one.
 */
using UnityEngine;
using System.Collections.Generic;
using BestHTTP.JSON;
public class BirthdayPopup : MonoBehaviour {

	private static BirthdayPopup m_instance;
	public UITexture backGround;
	public Transform boxArea;
	public UIInput inputText;
	public GameObject closeBtn;

	private bool m_showAnim = false;
	public float m_showAnimTime = 0.3f;
	private float m_showAnimTimer = 0;

	private bool m_hideAnim = false;
	public float m_hideAnimTime = 0.3f;
	private float m_hideAnimTimer = 0;

	private System.Action<bool> _callBack = null;
	private bool _isOK = false;

	/// <summary>
	/// The parent is chosen in order: the current UI camera, then the lobby UI manager, then the
	/// in-game UI manager. If none exists, nothing is created and the callback never runs. If a
	/// popup is already open, the new callback is dropped.
	/// </summary>
	private static void CheckInstance(System.Action<bool> callBack) {

		if(UICamera.currentCamera != null) {

			if(m_instance == null) {
				GameObject newPopup = Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/BirthdayPopup/BirthdayPopup"));
				m_instance = newPopup.GetComponent<BirthdayPopup>();
				m_instance.transform.parent = UICamera.currentCamera.transform;
				m_instance.transform.localScale = Vector3.one;
				m_instance.init(callBack);
			}
		}
		else if(LobbyUIManager.Instance) {
			
			if(m_instance == null) {
				GameObject newPopup = Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/BirthdayPopup/BirthdayPopup"));
				m_instance = newPopup.GetComponent<BirthdayPopup>();
				m_instance.transform.parent = LobbyUIManager.Instance.transform;
				m_instance.transform.localScale = Vector3.one;
				m_instance.init(callBack);
			}
		}
		else if(IngameUIManager.Instance) {

			if(m_instance == null) {
				GameObject newPopup = Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/BirthdayPopup/BirthdayPopup"));
				m_instance = newPopup.GetComponent<BirthdayPopup>();
				m_instance.transform.parent = IngameUIManager.Instance.transform;
				m_instance.transform.localScale = Vector3.one;
				m_instance.init(callBack);
			}
		}
	}

	public static void ShowPopup(System.Action<bool> callBack) {
		
		CheckInstance(callBack);
	}
	
	private void init(System.Action<bool> callBack) {
		
		// These fixed 0.3 second durations override any values set in the inspector.
		m_showAnim = true;
		m_showAnimTime = 0.3f;
		m_showAnimTimer = 0;
		
		m_hideAnim = false;
		m_hideAnimTimer = 0;
		m_hideAnimTime = 0.3f;
		
		backGround.alpha = 0;
		boxArea.localScale = Vector3.zero;
		_callBack = callBack;

		inputText.defaultText = LangPack.Get ("Purchase_limit_2");
		inputText.label.text = LangPack.Get ("Purchase_limit_2");
		// Eight digits with integer validation matches the YYYYMMDD value that OnClickOK splits
		// apart.
		inputText.characterLimit = 8;
		inputText.validation = UIInput.Validation.Integer;
		
		closeBtn.gameObject.SetActive(true);
	}				
	
	private void Update() {
		
		if(m_showAnim) {
			
			m_showAnimTimer += Time.deltaTime;
			float t = m_showAnimTimer / m_showAnimTime;
			t = t <= 1.0f ? t : 1.0f;
			boxArea.localScale = Vector3.one * Easing.EaseInOut(t, EasingType.Cubic);
			backGround.alpha = 0.7f * t;
			// The show branch stays active for one second after reaching full size. Because the
			// hide branch is an else-if, a close or success during that time only starts hiding
			// once the show branch ends.
			if(m_showAnimTimer >= (m_showAnimTime + 1f)) {
				m_showAnim = false;
			}
		}
		else if(m_hideAnim) {
			
			m_hideAnimTimer += Time.deltaTime;
			float t = m_hideAnimTimer / m_hideAnimTime;
			t = t <= 1.0f ? t : 1.0f;
			boxArea.localScale = Vector3.one * Easing.EaseInOut(1 - t, EasingType.Cubic);
			backGround.alpha = 0.7f * (1 - t);
			
			// The popup is destroyed at 60% of the hide animation and never fades out fully; with
			// 0.3 s this happens after about 0.18 s.
			if(t >= 0.6f) {
				
				Destroy(m_instance.gameObject);
				
				if(_callBack != null) {
					
					_callBack(m_instance._isOK);
					_callBack = null;
				}
				
				m_instance = null;
			}
		}
	}
	
	public static BirthdayPopup Instance {
		get { return m_instance; }
	}

	public void OnClickClose()
	{
		if(m_hideAnim)
		{
			return;
		}

		m_hideAnim = true;
		_isOK = false;
	}

	/// <summary>
	/// Allowed values are year 1800–2100 and month 1–12. February allows days 1–29 with no
	/// leap-year test, and every other month allows days 1–31.
	/// </summary>
	public bool ValidCheck(int year, int month, int day){
		//	year
		if((year < 1800) || (year > 2100)){
			return false;
		}
		//	month
		if((month < 1) || (month > 12)){
			return false;
		}else{
			if(month == 2){//	february
				if((day < 1) || (day > 29)){
					return false;
				}
			}
		}
		//	day
		if((day < 1) || (day > 31)){
			return false;
		}
		
		return true;
	}

	public void OnClickOK()
	{

		if(m_hideAnim)
		{
			return;
		}

		int inputValue = 0;
		// If parsing fails, inputValue stays 0, so year 0 fails ValidCheck.
		int.TryParse (inputText.label.text, out inputValue);

		// For example, 19991231 gives year 1999, month (1231)/100 = 12 and day 31.
		int year = Mathf.FloorToInt(inputValue / 10000f);	
		int month = Mathf.FloorToInt((inputValue % 10000) / 100f);
		int day = Mathf.FloorToInt((inputValue % 100) / 1f);

		// The text is also rejected when it still equals the placeholder that init put into the
		// label.
		if (!ValidCheck (year, month, day) || inputText.label.text == LangPack.Get ("Purchase_limit_2"))
		{
			InfoPopup.ShowWarningPopup (LangPack.Get ("InvalidBirthday"), true, NGUIText.Alignment.Left, UIWidget.Pivot.TopLeft);
		}
		else
		{
			// Parse cannot fail here, because any unparsable text left inputValue at 0 and was
			// rejected above.
			User.SetBirthday (int.Parse(inputText.label.text), (httpStatus, result) => {
				
				if(httpStatus == HttpManager.HttpStatus.Ok)
				{
					bool success = result.GetBoolean("success");
					int status = result.GetInt("status");

					if(success)
					{
						m_hideAnim = true;
						_isOK = true;
					}
					else
					{
						// The message is read from either an error object or the first entry of an
						// error list. It stays empty if neither is present.
						string errorMessages = string.Empty;
						
						if(result.GetJSONObject("error") != null)
						{
							errorMessages = result.GetJSONObject("error").GetString("message");
						}
						else if(result.GetJSONList("error") != null)
						{
							List<JSONObject> errors = result.GetJSONList("error");
							if(errors.Count > 0)
							{
								errorMessages = errors[0].GetString("message");
							}
						}
						
						InfoPopup.ShowWarningPopup(errorMessages, true, NGUIText.Alignment.Left, UIWidget.Pivot.TopLeft);
					}
				}
				else
				{
					// Retry calls OnClickOK again, which re-reads the current input text. Cancel
					// does nothing and leaves the popup open.
					ConnectErrorPopup.ShowRetryPopup(() =>
					                                 {
						OnClickOK();						
					}, () =>
					                                 {
						
					});
				}
			});
		}
	}
}

// Stand-in for NGUI's controls: UIButton, UIInput and UISlider, holding the values the game sets.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>Whether the button takes clicks.</summary>
	public bool isEnabled = true;
	/// <summary>The sprite name shown in the normal state.</summary>
	public string normalSprite = "";
	/// <summary>Run when the button is clicked.</summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class UIInput : MonoBehaviour
{
	public enum Validation { None, Integer }

	public UILabel label;
	public string defaultText = "";
	public int characterLimit;
	public Validation validation = Validation.None;
}

public class UISlider : MonoBehaviour
{
	/// <summary>The slider's position, from 0 to 1.</summary>
	public float value;
}

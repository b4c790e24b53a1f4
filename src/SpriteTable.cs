using UnityEngine;

/// <summary>
/// A number drawn with one digit sprite each, the highest digit first; unused sprites are hidden.
/// </summary>
public class SpriteTable : MonoBehaviour
{
	public UISprite[] digitSprites = new UISprite[0];
	public string spriteFormat = "number_medium_{0}";

	public int Num { get; private set; }

	public void SetNumber(int num)
	{
		Num = num;
		string digits = num.ToString();
		for (int i = 0; i < digitSprites.Length; i++)
		{
			digitSprites[i].gameObject.SetActive(i < digits.Length);
			if (i < digits.Length)
				digitSprites[i].spriteName = string.Format(spriteFormat, digits[i]);
		}
	}
}

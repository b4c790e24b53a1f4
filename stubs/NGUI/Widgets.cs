// Stand-in for NGUI's widgets: UIWidget (alpha, Pivot), UILabel (text), UISprite (spriteName,
// fillAmount, MakePixelPerfect) and UITexture. They hold the values the game sets; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	float m_alpha = 1f;

	/// <summary>Opacity from 0 to 1.</summary>
	public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
	string m_text = "";

	public string text { get { return m_text; } set { m_text = value ?? ""; } }
}

public class UISprite : UIWidget
{
	string m_spriteName = "";
	float m_fillAmount = 1f;

	public string spriteName { get { return m_spriteName; } set { m_spriteName = value; } }

	/// <summary>The filled part, from 0 to 1.</summary>
	public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }

	/// <summary>Puts the widget on whole pixels: its local x and y are rounded.</summary>
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), p.z);
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

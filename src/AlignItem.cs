using UnityEngine;

/// <summary>
/// One entry of an AlignTools row.
/// </summary>
public class AlignItem : MonoBehaviour
{
	public enum ItemType
	{
		SpriteRenderer,
	}

	public ItemType Type;
}

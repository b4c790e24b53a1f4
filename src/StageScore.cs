using UnityEngine;

/// <summary>
/// The stars under a world-map stage marker: as many lit as the stage's score.
/// </summary>
public class StageScore : MonoBehaviour
{
	public SpriteRenderer[] stars = new SpriteRenderer[0];

	public void RefreshUI(int score)
	{
		for (int i = 0; i < stars.Length; i++)
			stars[i].gameObject.SetActive(i < score);
	}
}

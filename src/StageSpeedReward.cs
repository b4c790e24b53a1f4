using System;
using UnityEngine;

/// <summary>
/// The mark over the world-map stage whose clear opens a faster game speed, until it is cleared.
/// </summary>
public class StageSpeedReward : MonoBehaviour
{
	public SpriteRenderer speedRenderer;

	public void SetStageData(StageData stageData)
	{
		int[] speeds = { 3, 5, 10, 12, 15, 20 };
		int[] openStages = { GameStatusTable.OpenStageLv_GameSpeedUp_3, GameStatusTable.OpenStageLv_GameSpeedUp_5, GameStatusTable.OpenStageLv_GameSpeedUp_10,
			GameStatusTable.OpenStageLv_GameSpeedUp_12, GameStatusTable.OpenStageLv_GameSpeedUp_15, GameStatusTable.OpenStageLv_GameSpeedUp_20 };
		int i = Array.IndexOf(openStages, stageData.stageID);
		gameObject.SetActive(i >= 0 && User.myInfo.stage.clearStageId < stageData.stageID);
		if (i < 0)
			return;
		// Named as the speed button's sprites, ten times the speed.
		Texture2D tex = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture, string.Format("WorldMap/play_x{0}", speeds[i] * 10));
		speedRenderer.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	}
}

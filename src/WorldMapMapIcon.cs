/*
 * Moves the icon to the position paired with the first stage missing from StageTable.stageDataList
 * and shows it. The icon is hidden when every stage is present or none are listed.
 */
using UnityEngine;

public class WorldMapMapIcon : MonoBehaviour
{
    public int[] stageIds;
    public Vector3[] positions;

    public void Refresh()
    {
        bool allStagesFound = true;
        for (int i = 0; i < stageIds.Length; i++)
        {
            if (StageTable.stageDataList.ContainsKey(stageIds[i]) == false)
            {
                allStagesFound = false;
                transform.localPosition = positions[i];
                break;
            }
        }

        gameObject.SetActive(!allStagesFound);
    }
}

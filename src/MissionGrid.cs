/*
 * Holds the mission rows for a scrolling list and either rebinds them or only redraws them.
 * UpdateList with refresh false copies the given missions into a reused list and hands it to
 * setData. With refresh true it keeps the bound data and calls Refresh, which scrolls to a row and
 * reloads every row's images.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionGrid : ListGridBase
{
    List<ListDataBase> missions;

    public void UpdateList(List<Mission> missionDatas, int index, bool refresh)
    {
        // The list is created once and reused; a null input empties it rather than keeping the old
        // missions.
        if (missions == null)
            missions = new List<ListDataBase>();

        if (refresh == false)
        {
            if (missionDatas != null)
            {
                missions.Clear();

                for (int i = 0; i < missionDatas.Count; ++i)
                {
                    missions.Add(missionDatas[i]);
                }
            }
            else
            {
                missions.Clear();
            }

            if (index == -1)
            {
                // baseClipRegion.w is the panel's visible height, so this counts the rows per
                // screen plus one; a -1 index is not above that count and becomes 0, which starts
                // the list from the top.
                int viewCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
                if (index <= viewCount)
                {
                    index = 0;
                }
            }
            setData(missions, index);
        }
        else
        {
            // An index that falls within the first screenful plus one row is snapped to 0, which
            // keeps the top of the list in view; -1 keeps the current scroll.
            int viewCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
            if (index != -1 && index <= viewCount)
            {
                index = 0;
            }
            Refresh(index);
        }
    }

    public void Refresh(int index = -1)
    {
        if (index != -1)
        {
            // Only a real index moves the scroll position; -1 just reloads the images.
            SetSelectedIndex(index, 0, 13f);
        }

        setAllItemImgLoad();
    }
}

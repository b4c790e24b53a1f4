/*
 * Binds product rows to a scrolling list or redraws them, scrolling to a given row.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProductGrid : ListGridBase
{
    public void UpdateList(List<ListDataBase> productDatas, int index, bool refresh)
    {
        if (refresh == false)
        {
            // On a fresh bind, -1 means start from the first row.
            if (index == -1)
            {
                index = 0;
            }
            setData(productDatas, index);
        }
        else
        {
            // Any index up to one screenful plus one row, including -1, becomes 0, so Refresh
            // always receives a real index and selects that row.
            int viewCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
            if (index <= viewCount)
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
            SetSelectedIndex(index, 0, 13f);
        }

        setAllItemImgLoad();
    }
}

/*
 * Groups a flat item list into rows of rowCount entries, wraps each row in an InventoryData tied
 * to the scroll window, and passes the rows to the base grid. UpdateList rebuilds the rows unless
 * refresh is set, in which case it only moves the selection and reloads images; UpdateData
 * rebuilds the rows and calls the base update.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryGrid : ListGridBase {

	/// <summary>
	/// Holds one entry per row, not per item, and is cleared and refilled on each rebuild.
	/// </summary>
	List<ListDataBase> inventoryItems;
	public InventoryScrollWindow inventoryScrollWindow;

	// 한 줄에 보여질 갯수
	public int rowCount = 3;
	// 화면에 보이는 줄 갯수
	public int lineCount = 2;
	public GameObject scrollItem;

	public void UpdateList(List<ListDataBase> inventoryList, int index, bool refresh)
	{
		// null 방지
		if (inventoryItems == null)
		{
			inventoryItems = new List<ListDataBase>();
		}

		if (!refresh)
		{
			//데이터를 ListDataBase 로 컨버팅
			if (inventoryList != null)
			{
				inventoryItems.Clear();
				// Trailing slots are padded with null: 7 items with rowCount 3 give rows starting
				// at 0, 3 and 6, the last holding item 6, null, null.
				for (int i = 0; i < inventoryList.Count; i+= rowCount) {
					var row = new ListDataBase[rowCount];
					for (int j = 0; j < rowCount; j++) {
						row [j] = inventoryList.Count > i + j ? inventoryList [i + j] : null;
					}
					inventoryItems.Add (new InventoryData (inventoryScrollWindow, row));
				}
			}
			else
			{
				inventoryItems.Clear();
			}
				
			// 매개변수로 들어온 index를 기준으로 리스트 생성
			if(index == -1)
			{
				// viewCount is at least 1 for a non-negative clip width, so -1 becomes 0 here.
				var viewCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight)+1;     //리스트 한 줄에 표시되는 갯수
				if (index <= viewCount)
					index = 0;
			}

			// Scaled to zero, which hides it, when all rows fit in lineCount visible lines.
			if (scrollItem)
				scrollItem.transform.localScale = inventoryItems.Count > lineCount ? Vector3.one : Vector3.zero;

			// 스프링 패널
			var panel = mPanelTrans.GetComponent<SpringPanel>();

			setData(inventoryItems, index);
		} else {
			var viewCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight)+1;     //리스트 한 줄에 표시되는 갯수
			// Any index up to viewCount, -1 included, becomes 0, so Refresh then selects row 0.
			if (index <= viewCount)
				index = 0;
			
			Refresh (index);
		}
	}

	public void Refresh(int index = -1)
	{		
		// -1 skips selection and only reloads images.
		if(index != -1) {
			SetSelectedIndex (index, 0, 13f);
		}

		setAllItemImgLoad ();
	}

	// 갱신
	public override void UpdateData(List<ListDataBase> inventoryList, int index = -1)
	{
		// null 방지
		if (inventoryItems == null)
		{
			inventoryItems = new List<ListDataBase>();
		}

		if (inventoryList != null)
		{
			inventoryItems.Clear();
			for (int i = 0; i < inventoryList.Count; i+= rowCount) {
				var row = new ListDataBase[rowCount];
				for (int j = 0; j < rowCount; j++) {
					row [j] = inventoryList.Count > i + j ? inventoryList [i + j] : null;
				}
				inventoryItems.Add (new InventoryData (inventoryScrollWindow, row));
			}
		}
		else
		{
			inventoryItems.Clear();
		}

		if (scrollItem)
			scrollItem.transform.localScale = inventoryItems.Count > lineCount ? Vector3.one : Vector3.zero;

		base.UpdateData(inventoryItems, index);
	}
}

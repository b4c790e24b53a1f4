using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list: one row made from itemPrefab for each data entry, cellHeight apart, inside
/// the clipped panel mPanel, which scrolls by moving mPanelTrans.
/// </summary>
public class ListGridBase : MonoBehaviour
{
	public UIPanel mPanel;
	public Transform mPanelTrans;
	public float cellHeight = 100f;
	/// <summary>
	/// The row template, holding a ListObjectBase.
	/// </summary>
	public GameObject itemPrefab;

	protected List<ListObjectBase> m_items = new List<ListObjectBase>();

	public List<ListObjectBase> items
	{
		get { return m_items; }
	}

	/// <summary>
	/// Shows the data, one row each, scrolled so that the row at index is at the top.
	/// </summary>
	public void setData(List<ListDataBase> datas, int index)
	{
		SetRows(datas);
		SetSelectedIndex(index, 0, 13f);
	}

	/// <summary>
	/// Replaces the rows' data and redraws them; the scroll stays unless index is given.
	/// </summary>
	public virtual void UpdateData(List<ListDataBase> datas, int index = -1)
	{
		SetRows(datas);
		if (index != -1)
			SetSelectedIndex(index, 0, 13f);
	}

	/// <summary>
	/// One row a data entry; setData's datas are already rows, whatever a subclass's UpdateData takes.
	/// </summary>
	void SetRows(List<ListDataBase> datas)
	{
		while (m_items.Count < datas.Count)
		{
			GameObject row = (GameObject)Instantiate(itemPrefab, transform);
			row.transform.localPosition = new Vector3(0f, -cellHeight * m_items.Count, 0f);
			m_items.Add(row.GetComponent<ListObjectBase>());
		}
		while (m_items.Count > datas.Count)
		{
			Destroy(m_items[m_items.Count - 1].gameObject);
			m_items.RemoveAt(m_items.Count - 1);
		}
		for (int i = 0; i < datas.Count; i++)
			m_items[i].data = datas[i];
		setAllItemImgLoad();
	}

	/// <summary>
	/// Scrolls so that the row at index is at the top, with offset pixels more.
	/// </summary>
	public void SetSelectedIndex(int index, int offset, float strength)
	{
		mPanelTrans.localPosition = new Vector3(mPanelTrans.localPosition.x, cellHeight * index + offset, mPanelTrans.localPosition.z);
	}

	/// <summary>
	/// Redraws every row.
	/// </summary>
	public void setAllItemImgLoad()
	{
		foreach (ListObjectBase item in m_items)
			item.setLoad();
	}
}

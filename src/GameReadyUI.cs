using UnityEngine;

/// <summary>
/// The ready screen before a stage: the item and the friend helper taken along, and the auto start
/// that presses the start button by itself while auto-retry is on.
/// </summary>
public class GameReadyUI : MonoBehaviour
{
	public enum ShowState
	{
		ItemSelect,
		FriendSelect,
	}

	public UIButton startButton;
	public UILabel itemNameLabel;
	public AutoRetryButton autoRetryButton;
	/// <summary>
	/// Seconds the auto start waits, so the player can still stop it.
	/// </summary>
	public float autoStartTime = 3f;

	void Awake()
	{
		// The start button starts the stage picked.
		startButton.onClick.Add(new EventDelegate(() => UIMessageManager.SendUIMessage(UIMessageID.StartGame)));
	}

	void OnEnable()
	{
		// The auto-retry button shows the saved setting.
		autoRetryButton.ButtonRefresh();
	}

	public void StartAutoStart()
	{
		CancelInvoke("AutoStart");
		Invoke("AutoStart", autoStartTime);
	}

	public void StopAutoStart()
	{
		CancelInvoke("AutoStart");
	}

	void AutoStart()
	{
		EventDelegate.Execute(startButton.onClick);
	}

	/// <summary>
	/// Picks item in the list the state names: the friend or helper product is taken along into
	/// battle, an item is shown by name; null clears the pick.
	/// </summary>
	public void SelectItem(ShowState state, ListDataBase item)
	{
		if (state == ShowState.FriendSelect)
		{
			User.myInfo.equipSlot.EquipHelper(item as Entity);
			return;
		}
		ItemData itemData = null;
		if (item is Item)
			ItemTable.itemDataList.TryGetValue(((Item)item).itemId, out itemData);
		itemNameLabel.text = itemData != null ? itemData.name : string.Empty;
	}
}

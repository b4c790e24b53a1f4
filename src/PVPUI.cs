using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The PVP screen: the enemies the server matched (loaded as it opens), the player's season
/// figures and tickets, the ranking and the PVP shop once asked for, and the save of the PVP deck.
/// </summary>
public class PVPUI : MonoBehaviour
{
	public UILabel enemyLabel;
	public UILabel scoreLabel;
	public UILabel seasonLabel;
	public UILabel ticketLabel;
	public UILabel shopPointLabel;
	public UILabel rankingLabel;
	public UILabel shopLabel;

	void OnEnable()
	{
		// The lobby shows every screen until its Start hides the others.
		if (LobbyUIManager.Instance.currentState == LobbyUIManager.LobbyState.PVP)
			PVP.GetEnemyUser(ok => Refresh());
	}

	public void Refresh()
	{
		User.UserInfo me = User.myInfo;
		enemyLabel.text = string.Join("\n", PVP.enemyUsers.Values.Select(e => string.Format("{0} Lv.{1} {2}", e.fullname, e.level, e.pvpScore)));
		scoreLabel.text = me.pvpScore.ToString();
		seasonLabel.text = string.Format(LangPack.Get("remainTime"), Math.Max(0, (int)Math.Ceiling((PVP.endTime - Timef.time).TotalDays)));
		ticketLabel.text = string.Format("{0}/{1}", me.wealth.pvpTicket, me.wealth.pvpMaxTicket);
		shopPointLabel.text = me.wealth.pvpShopPoint.ToString();
		int rank = 0;
		rankingLabel.text = string.Join("\n", PVP.totalRanking.Values.OrderByDescending(u => u.pvpScore).ThenBy(u => u.id)
			.Select(u => string.Format("{0}. {1} Lv.{2} {3}", ++rank, u.fullname, u.level, u.pvpScore)));
		shopLabel.text = string.Join("\n", PVP.shopProducts.Select(p => string.Format("{0} {1} {2}", p.id, p.name, p.price)));
	}

	public void OnClickRanking()
	{
		PVP.GetTotalRank((status, data) => Refresh());
	}

	public void OnClickShop()
	{
		PVP.GetPVPShopProduct(ok => Refresh());
	}

	public void OnClickBuyProduct(int productId)
	{
		if (User.myInfo.wealth.pvpShopPoint < PVP.GetShopProductData(productId).price)
		{
			InfoPopup.ShowWarningPopup(LangPack.Get("ShortagepvpShopPoint"));
			return;
		}
		Wealth.BuyPVPProduct(productId, (status, data) =>
		{
			if (data.GetBoolean("success"))
				LobbyUIManager.Instance.Refresh();
			else
				InfoPopup.ShowWarningPopup(JSON.ErrorMessage(data));
		});
	}

	/// <summary>
	/// Sends the selected team, once it holds a unit and keeps to each window's cost, as the deck
	/// the matches use, and keeps the teams on this device.
	/// </summary>
	public void OnClickSaveDeck()
	{
		PVPSlot deck = User.myInfo.pvpSlot;
		if (!deck.LocalDataValidCheck())
			InfoPopup.ShowWarningPopup(LangPack.Get("EquippedOneUnit"));
		else if (!deck.LocalDataCostCheck())
			InfoPopup.ShowWarningPopup(LangPack.Get("PVPCostOver"));
		else
			deck.ChangeSlots(deck.currentEquipSlot, (status, data) =>
			{
				if (data == null)
					ConnectErrorPopup.Show(string.Empty);
				else if (data.GetBoolean("success"))
					deck.SaveData();
				else
					InfoPopup.ShowWarningPopup(JSON.ErrorMessage(data));
			});
	}
}

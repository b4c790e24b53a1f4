/*
 * Stores three currency amounts and raises the static On_ChangeGoods event whenever
 * SetCurrentGoods changes any of them.
 */
using UnityEngine;


public class GoodsInfo
{
	public enum GoodsType
	{
		Won = -2,
		Dollar = -1,
		GameMoney = 0,
		Cash = 1,
		FriendPoint = 2,
		OutOfIndex,
	}

	public delegate void GoodsChange(int gameMoney, int cash, int friendPoint);
	public static event GoodsChange On_ChangeGoods;

	private int[] goods = new int[3];

	/// <summary>
	/// Only GameMoney, Cash and FriendPoint map to indexes 0..2; any other value is out of range.
	/// </summary>
	public int GetCurrentGoods(GoodsType goodsType)
	{
		return goods[(int)goodsType];
	}

	public void SetCurrentGoods(int gameMoney, int cash, int friendPoint)
	{
		bool isChanged = false;

		isChanged = goods[0] != gameMoney || goods[1] != cash || goods[2] != friendPoint;
		
		goods[0] = gameMoney;
		goods[1] = cash;
		goods[2] = friendPoint;

		// Fires at most once per call, and only when at least one of the three values differs.
		if (isChanged)
		{
			if (On_ChangeGoods != null)
			{
				On_ChangeGoods(goods[0], goods[1], goods[2]);
			}
		}
	}
}

/*
 * Holds a product id and its purchase count from JSON, each stored in an SGuard.CSecureVar behind
 * its property.
 */
using UnityEngine;

public class PurchaseHistory : Entity
{
	protected SGuard.CSecureVar<int> se_productID = new SGuard.CSecureVar<int>();
	protected SGuard.CSecureVar<int> se_buyCount = new SGuard.CSecureVar<int>();

	public int productID
	{
		protected set
		{
			se_productID.Set(value);
		}

		get
		{
			return se_productID.Get();
		}
	}

	public int buyCount
	{
		protected set
		{
			se_buyCount.Set(value);
		}

		get
		{
			return se_buyCount.Get();
		}
	}

	public PurchaseHistory(JSONObject data = null) : base()
	{
		Init(data);
	}

	/// <summary>
	/// Reads data directly, so it needs a non-null JSONObject with an "id"; buyCount defaults to 0.
	/// </summary>
	public override void Init(JSONObject data)
	{
		// 고유값
		productID = data.GetInt("id");

		// 구매 횟수
		buyCount = data.GetInt("buyCount", 0);
	}

	/// <summary>
	/// Changes only the fields present in data.
	/// </summary>
	public override void Update(JSONObject data)
	{
		// 고유값
		if (data.Get("id") != null) productID = data.GetInt("id");

		// 구매 횟수
		if (data.Get("buyCount") != null) buyCount = data.GetInt("buyCount", 0);
	}
}

/// <summary>
/// One row of the products table (and of the PVP shop list the server sends, which has the same
/// shape).
/// </summary>
public class ProductData : Entity
{
	/// <summary>
	/// The first three match Wealth.WealthType star, gold and stone: a currency shortage opens the
	/// shop by casting the currency type to this enum.
	/// </summary>
	public enum ProductType
	{
		Star = 0,
		GameMoney = 1,
		Stone = 2,
		Slot,
		Package,
		Subscription,
		// Helper units for a stage; data holds their unit ids separated by '/'
		Helper,
	}

	public ProductType productType;
	public Wealth.WealthType priceType;
	public int price;
	public TakeType takeType;
	public int takePrice;
	public string SKU;
	/// <summary>
	/// Package contents as type/value pairs ("unit/3/hero/5001"), or helper unit ids ("1/2").
	/// </summary>
	public string data;
	public bool eventProduct;
	/// <summary>
	/// Purchase limit per player; 0 means none.
	/// </summary>
	public int quantity;
	public string imgName;

	// Indexed by (int)LangPack.LangType
	string[] m_name = new string[2];
	string[] m_desc = new string[2];

	public string name
	{
		get { return LangText(m_name); }
	}

	public string descript
	{
		get { return LangText(m_desc); }
	}

	public ProductData(JSONObject data)
	{
		id = data.GetInt("id");
		productType = Util.Parse<ProductType>(data.GetString("productType", string.Empty));
		priceType = Util.Parse<Wealth.WealthType>(data.GetString("priceType", string.Empty));
		price = data.GetInt("price");
		takeType = Util.Parse<TakeType>(data.GetString("takeType", TakeType.none.ToString()));
		takePrice = data.GetInt("takePrice");
		SKU = data.GetString("SKU", string.Empty);
		this.data = data.GetString("data", string.Empty);
		eventProduct = data.GetBoolean("eventProduct");
		quantity = data.GetInt("quantity");
		imgName = data.GetString("imgName", string.Empty);

		m_name[(int)LangPack.LangType.KOR] = data.GetString("name", string.Empty);
		m_name[(int)LangPack.LangType.ENG] = data.GetString("nameEng", string.Empty);
		m_desc[(int)LangPack.LangType.KOR] = data.GetString("descript", string.Empty).Replace("\\n", "\n");
		m_desc[(int)LangPack.LangType.ENG] = data.GetString("descriptEng", string.Empty).Replace("\\n", "\n");
	}

	// The current language's text, else the Korean one
	static string LangText(string[] texts)
	{
		string text = texts[(int)LangPack.langType];
		return string.IsNullOrEmpty(text) ? texts[(int)LangPack.LangType.KOR] : text;
	}
}

using Xunit;

// B1: the tables load from src/Resources and look up.
public class TableTests
{
	[Fact]
	public void TablesLoadAndLookUp()
	{
		GameConfig.Instance.Init();
		Assert.Equal(StageData.StageType.PVP, StageTable.stageDataList[4001].stageType);
		ProductData star = ProductTable.itemDataList.Find(p => p.productType == ProductData.ProductType.Star);
		Assert.Same(star, ProductTable.GetProductData(star.id));
		Assert.NotEmpty(SlotMachineTable.itemDataList);
	}

	[Fact]
	public void LangPackFollowsTheLanguageAndFallsBackToTheKey()
	{
		PlayerPrefsManager.SetLangType((int)LangPack.LangType.KOR);
		LangPack.ReloadLang();
		string kor = LangPack.Get("ConnectError");
		PlayerPrefsManager.SetLangType((int)LangPack.LangType.ENG);
		LangPack.ReloadLang();
		string eng = LangPack.Get("ConnectError");
		Assert.NotEqual(kor, eng);
		Assert.NotEqual("ConnectError", eng);
		Assert.Equal("NoSuchKey", LangPack.Get("NoSuchKey"));
		PlayerPrefsManager.SetLangType((int)LangPack.LangType.KOR);
		LangPack.ReloadLang();
	}
}

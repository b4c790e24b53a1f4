using UnityEngine;
using Xunit;

// 14.7: the language setting: ChangeLang shows the other language's texts, and the setting is kept
// in PlayerPrefs for the next start.
public class LanguageTests : ServerTest
{
	[Fact]
	public void ChangeLangShowsEnglishAndKeepsTheSetting()
	{
		SignIn();
		OpenLobby();
		try
		{
			PlayerPrefsManager.SetLangType((int)LangPack.LangType.ENG);
			UIMessageManager.SendUIMessage(UIMessageID.ChangeLang, new object[0]);
			UIMessageManager.SendUIMessage(UIMessageID.ShowPackageShop, new object[0]);
			Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<PackageProduct>() != null));
			Assert.Equal("Recruit Pack", Object.FindObjectOfType<PackageProduct>().label_Name.text);
			Assert.Equal((int)LangPack.LangType.ENG, PlayerPrefs.GetInt("LangType"));
		}
		finally
		{
			PlayerPrefsManager.SetLangType((int)LangPack.LangType.KOR);
			LangPack.ReloadLang();
		}
	}
}

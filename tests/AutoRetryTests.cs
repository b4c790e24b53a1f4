using UnityEngine;
using Xunit;

// 15.4: the auto-retry button on the lobby's ready screen.
public class AutoRetryTests : ServerTest
{
	[Fact]
	public void ButtonOnTheReadyScreenTogglesAutoRetryAndItsAutoStart()
	{
		SignIn();
		PlayerPrefsManager.IsAutoRetry = false;
		try
		{
			LobbyUIManager lobby = OpenLobby();
			Engine.Step(Engine.frameTime);
			UIMessageManager.SendUIMessage(UIMessageID.ShowGameReadyUI);
			AutoRetryButton button = Object.FindObjectOfType<AutoRetryButton>();
			Assert.Same(lobby.gameReadyUI, button.gameReadyUI);
			Assert.Equal("hero_auto_off", button.autoButton.normalSprite); // the saved setting shown
			int stars = User.myInfo.wealth.star;

			button.OnClickButton();
			Engine.Run(1f);
			button.OnClickButton(); // off before the wait is over
			Assert.False(PlayerPrefsManager.IsAutoRetry);
			Engine.Run(lobby.gameReadyUI.autoStartTime);
			Assert.Equal(stars, User.myInfo.wealth.star);

			button.OnClickButton();
			Assert.True(PlayerPrefsManager.IsAutoRetry);
			Assert.Equal("hero_auto_on", button.autoButton.normalSprite);
			// The start button presses itself: the stage starts for a star.
			Assert.True(Engine.RunUntil(() => User.myInfo.wealth.star == stars - 1));
		}
		finally
		{
			PlayerPrefsManager.IsAutoRetry = false;
		}
	}
}

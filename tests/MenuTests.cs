using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void IntroFadesThenEnglishFlagSetsLanguageAndLoadsMainMenu()
	{
		Game.Load(Scenes.First);
		EngineHost.Run(0.2f);
		Assert.InRange(Game.Drawn("Produced by WELLETIX").Alpha, 0.1f, 0.9f);
		EngineHost.Run(1.5f);
		Assert.Null(Game.Drawn("Produced by WELLETIX"));
		EngineHost.Run(1f);
		Assert.Equal(1f, Game.Drawn("englishFlag").Alpha);
		LocalizationManager.CurrentLanguage = LocalizationManager.Language.Danish;
		Game.Click(Game.Drawn("englishFlag"));
		Assert.Equal(LocalizationManager.Language.English, LocalizationManager.CurrentLanguage);
		Assert.Equal(Scenes.First, Application.loadedLevelName);
	}
}

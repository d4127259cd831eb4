using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
	[Fact]
	public void CoinDisplayShowsTheSavedLugnuts()
	{
		TestScene.Boot(() => PlayerPrefs.SetInt("lugnuts", 1234));
		GameObject display = new GameObject("Coins");
		display.AddComponent<Text>();
		display.AddComponent<CoinDisplay>();
		Assert.Equal("1234", display.GetComponent<Text>().text);
	}
}

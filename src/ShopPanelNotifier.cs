/*
 * Gives UI events methods that pick which ShopPanel screen opens on its next enable, and that play
 * a named sound effect.
 */
using UnityEngine;

public class ShopPanelNotifier : MonoBehaviour
{
	public void ShopShowPacksScreen()
	{
		ShopPanel.screenToShowOnEnable = ShopPanel.Screens.Packs;
	}

	public void ShopShowGemsScreen()
	{
		ShopPanel.screenToShowOnEnable = ShopPanel.Screens.Gems;
	}

	public void ShopShowCoinsScreen()
	{
		ShopPanel.screenToShowOnEnable = ShopPanel.Screens.Coins;
	}

	public void PlaySound(string soundName)
	{
		AudioManager.Instance.PlaySfx(soundName);
	}
}

/*
 * Runs the shop screen: switching between the packs, gems and coins screens, the purchase
 * confirmation flow and the pack purchase popup. ShopDeal.Purchase stores product IDs and
 * callbacks in the last-purchase fields and opens the confirmation panel. ConfirmPurchase then
 * shows the verifying panel and hands those values to IAPManager as a consumable or non-consumable
 * buy. On enable, the panel applies any screen requested through screenToShowOnEnable, refreshes
 * every deal and hides the packs tab when no deal is on offer.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using ALVOVIA.Platforms.SwrveManager;
using ALVOVIA.Platforms.SwrveManager.Analytics;
using Analytics = ALVOVIA.Platforms.SwrveManager.Analytics;

/// <summary>
/// Handles the shop UI.
/// </summary>
public class ShopPanel : MonoBehaviour
{
	/// <summary>
	/// Not serialized, so the Inspector cannot set it. It stays true unless other code changes it,
	/// which makes the consumable path the default in ConfirmPurchase.
	/// </summary>
	[System.NonSerialized]
	public bool lastPurchasedProductConsumable = true;

	[Header("Screens")]
	public GameObject packsScreenContainer;
	public GameObject gemsScreenContainer;
	public GameObject coinsScreenContainer;

	[Header("IAP Packs")]
	public GameObject packsTab;
	public ShopDeal[] deals;

	[Header("Popup Dialogs")]
	public GameObject verifyingPanel;
	public GameObject purchaseSuccessfulPanel; //< // NOT CURRENTLY USED
	public GameObject purchaseFailedPanel;
	public GameObject confirmationPanel;

	[Header("Pack Purchase Popup")]
	public GameObject packPurchasePopup;
	public GameObject blueprintsContainer;
	/// <summary>
	/// AddPackPopupBlueprint and ClearPackPopup use indices 0 and 1, so both arrays need at least
	/// two entries and equal lengths.
	/// </summary>
	public Image[] blueprintImages;
	public Text[] blueprintAmountLabels;
	public GameObject gemsContainer;
	public Text gemsAmountLabel;
	public GameObject coinsContainer;
	public Text coinsAmountLabel;
	public GameObject powerupsContainer;
	public GameObject powerupMagnet;
	public GameObject powerupBoost;
	public GameObject powerupPickup;

	[Header("Blueprint icons")]
	public Sprite bpIconAPB;
	public Sprite bpIconBroadside;
	public Sprite bpIconCruz;
	public Sprite bpIconDJ;
	public Sprite bpIconLouise;
	public Sprite bpIconMater;
	public Sprite bpIconMcQueen;
	public Sprite bpIconRamone;
	public Sprite bpIconRiver;
	public Sprite bpIconStorm;

	[HideInInspector]
	public string lastPurchasedProductID;
	[HideInInspector]
	public string lastPurchasedAndroidProductID;
	/// <summary>
	/// Set by ShopDeal.Purchase and invoked through IAPManager from ConfirmPurchase. A later
	/// Purchase call replaces them.
	/// </summary>
	[HideInInspector]
	public Action onLastPurchaseSuccessful;
	[HideInInspector]
	public Action<string> onLastPurchaseFailed;

	public static ShopPanel instance;

	public enum Screens
	{
		Invalid = -1,
		Packs,
		Gems,
		Coins
	}

	// Causes next enable to show whatever screen is indicated by the value of this enum
	public static Screens screenToShowOnEnable = Screens.Invalid;

    private static Dictionary<string, int> irisData;

    void Awake()
    {
        instance = this;
    }

	public void ConfirmPurchase()
	{
		Debug.Log("Confirming purchase! Consumable: " + lastPurchasedProductConsumable + ", ID: " + lastPurchasedProductID + ", Android ID: " + lastPurchasedAndroidProductID);
		confirmationPanel.SetActive(false);
		verifyingPanel.SetActive(true);
		if(lastPurchasedProductConsumable)
		{
			IAPManager.BuyConsumable(lastPurchasedProductID, lastPurchasedAndroidProductID, onLastPurchaseSuccessful, onLastPurchaseFailed);
		}
		else
		{
			// The non-consumable buy is given only the iOS product ID.
			IAPManager.BuyNonConsumable(lastPurchasedProductID, onLastPurchaseSuccessful, onLastPurchaseFailed);
		}
	}

	void OnEnable()
	{
		// The request applies once: it is reset to Invalid after use, so later enables keep
		// whichever screen was last shown.
		if(screenToShowOnEnable != Screens.Invalid)
		{
			SwitchToScreen(screenToShowOnEnable);
			screenToShowOnEnable = Screens.Invalid;
		}

		for(int i = 0; i < deals.Length; i++)
		{
			deals[i].RefreshDisplayedBundle();
		}
		// Runs after every deal has refreshed, so each container's state reflects the current
		// bundle list.
		DisablePacksIfAllBought();
		MenuLogic.instance.FTUEDisableTopBar();

		SwrveManager.instance.LogAction(new ActionAnalytics("MainNavMoreCoinsButton", "action", 0, "", "", "", "store" ));
	}

	/// <summary>
	/// Disables the packs tab if all packs are unpurchasable.
	/// </summary>
	public void DisablePacksIfAllBought()
	{
		for(int i = 0; i < deals.Length; i++)
		{
			// One visible deal container is enough to keep the packs tab.
			if(deals[i].container.activeSelf)
			{
				packsTab.SetActive(true);
				return;
			}
		}

		packsTab.SetActive(false);
		// If the packs screen was open when its tab disappears, the gems screen replaces it.
		if(packsScreenContainer.activeSelf)
		{
			SwitchToGemsScreen ();
		}
	}

	void OnDisable()
	{
		MenuLogic.instance.FTUEEnableTopBar();
	}

	public void SwitchToScreen(Screens screen)
	{
		// A valid screen leaves exactly one container active; Invalid turns all three off.
		packsScreenContainer.SetActive(screen == Screens.Packs);
		gemsScreenContainer.SetActive(screen == Screens.Gems);
		coinsScreenContainer.SetActive(screen == Screens.Coins);
	}
	public void SwitchToPacksScreen()
	{
		SwitchToScreen(Screens.Packs);
	}
	public void SwitchToGemsScreen()
	{
		SwitchToScreen(Screens.Gems);
	}
	public void SwitchToCoinsScreen()
	{
		SwitchToScreen(Screens.Coins);
	}

	// Button event methods
	public void PlaySound(string soundName)
	{
		MenuLogic.instance.PlaySound(soundName);
	}

	public void ClearPackPopup()
	{
		// Only the two blueprint slots that AddPackPopupBlueprint fills are reset.
		blueprintImages[0].gameObject.SetActive(false);
		blueprintImages[1].gameObject.SetActive(false);
		gemsContainer.SetActive(false);
		coinsContainer.SetActive(false);
		powerupsContainer.SetActive(false);
	}

	public void AddPackPopupBlueprint(string character, int amount)
	{
		Sprite icon;
		// An unknown character name throws instead of showing no icon.
		switch(character)
		{
		case "Character_APB":
			icon = bpIconAPB;
			break;
		case "Character_Broadside":
			icon = bpIconBroadside;
			break;
		case "Character_Cruz":
			icon = bpIconCruz;
			break;
		case "Character_DJ":
			icon = bpIconDJ;
			break;
		case "Character_Louise":
			icon = bpIconLouise;
			break;
		case "Character_Mater":
			icon = bpIconMater;
			break;
		case "Character_McQueen":
			icon = bpIconMcQueen;
			break;
		case "Character_Ramone":
			icon = bpIconRamone;
			break;
		case "Character_RiverScott":
			icon = bpIconRiver;
			break;
		case "Character_JacksonStorm":
			icon = bpIconStorm;
			break;
		default:
			throw new UnityException("Unhandled character '" + character + "' for blueprint icon");
		}

		if(blueprintImages.Length != blueprintAmountLabels.Length)
		{
			throw new UnityException("Sizes of 'Blueprint Images' and 'Blueprint Amount Labels' do not match in the Inspector");
		}

		// Slot 0 fills first, and every later blueprint writes to slot 1. A third blueprint in one
		// pack therefore replaces the second.
		if(!blueprintImages[0].gameObject.activeSelf)
		{
			blueprintImages[0].sprite = icon;
			blueprintAmountLabels[0].text = "x" + amount;
			blueprintImages[0].gameObject.SetActive(true);
		}
		else
		{
			blueprintImages[1].sprite = icon;
			blueprintAmountLabels[1].text = "x" + amount;
			blueprintImages[1].gameObject.SetActive(true);
		}
	}
}

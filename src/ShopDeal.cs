/*
 * Shows one shop bundle and runs its purchase. RefreshDisplayedBundle looks up bundleId among the
 * bundles CarsIAPManager offers and hides the container if it is absent. Otherwise it fills the
 * art, the name, a contents list and the localized price from BundleCosts. The price is redrawn
 * each time IAPManager reports its product list while the component is enabled. Purchase passes
 * the product IDs and this deal's callbacks to ShopPanel. On success each item is granted to
 * Inventory and shown in the pack popup, the purchase is counted in PlayerPrefs, and the shop is
 * refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using ALVOVIA.Platforms.SwrveManager;
using ALVOVIA.Platforms.SwrveManager.Analytics;

/// <summary>
/// Handles one deals within the shop UI.
/// </summary>
public class ShopDeal : MonoBehaviour 
{
	[Header("Hierarchy")]
	public Text costText;
	public Text nameText;
	public Image image1;
	public Image image2;
	public GameObject container; ///< Parent object. Disabled if this pack is not available for purchase.
	public Text contentsText; ///< Item contents.
	
	[Header("Functionality")]
	public string bundleId = "StarterPack";
	
	/// <summary>
	/// Set by RefreshDisplayedBundle only when the bundle is available. UpdateCostText, Purchase
	/// and the purchase callbacks all read it, so they depend on an earlier successful refresh.
	/// </summary>
	private BundleCosts.BundleInfo bundleInfo;
	/// <summary>
	/// Captured on the first refresh, before any font swap, so later refreshes can restore it.
	/// </summary>
	private Font contentsTextOrigFont; ///< Original font for 'Contents' label, for reverting when LocManager.IsAsianLanguage() == false
	
	void OnEnable()
	{
		RefreshDisplayedBundle();
		// Registering after the first refresh lets a product list that arrives late update the
		// price. The matching removal in OnDisable stops callbacks to a disabled deal.
		IAPManager.onProductListObtained.Add(UpdateCostText);
	}
	
	void OnDisable()
	{
		IAPManager.onProductListObtained.Remove(UpdateCostText);
	}
	
	/// <summary>
	/// Updates this deal's displayed data, according to the currently available bundles defined in CarsIAPManager.
	/// </summary>
	public void RefreshDisplayedBundle()
	{
		if(contentsTextOrigFont == null)
		{
			contentsTextOrigFont = contentsText.font;
		}
		
		// A hidden container is the signal that ShopPanel.DisablePacksIfAllBought checks when it
		// decides whether the packs tab stays visible.
		if(!CarsIAPManager.instance.bundlesToDisplay.ContainsKey(bundleId))
		{
			container.SetActive(false);
			return;
		}
		
		// The bundle is found in two steps: bundleId gives a key from bundlesToDisplay, and that
		// key indexes BundleCosts.database.
		bundleInfo = BundleCosts.database[CarsIAPManager.instance.bundlesToDisplay[bundleId]];
		
		//Images
		if(image1)
		{
			// The texture becomes a sprite that covers the whole texture with a centred pivot. If
			// loading yields no Texture2D, the current sprite is kept.
			Texture2D texture = AssetBundleLoader.Instance.LoadTutorialAsset(bundleInfo.uiArtBundle, bundleInfo.uiArtSprite1, false) as Texture2D;
			if(texture != null)
			{
				image1.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
		}
		else
		{
			image1.gameObject.SetActive(false);
		}
		
		// The second image is filled only when the bundle names a second sprite; otherwise it is
		// hidden.
		if(image2 && !string.IsNullOrEmpty(bundleInfo.uiArtSprite2))
		{
			Texture2D texture = AssetBundleLoader.Instance.LoadTutorialAsset(bundleInfo.uiArtBundle, bundleInfo.uiArtSprite2, false) as Texture2D;
			if(texture != null)
			{
				image2.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
		}
		else
		{
			image2.gameObject.SetActive(false);
		}
		
		//Name
		if(nameText)
		{
			nameText.text = LocManager.Instance.Get(bundleInfo.locDocIndex);
		}
		
		//Contents
		string contents = string.Empty;
		// The first pass counts powerup entries (Boost, Magnet, Pickup) so the single combined
		// powerup line can print the total. In the second pass, powerupCount tracks how many of
		// them have been reached.
		int powerupCount = 0;
		int newPowerupAmount = 0;
		for(int i = 0; i < bundleInfo.itemTypes.Length; i++)
		{
			if(bundleInfo.itemTypes[i] == BundleCosts.ItemType.Boost || bundleInfo.itemTypes[i] == BundleCosts.ItemType.Magnet || bundleInfo.itemTypes[i] == BundleCosts.ItemType.Pickup)
			{
				newPowerupAmount++;
			}
		}
		for(int i = 0; i < bundleInfo.itemTypes.Length; i++)
		{
			// Get the item name and amount we're granting
			int itemNameLocID = -1, carDescLocID = -1;
			// Maps each item type to a localization ID for its name and, for blueprint types, one
			// for the car. Types not listed leave both IDs at -1.
			switch(bundleInfo.itemTypes[i])
			{
			case BundleCosts.ItemType.BlueprintsRandom:
				itemNameLocID = 138;
				carDescLocID = 518;
				break;
			case BundleCosts.ItemType.BlueprintsDJ:
				itemNameLocID = 138;
				carDescLocID = LocTerm.CHARACTER_DJ;
				break;
			case BundleCosts.ItemType.BlueprintsCruz:
				itemNameLocID = 138;
				carDescLocID = LocTerm.CHARACTER_CRUZ;
				break;
			case BundleCosts.ItemType.BlueprintsStorm:
				itemNameLocID = 138;
				carDescLocID = LocTerm.CHARACTER_JACKSON_STORM;
				break;
			case BundleCosts.ItemType.BlueprintsRiver:
				itemNameLocID = 138;
				carDescLocID = LocTerm.CHARACTER_LIGHTNING_MCQUEEN_RIVERSCOTT;
				break;
			case BundleCosts.ItemType.BlueprintsLouise:
				itemNameLocID = 138;
				carDescLocID = LocTerm.CHARACTER_SHARKTEETH;
				break;
			case BundleCosts.ItemType.Coins:
				itemNameLocID = 75;
				break;
			case BundleCosts.ItemType.Gems:
				itemNameLocID = 76;
				break;
			case BundleCosts.ItemType.Boost:
			case BundleCosts.ItemType.Magnet:
			case BundleCosts.ItemType.Pickup:
				itemNameLocID = 480;
				powerupCount++;
				break;
			default:
				break;
			}
			// Add a line to the list; all powerups share a single line
				if(bundleInfo.itemTypes[i] == BundleCosts.ItemType.Boost || bundleInfo.itemTypes[i] == BundleCosts.ItemType.Magnet || bundleInfo.itemTypes[i] == BundleCosts.ItemType.Pickup) 
				{
					// Only the first powerup entry writes a line. For item types [Coins, Boost,
					// Magnet], newPowerupAmount is 2, and the line "2 x ..." is written once, when
					// Boost is reached. It counts entries, not quantities.
					if(powerupCount == 1)
						contents += newPowerupAmount.ToString() + " x " + LocManager.Instance.Get(itemNameLocID) + '\n';
				}
				else if(bundleInfo.itemTypes[i] == BundleCosts.ItemType.Gems || bundleInfo.itemTypes[i] == BundleCosts.ItemType.Coins)
				{
					// Coins and gems print their quantity with group separators and no "x"; for
					// example, 1500 becomes "1,500" under an English culture.
					contents += string.Format("{0:n0} {1}\n", bundleInfo.quantities[i], LocManager.Instance.Get(itemNameLocID));
				}
				else
				{
					// All other types, including every blueprint type, print the quantity, the
					// item name and the car description in brackets.
					contents += bundleInfo.quantities[i].ToString() + " x " + LocManager.Instance.Get(itemNameLocID) + " (" + LocManager.Instance.Get(carDescLocID) + ")\n";
				}
		}
		contentsText.text = contents;
		
		//Use the default font, unless in an Asian language
		if(LocManager.Instance.IsAsianLanguage())
		{
			contentsText.font = LocManager.Instance.ExtraSupportFont;
		}
		else
		{
			contentsText.font = contentsTextOrigFont;
		}
		
		// Called here and from the product-list callback, so a price that is already known shows
		// at once.
		UpdateCostText();
	}
	
	/// <summary>
	/// Updates the cost.
	/// </summary>
	private void UpdateCostText()
	{
		if(costText)
		{
			// Both store product IDs are passed, and IAPManager works out which one to price.
			costText.text = IAPManager.GetCostText(bundleInfo.productIDiOS, bundleInfo.productIDAndroid);
		}
	}
	
	public void Purchase()
	{
		// Nothing is bought here. The IDs and this deal's callbacks are stored on ShopPanel, and
		// ShopPanel.ConfirmPurchase uses them once the player confirms. Each call overwrites the
		// previous pending purchase.
		ShopPanel.instance.confirmationPanel.SetActive(true);
		ShopPanel.instance.lastPurchasedProductID = bundleInfo.productIDiOS;
		ShopPanel.instance.lastPurchasedAndroidProductID = bundleInfo.productIDAndroid;
		ShopPanel.instance.onLastPurchaseSuccessful = PurchaseSuccess;
		ShopPanel.instance.onLastPurchaseFailed = PurchaseFailure;

		//Swrve
		if(SwrveManager.instance != null)
		{
			SwrveManager.instance.LogNavigationAction(new NavigationActionAnalytics(bundleInfo.productIDiOS, "store"));
		}
	}
	
	private void PurchaseSuccess()
	{
		// Clearing the popup first resets its slots and containers, so only this bundle's items
		// appear.
		ShopPanel.instance.verifyingPanel.SetActive(false);
		ShopPanel.instance.ClearPackPopup();
		for(int i = 0; i < bundleInfo.itemTypes.Length; i++)
		{
			int amount = bundleInfo.quantities[i];
			switch(bundleInfo.itemTypes[i])
			{
				case BundleCosts.ItemType.Coins:
					Inventory.AddLugnuts(amount, "bundle purchase", true);
					ShopPanel.instance.coinsAmountLabel.text = string.Format("x{0:n0}", amount);
					ShopPanel.instance.coinsContainer.SetActive(true);
					break;
				case BundleCosts.ItemType.Gems:
					Inventory.AddLightningBolts(amount, "bundle purchase");
					ShopPanel.instance.gemsContainer.SetActive(true);
					ShopPanel.instance.gemsAmountLabel.text = "x" + amount;
					break;
				case BundleCosts.ItemType.BlueprintsRandom:
                    // The random grant returns the chosen character name. AddPackPopupBlueprint
                    // must recognise that name, or it throws.
                    string name = Inventory.AddBlueprintsToRandomCar(bundleId, amount, "bundle purchase");
                    ShopPanel.instance.AddPackPopupBlueprint(name, amount);
					break;
				case BundleCosts.ItemType.BlueprintsDJ:
					Inventory.AddBlueprints("Character_DJ", amount, "bundle purchase");
					ShopPanel.instance.AddPackPopupBlueprint("Character_DJ", amount);
					break;
				case BundleCosts.ItemType.BlueprintsCruz:
					Inventory.AddBlueprints("Character_Cruz", amount, "bundle purchase");
					ShopPanel.instance.AddPackPopupBlueprint("Character_Cruz", amount);
					break;
				case BundleCosts.ItemType.BlueprintsStorm:
					Inventory.AddBlueprints("Character_JacksonStorm", amount, "bundle purchase");
					ShopPanel.instance.AddPackPopupBlueprint("Character_JacksonStorm", amount);
					break;
				case BundleCosts.ItemType.BlueprintsRiver:
					Inventory.AddBlueprints("Character_RiverScott", amount, "bundle purchase");
					ShopPanel.instance.AddPackPopupBlueprint("Character_RiverScott", amount);
					break;
				case BundleCosts.ItemType.BlueprintsLouise:
					Inventory.AddBlueprints("Character_Louise", amount, "bundle purchase");
					ShopPanel.instance.AddPackPopupBlueprint("Character_Louise", amount);
					break;
				case BundleCosts.ItemType.Magnet:
					Inventory.AddMagnetBoosts(amount, "bundle purchase");
					ShopPanel.instance.powerupsContainer.SetActive(true);
					break;
				case BundleCosts.ItemType.Boost:
					Inventory.AddNOSBoosts(amount, "bundle purchase");
					ShopPanel.instance.powerupsContainer.SetActive(true);
					break;
				case BundleCosts.ItemType.Pickup:
					Inventory.AddPickupBoosts(amount, "bundle purchase");
					ShopPanel.instance.powerupsContainer.SetActive(true);
					break;
				default:
					Debug.LogError("Unhandled/unrecognised purchased item type '" + bundleInfo.itemTypes[i] + "'");
					break;
			}
		}
		ShopPanel.instance.packPurchasePopup.SetActive(true);
		
		// A purchase count is kept per product, keyed by "purchasesOf" plus the iOS ID. It goes
		// from 0 to 1 on the first purchase.
		int purchaseCount = PlayerPrefs.GetInt("purchasesOf" + bundleInfo.productIDiOS, 0);
		PlayerPrefs.SetInt("purchasesOf" + bundleInfo.productIDiOS, purchaseCount + 1);
		
		Inventory.SaveInventory();
		// The manager recomputes the available bundles before this deal refreshes, so the refresh
		// sees the new list and may hide the deal. The packs tab is then checked again.
		CarsIAPManager.instance.RefreshDisplayedBundles();
		RefreshDisplayedBundle();
		ShopPanel.instance.DisablePacksIfAllBought();
	}
	
	private void PurchaseFailure(string error)
	{
		Debug.LogError("Purchase of " + bundleInfo.productIDiOS + " failed: " + error);
		ShopPanel.instance.verifyingPanel.SetActive(false);
		ShopPanel.instance.purchaseFailedPanel.SetActive(true);
	}
}

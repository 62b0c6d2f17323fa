/*
 * Registers every product ID as a consumable with Unity Purchasing and takes the store's
 * callbacks. Once OnInitialized stores the controller, the buy methods start purchases by product
 * index. ProcessPurchase maps the bought ID back to its index and sends the matching reward or
 * close messages.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using com.ootii.Messages;

/// <summary>
/// The in-app purchases: products 0 to 5 are the gold packs, 6 the special offer and 7 the starter pack.
/// StringtempCurrency holds their price texts once the store is initialized.
/// </summary>
public class IAP_Script : MonoBehaviour, IStoreListener
{
	public string[] productIDs;
	public int[] goldPacks; // gold of packs 0 to 5, as the shop sends it with OnBuyChips
	/// <summary>
	/// Empty until OnInitialized replaces it with one localized price per product, in productIDs
	/// order.
	/// </summary>
	public string[] StringtempCurrency = new string[0];
	IStoreController storeController;

	void Start()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for (int i = 0; i < productIDs.Length; i++)
		{
			builder.AddProduct(productIDs[i], ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	void OnEnable()
	{
		MessageDispatcher.AddListener("OnBuyChips", OnBuyChips, true);
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnBuyChips", OnBuyChips, true);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		string[] prices = new string[productIDs.Length];
		for (int i = 0; i < productIDs.Length; i++)
		{
			prices[i] = controller.products.WithID(productIDs[i]).metadata.localizedPriceString;
		}
		StringtempCurrency = prices;
	}

	void OnBuyChips(IMessage rMessage)
	{
		// The data is the pack's gold, not its index. IndexOf finds the first pack with that gold
		// and buys the product at the same index.
		storeController.InitiatePurchase(productIDs[System.Array.IndexOf(goldPacks, (int)rMessage.Data)]);
	}

	public void OnBuySpecialOffer()
	{
		storeController.InitiatePurchase(productIDs[6]);
	}

	public void OnBuyStarterPack()
	{
		storeController.InitiatePurchase(productIDs[7]);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		int index = System.Array.IndexOf(productIDs, e.purchasedProduct.definition.id);
		if (index < 6)
		{
			// Cast to double because MoneyManager.OnIncrementGold unboxes the data as a double.
			MessageDispatcher.SendMessage(this, "OnIncrementGold", (double)goldPacks[index], 0);
		}
		else if (index == 6)
		{
			MessageDispatcher.SendMessage(this, "OnCloseSpecialOffer", 0, 0);
		}
		else
		{
			MessageDispatcher.SendMessage(this, "OnSuccessBuyStarterPack", 0, 0);
			MessageDispatcher.SendMessage(this, "OnCloseStarterPack", 0, 0);
		}
		// Complete tells Unity Purchasing the consumable has been delivered.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(product.definition.id + " not bought: " + failureReason);
	}
}

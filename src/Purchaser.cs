using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

/// <summary>
/// Bridges Unity IAP: it registers the products, starts purchases and restores, and applies
/// delivered products to player data.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Static so the store connection is shared by every instance and outlives this component. Init
	/// skips setup once it is set.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	// Product identifiers for all products capable of being purchased: 
	// "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
	// counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
	// also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

	// General product identifiers for the consumable, non-consumable, and subscription products.
	// Use these handles in the code to reference which product to purchase. Also use these values 
	// when defining the Product Identifiers on the store.
	public static string kProductIDConsumable = "consumable";
	public static string kProductIDRemoveAds = "com.melnoza.foolball.removeads";
	public static string kProductIDWerewolf = "com.melnoza.foolball.werewolf";
	public static string kProductIDChampion = "com.melnoza.foolball.champion";
	public static string kProductIDSubscription = "subscription"; 

	// Apple App Store-specific product identifier for the subscription product.
	private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

	// Google Play Store-specific product identifier subscription product.
	private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original"; 

	/// <summary>
	/// Callback for the current non-consumable purchase. A later BuyNonConsumable call replaces it
	/// before the earlier purchase reports back.
	/// </summary>
	Action method;
	Action successCallBackMethod;
	Action failureCallBackMethod;

	void Start()
	{
	}

	public void Init()
    {
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
	}

	public void InitializePurchasing() 
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Add the non-consumable products to sell / restore by way of their identifiers.
		builder.AddProduct(kProductIDRemoveAds, ProductType.NonConsumable);
		// These ids must match the store entries exactly; ProcessPurchase compares them ordinally.
		builder.AddProduct(kProductIDWerewolf, ProductType.NonConsumable);
		builder.AddProduct(kProductIDChampion, ProductType.NonConsumable);

		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}


	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Requires initialization: m_StoreController is null until OnInitialized runs, and an id that
	/// was never registered has no product.
	/// </summary>
	public string GetLocalizedPrice(string productId)
    {
		return m_StoreController.products.WithID(productId).metadata.localizedPriceString.ToString();
    }

	public void BuyConsumable()
	{
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDConsumable);
	}

	public void BuyNonConsumable(string productId, Action callBackMethod = null)
	{
		method = callBackMethod;
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(productId);
	}

	public void BuySubscription()
	{
		// Buy the subscription product using its the general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDSubscription);
	}

	void BuyProductID(string productId)
	{
		// If Purchasing has been initialized ...
		if (IsInitialized())
		{
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			Product product = m_StoreController.products.WithID(productId);

			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
				// asynchronously.
				m_StoreController.InitiatePurchase(product);
			}
			// Otherwise ...
			else
			{
				// ... report the product look-up failure situation  
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		// Otherwise ...
		else
		{
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
			// retrying initiailization.
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}


	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases(Action successCallBack, Action failureCallBack)
	{
		// The callbacks are stored even when a restore cannot start. When not initialized, or off
		// Apple platforms, neither is ever invoked.
		successCallBackMethod = successCallBack;
		failureCallBackMethod = failureCallBack;

		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

				// result only reports that the restore request finished. The restored products
				// themselves arrive through ProcessPurchase.
				if(result)
                {
					successCallBackMethod();
                } else
                {
					failureCallBackMethod();
                }
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}


	//  
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}


	/// <summary>
	/// Every branch returns Complete, so the store treats each delivery as finished and will not
	/// resend it on the next launch. Player data must therefore be saved before returning.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// A consumable product has been purchased by this user.
		if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}
		// Or ... a non-consumable product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDRemoveAds, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// Also grants the prize of every watchAd mission directly, without GivePrize, so no
			// achievement report or analytics event is sent for those characters.
			Toolbox.Instance.playerDataObject.adsRemoved = true;
			
			/// Find if the player has watch ad mission and set those to completed
			for (int i = 0; i < Toolbox.Instance.missionData.missions.Count; i++)
			{
				if (((Mission)Toolbox.Instance.missionData.missions[i]).missionType == Mission.MissionType.watchAd)
				{
					string characterName = ((Mission)Toolbox.Instance.missionData.missions[i]).prizeCharacterName;

					bool alreadyAwarded = false;
					for (int k = 0; k < Toolbox.Instance.playerDataObject.achievedCharacters.Count; k++)
					{
						if (Toolbox.Instance.playerDataObject.achievedCharacters[k].Equals(characterName))
						{
							alreadyAwarded = true;
						}
					}
					if (!alreadyAwarded)
					{
						Toolbox.Instance.playerDataObject.achievedCharacters.Add(characterName);
					}
				}
			}

			// One save covers both the ads flag and any characters granted above.
			SaveLoad.Save();
		}
		// Or ... the werewolf character has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDWerewolf, StringComparison.Ordinal))
		{
			// Saved before the callback runs, so the callback sees the character already stored.
			Toolbox.Instance.playerDataObject.achievedCharacters.Add("werewolf");
			SaveLoad.Save();

			if(method != null)
				method();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDChampion, StringComparison.Ordinal))
		{
			Toolbox.Instance.playerDataObject.achievedCharacters.Add("champion");
			SaveLoad.Save();

			if (method != null)
				method();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}
		// Or ... an unknown product has been purchased by this user.
		else 
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}


	/// <summary>
	/// The stored callback is not invoked on failure, so a caller waiting on it gets no signal.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
			product.definition.storeSpecificId, failureReason));
	}
}

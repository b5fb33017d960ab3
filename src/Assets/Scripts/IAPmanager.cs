using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;
using System.Collections.Generic;

using System;


public class IAPmanager : MonoBehaviour, IStoreListener {
	//Singleton
	public static IAPmanager instance;

    private IStoreController m_StoreController; // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    	public string purchaseId;

//Characters in game (ID)
	public static string[] characters = new string[] {
		"char01",
 		"char02",
		"char03",
		"char04",
		"char05",
		"char06",
		"char07",
		"char08",
		"char09",
		"char10",
		"char11",
		"char12"};

	//PACKS
	static public string[] characterPacks = new string[] {
		"dancerPack"};

	public static string characterToPurchase;
    
    
	static System.Action<bool> lm;

    void Awake()
    {
    	instance = this;
    }


    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (!IsInitialized())
        {
            // Begin to configure our connection to Purchasing
            Initialize();
        }
    }


    public void Initialize() {
        // If we have already connected to Purchasing ...
        if (IsInitialized()) {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier.

        if (characters.Length > 0) {
        	for (int i = 0; i < characters.Length; i++) {
        		builder.AddProduct (characters [i], ProductType.NonConsumable);
        	}
        }

        UnityPurchasing.Initialize(this, builder);
    }


    public bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


//Shows price in text
	public string characterPrice(int characterNumber) {
  		//returns metadata.localizedPriceString
		return m_StoreController.products.WithID (characters [characterNumber]).metadata.localizedPriceString;
	}			


//BUY CHAR
	public void PurchaseCharacter () {
		// Save the Id of the IAP purchased
		purchaseId = characterToPurchase;

		// Execute Purchase
		Purchase (characterToPurchase);
	}


    public void Purchase(string productId)
    {
        // If Purchasing has been initialized ...
    
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase) { 
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product); 
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {               
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized."); 
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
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
            // the Action<bool> below, and Purchasing will not purchase anything.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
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


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, args.purchasedProduct.definition.id, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            //Execute Unlock Fuction
            Unlock (args.purchasedProduct.definition.id);
        }
        // Or ... an unknown product has been purchased by this user.
        else 
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }


        return PurchaseProcessingResult.Complete;
    }


//METODO PARA DETECTAR ERROR PURCHASE
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

//UNLOCK CHARACTER AFTER BUY
    public void Unlock (string productId)  {
        //GUARDAR DATA UNLOCK
        PlayerPrefs.SetInt (productId, 1);

        if( SelectCharacter.manager != null){
					SelectCharacter.manager.SelectThis(SelectCharacter.currentSelectedCharacter);
					SelectCharacter.manager.characterChecks [SelectCharacter.currentSelectedCharacter].SetActive (true);
        }

    	//ANALYTICS
    	string eventName = "Character_Unlocked";

		Dictionary<string,object> parameters = new Dictionary<string, object>( );
        parameters.Add("real_money", true);

        //CREATE EVENT
		Analytics.CustomEvent(eventName, parameters);
    }


}

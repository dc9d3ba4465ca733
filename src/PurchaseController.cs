using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class PurchaseController : MonoBehaviour, IStoreListener{
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
	public static PurchaseController instance;
	
	
	public void Awake()
	{
		DontDestroyOnLoad(this);
		
		if(FindObjectsOfType(GetType()).Length > 1)
		{
			Destroy(gameObject);
		}
		
		instance = this;
	}
    void Start()
    {
        
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        
 
        ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();
        foreach (ProductCatalogItem item in catalog.allProducts)
        {
            if (item.allStoreIDs.Count > 0)
            {
                var ids = new IDs();
                foreach (var storeID in item.allStoreIDs)
                {
                    ids.Add(storeID.id, storeID.store);
                }
                builder.AddProduct(item.id, item.type, ids);
            }
            else
            {
                builder.AddProduct(item.id, item.type);
            }
        }



        UnityPurchasing.Initialize(this, builder);
    }


    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    public string GetLocalizedPriceForProductId(string productId) {
	    if (m_StoreController.products.WithID(productId) != null){
			Debug.Log("GetLocalizedPriceForProductId:" + m_StoreController.products.WithID(productId).metadata.localizedPriceString);
			return m_StoreController.products.WithID(productId).metadata.localizedPriceString;
	    }
		return String.Empty;
	}
    public void BuyProductId(string productId){
	  	
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            
            if (product != null && product.availableToPurchase) {

                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            } else {

                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                return;
            
            }
        } else{

			Debug.Log("BuyProductID FAIL. Not initialized.");
            return;

        }
		
	}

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
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions){


        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        foreach (Product sod in controller.products.all) {
            if(sod.hasReceipt && IsReceiptValid(sod.receipt)){
				GameObject.Find("GroupGlobal").SendMessage("PurchaseVerified", (object)sod.definition.id);
			}
        }
		
	}

	
	private bool IsReceiptValid(string receipt){
		// Unity IAP's validation logic is only included on these platforms.
		#if UNITY_ANDROID || UNITY_IOS || UNITY_STANDALONE_OSX
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
                                                   AppleTangle.Data(),
                                                   Application.identifier);
		try {
			validator.Validate(receipt);
		} catch (IAPSecurityException) {
			Debug.Log("Invalid receipt.");
			return false;
		}
		#endif
		return true;
	}

	public void OnInitializeFailed(InitializationFailureReason error){

		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);			

	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args){
		

		Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

		
		var validPurchase = true;
		
		// Unity IAP's validation logic is only included on these platforms.
		#if UNITY_ANDROID || UNITY_IOS || UNITY_STANDALONE_OSX

		// Prepare the validator with the secrets we prepared in the Editor
        // obfuscation window.
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
                                                   AppleTangle.Data(),
                                                   Application.identifier);
		
        try {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
			
            
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result) {

                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);



            }
        } catch (IAPSecurityException) {
            Debug.Log("Invalid receipt.");
            validPurchase = false;
        }
        
		#endif
		if (validPurchase) {

			GameObject.Find("GroupGlobal").SendMessage("PurchaseCompleted", (object)args.purchasedProduct.definition.id);
			
		} else {

			
			GameObject.Find("GroupGlobal").SendMessage("PurchaseFailed", (object)PurchaseFailureReason.SignatureInvalid);

		}
		
		return PurchaseProcessingResult.Complete;

	}
	
	
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason){
        
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));


		GameObject.Find("GroupGlobal").SendMessage("PurchaseFailed", (object)failureReason.ToString());



    }
	

}

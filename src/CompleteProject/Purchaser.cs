using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

		private SetGoogleAnalytics GA;

        //Действие к purchase
        static private System.Action<bool> ko;

        // Product identifiers for all products capable of being purchased: 
        // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
        // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
        // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

        // General product identifiers for the consumable, non-consumable, and subscription products.
        // Use these handles in the code to reference which product to purchase. Also use these values 
        // when defining the Product Identifiers on the store. Except, for illustration purposes, the 
        // kProductIDSubscription - it has custom Apple and Google identifiers. We declare their store-
        // specific mapping to Unity Purchasing's AddProduct, below.
        public static string kProductIDConsumable = "consumable";
        public static string kProductIDNonConsumable = "nonconsumable";
        public static string kProductIDSubscription = "subscription";
        public static string kAndroidTestPurchased = "android.test.purchased";

        public static string kProductIDPrompt10 = "prompt10a";
        public static string kProductIDPrompt35 = "prompt35";
        public static string kProductIDPrompt65 = "prompt65";
        public static string kProductIDPromptUnlim = "promptunlim"; 
        public static string kProductIDUnlimAds = "unlimads";
        public static string kProductIDAdDelete = "addelete";
        public static string kProductIDPack3 = "pack3";
        public static string kProductIDBuyLevels = "buylevels";

        // Apple App Store-specific product identifier for the subscription product.
        private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

        // Google Play Store-specific product identifier subscription product.
        private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";


        void Start()
        {

            // If we haven't set up the Unity Purchasing reference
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

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            builder.AddProduct(kProductIDConsumable, ProductType.Consumable);
            builder.AddProduct(kAndroidTestPurchased, ProductType.Consumable);

            builder.AddProduct(kProductIDPrompt10, ProductType.Consumable);
            builder.AddProduct(kProductIDPrompt35, ProductType.Consumable);
            builder.AddProduct(kProductIDPrompt65, ProductType.Consumable);
            builder.AddProduct(kProductIDBuyLevels, ProductType.Consumable);
            builder.AddProduct(kProductIDPromptUnlim, ProductType.Consumable);
            builder.AddProduct(kProductIDUnlimAds, ProductType.Consumable);
            builder.AddProduct(kProductIDAdDelete, ProductType.Consumable);
            builder.AddProduct(kProductIDPack3, ProductType.Consumable);

            // Continue adding the non-consumable product.
            builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);

            // And finish adding the subscription product. Notice this uses store-specific IDs, illustrating 
            // if the Product ID was configured differently between Apple and Google stores. Also note that
            // one uses the general kProductIDSubscription handle inside the game - the store-specific IDs 
            // must only be referenced here. 
            builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs{
                {kProductNameAppleSubscription, AppleAppStore.Name},
                {kProductNameGooglePlaySubscription, GooglePlay.Name},
            });

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
            
			GA = GameObject.Find ("GAv4").GetComponent<SetGoogleAnalytics> ();
        }


        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        //Покупка consumable продукта
        public void BuyConsumable()
        {
            BuyProductID (kProductIDConsumable);
        }

        //Покупка non consumable продукта
        public void BuyNonConsumable()
        {
            BuyProductID (kProductIDNonConsumable);
        }

        //Покупка подписки
        public void BuySubscription()
        {
            BuyProductID (kProductIDSubscription);
        }

        //Покупка Test Purchased продукта
        public void BuyAndroidTestPurchased()
        {
            BuyProductID (kAndroidTestPurchased);
        }




        //Покупка consumable продукта, увеличивающего количество намеков на 10
        public void BuyPrompt10()
        {
			BuyProductID (kProductIDPrompt10);
        }

		//Покупка consumable продукта, увеличивающего количество намеков на 35
		public void BuyPrompt35()
		{
            BuyProductID (kProductIDPrompt35);
		}

		//Покупка consumable продукта, увеличивающего количество намеков на 65
		public void BuyPrompt65()
		{
		    BuyProductID (kProductIDPrompt65);
		}

        //покупка consumable продукта, увеличивающего количество намеков до бесконечности
        public void BuyPromptUnlim()
        {
            BuyProductID(kProductIDPromptUnlim);
        }

		//покупка бесконечных намеков и устранения реклмы
		public void BuyUnlimAds()
		{
			BuyProductID (kProductIDUnlimAds);
		}

		//покупка устранения рекламы
		public void BuyAdDelete()
		{
			BuyProductID (kProductIDAdDelete);
		}

		//покупка дополнительных уровней
		public void BuyLevels()
		{
			BuyProductID (kProductIDBuyLevels);
		}
		//покупка пакета 3
		public void BuyPack3()
		{
			BuyProductID (kProductIDPack3);
		}

        //Покупка продукта по id
        private void BuyProductID(string productId)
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
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // asynchronously.
                    // Notice how we use the general product identifier in spite of this ID being mapped to
                    // custom store-specific identifiers above.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }


        //Восстановить покупки на устройстве (для iOS)
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				apple.RestoreTransactions((result) => {
                    Debug.Log("RestorePurchases continuing: " + result +". If no further messages, no purchases available to restore.");
					});
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        //
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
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
            // A consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            //Покупка consumable продукта, увеличивающего количество намеков на 10
            else if (String.Equals (args.purchasedProduct.definition.id, kProductIDPrompt10, StringComparison.Ordinal)) {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                int count = PlayerPrefs.GetInt ("CountPrompt", 0);
				if (count != -1) {
					count += 10;
					PlayerPrefs.SetInt ("CountPrompt", count);
					GameObject.Find ("CountPromptShop").GetComponent<UILabel> ().text = count.ToString ();
				}
				GA.SendPurchase ("10 Hints", "1.99$");
				GA.SendTransaction (args.purchasedProduct.transactionID, args.purchasedProduct.metadata.localizedTitle, args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode);
            } else if (String.Equals (args.purchasedProduct.definition.id, kProductIDPrompt35, StringComparison.Ordinal)) {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                int count = PlayerPrefs.GetInt ("CountPrompt", 0);
				if (count != -1) {
					count += 35;
					PlayerPrefs.SetInt ("CountPrompt", count);
					GameObject.Find ("CountPromptShop").GetComponent<UILabel> ().text = count.ToString ();
				}
				GA.SendPurchase ("35 Hints", "4.99$");
				GA.SendTransaction (args.purchasedProduct.transactionID, args.purchasedProduct.metadata.localizedTitle, args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode);
            } else if (String.Equals (args.purchasedProduct.definition.id, kProductIDPrompt65, StringComparison.Ordinal)) {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                int count = PlayerPrefs.GetInt ("CountPrompt", 0);
				if (count != -1) {
					count += 65;
					PlayerPrefs.SetInt ("CountPrompt", count);
					GameObject.Find ("CountPromptShop").GetComponent<UILabel> ().text = count.ToString ();
				}
				GA.SendPurchase ("65 Hints", "7.99$");
				GA.SendTransaction (args.purchasedProduct.transactionID, args.purchasedProduct.metadata.localizedTitle, args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode);
            } else if  (String.Equals (args.purchasedProduct.definition.id, kProductIDPromptUnlim, StringComparison.Ordinal)) {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				PlayerPrefs.SetInt ("CountPromptBeforeUseUnlim", PlayerPrefs.GetInt("CountPrompt", 0));
				PlayerPrefs.SetInt ("dateUnlim", AdManager.Instance.GetCurrentDate ());
				PlayerPrefs.SetInt ("timerSet", 1);
				PlayerPrefs.SetInt ("CountPrompt", -1);
				EventManager.TriggerEvent ("stop_unlim_prompts");
				GA.SendPurchase ("Unlimited Hints", "3.99$");
				GA.SendTransaction (args.purchasedProduct.transactionID, args.purchasedProduct.metadata.localizedTitle, args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode);
            }
			//покупка устранения рекламы и бесконечных намеков
            else if (String.Equals (args.purchasedProduct.definition.id, kProductIDUnlimAds, StringComparison.Ordinal)) {
                MonoBehaviour.print ("point1");
                PlayerPrefs.SetInt ("ad_delete", 1);
                PlayerPrefs.SetInt ("dateUnlim", AdManager.Instance.GetCurrentDate());
                if (PlayerPrefs.GetInt ("CountPrompt", 0) != -1) {
                    MonoBehaviour.print ("point2");
					PlayerPrefs.SetInt ("CountPromptBeforeUseUnlim", PlayerPrefs.GetInt("CountPrompt", 0));
					PlayerPrefs.SetInt ("timerSet", 1);
					PlayerPrefs.SetInt ("CountPrompt", -1);
				}
				EventManager.TriggerEvent ("stop_unlim_prompts");
				GA.SendPurchase ("Unlimited hints and remove ads", "4.49$");
				GA.SendTransaction (args.purchasedProduct.transactionID, args.purchasedProduct.metadata.localizedTitle, args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode);
                MonoBehaviour.print("UnlimAds");
            }
            //покупка устранения рекламы
            else if (String.Equals (args.purchasedProduct.definition.id, kProductIDAdDelete, StringComparison.Ordinal)) {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                PlayerPrefs.SetInt ("ad_delete", 1);
				GA.SendPurchase ("Remove ads", "0.99$");
				GA.SendTransaction (args.purchasedProduct.transactionID, args.purchasedProduct.metadata.localizedTitle, args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode);
            }
			//покупка пака 3
            else if (String.Equals (args.purchasedProduct.definition.id, kProductIDPack3, StringComparison.Ordinal)) {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				GameObject.Find ("ButtonPack3").GetComponent<UIButton> ().normalSprite = "pack3_enabled_normal";
				GameObject.Find ("ButtonPack3").GetComponent<UIButton> ().pressedSprite = "pack3_enabled_hover";
				GameObject.Find ("PackagesWnd").GetComponent<UpdateScore> ().price_pack3.SetActive (false);
				GameObject.Find ("PackagesWnd").GetComponent<UpdateScore> ().lights [1].SetActive (false);
				PlayerPrefs.SetInt("pack3_open", 1);
            }
            //покупка дополнительных уровней
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDBuyLevels, StringComparison.Ordinal))
            {
                MonoBehaviour.print("Check");
                GameObject map = GameObject.Find("MapWnd");
                MonoBehaviour.print("Buy10Levels");
                int pack_num = PlayerPrefs.GetInt("pack_number", 1);
                string key = "win_level" + (pack_num == 1 ? string.Empty : pack_num.ToString());
                if (Map.countOfLevels(pack_num) - PlayerPrefs.GetInt(key, 0) >= 10)
                {
                    PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 10);
                }
                else {
                    PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + (Map.countOfLevels(pack_num) - PlayerPrefs.GetInt(key, 0)));
                }
                map.GetComponent<Map>().ShowProgress();
                map.GetComponent<Map>().RepositionContainer();
                GameObject.Find("MapWnd").GetComponent<Map>().SetBuyLevelsButtonStatus();
                GA.SendPurchase("Buy levels", "0.99$");
                GA.SendTransaction(args.purchasedProduct.transactionID, args.purchasedProduct.metadata.localizedTitle, args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode);
            }

            // Or ... a non-consumable product has been purchased by this user.
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            // Or ... a subscription product has been purchased by this user.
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


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }

        
    }
}

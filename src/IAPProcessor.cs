using System;
using UnityEngine;
using UnityEngine.Purchasing;
using ZKWCryptoPlayerPrefs;

public class IAPProcessor : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// ProcessPurchase uses this panel only after a grant and only when the ticket count is above
    /// zero.
    /// </summary>
    public GamePassInfoController gamePassPanel;

	/// <summary>
	/// NOTE that the integration guides for IAP can be found here:
	/// http://docs.unity3d.com/Documentation/Manual/UnityIAP.html
	/// </summary>

    Z3Manager m_Z3Manager;



    bool m_isIAPPending; // Track whether we're in an IAP flow
    string m_pendingIAP; // Need to track the IAP we're going to process
    int m_pendingIAPMaxPerPlayer; // Used for 0-max advertising IAPs
    float m_pendingIAPPrice;

    CoreGameMusic m_coreGameMusic;  // Core game music controller for turning music on and off

    string sendMethod;

    PlayerDataController pManager;


    public static GameObject FX_ButtonPress_Rectangle;

    /// <summary>
    /// Start finds player data by object name. The Request methods and ProcessPurchase all use
    /// pManager, so an object named "PlayerDataManager" with a PlayerDataController must exist when
    /// Start runs.
    /// </summary>
    void Start()
    {
        // The effect prefab is reloaded into a static field on every Start, so the last instance
        // to start sets it. The Request methods spawn it and depend on Start having run.
        FX_ButtonPress_Rectangle = (GameObject)Resources.Load("FX/FX_ButtonPress_Rectangle");

        // Setup and establish a reference to the player data controller
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();

       
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }

    }

    /// <summary>
    /// IAP Functions
    /// </summary>

    static IStoreController m_StoreController;          // The Unity Purchasing system.
    /// <summary>
    /// The store references are static, so they outlive a scene reload and are shared by every
    /// IAPProcessor. Start therefore calls InitializePurchasing only while the controller is still
    /// null.
    /// </summary>
    static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    //Product IDs (must match match in store)

    // 2500 Coins
    static string kPIDCoins2500 = "coins2500";
    static string kPNameGoogleCoins2500 = "com.z3.treestory.2500coins";
    static string kPNameAppleCoins2500 = "com.z3.treestory.2500coins";

    static string kPIDCoins2500Sale = "coins2500sale";
    static string kPNameGoogleCoins2500Sale = "com.z3.treestory.sale2500coins";
    /// <summary>
    /// Some Apple identifiers differ from the Google ones only in letter case, e.g. "Sale2500coins"
    /// against "sale2500coins". Each must be kept exactly as that store lists it.
    /// </summary>
    static string kPNameAppleCoins2500Sale = "com.z3.treestory.Sale2500coins";


    static string kPaidPIDCoins2500 = "paidcoins2500";
    static string kPaidPNameGoogleCoins2500 = "com.z3.treestorypaid.2500coins";
    /// <summary>
    /// The paid-build Apple identifiers for coins and the game pass use a capitalised prefix,
    /// unlike their Google counterparts.
    /// </summary>
    static string kPaidPNameAppleCoins2500 = "com.Z3.TreeStoryPaid.2500Coins";
    static string kPaidPIDCoins2500Sale = "paidcoins2500sale";
    static string kPaidPNameGoogleCoins2500Sale = "com.z3.treestorypaid.sale2500coins";
    static string kPaidPNameAppleCoins2500Sale = "com.z3.treestorypaid.Sale2500coins";



    // 8000 Coins
    static string kPIDCoins8000 = "coins8000";
    static string kPNameGoogleCoins8000 = "com.z3.treestory.8000coins";
    static string kPNameAppleCoins8000 = "com.z3.treestory.8000coins";

    static string kPIDCoins8000Sale = "coins8000sale";
    static string kPNameGoogleCoins8000Sale = "com.z3.treestory.sale8000coins";
    static string kPNameAppleCoins8000Sale = "com.z3.treestory.Sale8000coins";


    static string kPaidPIDCoins8000 = "paidcoins8000";
    static string kPaidPNameGoogleCoins8000 = "com.z3.treestorypaid.8000coins";
    static string kPaidPNameAppleCoins8000 = "com.Z3.TreeStoryPaid.8000Coins";
    static string kPaidPIDCoins8000Sale = "paidcoins8000sale";
    static string kPaidPNameGoogleCoins8000Sale = "com.z3.treestorypaid.sale8000coins";
    static string kPaidPNameAppleCoins8000Sale = "com.z3.treestorypaid.Sale8000coins";


    // 30000 Coins
    static string kPIDCoins30000 = "coins30000";
    static string kPNameGoogleCoins30000 = "com.z3.treestory.30000coins";
    static string kPNameAppleCoins30000 = "com.z3.treestory.30000coins";

    static string kPIDCoins30000Sale = "coins30000sale";
    static string kPNameGoogleCoins30000Sale = "com.z3.treestory.sale30000coins";
    static string kPNameAppleCoins30000Sale = "com.z3.treestory.Sale30000coins";

    static string kPaidPIDCoins30000 = "paidcoins30000";
    static string kPaidPNameGoogleCoins30000 = "com.z3.treestorypaid.30000coins";
    static string kPaidPNameAppleCoins30000 = "com.Z3.TreeStoryPaid.30000Coins";
    static string kPaidPIDCoins30000Sale = "paidcoins30000sale";
    static string kPaidPNameGoogleCoins30000Sale = "com.z3.treestorypaid.sale30000coins";
    static string kPaidPNameAppleCoins30000Sale = "com.z3.treestorypaid.Sale30000coins";




    // 200000 Coins
    static string kPIDCoins200000 = "coins200000";
    static string kPNameGoogleCoins200000 = "com.z3.treestory.200000coins";
    static string kPNameAppleCoins200000 = "com.z3.treestory.200000coins";

    static string kPIDCoins200000Sale = "coins200000sale";
    static string kPNameGoogleCoins200000Sale = "com.z3.treestory.sale200000coins";
    static string kPNameAppleCoins200000Sale = "com.z3.treestory.Sale200000coins";

    static string kPaidPIDCoins200000 = "paidcoins200000";
    static string kPaidPNameGoogleCoins200000 = "com.z3.treestorypaid.200000coins";
    static string kPaidPNameAppleCoins200000 = "com.Z3.TreeStoryPaid.200000Coins";
    static string kPaidPIDCoins200000Sale = "paidcoins200000sale";
    static string kPaidPNameGoogleCoins200000Sale = "com.z3.treestorypaid.sale200000coins";
    static string kPaidPNameAppleCoins200000Sale = "com.z3.treestorypaid.Sale200000coins";



    // GamePass
    static string kPIDGamePass = "gamepass";
    /// <summary>
    /// The game pass identifiers use a different prefix from the other free-build products. Keep
    /// them as they are registered in the stores.
    /// </summary>
    static string kPNameGoogleGamePass = "com.talmerio.treestory.gamepass";
    static string kPNameAppleGamePass = "com.talmerio.treestory.gamepass";

    static string kPaidPIDGamePass = "paidgamepass";
    static string kPaidPNameGoogleGamePass = "com.z3.treestorypaid.gamepass";
    static string kPaidPNameAppleGamePass = "com.Z3.TreeStoryPaid.GamePass";

    // Seed Packet 2
    static string kPIDSeedBundle2 = "seedbundle2";
    static string kPNameGoogleSeedBundle2 = "com.z3.treestory.2seedbundle";
    static string kPNameAppleSeedBundle2 = "com.z3.treestory.2seedbundle";

    static string kPaidPIDSeedBundle2 = "paidseedbundle2";
    static string kPaidPNameGoogleSeedBundle2 = "com.z3.treestorypaid.2seedbundle";
    static string kPaidPNameAppleSeedBundle2 = "com.z3.treestorypaid.2seedbundle";

    // Seed Packet 3
    static string kPIDSeedBundle3 = "seedbundle3";
    static string kPNameGoogleSeedBundle3 = "com.z3.treestory.3seedbundle";
    static string kPNameAppleSeedBundle3 = "com.z3.treestory.3seedbundle";

    static string kPaidPIDSeedBundle3 = "paidseedbundle3";
    static string kPaidPNameGoogleSeedBundle3 = "com.z3.treestorypaid.3seedbundle";
    static string kPaidPNameAppleSeedBundle3 = "com.z3.treestorypaid.3seedbundle";



    // Seed Packet 6
    static string kPIDSeedBundle6 = "seedbundle6";
    static string kPNameGoogleSeedBundle6 = "com.z3.treestory.6seedbundle";
    static string kPNameAppleSeedBundle6 = "com.z3.treestory.6seedbundle";

    static string kPaidPIDSeedBundle6 = "paidseedbundle6";
    static string kPaidPNameGoogleSeedBundle6 = "com.z3.treestorypaid.6seedbundle";
    static string kPaidPNameAppleSeedBundle6 = "com.z3.treestorypaid.6seedbundle";


    // Eucalyptus
    static string kPaidPIDEucalyptus = "paidunlockeucalyptus";
    static string kPaidPNameGoogleEucalyptus = "com.z3.treestorypaid.unlockeucalyptus";
    static string kPaidPNameAppleEucalyptus = "com.z3.treestorypaid.unlockeucalyptus";

    static string kPIDEucalyptus = "unlockeucalyptus";
    static string kPNameGoogleEucalyptus = "com.z3.treestory.unlockeucalyptus";
    static string kPNameAppleEucalyptus = "com.z3.treestory.UnlockEucalyptus";


    // Jacaranda
    static string kPaidPIDJacaranda = "paidunlockjacaranda";
    static string kPaidPNameGoogleJacaranda = "com.z3.treestorypaid.unlockjacaranda";
    static string kPaidPNameAppleJacaranda = "com.z3.treestorypaid.unlockjacaranda";

    static string kPIDJacaranda = "unlockjacaranda";
    static string kPNameGoogleJacaranda = "com.z3.treestory.unlockjacaranda";
    static string kPNameAppleJacaranda = "com.z3.treestory.unlockjacaranda";

    // Balsam
    static string kPaidPIDBalsam = "paidunlockbalsamfir";
    static string kPaidPNameGoogleBalsam = "com.z3.treestorypaid.unlockbalsamfir";
    static string kPaidPNameAppleBalsam = "com.z3.treestorypaid.unlockbalsamfir";

    static string kPIDBalsam = "unlockbalsamfir";
    static string kPNameGoogleBalsam = "com.z3.treestory.unlockbalsamfir";
    static string kPNameAppleBalsam = "com.z3.treestory.unlockbalsamfir";


    // JapaneseMaple
    static string kPaidPIDJapaneseMaple = "paidunlockjapanesemaple";
    static string kPaidPNameGoogleJapaneseMaple = "com.z3.treestorypaid.unlockjapanesemaple";
    static string kPaidPNameAppleJapaneseMaple = "com.z3.treestorypaid.unlockjapanesemaple";

    static string kPIDJapaneseMaple = "unlockjapanesemaple";
    static string kPNameGoogleJapaneseMaple = "com.z3.treestory.unlockjapanesemaple";
    static string kPNameAppleJapaneseMaple = "com.z3.treestory.unlockjapanesemaple";


    // Dogwood
    static string kPaidPIDDogwood = "paidunlockdogwood";
    static string kPaidPNameGoogleDogwood = "com.z3.treestorypaid.unlockdogwood";
    static string kPaidPNameAppleDogwood = "com.z3.treestorypaid.unlockdogwood";

    static string kPIDDogwood = "unlockdogwood";
    static string kPNameGoogleDogwood = "com.z3.treestory.unlockdogwood";
    static string kPNameAppleDogwood = "com.z3.treestory.unlockdogwood";


    // Tulip
    static string kPaidPIDTulip = "paidunlocktulip";
    static string kPaidPNameGoogleTulip = "com.z3.treestorypaid.unlocktulip";
    static string kPaidPNameAppleTulip = "com.z3.treestorypaid.unlocktulip";

    static string kPIDTulip = "unlocktulip";
    static string kPNameGoogleTulip = "com.z3.treestory.unlocktulip";
    static string kPNameAppleTulip = "com.z3.treestory.unlocktulip";

    /// <summary>
    /// Every generic ID used by the Request methods and ProcessPurchase must be added here, or the
    /// later lookup returns null and the purchase is refused. Each product is registered twice,
    /// once for the free build and once for the "paid" build, and each registration carries
    /// separate Apple and Google identifiers.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are already initialized
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()); ;


        // Add the Product IDs
        //------------- Add cash packages
        // Bundle 2500
        builder.AddProduct(kPIDCoins2500, ProductType.Consumable, new IDs{{kPNameAppleCoins2500, AppleAppStore.Name},{kPNameGoogleCoins2500, GooglePlay.Name}});
        // Sale variants are separate store products, not price overrides on the base product.
        // Consumables can be bought repeatedly, and each purchase reaches ProcessPurchase as its
        // own transaction.
        builder.AddProduct(kPIDCoins2500Sale, ProductType.Consumable, new IDs{{kPNameAppleCoins2500Sale, AppleAppStore.Name},{kPNameGoogleCoins2500Sale, GooglePlay.Name}});

        builder.AddProduct(kPaidPIDCoins2500, ProductType.Consumable, new IDs{{kPaidPNameAppleCoins2500, AppleAppStore.Name},{kPaidPNameGoogleCoins2500, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDCoins2500Sale, ProductType.Consumable, new IDs{{kPaidPNameAppleCoins2500Sale, AppleAppStore.Name},{kPaidPNameGoogleCoins2500Sale, GooglePlay.Name}});

        //Bundle 8000
        builder.AddProduct(kPIDCoins8000, ProductType.Consumable, new IDs{{kPNameAppleCoins8000, AppleAppStore.Name},{kPNameGoogleCoins8000, GooglePlay.Name}});
        builder.AddProduct(kPIDCoins8000Sale, ProductType.Consumable, new IDs{{kPNameAppleCoins8000Sale, AppleAppStore.Name},{kPNameGoogleCoins8000Sale, GooglePlay.Name}});    

        builder.AddProduct(kPaidPIDCoins8000, ProductType.Consumable, new IDs{{kPaidPNameAppleCoins8000, AppleAppStore.Name},{kPaidPNameGoogleCoins8000, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDCoins8000Sale, ProductType.Consumable, new IDs{{kPaidPNameAppleCoins8000Sale, AppleAppStore.Name},{kPaidPNameGoogleCoins8000Sale, GooglePlay.Name}});

        // Bundle 30000
        builder.AddProduct(kPIDCoins30000, ProductType.Consumable, new IDs{{kPNameAppleCoins30000, AppleAppStore.Name},{kPNameGoogleCoins30000, GooglePlay.Name}});
        builder.AddProduct(kPIDCoins30000Sale, ProductType.Consumable, new IDs{{kPNameAppleCoins30000Sale, AppleAppStore.Name},{kPNameGoogleCoins30000Sale, GooglePlay.Name}});

        builder.AddProduct(kPaidPIDCoins30000, ProductType.Consumable, new IDs{{kPaidPNameAppleCoins30000, AppleAppStore.Name},{kPaidPNameGoogleCoins30000, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDCoins30000Sale, ProductType.Consumable, new IDs{{kPaidPNameAppleCoins30000Sale, AppleAppStore.Name},{kPaidPNameGoogleCoins30000Sale, GooglePlay.Name}});



        // Bundle 200000
        builder.AddProduct(kPIDCoins200000, ProductType.Consumable, new IDs{{kPNameAppleCoins200000, AppleAppStore.Name},{kPNameGoogleCoins200000, GooglePlay.Name}});
        builder.AddProduct(kPIDCoins200000Sale, ProductType.Consumable, new IDs{{kPNameAppleCoins200000Sale, AppleAppStore.Name},{kPNameGoogleCoins200000Sale, GooglePlay.Name}});

        builder.AddProduct(kPaidPIDCoins200000, ProductType.Consumable, new IDs{{kPaidPNameAppleCoins200000, AppleAppStore.Name},{kPaidPNameGoogleCoins200000, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDCoins200000Sale, ProductType.Consumable, new IDs{{kPaidPNameAppleCoins200000Sale, AppleAppStore.Name},{kPaidPNameGoogleCoins200000Sale, GooglePlay.Name}});


        //-------------- Add Game Pass Package
        builder.AddProduct(kPIDGamePass, ProductType.Consumable, new IDs{{kPNameAppleGamePass, AppleAppStore.Name},{kPNameGoogleGamePass, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDGamePass, ProductType.Consumable, new IDs{{kPaidPNameAppleGamePass, AppleAppStore.Name},{kPaidPNameGoogleGamePass, GooglePlay.Name}});


        //-------------- Add Seed Bundle packages
        // Seed bundle 2
        builder.AddProduct(kPIDSeedBundle2, ProductType.NonConsumable, new IDs{{kPNameAppleSeedBundle2, AppleAppStore.Name},{kPNameGoogleSeedBundle2, GooglePlay.Name}});
        // Non-consumables are owned once per store account and can be restored, which delivers
        // them to ProcessPurchase again. That is why the unlocks only write flags.
        builder.AddProduct(kPaidPIDSeedBundle2, ProductType.NonConsumable, new IDs{{kPaidPNameAppleSeedBundle2, AppleAppStore.Name},{kPaidPNameGoogleSeedBundle2, GooglePlay.Name}});

        // Seed bundle 3
        builder.AddProduct(kPIDSeedBundle3, ProductType.NonConsumable, new IDs{{kPNameAppleSeedBundle3, AppleAppStore.Name},{kPNameGoogleSeedBundle3, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDSeedBundle3, ProductType.NonConsumable, new IDs{{kPaidPNameAppleSeedBundle3, AppleAppStore.Name},{kPaidPNameGoogleSeedBundle3, GooglePlay.Name}});

        // Seed bundle 6
        builder.AddProduct(kPIDSeedBundle6, ProductType.NonConsumable, new IDs{{kPNameAppleSeedBundle6, AppleAppStore.Name},{kPNameGoogleSeedBundle6, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDSeedBundle6, ProductType.NonConsumable, new IDs{{kPaidPNameAppleSeedBundle6, AppleAppStore.Name},{kPaidPNameGoogleSeedBundle6, GooglePlay.Name}});



        //------------- Unlock a seed

        // Eucalyptus
        builder.AddProduct(kPIDEucalyptus, ProductType.NonConsumable, new IDs{{kPNameAppleEucalyptus, AppleAppStore.Name},{kPNameGoogleEucalyptus, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDEucalyptus, ProductType.NonConsumable, new IDs{{kPaidPNameAppleEucalyptus, AppleAppStore.Name},{kPaidPNameGoogleEucalyptus, GooglePlay.Name}});

        // Jacaranda
        builder.AddProduct(kPIDJacaranda, ProductType.NonConsumable, new IDs{{kPNameAppleJacaranda, AppleAppStore.Name},{kPNameGoogleJacaranda, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDJacaranda, ProductType.NonConsumable, new IDs{{kPaidPNameAppleJacaranda, AppleAppStore.Name},{kPaidPNameGoogleJacaranda, GooglePlay.Name}});

        // Balsam
        builder.AddProduct(kPIDBalsam, ProductType.NonConsumable, new IDs{{kPNameAppleBalsam, AppleAppStore.Name},{kPNameGoogleBalsam, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDBalsam, ProductType.NonConsumable, new IDs{{kPaidPNameAppleBalsam, AppleAppStore.Name},{kPaidPNameGoogleBalsam, GooglePlay.Name}});

        // Japanese Maple
        builder.AddProduct(kPIDJapaneseMaple, ProductType.NonConsumable, new IDs{{kPNameAppleJapaneseMaple, AppleAppStore.Name},{kPNameGoogleJapaneseMaple, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDJapaneseMaple, ProductType.NonConsumable, new IDs{{kPaidPNameAppleJapaneseMaple, AppleAppStore.Name},{kPaidPNameGoogleJapaneseMaple, GooglePlay.Name}});

        // Dogwood
        builder.AddProduct(kPIDDogwood, ProductType.NonConsumable, new IDs{{kPNameAppleDogwood, AppleAppStore.Name},{kPNameGoogleDogwood, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDDogwood, ProductType.NonConsumable, new IDs{{kPaidPNameAppleDogwood, AppleAppStore.Name},{kPaidPNameGoogleDogwood, GooglePlay.Name}});

        // Tulip
        builder.AddProduct(kPIDTulip, ProductType.NonConsumable, new IDs{{kPNameAppleTulip, AppleAppStore.Name},{kPNameGoogleTulip, GooglePlay.Name}});
        builder.AddProduct(kPaidPIDTulip, ProductType.NonConsumable, new IDs{{kPaidPNameAppleTulip, AppleAppStore.Name},{kPaidPNameGoogleTulip, GooglePlay.Name}});


        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize (this, builder);
    }


    /// <summary>
    /// OnInitialized sets both references together. Requiring both keeps every store call from
    /// running before that callback has arrived.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Buy product
    /// </summary>
	/// <param name="productId">Product identifier.  Match to the IDs used when defining the products.</param>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        try {
            // If initialization has not completed or has failed, the request is logged and
            // dropped. Nothing is queued or retried.
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // WithID gives null for any ID not added in InitializePurchasing, and
                // availableToPurchase can be false for a product the store did not confirm. Both
                // cases are only logged.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log (string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product
                    // The purchase runs asynchronously. Its outcome arrives later in
                    // ProcessPurchase or OnPurchaseFailed, not here.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log ("BuyProductID FAIL. Not initialized.");
            }
        }
        catch(System.Exception e) {
            // Any exception is logged and swallowed, so a failed request never propagates into the
            // calling UI handler.
            Debug.Log ("BuyProductID: FAIL. Exception during purchase. " + e);
                
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// After a failure the store references stay null, so BuyProductID and RestorePurchases only
    /// log. A new attempt happens only when a later Start finds the controller still null.
    /// </summary>
    public void OnInitializeFailed (InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// The effect and sound play before the purchase is attempted, so they appear even when
    /// BuyProductID only logs a failure. pManager.paid picks the paid-build product set and
    /// sale2500 picks the sale variant. All four resulting IDs are registered in
    /// InitializePurchasing.
    /// </summary>
    public void RequestIAPBundle2500(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        // Are we in the paid version
        if (!pManager.paid) {
            // Are there already a sale active?
            if (pManager.sale2500) {
                BuyProductID(kPIDCoins2500Sale); // Sale version
            } else {
                BuyProductID(kPIDCoins2500);
            }           
        }
        else 
        {
            if (pManager.sale2500) {
                BuyProductID(kPaidPIDCoins2500Sale); // Sale version
            } else {
                BuyProductID(kPaidPIDCoins2500);
            }
        }
        
               
    }


    /// <summary>
    /// This uses the same build and sale selection as the 2500 pack, keyed on sale8000.
    /// </summary>
    public void RequestIAPBundle8000(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        // Are we in the paid version
        if (!pManager.paid) {
            // Are there already a sale active?
            if (pManager.sale8000) {
                BuyProductID(kPIDCoins8000Sale); // Sale version
            } else {
                BuyProductID(kPIDCoins8000);
            }           
        }
        else 
        {
            if (pManager.sale8000) {
                BuyProductID(kPaidPIDCoins8000Sale); // Sale version
            } else {
                BuyProductID(kPaidPIDCoins8000);
            }
        }
    }

    /// <summary>
    /// This uses the same build and sale selection as the 2500 pack, keyed on sale30000, although
    /// ProcessPurchase grants 30000 for either variant.
    /// </summary>
    public void RequestIAPBundle30000(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        // Are we in the paid version
        if (!pManager.paid) {
            // Are there already a sale active?
            if (pManager.sale30000) {
                BuyProductID(kPIDCoins30000Sale); // Sale version
            } else {
                BuyProductID(kPIDCoins30000);
            }           
        }
        else 
        {
            if (pManager.sale30000) {
                BuyProductID(kPaidPIDCoins30000Sale); // Sale version
            } else {
                BuyProductID(kPaidPIDCoins30000);
            }
        }
       
    }


    /// <summary>
    /// This uses the same build and sale selection as the 2500 pack, keyed on sale200000, although
    /// ProcessPurchase grants 200000 for either variant.
    /// </summary>
    public void RequestIAPBundle200000(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        // Are we in the paid version
        if (!pManager.paid) {
            // Are there already a sale active?
            if (pManager.sale200000) {
                BuyProductID(kPIDCoins200000Sale); // Sale version
            } else {
                BuyProductID(kPIDCoins200000);
            }           
        }
        else 
        {
            if (pManager.sale200000) {
                BuyProductID(kPaidPIDCoins200000Sale); // Sale version
            } else {
                BuyProductID(kPaidPIDCoins200000);
            }
        }
       
    }


    /// <summary>
    /// The game pass has no sale variant, so only the build decides the ID.
    /// </summary>
    public void RequestIAPBundleGamePass(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        if (!pManager.paid) {
            BuyProductID(kPIDGamePass);
        }
        else 
        {
            BuyProductID(kPaidPIDGamePass);
        }
    }


    /// <summary>
    /// Seed and unlock products have no sale variant. These methods test pManager.paid the other
    /// way round from the coin packs, with the same mapping of free build to plain ID and paid
    /// build to "paid" ID.
    /// </summary>
    public void RequestIAPBundle2SeedPacket(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);


        if (pManager.paid) {
            BuyProductID(kPaidPIDSeedBundle2);
        }
        else 
        {
            BuyProductID(kPIDSeedBundle2);
        }
    }

    public void RequestIAPBundle3SeedPacket(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        if (pManager.paid) {
            BuyProductID(kPaidPIDSeedBundle3);
        }
        else 
        {
            BuyProductID(kPIDSeedBundle3);
        }

    }

    public void RequestIAPBundle6SeedPacket(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        if (pManager.paid) {
            BuyProductID(kPaidPIDSeedBundle6);
        }
        else 
        {
            BuyProductID(kPIDSeedBundle6);
        }

    }
    

    /// <summary>
    /// Unlock Seeds
    /// </summary>
    /// <param name="vfxTarget">Vfx target.</param>
    /// 
    public void RequestIAPBundleUnlockEucalyptus(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        if (pManager.paid) {
            BuyProductID(kPaidPIDEucalyptus);
        }
        else 
        {
            BuyProductID(kPIDEucalyptus);
        }

    }


    public void RequestIAPBundleUnlockJacaranda(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        if (pManager.paid) {
            BuyProductID(kPaidPIDJacaranda);
        }
        else 
        {
            BuyProductID(kPIDJacaranda);
        }

    }


    public void RequestIAPBundleUnlockBalsam(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        if (pManager.paid) {
            BuyProductID(kPaidPIDBalsam);
        }
        else 
        {
            BuyProductID(kPIDBalsam);
        }

    }



    public void RequestIAPBundleUnlockJapaneseMaple(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        if (pManager.paid) {
            BuyProductID(kPaidPIDJapaneseMaple);
        }
        else 
        {
            BuyProductID(kPIDJapaneseMaple);
        }

    }

    public void RequestIAPBundleUnlockDogwood(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        if (pManager.paid) {
            BuyProductID(kPaidPIDDogwood);
        }
        else 
        {
            BuyProductID(kPIDDogwood);
        }

    }
    
    public void RequestIAPBundleUnlockTulip(GameObject vfxTarget) {

        // Add a Rectangle VFX
        NGUITools.AddChild(vfxTarget, FX_ButtonPress_Rectangle);
        // Play the cash register sound
        pManager.PlayAudio(pManager.sfx_purchase);

        if (pManager.paid) {
            BuyProductID(kPaidPIDTulip);
        }
        else 
        {
            BuyProductID(kPIDTulip);
        }

    }

    // Restores the user's purchases.
    // Optional: iOS and Google Play Stores only
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting for initialization or retrying initialization.
            Debug.Log ("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();

            // Begin the asynchronous process of restoring purchases
            apple.RestoreTransactions ((result) => {
                // The first phase until the quickest possible Restoration response -- fires when Restoration has occurred on the Store side, but your app has not yet necessarily received the history of transactions. -- is over.
                // This callback is NOT a guarantee that anything was restored (e.g. no love for users with no purchase history). The callback exists to indicate some communication with the Apple Store server has taken place.
                // This flag is only intended for analytical purposes, to track how often is the sync with the Apple Store initiated and succeeded.
                Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        } else {
            // ... otherwise report the situation and stop restoring. Restore process not supported on this platform
            Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }


    }

    /// <summary>
    /// Each unlock writes its flag as 1 and then refreshes the tree selection. Writing 1 again for
    /// a redelivered purchase changes nothing.
    /// </summary>
    void UnlockEucalyptus() {
        CryptoPlayerPrefs.SetInt("EucalyptusUnlocked", 1);
        ShowSeedSelect();
    }

    void UnlockJacaranda() {
        CryptoPlayerPrefs.SetInt("JacarandaUnlocked", 1);
        ShowSeedSelect();
    }

    void UnlockBalsam() {
        CryptoPlayerPrefs.SetInt("BalsamUnlocked", 1);
        ShowSeedSelect();
    }


    void UnlockDogwood() {
        CryptoPlayerPrefs.SetInt("DogwoodUnlocked", 1);          
        ShowSeedSelect();
    }

    void UnlockJapaneseMaple() {
        CryptoPlayerPrefs.SetInt("JapaneseMapleUnlocked", 1);       
        ShowSeedSelect();
    }

    void UnlockTulip() {
        CryptoPlayerPrefs.SetInt("TulipUnlocked", 1);
        ShowSeedSelect();
    }

    /// <summary>
    /// Bundle 2 sets the Eucalyptus and Jacaranda flags, the same keys the single unlocks use.
    /// Owning a single tree and this bundle therefore overlaps without conflict.
    /// </summary>
    void Unlock2Seeds() {
        CryptoPlayerPrefs.SetInt("EucalyptusUnlocked", 1);
        CryptoPlayerPrefs.SetInt("JacarandaUnlocked", 1);
        ShowSeedSelect();
    }

    /// <summary>
    /// Bundle 3 sets the two flags from bundle 2 plus Balsam.
    /// </summary>
    void Unlock3Seeds() {
        CryptoPlayerPrefs.SetInt("EucalyptusUnlocked", 1);
        CryptoPlayerPrefs.SetInt("JacarandaUnlocked", 1);
        CryptoPlayerPrefs.SetInt("BalsamUnlocked", 1);
        ShowSeedSelect();
    }

    /// <summary>
    /// Bundle 6 sets all six tree flags, covering every single-unlock product.
    /// </summary>
    void Unlock6Seeds() {
        CryptoPlayerPrefs.SetInt("EucalyptusUnlocked", 1);
        CryptoPlayerPrefs.SetInt("JacarandaUnlocked", 1);
        CryptoPlayerPrefs.SetInt("BalsamUnlocked", 1);
        CryptoPlayerPrefs.SetInt("DogwoodUnlocked", 1);
        CryptoPlayerPrefs.SetInt("JapaneseMapleUnlocked", 1);
        CryptoPlayerPrefs.SetInt("TulipUnlocked", 1);
        ShowSeedSelect();
    }

    /// <summary>
    /// The refresh happens only when an object named "TheGrove" exists. A purchase made outside
    /// that scene just stores the flag, and the object found must carry a GroveController.
    /// </summary>
    void ShowSeedSelect() {
        // Reload the tree select view, which will show the new tree
        if (GameObject.Find("TheGrove")) {
            GameObject.Find("TheGrove").GetComponent<GroveController>().ShowTreeSelect();
        }
    }
        
	/// <summary>
	/// Unity IAP calls this for each successful purchase, and also for transactions the store
	/// delivers again, such as restored non-consumables. Products are matched by generic ID with
	/// ordinal, case-sensitive comparison, so these constants must equal the ones passed to
	/// AddProduct. Coin grants add on every call, while unlocks only write a flag to 1, so a
	/// repeated unlock leaves the same state.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
    {
		// Item was successfully purchased

        bool updateBalance = false; // Used to track whether or not we need to update PMB balances


        if (String.Equals(args.purchasedProduct.definition.id,kPIDCoins2500,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id,kPaidPIDCoins2500,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            pManager.AddCoins(2500);
            SwrveComponent.Instance.SDK.NamedEvent ("coinspurchased.002500",null);
            // Check if this person has a game pass.  If so update tickets
            if (pManager.gamePass99 == "oneweek") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 100);
            }
            // The gamePass checks compare one field against three distinct strings, so at most one
            // of them adds tickets: "oneweek" adds 100, "onemonth" 500 and "unlimited" 2500. Each
            // coin tier reads its own field: gamePass99 for 2500, gamePass199 for 8000,
            // gamePass499 for 30000 and gamePass1999 for 200000.
            if (pManager.gamePass99 == "onemonth") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 500);
            }
            if (pManager.gamePass99 == "unlimited") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 2500);
            }
            // updateBalance gates the panel refresh and the purchase report below. A branch that
            // leaves it false skips both.
            updateBalance = true;
            
        }
        else if (String.Equals(args.purchasedProduct.definition.id,kPIDCoins2500Sale,StringComparison.Ordinal) ||
                 String.Equals(args.purchasedProduct.definition.id, kPaidPIDCoins2500Sale,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The 2500 sale product grants double the base amount, 5000 coins instead of 2500. It
            // uses the same gamePass99 ticket rules as the base pack but sends no named event.
            pManager.AddCoins(5000);
            // Check if this person has a game pass.  If so update tickets
            if (pManager.gamePass99 == "oneweek") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 100);
            }
            if (pManager.gamePass99 == "onemonth") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 500);
            }
            if (pManager.gamePass99 == "unlimited") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 2500);
            }
            updateBalance = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id,kPIDCoins8000,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kPaidPIDCoins8000,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            pManager.AddCoins(8000);
            SwrveComponent.Instance.SDK.NamedEvent ("coinspurchased.008000",null);
            // Check if this person has a game pass.  If so update tickets
            if (pManager.gamePass199 == "oneweek") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 100);
            }
            if (pManager.gamePass199 == "onemonth") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 500);
            }
            if (pManager.gamePass199 == "unlimited") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 2500);
            }
            updateBalance = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id,kPIDCoins8000Sale,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kPaidPIDCoins8000Sale,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The 8000 sale product also doubles, to 16000 coins. For example, with gamePass199
            // set to "onemonth", one purchase adds 16000 coins and 500 tickets.
            pManager.AddCoins(16000);
            // Check if this person has a game pass.  If so update tickets
            if (pManager.gamePass199 == "oneweek") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 100);
            }
            if (pManager.gamePass199 == "onemonth") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 500);
            }
            if (pManager.gamePass199 == "unlimited") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 2500);
            }
            updateBalance = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id,kPIDCoins30000,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kPIDCoins30000Sale,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kPaidPIDCoins30000,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kPaidPIDCoins30000Sale,StringComparison.Ordinal))
        {
            // All four 30000 products, sale or not and free or paid build, grant the same 30000
            // coins and send the same event. Only the 2500 and 8000 tiers double on sale.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            pManager.AddCoins(30000);
            SwrveComponent.Instance.SDK.NamedEvent ("coinspurchased.030000",null);
            // Check if this person has a game pass.  If so update tickets
            if (pManager.gamePass499 == "oneweek") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 100);
            }
            if (pManager.gamePass499 == "onemonth") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 500);
            }
            if (pManager.gamePass499 == "unlimited") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 2500);
            }
            updateBalance = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id,kPIDCoins200000,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kPIDCoins200000Sale,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kPaidPIDCoins200000,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kPaidPIDCoins200000Sale,StringComparison.Ordinal))
        {
            // As with 30000, the sale and paid-build variants share this branch and grant the same
            // 200000 coins and event.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            pManager.AddCoins(200000);
            SwrveComponent.Instance.SDK.NamedEvent ("coinspurchased.200000",null);
            // Check if this person has a game pass.  If so update tickets
            if (pManager.gamePass1999 == "oneweek") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 100);
            }
            if (pManager.gamePass1999 == "onemonth") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 500);
            }
            if (pManager.gamePass1999 == "unlimited") {
                // Update tickets
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets") + 2500);
            }
            updateBalance = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id,kPIDEucalyptus,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kPaidPIDEucalyptus,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            UnlockEucalyptus();
            updateBalance = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id,kPIDJacaranda,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kPaidPIDJacaranda,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            UnlockJacaranda();
            updateBalance = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id,kPaidPIDBalsam,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id,kPIDBalsam,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            UnlockBalsam();
            updateBalance = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id,kPIDJapaneseMaple,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id,kPaidPIDJapaneseMaple,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            UnlockJapaneseMaple();
            updateBalance = true;
        }

        else if (String.Equals(args.purchasedProduct.definition.id,kPIDDogwood,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id,kPaidPIDDogwood,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            UnlockDogwood();
            updateBalance = true;
        }

        else if (String.Equals(args.purchasedProduct.definition.id,kPIDTulip,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id,kPaidPIDTulip,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            UnlockTulip();
            updateBalance = true;
        }

        else if (String.Equals(args.purchasedProduct.definition.id,kPIDSeedBundle2,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id,kPaidPIDSeedBundle2,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Unlock2Seeds();
            updateBalance = true;
        }

        else if (String.Equals(args.purchasedProduct.definition.id,kPIDSeedBundle3,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id,kPaidPIDSeedBundle3,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Unlock3Seeds();           
        }

        else if (String.Equals(args.purchasedProduct.definition.id,kPIDSeedBundle6,StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id,kPaidPIDSeedBundle6,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Unlock6Seeds();
            updateBalance = true;
        }

        else 
        {
            // An unrecognised ID grants nothing and still reaches the Complete return, so the
            // store will not deliver it again.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));

        }

        // If we've updated a balance ...
        if (updateBalance) {

            // Update the ticket count on the game pass panel, if the ticket count was greater than 0
            if (CryptoPlayerPrefs.GetInt("MiniGameTickets") > 0) {
                // The panel is refreshed only when the stored ticket count is above zero.
                // gamePassPanel must therefore be assigned whenever tickets can exist, and a grant
                // that leaves the count at zero never touches it.
                gamePassPanel.UpdateGamePassTickets();
            }

            // Report to AppsFlyer for iOS purchases ...
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                // This is reported only on iPhone builds. The event name is "PayMoney" followed by
                // the generic product ID, e.g. "PayMoneycoins8000", and the value comes from
                // pManager.GetName().
                AppsFlyer.trackEvent("PayMoney" + args.purchasedProduct.definition.id, pManager.GetName());
            }
        }

        // Complete is returned for every product, recognised or not. The store treats each
        // transaction as finished and does not deliver it again, so every grant must happen
        // earlier in this same call.
        return PurchaseProcessingResult.Complete;
    }
	
    /// <summary>
    /// This logs the store-specific ID rather than the generic one used elsewhere. No state changes
    /// here, so a failed purchase grants nothing.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
    {
        Debug.Log (string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}

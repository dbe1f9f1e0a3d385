/*
 * Runs as one persistent object that starts analytics, ads and in-app purchases when the game
 * starts, then turns finished purchases into diamonds. Start hides its child message canvas and
 * starts the services. InitIAP registers six consumable diamond packs and subscribes to the store
 * callbacks. A purchase then flows from Instance_OnProcessPurchase into the saved game data, a
 * notice on the message panel and the purchase reports. Each frame, Update checks the active scene
 * name so it can keep Global.backScene current and log each new scene as a Google Analytics
 * screen.
 */
using System;
using System.Collections.Generic;
using Language;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityUtilities;
using UnityUtilities.Models;
using UWPUnityUtilities;

public class IAPInterface : MonoBehaviour
{
    /// <summary>
    /// Six slots, one for each diamond pack set in InitIAP; each Id must match a case in
    /// Instance_OnProcessPurchase, or buying that pack grants nothing.
    /// </summary>
    public MarketProduct[] products = new MarketProduct[6];
    public GoogleAnalyticsV4 googleAnalytics;
    private MessagePanel msgPanel;
    private GameObject go_cvs;
    /// <summary>
    /// Product list cached by Instance_OnInitialized; it stays null until the store reports that it
    /// has finished initializing.
    /// </summary>
    public static Product[] skusInfo;
    public static IAPInterface Init = null;

    /// <summary>
    /// The first instance becomes Init and survives scene loads through DontDestroyOnLoad; any
    /// later copy destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if (Init == null)
        {
            DontDestroyOnLoad(gameObject);
            Init = this;
        }
        else if (Init != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Needs a child named Canvas that holds a child named panel with a MessagePanel; the panel
        // is initialized before the canvas is hidden, and SendNotice shows it again.
        go_cvs = transform.Find("Canvas").gameObject;
        msgPanel = go_cvs.transform.Find("panel").GetComponent<MessagePanel>();
        msgPanel.Init();
        go_cvs.SetActive(false);
        googleAnalytics.bundleVersion = PackageManager.GetAppVersion();  

        AnalyticsManager.Initialize(new AnalyticsSettings
        {
            PerformanceReportingEnabled = true,
            UPID = "YOUR_UNITY_PROJECT_ID"
        });
        AnalyticsManager.Instance.StartSession();

        InitIAP();

        var adSettings = new AdSettings
        {
            AutoRefreshBanner = false,
            Providers = new Dictionary<AdProviderName, AdProvider>
            {
                {
                    AdProviderName.Admob, new AdProvider
                    {
                        Name = AdProviderName.Admob,
                        BannerUnitId = "YOUR_ADMOB_BANNER_UNIT_ID",
                        FullscreenUnitId = "YOUR_ADMOB_FULLSCREEN_UNIT_ID"
                    }
                },
                {
                    AdProviderName.Vungle, new AdProvider
                    {
                        Name = AdProviderName.Vungle,
                        VideoUnitId = "YOUR_VUNGLE_APP_ID",
                    }
                }
            }
        };
        AdManager.Initialize(adSettings);

        // Requesting an ad this early lets the first call to FullscreenAD find one already loaded.
        AdManager.Instance.RequestFullscreen(AdProviderName.Admob, 100, false);
        AdManager.Instance.InitVideo(AdProviderName.Vungle);
        Init.googleAnalytics.bundleVersion = PackageManager.GetAppVersion();
    }
    public void InitIAP()
    {
        products[0] = new MarketProduct
        {
            Id = "100Diamond",
            GooglePlayProductId = "com.arcadegame.pool.diamond.100",
            Type = ProductType.Consumable
        };
        products[1] = new MarketProduct
        {
            Id = "260Diamond",
            GooglePlayProductId = "com.arcadegame.pool.diamond.260",
            Type = ProductType.Consumable
        };
        products[2] = new MarketProduct
        {
            Id = "550Diamond",
            GooglePlayProductId = "com.arcadegame.pool.diamond.550",
            Type = ProductType.Consumable
        };
        products[3] = new MarketProduct
        {
            Id = "1150Diamond",
            GooglePlayProductId = "com.arcadegame.pool.diamond.1150",
            Type = ProductType.Consumable
        };
        products[4] = new MarketProduct
        {
            Id = "2900Diamond",
            GooglePlayProductId = "com.arcadegame.pool.diamond.2900",
            Type = ProductType.Consumable
        };
        products[5] = new MarketProduct
        {
            Id = "6000Diamond",
            GooglePlayProductId = "com.arcadegame.pool.diamond.6000",
            Type = ProductType.Consumable
        };               

        // The handlers are attached through IAPManager.Instance right after Initialize;
        // OnInitialized fills skusInfo and OnProcessPurchase grants the diamonds.
        IAPManager.Initialize(new IAPSettings
        {
            SandboxEnabled = true,
            GooglePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY",
            Products = products
        });

        IAPManager.Instance.OnPurchaseFailed += Instance_OnPurchaseFailed;
        IAPManager.Instance.OnProcessPurchase += Instance_OnProcessPurchase;
        IAPManager.Instance.OnPurchasingDisabled += Instance_OnPurchasingDisabled;
        IAPManager.Instance.OnInitialized += Instance_OnInitialized;
    }

    /// <summary>
    /// If an Admob fullscreen ad is not loaded, this call shows nothing and only requests a new ad,
    /// which a later call may show.
    /// </summary>
    public void FullscreenAD()
    {        
        if (AdManager.Instance.IsReady(AdProviderName.Admob, AdType.Fullscreen))
        {
            Debug.Log("@@@@ Show Full Screen AD");           
            AdManager.Instance.ShowFullscreen();
        }
        else
        {
            Debug.Log("@@@@ Full Screen AD Is Not Ready");
            AdManager.Instance.RequestFullscreen(AdProviderName.Admob, 100, false);
        }
    }

    private void Instance_OnInitialized()
    {
        skusInfo = IAPManager.Instance.GetProducts();
    }
 
    private void Instance_OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
    }

    private void Instance_OnProcessPurchase(PurchaseEventArgs e)
    {        
        // Number of diamonds to grant; it stays 0 for any product id not listed below, and then
        // nothing is granted, saved or reported. Example: "550Diamond" sets it to 550.
        int isUpdate = 0; 

        switch (e.purchasedProduct.definition.id)
        {
            case "100Diamond":
                Debugger.Debug("Congratulations! you got 100 diamond.");
                isUpdate = 100;
                break;
            case "260Diamond":
                Debugger.Debug("Congratulations! you got 260 diamond.");
                isUpdate = 260;
                break;
            case "550Diamond":
                Debugger.Debug("Congratulations! you got 550 diamond.");
                isUpdate = 550;
                break;
            case "1150Diamond":
                Debugger.Debug("Congratulations! you got 1150 diamond.");
                isUpdate = 1150;
                break;            
            case "2900Diamond":
                Debugger.Debug("Congratulations! you got 2900 diamond.");
                isUpdate = 2900;
                break;
            case "6000Diamond":
                Debugger.Debug("Congratulations! you got 6000 diamond.");
                isUpdate = 6000;
                break;
        }

        if (isUpdate > 0)
        {            
            // Every granted pack also sets Premium, and the game data is saved before the notice
            // appears.
            GameDataManager.GameData.Premium = true;
            GameDataManager.Init.DiamondIncomeAndExpenses(isUpdate, "IAP");
            GameDataManager.Init.SaveData();

            SendNotice(isUpdate, "Diamond");
            // Reports are sent only when the product has metadata, a localized title and a
            // transaction ID and ReportManager exists; otherwise the diamonds are still granted.
            // Pay2 and Pay get the same values, with the Diamond balance read after the grant.
            if (e.purchasedProduct.metadata != null && e.purchasedProduct.transactionID != null
                && e.purchasedProduct.metadata.localizedTitle != null
                && ReportManager.Init != null)
            {                
                ReportManager.Init.Pay2(e.purchasedProduct.transactionID, "GooglePlay", e.purchasedProduct.definition.storeSpecificId
                   , 1, "Diamond", isUpdate, GameDataManager.GameData.Diamond);
                ReportManager.Init.Pay(e.purchasedProduct.transactionID, "GooglePlay", e.purchasedProduct.definition.storeSpecificId
                   , 1, "Diamond", isUpdate, GameDataManager.GameData.Diamond);            
            }
        }
    }
   
    private void Instance_OnPurchasingDisabled()
    {
    }

    private string CurrentLevelName = "None";
    private void Update()
    {
        if (SceneManager.GetActiveScene().name != CurrentLevelName)
        {
            string sceneName = SceneManager.GetActiveScene().name;
            // Entering any scene other than Shop sets backScene to the scene just left, and
            // entering Shop leaves it unchanged. Trace: Menu to Game sets "Menu", Game to Shop
            // keeps "Menu", Shop back to Game sets "Shop". The first scene writes "None".
            switch (sceneName)
            {
                case "Shop":
                    break;
                default:
                    Global.backScene = CurrentLevelName;                    
                    break;
            }           
            
            CurrentLevelName = sceneName;

            // CurrentLevelName has already been updated, so a failed screen log is swallowed and
            // not retried on the next frame.
            try
            {
                Init.LogGA("HintScene", CurrentLevelName);
            }
            catch (Exception)
            {

            }
        }

    }

    /// <summary>
    /// goodsID should be one of the Id values set in InitIAP, such as "100Diamond"; the outcome
    /// arrives later through the subscribed handlers, not as a return value.
    /// </summary>
    public void Buy(string goodsID)
    {
        IAPManager.Instance.Purchase(goodsID, string.Empty);
    }
        
    /// <summary>
    /// Chooses a branch by methodName and ignores unknown names. Only "HintScene" catches errors,
    /// so "Error" needs at least one argument and "IAPGems" needs two.
    /// </summary>
    public void LogGA(string methodName, params object[] args)
    {
        switch (methodName)
        {
            case "HintScene":
                try
                {
                    googleAnalytics.LogScreen(args[0].ToString());
                }
                catch
                {
                }
                break;
            case "Error":
                googleAnalytics.LogException(args[0].ToString(),false);
                break;
            case "IAPGems":
                // args[0] is parsed as a number and the value stays 0 if parsing fails; args[1]
                // becomes the label. Example: ("550", "pack") logs category "IAP", action
                // "IAPGems", value 550.
                long l_value = 0;
                long.TryParse(args[0].ToString(),out l_value);
                googleAnalytics.LogEvent("IAP", methodName, args[1].ToString(), l_value);
                break;
            default:
                break;
        }
    }
	
	/// <summary>
	/// With isexception set, _name is shown as given. Otherwise _name is a key looked up in the
	/// Common language file and placed into the localized BUY_CONTENT text. In both cases the
	/// button shows the localized OK.
	/// </summary>
	public void SendNotice(int count, string _name, bool isexception = false)
    {
        go_cvs.SetActive(true);
        if (isexception)
        {
            msgPanel.Content.Text.text = _name;
            msgPanel.ButtonText.SetText("Common", "OK");
        }
        else
        {
            msgPanel.Content.SetText("Common", "BUY_CONTENT",
                LanguageService.Instance.GetFromFile("Common", _name));
            msgPanel.ButtonText.SetText("Common", "OK");
        }
    }

    /// <summary>
    /// Every click plays the button sound; index 0 also hides the message canvas, and other indexes
    /// do nothing more.
    /// </summary>
    public void OnClick(int index)
    {
        AudioManager.Init.PlayBtnClick();
        switch (index)
        {
            case 0:
                go_cvs.SetActive(false);
                break;
        }
    }
}

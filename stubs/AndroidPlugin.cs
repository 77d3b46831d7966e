// Stand-in for the Android ads and billing plug-in (UnionAssets.FLE events, SA_Singleton, AdMob,
// in-app billing, native dialogs) and for Unity Ads (UnityEngine.Advertisements), not the plug-in
// itself: ads load and open at once, and billing answers every purchase unpaid.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
    public class CEvent
    {
        public string name;
        public object data;
    }

    public delegate void EventHandlerFunction();
    public delegate void DataEventHandlerFunction(CEvent e);

    public class EventDispatcher
    {
        Dictionary<string, List<System.Delegate>> listeners = new Dictionary<string, List<System.Delegate>>();

        List<System.Delegate> Of(string eventName)
        {
            if (!listeners.ContainsKey(eventName))
                listeners[eventName] = new List<System.Delegate>();
            return listeners[eventName];
        }

        public void addEventListener(string eventName, EventHandlerFunction handler) { Of(eventName).Add(handler); }
        public void addEventListener(string eventName, DataEventHandlerFunction handler) { Of(eventName).Add(handler); }
        public void removeEventListener(string eventName, EventHandlerFunction handler) { Of(eventName).Remove(handler); }
        public void removeEventListener(string eventName, DataEventHandlerFunction handler) { Of(eventName).Remove(handler); }

        public void dispatch(string eventName, object data = null)
        {
            foreach (System.Delegate handler in Of(eventName).ToList())
            {
                if (handler is EventHandlerFunction plain)
                    plain();
                else
                    ((DataEventHandlerFunction)handler)(new CEvent { name = eventName, data = data });
            }
        }
    }
}

public class SA_Singleton<T> where T : new()
{
    static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
                _instance = new T();
            return _instance;
        }
    }
}

public enum GoogleGenger { Male, Female }
public enum AndroidMonth { JANUARY, FEBRUARY, MARCH }
public enum GADBannerSize { BANNER, SMART_BANNER }
public enum GADInAppResolution { RESOLUTION_SUCCESS, RESOLUTION_FAILED }

public class GoogleMobileAdBanner
{
    public int id;
    public bool visible = true;
    public TextAnchor anchor;

    public void Hide() { visible = false; }
    public void Show() { visible = true; }
    public void Refresh() { }
    public void SetBannerPosition(TextAnchor anchor) { this.anchor = anchor; }
}

public class AndroidAdMobController : EventDispatcher
{
    public bool IsInited { get; private set; }
    List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();

    /// <summary>
    /// Only marks the controller as inited and ignores the unit id, where the plug-in starts the
    /// AdMob SDK.
    /// </summary>
    public void Init(string bannersUnitId)
    {
        IsInited = true;
    }

    public void SetInterstisialsUnitID(string id) { }
    public void SetGender(GoogleGenger gender) { }
    public void AddKeyword(string keyword) { }
    public void SetBirthday(int year, AndroidMonth month, int day) { }
    public void TagForChildDirectedTreatment(bool value) { }
    public void AddTestDevice(string deviceId) { }
    public void RecordInAppResolution(GADInAppResolution resolution) { }

    /// <summary>
    /// Reports loaded at once with no request, where the plug-in loads in the background and
    /// reports later.
    /// </summary>
    public void LoadInterstitialAd()
    {
        if (IsInited)
            dispatch("on_interstitial_ad_loaded");
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("ad: interstitial shown");
        dispatch("on_interstitial_ad_opened");
    }

    public void StartInterstitialAd()
    {
        LoadInterstitialAd();
        ShowInterstitialAd();
    }

    public GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size)
    {
        GoogleMobileAdBanner banner = new GoogleMobileAdBanner { id = banners.Count + 1 };
        banners.Add(banner);
        return banner;
    }

    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        GoogleMobileAdBanner banner = CreateAdBanner(0, 0, size);
        banner.anchor = anchor;
        return banner;
    }

    public void DestroyBanner(int id)
    {
        banners.RemoveAll(b => b.id == id);
    }
}

public static class AndroidMessage
{
    /// <summary>
    /// Only logs; the plug-in shows a native Android dialog.
    /// </summary>
    public static void Create(string title, string message)
    {
        Debug.Log("dialog: " + title + " " + message);
    }
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    public bool isSuccess;
    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;
}

public class AndroidInventory
{
    /// <summary>
    /// Always false here, whereas the plug-in answers from the user's Google Play purchases.
    /// </summary>
    public bool IsProductPurchased(string SKU) { return false; }
}

/// <summary>Connects and lists products with success; a purchase is answered unpaid unless a test
/// has called AnswerPaidForTest.</summary>
public class AndroidInAppPurchaseManager : EventDispatcher
{
    public AndroidInventory inventory = new AndroidInventory();
    List<string> products = new List<string>();
    bool paid;

    public void AnswerPaidForTest(bool value)
    {
        paid = value;
    }

    public void addProduct(string SKU) { products.Add(SKU); }

    BillingResult Result(bool success, string SKU = null)
    {
        return new BillingResult { isSuccess = success, response = success ? 0 : 1, message = success ? "OK" : "unpaid", purchase = new GooglePurchaseTemplate { SKU = SKU } };
    }

    public void loadStore(string publicKey) { dispatch("on_billing_setup_finished", Result(true)); }
    public void retrieveProducDetails() { dispatch("on_retrieve_produc_finished", Result(true)); }
    /// <summary>
    /// Answers at once with the test flag, without the Google Play purchase screen.
    /// </summary>
    public void purchase(string SKU) { dispatch("on_product_purchased", Result(paid, SKU)); }
    public void consume(string SKU) { dispatch("on_product_consumed", Result(paid, SKU)); }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported = true;
        public static bool allowPrecache;
        public static string gameId;

        /// <summary>
        /// Only stores the id and logs, where Unity Ads starts its SDK.
        /// </summary>
        public static void Initialize(string appId, bool testMode)
        {
            gameId = appId;
            Debug.Log("Unity Ads initialized");
        }
    }
}

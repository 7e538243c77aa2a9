/*
 * Keeps four purchase flags for the in-app products, loads them from saved preferences and sets
 * them when a purchase or restore reports a product id. Callers reach the one shared instance
 * through GetIAPMgr and call InitLockState to read the saved flags. A Buy method then, outside the
 * editor and debug mode, starts a store purchase through PluginManager and subscribes
 * OnPurchaseSuccess. That handler matches the returned id, closes any open mini store and runs the
 * matching UnLock method, which sets the flag and saves it under the product id, so each product
 * id is also its preference key. Restore takes the same route through OnRestoreQuerySuccess.
 */
using System.Collections.Generic;
using UnityEngine;


public class IAPManager
{
    /// <summary>
    /// True once the full-version product is bought or restored; LockItem checks it first and
    /// treats it as unlocking every item, whatever the other flags say.
    /// </summary>
    public bool _unLockAllVersion;

    /// <summary>
    /// Covers the seven food-group item types that LockItem checks against this flag.
    /// </summary>
    public bool _unLockAllFood;

    /// <summary>
    /// Covers every LockItem type outside the food group.
    /// </summary>
    public bool _unLockAllDec;

    public bool _unLockNoAds;

    //全解锁版本_apple
    private string FullVersionID = "net.weltanor.foodie.world.travels.unlockall";
    //all food
    private string AllFoodID = "net.weltanor.foodie.world.travels.food";
    //all decorations
    private string AllDecorationsID = "net.weltanor.foodie.world.travels.decorations";
    //no ads
    private string NoAdsID = "net.weltanor.foodie.world.travels.noads";
    /// <summary>
    /// Created on first access to GetIAPMgr and kept in a static field, so the same flags are seen
    /// from every scene.
    /// </summary>
    private static IAPManager _iapMgr = null;


    public static IAPManager GetIAPMgr
    {
        get
        {
            if (_iapMgr == null)
            {
                _iapMgr = new IAPManager();
            }
            return _iapMgr;
        }
    }

    /// <summary>
    /// LockItem.SetUnlockTime writes an item key and its unlock time here;
    /// LockItem.CheckUnlockState reads the time from PlayerPrefs instead.
    /// </summary>
    public Dictionary<string, long> unLockTimeDic = new Dictionary<string, long>();

    /// <summary>
    /// Must run before the flags are read, or all four stay false until a purchase; a key that was
    /// never saved reads as false.
    /// </summary>
    public void InitLockState()
    {
        _unLockAllVersion = PlayerPrefsX.GetBool(FullVersionID, false);
        _unLockAllFood = PlayerPrefsX.GetBool(AllFoodID, false);
        _unLockAllDec = PlayerPrefsX.GetBool(AllDecorationsID, false);
        _unLockNoAds = PlayerPrefsX.GetBool(NoAdsID, false);
    }

    #region 购买接口
    public void BuyFullVersion()
    {

        // In the editor or with GameMgr.isDebug the store is skipped and the purchase succeeds at
        // once, so unlock paths can be tested without a payment.
        if (Application.isEditor || GameMgr.isDebug)
        {
            OnPurchaseSuccess(FullVersionID);
            return;
        }

        PluginManager.Instance.PurchaseById(FullVersionID);
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;


    }

    public void BuyAllFood()
    {
        if (Application.isEditor || GameMgr.isDebug)
        {
            OnPurchaseSuccess(AllFoodID);
            return;
        }

        PluginManager.Instance.PurchaseById(AllFoodID);
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;

    }

    public void BuyAllDecorations()
    {
        if (Application.isEditor || GameMgr.isDebug)
        {
            OnPurchaseSuccess(AllDecorationsID);
            return;
        }

        PluginManager.Instance.PurchaseById(AllDecorationsID);
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;

    }

    public void BuyNoAds()
    {
        if (Application.isEditor || GameMgr.isDebug)
        {
            OnPurchaseSuccess(NoAdsID);
            return;
        }
        PluginManager.Instance.PurchaseById(NoAdsID);
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
    }

    /// <summary>
    /// Compares the reported id with each product id in turn; a match closes the mini store, then
    /// sets and saves one flag and returns, so a call unlocks at most one product. An unknown id is
    /// only logged.
    /// </summary>
    private void OnPurchaseSuccess(string s)
    {
        GameMgr.Log("购买成功" + s);
        if (s.Equals(FullVersionID))
        {
            HideShopStore();
            UnLockAllVersion();
            return;
        }
        if (s.Equals(AllFoodID))
        {
            HideShopStore();
            UnLockAllFood();
            return;
        }
        if (s.Equals(AllDecorationsID))
        {   
            HideShopStore();
            UnLockAllDec();
            return;
        }
        if (s.Equals(NoAdsID))
        {
            HideShopStore();
            UnLockNoAds();
            return;
        }
    }
    #endregion

    #region 恢复接口
    /// <summary>
    /// Starts the platform restore and attaches two handlers: the query handler receives the
    /// restored ids, the restore handler only marks ads as removed.
    /// </summary>
    public void Restore()
    {
        PluginManager.Instance.RestoreAllPurchases();
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnRestoreSuccessEvent += OnRestoreSuccess;      
    }

    /// <summary>
    /// A null or empty array does nothing. Ids that match no product are skipped, and the first id
    /// that matches a product unlocks it and ends the loop.
    /// </summary>
    void OnRestoreQuerySuccess(string[] iapIds)
    {
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string s = iapIds[i];
                if (s.Equals(FullVersionID))
                {
                    HideShopStore();
                    UnLockAllVersion();

                    break;
                }
                if (s.Equals(AllFoodID))
                {
                    HideShopStore();
                    UnLockAllFood();

                    break;
                }
                if (s.Equals(AllDecorationsID))
                {
                    HideShopStore();
                    UnLockAllDec();

                    break;
                }
                if (s.Equals(NoAdsID))
                {
                    HideShopStore();
                    UnLockNoAds();

                    break;
                }
            }
        }
    }

    void OnRestoreSuccess(string str)
    {
        // The reported string is not examined; any restore success sets the ads-removed flag.
        PluginManager.Instance.IsAdRemovedByIAP = true;
    }
    #endregion
    /// <summary>
    /// Removes ads as well, but sets only its own flag; the food, decoration and no-ads flags stay
    /// as they were, and readers such as LockItem check this flag on its own.
    /// </summary>
    void UnLockAllVersion()
    {
        _unLockAllVersion = true;
        PlayerPrefsX.SetBool(FullVersionID, _unLockAllVersion);
        PluginManager.Instance.IsAdRemovedByIAP = true;
    }

     void UnLockAllFood()
    {
        _unLockAllFood = true;
        PlayerPrefsX.SetBool(AllFoodID, _unLockAllFood);
    }
     void UnLockAllDec()
    {
        _unLockAllDec = true;
        PlayerPrefsX.SetBool(AllDecorationsID, _unLockAllDec);
    }

     void UnLockNoAds()
    {
        _unLockNoAds = true;
        PlayerPrefsX.SetBool(NoAdsID, _unLockNoAds);
        PluginManager.Instance.IsAdRemovedByIAP = true;
    }

    /// <summary>
    /// Finds the open mini store by its instantiated-clone name; with none open nothing happens.
    /// BtnEvent_HideStore also plays a click sound and animates the close button.
    /// </summary>
    void HideShopStore()
    {
        GameObject gs = GameObject.Find("MiniStore(Clone)");
        if (gs != null)
        {
            gs.GetComponent<MiniStoreMgr>().BtnEvent_HideStore();
        }
    }
}

// Plain stand-in for the ad / billing / native SDK. No ad is ever shown and nothing is ever paid,
// unless a test's own call says an ad is ready (SetAdReady) or marks a product paid (MarkPaid).
// Answers come on the next frame, as the SDK's callbacks would.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AdType { Banner, Interstitial, Video, Native }

public class PluginManager
{
    static PluginManager _instance;
    public static PluginManager Instance { get { return _instance ?? (_instance = new PluginManager()); } }

    readonly HashSet<string> _paid = new HashSet<string>();
    bool _adReady;

    public bool IsAdRemovedByIAP { get; set; }
    public int showBannerSceneIdx;
    public readonly AdsPlugin adsPlugin;
    public readonly InternalSDK internalSDk = new InternalSDK();

    public event Action<AdType> OnAdsWillRemoveHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action<string> OnRestoreSuccessEvent;

    PluginManager() { adsPlugin = new AdsPlugin(this); }

    /// <summary>Test-only: a fresh SDK with nothing paid and no ad ready.</summary>
    public static void Reset() { _instance = null; }

    /// <summary>Test-only: the store reports this product as bought.</summary>
    public void MarkPaid(string productId) { _paid.Add(productId); }

    /// <summary>Test-only: the next ads asked for are shown (and then closed).</summary>
    public void SetAdReady(bool ready) { _adReady = ready; }

    public void AddNetworkCheckCallBack(Action<object> callBack)
    {
        Engine.NextFrame(() => callBack(true));
    }

    /// <summary>Succeeds only for a product a test marked paid; otherwise no answer comes.</summary>
    public void PurchaseById(string productId)
    {
        if (_paid.Contains(productId)) Engine.NextFrame(() => OnPurchaseSuccessEvent?.Invoke(productId));
    }

    /// <summary>Reports the paid products; with none, the restore fails and reports nothing.</summary>
    public void RestoreAllPurchases()
    {
        if (_paid.Count == 0) return;
        string[] ids = new List<string>(_paid).ToArray();
        Engine.NextFrame(() =>
        {
            OnRestoreQuerySuccessEvent?.Invoke(ids);
            OnRestoreSuccessEvent?.Invoke("restored");
        });
    }

    public void ShowInterstitialRewardAd(Action<bool> callBack)
    {
        bool shown = ShowAd((int)AdType.Interstitial);
        Engine.NextFrame(() => callBack(shown));
    }

    /// <summary>False when no reward ad is ready; else the reward comes, not skipped.</summary>
    public bool ShowRewardAdOrShowCrossIfRewardNotReady(Action<string, int, bool> callBack)
    {
        if (!ShowAd((int)AdType.Video)) return false;
        Engine.NextFrame(() =>
        {
            callBack("reward", 1, false);
            OnAdsRewardHandler?.Invoke("reward", 1, false);
            OnAdsRemoveHandler?.Invoke(AdType.Video);
        });
        return true;
    }

    internal bool ShowAd(int type)
    {
        if (!_adReady) return false;
        Engine.NextFrame(() => OnAdsWillRemoveHandler?.Invoke((AdType)type));
        return true;
    }

    public class AdsPlugin
    {
        readonly PluginManager _owner;
        internal AdsPlugin(PluginManager owner) { _owner = owner; }

        public bool ShowAd(int type) { return _owner.ShowAd(type); }
    }

    public class InternalSDK
    {
        /// <summary>How often the rate dialog of the store was asked for.</summary>
        public int rateCount;
        public void rateUs() { rateCount++; }
    }
}

/// <summary>Plain stand-in for the SDK's module tracker: records each module entered.</summary>
public class ModuleManager
{
    static ModuleManager _instance;
    public static ModuleManager Instance { get { return _instance ?? (_instance = new ModuleManager()); } }

    public readonly List<string> entered = new List<string>();

    public static void Reset() { _instance = null; }

    public void EnterModule(string moduleName, bool showAd = true) { entered.Add(moduleName); }
}

/// <summary>Plain stand-in for the SDK's cross-promotion button.</summary>
public class MoreGameButton : MonoBehaviour { }

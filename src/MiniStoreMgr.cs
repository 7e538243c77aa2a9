/*
 * Drives the mini store popup: it drops in through GameMgr.ShowWinDropDown, sends purchases to
 * IAPManager, and offers a free ad unlock for the LockItem that opened it. Each buy or free-unlock
 * tap first starts hiding the store, and the hide's completion callback destroys the object 1.2
 * seconds later. Ad callbacks that come after that must therefore not rely on the store still
 * being there. A free unlock ends in OnUnlocked, which stamps the item's unlock time and hides its
 * lock. A small tips panel shows already-bought messages and is closed by Btnevent_Sure.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniStoreMgr : MonoBehaviour
{
    public Transform btnClose;

    public Transform tips;


    public Transform btnGetFree;//赠送按钮
    public Transform tipsMask;
    public Text tipsDes;
    [System.NonSerialized] public LockItem lockItem;
    private Transform _root;

    // Use this for initialization
    void Start()
    {

        // Starts above the visible area, at the same height LockItem passes when loading the
        // store.
        transform.localPosition = new Vector3(0, 1200, 0);
    }

 

    void ShowTips(string s)
    {
        tipsMask.gameObject.SetActive(true);
        tipsDes.text = s;
        tips.DOScale(Vector2.one, 0.25f);
    }

    /// <summary>
    /// Keeps the root so BtnEvent_OpenShop can load the full shop under it; once the drop-in ends,
    /// the free button pulses to 0.85 scale and back with an endless yoyo loop (-1).
    /// </summary>
    public void ShowStore(Transform root,bool show =true)
    {
        _root = root;
        GameMgr.ShowWinDropDown(transform, () =>
       {
           btnGetFree.DOScale(new Vector2(0.85f, 0.85f), 0.5f).SetLoops(-1, LoopType.Yoyo);
       }, null, show);
    }
    #region 弹窗
    /// <summary>
    /// GameMgr.isMiniStoreLoad is cleared only when the hide animation reports completion, and the
    /// object is destroyed 1.2 s after that.
    /// </summary>
    public void BtnEvent_HideStore()
    {
        MusicMgr.PlayOnceM("Click button");
        GameMgr.BtnOnClickAnimation(btnClose, true);
        GameMgr.ShowWinDropDown(transform, null, () =>
        {
            GameMgr.isMiniStoreLoad = false;
            Destroy(gameObject, 1.2f);
        }, false);

    }

    IEnumerator ShowShop()
    {
        // 0.85 s is shorter than the 1.2 s destroy delay set beside the StartCoroutine call, so
        // this coroutine, which runs on this object, finishes before the object goes away.
        yield return new WaitForSeconds(0.85f);
        GameMgr.LoadShop(_root, new Vector3(0, 1200, 0), Vector3.one);
    }

    public void BtnEvent_OpenShop()
    {
        GameMgr.ShowWinDropDown(transform, null, () =>
        {
            GameMgr.isMiniStoreLoad = false;
            StartCoroutine(ShowShop());
            Destroy(gameObject, 1.2f);
        }, false);
    }
    #endregion

    public void BtnEvent_BuyItem(int index)
    {
        MusicMgr.PlayOnceM("Click button");
        BtnEvent_HideStore();
        BuyItemSDK(index);
    }
    /// <summary>
    /// Index 0 and 2 do nothing; 1 buys the full version unless food, decorations and no-ads are
    /// all owned; 3 buys all food unless the full version or food is already owned.
    /// </summary>
    void BuyItemSDK(int index)
    {
        switch (index)
        {
            case 0:
                break;
            case 1:
                if (IAPManager.GetIAPMgr._unLockAllDec && IAPManager.GetIAPMgr._unLockNoAds && IAPManager.GetIAPMgr._unLockAllFood)
                {
                    ShowTips("You have already bought all !");
                }
                else
                {
                    IAPManager.GetIAPMgr.BuyFullVersion();
                }
                    break;
            case 2:
                break;

            case 3:
                if (IAPManager.GetIAPMgr._unLockAllVersion)
                {
                    ShowTips("You have already bought all !");
                }
                else
                {
                    if (IAPManager.GetIAPMgr._unLockAllFood)
                    {
                        ShowTips("You have already bought this !");
                    }
                    else
                    {
                        IAPManager.GetIAPMgr.BuyAllFood();
                    }
                }   
                break;
        }

    }

    public void BtnEvent_GetFree()
    {
        BtnEvent_HideStore();
        // Only the editor skips the ad here; debug mode still goes through the ad path.
        if (Application.isEditor)
        {
            OnUnlocked();
            return;
        }
        // lockItem must have been set by the LockItem that opened the store before this point.
        if (lockItem.lockType == LockItem.ELockType.vedio)
        {
            GameMgr.Log("视频解锁");
            // Game audio is muted while the video plays; it is turned back up right away if no ad
            // could be shown, or later in OnAdsRewardHandler.
            AudioManager.Instance.volume = 0;
            bool isLoder = PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady((name, amount, skip) =>
            {
                OnAdsRewardHandler(name, amount, skip);
                // The store was hidden on the tap and is destroyed 1.2 s later; a longer ad finds it gone.
                if (this) BtnEvent_HideStore();
            });
            if (!isLoder)
            {
                AudioManager.Instance.volume = 1;
            }
        }
        else
        {
            GameMgr.Log("广告解锁");
            PluginManager.Instance.ShowInterstitialRewardAd(show =>
            {
                OnAdsHandle(show);
            });
        }
    }

    private void OnAdsHandle(bool s)
    {
        if (s)
        {
            OnUnlocked();
        }
    }

    /// <summary>
    /// A skipped video does not unlock, but the volume is restored either way.
    /// </summary>
    private void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {

        RemoveAllVideoListeners();
        if (!isSkipped)
        {
            OnUnlocked();
        }
        AudioManager.Instance.volume = 1;
    }

    private void OnAdsRemovedHandler(AdType adType)
    {
        //video
        if (adType == AdType.Video)
        {
            RemoveAllVideoListeners();
            AudioManager.Instance.volume = 1;
        }
    }

    private void RemoveAllVideoListeners()
    {

        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
    }

    /// <summary>
    /// Volume is set back here as well because the interstitial path reaches this without passing
    /// OnAdsRewardHandler.
    /// </summary>
    private void OnUnlocked()
    {
        AudioManager.Instance.volume = 1;
        lockItem.SetUnlockTime();
        lockItem.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the mask at once and shrinks the tips panel to zero over 0.25 s, undoing ShowTips.
    /// </summary>
    public void Btnevent_Sure()
    {
        tipsMask.gameObject.SetActive(false);
        MusicMgr.PlayOnceM("Click button");
        tips.DOScale(Vector2.zero, 0.25f);
    }
}

/*
 * Drives the purchase panel. Init places it at y=1200 and finds the shared mask. ShowShop and
 * BtnEvent_HideShop animate it through GameMgr.ShowWinDropDown, and hiding also clears isShopLoad,
 * hides the mask and destroys the panel. Each buy button passes an index to BuyItemSDK, which
 * checks the IAPManager unlock flags and either shows an already-bought tip or starts the
 * purchase. Btnevent_Sure closes that tip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class ShopManager : MonoBehaviour {

    public Transform[] itemSells = new Transform[4];
    public Transform btnClose;
    public Transform tips;
    public Transform tipsMask;
    public Text tipsDes;

    private GameObject mask;

    private void Start()
    {
        Init();
    }


    private void Init()
    {
        transform.localPosition = new Vector3(0, 1200, 0);
        // Takes the first child of the MaskCanvas object.
        mask = GameObject.Find("MaskCanvas").transform.GetChild(0).gameObject;
    }

    void ShowTips(string s)
    {
        
        tipsMask.gameObject.SetActive(true);
        tipsDes.text = s;
        tips.DOScale(Vector2.one, 0.25f);
    }


    public void ShowShop(bool show = true)
    {
        GameMgr.ShowWinDropDown(transform, () => {
        }, null, show);
    }

    #region ButtonEvent

    public void BtnEvent_HideShop()
    {
        GameMgr.BtnOnClickAnimation(btnClose, true);
        MusicMgr.PlayOnceM("Click button");
        GameMgr.ShowWinDropDown(transform, null, () =>
        {
            GameMgr.isShopLoad = false;
            mask.SetActive(false);
            // The 1.2 s destroy delay comes after the drop-down completes.
            Destroy(gameObject, 1.2f);
        }, false);
    }

    public void BtnEvent_Restore()
    {
        IAPManager.GetIAPMgr.Restore();
    }

    public void BtnEvent_BuyItem(int index)
    {
        // The index must be valid for itemSells; this runs before the switch.
        GameMgr.BtnOnClickAnimation(itemSells[index], true);
        MusicMgr.BtnOnclickAudio("CALTARIO/Sound/OnceM/Click button");
        BuyItemSDK(index);

    }

    private void BuyItemSDK(int index)
    {
        // Index 0 = decorations, 1 = full version, 2 = all food, 3 = no ads; any other index does
        // nothing.
        switch (index)
        {
            case 0:   //购买的是配菜
                if (IAPManager.GetIAPMgr._unLockAllVersion)
                {
                    ShowTips("You have already bought all !");
                }
                else
                {
                    if (IAPManager.GetIAPMgr._unLockAllDec)
                    {
                        ShowTips("You have already bought this !");
                    }
                    else
                    {
                        IAPManager.GetIAPMgr.BuyAllDecorations();
                    }
                }
                break;
            case 1:   //购买的是全版本
                // && binds tighter than ||, so this is true when the full version is owned, or
                // when decorations, no-ads and all food are all owned.
                if (IAPManager.GetIAPMgr._unLockAllVersion || IAPManager.GetIAPMgr._unLockAllDec && IAPManager.GetIAPMgr._unLockNoAds && IAPManager.GetIAPMgr._unLockAllFood)
                {
                    ShowTips("You have already bought all !");
                }
                else
                {
                    IAPManager.GetIAPMgr.BuyFullVersion();
                }
                break;
            case 2:   //购买的是全部食物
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
            case 3:   //没有广告
                if (IAPManager.GetIAPMgr._unLockAllVersion)
                {
                    ShowTips("You have already bought all !");
                }
                else
                {
                    if (IAPManager.GetIAPMgr._unLockNoAds)
                    {
                        ShowTips("You have already bought this !");
                    }
                    else
                    {
                        IAPManager.GetIAPMgr.BuyNoAds();
                    }
                }
                break;
            default:
                break;
        }


    }

    public void Btnevent_Sure()
    {
        tipsMask.gameObject.SetActive(false);
        MusicMgr.PlayOnceM("Click button");
        // Hides the mask at once, while the tip shrinks to zero over 0.25 s.
        tips.DOScale(Vector2.zero, 0.25f);
    }

    #endregion ButtonEvent

}

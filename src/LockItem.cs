/*
 * Marks a lockable shop item and hides itself once the item counts as unlocked, either through a
 * purchase flag in IAPManager or through an ad unlock less than a day old. Each frame Update keeps
 * the object active only while CheckUnlockState reports it locked. Clicking a food lock shakes the
 * parent and opens the mini store with this item attached. Other types show an interstitial reward
 * ad, and if it is shown, SetUnlockTime stores the current time under a key made from the item
 * type and id, which CheckUnlockState reads back.
 */
using DG.Tweening;
using UnityEngine;

public class LockItem : MonoBehaviour
{
    /// <summary>
    /// In the food branch of CheckUnlockState an id of 0 is never locked; the decoration branch has
    /// no such case.
    /// </summary>
    public int id;//0为unlockAll的id
    /// <summary>
    /// Added to the enum value of hotdogDec or pizzaDec to form the storage key, so one lock keeps
    /// a separate time per decoration category.
    /// </summary>
    [System.NonSerialized] public int decorateType;
    public EItemType itemType;
    public ELockType lockType;

    /// <summary>
    /// The order of these values matters because decorateType shifts hotdogDec and pizzaDec by
    /// number to build keys.
    /// </summary>
    public enum EItemType
    {
        food,
        hotdogBox,
        hotdogDec,
        tacoMeat,
        tacoVegetable,
        tacoCheese,
        tacoSauce,
        pizzaModel,
        pizzaDec,
        riceBallColor,
        riceBallSugar,
        riceBallFlower,
        jellyColor,
        jellyFlower,
        jellyModel

    }
    /// <summary>
    /// MiniStoreMgr.BtnEvent_GetFree reads this: vedio shows a reward video, ads shows an
    /// interstitial.
    /// </summary>
    public enum ELockType
    {
        ads,
        vedio
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // An unlock from a purchase or an unlock time shows up on the next frame. Once the object
        // is inactive Update no longer runs, so a hidden lock does not reappear on its own when
        // its 24 hours pass.
        gameObject.SetActive(CheckUnlockState());
    }

    public void SetDecorateType(int type)
    {
        decorateType = type;
    }

    public void OnClick()
    {
        // The mini store is created under TipsCanvas, so that object must be in the scene.
        Transform canvasParent = GameObject.Find("TipsCanvas").transform;
        if(itemType ==EItemType.food)
        {
            transform.parent.DOShakeScale(0.8f, 0.15f, 5, 45);
            MiniStoreMgr miniStore = GameMgr.LoadMiniStore(canvasParent, new Vector3(0, 1200, 0), Vector2.one);
            if (miniStore != null)
            {
                // The store keeps this reference so its free-unlock button can stamp this item's
                // time and hide it.
                miniStore.lockItem = this;
            }
        }
        else {
            // The editor and debug mode unlock at once without showing an ad.
            if (Application.isEditor|| GameMgr.isDebug)
            {
                GameMgr.Log("编辑器解锁");


                SetUnlockTime();
                gameObject.SetActive(false);
                return;
            }
            GameMgr.Log("广告解锁");
            PluginManager.Instance.ShowInterstitialRewardAd(show =>
            {
                // Only a shown ad unlocks; a false result leaves the lock in place.
                if (show)
                {


                    SetUnlockTime();
                    gameObject.SetActive(false);
                }
            });
        }
    }

    public void SetUnlockTime()
    {
        // Key is the enum name plus the id. For the two decoration types the enum value is shifted
        // first: hotdogDec (2) with decorateType 0 and id 4 gives "hotdogDec4", with decorateType
        // 2 it gives "tacoVegetable4".
        string key = itemType + id.ToString();
        if (itemType == EItemType.hotdogDec || itemType == EItemType.pizzaDec)
        {
            key = (EItemType)(itemType + decorateType) + id.ToString();
        }
        long nowTime = GameMgr.NowTimeToUT();
        GameMgr.Log("当前秒数" + nowTime);
        // CheckUnlockState reads only the PlayerPrefs copy, so the saved string is what lasts
        // between runs.
        IAPManager.GetIAPMgr.unLockTimeDic[key] = nowTime;
        PlayerPrefs.SetString(key, nowTime.ToString());
    }

    /// <summary>
    /// Returns true while the item is still locked. Example: unlocked at time 1000, at 87400 the
    /// difference is 86400, which is not greater, so it stays unlocked; at 87401 it locks again. A
    /// key never saved reads as 0, so the item counts as locked.
    /// </summary>
    public bool CheckUnlockState()
    {
        if (IAPManager.GetIAPMgr._unLockAllVersion)
        {
            return false;
        }
        // These seven types make up the food group covered by the all-food purchase; every other
        // type falls to the decoration branch.
        if (itemType == EItemType.food|| itemType == EItemType.tacoMeat
            || itemType == EItemType.tacoVegetable || itemType == EItemType.pizzaModel
            || itemType == EItemType.riceBallColor || itemType== EItemType.riceBallSugar
            || itemType ==EItemType.jellyColor)
        {
            if (IAPManager.GetIAPMgr._unLockAllFood)
            {
                return false;
            }
            if (id == 0)
            {
                return false;
            }
            string key = itemType +  id.ToString();          
            long nowTime = GameMgr.NowTimeToUT();
            long oldTime = long.Parse(PlayerPrefs.GetString(key, "0"));
            return nowTime - oldTime > 86400;
        }
        else
        {
            if (IAPManager.GetIAPMgr._unLockAllDec)
            {
                return false;
            }
            string key = itemType + id.ToString();
            if (itemType == EItemType.hotdogDec || itemType == EItemType.pizzaDec)
            {
                key = (EItemType)(itemType + decorateType) + id.ToString();
            }
            long nowTime = GameMgr.NowTimeToUT();
            long oldTime = long.Parse(PlayerPrefs.GetString(key, "0"));
            return nowTime - oldTime > 86400;
        }
        

       
    }

}

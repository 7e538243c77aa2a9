/*
 * Tests the home page and the pop-up panels (shop, mini store, rate-us). They build scenes, click
 * buttons through PointerInput or call the button handlers directly, then run the engine clock so
 * slide-in, slide-out and delayed scene loads complete. Purchases are expected to unlock nothing
 * until PluginManager marks the product paid, and ad unlocks to do nothing until an ad is set
 * ready. Each panel is expected to refuse a second load while one is open, clear its GameMgr load
 * flag on closing and be destroyed a little later. The tests check that destruction through the
 * false result of the Unity-style bool conversion.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class HomePageTests : PanelWorld
{
    /// <summary>
    /// Registers the panels, loads Home and captures the page its builder makes. SelectPage is
    /// added with a null builder so loading it succeeds and builds nothing; without that entry
    /// LoadSceneAsync would log an error and return null.
    /// </summary>
    HomePage Home()
    {
        RegisterPanels();
        HomePage page = null;
        LoadScene("Home", () => page = Scenes.Home());
        SceneManager.AddScene("SelectPage", null);
        return page;
    }

    [Fact]
    public void PlayBecomesClickableAndLoadsTheMapOnce()
    {
        HomePage page = Home();
        // At 3 s the intro is still running, so the click is refused and the logo is still above y
        // 400; 0.6 s more makes play interactable.
        Engine.Run(3.0f);
        Assert.False(PointerInput.Click(page.btnPlay));
        Assert.True(page.logo.localPosition.y > 400);
        Engine.Run(0.6f);
        Assert.True(page.btnPlay.interactable);

        Assert.True(PointerInput.Click(page.btnPlay));
        // Forcing interactable back on lets a second click through, yet the asserts below still
        // expect one Let's play effect and a single scene change.
        page.btnPlay.interactable = true;
        Assert.True(PointerInput.Click(page.btnPlay));
        // The load takes effect between 1.8 and 1.9 s after the click: Home is still active at 1.8
        // s, SelectPage at 1.9 s.
        Engine.Run(1.8f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Engine.Run(0.1f);
        Assert.Equal("SelectPage", SceneManager.GetActiveScene().name);
        Assert.Single(Effects().FindAll(e => e.EndsWith("Let's play")));
        Assert.Equal("LANVORO1082/Sound/BGM/Fun energetic", AudioManager.Instance.bgMusic);
    }

    [Fact]
    public void StoreRateUsAndPrivacyOpenTheirPanelsAndClosingLiftsTheMask()
    {
        HomePage page = Home();
        // Store and privacy are clicked in the same frame; the privacy click is seen only through
        // the URL recorded in Application.openedUrls.
        PointerInput.Click(page.btnStore);
        PointerInput.Click(page.btnPrivacy);
        Engine.Run(2f);
        Assert.True(page.mask_1.activeSelf);
        Transform shop = page.tipsRoot.Find("Shop(Clone)");
        // The shop slides down to y 0 within 2 s; a precision of 2 decimal places absorbs the
        // tween's float rounding.
        Assert.Equal(0f, shop.localPosition.y, 2);
        Assert.Equal(new[] { "https://www.studio.example/privacy/" }, Application.openedUrls.ToArray());
        shop.GetComponent<ShopManager>().BtnEvent_HideShop();
        Engine.Run(2f);
        // mask_1 is expected to be active while a panel is open and inactive 2 s after it closes.
        Assert.False(page.mask_1.activeSelf);

        PointerInput.Click(page.btnRateUs);
        Engine.Run(2f);
        Assert.True(page.mask_1.activeSelf);
        page.tipsRoot.Find("RateUs(Clone)").GetComponent<RateUSManager>().BtnEvent_NotNow();
        Engine.Run(2f);
        Assert.False(page.mask_1.activeSelf);
        Assert.Empty(Engine.Errors);
    }
}

public class ShopTests : PanelWorld
{
    /// <summary>
    /// Product ids used for MarkPaid and as saved keys; the full-version id is read back with
    /// PlayerPrefsX.GetBool.
    /// </summary>
    const string AllFood = "net.weltanor.foodie.world.travels.food";
    const string FullVersion = "net.weltanor.foodie.world.travels.unlockall";

    ShopManager Shop()
    {
        // Loads the shop 1200 units above the panel scene and runs 2 s so the drop-in has landed
        // at y 0.
        ShopManager shop = GameMgr.LoadShop(PanelScene(), new Vector3(0, 1200, 0), Vector3.one);
        Engine.Run(2f);
        return shop;
    }

    [Fact]
    public void ShopDropsInBuysAndCloses()
    {
        ShopManager shop = Shop();
        Assert.Equal(0f, shop.transform.localPosition.y, 2);
        // While one shop is open, a second LoadShop returns null.
        Assert.Null(GameMgr.LoadShop(shop.transform.parent, Vector3.zero, Vector3.one));

        // The product has to be marked paid before the buy, since
        // UnpaidPurchasesAndRestoreUnlockNothing shows that an unmarked buy unlocks nothing.
        PluginManager.Instance.MarkPaid(FullVersion);
        shop.BtnEvent_BuyItem(1);
        Engine.Run(0.1f);
        Assert.True(IAPManager.GetIAPMgr._unLockAllVersion);
        Assert.True(PlayerPrefsX.GetBool(FullVersion));
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP);

        shop.BtnEvent_HideShop();
        Engine.Run(0.4f);
        // isShopLoad is already false 0.4 s after closing; by 1.7 s the shop object is destroyed
        // and the mask canvas's first child is inactive.
        Assert.False(GameMgr.isShopLoad);
        Engine.Run(1.3f);
        Assert.False(shop);
        Assert.False(GameObject.Find("MaskCanvas").transform.GetChild(0).gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UnpaidPurchasesAndRestoreUnlockNothing()
    {
        ShopManager shop = Shop();
        // Tries indices 0 to 3 and a restore with nothing marked paid; none of the four unlock
        // flags, the all-food key or the ad removal may change.
        for (int i = 0; i < 4; i++) shop.BtnEvent_BuyItem(i);
        shop.BtnEvent_Restore();
        Engine.Run(1f);

        IAPManager iap = IAPManager.GetIAPMgr;
        Assert.False(iap._unLockAllVersion || iap._unLockAllFood || iap._unLockAllDec || iap._unLockNoAds);
        Assert.False(PlayerPrefs.HasKey(AllFood));
        Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
    }

    [Fact]
    public void RestoreReportsOnlyPaidProductsAndOwnedItemsShowATip()
    {
        ShopManager shop = Shop();
        PluginManager.Instance.MarkPaid(AllFood);
        shop.BtnEvent_Restore();
        Engine.Run(0.1f);
        Assert.True(IAPManager.GetIAPMgr._unLockAllFood);
        // Restore reports just the product marked paid: all food unlocks while the full version
        // stays locked.
        Assert.False(IAPManager.GetIAPMgr._unLockAllVersion);

        // Index 2 is expected to be the all-food product, already owned after the restore, so
        // buying it shows the already-bought tip instead.
        shop.BtnEvent_BuyItem(2);
        Engine.Run(0.5f);
        Assert.Equal("You have already bought this !", shop.tipsDes.text);
        Assert.True(shop.tipsMask.gameObject.activeSelf);
        Assert.Equal((Vector3)Vector2.one, shop.tips.localScale);

        // Sure hides the tip within 0.5 s: the mask goes inactive and the tip scales back to zero.
        shop.Btnevent_Sure();
        Engine.Run(0.5f);
        Assert.False(shop.tipsMask.gameObject.activeSelf);
        Assert.Equal((Vector3)Vector2.zero, shop.tips.localScale);
    }
}

public class MiniStoreTests : PanelWorld
{
    /// <summary>
    /// Builds a MakeFood scene whose canvas holds a dish carrying a food LockItem with the given id
    /// and lockType vedio.
    /// </summary>
    LockItem FoodLock(int id)
    {
        RegisterPanels();
        LockItem item = null;
        LoadScene("MakeFood", () =>
        {
            Transform canvas = Stage();
            item = UI<LockItem>("lock", UI("dish", canvas).transform);
            item.id = id;
            item.itemType = LockItem.EItemType.food;
            item.lockType = LockItem.ELockType.vedio;
        });
        return item;
    }

    [Fact]
    public void LockedDishOpensTheMiniStoreAndGetFreeNeedsAnAd()
    {
        LockItem item = FoodLock(2);
        // CheckUnlockState returning true means the item is still locked; it turns false once the
        // item is unlocked.
        Assert.True(item.CheckUnlockState());
        item.OnClick();
        MiniStoreMgr store = GameObject.Find("MiniStore(Clone)").GetComponent<MiniStoreMgr>();
        Assert.Same(item, store.lockItem);
        Engine.Run(2f);
        Assert.Equal(0f, store.transform.localPosition.y, 2);

        // With no ad ready, Get Free closes the store without unlocking, so the lock stays active.
        store.BtnEvent_GetFree();
        Engine.Run(2f);
        Assert.True(item.gameObject.activeSelf);
        Assert.False(GameMgr.isMiniStoreLoad);
        Assert.False(store);

        // Once an ad is ready, the same path hides the lock and records it in unLockTimeDic under
        // the item type name plus id, food2.
        PluginManager.Instance.SetAdReady(true);
        item.OnClick();
        store = GameObject.Find("MiniStore(Clone)").GetComponent<MiniStoreMgr>();
        store.BtnEvent_GetFree();
        Engine.Run(0.2f);
        Assert.False(item.gameObject.activeSelf);
        Assert.False(item.CheckUnlockState());
        Assert.True(IAPManager.GetIAPMgr.unLockTimeDic.ContainsKey("food2"));
    }

    [Fact]
    public void MiniStoreBuysTheFullVersionAndOpensTheShop()
    {
        LockItem item = FoodLock(3);
        item.OnClick();
        // While the mini store is open, a second LoadMiniStore returns null.
        Assert.Null(GameMgr.LoadMiniStore(item.transform, Vector3.zero, Vector3.one));
        MiniStoreMgr store = GameObject.Find("MiniStore(Clone)").GetComponent<MiniStoreMgr>();
        PluginManager.Instance.MarkPaid("net.weltanor.foodie.world.travels.unlockall");
        store.BtnEvent_BuyItem(1);
        Engine.Run(0.2f);
        Assert.True(IAPManager.GetIAPMgr._unLockAllVersion);
        Assert.False(item.CheckUnlockState());

        // Waits for the bought store to close before clicking again; OpenShop then replaces the
        // mini store with a shop under TipsCanvas within 1.5 s.
        Engine.Run(2f);
        item.OnClick();
        store = GameObject.Find("MiniStore(Clone)").GetComponent<MiniStoreMgr>();
        Transform tips = GameObject.Find("TipsCanvas").transform;
        store.BtnEvent_OpenShop();
        Engine.Run(1.5f);
        Assert.False(store);
        Assert.NotNull(tips.Find("Shop(Clone)"));
        Assert.True(GameMgr.isShopLoad);
    }
}

public class UnlockRuleTests : PanelWorld
{
    static LockItem Item(LockItem.EItemType type, int id)
    {
        LockItem item = new GameObject("lock").AddComponent<LockItem>();
        item.itemType = type;
        item.id = id;
        return item;
    }

    [Fact]
    public void ItemsUnlockForADayUnlessBought()
    {
        // Food id 0 reads as unlocked from the start, while tacoMeat id 2 starts locked.
        Assert.False(Item(LockItem.EItemType.food, 0).CheckUnlockState());
        LockItem meat = Item(LockItem.EItemType.tacoMeat, 2);
        Assert.True(meat.CheckUnlockState());
        meat.SetUnlockTime();
        Assert.False(meat.CheckUnlockState());
        // A saved unlock time 86401 s in the past is treated as expired, so the item reads as
        // locked again.
        PlayerPrefs.SetString("tacoMeat2", (GameMgr.NowTimeToUT() - 86401).ToString());
        Assert.True(meat.CheckUnlockState());

        // Hot-dog and pizza decorations key on itemType + decorateType.
        LockItem dec = Item(LockItem.EItemType.hotdogDec, 2);
        // Unlocking decorateType 1 leaves decorateType 0 locked and the tacoMeat2 key in place.
        dec.SetDecorateType(1);
        dec.SetUnlockTime();
        Assert.False(dec.CheckUnlockState());
        Assert.True(PlayerPrefs.HasKey("tacoMeat2"));
        dec.SetDecorateType(0);
        Assert.True(dec.CheckUnlockState());

        // _unLockAllDec unlocks the decoration but not the pizza model, which waits for
        // _unLockAllFood.
        IAPManager.GetIAPMgr._unLockAllDec = true;
        Assert.False(dec.CheckUnlockState());
        Assert.True(Item(LockItem.EItemType.pizzaModel, 1).CheckUnlockState());
        IAPManager.GetIAPMgr._unLockAllFood = true;
        Assert.False(Item(LockItem.EItemType.pizzaModel, 1).CheckUnlockState());
    }

    [Fact]
    public void DecorationUnlocksOnlyThroughAShownAd()
    {
        LoadScene("MakeFood", () => Stage());
        LockItem dec = Item(LockItem.EItemType.jellyFlower, 1);
        Engine.Step(1f / 60f);
        Assert.True(dec.gameObject.activeSelf);
        // Without a ready ad the click leaves the decoration visible; after SetAdReady the click
        // hides it and saves the jellyFlower1 key.
        dec.OnClick();
        Engine.Run(0.1f);
        Assert.True(dec.gameObject.activeSelf);

        PluginManager.Instance.SetAdReady(true);
        dec.OnClick();
        Engine.Run(0.1f);
        Assert.False(dec.gameObject.activeSelf);
        Assert.True(PlayerPrefs.HasKey("jellyFlower1"));
    }
}

public class RateUsTests : PanelWorld
{
    RateUSManager Open()
    {
        // Loads rate-us 1200 units above the panel scene and waits 2 s for it to drop into place.
        RateUSManager rate = GameMgr.LoadRateUs(PanelScene(), new Vector3(0, 1200, 0), Vector3.one);
        Engine.Run(2f);
        return rate;
    }

    [Fact]
    public void SureAndYesRateAndClose()
    {
        RateUSManager rate = Open();
        Assert.Equal(0f, rate.transform.localPosition.y, 2);
        Assert.Null(GameMgr.LoadRateUs(rate.transform.parent, Vector3.zero, Vector3.one));
        // Sure forwards one rating to the SDK and clears isRateUsLoad at once; the panel is
        // destroyed within 1.3 s.
        rate.BtnEvent_Sure();
        Assert.Equal(1, PluginManager.Instance.internalSDk.rateCount);
        Assert.False(GameMgr.isRateUsLoad);
        Engine.Run(1.3f);
        Assert.False(rate);

        // Reopened under Canvas; Yes counts a second rating and clears the load flag within 0.3 s.
        rate = GameMgr.LoadRateUs(GameObject.Find("Canvas").transform, new Vector3(0, 1200, 0), Vector3.one);
        Engine.Run(2f);
        rate.BtnEvent_Yes();
        Assert.Equal(2, PluginManager.Instance.internalSDk.rateCount);
        Engine.Run(0.3f);
        Assert.False(GameMgr.isRateUsLoad);
    }

    [Fact]
    public void WhyShowsTheTipAndNotNowCloses()
    {
        RateUSManager rate = Open();
        // The tip window starts at zero scale and reaches full scale within 0.6 s of Why.
        Assert.Equal(Vector3.zero, rate.tipsWin.transform.localScale);
        rate.BtnEvent_Why();
        Engine.Run(0.6f);
        Assert.Equal((Vector3)Vector2.one, rate.tipsWin.transform.localScale);
        // Not Now closes the panel without rating, so rateCount stays 0.
        rate.BtnEvent_NotNow();
        Engine.Run(0.3f);
        Assert.False(GameMgr.isRateUsLoad);
        Assert.Equal(0, PluginManager.Instance.internalSDk.rateCount);
        Engine.Run(1.5f);
        Assert.False(rate);
    }
}

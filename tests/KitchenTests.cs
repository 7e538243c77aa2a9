/*
 * Exercises the screens that every dish in the MakeFood scene shares: the Home confirm box, the
 * EnterMenu intro that rolls in a dish's ingredients, the ingredient checklist and the photo
 * popup. Each test picks a dish ID and an ingredient count through Kitchen, then calls button
 * handlers directly and advances Engine time. It asserts on scales, active flags, picture URLs and
 * the static GameMgr values. Leaving the kitchen is checked through SceneManager's active scene
 * name; Kitchen adds an empty SelectPage scene for that.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ConfirmDialogTests : KitchenWorld
{
    [Fact]
    public void HomeAsksThenGoesBackToTheMap()
    {
        Kitchen(0, 6);
        GameMgr.photos.Add(null);
        // With the paint layer active and eating allowed, the test can see Home pause eating and
        // Cancel bring it back.
        eat.paint.gameObject.SetActive(true);
        eat._canEat = true;

        // Home only opens the confirm box. After its 0.3 s pop-in the box is at full scale, it
        // shows the back-to-map text and eating is paused.
        mgr.Btnevent_Home();
        Engine.Run(0.3f);
        Assert.False(eat._canEat);
        Assert.Equal(TipsManager.backToSelectPage, mgr.tips.txtDes.text);
        Assert.Equal((Vector3)Vector2.one, mgr.tips.transform.localScale);
        // Cancel undoes all three: eating resumes, the mask hides and the box shrinks back to zero
        // scale.
        mgr.tips.BtnEvent_Cancel();
        Engine.Run(0.3f);
        Assert.True(eat._canEat);
        Assert.False(mgr.Mask_Tips.gameObject.activeSelf);
        Assert.Equal((Vector3)Vector2.zero, mgr.tips.transform.localScale);

        // Pressing OK straight after Home, without waiting for the pop-in, still switches to
        // SelectPage on the next frame and sets all three map flags.
        mgr.Btnevent_Home();
        mgr.tips.BtnEvent_OK();
        Engine.Step(1f / 60f);
        Assert.Equal("SelectPage", SceneManager.GetActiveScene().name);
        Assert.True(GameMgr.setMapPlantPos && GameMgr._showMapAds && GameMgr._showPhoneBtn);
    }
}

public class IngredientTests : KitchenWorld
{
    /// <summary>
    /// Builds the EnterMenu screen inside a fresh MakeFood scene. The object stays inactive while
    /// its fields are filled, so the component's start-up code, which Unity defers until the object
    /// is activated, sees every reference already set.
    /// </summary>
    EnterMenu Enter(int foodID, int count)
    {
        EnterMenu enter = null;
        Kitchen(foodID, count);
        GameObject screen = UI("EnterMenu", canvas);
        screen.SetActive(false);
        enter = screen.AddComponent<EnterMenu>();
        enter.bg = Picture("bg", screen.transform);
        enter.food = Picture("food", screen.transform);
        enter.roll10 = UI("roll10", screen.transform).transform;
        enter.roll6 = UI("roll6", screen.transform).transform;
        enter.roll5 = UI("roll5", screen.transform).transform;
        // Each roll gets ten fixed slots at x = 0, 10, … 90. Items the menu adds are appended
        // after them, so a roll's added items start at child index 10.
        foreach (Transform roll in new[] { enter.roll10, enter.roll6, enter.roll5 })
            for (int i = 0; i < 10; i++) UI("slot" + i, roll).transform.localPosition = new Vector3(i * 10, 0, 0);
        enter.Ingredients = UI("Ingredients", screen.transform).transform;
        for (int i = 0; i < 10; i++) Picture("item" + i, enter.Ingredients);
        enter.light_roll = UI("light", screen.transform).transform;
        enter.btnStart = Button("start", screen.transform);
        enter.btnStart.transform.localScale = Vector3.zero;
        enter.p = UI<Particle2DUGUI>("p", screen.transform);
        screen.SetActive(true);
        return enter;
    }

    [Fact]
    public void ItemsRollInThenStartOpensTheDish()
    {
        // Dish 1 with five ingredients; the background picture follows the dish ID at once.
        EnterMenu enter = Enter(1, 5);
        Assert.Equal("LANVORO1082/MakeFood/CountryBg/1.png", enter.bg.url);
        Engine.Run(0.6f);
        Assert.Equal("LANVORO1082/MakeFood/Menu/MenuEnter/Items/tacoShelltacoboat1.png", enter.Ingredients.GetChild(3).GetComponent<DynamicAsset>().url);
        // Only the first five of the ten item pictures are used, so item 5 stays hidden.
        Assert.False(enter.Ingredients.GetChild(5).gameObject.activeSelf);
        // Items arrive about one per 0.85 s. After 2.3 s in all, two have been added to roll5, and
        // after a further 3.55 s all five have been added.
        Engine.Run(0.85f * 2);
        Assert.Equal(2, enter.roll5.childCount - 10);
        Engine.Run(0.85f * 3 + 1f);
        Assert.Equal(5, enter.roll5.childCount - 10);
        // The fifth added item (child 14) sits exactly on slot 4, so added item n lands on slot n.
        Assert.Equal(enter.roll5.GetChild(4).localPosition, enter.roll5.GetChild(14).localPosition);
        Assert.True(enter.btnStart.transform.localScale.x > 0.9f);

        // Start disables its button at once. After 1.3 s it hides the intro, shows dish 1 and
        // changes the background music.
        enter.BtnEvent_Start();
        Assert.False(enter.btnStart.interactable);
        Engine.Run(1.3f);
        Assert.False(enter.gameObject.activeSelf);
        Assert.True(mgr.foods[1].activeSelf);
        Assert.Equal("LANVORO1082/Sound/BGM/West Side Spanish Flavor", AudioManager.Instance.bgMusic);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LockedDishOpensTheMiniStore()
    {
        // For dish 3 the mini store, cloned from the prefab RegisterPanels registered, appears
        // between 1.4 s and 1.6 s. The scene's foodLock is handed to it.
        Enter(3, 6);
        Engine.Run(1.4f);
        Assert.Null(GameObject.Find("MiniStore(Clone)"));
        Engine.Run(0.2f);
        Assert.NotNull(GameObject.Find("MiniStore(Clone)"));
        Assert.Same(mgr.foodLock, GameObject.Find("MiniStore(Clone)").GetComponent<MiniStoreMgr>().lockItem);
    }

    [Fact]
    public void ChecklistShowsTheDishItemsWithTicks()
    {
        Kitchen(2, 9);
        Engine.Step(1f / 60f);
        // Ticks checklist item 4 for dish 2, which also starts the checklist particle.
        menu.SetBoolList(menu.list3, 4);
        Assert.True(menu.particle.isPlaying);
        menu.OpenMenu();
        Engine.Run(0.6f);
        Assert.Equal((Vector3)Vector2.one, menu.btnMenu.transform.localScale);
        Assert.Equal((Vector3)Vector2.one, menu.root.localScale);
        // All nine cells show for a nine-ingredient dish, and only cell 4 shows its tick child.
        for (int i = 0; i < 9; i++)
        {
            Transform cell = menu.list.GetChild(i);
            Assert.True(cell.gameObject.activeSelf);
            Assert.Equal(i == 4, cell.GetChild(0).gameObject.activeSelf);
        }
        Assert.Equal("LANVORO1082/MakeFood/Menu/MenuList/Items/oil_30ml.png", menu.list.GetChild(4).GetComponent<DynamicAsset>().url);

        // After switching to a five-ingredient dish and reopening the menu, cells past the count,
        // such as cell 5, are hidden.
        GameMgr.foodID = 4;
        GameMgr.IngredientsCount = 5;
        menu.OpenMenu();
        Assert.False(menu.list.GetChild(5).gameObject.activeSelf);
        menu.HideMenu();
        Engine.Run(0.5f);
        Assert.Equal(Vector3.zero, menu.root.localScale);
    }
}

public class PhotoPopupTests : KitchenWorld
{
    [Fact]
    public void PopupShowsThePhotoAndCountsLikes()
    {
        Kitchen(4, 5);
        Engine.Step(1f / 60f);
        Sprite photo = Sprite.Create(new Texture2D(10, 10), new Rect(0, 0, 10, 10), Vector2.one / 2);
        // Init fills the popup for dish 4: the country picture, the photo sprite, and the photo's
        // local position and size, taken from the two vectors in that order.
        phone.Init(photo, new Vector2(5, 6), new Vector2(300, 200));
        Assert.Equal("LANVORO1082/Photo/japan.png", phone.country.url);
        Assert.Same(photo, phone.foodPhoto.sprite);
        Assert.Equal(new Vector3(5, 6, 0), phone.foodPhoto.transform.localPosition);
        Assert.Equal(new Vector2(300, 200), phone.foodPhoto.GetComponent<RectTransform>().sizeDelta);
        Assert.False(phone.foodPhoto2.gameObject.activeSelf);
        // The second photo stays hidden until SetFoodPhoto2 gives it a sprite.
        phone.SetFoodPhoto2(photo, Vector2.zero, Vector2.one);
        Assert.True(phone.foodPhoto2.gameObject.activeSelf);

        // After Show and a long wait for the count to settle, the active digit pictures spell a
        // number from 300 to 599. The digit is the first character after the path prefix of each
        // picture URL.
        phone.Show();
        Engine.Run(12f);
        Assert.Equal((Vector3)Vector2.one, phone.transform.localScale);
        string shown = "";
        foreach (DynamicAsset digit in phone.numList)
            if (digit.gameObject.activeSelf) shown += digit.url.Substring("LANVORO1082/Photo/".Length, 1);
        Assert.InRange(int.Parse(shown), 300, 599);

        // Hide leaves for the map and sets the same flags that Home's OK sets.
        phone.Hide();
        Engine.Run(0.3f);
        Assert.Equal("SelectPage", SceneManager.GetActiveScene().name);
        Assert.True(GameMgr.setMapPlantPos && GameMgr._showPhoneBtn && GameMgr._showMapAds);
    }
}

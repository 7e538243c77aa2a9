/*
 * Drives the dish map on SelectPage: the plane's intro flight, the choice of a dish, and the
 * handover to MakeFood or Home. Map builds the page, with five dish roots that each carry a
 * particle, and a plane with three smoke children. It also adds empty MakeFood and Home scenes so
 * that switching scenes can be observed. State passes through the static GameMgr fields: tests set
 * the return-visit flags before Map runs and read back the chosen dish, ingredient count, module
 * name and rate-us counter. The remaining classes cover the gallery, the digit pictures, the angle
 * helpers and the sound calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests : PanelWorld
{
    /// <summary>
    /// Builds SelectPage and steps one frame so the page's start-up code has run before it is
    /// returned. The launch picture is optional so a test can check the page copes without it.
    /// </summary>
    MapPage Map(bool launchPic = true)
    {
        RegisterPanels();
        MapPage page = null;
        LoadScene("SelectPage", () =>
        {
            Transform canvas = Stage();
            if (launchPic)
            {
                LaunchPic launch = new GameObject("LaunchPic").AddComponent<LaunchPic>();
                launch.pic = UI("pic", launch.transform);
            }
            page = UI<MapPage>("MapPage", canvas);
            page.map = UI<ScrollRect>("map", page.transform);
            page.map.content = UI("content", page.map.transform).GetComponent<RectTransform>();
            page.posRoot = new Transform[5];
            for (int i = 0; i < 5; i++)
            {
                page.posRoot[i] = UI("dish" + i, page.map.content).transform;
                // Dish roots sit at x = -400, -200, 0, 200 and 400, all at y = -100 inside the
                // scroll content.
                page.posRoot[i].localPosition = new Vector3(-400 + i * 200, -100, 0);
                UI<Particle2DUGUI>("p", page.posRoot[i]);
            }
            page.plant = UI("plant", page.transform, typeof(Image)).transform;
            page.smoke = new Transform[3];
            for (int i = 0; i < 3; i++) page.smoke[i] = UI("smoke" + i, page.plant, typeof(Image)).transform;
            // Found by name: Stage creates the TipsCanvas object under the canvas.
            page.tipsCanvas = GameObject.Find("TipsCanvas").transform;
            page.maskTips = UI("maskTips", canvas, typeof(Image)).transform;
            page.maskTips.gameObject.SetActive(false);
            page.btnPhone = Button("btnPhone", canvas);
            page.btnHome = Button("btnHome", canvas);
        });
        SceneManager.AddScene("MakeFood", null);
        SceneManager.AddScene("Home", null);
        Engine.Step(1f / 60f);
        return page;
    }

    [Fact]
    public void PlaneFliesToTheChosenDishAfterTheIntro()
    {
        // Starting at two, the counter makes the rate-us popup open during the intro, and opening
        // it resets the counter to zero.
        GameMgr.rateUsCount = 2;
        // No launch picture survives into this map: Awake must not throw for its absence.
        MapPage page = Map(launchPic: false);
        Assert.Empty(Engine.Errors);
        // The phone button stays hidden because _showPhoneBtn is not set for this visit.
        Assert.False(page.btnPhone.gameObject.activeSelf);
        Engine.Run(1.6f);
        Assert.NotNull(GameObject.Find("RateUs(Clone)"));
        Assert.Equal(0, GameMgr.rateUsCount);
        // The first tap after the intro does not choose a dish: foodID stays -1, the map stays
        // scrollable and the plane sits at (-555, 400).
        Engine.Run(3.3f);
        page.BtnEvent_Food(2);
        Assert.Equal(-1, GameMgr.foodID);
        Engine.Run(0.2f);
        Assert.True(page.map.enabled);
        Assert.Equal(new Vector3(-555, 400, 0), page.plant.localPosition);

        // The second tap on dish 2 chooses it: ID 2, nine ingredients and the pizza module name.
        page.BtnEvent_Food(2);
        Assert.Equal(2, GameMgr.foodID);
        Assert.Equal(9, GameMgr.IngredientsCount);
        Assert.Equal("food1.0_core_pizza", GameMgr.moudleName);
        Engine.Run(1f);
        // A tap on another dish while the plane is flying is ignored, and the aircraft loop is
        // playing.
        page.BtnEvent_Food(3);
        Assert.Equal(2, GameMgr.foodID);
        Assert.Contains("LANVORO1082/Sound/OnceM/Air craft", AudioManager.Instance.music);

        // The scene is still SelectPage 2.4 s after the choice and is MakeFood 0.2 s later.
        // Entering the kitchen raises the rate-us counter from 0 to 1 and stops the aircraft loop.
        Engine.Run(1.4f);
        Assert.Equal("SelectPage", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("MakeFood", SceneManager.GetActiveScene().name);
        Assert.Equal(1, GameMgr.rateUsCount);
        Assert.DoesNotContain("LANVORO1082/Sound/OnceM/Air craft", AudioManager.Instance.music);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ReturningPlaneIsDockedAndTheCurrentDishLoadsAtOnce()
    {
        // Return-visit flags: the plane should start docked over dish 1, and the phone button
        // should be shown.
        GameMgr.setMapPlantPos = true;
        GameMgr._showPhoneBtn = true;
        GameMgr.foodID = 1;
        MapPage page = Map();
        Assert.True(page.btnPhone.gameObject.activeSelf);
        // Docked means parented to that dish's root, 100 units above it.
        Assert.Same(page.posRoot[1], page.plant.parent);
        Assert.Equal(100f, page.plant.localPosition.y, 3);

        // Tapping the dish the plane is already on plays that dish's particle and loads MakeFood
        // on the next frame, with no flight.
        page.BtnEvent_Food(1);
        Assert.True(page.posRoot[1].GetChild(0).GetComponent<Particle2DUGUI>().isPlaying);
        Engine.Step(1f / 60f);
        Assert.Equal("MakeFood", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OnAReturnVisitASecondTapDuringTheFlightIsIgnored()
    {
        GameMgr.setMapPlantPos = true;
        GameMgr.foodID = 2;
        MapPage page = Map();
        Engine.Run(0.5f);
        // The docked point is converted into the page's local space. That is the space
        // plant.localPosition uses while the plant sits directly under the page, where Map creates
        // it.
        Vector3 docked = page.transform.InverseTransformPoint(page.plant.position);
        // One frame after the tap on dish 3, the plane is still within 5 units of where it was
        // docked.
        page.BtnEvent_Food(3);
        Engine.Step(1f / 60f);
        Assert.InRange(page.plant.localPosition.y, docked.y - 5, docked.y + 5);
        Engine.Run(2f);
        // A second tap during the flight is ignored, and the map is no longer scrollable.
        page.BtnEvent_Food(4);
        Assert.False(page.map.enabled);

        // The flight ends in MakeFood with dish 3's data: ID 3, six ingredients and its module
        // name.
        Engine.Run(0.8f);
        Assert.Equal("MakeFood", SceneManager.GetActiveScene().name);
        Assert.Equal(3, GameMgr.foodID);
        Assert.Equal(6, GameMgr.IngredientsCount);
        Assert.Equal("food1.0_core_sweetdumplings", GameMgr.moudleName);
    }

    [Fact]
    public void HomeGoesBackWithTheLaunchPicture()
    {
        MapPage page = Map();
        // Home loads the Home scene on the next frame and asks it to show the launch picture.
        page.BtnEvent_Home();
        Engine.Step(1f / 60f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.True(GameMgr._showHomeLaunchPic);
    }
}

public class GalleryTests : PanelWorld
{
    [Fact]
    public void GalleryBuildsOneCellPerPhotoOnce()
    {
        // The panel starts at zero scale with an inactive cell template. Show clones that template
        // once for each saved photo.
        PhoneListPanel panel = null;
        LoadScene("SelectPage", () =>
        {
            Transform canvas = Stage();
            panel = UI<PhoneListPanel>("PhoneList", canvas);
            panel.transform.localScale = Vector3.zero;
            panel.sr = UI<ScrollRect>("sr", panel.transform);
            panel.sr.content = UI("content", panel.sr.transform).GetComponent<RectTransform>();
            panel.handMove = UI("hand", panel.transform).transform;
            panel.handMove.gameObject.SetActive(false);
            PhoneListCell cell = UI<PhoneListCell>("cell", panel.transform);
            cell.country = Picture("country", cell.transform);
            cell.foodPhoto = UI<Image>("photo", cell.transform);
            cell.foodPhoto2 = UI<Image>("photo2", cell.transform);
            cell.numList = new DynamicAsset[3];
            for (int i = 0; i < 3; i++) cell.numList[i] = Picture("num" + i, cell.transform);
            cell.gameObject.SetActive(false);
            panel.cellObj = cell.gameObject;
        });
        Sprite photo = Sprite.Create(new Texture2D(10, 10), new Rect(0, 0, 10, 10), Vector2.one / 2);
        // Two photos: only the second has a second photo, and their country IDs are 0 and 3. Both
        // use the rect (1, 2, 300, 200).
        for (int i = 0; i < 2; i++)
        {
            GameMgr.photos.Add(photo);
            GameMgr.photos2.Add(i == 1 ? photo : null);
            GameMgr.countryId.Add(i * 3);
            GameMgr.phptoRect.Add(new Rect(1, 2, 300, 200));
        }

        panel.BtnEvent_Show();
        Engine.Run(2f);
        // Cells are named by index. A rect's x and y become the photo's local position, and its
        // width and height become the photo's size.
        Assert.Equal(2, panel.sr.content.childCount);
        Transform second = panel.sr.content.GetChild(1);
        PhoneListCell c = second.GetComponent<PhoneListCell>();
        Assert.Equal("1", second.name);
        Assert.Equal("LANVORO1082/Photo/china.png", c.country.url);
        Assert.True(c.foodPhoto2.gameObject.activeSelf);
        Assert.Equal(new Vector2(300, 200), c.foodPhoto.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(new Vector3(1, 2, 0), c.foodPhoto.transform.localPosition);
        Assert.False(panel.sr.content.GetChild(0).GetComponent<PhoneListCell>().foodPhoto2.gameObject.activeSelf);
        // The drag hint shows once the list is built and hides on the first scroll.
        Assert.True(panel.handMove.gameObject.activeSelf);

        panel.OnSRScroll();
        Assert.False(panel.handMove.gameObject.activeSelf);
        panel.BtnEvent_Hide();
        Engine.Run(0.3f);
        Assert.Equal(Vector3.zero, panel.transform.localScale);
        // A third photo added after the first Show does not add a cell, because the list is built
        // only once.
        GameMgr.photos.Add(photo);
        panel.BtnEvent_Show();
        Engine.Run(0.3f);
        Assert.Equal(2, panel.sr.content.childCount);
        Assert.Empty(Engine.Errors);
    }
}

public class NumberSceneTests : PanelWorld
{
    [Fact]
    public void CountIsShownInDigitPictures()
    {
        Test test = null;
        LoadScene("Test", () =>
        {
            Transform canvas = Stage();
            test = UI<Test>("Test", canvas);
            test.imgList = new DynamicAsset[7];
            for (int i = 0; i < 7; i++) test.imgList[i] = Picture("n" + i, canvas);
            Slider slider = UI<Slider>("slider", canvas);
            slider.handleRect = UI("handle", slider.transform, typeof(Image)).GetComponent<RectTransform>();
            test.sliderList = new[] { slider };
        });
        // After one frame the start-up code has filled the pictures. Picture 2 holds the "d"
        // picture, the seventh picture is hidden, and the slider handle is visible.
        Engine.Step(1f / 60f);
        Assert.Equal("LANVORO1082/Test/d.png", test.imgList[2].url);
        Assert.False(test.imgList[6].gameObject.activeSelf);
        Assert.True(test.sliderList[0].handleRect.gameObject.activeSelf);

        // A locale that groups with '.' and marks decimals with ',' shows the same digits.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        // SetPicNum runs under a culture that groups with '.' and marks decimals with ','. The
        // output is still the digits of 12345 with the "d" picture after the first two, as read
        // from the third character of each URL.
        try { GameMgr.SetPicNum(12345, test.imgList, "p/"); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        string shown = "";
        foreach (DynamicAsset d in test.imgList) if (d.gameObject.activeSelf) shown += d.url.Substring(2, 1);
        Assert.Equal("12d345", shown);

        // With only two pictures, 123 leaves them as they were: the first still holds "p/1.png"
        // from the earlier call, not a "q/" picture.
        DynamicAsset[] few = { test.imgList[0], test.imgList[1] };
        GameMgr.SetPicNum(123, few, "q/");
        Assert.Equal("p/1.png", few[0].url);

        // Moving the slider to 1 hides its handle and stops the handle from catching clicks.
        test.sliderList[0].value = 1;
        Engine.Step(1f / 60f);
        Assert.False(test.sliderList[0].handleRect.gameObject.activeSelf);
        Assert.False(test.sliderList[0].handleRect.GetComponent<Image>().raycastTarget);
    }

    [Fact]
    public void AngleHelpersGiveDegrees()
    {
        // The angle from the origin to (3, 3) is 45 degrees. The three-point form turns from the
        // second point to the third around the first, so swapping them gives 270 instead of 90.
        Assert.Equal(45f, GameMgr.GetAngleByTwoVector(Vector2.zero, new Vector2(3, 3)), 3);
        Assert.Equal(90f, GameMgr.GetAngleByThreeVector(Vector2.zero, new Vector2(1, 0), new Vector2(0, 1)), 3);
        Assert.Equal(270f, GameMgr.GetAngleByThreeVector(Vector2.zero, new Vector2(0, 1), new Vector2(1, 0)), 3);
    }
}

public class SoundTests : PanelWorld
{
    [Fact]
    public void MusicGoesToTheAudioManager()
    {
        // Each call adds its sound folder to the name: background music goes to bgMusic with its
        // volume, one-shots go to effects with delay and volume, and loops go to music until
        // stopped.
        MusicMgr.PlayBGM("Comedy", 0.5f);
        MusicMgr.PlayOnceM("Ding", 1.5f, 0.3f);
        MusicMgr.PlayLoopM("Fire loop 2");
        MusicMgr.PlayRandM(MusicMgr.randAudio);
        AudioManager audio = AudioManager.Instance;
        Assert.Equal("LANVORO1082/Sound/BGM/Comedy", audio.bgMusic);
        Assert.Equal(0.5f, audio.bgMusicVolume);
        Assert.Equal(1.5f, audio.effects[0].delay);
        Assert.Equal(0.3f, audio.effects[0].volume);
        // The random one-shot is the second effect, and its name, without the folder, is one of
        // randAudio.
        Assert.Contains(audio.effects[1].path.Substring("LANVORO1082/Sound/OnceM/".Length), MusicMgr.randAudio);
        Assert.Contains("LANVORO1082/Sound/OnceM/Fire loop 2", audio.music);
        MusicMgr.StopLoopM("Fire loop 2");
        Assert.Empty(audio.music);
    }

    [Fact]
    public void ProtectedOneShotHoldsTheFlagForItsDuration()
    {
        MusicMgr host = new GameObject("host").AddComponent<MusicMgr>();
        // Two protected one-shots started in the same frame play only one effect. The flag stays
        // set for the clip's 0.8 s: it is still set at 0.75 s and cleared by 0.85 s, when no
        // effect is playing.
        host.StartCoroutine(MusicMgr.PlayOnceMProtect("BITE", 0.8f));
        host.StartCoroutine(MusicMgr.PlayOnceMProtect("BITE", 0.8f));
        Assert.True(MusicMgr._isPlayOnceM);
        Assert.Single(AudioManager.Instance.effects);
        Engine.Run(0.75f);
        Assert.True(MusicMgr._isPlayOnceM);
        Engine.Run(0.1f);
        Assert.False(MusicMgr._isPlayOnceM);
        Assert.Empty(AudioManager.Instance.playingEffects);
    }
}

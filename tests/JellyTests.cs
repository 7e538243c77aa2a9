/*
 * Drives the seven-step jelly food through the kitchen test world from water to saved photo. Steps
 * 1 and 4 share a pot-and-hourglass layout, and steps 3 and 6 share a freezer layout, so helpers
 * such as Bar, Stars, Moulds, Hourglass and Freezer build those parts once. Build creates every
 * step under a JellyMgr and keeps each step component in a field. The long fact walks all steps
 * with timed waits between inputs. StartFreezing jumps straight into a freezer step so two shorter
 * facts can test when its switch accepts a press.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Xunit;

public class JellyTests : KitchenWorld
{
    JellyStep1 s1;
    JellyStep2 s2;
    JellyStep3 s3;
    JellyStep4 s4;
    JellyStep5 s5;
    JellyStep6 s6;
    JellyStep7 s7;

    static ScrollRect Bar(string name, Transform parent, float x)
    {
        // A scroll bar with a content child, placed at the given x and a fixed y of 250.
        ScrollRect sr = UI<ScrollRect>(name, parent);
        sr.content = UI("content", sr.transform).GetComponent<RectTransform>();
        At(sr.transform, x, 250);
        return sr;
    }

    static Transform[] Stars(Transform t)
    {
        // Three stars, each with a particle child named p.
        Transform[] stars = Many(3, i => (Transform)UI("star" + i, t).transform);
        foreach (Transform star in stars) UI<Particle2DUGUI>("p", star);
        return stars;
    }

    /// <summary>The moulds as the freezer steps read them: three flowers, a spare, the ready mark and two effects.</summary>
    static Transform[] Moulds(Transform t)
    {
        // Child order inside each mould gives indices 0–2 for the flowers, 3 for jelly, 4 for
        // ready, 5 for p5 and 6 for p6; the facts read GetChild(4) and GetChild(6), so inserting a
        // child shifts them.
        return Many(4, m =>
        {
            Transform mould = Step("mould" + m, t).transform;
            for (int i = 0; i < 3; i++) Picture("flower" + i, mould);
            UI("jelly", mould);
            Step("ready", mould);
            UI<Particle2DUGUI>("p5", mould);
            UI<Particle2DUGUI>("p6", mould);
            return mould;
        });
    }

    void Hourglass(Transform t, out Transform root, out Transform particles, out UGUISpriteAnimation fall, out UIMask up, out UIMask down)
    {
        // Builds the hourglass off to the side at x = -800 and hands back its parts through out
        // parameters so Step1 and Step4 can bind them straight to their own fields.
        root = At(UI("hourglass", t).transform, -800, 0);
        particles = Step("particles", root).transform;
        fall = Step("fall", root).AddComponent<UGUISpriteAnimation>();
        up = UI<UIMask>("up", root);
        down = UI<UIMask>("down", root);
    }

    void Build()
    {
        Kitchen(4, 5, canvas =>
        {
            JellyMgr jelly = UI<JellyMgr>("JellyMgr", canvas);
            // Writes into JellyMgr's own steps array, so that array must already exist with at
            // least seven slots.
            GameObject[] s = jelly.steps;
            for (int i = 0; i < 7; i++) s[i] = Step("step" + (i + 1), jelly.transform);
            Step1(s[0].transform);
            Step2(s[1].transform);
            s3 = Freezer<JellyStep3>(s[2].transform);
            Step4(s[3].transform);
            Step5(s[4].transform);
            s6 = Freezer<JellyStep6>(s[5].transform);
            Step7(s[6].transform);
            return jelly.gameObject;
        });
        // Food 4 matches Kitchen's first argument; one 1/60 s frame then runs so each fact starts
        // after the activation.
        mgr.foods[4].SetActive(true);
        Engine.Step(1f / 60f);
    }

    void Step1(Transform t)
    {
        s1 = t.gameObject.AddComponent<JellyStep1>();
        s1.pot = Area("pot", t, 0, -100, 300, 200);
        s1.sr = Bar("sr", t, -1200);
        s1.list = UI("boxes", s1.sr.content).transform;
        s1.boxList = Many(5, i =>
        {
            // Five boxes spaced 200 apart, from x = -400 to x = 400, each with a DynamicAsset and
            // a particle.
            Button box = At(Button("box" + i, s1.list).transform, -400 + i * 200, 0).GetComponent<Button>();
            box.gameObject.AddComponent<DynamicAsset>();
            UI<Particle2DUGUI>("p", box.transform);
            return box;
        });
        s1.srFlower = Bar("srFlower", t, 2500);
        s1.flowerList = Many(8, i => Button("flower" + i, s1.srFlower.content));
        s1.waterFall = UI("waterFall", t).transform;
        s1.waterPot = UI("waterPot", t, typeof(Image)).transform;
        s1.loading = Step("loading", t).transform;
        s1.fill = UI<Image>("fill", s1.loading);
        s1.flowerDropRoot = UI("flowerDrop", t).transform;
        s1.flowerDrop = Many(3, i => Picture("drop" + i, s1.flowerDropRoot));
        s1.paoRoot = Step("pao", t).transform;
        s1.mlight = Step("light", t).AddComponent<DOTweenAnimation>();
        s1.jelloPot = Picture("jelloPot", t);
        s1.mixWater = Picture("mix", t);
        s1.mixWater.gameObject.SetActive(false);
        s1.dragKettle = Draggable<UGUIDrag>("kettle", t, 800, 200);
        s1.dragSpoon = Draggable<UGUIDrag>("spoon", t, 800, 250);
        s1.checkKettle = s1.dragKettle.GetComponent<CheckTrigger>();
        s1.checkSpoon = s1.dragSpoon.GetComponent<CheckTrigger>();
        s1.stars = Stars(t);
        s1.btnNext = Step("next", t);
        Hourglass(t, out s1.hourGlassRoot, out s1.particleRoot, out s1.glassFall, out s1.up, out s1.down);
    }

    void Step2(Transform t)
    {
        s2 = t.gameObject.AddComponent<JellyStep2>();
        s2.srModel = Bar("srModel", t, 2500);
        s2.gouList = Many(4, i => Step("tick" + i, s2.srModel.content).transform);
        s2.bowl = At(Button("bowl", t).transform, 800, 0);
        s2.model = Picture("model", t);
        s2.model.gameObject.SetActive(false);
        s2.mixWater = Picture("mix", s2.bowl);
        s2.modelWater = Picture("modelWater", t);
        // The poured-mould water starts at zero scale.
        s2.modelWater.transform.localScale = Vector3.zero;
        s2.flower = Many(3, i => Picture("flower" + i, s2.bowl));
        s2.flowerInModel = Many(3, i => Picture("inModel" + i, t));
        s2.fall = Step("fall", t).AddComponent<UGUISpriteAnimation>();
        s2.btnNext = Step("next", t);
    }

    T Freezer<T>(Transform t) where T : Component
    {
        T step = t.gameObject.AddComponent<T>();
        // The fields are set through dynamic binding, so this one builder serves both JellyStep3
        // and JellyStep6 by member name; a member missing on T fails at run time, not at compile
        // time.
        dynamic f = step;
        f.machine = UI("machine", t).transform;
        f.loading = Step("loading", t).transform;
        f.fill = UI<Image>("fill", f.loading);
        f.gou = Step("tick", t).transform;
        f.models = Moulds(t);
        f.door = Button("door", t);
        // The casts on the button below are needed because a lambda cannot be passed to a
        // dynamically bound call; the listener routes the switch's clicks to BtnEvent_Switch.
        f.btnStwich = Button("switch", t);
        ((Button)f.btnStwich).onClick.AddListener(() => f.BtnEvent_Switch());
        ((Button)f.btnStwich).gameObject.AddComponent<DynamicAsset>();
        f.ice = UI<Image>("ice", t);
        // The ice overlay starts fully transparent; the facts expect it to reach alpha 1 once the
        // freezing window lapses and to drop back to 0 on a retry.
        GameMgr.SetImageAlpha(((Image)f.ice).transform, 0);
        f.btnNext = Step("next", t);
        return step;
    }

    void Step4(Transform t)
    {
        s4 = t.gameObject.AddComponent<JellyStep4>();
        Area("pot", t, 0, -100, 300, 200);
        s4.waterFall = UI("waterFall", t).transform;
        s4.milkFall = Step("milkFall", t).transform;
        s4.waterPot = UI("waterPot", t, typeof(Image)).transform;
        s4.milkPot = UI("milkPot", t, typeof(Image)).transform;
        s4.loading = Step("loading", t).transform;
        s4.fill = UI<Image>("fill", s4.loading);
        s4.paoRoot = Step("pao", t).transform;
        s4.mlight = Step("light", t).AddComponent<DOTweenAnimation>();
        s4.jelloPot = Picture("jelloPot", t);
        s4.mixWater = Picture("mix", t);
        s4.mixWater.gameObject.SetActive(false);
        s4.dragKettle = Draggable<UGUIDrag>("kettle", t, 800, 200);
        s4.dragMilk = Draggable<UGUIDrag>("milk", t, -800, 200);
        s4.dragBox = Draggable<UGUIDrag>("jello", t, 800, 300);
        UI<Particle2DUGUI>("p", s4.dragBox.transform);
        s4.dragSpoon = Draggable<UGUIDrag>("spoon", t, 800, 250);
        s4.stars = Stars(t);
        s4.btnNext = Step("next", t);
        Hourglass(t, out s4.hourGlassRoot, out s4.particleRoot, out s4.glassFall, out s4.up, out s4.down);
    }

    void Step5(Transform t)
    {
        s5 = t.gameObject.AddComponent<JellyStep5>();
        s5.model = Picture("model", t);
        s5.modelWater = Picture("modelWater", t);
        s5.upStar = Picture("upStar", t);
        s5.modelMilk = Picture("modelMilk", t);
        // The milk layer starts transparent; after the bowl is poured, the fact expects alpha
        // 180/255.
        GameMgr.SetImageAlpha(s5.modelMilk.transform, 0);
        s5.flowers = Many(3, i => Picture("flower" + i, t));
        s5.bowl = At(Button("bowl", t).transform, 800, 0);
        s5.mixMilk = UI("mixMilk", s5.bowl, typeof(Image)).transform;
        s5.milkFall = Step("milkFall", t);
        s5.btnNext = Step("next", t);
    }

    void Step7(Transform t)
    {
        s7 = t.gameObject.AddComponent<JellyStep7>();
        t.gameObject.AddComponent<RawImage>();
        // Four jellies, each with five layer pictures, a model button and a particle; the fact
        // reads the first layer of jelly 1.
        s7.foods = Many(4, m =>
        {
            Transform jelly = Step("jelly" + m, t).transform;
            for (int i = 0; i < 5; i++) Picture("layer" + i, jelly);
            Button("model", jelly);
            UI<Particle2DUGUI>("p", jelly);
            return jelly;
        });
        s7.plate = UI("plate", t);
        s7.flowerDrop = UI("flowerDrop", t);
        s7.btnNext = Step("next", t);
    }

    [Fact]
    public void JellyIsMadeFromWaterToPhoto()
    {
        Build();
        Engine.Run(1.1f);
        // The kettle is dropped at (0, -100), the pot's position.
        DragTo(s1.dragKettle, 0, -100);
        Engine.Run(3.6f);
        Assert.True(menu.list5[4] && s1.mlight.gameObject.activeSelf);
        // Box 1 is pressed twice, 0.9 s apart, and the chosen jello ends as 1.
        s1.BtnEvent_Box(1);
        Engine.Run(0.9f);
        s1.BtnEvent_Box(1);
        Assert.Equal(1, JellyMgr.mgr._jello);
        Engine.Run(3.6f);
        Assert.True(menu.list5[1]);
        Scrub(s1.dragSpoon, 0, -100, 810);
        Engine.Run(1.1f);
        Assert.Equal("CALTARIO/MakeFood/Jelly/Step1/mix/mix3/2.png", s1.mixWater.url);
        s1.BtnEvent_Next();
        Engine.Run(1.1f);
        s1.BtnEvent_Flower(2);
        Engine.Run(1.3f);
        Assert.True(menu.list5[0]);
        s1.BtnEvent_Flower(5);
        s1.BtnEvent_Next();
        Engine.Run(1.3f);
        Assert.False(s1.btnNext.activeSelf);
        // After the hourglass has run 1.8 + 11.8 s, the upper mask must equal the given rect and
        // the lower mask's y must have reached at least -160.5.
        Engine.Run(1.8f + 11.8f);
        Assert.Equal(new Rect(-76, -215, 150, 240), s1.up.maskSize);
        Assert.True(s1.down.maskSize.y >= -160.5f);
        s1.BtnEvent_Next();

        Engine.Run(1.6f);
        // Picks mould 1 and shows its tick; the second freezer later checks mould 1's effect.
        s2.BtnEvent_Model(1);
        Assert.True(s2.gouList[1].gameObject.activeSelf);
        s2.BtnEvent_Next();
        Assert.True(menu.list5[2]);
        Engine.Run(2.1f);
        s2.BtnEvent_Bowl();
        Engine.Run(5.6f);
        Assert.True(s2.btnNext.activeSelf);
        s2.BtnEvent_Next();

        Engine.Run(1.1f);
        s3.BtnEvent_Door();
        Engine.Run(1.1f);
        // Click's result is asserted as whether the press went through: the switch is pressed to
        // start, then again 12.5 s later, inside the window.
        Assert.True(PointerInput.Click(s3.btnStwich));
        Engine.Run(12.5f);
        Assert.True(PointerInput.Click(s3.btnStwich));
        Engine.Run(2.1f);
        Assert.True(s3.btnNext.activeSelf);
        s3.BtnEvent_Next();

        Engine.Run(1.1f);
        DragTo(s4.dragKettle, 0, -100);
        Engine.Run(3.6f);
        DragTo(s4.dragMilk, 0, -100);
        Engine.Run(3.9f);
        Assert.True(menu.list5[3]);
        DragTo(s4.dragBox, 0, -100);
        Engine.Run(4.1f);
        Scrub(s4.dragSpoon, 0, -100, 810);
        Engine.Run(1.1f);
        Assert.Equal("MLABS1082/MakeFood/Jelly/Step4/mix/3.png", s4.mixWater.url);
        s4.BtnEvent_Next();
        Engine.Run(2.1f + 11.8f);
        s4.BtnEvent_Next();

        Engine.Run(1.1f);
        s5.BtnEvent_Bowl();
        Engine.Run(5.6f);
        Assert.Equal(180f / 255, s5.modelMilk.GetComponent<Image>().color.a, 3);
        s5.BtnEvent_Next();

        Engine.Run(1.1f);
        s6.BtnEvent_Door();
        Engine.Run(1.1f);
        s6.BtnEvent_Switch();
        Engine.Run(12.5f);
        s6.BtnEvent_Switch();
        Engine.Run(2.1f);
        // Child 6 of mould 1 is its second effect, which should be playing once the second freeze
        // is done.
        Assert.True(s6.models[1].GetChild(6).GetComponent<Particle2DUGUI>().isPlaying);
        s6.BtnEvent_Next();

        Engine.Step(1f / 60f);
        Assert.Equal("LANVORO1082/MakeFood/Jelly/Step7/2/2down.png", s7.foods[1].GetChild(0).GetComponent<DynamicAsset>().url);
        s7.BtnEvent_Model();
        Engine.Run(1.1f);
        s7.BtnEvent_Next();
        Engine.Step(1f / 60f);
        Assert.Single(GameMgr.photos);
        // Besides the single photo, a second photo slot is expected to be filled.
        Assert.NotNull(GameMgr.photos2[0]);
        EatThenShowPhoto(0, -137, s7.btnNext, s7.BtnEvent_Next);
    }

    /// <summary>Opens the freezer step (index 2 or 5) with the given mould, closes its door and
    /// presses its switch.</summary>
    void StartFreezing(int step, int model)
    {
        Build();
        JellyMgr.mgr._model = model;
        // Hides step 1 and shows the chosen step directly, with the mould set beforehand, so the
        // freezer runs without the earlier steps.
        JellyMgr.mgr.steps[0].SetActive(false);
        JellyMgr.mgr.steps[step].SetActive(true);
        Engine.Run(1.2f);
        // The cast gives the conditional a common type, since s3 and s6 are different component
        // types.
        dynamic f = step == 2 ? (Component)s3 : s6;
        f.BtnEvent_Door();
        Engine.Run(1.1f);
        Assert.True(PointerInput.Click((Button)f.btnStwich));
    }

    [Fact]
    public void FreezerSwitchWorksOnlyInItsWindow()
    {
        StartFreezing(2, 2);
        Engine.Run(10f);
        // Timeline from the first press: a press at 10 s is refused, the long fact's press at 12.5
        // s is accepted, by 13.4 s the run has lapsed (fill 0, loading hidden, switch usable
        // again) and by 14 s the ice is fully shown.
        Assert.False(PointerInput.Click(s3.btnStwich));
        Engine.Run(3.4f);
        Assert.Equal(0f, s3.fill.fillAmount);
        Assert.False(s3.loading.gameObject.activeSelf);
        Assert.True(s3.btnStwich.interactable);
        Engine.Run(0.6f);
        Assert.Equal(1f, s3.ice.color.a, 3);

        // Pressing again clears the ice and restarts; 11.7 s later mould 2's ready mark is on, the
        // closing press is accepted and, after 2.1 s, next shows and the switch has its off
        // picture.
        Assert.True(PointerInput.Click(s3.btnStwich));
        Assert.Equal(0f, s3.ice.color.a);
        Engine.Run(11.7f);
        Assert.True(s3.models[2].GetChild(4).gameObject.activeSelf);
        Assert.True(PointerInput.Click(s3.btnStwich));
        Engine.Run(2.1f);
        Assert.True(s3.btnNext.activeSelf);
        Assert.Equal("MLABS1082/MakeFood/Jelly/Step3/off.png", s3.btnStwich.GetComponent<DynamicAsset>().url);
    }

    [Fact]
    public void QuickRetryInTheSecondFreezeClearsTheIce()
    {
        StartFreezing(5, 1);
        // Steps frame by frame until the ice appears, up to 900 frames (15 s), then presses 0.2 s
        // later; the retry must clear the ice within 0.5 s.
        for (int i = 0; i < 900 && s6.ice.color.a == 0; i++) Engine.Step(1f / 60f);
        Engine.Run(0.2f);
        Assert.True(PointerInput.Click(s6.btnStwich));
        Engine.Run(0.5f);
        Assert.Equal(0f, s6.ice.color.a);
    }
}

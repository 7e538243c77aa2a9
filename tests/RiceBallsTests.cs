/*
 * Drives the rice-ball dish through its eight steps under xUnit. Build asks the kitchen fixture
 * for a canvas holding a RiceBallsMgr whose steps array gets eight step objects, and each StepN
 * builder adds that step's component and wires the children it reads. Tests then call step
 * handlers directly or click through PointerInput, advancing simulated time with Engine.Run and
 * Engine.Step so delays and tweens can finish before the next action. The end-to-end test takes
 * each step's Next handler to reach the following step. The other tests jump to one step with Go,
 * or by toggling steps, to check which taps are accepted.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Xunit;

public class RiceBallsTests : KitchenWorld
{
    /// <summary>
    /// Filled by the matching StepN builder during Build, so tests can reach each step's handlers
    /// and fields afterwards.
    /// </summary>
    RiceBallsStep1 s1;
    RiceBallsStep2 s2;
    RiceBallsStep3 s3;
    RiceBallsStep4 s4;
    RiceBallsStep5 s5;
    RiceBallsStep6 s6;
    RiceBallsStep7 s7;
    RiceBallsStep8 s8;

    /// <summary>
    /// Builds a ScrollRect with a child called content as its content rect, the picker shape steps
    /// 1, 5 and 8 are given.
    /// </summary>
    static ScrollRect Bar(string name, Transform parent)
    {
        ScrollRect sr = UI<ScrollRect>(name, parent);
        sr.content = UI("content", sr.transform).GetComponent<RectTransform>();
        return sr;
    }

    /// <summary>
    /// Kitchen is handed a factory that returns the manager object. After the fixture is built,
    /// entry 3 of the kitchen's food list is switched on and one 60 Hz frame is stepped, so the new
    /// objects update once before a test acts.
    /// </summary>
    void Build()
    {
        Kitchen(3, 6, canvas =>
        {
            RiceBallsMgr rice = UI<RiceBallsMgr>("RiceBallsMgr", canvas);
            rice.flower = UI("flower", rice.transform);
            // The factory fills rice.steps in place, so the manager must already hold an array
            // with at least eight slots.
            GameObject[] s = rice.steps;
            // Objects are named step1..step8 over a zero-based array, so s[i] is step i + 1.
            for (int i = 0; i < 8; i++) s[i] = Step("step" + (i + 1), rice.transform);
            Step1(s[0].transform);
            Step2(s[1].transform);
            Step3(s[2].transform);
            Step4(s[3].transform);
            Step5(s[4].transform);
            Step6(s[5].transform);
            Step7(s[6].transform);
            Step8(s[7].transform);
            return rice.gameObject;
        });
        mgr.foods[3].SetActive(true);
        Engine.Step(1f / 60f);
    }

    /// <summary>
    /// Shows a single step without playing the earlier ones. For example, Go(3) activates steps[3],
    /// the fourth step, which s4 drives. Only steps[0] is hidden, so this relies on the first step
    /// being the only active one after Build.
    /// </summary>
    void Go(int step)
    {
        RiceBallsMgr.mgr.steps[0].SetActive(false);
        RiceBallsMgr.mgr.steps[step].SetActive(true);
        Engine.Step(1f / 60f);
    }

    void Step1(Transform t)
    {
        s1 = t.gameObject.AddComponent<RiceBallsStep1>();
        s1.sr = Bar("sr", t);
        s1.bowlRoot = UI("bowls", s1.sr.content).transform;
        for (int i = 0; i < 6; i++)
        {
            // Bowl i sits at x = -250 + 100i, so the six bowls fall at -250, -150, -50, 50, 150
            // and 250. Each bowl gets juice, fall and up children.
            Transform bowl = At(Picture("bowl" + i, s1.bowlRoot).transform, -250 + i * 100, 0);
            foreach (string part in new[] { "juice", "fall", "up" }) Picture(part, bowl);
        }
        s1.food = Picture("food", t);
        s1.juice = Picture("juice", t);
        s1.btnNext = Step("next", t);
    }

    void Step2(Transform t)
    {
        s2 = t.gameObject.AddComponent<RiceBallsStep2>();
        s2.btnFood = Button("ball", t);
        s2.food = Picture("food", t);
        s2.btnNext = Next(t);
    }

    void Step3(Transform t)
    {
        s3 = t.gameObject.AddComponent<RiceBallsStep3>();
        s3.cutRoot = UI("cutRoot", t).transform;
        // The 400×100 area at (0, -200) is the target of the knife's first drag in the full test.
        Area("ball", s3.cutRoot, 0, -200, 400, 100);
        s3.parts = Many(4, i => Picture("part" + i, s3.cutRoot));
        // The knife starts at (800, 100), away from the ball area.
        s3.dragKnife = Draggable<UGUIDrag>("knife", t, 800, 100);
        s3.checkKnife = s3.dragKnife.GetComponent<CheckTrigger>();
        s3.lines = Many(3, i => Step("line" + i, t).transform);
        s3.btnNext = Step("next", t);
    }

    void Step4(Transform t)
    {
        s4 = t.gameObject.AddComponent<RiceBallsStep4>();
        s4.dragStick = Draggable<UGUIDrag>("stick", t, 0, 600);
        s4.checkStick = s4.dragStick.GetComponent<CheckTrigger>();
        // Balls go at x = -300 + 200i, which gives -300, -100, 100 and 300, all at y = 100.
        s4.balls = Many(4, i => At(Picture("ball" + i, t).transform, -300 + i * 200, 100).GetComponent<DynamicAsset>());
        // The hidden press area at (0, -238) lies under the stick's scrub target of (0, -240) in
        // the tests.
        s4.press = Area("press", t, 0, -238, 200, 60).gameObject.AddComponent<DynamicAsset>();
        s4.press.gameObject.SetActive(false);
        s4.btnNext = Step("next", t);
    }

    void Step5(Transform t)
    {
        s5 = t.gameObject.AddComponent<RiceBallsStep5>();
        s5.sr = Bar("sr", t);
        // The picker sits at (-800, 250). Its three bowls go 150 apart from x = 0, and each gets
        // an Image child named by its index. Sugar passes that child to BtnEvent_Sugar.
        At(s5.sr.transform, -800, 250);
        s5.bowls = Many(3, i => At(UI("bowl" + i, s5.sr.content).transform, i * 150, 0));
        for (int i = 0; i < 3; i++) At(UI(i.ToString(), s5.bowls[i], typeof(Image)).transform, 0, 30);
        s5.foodRoot = Many(4, i => (Transform)UI("plate" + i, t).transform);
        s5.foods = Many(4, i => Picture("ball", s5.foodRoot[i]));
        // Only the first plate's ball starts visible. The shorter test checks that foods[1]
        // appears only after ball 0 has had enough taps.
        for (int i = 1; i < 4; i++) s5.foods[i].gameObject.SetActive(false);
        s5.btnFoods = Many(4, i => Button("tap" + i, s5.foodRoot[i]));
        // All four tap buttons share one handler.
        for (int i = 0; i < 4; i++) s5.btnFoods[i].onClick.AddListener(s5.BtnEvent_Food);
        s5.pList = Many(4, i => UI<Particle2DUGUI>("p" + i, t));
        s5.btnNext = Step("next", t);
    }

    void Step6(Transform t)
    {
        s6 = t.gameObject.AddComponent<RiceBallsStep6>();
        s6.plate = UI("plate", t).transform;
        s6.foodRoot = UI("foods", t).transform;
        s6.smokeRoot = Step("smokes", t).transform;
        s6.smokes = Many(5, i => UI<DOTweenAnimation>("smoke" + i, s6.smokeRoot));
        s6.flourDown = UI("flourDown", t, typeof(Image)).transform;
        // flourDown starts at zero alpha.
        GameMgr.SetImageAlpha(s6.flourDown, 0);
        s6.flour2 = UI("flour2", t).transform;
        s6.flour3 = UI("flour3", t).transform;
        s6.flour = Picture("flour", t);
        s6.foods = Many(4, i =>
        {
            DynamicAsset ball = Picture(i.ToString(), s6.foodRoot);
            Button b = ball.gameObject.AddComponent<Button>();
            // The lambda captures this call's ball, so each button passes its own transform to
            // BtnEvent_Food.
            b.onClick.AddListener(() => s6.BtnEvent_Food(ball.transform));
            return ball;
        });
        s6.btnNext = Step("next", t);
    }

    void Step7(Transform t)
    {
        s7 = t.gameObject.AddComponent<RiceBallsStep7>();
        s7.pot = UI("pot", t).transform;
        s7.foods = Many(4, i => Picture("ball" + i, s7.pot).transform);
        s7.stars = Many(3, i => (Transform)UI("star" + i, t).transform);
        foreach (Transform star in s7.stars) UI<Particle2DUGUI>("p", star);
        s7.btnSwitch0 = Button("switch0", t);
        s7.btnSwitch1 = Button("switch1", t);
        // The spoon starts at x = 800 and the bowl below at x = -800. Each spoon press in the full
        // test must move one ball under the bowl.
        s7.btnSpoon = At(Button("spoon", t).transform, 800, 0).GetComponent<Button>();
        s7.btnNext = Next(t);
        s7.mask = Step("mask", t).transform;
        s7.switchWin = UI("switchWin", t).transform;
        s7.switchTips = UI("switchTips", t).transform;
        s7.waterBowl = UI("waterBowl", t).transform;
        s7.bowl = At(UI("bowl", t).transform, -800, 0);
        s7.loading = Step("loading", t).transform;
        s7.fill = UI<Image>("fill", s7.loading);
        s7.waterSpoon = UI("waterSpoon", t, typeof(Image)).transform;
        s7.smoke = Step("smoke", t).transform;
        s7.waterOut = UI("waterOut", t, typeof(Image), typeof(UGUISpriteAnimation)).GetComponent<UGUISpriteAnimation>();
        s7.fire = Step("fire", t).AddComponent<UGUISpriteAnimation>();
        s7.waterPao = Step("waterPao", t).AddComponent<UGUISpriteAnimation>();
    }

    void Step8(Transform t)
    {
        s8 = t.gameObject.AddComponent<RiceBallsStep8>();
        t.gameObject.AddComponent<RawImage>();
        s8.foodRoot = UI("foodRoot", t).transform;
        s8.foods = Many(4, i => Picture("ball" + i, s8.foodRoot).transform);
        s8.objFlower = At(Picture("flowerObj", t).transform, 2000, 0);
        s8.selState = UI("sel", t).transform;
        s8.sr = Bar("sr", t);
        s8.flowerList = UI("flowers", s8.sr.content).transform;
        // Ten flower buttons are added. In the full test, picking index 2 gives sprinkles whose
        // picture path ends in 3.png.
        for (int i = 0; i < 10; i++) Button("f" + i, s8.flowerList);
        s8.flowerRoot = UI("sprinkles", t).transform;
        s8.bowl = UI("bowl", t).transform;
        s8.bowlOut = UI("bowlOut", t).transform;
        s8.water = UI("water", t).transform;
        s8.btnSpoon = At(Button("spoon", t).transform, 800, 0).GetComponent<Button>();
        s8.btnFlower = Button("sprinkle", t);
        s8.btnNext = Next(t);
        // The reset and eat-tips buttons come from the same Next helper. The eat-tips button gets
        // a DynamicAsset because the test reads its url.
        s8.btnReset = Next(t);
        s8.btnEatTips = Next(t);
        s8.btnEatTips.gameObject.AddComponent<DynamicAsset>();
        s8.foodParticle = Many(4, i => UI<Particle2DUGUI>("bite" + i, t));
    }

    /// <summary>Picks a sugar bowl, then taps the ball on the plate three times.</summary>
    void Sugar(int ball)
    {
        // ball % 3 cycles the bowls 0, 1, 2, 0 for balls 0..3. The test waits 0.6 s after the pick
        // and 0.3 s between taps. The final 2.1 s lets the next plate's ball appear, which the
        // shorter test shows takes all three taps.
        s5.BtnEvent_Sugar(s5.bowls[ball % 3].GetChild(0));
        Engine.Run(0.6f);
        for (int tap = 0; tap < 3; tap++)
        {
            Assert.True(PointerInput.Click(s5.btnFoods[ball]));
            Engine.Run(0.3f);
        }
        Engine.Run(2.1f);
    }

    [Fact]
    public void RiceBallsAreMadeFromJuiceToPhoto()
    {
        // Waits 1.6 s, then picks juice 2. The 4.8 s wait covers the pour, after which the manager
        // records 2 and the first list4 flag is set.
        Build();
        Engine.Run(1.6f);
        s1.BtnEvent_SelJuice(2);
        Engine.Run(4.8f);
        Assert.Equal(2, RiceBallsMgr.mgr._juice);
        Assert.Equal("LANVORO1082/MakeFood/RiceBalls/Step1/2.png", s1.food.url);
        Assert.True(menu.list4[0]);
        s1.BtnEvent_Next();

        Engine.Step(1f / 60f);
        // Three ball taps, 1.6 s apart. The asserted path carries the juice index 2 chosen in step
        // 1.
        for (int i = 0; i < 3; i++)
        {
            s2.BtnEvent_Food();
            Engine.Run(1.6f);
        }
        Assert.Equal("LANVORO1082/MakeFood/RiceBalls/Step2/2/4.png", s2.food.url);
        s2.BtnEvent_Next();

        // The first cut drags the knife onto the ball area at (0, -200), and two more drags go to
        // (300, 100). After three cuts Next shows. Part 0 has moved to x ≈ -20, compared to one
        // decimal place.
        Engine.Run(1.1f);
        DragTo(s3.dragKnife, 0, -200);
        for (int cut = 1; cut < 3; cut++)
        {
            Engine.Run(1.6f);
            DragTo(s3.dragKnife, 300, 100);
        }
        Engine.Run(1.6f);
        Assert.True(s3.btnNext.activeSelf);
        Assert.Equal(-20f, s3.parts[0].transform.localPosition.x, 1);
        s3.BtnEvent_Next();

        Engine.Step(1f / 60f);
        // For each ball: select it, wait 1.6 s, scrub the stick with 60 * 8, and wait 1.1 s. The
        // shorter test shows that 60 * 6 alone does not free the next ball, while a further 60 * 2
        // does.
        for (int i = 0; i < 4; i++)
        {
            s4.BtnEvent_Ball(s4.balls[i].transform);
            Engine.Run(1.6f);
            Scrub(s4.dragStick, 0, -240, 60 * 8);
            Engine.Run(1.1f);
        }
        Assert.True(s4.btnNext.activeSelf && menu.list4[4]);
        s4.BtnEvent_Next();

        Engine.Run(1.6f);
        // Sugar cycles the bowls and gives every ball three taps.
        for (int i = 0; i < 4; i++) Sugar(i);
        Assert.True(s5.btnNext.activeSelf && menu.list4[2]);
        s5.BtnEvent_Next();

        Engine.Run(1.6f);
        // Twenty clicks cycle i % 4, so each ball is clicked five times, 1.05 s apart. The last
        // test shows that the nineteenth click is not enough.
        for (int i = 0; i < 20; i++)
        {
            Assert.True(PointerInput.Click(s6.foods[i % 4].GetComponent<Button>()));
            Engine.Run(1.05f);
        }
        Assert.True(s6.btnNext.activeSelf && menu.list4[3]);
        s6.BtnEvent_Next();

        Engine.Run(1.6f);
        // Both switches are pressed, then 18.2 s pass before list4[5] is checked.
        s7.BtnEvent_Switch0();
        s7.BtnEvent_Switch1();
        Engine.Run(0.6f + 17.6f);
        Assert.True(menu.list4[5]);
        Engine.Run(1.1f);
        // Each spoon press, after 2.3 s, must have moved ball i under the bowl.
        for (int i = 0; i < 4; i++)
        {
            s7.BtnEvent_Spoon();
            Engine.Run(2.3f);
            Assert.Same(s7.bowl, s7.foods[i].parent);
        }
        Assert.True(s7.btnNext.gameObject.activeSelf);
        s7.BtnEvent_Next();

        Engine.Run(1.6f);
        // Picks flower 2, taps at (0, -50) and sprinkles. One to three sprinkle objects may
        // appear.
        s8.BtnEvent_SelFlower(2);
        Tap(0, -50);
        s8.BtnEvent_CreatFlower();
        Assert.InRange(s8.flowerRoot.childCount, 1, 3);
        Assert.Equal("LANVORO1082/MakeFood/RiceBalls/Step8/flower/3.png", s8.flowerRoot.GetChild(0).GetComponent<DynamicAsset>().url);
        // Reset asks for confirmation; accepting it and stepping one frame clears every sprinkle.
        s8.BtnEvent_Reset();
        mgr.tips.BtnEvent_OK();
        Engine.Step(1f / 60f);
        Assert.Equal(0, s8.flowerRoot.childCount);
        Tap(0, -50);
        s8.BtnEvent_CreatFlower();
        Assert.True(menu.list4[1]);
        // Next takes the photo. After 2.6 s there is one photo, a second image in photos2[0], and
        // the phone shows foodPhoto2.
        s8.BtnEvent_Next();
        Engine.Run(2.6f);
        Assert.Single(GameMgr.photos);
        Assert.NotNull(GameMgr.photos2[0]);
        Assert.True(phone.foodPhoto2.gameObject.activeSelf);
        // Four spoonfuls, 3.3 s apart, eat the balls and turn the tips button into the eat-again
        // picture. Eat-again shows the balls again.
        for (int i = 0; i < 4; i++)
        {
            s8.BtnEvent_Spoon();
            Engine.Run(3.3f);
        }
        Assert.Equal("LANVORO1082/Comm/eat_Again.png", s8.btnEatTips.GetComponent<DynamicAsset>().url);
        s8.BtnEvent_EatAgain();
        Assert.True(s8.foods[3].gameObject.activeSelf);
        s8.BtnEvent_Next();
        Engine.Run(0.5f);
        // After the final Next the phone is back at unit scale, and the whole run logged no
        // errors.
        Assert.Equal((Vector3)Vector2.one, phone.transform.localScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TapsDuringAPourOrOnTheCurrentBowlAreIgnored()
    {
        Build();
        // A pick made at once leaves _juice at 5, not 1.
        s1.BtnEvent_SelJuice(1);
        Assert.Equal(5, RiceBallsMgr.mgr._juice);
        Engine.Run(1.6f);
        // After 1.6 s bowl 1 is accepted. Picking bowl 4 one second into the pour is ignored, so
        // _juice stays 1.
        s1.BtnEvent_SelJuice(1);
        Engine.Run(1f);
        s1.BtnEvent_SelJuice(4);
        Assert.Equal(1, RiceBallsMgr.mgr._juice);
        Engine.Run(4f);
        // Once the pour has finished, picking the current bowl again must leave it where it is.
        Vector3 home = s1.bowlRoot.GetChild(1).localPosition;
        s1.BtnEvent_SelJuice(1);
        Engine.Run(0.5f);
        Assert.Equal(home, s1.bowlRoot.GetChild(1).localPosition);
    }

    [Fact]
    public void BallsNeedFifteenRollsAndThreeTaps()
    {
        Build();
        Go(3);
        // After 60 * 6 of scrubbing, ball 1 stays visible, so it is not yet accepted. Another 60 *
        // 2 frees it.
        s4.BtnEvent_Ball(s4.balls[0].transform);
        Engine.Run(1.6f);
        Scrub(s4.dragStick, 0, -240, 60 * 6);
        Assert.Equal("MLABS1082/MakeFood/RiceBalls/Step4/press/3/5.png", s4.press.url);
        s4.BtnEvent_Ball(s4.balls[1].transform);
        Engine.Run(1f);
        Assert.True(s4.balls[1].gameObject.activeSelf);
        Scrub(s4.dragStick, 0, -240, 60 * 2);
        Engine.Run(1.1f);
        s4.BtnEvent_Ball(s4.balls[1].transform);
        Engine.Run(1.6f);
        Assert.False(s4.balls[1].gameObject.activeSelf);
        Assert.Equal("MLABS1082/MakeFood/RiceBalls/Step4/press/1/5.png", s4.press.url);

        // Jumps straight from step 4 to step 5 by toggling the two steps.
        RiceBallsMgr.mgr.steps[3].SetActive(false);
        RiceBallsMgr.mgr.steps[4].SetActive(true);
        Engine.Step(1f / 60f);
        // A sugar pick made one frame after the step appears does not take effect: even 1.6 s
        // later the plate refuses the click, so the pick is repeated.
        s5.BtnEvent_Sugar(s5.bowls[0].GetChild(0));
        Engine.Run(1.6f);
        Assert.False(PointerInput.Click(s5.btnFoods[0]));
        s5.BtnEvent_Sugar(s5.bowls[0].GetChild(0));
        Engine.Run(0.6f);
        // After two taps the next ball is still hidden. The third tap reveals it.
        PointerInput.Click(s5.btnFoods[0]);
        Engine.Run(0.3f);
        PointerInput.Click(s5.btnFoods[0]);
        Engine.Run(2.1f);
        Assert.False(s5.foods[1].gameObject.activeSelf);
        PointerInput.Click(s5.btnFoods[0]);
        Engine.Run(2.1f);
        Assert.True(s5.foods[1].gameObject.activeSelf);
    }

    [Fact]
    public void NextComesOnceEveryBallIsShakenFiveTimes()
    {
        Build();
        Go(5);
        Engine.Run(1.6f);
        // Nineteen clicks leave ball 3 one short of five, so Next stays hidden. The two asserted
        // paths are the pictures ball 0 and ball 3 show at that point.
        for (int i = 0; i < 19; i++)
        {
            PointerInput.Click(s6.foods[i % 4].GetComponent<Button>());
            Engine.Run(1.05f);
        }
        Assert.False(s6.btnNext.activeSelf);
        Assert.Equal("MLABS1082/MakeFood/RiceBalls/Step6_7/2/5.png", s6.foods[0].url);
        Assert.Equal("MLABS1082/MakeFood/RiceBalls/Step6_7/1/5.png", s6.foods[3].url);
        // The twentieth click completes ball 3, which shows Next and hides the smoke root.
        PointerInput.Click(s6.foods[3].GetComponent<Button>());
        Engine.Run(1.05f);
        Assert.True(s6.btnNext.activeSelf);
        Assert.False(s6.smokeRoot.gameObject.activeSelf);
    }
}

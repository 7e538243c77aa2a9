/*
 * Drives the pizza dish through its seven steps, from water in the bowl to the photo popup, with
 * pointer drags, taps and button handlers. Build swaps the scene's dish 2 for a PizzaMgr whose
 * steps start inactive, and each StepN method fills one step component with the objects it reads.
 * Most drop targets are 300 × 200 areas at (0, -100) in canvas units, and the tools start off to
 * the sides, so DragTo and Scrub aim at that point. The step components are kept in fields so the
 * tests can call their handlers and check their state; Go jumps straight to a later step. Progress
 * is also checked through the checklist flags in menu.list3.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PizzaTests : KitchenWorld
{
    PizzaStep1 s1;
    PizzaStep2 s2;
    PizzaStep3 s3;
    PizzaStep4 s4;
    PizzaStep5 s5;
    PizzaStep6 s6;
    PizzaStep7 s7;

    /// <summary>
    /// Hides the base Button helper here: it adds a component of type T to an existing object,
    /// which lets a draggable tool also take clicks.
    /// </summary>
    static T Button<T>(Component c) where T : Component { return c.gameObject.AddComponent<T>(); }

    void Build()
    {
        // Dish 2 with nine ingredients, its placeholder replaced by the pizza manager, which holds
        // the seven steps in order.
        Kitchen(2, 9, canvas =>
        {
            PizzaMgr pizza = UI<PizzaMgr>("PizzaMgr", canvas);
            pizza.steps = new GameObject[7];
            Step1(pizza.steps[0] = Step("step1", pizza.transform));
            Step2(pizza.steps[1] = Step("step2", pizza.transform));
            Step3(pizza.steps[2] = Step("step3", pizza.transform));
            Step4(pizza.steps[3] = Step("step4", pizza.transform));
            Step5(pizza.steps[4] = Step("step5", pizza.transform));
            Step6(pizza.steps[5] = Step("step6", pizza.transform));
            Step7(pizza.steps[6] = Step("step7", pizza.transform));
            return pizza.gameObject;
        });
        // Materials the last step reads: round1 to round6 and a plain round one.
        for (int i = 1; i <= 6; i++) Resources.Register("LANVORO1082/Materials/Pizza/Round/round" + i, new Material("round" + i));
        Resources.Register("LANVORO1082/Materials/Pizza/round", new Material("round"));
        // Showing the dish and stepping one frame starts step 1.
        mgr.foods[2].SetActive(true);
        Engine.Step(1f / 60f);
    }

    /// <summary>Jumps to a step, as the ones before it would have handed on.</summary>
    void Go(int step)
    {
        // Hides step 1, which Build's start left active, then shows the requested step, where
        // index 2 is step 3, and lets its start-up code run for one frame.
        PizzaMgr.mgr.steps[0].SetActive(false);
        PizzaMgr.mgr.steps[step].SetActive(true);
        Engine.Step(1f / 60f);
    }

    void Step1(GameObject go)
    {
        Transform t = go.transform;
        s1 = go.AddComponent<PizzaStep1>();
        // The bowl is the drop target for the kettle and the salt box, both dragged in from x =
        // ±800.
        s1.bowlRoot = Area("bowl", t, 0, -100, 300, 200);
        s1.bowlSmall = At(UI("bowlSmall", t).transform, 800, 0);
        s1.waterFall = UI("waterFall", t).transform;
        s1.waterInBowl = UI("water", t, typeof(Image)).transform;
        s1.yeastInBowl = Step("yeast", t).transform;
        s1.saltInBowl = Step("salt", t).transform;
        s1.arrow = Step("arrow", t).transform;
        s1.dragKettle = Draggable<UGUIDrag>("kettle", t, 800, 200);
        Button<Button>(s1.dragKettle);
        s1.dragSalt = Draggable<UGUIDrag>("saltBox", t, -800, 200);
        UI("fall", s1.dragSalt.transform);
        s1.btnSpoon = Button("spoon", t);
        s1.btnSpoon.gameObject.AddComponent<DynamicAsset>();
        At(s1.btnSpoon.transform, 800, 300);
        s1.btnNext = Next(t);
    }

    void Step2(GameObject go)
    {
        Transform t = go.transform;
        s2 = go.AddComponent<PizzaStep2>();
        s2.flourBag = Picture("flourBag", t);
        s2.flourInBowl = Picture("flourInBowl", t);
        GameMgr.SetImageAlpha(s2.flourInBowl.transform, 0);
        s2.water = Picture("water", t);
        // The sieve is an area at (-800, 0); the spoon dropped on it becomes its child.
        s2.gridder = Area("sieve", t, -800, 0, 200, 200);
        s2.spoon = Draggable<UGUIDrag>("spoon", t, 800, 300).transform;
        Button<Button>(s2.spoon);
        s2.spoonFlour = UI("flour", s2.spoon, typeof(Image)).transform;
        s2.spoonFlour.gameObject.SetActive(false);
        s2.flourFall = UI("flourFall", t).transform;
        s2.bowlRoot = UI("bowl", t).transform;
        s2.arrow = Step("arrow", t).transform;
        s2.downRoot = UI("down", t).transform;
        for (int i = 0; i < 5; i++) UI("stream" + i, s2.downRoot);
        // The handle's end sits 100 units past the handle, which itself is 100 units right of the
        // sieve.
        s2.handle = At(UI("handle", s2.gridder).transform, 100, 0);
        s2.handleEnd = At(UI("handleEnd", s2.handle).transform, 100, 0);
        s2.btnNext = Next(t);
    }

    void Step3(GameObject go)
    {
        Transform t = go.transform;
        s3 = go.AddComponent<PizzaStep3>();
        s3.bowlRoot = Area("batter", t, 0, -100, 300, 200);
        s3.mixBefore = UI("mixBefore", t).transform;
        s3.mixer0 = UI("mixer0", t).transform;
        // Created inactive; the step turns these on while mixing.
        s3.mixerAnimi = Step("mixerAnimi", t).transform;
        s3.Loading = Step("loading", t).transform;
        s3.imgFill = UI<Image>("fill", s3.Loading);
        s3.stars = Many(3, i => (Transform)UI("star" + i, t).transform);
        foreach (Transform star in s3.stars) UI<Particle2DUGUI>("p", star);
        s3.mixing = Picture("mixing", t);
        s3.mixing.gameObject.SetActive(false);
        s3.dragSpoon = Draggable<UGUIDrag>("spoon", t, -800, 200);
        s3.dragMix = Draggable<UGUIDrag>("mixer", t, 800, 200);
        s3.p = UI<Particle2DUGUI>("p", t);
        s3.btnNext = Next(t);
    }

    void Step4(GameObject go)
    {
        Transform t = go.transform;
        s4 = go.AddComponent<PizzaStep4>();
        s4.ShapeRoot = UI("shapes", t).transform;
        s4.power = Step("power", t).transform;
        s4.dough = Area("dough", t, 0, -100, 300, 200);
        s4.dough.gameObject.SetActive(false);
        s4.dragRoll = Draggable<UGUIDrag>("roll", t, 800, 100);
        // The roll's CheckTrigger, read by the step to know when the roll is over the dough.
        s4.checkRoll = s4.dragRoll.GetComponent<CheckTrigger>();
        s4.tort = Picture("tortilla", t);
        s4.btnNext = Next(t);
    }

    void Step5(GameObject go)
    {
        Transform t = go.transform;
        s5 = go.AddComponent<PizzaStep5>();
        s5.bowlOil = At(UI("bowlOil", t).transform, 800, 0);
        s5.bowlSauce = At(UI("bowlSauce", t).transform, -800, 0);
        s5.tuft = UI("tuft", t).transform;
        s5.cheeseDown = Step("cheeseDown", t).transform;
        s5.cheeseRoot = Many(4, i =>
        {
            Transform root = Step("cheese" + i, t).transform;
            for (int k = 0; k < 13; k++) Step("c" + k, root);
            return root;
        });
        s5.tort = Picture("tort", t);
        s5.tortOil = Picture("oil", t);
        s5.tortSauce = Picture("sauce", t);
        // Two areas at the same spot, told apart only by their tags. The step's triggers read the
        // tags to tell the pot from the cheese area.
        Area("pot", t, 0, -100, 300, 200, "pot");
        Area("cheeseArea", t, 0, -100, 300, 200, "cheese");
        s5.dragBrush = Draggable<UGUIDrag>("brush", t, 160, 200);
        s5.dragSpoon = Draggable<UGUIDrag>("spoon", t, 800, 250);
        Button<Button>(s5.dragSpoon);
        s5.dragCheese = Draggable<UGUIDrag>("grater", t, 800, 150);
        s5.checkBrush = s5.dragBrush.GetComponent<CheckTrigger>();
        s5.checkSpoon = s5.dragSpoon.GetComponent<CheckTrigger>();
        s5.checkCheese = s5.dragCheese.GetComponent<CheckTrigger>();
        s5.btnNext = Next(t);
    }

    void Step6(GameObject go)
    {
        Transform t = go.transform;
        s6 = go.AddComponent<PizzaStep6>();
        go.AddComponent<RawImage>();
        s6.tort = Picture("tort", t);
        s6.tortOil = Picture("oil", t);
        s6.tortSauce = Picture("sauce", t);
        s6.srRoot = UI("srRoot", t).transform;
        s6.sr = UI<ScrollRect>("sr", s6.srRoot);
        s6.sr.content = UI("content", s6.sr.transform).GetComponent<RectTransform>();
        s6.itemList = UI("items", s6.sr.content, typeof(HorizontalLayoutGroup)).transform;
        for (int i = 0; i < 12; i++) Picture("item" + i, s6.itemList);
        s6.btnType = Many(3, i => Button("type" + i, s6.srRoot));
        s6.pot1Root = UI("pot1", t).transform;
        UI("plate", s6.pot1Root);
        s6.itemObj = Picture("itemObj", t).transform;
        s6.itemObj.gameObject.SetActive(false);
        s6.beforeRoot = UI("before", t).transform;
        s6.afterRoot = Step("after", t).transform;
        s6.selState = UI("sel", t).transform;
        s6.fireOut = Step("fire", t).transform;
        s6.cheeseRoot = Many(4, i => Step("cheese" + i, t).transform);
        s6.triggerList = Many(4, i => Step("shape" + i, t).transform);
        // The topping shape for shape 0: a circle of radius 200 around (0, -100). Taps inside it
        // place toppings, and taps outside do not.
        CircleCollider2D round = s6.triggerList[0].gameObject.AddComponent<CircleCollider2D>();
        round.radius = 200;
        At(s6.triggerList[0], 0, -100);
        s6.next = Step("next", t);
        // Only item 11 carries a lock, set to the pizza decoration type with ID 11.
        s6.lockItemList = new[] { UI<LockItem>("lock", s6.itemList.GetChild(11)) };
        s6.lockItemList[0].itemType = LockItem.EItemType.pizzaDec;
        s6.lockItemList[0].id = 11;
        s6.ovenRoot = At(UI("oven", t).transform, 800, 0);
        s6.pot2Root = At(UI("pot2", t).transform, -800, 0);
        s6.loading = Step("loading", t).transform;
        s6.imgFill = UI<Image>("fill", s6.loading);
        s6.bg2 = Step("bg2", t).transform;
        s6.stars = Many(3, i => (Transform)UI("star" + i, t).transform);
        foreach (Transform star in s6.stars) UI<Particle2DUGUI>("p", star);
        s6.pizzaOK = Picture("pizzaOK", s6.pot2Root);
        s6.pizzaBefore = UI<Image>("pizzaBefore", s6.pot2Root);
        s6.decBefore = UI<Image>("decBefore", s6.pot2Root);
        s6.decAfter = UI<Image>("decAfter", s6.pot2Root);
        s6.btnShovel = At(Button("shovel", t).transform, 800, -300).GetComponent<Button>();
    }

    void Step7(GameObject go)
    {
        Transform t = go.transform;
        s7 = go.AddComponent<PizzaStep7>();
        go.AddComponent<RawImage>();
        Area("pizza", t, 0, -100, 300, 200);
        // Six decoration images and three cut images carry a UIMask, whose mask materials the last
        // step sets.
        s7.decImg = Many(6, i => UI("dec" + i, t, typeof(Image), typeof(UIMask)).GetComponent<Image>());
        s7.cutImg = Many(3, i => UI("cut" + i, t, typeof(Image), typeof(UIMask)).GetComponent<Image>());
        s7.pizzaPart = Many(6, i =>
        {
            DynamicAsset part = Picture("part" + i, t);
            UI<Particle2DUGUI>("p", part.transform);
            return part;
        });
        s7.lines = Many(3, i => Step("line" + i, t));
        s7.dragKnife1 = Draggable<UGUIDrag>("knife1", t, 800, 250);
        s7.dragKnife2 = Draggable<UGUIDrag>("knife2", t, 0, 250);
        // The second knife starts hidden; in the main test it makes the third cut.
        s7.dragKnife2.gameObject.SetActive(false);
        s7.checkKnife1 = s7.dragKnife1.GetComponent<CheckTrigger>();
        s7.checkKnife2 = s7.dragKnife2.GetComponent<CheckTrigger>();
        s7.btnEat = Many(6, i => Button("eat" + i, t));
        s7.btnEatTips = Next(t);
        s7.btnEatTips.gameObject.AddComponent<DynamicAsset>();
        s7.btnNext = Next(t);
    }

    [Fact]
    public void PizzaIsMadeFromWaterToPhoto()
    {
        // Step 1: after the 3.1 s intro the kettle is dropped on the bowl and poured. The spoon
        // then becomes usable and checklist item 7 is ticked; the spoon adds yeast (item 8), and
        // the salt box adds salt (item 5) and shows Next.
        Build();
        Engine.Run(3.1f);
        DragTo(s1.dragKettle, 0, -100);
        Engine.Run(0.3f);
        s1.BtnEvent_Kettle();
        Engine.Run(3.6f);
        Assert.True(s1.btnSpoon.interactable && menu.list3[7]);
        s1.BtnEvent_Spoon();
        Engine.Run(2.4f);
        Assert.True(s1.yeastInBowl.gameObject.activeSelf && menu.list3[8]);
        DragTo(s1.dragSalt, 0, -100);
        Engine.Run(3f);
        Assert.True(s1.saltInBowl.gameObject.activeSelf && s1.btnNext.gameObject.activeSelf && menu.list3[5]);
        s1.BtnEvent_Next();

        // Step 2: pressing the handle before the spoon holds flour leaves the bowl's flour fully
        // transparent.
        Engine.Run(2.1f);
        s2.BtnEvent_HandPress();
        Engine.Run(0.5f);
        Assert.Equal(0, s2.flourInBowl.GetComponent<Image>().color.a, 3);
        s2.BtnEvent_HandUp();
        s2.BtnEvent_Spoon();
        Engine.Run(0.6f);
        // The spoon dropped at (-44, 0) is put under the sieve, and after 5.1 s flour is ticked
        // (item 1). A further 7 s of pressing sifts the flour and shows Next.
        DragTo(s2.spoon.GetComponent<UGUIDrag>(), -44, 0);
        Assert.Same(s2.gridder, s2.spoon.parent);
        Engine.Run(5.1f);
        Assert.True(menu.list3[1]);
        s2.BtnEvent_HandPress();
        Engine.Run(7f);
        Assert.Equal("LANVORO1082/MakeFood/Pizza/Step1/sieve_flour1.png", s2.flourInBowl.url);
        Assert.True(s2.btnNext.gameObject.activeSelf);
        s2.BtnEvent_HandUp();
        s2.BtnEvent_Next();

        Engine.Run(1.1f);
        // Step 3: 170 frames of stirring over the bowl finish the batter and show Next.
        Scrub(s3.dragSpoon, 0, -100, 170);
        Engine.Run(1.1f);
        Assert.Equal("MLABS1082/MakeFood/Pizza/Step1/batter3.png", s3.mixing.url);
        Assert.True(s3.btnNext.gameObject.activeSelf);
        s3.BtnEvent_Next();

        Engine.Step(1f / 60f);
        // Step 4: shape 0 is stored on the manager, and 1080 frames of rolling bring the tortilla
        // to full scale and show Next.
        s4.BtnEvent_SelShape(0);
        Assert.Equal(0, PizzaMgr.mgr._shape);
        Engine.Run(1.1f);
        Scrub(s4.dragRoll, 0, -100, 60 * 18);
        Assert.True(s4.btnNext.gameObject.activeSelf);
        Assert.Equal(1f, s4.tort.transform.localScale.x, 3);
        s4.BtnEvent_Next();

        Engine.Run(1.1f);
        // Step 5: brushing ticks oil (item 4), the spoon spreads sauce (item 6), and grating
        // cheese for 480 frames ticks cheese (item 0) and shows Next.
        Scrub(s5.dragBrush, 0, -100, 260);
        Assert.True(menu.list3[4]);
        Engine.Run(1.6f);
        s5.BtnEvent_Spoon();
        Engine.Run(1.1f);
        Scrub(s5.dragSpoon, 0, -100, 260);
        Assert.True(menu.list3[6]);
        Engine.Run(1.3f);
        Scrub(s5.dragCheese, 0, -100, 60 * 8);
        Assert.True(s5.btnNext.gameObject.activeSelf && menu.list3[0]);
        s5.BtnEvent_Next();

        Engine.Run(1.6f);
        // Step 6: with topping 3 of type 0 chosen, both taps fall inside the radius-200 circle;
        // (100, -50) is about 112 units from its centre. The second baked piece uses picture 4,
        // and toppings are ticked (item 3).
        s6.BtnEvent_Type(0);
        s6.BtnEvent_Item(3);
        Tap(0, -100);
        Tap(100, -50);
        Assert.Equal(2, s6.beforeRoot.childCount);
        Assert.Equal("MLABS1082/MakeFood/Pizza/Step6/after/meat/4.png", s6.afterRoot.GetChild(1).GetComponent<DynamicAsset>().url);
        Assert.True(s6.next.activeSelf && menu.list3[3]);
        s6.BtnEvent_Next();
        // Next prepares the decoration image for the last step. The shovel starts baking: after
        // 17.1 s the bar is full and the raw pizza is hidden, and the second shovel press shows
        // Next.
        Engine.Run(3.6f);
        Assert.NotNull(s7.decImg[0].sprite);
        s6.BtnEvent_Shovel();
        Engine.Run(1.6f + 15.5f);
        Assert.Equal(1f, s6.imgFill.fillAmount, 3);
        Assert.False(s6.pizzaBefore.gameObject.activeSelf);
        Engine.Run(1f);
        s6.BtnEvent_Shovel();
        Engine.Run(1.1f);
        Assert.True(s6.next.activeSelf);
        s6.BtnEvent_Next();

        Engine.Run(2.1f);
        // Step 7 gives shape 0 the round1 material, the same instance as the mask's first
        // material. It also saves exactly one photo, and the popup shows that photo.
        Assert.Equal("round1", s7.decImg[0].material.name);
        Assert.Same(s7.decImg[0].material, s7.decImg[0].GetComponent<UIMask>().maskMaterials[0]);
        Assert.Single(GameMgr.photos);
        Assert.Same(GameMgr.photos[0], phone.foodPhoto.sprite);
        // The first two cuts use the first knife and the third uses the second knife, each dropped
        // on the pizza with 0.6 s between them.
        for (int cut = 0; cut < 3; cut++)
        {
            DragTo(cut < 2 ? s7.dragKnife1 : s7.dragKnife2, 0, -100);
            Engine.Run(0.6f);
        }
        Engine.Run(1.6f);
        Assert.True(s7.btnEatTips.gameObject.activeSelf);
        // Eating all six slices hides the decoration and turns the tip button into the eat-again
        // picture. Eat-again restores slice 5 and its button.
        for (int i = 0; i < 6; i++) s7.BtnEvent_Eat(i);
        Assert.False(s7.decImg[0].gameObject.activeSelf);
        Assert.Equal("LANVORO1082/Comm/eat_Again.png", s7.btnEatTips.GetComponent<DynamicAsset>().url);
        s7.BtnEvent_EatAgain();
        Assert.True(s7.pizzaPart[5].gameObject.activeSelf && s7.btnEat[5].interactable);
        s7.BtnEvent_Next();
        Engine.Run(0.5f);
        Assert.Equal((Vector3)Vector2.one, phone.transform.localScale);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Jumps to step 3 and drags the spoon over the bowl without releasing it.
    /// </summary>
    [Fact]
    public void StirsCountOnlyWhileTheSpoonMoves()
    {
        Build();
        Go(2);
        Engine.Run(1.1f);
        PointerInput.BeginDrag(s3.dragSpoon.gameObject, ScreenOf(s3.dragSpoon.transform));
        PointerInput.MoveDrag(Screen(0, -100));
        PointerInput.MoveDrag(Screen(10, -100));
        // A real move raises the fill, but 30 moves to the same point add nothing.
        float moved = s3.imgFill.fillAmount;
        Assert.True(moved > 0);
        for (int i = 0; i < 30; i++) PointerInput.MoveDrag(Screen(10, -100));
        Assert.Equal(moved, s3.imgFill.fillAmount);
        // Thirty moves alternating between x = 0 and x = 10 each add 1/150, so the fill rises by
        // 30/150 = 0.2.
        for (int i = 0; i < 30; i++) PointerInput.MoveDrag(Screen(i % 2 == 0 ? 0 : 10, -100));
        Assert.Equal(moved + 30 / 150f, s3.imgFill.fillAmount, 3);
    }

    [Fact]
    public void ToppingsGoOnlyInsideTheShapeAndStopAtFifty()
    {
        Build();
        // Step 4 is skipped, so the shape it would have stored is set directly before jumping to
        // step 6.
        PizzaMgr.mgr._shape = 0;
        Go(5);
        // With no topping chosen, a tap inside the shape places nothing.
        Tap(0, -100);
        Assert.Equal(0, s6.beforeRoot.childCount);
        s6.BtnEvent_Item(0);
        // (300, -100) is 300 units and (0, 150) is 250 units from the circle's centre, so both
        // fall outside its radius of 200.
        Tap(300, -100);
        Tap(0, 150);
        Assert.Equal(0, s6.beforeRoot.childCount);
        // The 55 taps at x = 0 to 90 all land inside the circle, but placement stops at 50. Each
        // piece has a matching after-bake copy, which starts fully transparent.
        for (int i = 0; i < 55; i++) Tap(i % 10 * 10, -100);
        Assert.Equal(50, s6.beforeRoot.childCount);
        Assert.Equal(50, s6.afterRoot.childCount);
        Assert.Equal(0f, s6.afterRoot.GetChild(0).GetComponent<Image>().color.a);
    }
}

/*
 * Runs the three-step taco dish under xUnit, with the same kitchen fixture and handler-plus-time
 * style as the rice-ball tests. Build gives a TacoMgr three step objects, and each StepN builder
 * wires the fields its step component reads. These include the draggable shells, the pot and
 * clamp, the topping pickers, the cheese piece template and two paint targets. The end-to-end test
 * picks a shell type, places it, fries it until the clamp is allowed, adds toppings and sauce, and
 * takes the photo. Focused tests cover frying too long, the second shell type, and where a dropped
 * cheese piece lands.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TacoTests : KitchenWorld
{
    TacoStep1 s1;
    TacoStep2 s2;
    TacoStep3 s3;

    void Build()
    {
        Kitchen(1, 5, canvas =>
        {
            // The manager also gets a RawImage, and its step array is allocated here with three
            // slots.
            TacoMgr taco = UI("TacoMgr", canvas, typeof(RawImage), typeof(TacoMgr)).GetComponent<TacoMgr>();
            taco.banner = UI("banner", taco.transform);
            taco.step = new GameObject[3];
            Step1(taco.step[0] = Step("step1", taco.transform));
            Step2(taco.step[1] = Step("step2", taco.transform));
            Step3(taco.step[2] = Step("step3", taco.transform));
            return taco.gameObject;
        });
        mgr.foods[1].SetActive(true);
    }

    void Step1(GameObject go)
    {
        s1 = go.AddComponent<TacoStep1>();
        s1.typeBtn0 = Button("0", go.transform).transform;
        s1.typeBtn1 = Button("1", go.transform).transform;
        // Type buttons start at zero scale. Each gets a particle child and a listener passing its
        // own transform. In the full test the second type refuses a click once the first is
        // chosen.
        foreach (Transform b in new[] { s1.typeBtn0, s1.typeBtn1 })
        {
            b.localScale = Vector3.zero;
            UI<Particle2DUGUI>("p", b);
            b.GetComponent<Button>().onClick.AddListener(() => s1.BtnEvent_Type(b));
        }
        s1.type0Root = Step("type0", go.transform).transform;
        // The clamp area starts at x = -800.
        s1.jiazi = Area("clamp", s1.type0Root, -800, 0, 100, 100).gameObject.AddComponent<UGUISpriteAnimation>();
        s1.jiazi.gameObject.AddComponent<DynamicAsset>();
        s1.plate0 = UI("plate0", s1.type0Root).transform;
        s1.tacoOK = Step("tacoOK", s1.type0Root).transform;
        // The shell starts at (0, -250). The full test drops it at (0, 0), after which it is
        // hidden.
        s1.dragTaco = Draggable<UGUIDrag>("shell", s1.type0Root, 0, -250);
        s1.checkTaco = s1.dragTaco.GetComponent<CheckTrigger>();
        s1.type1Root = Step("type1", go.transform).transform;
        s1.lid = Button("lid", s1.type1Root);
        s1.clamp = Button("clamp", s1.type1Root);
        s1.boxRoot = UI("box", s1.type1Root).transform;
        s1.taco2 = UI("taco2", s1.boxRoot).transform;
        s1.plate2 = UI("plate2", s1.type1Root).transform;
        s1.btnNext = Next(go.transform);
    }

    void Step2(GameObject go)
    {
        s2 = go.AddComponent<TacoStep2>();
        s2.plate1 = UI("plate1", go.transform).transform;
        s2.plate2 = UI("plate2", go.transform).transform;
        // Both shells sit at (0, 65) inside plates parked at (800, -200), and each gets a child
        // named frying.
        s2.dragTaco1 = Draggable<UGUIDrag>("shell1", s2.plate1, 0, 65);
        s2.dragTaco2 = Draggable<UGUIDrag>("shell2", s2.plate2, 0, 65);
        foreach (Transform p in new[] { s2.plate1, s2.plate2 }) p.localPosition = new Vector3(800, -200, 0);
        foreach (UGUIDrag d in new[] { s2.dragTaco1, s2.dragTaco2 }) Step("frying", d.transform);
        s2.checkTaco1 = s2.dragTaco1.GetComponent<CheckTrigger>();
        s2.checkTaco2 = s2.dragTaco2.GetComponent<CheckTrigger>();
        // The 200×200 pot area at (300, 100) is where FryShell drops a shell; the drop must
        // reparent it to potRoot.
        s2.potRoot = Area("pot", go.transform, 300, 100, 200, 200);
        s2.loading = Step("loading", go.transform).transform;
        s2.fill = UI<Image>("fill", s2.loading);
        s2.gou = Step("tick", go.transform).transform;
        s2.btnClamp = Button("clamp", go.transform);
        // The clamp starts at x = 800, and the tests check that it returns there once frying ends.
        s2.btnClamp.transform.localPosition = new Vector3(800, 0, 0);
        s2.btnClamp.onClick.AddListener(s2.BtnEvent_Clamp);
        s2.btnNext = Next(go.transform);
        s2.pSmoke = Many(2, i => UI<Particle2DUGUI>("smoke" + i, go.transform));
        s2.pBoom = Many(2, i => UI<Particle2DUGUI>("boom" + i, go.transform));
    }

    void Step3(GameObject go)
    {
        s3 = go.AddComponent<TacoStep3>();
        Transform t = go.transform;
        s3.plate1 = Step("plate1", t).transform;
        s3.plate1.gameObject.AddComponent<Image>();
        s3.plate2 = Step("plate2", t).transform;
        s3.plate2.gameObject.AddComponent<Image>();
        s3.srMask = UI("srMask", t).transform;
        // Each picker list sits at (2500, 250) with ten pictures named 0..9, and its list
        // transform is returned through the out field.
        ScrollRect List(string name, out Transform list, int n)
        {
            ScrollRect sr = UI<ScrollRect>(name, t);
            sr.transform.localPosition = new Vector3(2500, 250, 0);
            sr.content = UI("content", sr.transform).GetComponent<RectTransform>();
            list = UI("list", sr.content).transform;
            for (int i = 0; i < n; i++) Picture(i.ToString(), list);
            return sr;
        }
        s3.meatSR = List("meatSR", out s3.list1, 10);
        s3.vegetableSR = List("vegSR", out s3.list2, 10);
        s3.cheeseSR = List("cheeseSR", out s3.list3, 10);
        s3.sauceSR = UI<ScrollRect>("sauceSR", t);
        s3.sauceSR.content = UI("content", s3.sauceSR.transform).GetComponent<RectTransform>();
        s3.list4 = UI("list4", t).transform;
        // Eight MyDrag bottles at x = 400, stacked 30 apart from y = 250 down to 40, each with a
        // nozzle child. The paint test drags bottle 0.
        for (int i = 0; i < 8; i++) UI("nozzle", Draggable<MyDrag>(i.ToString(), s3.list4, 400, 250 - i * 30).transform);
        s3.grinder = UI("grinder", t).transform;
        s3.cheeseRoot = Many(2, i => (Transform)UI("cheeseRoot" + i, t).transform);
        s3.foodRoot = Many(2, i => (Transform)UI("foodRoot" + i, t).transform);
        // tacoTop is the area where grated cheese collects. The full test expects at least three
        // children there.
        Area("tacoTop", s3.foodRoot[0], 0, -150, 300, 60);
        s3.meat = Many(2, i => Picture("meat", s3.foodRoot[i]));
        s3.vegetables = Many(2, i => Picture("veg", s3.foodRoot[i]));
        // The meat pictures stay hidden until a meat is chosen.
        foreach (DynamicAsset d in s3.meat) d.gameObject.SetActive(false);
        s3.p1 = UI<Particle2DUGUI>("p1", t);
        s3.p2 = UI<Particle2DUGUI>("p2", t);
        s3.dragCheese = UI("cheese", t, typeof(Image), typeof(DynamicAsset), typeof(MyDrag)).GetComponent<MyDrag>();
        s3.dragCheese.transform.localPosition = new Vector3(600, 100, 0);
        // Inactive template for one cheese piece. Its collider has zero size, and CreateCheese's
        // checkSelf points at the piece's own CheckTrigger.
        GameObject piece = UI("piece", t, typeof(Image), typeof(DynamicAsset), typeof(CheckTrigger), typeof(BoxCollider2D), typeof(CreateCheese));
        piece.GetComponent<BoxCollider2D>().size = Vector2.zero;
        piece.GetComponent<CreateCheese>().checkSelf = piece.GetComponent<CheckTrigger>();
        piece.SetActive(false);
        s3.creatObj = piece;
        s3.taco1_up = Step("taco1_up", t);
        s3.taco2_up = Step("taco2_up", t);
        // Each painter sits under the first food root at (0, -150), 300×200, with a completion
        // checker and a 64×64 pen texture. The sauce drag runs along y = -150 from x = -200 to
        // 200, across its full width.
        RenderTexturePainter Painter(string name, out PaintCompleteChecker checker)
        {
            GameObject p = Step(name, s3.foodRoot[0]);
            p.transform.localPosition = new Vector3(0, -150, 0);
            p.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 200);
            checker = p.AddComponent<PaintCompleteChecker>();
            RenderTexturePainter painter = p.AddComponent<RenderTexturePainter>();
            painter.penTex = new Texture2D(64, 64);
            return painter;
        }
        s3.painter1 = Painter("painter1", out s3.checker1);
        s3.painter2 = Painter("painter2", out s3.checker2);
        s3.paintSource1 = UI("source1", t, typeof(Image), typeof(DynamicAsset)).GetComponent<Image>();
        s3.paintSource2 = UI("source2", t, typeof(Image), typeof(DynamicAsset)).GetComponent<Image>();
        s3.btnNext = Next(t);
    }

    /// <summary>
    /// Leaves step 1 through its Next handler, waits 1.1 s, then drags the given shell into the
    /// pot.
    /// </summary>
    void FryShell(UGUIDrag shell)
    {
        s1.BtnEvent_Next();
        Engine.Run(1.1f);
        DragTo(shell, 300, 100);
        Assert.Same(s2.potRoot, shell.transform.parent);
    }

    /// <summary>Waits for the shell to show the picture it has at count 12, then lets the clamp slide in.</summary>
    void FryToTwelve(UGUIDrag shell, string picture)
    {
        DynamicAsset asset = shell.GetComponent<DynamicAsset>();
        // 900 frames caps the wait at 15 s of simulated time. If the picture never appears, the
        // loop just ends.
        for (int i = 0; i < 900 && asset.url != "LANVORO1082/MakeFood/Taco/Step2/" + picture; i++) Engine.Step(1f / 60f);
        Engine.Run(0.9f);
    }

    [Fact]
    public void TacoIsMadeFromShellToPhoto()
    {
        Build();
        Engine.Run(1f);
        // After 1 s the first type is taken and the second is refused.
        Assert.True(PointerInput.Click(s1.typeBtn0.GetComponent<Button>()));
        Assert.False(PointerInput.Click(s1.typeBtn1.GetComponent<Button>()));
        Assert.Equal(0, TacoMgr.mgr.type);
        Engine.Run(2.1f);
        Assert.False(s1.type1Root.gameObject.activeSelf);
        DragTo(s1.dragTaco, 0, 0);
        Assert.False(s1.dragTaco.gameObject.activeSelf);
        Engine.Run(2.1f);
        Assert.True(s1.tacoOK.gameObject.activeSelf && s1.btnNext.gameObject.activeSelf && menu.list2[0]);

        FryShell(s2.dragTaco1);
        FryToTwelve(s2.dragTaco1, "taco4.png");
        Assert.True(mgr.handClick.gameObject.activeSelf);
        Assert.True(PointerInput.Click(s2.btnClamp));
        Engine.Run(1.1f);
        Assert.Same(s2.plate1, s2.dragTaco1.transform.parent);
        Assert.True(s2.btnNext.gameObject.activeSelf);
        // Over 3 s after the lift, no further Ding effect plays, the clamp slides back to x = 800,
        // and the hand hint hides.
        int dings = Effects().FindAll(e => e.EndsWith("Ding")).Count;
        Engine.Run(3f);
        Assert.Equal(dings, Effects().FindAll(e => e.EndsWith("Ding")).Count);
        Assert.Equal(800f, s2.btnClamp.transform.localPosition.x, 1);
        Assert.False(mgr.handClick.gameObject.activeSelf);
        s2.BtnEvent_Next();

        Engine.Run(1.6f);
        // Meat index 2 gives a path ending in 3.png.
        s3.BtnEvent_SelMeat(2);
        Assert.Equal("LANVORO1082/MakeFood/Taco/Step3/Meat/Taco1/3.png", s3.meat[0].url);
        s3.BtnEvent_Next();
        Engine.Run(2.6f);
        s3.BtnEvent_SelVegetables(1);
        s3.BtnEvent_Next();
        Engine.Run(3.6f);
        s3.BtnEvent_Cheese(0);
        Engine.Run(0.6f);
        // Ninety moves alternating between x = -20 and 20 at y = 100 grate the cheese onto the
        // taco.
        PointerInput.BeginDrag(s3.dragCheese.gameObject, Screen(0, 100));
        for (int i = 0; i < 90; i++) PointerInput.MoveDrag(Screen(i % 2 == 0 ? -20 : 20, 100));
        PointerInput.EndDrag();
        Engine.Run(2f);
        Transform top = s3.foodRoot[0].Find("tacoTop");
        Assert.True(top.childCount >= 3);
        Assert.True(menu.list2[1] && menu.list2[2] && menu.list2[4]);
        s3.BtnEvent_Next();
        Engine.Run(2.6f);

        MyDrag bowl = s3.list4.GetChild(0).GetComponent<MyDrag>();
        // Halfway across, at x = 0, the checker reports between 0.1 and 0.49 and Next stays
        // hidden. Reaching x = 200 completes the painting, shows Next and sets list2[3]. After the
        // drag ends the bottle's rotation is back to zero.
        PointerInput.BeginDrag(bowl.gameObject, Screen(-200, -150));
        for (int x = -200; x <= 0; x += 20) PointerInput.MoveDrag(Screen(x, -150));
        Assert.InRange(s3.checker1.Progress, 0.1f, 0.49f);
        Assert.False(s3.btnNext.gameObject.activeSelf);
        for (int x = 0; x <= 200; x += 20) PointerInput.MoveDrag(Screen(x, -150));
        PointerInput.EndDrag();
        Assert.True(s3.painter1.scribbleComplete && s3.btnNext.gameObject.activeSelf && menu.list2[3]);
        Assert.Equal(Vector3.zero, bowl.transform.localEulerAngles);

        s3.BtnEvent_Next();
        Engine.Run(1.1f);
        // The photo leaves no active RenderTexture and records the asserted capture rect.
        Assert.Single(GameMgr.photos);
        Assert.Null(RenderTexture.active);
        Assert.Equal(new Rect(16.7f, 38f, 600, 817), GameMgr.phptoRect[0]);
        EatThenShowPhoto(24, -137, s3.btnNext.gameObject, s3.BtnEvent_Next);
    }

    [Fact]
    public void ShellMustBeLiftedInTheFryWindow()
    {
        Build();
        // Sets type 0 directly and skips step 1's choice.
        TacoMgr.mgr.type = 0;
        Engine.Step(1f / 60f);
        FryShell(s2.dragTaco1);
        // At 5 s the clamp still refuses. After another 11.5 s the shell shows the burnt picture
        // and the clamp still refuses.
        Engine.Run(5f);
        Assert.False(PointerInput.Click(s2.btnClamp));
        Engine.Run(11.5f);
        Assert.Equal("LANVORO1082/MakeFood/Taco/Step2/taco_bad.png", s2.dragTaco1.GetComponent<DynamicAsset>().url);
        Assert.False(PointerInput.Click(s2.btnClamp));
        // 1.2 s later the shell is back on plate 1 with its first picture, draggable again, with
        // an empty fill and no Next, ready for a retry.
        Engine.Run(1.2f);
        Assert.Same(s2.plate1, s2.dragTaco1.transform.parent);
        Assert.Equal("LANVORO1082/MakeFood/Taco/Step2/taco1.png", s2.dragTaco1.GetComponent<DynamicAsset>().url);
        Assert.True(s2.dragTaco1.enabled);
        Assert.Equal(0f, s2.fill.fillAmount);
        Assert.False(s2.btnNext.gameObject.activeSelf);
    }

    [Fact]
    public void SecondShellLiftedAtCountTwelveStaysLifted()
    {
        Build();
        // Type 1 fries the second shell. It is lifted once taco2_4.png shows, and it is still on
        // plate 2 after 4 s.
        TacoMgr.mgr.type = 1;
        Engine.Step(1f / 60f);
        FryShell(s2.dragTaco2);
        FryToTwelve(s2.dragTaco2, "taco2_4.png");
        Assert.True(PointerInput.Click(s2.btnClamp));
        Engine.Run(4f);
        Assert.Same(s2.plate2, s2.dragTaco2.transform.parent);
        Assert.Equal(800f, s2.btnClamp.transform.localPosition.x, 1);
        Assert.False(mgr.handClick.gameObject.activeSelf);
    }

    [Fact]
    public void CheesePieceSticksToTheFirstColliderOnly()
    {
        Build();
        Engine.Step(1f / 60f);
        // Area a at y = -100 lies above area b at y = -250. The dropped piece must end parented to
        // a at local zero, with nothing in b.
        Transform a = Area("a", canvas, 0, -100, 300, 40);
        Transform b = Area("b", canvas, 0, -250, 300, 40);
        CreateCheese piece = Object.Instantiate(s3.creatObj).GetComponent<CreateCheese>();
        piece.gameObject.SetActive(true);
        piece.transform.SetParent(canvas, false);
        Engine.Step(1f / 60f);
        piece.PlayDown();
        Engine.Run(2f);
        Assert.Same(a, piece.transform.parent);
        Assert.Equal(Vector3.zero, piece.transform.localPosition);
        Assert.Equal(0, b.childCount);
    }
}

/*
 * Drives the hot-dog food through the kitchen test world from grill to saved photo. Build
 * assembles a HotDogMgr with five step objects, and each StepN helper creates the UI pieces that
 * step's component reads, keeping the component in a field. The facts then feed input through
 * DragTo, PointerInput and the steps' button handlers, and advance simulated time with Engine.Run
 * or Engine.Step between actions. They assert on visibility, pictures, menu flags and photos.
 * Every fact must call Build first, because the step fields are set only there.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HotdogTests : KitchenWorld
{
    /// <summary>
    /// The step components are kept in fields so the facts can drive and inspect them after Build
    /// returns.
    /// </summary>
    HotdogStep1 s1;
    HotdogStep2 s2;
    HotdogStep3 s3;
    HotdogStep4 s4;
    HotdogStep5 s5;
    Transform grill;

    /// <summary>
    /// Hands Kitchen a callback that builds the manager under the given canvas and returns its
    /// GameObject, then turns on food 0, the same index passed as Kitchen's first argument.
    /// </summary>
    void Build()
    {
        Kitchen(0, 6, canvas =>
        {
            HotDogMgr dog = UI("HotDogMgr", canvas, typeof(RawImage), typeof(HotDogMgr)).GetComponent<HotDogMgr>();
            // The step array is allocated here, before the StepN helpers run, because each step
            // object is both stored in a slot and parented under the manager.
            dog.step = new GameObject[5];
            Step1(dog.step[0] = Step("step1", dog.transform));
            Step2(dog.step[1] = Step("step2", dog.transform));
            Step3(dog.step[2] = Step("step3", dog.transform));
            Step4(dog.step[3] = Step("step4", dog.transform));
            Step5(dog.step[4] = Step("step5", dog.transform));
            return dog.gameObject;
        });
        mgr.foods[0].SetActive(true);
    }

    void Step1(GameObject go)
    {
        s1 = go.AddComponent<HotdogStep1>();
        s1.spAnimi = UI<UGUISpriteAnimation>("fire", go.transform);
        s1.plate1 = UI("plate1", go.transform).transform;
        s1.plate1.localPosition = new Vector3(-800, 0, 0);
        s1.plate2 = UI("plate2", go.transform).transform;
        // Drops in the facts aim at x = 200, the same x passed here, and a sausage that lands
        // counts as a child of dogRoot (three after the first drags).
        grill = Area("grill", go.transform, 200, 0, 300, 250, "dogMechine");
        s1.dogRoot = UI("dogRoot", grill).transform;
        // Home spots on plate1 for the three sausages; the roast fact checks that sausage 1 ends
        // back at (0, 6, 0) after a burnt reset.
        Vector2[] old = { new Vector2(0, 50), new Vector2(0, 6), new Vector2(0, -23.5f) };
        s1.dragDog = Many(3, i =>
        {
            UGUIDrag d = Draggable<UGUIDrag>(i.ToString(), s1.plate1, old[i].x, old[i].y);
            // Each sausage carries two particle children, one named for the ok state and one for
            // the burnt state.
            UI<Particle2DUGUI>("ok", d.transform);
            UI<Particle2DUGUI>("burnt", d.transform);
            return d;
        });
        // Reads s1.dragDog, so it must come after the assignment above; each sausage's
        // CheckTrigger comes from its own draggable object.
        s1.checkDog = Many(3, i => s1.dragDog[i].GetComponent<CheckTrigger>());
        s1.dogOk = Many(3, i => Step("dogOk" + i, go.transform));
        s1.btnNext = Button("next", go.transform);
        s1.btnNext.gameObject.SetActive(false);
    }

    void Step2(GameObject go)
    {
        s2 = go.AddComponent<HotdogStep2>();
        s2.plate1 = UI("plate1", go.transform).transform;
        s2.plate2 = Area("plate2", go.transform, 800, 100, 200, 100, "dogPlate");
        s2.bord = UI("bord", go.transform).transform;
        // The knife is later dropped at (0, -150), this board's position.
        s2.bord.localPosition = new Vector3(0, -150, 0);
        // The board area starts hidden and holds the cut line, the crumbs and one particle per
        // bun.
        s2.breadRoot = Area("breadRoot", s2.bord, 0, 0, 200, 80);
        s2.breadRoot.gameObject.SetActive(false);
        s2.line = UI("line", s2.breadRoot).transform;
        s2.crumbs = UI("crumbs", s2.breadRoot, typeof(Image)).transform;
        // The cut bun is a hidden draggable on the board, and dropping it activates the matching
        // piece in breads2.
        s2.dragBread = Draggable<UGUIDrag>("breadOK", s2.bord, 0, 0);
        s2.breadOK = s2.dragBread.transform;
        s2.breadOK.gameObject.SetActive(false);
        s2.checkBread = s2.dragBread.GetComponent<CheckTrigger>();
        s2.dragknife = Draggable<UGUIDrag>("knife", go.transform, 278, -183);
        s2.checkKnife = s2.dragknife.GetComponent<CheckTrigger>();
        s2.breads1 = Many(3, i => (Transform)UI("bread" + i, s2.plate1).transform);
        s2.breads2 = Many(3, i => Step("cut" + i, s2.plate2).transform);
        s2.pBread = Many(3, i => UI<Particle2DUGUI>("p" + i, s2.breadRoot));
        s2.btnNext = Button("next", go.transform);
        s2.btnNext.gameObject.SetActive(false);
    }

    void Step3(GameObject go)
    {
        s3 = go.AddComponent<HotdogStep3>();
        s3.mechine = Area("toaster", go.transform, 200, 0, 200, 200);
        // Three loose buns stacked at x = -300, with y values of 100, 0 and -100.
        s3.dragBread = Many(3, i => Draggable<UGUIDrag>("bread" + i, go.transform, -300, 100 - i * 100));
        s3.breadChange = Draggable<UGUIDrag>("toasting", s3.mechine, 0, 0);
        // The copy shown inside the toaster loses its BoxCollider2D and starts hidden; the fact
        // expects it to turn active after each bun drop.
        Object.Destroy(s3.breadChange.GetComponent<BoxCollider2D>());
        s3.breadChange.gameObject.SetActive(false);
        s3.breadOK = Many(3, i => Step("toasted" + i, go.transform));
        s3.p = UI<Particle2DUGUI>("p", go.transform);
        s3.pSmoke = UI<Particle2DUGUI>("smoke", go.transform);
        s3.btnNext = Button("next", go.transform);
        s3.btnNext.gameObject.SetActive(false);
    }

    void Step4(GameObject go)
    {
        s4 = go.AddComponent<HotdogStep4>();
        // All three plates are created at the same spot, (800, -150).
        s4.plateList = Many(3, i => Area("plate" + i, go.transform, 800, -150, 200, 100, "dogPlate"));
        s4.bread_plate = Many(3, i =>
        {
            // Each plate gets a hidden bun whose first child is the sausage-in-bun piece, which is
            // what the fact reads with GetChild(0).
            Transform bun = Area("bun", s4.plateList[i], 0, 0, 150, 60, "bread");
            Step("dogInBun", bun);
            bun.gameObject.SetActive(false);
            return bun;
        });
        // Buns are placed at x = -450 and sausages at x = -250, one row per index at y = 250, 190
        // and 130.
        s4.dragBread = Many(3, i => Draggable<UGUIDrag>("bread" + i, go.transform, -450, 250 - i * 60));
        s4.dragDog = Many(3, i => Draggable<UGUIDrag>("dog" + i, go.transform, -250, 250 - i * 60));
        s4.btnNext = Button("next", go.transform);
        s4.btnNext.gameObject.SetActive(false);
    }

    void Step5(GameObject go)
    {
        s5 = go.AddComponent<HotdogStep5>();
        s5.BoxListRoot = UI("boxList", go.transform).transform;
        // Twenty box pictures and, below, twenty decoration pictures fill the two lists.
        for (int i = 0; i < 20; i++) Picture("box" + i, s5.BoxListRoot);
        s5.boxSR = UI<ScrollRect>("boxSR", go.transform);
        s5.boxSR.content = UI("content", s5.boxSR.transform).GetComponent<RectTransform>();
        s5.decRoot = UI("decRoot", go.transform).transform;
        s5.decRoot.localPosition = new Vector3(0, -800, 0);
        s5.decSR = UI<ScrollRect>("decSR", s5.decRoot);
        s5.decSR.content = UI("content", s5.decSR.transform).GetComponent<RectTransform>();
        s5.decListRoot = UI("decList", s5.decSR.content).transform;
        for (int i = 0; i < 20; i++) Picture("dec" + i, s5.decListRoot);
        s5.decSelState = UI("sel", go.transform).transform;
        // The food area sits at (0, -25), the same point later passed to EatThenShowPhoto.
        s5.foodRoot = Area("food", go.transform, 0, -25, 450, 200);
        s5.boxDown = Picture("boxDown", s5.foodRoot);
        s5.boxUp = Picture("boxUp", s5.foodRoot);
        s5.decDown = Many(4, i => Picture("down" + i, s5.foodRoot));
        s5.decUp = Many(4, i => Picture("up" + i, s5.foodRoot));
        s5.handClick = UI("hand", go.transform).transform;
        s5.painter = UI<RenderTexturePainter>("painter", go.transform);
        // Five decoration-type buttons; the fact selects type 4, the last one.
        s5.btnDecType = Many(5, i => Button("type" + i, s5.decRoot));
        s5.dragSauce = Draggable<MyDrag>("sauce", go.transform, 800, 295);
        s5.dragSauce.autoBack = true;
        // Gives the sauce bottle a nozzle child 30 units below its centre.
        UI("nozzle", s5.dragSauce.transform).transform.localPosition = new Vector3(0, -30, 0);
        s5.penSource = UI("pen", go.transform, typeof(Image), typeof(DynamicAsset)).GetComponent<Image>();
        s5.btnNext = Button("next", go.transform);
        s5.btnReset = Button("reset", go.transform);
        // Two lock items with ids 5 and 6 (i + 5), both under the first lower decoration layer;
        // the fact expects the first one to show after type 4 is chosen.
        s5.lockItemList = Many(2, i =>
        {
            LockItem item = UI<LockItem>("lock" + i, s5.decDown[0].transform);
            item.itemType = LockItem.EItemType.hotdogDec;
            item.id = i + 5;
            return item;
        });
    }

    [Fact]
    public void HotdogIsMadeFromGrillToPhoto()
    {
        Build();
        Engine.Run(1.2f);
        // Each sausage is dropped at x = 200 at its own height.
        for (int i = 0; i < 3; i++) DragTo(s1.dragDog[i], 200, s1.dragDog[i].transform.localPosition.y);
        Assert.Equal(3, s1.dogRoot.childCount);
        // The roast fact shows the ok picture by 10.2 s (4.3 + 5.9) and the burnt one by 17.7 s
        // (10.2 + 7.5), so 10.5 s lands in the ok window and picking up all three sausages counts
        // them as done.
        Engine.Run(10.5f);
        for (int i = 0; i < 3; i++) PointerInput.BeginDrag(s1.dragDog[i].gameObject, ScreenOf(s1.dragDog[i].transform));
        Assert.True(s1.btnNext.gameObject.activeSelf && menu.list1[1]);
        Assert.True(s1.dogOk[2].activeSelf);
        s1.BtnEvent_Next();

        Engine.Run(2.1f);
        for (int i = 0; i < 3; i++)
        {
            // For each bun in turn, the bun is chosen, the knife is dropped on the board, and
            // after 1.1 s the cut bun is dragged to the plate; cut piece i must then be active.
            s2.BtnEvent_Bread(i);
            DragTo(s2.dragknife, 0, -150);
            Engine.Run(1.1f);
            DragTo(s2.dragBread, 229, 100);
            Assert.True(s2.breads2[i].gameObject.activeSelf);
        }
        Assert.True(s2.btnNext.gameObject.activeSelf);
        s2.BtnEvent_Next();
        Engine.Step(1f / 60f);

        for (int i = 0; i < 3; i++)
        {
            // Dropping at (200, 0) targets the toaster area; 11.2 s later the toasting bun shows
            // its ok picture, and starting a drag on it marks toasted piece i.
            DragTo(s3.dragBread[i], 200, 0);
            Assert.True(s3.breadChange.gameObject.activeSelf);
            Engine.Run(11.2f);
            Assert.Equal("MLABS1082/MakeFood/HotDog/Step3/bread6_ok.png", s3.breadChange.GetComponent<DynamicAsset>().url);
            PointerInput.BeginDrag(s3.breadChange.gameObject, ScreenOf(s3.breadChange.transform));
            Assert.True(s3.breadOK[i].activeSelf);
        }
        Assert.True(s3.btnNext.gameObject.activeSelf && menu.list1[0]);
        s3.BtnEvent_Next();
        Engine.Step(1f / 60f);

        for (int i = 0; i < 3; i++)
        {
            // Waits 1.3 s before the first bun and 3.4 s between the later ones; each bun and then
            // each sausage is dropped at (0, -150).
            Engine.Run(i == 0 ? 1.3f : 3.4f);
            DragTo(s4.dragBread[i], 0, -150);
            Assert.True(s4.bread_plate[i].gameObject.activeSelf);
            DragTo(s4.dragDog[i], 0, -150);
            Assert.True(s4.bread_plate[i].GetChild(0).gameObject.activeSelf);
        }
        Engine.Run(1.1f);
        Assert.True(s4.btnNext.gameObject.activeSelf);
        s4.BtnEvent_Next();

        Engine.Step(1f / 60f);
        // Index 13 shows box picture 14, and below, item 2 shows decoration picture 3, so picture
        // numbers run one above the zero-based index.
        s5.BtnEvent_SelBox(13);
        Assert.Equal("MLABS1082/MakeFood/HotDog/Step5/box/down/14.png", s5.boxDown.url);
        s5.BtnEvent_Next();
        Engine.Run(2.2f);
        s5.BtnEvent_SelItem(2);
        s5.BtnEvent_Dec(true);
        Assert.Equal("MLABS1082/Decoration/meat/3.png", s5.decUp[0].url);
        Assert.True(menu.list1[2]);
        s5.BtnEvent_SelDecType(4);
        Assert.True(s5.lockItemList[0].gameObject.activeSelf);
        s5.BtnEvent_SelItem(1);
        Engine.Run(1f);
        // Painting the sauce adds painter points; with autoBack set, the bottle is expected at
        // (175, 290, 0) afterwards rather than at the drop point.
        DragTo(s5.dragSauce, 0, 0);
        Assert.NotEmpty(s5.painter.points);
        Assert.Equal(new Vector3(175, 290, 0), s5.dragSauce.transform.localPosition);
        // Reset takes effect only once the tips dialog is confirmed, and it clears the painted
        // points and hides the upper decoration.
        s5.BtnEvent_Reset();
        mgr.tips.BtnEvent_OK();
        Assert.Empty(s5.painter.points);
        Assert.False(s5.decUp[0].gameObject.activeSelf);

        s5.BtnEvent_Next();
        Engine.Run(1.4f);
        // After Next and 1.4 s, exactly one photo exists, 1280 pixels wide, and the phone shows
        // that same sprite.
        Assert.Single(GameMgr.photos);
        Assert.Equal(0, GameMgr.countryId[0]);
        Assert.Equal(1280, GameMgr.photos[0].texture.width);
        Assert.Same(GameMgr.photos[0], phone.foodPhoto.sprite);
        Assert.True(menu.list1[5]);
        EatThenShowPhoto(0, -25, s5.btnNext.gameObject, s5.BtnEvent_Next);
    }

    [Fact]
    public void SausageRoastsByTheTickTable()
    {
        Build();
        Engine.Run(1.2f);
        UGUIDrag dog = s1.dragDog[1];
        DynamicAsset pic = dog.GetComponent<DynamicAsset>();
        // Drops sausage 1 onto the grill at its home height; while roasting it is disabled, so it
        // cannot be dragged.
        DragTo(dog, 200, 6);
        Assert.False(dog.enabled);
        Engine.Run(4.3f);
        Assert.Equal("CALTARIO/MakeFood/HotDog/Step1/sausage3.png", pic.url);
        Engine.Run(5.9f);
        Assert.Equal("CALTARIO/MakeFood/HotDog/Step1/sausage5_ok.png", pic.url);
        Assert.True(dog.enabled);
        Engine.Run(7.5f);
        Assert.Equal("CALTARIO/MakeFood/HotDog/Step1/sausage6.png", pic.url);
        Assert.False(dog.enabled);
        // Picking the sausage up after the burnt picture does not mark it ok; about 4.1 s later it
        // is raw again, back on plate1 at its home spot, draggable, and its trigger is cleared.
        PointerInput.BeginDrag(dog.gameObject, ScreenOf(dog.transform));
        Assert.False(s1.dogOk[1].activeSelf);
        Engine.Run(2.5f);
        Assert.Equal("CALTARIO/MakeFood/HotDog/Step1/sausage8.png", pic.url);
        Engine.Run(1.6f);
        Assert.Equal("CALTARIO/MakeFood/HotDog/Step1/sausage1.png", pic.url);
        Assert.Same(s1.plate1, dog.transform.parent);
        Assert.Equal(new Vector3(0, 6, 0), dog.transform.localPosition);
        Assert.True(dog.enabled);
        Assert.False(dog.GetComponent<CheckTrigger>().IsOnTriggerEnter);
    }

    [Fact]
    public void KnifeCannotBeDraggedBeforeABunIsChosen()
    {
        Build();
        s1.BtnEvent_Next();
        Engine.Run(2.1f);
        Vector3 knife = s2.dragknife.transform.localPosition;
        // No bun has been chosen yet, so the knife drag is refused: the position is unchanged and
        // the knife's trigger never fires.
        DragTo(s2.dragknife, 0, -150);
        Assert.Equal(knife, s2.dragknife.transform.localPosition);
        Assert.False(s2.checkKnife.IsOnTriggerEnter);
    }
}

/*
 * Runs the third taco-making step: the player picks meat, then vegetables, grates cheese, squeezes
 * sauce, and finally photographs and eats the taco. BtnEvent_Next advances a counter through
 * stages 0–4, sliding one scroll list out and the next in while srMask is shown. Update does the
 * per-frame work: it spawns grated cheese while the grater is being dragged, paints sauce under
 * the dragged bottle until the checker reaches half coverage, and shows the next button once
 * eating has gone far enough. _type, read once from TacoMgr, picks which plate, painter, checker
 * and root array slot every stage uses.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TacoStep3 : MonoBehaviour
{
    public Transform plate1;
    public Transform plate2;
    public Transform srMask;
    public Transform list1;
    public Transform list2;
    public Transform list3;
    public Transform list4;
    public Transform grinder;
    public Transform[] cheeseRoot;
    public Transform[] foodRoot;
    public ScrollRect meatSR;
    public ScrollRect vegetableSR;
    public ScrollRect cheeseSR;
    public ScrollRect sauceSR;
    public DynamicAsset[] meat;
    public DynamicAsset[] vegetables;
    public Particle2DUGUI p1;
    public Particle2DUGUI p2;
    public MyDrag dragCheese;
    public GameObject creatObj;
    public GameObject taco1_up;
    public GameObject taco2_up;
    public RenderTexturePainter painter1;
    public RenderTexturePainter painter2;
    public PaintCompleteChecker checker1;
    public PaintCompleteChecker checker2;
    public Image paintSource1;
    public Image paintSource2;
    public Button btnNext;

    private CheckTrigger checkObj;
    private Transform paintPos; //奶酪绘画位置
    private Transform curCheese;
    private RenderTexturePainter curPainter;
    private PaintCompleteChecker curChecker;
    /// <summary>
    /// Holds the first eight children of list4. AddEvent fills it, and the step-2 transition calls
    /// SetOldPos on each entry.
    /// </summary>
    private MyDrag[] dragSauce = new MyDrag[8];
    private bool _meatUse;
    private bool _vegetableUse;
    private bool _cheeseUse;
    private bool _dragCheese; //是否可以拖动奶酪
    private bool _sauceUse;
    private bool _beginPaint;
    private bool _paintComplete;
    private bool _isPlaySuace;
    private int _type;
    private int _cheeseId;
    private int _cheeseCount;
    private int _sauseId;
    /// <summary>
    /// Stage counter for BtnEvent_Next: 0 is meat, 1 vegetables, 2 cheese, 3 sauce, 4 eating.
    /// </summary>
    private int _stepNext = 0;

    /// <summary>
    /// Timer that the cheese-spawn check in Update resets every second; it is also advanced while
    /// sauce is being painted.
    /// </summary>
    private float _fps;
    private Vector3 cheesePos;

    // Use this for initialization
    void Start()
    {
        AddEvent();
        TacoMgr.mgr.ShowBanner(true);
        InitSrList();
        Enter();
    }

    // Update is called once per frame
    void Update()
    {
        // Cheese is spawned at most once per second, and only after the grater has moved since the
        // last spawn. Holding the grater still therefore spawns nothing.
        _fps += Time.deltaTime;
        if (_fps >= 1.0f&&_dragCheese)
        {
            _fps = 0.0f;
            if (dragCheese.transform.localPosition!=cheesePos)
            {
                cheesePos = dragCheese.transform.localPosition;
                CreatCheeses();
            }
        }

        if (_beginPaint)
        {
            SauceBowllAnimi();//酱料碗动画

            // Progress is the painted coverage reported by the current checker.
            if (curChecker.Progress > 0 && !_paintComplete)
            {
                _fps += Time.deltaTime;
            }
            // Paints at the bottle's nozzle child every frame while _beginPaint is set, whether or
            // not a drag is in progress. The flag is cleared only when stage 3 ends.
            curPainter.Drawing(Camera.main.WorldToScreenPoint(paintPos.position), null, false);
            curChecker.Drawing(Camera.main.WorldToScreenPoint(paintPos.position), null);
            GameMgr.Log("checker.Progress==" + curChecker.Progress);
            // Half coverage counts as done. The menu flag and "Oh yeah" fire once per step, but
            // each new bottle drag clears _paintComplete, so the button and completion effect can
            // show again.
            if (curChecker.Progress >= 0.5f && !_paintComplete)
            {
                MusicMgr.StopLoopM("Squeeze chocalate syrup");
                _paintComplete = true;
                curPainter.ShowScribbleComplete();
                btnNext.gameObject.SetActive(true);
                if (!_sauceUse)
                {
                    MusicMgr.PlayOnceM("Oh yeah");
                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list2, 3, true);
                    _sauceUse = true;
                }
            }
        }

        // Uses the same 0.09 threshold that TakePhotoAndEatInit writes into eatOverValue.
        if (EatFoodMgr.mgr._canEat && EatFoodMgr.mgr.checkEatOver.Progress >= 0.09f)
        {
            btnNext.gameObject.SetActive(true);
        }
    }

    void AddEvent()
    {
        //奶酪
        dragCheese.OnBeginDragAction += OnCheeseBeginDrag;
        dragCheese.enabled = false;
        //酱料太多，因为复制，反射计算太久会卡，所以直接获取
        for (int i = 0; i < 8; i++)
        {
            dragSauce[i] = list4.GetChild(i).GetComponent<MyDrag>();
            dragSauce[i].OnBeginDragAction += OnSauceBeginDrag;
            dragSauce[i].OnEndDragAction += OnSauceEndDrag;
        }
    }

    #region 内容初始化

    /// <summary>
    /// Caches _type before Enter runs, which is why Start calls this first. Each of list1–list3
    /// must have at least ten children; child i gets image (i + 1), for example child 0 loads
    /// ".../Meat/1.png".
    /// </summary>
    void InitSrList()
    {
        _type = TacoMgr.mgr.type;
        for (var i = 0; i < 10; i++)
        {
            var meat = list1.GetChild(i).GetComponent<DynamicAsset>();
            var vege = list2.GetChild(i).GetComponent<DynamicAsset>();
            var cheese = list3.GetChild(i).GetComponent<DynamicAsset>();
            meat.url = "LANVORO1082/MakeFood/Taco/Step3/Meat/" + (i + 1) + ".png";
            vege.url = "LANVORO1082/MakeFood/Taco/Step3/Vegetables/" + (i + 1) + ".png";
            cheese.url = "LANVORO1082/MakeFood/Taco/Step3/Cheese/cheese0_" + (i + 1) + ".png";
        }
    }

    void Enter()
    {
        // Type 0 uses plate1 and taco1_up; any other value uses the second set.
        if (_type == 0)
        {
            plate1.gameObject.SetActive(true);
            taco1_up.SetActive(true);
        }
        else
        {
            plate2.gameObject.SetActive(true);
            taco2_up.SetActive(true);
        }
        MusicMgr.PlayOnceM("Slide the sight");
        MusicMgr.PlayOnceM("Firstly, choose your favorite meat");
        // The list first slides into view, then its content scrolls to x 666. srMask is hidden
        // only after both tweens finish.
        meatSR.transform.DOLocalMoveX(0, 1.0f).OnComplete(() =>
        {
            meatSR.content.DOLocalMoveX(666, 0.5f).OnComplete(() =>
            {
                srMask.gameObject.SetActive(false);
            });
        });
    }


    /// <summary>
    /// Each piece is placed just below the grater with a random x offset of ±0.2 and a random z
    /// rotation, then set to the current cheese id and made to fall.
    /// </summary>
    void CreatOneCheese(Transform parent)
    {
        var obj = Instantiate(creatObj);
        obj.SetActive(true);
        obj.transform.parent = parent;
        obj.transform.localScale = Vector2.one;
        var pos = (Vector2)dragCheese.transform.position;
        obj.transform.position = new Vector2(pos.x + Random.Range(-0.2f, 0.2f), pos.y - 0.2f);
        obj.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        obj.GetComponent<CreateCheese>().Init(_cheeseId);
        obj.GetComponent<CreateCheese>().PlayDown();
    }

    void CreatCheeses()
    {
        // The first spawn marks cheese as used in the menu list and offers the next button.
        if (!_cheeseUse)
        {
            _cheeseUse = true;
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list2, 1, true);
            btnNext.gameObject.SetActive(true);
        }
        StartCoroutine(MusicMgr.PlayOnceMProtect("Rubbing", 1.358f));
        // The integer overload excludes its maximum, so each call adds 3 or 4 pieces. The count is
        // increased before the cap test, so a call that would pass 150 spawns nothing; from 148,
        // adding 4 gives 152 and no pieces appear.
        var num = Random.Range(3, 5);
        _cheeseCount += num;
        if (_cheeseCount <= 150)
        {
            for (int i = 0; i < num; i++)
            {
                CreatOneCheese(cheeseRoot[_type]);
            }
        }
    }

    /// <summary>
    /// Points the sauce image at file (_sauseId + 1) for the current taco type. After 0.1 s, it
    /// reads whatever sprite the image holds as the painter's source, builds the checker from that
    /// texture, and only then sets _beginPaint so Update starts painting.
    /// </summary>
    void SetPaint()
    {
        if (_type == 0)
        {
            var url = "LANVORO1082/MakeFood/Taco/Step3/Sauce/taco/";
            paintSource1.GetComponent<DynamicAsset>().url = url + (_sauseId + 1) + ".png";
            // curPainter and curChecker are assigned inside this delayed action. Code that runs
            // right after SetPaint still sees the previous values, or null on the first drag.
            StartCoroutine(GameMgr.DelayAction(0.1f, () =>
            {
                painter1.sourceTexture = paintSource1.sprite.texture;
                checker1.SetDataByTexture((Texture2D)painter1.sourceTexture, painter1.penTex, painter1.brushScale, 10);
                painter1.Init();
                curPainter = painter1;
                curChecker = checker1;
                painter1.gameObject.SetActive(true);
                _beginPaint = true;
            }));
        }
        else
        {
            var url = "LANVORO1082/MakeFood/Taco/Step3/Sauce/taco2/";
            paintSource2.GetComponent<DynamicAsset>().url = url + (_sauseId + 1) + ".png";
            StartCoroutine(GameMgr.DelayAction(0.1f, () =>
            {
                painter2.sourceTexture = paintSource2.sprite.texture;
                checker2.SetDataByTexture((Texture2D)painter2.sourceTexture, painter2.penTex, painter2.brushScale, 10);
                painter2.Init();
                curPainter = painter2;
                curChecker = checker2;
                painter2.gameObject.SetActive(true);
                _beginPaint = true;
            }));
        }
    }

    void SauceBowllAnimi() //酱料碗动画
    {
        // The flag stops a second pulse from starting while one is still playing. With paintPos
        // null there is no bowl to animate.
        if (_isPlaySuace || paintPos == null) return;
        _isPlaySuace = true;
        // Four 0.5 s yoyo loops make a two-second pulse to 1.2 width and back. The scale is then
        // forced to one.
        paintPos.parent.DOScaleX(1.2f, 0.5f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
        {
            _isPlaySuace = false;
            paintPos.parent.localScale = Vector2.one;
        });
    }

    /// <summary>
    /// 准备食用
    /// </summary>
    void TakePhotoAndEatInit()
    {
        // Background, banner, home and menu button are hidden, and the plate is made transparent,
        // only for the synchronous capture on the next lines. They are restored at the end of this
        // method.
        TacoMgr.mgr.transform.GetComponent<RawImage>().enabled = false;
        TacoMgr.mgr.ShowBanner(false);
        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(false);
        MenuListMgr.mgr.btnMenu.gameObject.SetActive(false);
        if (_type == 0)
        {
            GameMgr.SetImageAlpha(plate1, 0);
        }
        else
        {
            GameMgr.SetImageAlpha(plate2, 0);
        }
        var tex = EatFoodMgr.mgr._capture.CaptureTexture2D(true);
        var sp1 = EatFoodMgr.mgr._capture.CaptureSprite(tex);
        // The four GameMgr lists are appended together so that index n in each refers to the same
        // photo. photos2 gets null to keep that alignment.
        if (TacoMgr.mgr.type == 0) //夹饼卡片
        {
            PhonePanelOnly.mgr.Init(sp1, new Vector2(-16.7f, 38f), new Vector2(600, 817));
            GameMgr.photos.Add(sp1);
            GameMgr.photos2.Add(null);
            GameMgr.countryId.Add(GameMgr.foodID);
            GameMgr.phptoRect.Add(new Rect(16.7f, 38f, 600, 817));
        }
        else//炸饼卡片
        {
            PhonePanelOnly.mgr.Init(sp1, new Vector2(-16.7f, 29f), new Vector2(600, 900));
            GameMgr.photos.Add(sp1);
            GameMgr.photos2.Add(null);
            GameMgr.countryId.Add(GameMgr.foodID);
            GameMgr.phptoRect.Add(new Rect(16.7f, 29f, 600, 900));
        }


        // Sets up eating for this taco: the detection box, the 0.09 completion value, and the
        // brush size. These are set before the coroutine starts.
        EatFoodMgr.mgr.SetBoxInfo(new Vector2(0.24f, -1.37f), new Vector2(4.5f, 2.5f)); //设置检测区域
        EatFoodMgr.mgr.eatOverValue = 0.09f;
        EatFoodMgr.mgr.paint.brushScale = 1f;
        StartCoroutine(EatFoodMgr.mgr.ScreenshotToEat());
        // After the snapshot, the live ingredients, sauce layers and taco tops are hidden, leaving
        // the captured image for eating.
        foodRoot[_type].gameObject.SetActive(false);//食材
        painter1.gameObject.SetActive(false);
        painter2.gameObject.SetActive(false);
        taco1_up.SetActive(false);
        taco2_up.SetActive(false);
        TacoMgr.mgr.transform.GetComponent<RawImage>().enabled = true;
        TacoMgr.mgr.ShowBanner(true);
        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(true);
        MenuListMgr.mgr.btnMenu.gameObject.SetActive(true);
        if (_type == 0)
        {
            GameMgr.SetImageAlpha(plate1, 1);
        }
        else
        {
            GameMgr.SetImageAlpha(plate2, 1);
        }
    }

    #endregion

    #region 按钮点击事件

    /// <summary>
    /// 选中肉的点击事件
    /// </summary>
    /// <param name="id"></param>
    public void BtnEvent_SelMeat(int id)
    {
        MusicMgr.PlayOnceM("Click button");
        MusicMgr.PlayRandM(MusicMgr.randAudio);
        // Meat id picks image (id + 1) from the folder for the current taco, so id 0 on type 1
        // loads "Taco2/1.png". Choosing again only swaps the image.
        var url = "LANVORO1082/MakeFood/Taco/Step3/Meat/Taco" + (_type + 1) + "/";
        meat[_type].gameObject.SetActive(true);
        meat[_type].url = url + (id + 1) + ".png";
        btnNext.gameObject.SetActive(true);
        p1.Play();
        p2.Play();
        // The menu flag is set only on the first pick, so re-choosing does not repeat the call.
        if (!_meatUse)
        {
            _meatUse = true;
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list2, 2, true);
        }
    }

    public void BtnEvent_SelVegetables(int id)
    {
        MusicMgr.PlayOnceM("Click button");
        MusicMgr.PlayRandM(MusicMgr.randAudio);
        var url = "LANVORO1082/MakeFood/Taco/Step3/Vegetables/Taco" + (_type + 1) + "/";
        vegetables[_type].gameObject.SetActive(true);
        vegetables[_type].url = url + (id + 1) + ".png";
        btnNext.gameObject.SetActive(true);
        p1.Play();
        p2.Play();
        if (!_vegetableUse)
        {
            _vegetableUse = true;
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list2, 4, true);
        }
    }

    /// <summary>
    /// 奶酪
    /// </summary>
    /// <param name="id"></param>
    public void BtnEvent_Cheese(int id)
    {
        // Shows the previously chosen cheese again in the list before hiding the newly chosen one.
        // Only one list item is ever hidden.
        if (curCheese != null)
        {
            curCheese.gameObject.SetActive(true);
        }
        MusicMgr.PlayOnceM("Click button");
        MusicMgr.PlayRandM(MusicMgr.randAudio);
        _cheeseId = id;
        curCheese = list3.GetChild(id);
        curCheese.gameObject.SetActive(false);
        var url = "LANVORO1082/MakeFood/Taco/Step3/Cheese/cheese0_" + (id + 1) + ".png";
        dragCheese.GetComponent<DynamicAsset>().url = url;
        // Dragging is enabled only after the jump lands, so the grater cannot be grabbed
        // mid-flight.
        dragCheese.transform.DOLocalJump(new Vector2(0, 100), 120, 1, 0.5f).OnComplete(() =>
        {
            dragCheese.enabled = true;
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(112, 38));
        });

        // Spawning stays off until the player actually starts dragging. OnCheeseBeginDrag turns it
        // back on.
        _dragCheese = false;
    }

    /// <summary>
    /// 下一步按钮
    /// </summary>
    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        // The button is hidden on every press. Each stage shows it again once the player has used
        // that stage.
        btnNext.gameObject.SetActive(false);

        if (_stepNext == 0)
        {
            srMask.gameObject.SetActive(true);
            meatSR.transform.DOLocalMoveX(-2500, 1.0f);
            MusicMgr.PlayOnceM("Slide the sight");
            MusicMgr.PlayOnceM("Then, add some veggies for your taco");
            vegetableSR.transform.DOLocalMoveX(0, 1.0f).SetDelay(1.0f).OnComplete(() =>
            {
                vegetableSR.content.DOLocalMoveX(666, 0.5f).OnComplete(() =>
                {
                    srMask.gameObject.SetActive(false);
                });
            });
            // Each stage moves the current list out to x -2500 and delays the next list by one
            // second, so the two never overlap.
            _stepNext = 1;
        }
        else if (_stepNext == 1)
        {
            _stepNext = 2;
            srMask.gameObject.SetActive(true);
            vegetableSR.transform.DOLocalMoveX(-2500, 1.0f);
            MusicMgr.PlayOnceM("Slide the sight");
            MusicMgr.PlayOnceM("Wow so many flavors");
            cheeseSR.transform.DOLocalMoveX(0, 1.0f).SetDelay(1.0f).OnComplete(() =>
            {
                cheeseSR.content.DOLocalMoveX(666, 0.5f).OnComplete(() =>
                {
                    grinder.DOLocalMoveX(115f, 1.0f).OnComplete
                    (() =>
                        {
                            srMask.gameObject.SetActive(false);
                        }
                    );
                });
            });
        }
        else if (_stepNext == 2)
        {
            _stepNext = 3;
            // Grating stops here: dragging is disabled and the spawn flag cleared, so Update
            // creates no more cheese while the grater slides away.
            dragCheese.enabled = false;
            _dragCheese = false;
            dragCheese.transform.DOLocalMoveX(800, 1.0f);
            grinder.DOLocalMoveX(800f, 1.0f);
            srMask.gameObject.SetActive(true);
            MusicMgr.PlayOnceM("Slide the sight");
            cheeseSR.transform.DOLocalMoveX(-2500, 1.0f).OnComplete(() =>
            {
                sauceSR.transform.DOLocalMoveX(0, 1.0f).OnComplete(() =>
                {
                    sauceSR.content.DOLocalMoveX(216, 0.5f).OnComplete(() =>
                    {
                        srMask.gameObject.SetActive(false);
                        // Bottle rest positions are recorded only after the sauce list has
                        // finished scrolling, so they match the positions on screen.
                        for (int i = 0; i < 8; i++)
                        {
                            dragSauce[i].SetOldPos();
                        }
                    });
                });
            });
        }
        else if (_stepNext == 3)
        {
            _stepNext = 4;
            // Stops Update from painting before the photo is taken.
            _beginPaint = false;
            srMask.gameObject.SetActive(true);
            sauceSR.transform.DOLocalMoveX(-2500, 1.0f).OnComplete(() =>
            {
                srMask.gameObject.SetActive(false);
                TakePhotoAndEatInit();
            });
        }
        else if (_stepNext == 4)
        {
            // The fifth press ends eating and shows the photo panel. _stepNext stays at 4, so
            // further presses repeat this.
            EatFoodMgr.mgr.eatTips.gameObject.SetActive(false);
            EatFoodMgr.mgr._canEat = false;
            PhonePanelOnly.mgr.Show();
        }
    }

    #endregion

    #region 拖动事件

    void OnCheeseBeginDrag(MyDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandClick();
        // From here the once-a-second check in Update may spawn cheese whenever the grater has
        // moved.
        _dragCheese = true;
    }

    void OnCheeseDrag(MyDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        cheesePos = drag.transform.localPosition;
    }

    void OnSauceBeginDrag(MyDrag drag, PointerEventData data)
    {
        // Drawing the bottle last keeps it above its siblings while it is tilted to -150 degrees
        // to pour.
        drag.transform.SetAsLastSibling();
        drag.transform.DOLocalRotate(new Vector3(0, 0, -150), 0.25f);
        paintPos = drag.transform.GetChild(0);
        // The bottle's object name must parse as an integer. It selects the sauce image, so a
        // bottle named "2" loads "3.png".
        _sauseId = int.Parse(drag.transform.name);
        SetPaint();
        // Clears the previous painting so a new bottle restarts coverage from zero. On the very
        // first drag curChecker is still null, since SetPaint assigns it only after its delay.
        if (curChecker != null)
        {
            _paintComplete = false;
            curPainter.ResetCanvas();
            curChecker.Reset();
        }
        // Clearing the flag lets a fresh bowl pulse start for this drag.
        _isPlaySuace = false;
        MusicMgr.PlayLoopM("Squeeze chocalate syrup", true);
    }

    void OnSauceEndDrag(MyDrag drag, PointerEventData data)
    {
        // Kills the tilt tween so it cannot finish after the reset below. Rotation and scale,
        // which the bowl pulse may have changed, then return to rest.
        drag.transform.DOKill(false);
        drag.transform.localEulerAngles = Vector3.zero;
        drag.transform.localScale = Vector2.one;
        MusicMgr.StopLoopM("Squeeze chocalate syrup");
    }

    #endregion
}

/*
 * Runs the first jelly-making scene as a chain of tweened stages: the kettle is dragged onto the
 * pot to pour water, a jelly box is picked and poured, the spoon is stirred, a flower topping is
 * chosen, and an hourglass runs down. Each stage starts from the completion callback of the
 * previous tween or from a button, and flags such as _isJump and _isFlowerPlay make clicks do
 * nothing while an animation plays. Stirring and the hourglass advance frame by frame from Update.
 * _nextStep routes the shared Next button through the last three stages, and the chosen jelly and
 * flower indices are stored in JellyMgr.mgr for later steps.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class JellyStep1 : MonoBehaviour
{
    public Transform pot, list, waterFall, waterPot, loading, flowerDropRoot, paoRoot;
    public DOTweenAnimation mlight;
    public DynamicAsset jelloPot, mixWater;
    public DynamicAsset[] flowerDrop;
    public ScrollRect sr, srFlower;
    public UGUIDrag dragKettle, dragSpoon;
    public CheckTrigger checkKettle, checkSpoon;
    public Button[] boxList, flowerList;
    public Transform[] stars;
    public Image fill;
    public GameObject btnNext;

    /// <summary>
    /// The box button currently lifted out of the list. It is null until the first box is chosen,
    /// and BoxBack skips the return while it is null.
    /// </summary>
    private Button curBox;
    private bool _mixing, _waterPlay, _setMenu, _playOnce;
    private Vector3 spoonPos;
    private int _mixCount;
    /// <summary>
    /// Counts presses of Next. At 0 the press leads to the flowers, at 1 to the hourglass, and at 2
    /// to the next step object.
    /// </summary>
    private int _nextStep;
    /// <summary>
    /// Both start true, so box and flower clicks are ignored until their scroll lists have slid in.
    /// Each is set true again while a jump or drop animation runs.
    /// </summary>
    private bool _isJump = true, _isFlowerPlay = true;
    public Transform hourGlassRoot, particleRoot;
    public UGUISpriteAnimation glassFall;
    public UIMask up, down;
    private bool _isGlassFall;
    /// <summary>
    /// Vertical offsets of the two hourglass masks. GlassAnimi raises the lower one by 0.2 and
    /// lowers the upper one by 0.15 each frame, so from -300 the lower one reaches -160 after about
    /// 700 frames, when the upper one is near -233.
    /// </summary>
    private float _downMove = -300, _upMove = -128;

    private void Start()
    {
        // AddEvent leaves both drags disabled. KettleEnter and SpoonEnter turn them on only after
        // their slide-in tweens finish.
        AddEvent();
        KettleEnter();
    }

    private void Update()
    {
        // Both run every frame, but each does nothing unless its flag (_mixing or _isGlassFall) is
        // set.
        MixJello();
        GlassAnimi();
    }

    #region 函数
    private void AddEvent()
    {
        //绑定拖拽事件
        dragKettle.OnBeginDragAction += OnKettleBeginDrag;
        dragKettle.enabled = false;
        checkKettle.OnTriggerEnterAction += OnKettleEnterTrigger;
        dragSpoon.OnBeginDragAction += OnSpoonBeginDrag;
        dragSpoon.OnEndDragAction += OnSpoonEndDrag;
        dragSpoon.enabled = false;
        checkSpoon.OnTriggerEnterAction += OnSpoonEnterTrigger;
        checkSpoon.OnTriggerExitAction += OnSpoonExitTrigger;
    }

    private void KettleEnter()
    {
        dragKettle.transform.DOLocalMoveX(124, 1).OnComplete(() =>
        {
            dragKettle.enabled = true;
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(196, 180), new Vector2(88, -130), LoopType.Restart);
        });
    }

    private void DropWater()
    {
        // Each tween's OnComplete starts the next, so the pour runs in order: move over the pot,
        // tilt 50 degrees, stretch the stream, fade the water in over 1.5 s, then send the kettle
        // off to x 800 and open the jelly list.
        dragKettle.transform.DOLocalMove(new Vector2(182, 187), 0.5f).OnComplete(()=> 
        {
            MusicMgr.PlayOnceM("Pouring juice");
            dragKettle.transform.DOLocalRotate(new Vector3(0,0,50), 0.5f).OnComplete(()=> 
            {
                waterFall.DOScaleY(1, 0.5f);
                waterPot.GetComponent<Image>().DOFade(1, 1.5f).OnComplete(()=> 
                {
                    MusicMgr.PlayOnceM("Good job");
                    waterFall.gameObject.SetActive(false);
                    dragKettle.transform.DOLocalRotate(Vector3.zero, 0.5f);
                    dragKettle.transform.DOLocalMoveX(800, 1);
                    mlight.gameObject.SetActive(true);
                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list5, 4, true);
                    SREnter();
                });
            });
        });
    }

    private void SREnter()
    {
        MusicMgr.PlayOnceM("Slide the sight");
        // The list stays disabled while it slides in, and _isJump is cleared only when it arrives,
        // so boxes can't be clicked mid-slide.
        sr.enabled = false;
        sr.transform.DOLocalMoveX(0, 1).OnComplete(()=> 
        {
            MusicMgr.PlayOnceM("Wow so many flavors");
            sr.enabled = true;
            _isJump = false;
        });
        sr.content.DOLocalMoveX(116, 0.5f).SetDelay(1);
    }

    private void JelloJump(int idx)
    {
        _isJump = true;
        sr.enabled = false;
        // Reparenting takes the box out of the scrolling content so it no longer moves with the
        // list. The jump target has y 175, which BtnEvent_Box later reads as already lifted.
        curBox.transform.parent = transform;
        curBox.transform.SetAsLastSibling();
        curBox.transform.DOLocalJump(new Vector2(88, 175), 120, 1, 0.85f).OnComplete(()=> 
        {
            sr.enabled = true;
            _isJump = false;
            // BtnEvent_Box disabled the button, so it is re-enabled here. A second click on the
            // lifted box then pours it.
            curBox.interactable = true;
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(227, 51));
        });
    }

    /// <summary>
    /// idx is the previous selection, read from JellyMgr before it is overwritten. The box goes
    /// back to its slot at x = -400 + idx*200 (index 3 lands at x 200) with y 0, so it counts as
    /// unlifted again.
    /// </summary>
    private void BoxBack(int idx)
    {
        if (curBox != null)
        {
            curBox.transform.parent = list;
            curBox.transform.localPosition = new Vector2(-400 + idx*200, 0);
            curBox.interactable = true;
        }
    }

    private void DropJello(int idx)
    {
        sr.enabled = false;
        // Disables the first five boxes, so no box reacts once a pour starts. boxList must hold at
        // least five entries.
        for (int a = 0; a < 5; a++)
        {
            boxList[a].enabled = false;
        }
        sr.transform.DOLocalMoveX(-1200, 1);
        // The box and the pot both switch to images numbered idx + 1, so index 0 loads 1.png.
        curBox.GetComponent<DynamicAsset>().url = "CALTARIO/MakeFood/Jelly/Step1/jello2/" + (idx + 1) + ".png";
        jelloPot.url = "CALTARIO/MakeFood/Jelly/Step1/jello_pot/" + (idx + 1) + ".png";
        // Expects the box's first child to carry the pour particles.
        Particle2DUGUI p = curBox.transform.GetChild(0).GetComponent<Particle2DUGUI>();
        MusicMgr.PlayOnceM("Pour Cereal");
        curBox.transform.DOLocalRotate(new Vector3(0, 0, 80), 0.5f).OnComplete(()=> 
        {
            p.Play();
            jelloPot.GetComponent<Image>().DOFade(1, 1.5f).OnComplete(()=> 
            {
                MusicMgr.PlayOnceM("Yummy");
                p.Stop();
                p.gameObject.SetActive(false);
                curBox.transform.DOLocalRotate(Vector3.zero, 0.5f).OnComplete(()=> 
                {
                    curBox.transform.DOLocalMoveX(-800, 1);
                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list5, 1, true);
                    SpoonEnter();
                });
            });
        });
    }

    private void SpoonEnter()
    {
        dragSpoon.transform.DOLocalMoveX(138, 1).OnComplete(()=> 
        {
            dragSpoon.enabled = true;
        });
    }

    private void MixJello()
    {
        // Counts one unit of stirring for each frame in which the spoon has moved since the last
        // counted frame. Progress therefore depends on how many frames the spoon is moving, not on
        // how far it travels.
        if (_mixing && spoonPos != dragSpoon.transform.localPosition)
        {
            StartCoroutine(MusicMgr.PlayOnceMProtect("Liquid mixing", 4.5f));
            spoonPos = dragSpoon.transform.localPosition;
            _mixCount++;
            GameMgr.Log("_mixCount:" + _mixCount);
            loading.gameObject.SetActive(true);
            // 800 is the finishing count. For example, 200 moving frames fill the bar to a
            // quarter.
            fill.fillAmount = _mixCount / 800f;
            WaterPlay();
            // Stages match exact counts, which works because _mixCount only grows by one, so each
            // runs at most once. At 20 the separate water and jelly layers give way to one mixed
            // image, at 250 and 400 the mix image changes and a star plays, and at 800 stirring
            // ends.
            if (_mixCount == 20)
            {
                waterPot.gameObject.SetActive(false);
                jelloPot.gameObject.SetActive(false);
                mixWater.gameObject.SetActive(true);
                mixWater.url = "CALTARIO/MakeFood/Jelly/Step1/mix/mix1/" + (JellyMgr.mgr._jello + 1) + ".png";
            }
            else if (_mixCount == 250)
            {
                mixWater.url = "CALTARIO/MakeFood/Jelly/Step1/mix/mix2/" + (JellyMgr.mgr._jello + 1) + ".png";
                GameMgr.StarPLay(stars[0]);
                MusicMgr.PlayOnceM("Magic effect");
            }
            else if (_mixCount == 400)
            {
                mixWater.url = "CALTARIO/MakeFood/Jelly/Step1/mix/mix3/" + (JellyMgr.mgr._jello + 1) + ".png";
                GameMgr.StarPLay(stars[1]);
                MusicMgr.PlayOnceM("Magic effect");
            }
            else if (_mixCount == 800)
            {
                MusicMgr.PlayOnceM("Kids Laughing 2");
                GameMgr.StarPLay(stars[2]);
                MusicMgr.PlayOnceM("Magic effect");
                dragSpoon.enabled = false;
                _mixing = false;
                dragSpoon.transform.DOLocalMoveX(800, 1).OnComplete(() => {
                    loading.gameObject.SetActive(false);
                    btnNext.gameObject.SetActive(true);
                });
            }
        }

    }

    private void WaterPlay()
    {
        // The guard keeps one wobble at a time, even though MixJello calls this on every moving
        // frame. Four yoyo loops of 0.25 s make each wobble last one second.
        if(_waterPlay)
        {
            return;
        }
        _waterPlay = true;
        mixWater.transform.DOScale(0.95f, 0.25f).SetLoops(4,LoopType.Yoyo).OnComplete(()=> 
        {
            mixWater.transform.localScale = Vector2.one;
            _waterPlay = false;
        });
    }

    private void FlowerEnter()
    {
        MusicMgr.PlayOnceM("Slide the sight");
        srFlower.enabled = false;
        srFlower.transform.DOLocalMoveX(0, 1).OnComplete(() =>
        {
            MusicMgr.PlayOnceM("These are edible flowers, choose your favorite");
            srFlower.enabled = true;
            _isFlowerPlay = false;
        });
        srFlower.content.DOLocalMoveX(516, 0.5f).SetDelay(1);
    }

    private void DropFlower()
    {
        _isFlowerPlay = true;
        // The root is hidden while the three pieces are reset to y 127 and given new images, so a
        // repeated pick restarts the fall from the top.
        flowerDropRoot.gameObject.SetActive(false);
        for (int a = 0; a < 3; a++)
        {
            flowerDrop[a].transform.localPosition = new Vector2(0, 127);
            // Image names are the flower index plus one and the piece number 0 to 2. For example,
            // flower 1 piece 2 is 2_2.png.
            flowerDrop[a].url = "CALTARIO/MakeFood/Jelly/Step1/flower/" + (JellyMgr.mgr._flowerId + 1) + "_" + a + ".png";
            StartCoroutine(GameMgr.SetImgNativeSize(flowerDrop[a].transform, 0.25f));
        }  
        flowerDropRoot.gameObject.SetActive(true);
        flowerDrop[0].transform.DOLocalMove(new Vector2(0, -135), 0.95f);
        flowerDrop[1].transform.DOLocalMove(new Vector2(-100, -70), 1.25f);
        // This is one of the two 1.25 s tweens, so its completion marks the end of the whole drop.
        flowerDrop[2].transform.DOLocalMove(new Vector2(100, -100), 1.25f).OnComplete(()=> 
        {
            _isFlowerPlay = false;
            // The menu entry is marked on the first drop only.
            if (!_setMenu)
            {
                _setMenu = true;
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list5, 0, true);
            }
            // A drop that lands after Next has moved on to the hourglass leaves Next hidden.
            if (_nextStep == 1) btnNext.gameObject.SetActive(true);
        });
    }

    private void HourglassEnter()
    {
        // The lower mask is set to its starting offset before the hourglass slides in, so it shows
        // the start state before GlassAnimi begins moving it.
        down.maskSize = new Rect(-76, _downMove, 150, 280);
        hourGlassRoot.DOLocalMoveX(0, 1).SetDelay(1).OnComplete(()=> 
        {
            MusicMgr.PlayLoopM("Water boiling", true);
            paoRoot.gameObject.SetActive(true);
            _isGlassFall = true;
            particleRoot.gameObject.SetActive(true);
        });
    }

    private void GlassAnimi()
    {
        if (_isGlassFall)
        {
            up.maskSize = new Rect(-76, _upMove, 150, 240);
            down.maskSize = new Rect(-76, _downMove, 150, 280);
            // The masks move by fixed amounts per frame, so the run length depends on frame rate
            // rather than seconds.
            if(_downMove < -160)
            {
                glassFall.gameObject.SetActive(true);
                _downMove += 0.2f;
                _upMove -= 0.15f;
            }
            else
            {
                MusicMgr.PlayOnceM("Ding");
                MusicMgr.PlayOnceM("Well done");
                particleRoot.gameObject.SetActive(false);
                glassFall.gameObject.SetActive(false);
                _isGlassFall = false;
                // When the run finishes, the upper mask is set to a fixed end offset.
                up.maskSize = new Rect(-76, -215, 150, 240);
                hourGlassRoot.DOLocalMoveX(-800, 1).SetDelay(0.5f);
                btnNext.gameObject.SetActive(true);
            }
        }
    }
    #endregion

    #region 事件
    public void BtnEvent_Box(int idx)
    {
        if (_isJump)
        {
            return;
        }
        MakeFoodsMgr.mgr.HideHandClick();
        //为了避免动画中按钮的交互
        boxList[idx].interactable = false;
        // y 0 means the box still sits in the list, where BoxBack puts it. A lifted box is at y
        // 175, so this click pours it instead.
        if (boxList[idx].transform.localPosition.y == 0)
        {
            // Returns the previously lifted box first, using the old index still stored in
            // JellyMgr.
            BoxBack(JellyMgr.mgr._jello);
            this.curBox = boxList[idx];
            JellyMgr.mgr._jello = idx;
            JelloJump(idx);
        }
        else
        {
            DropJello(idx);
        }
    }

    public void BtnEvent_Flower(int idx)
    {
        if (_isFlowerPlay)
        {
            return;
        }
        MusicMgr.PlayOnceM("Shake sprinkles");
        JellyMgr.mgr._flowerId = idx;
        DropFlower();
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        btnNext.gameObject.SetActive(false);
        // Next is hidden after each press and shown again by whichever stage finishes next:
        // stirring, the first flower drop, then the hourglass.
        if (_nextStep == 0)
        {
            _nextStep = 1;
            FlowerEnter();
        }
        else if(_nextStep == 1)
        {
            _nextStep = 2;
            // Flower buttons are locked so that no drop can start after leaving this stage.
            for (int a = 0; a < flowerList.Length; a++)
            {
                flowerList[a].interactable = false;
            }

            srFlower.transform.DOLocalMoveX(-2500, 1).OnComplete(()=> 
            {
                HourglassEnter();
            });
        }
        else if (_nextStep == 2)
        {
            // Hands over to the next step object and stops the boiling loop started in
            // HourglassEnter.
            JellyMgr.mgr.steps[1].SetActive(true);
            gameObject.SetActive(false);
            MusicMgr.StopLoopM("Water boiling");
        }
    }
    #endregion

    #region 拖拽
    private void OnKettleBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
    }

    private void OnKettleEnterTrigger(Collider2D coll)
    {
        // The flag makes the pour start only on the first entry. Later entries are ignored, even
        // if the kettle still touches the trigger.
        if(!checkKettle.IsOnTriggerEnter)
        {
            checkKettle.IsOnTriggerEnter = true;
            dragKettle.enabled = false;
            DropWater();
        }
    }

    private void OnSpoonBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        // Released inside the pot, the spoon stirs again as soon as it is dragged.
        if (checkSpoon.IsOnTriggerEnter) OnSpoonEnterTrigger(null);
    }

    private void OnSpoonEndDrag(UGUIDrag drag, PointerEventData data)
    {
        dragSpoon.GetComponent<DynamicAsset>().url = "CALTARIO/MakeFood/Jelly/Step1/suger_spoon.png";
        // Releasing the spoon stops counting but leaves IsOnTriggerEnter unchanged, which
        // OnSpoonBeginDrag uses to resume.
        _mixing = false;
    }

    private void OnSpoonEnterTrigger(Collider2D coll)
    {
        dragSpoon.GetComponent<DynamicAsset>().url = "CALTARIO/MakeFood/Jelly/Step1/suger_spoon1.png";
        _mixing = true;
        checkSpoon.IsOnTriggerEnter = true;
        // Recording the position here means the entering frame itself isn't counted as a stir.
        spoonPos = dragSpoon.transform.localPosition;
        if (!_playOnce)
        {
            _playOnce = true;
            MusicMgr.PlayOnceM("Keep stirring until its nice and smooth");
        }
    }

    private void OnSpoonExitTrigger(Collider2D coll)
    {
        dragSpoon.GetComponent<DynamicAsset>().url = "CALTARIO/MakeFood/Jelly/Step1/suger_spoon.png";
        _mixing = false;
        // Clears the pot flag so a later drag doesn't resume stirring outside the pot, and stops
        // the mixing sound.
        checkSpoon.IsOnTriggerEnter = false;
        MusicMgr.StopOnceM("Liquid mixing");
    }
    #endregion
}

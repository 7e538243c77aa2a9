/*
 * Runs a cooking step: four food pieces drop into a pot, the player turns the stove on through a
 * popup, a per-frame counter drives the cooking, and then the player spoons each piece into a
 * bowl. Start sets the piece images and starts the drop. The drop's delayed callback enables the
 * first switch, and the popup's second switch sets _cook. Update calls Cook every frame, and at
 * count 1050 cooking stops and SpoonEnter runs. Each spoon press scoops foods[_foodCount]; when
 * its tween chain ends, the count either advances or, after the fourth piece, the Next button
 * appears.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RiceBallsStep7 : MonoBehaviour
{
    /// <summary>
    /// foods holds four pieces indexed with the position arrays below; stars holds three, played at
    /// cook counts 300, 510 and 1000.
    /// </summary>
    public Transform[] foods, stars;
    public Button btnSwitch0, btnSwitch1, btnSpoon, btnNext;
    public Transform mask, switchWin, switchTips, waterBowl, pot, bowl, loading, waterSpoon, smoke;
    public UGUISpriteAnimation waterOut, fire, waterPao;
    public Image fill;
    /// <summary>
    /// _cook is set in BtnEvent_Switch1 and cleared at count 1050; _cookCount grows by one per
    /// frame while it is set; _foodCount indexes the piece being scooped and stays within 0 to 3.
    /// </summary>
    bool _cook;
    int _cookCount, _foodCount;  //计数器

    /// <summary>
    /// downPos is where each piece rests after the drop; floatPos is where it rises to at count
    /// 510. Both share the index of foods.
    /// </summary>
    Vector2[] downPos = new Vector2[4] { new Vector2(116, -50), new Vector2(-95, -52), new Vector2(-21, -61), new Vector2(50, -80) };
    Vector2[] floatPos = new Vector2[4] { new Vector2(87, -12), new Vector2(-85, 25), new Vector2(-16, 0), new Vector2(27, 24) };

    /// <summary>
    /// These are applied after piece i lands in the bowl, so the bowl's water grows from half scale
    /// at y -341 to full scale at y -290 as pieces 0 to 3 arrive.
    /// </summary>
    Vector2[] waterBowlPos = new Vector2[4] { new Vector2(130.8f, -341), new Vector2(130.8f, -305), new Vector2(130.8f, -290), new Vector2(130.8f, -290) };
    Vector2[] waterBowlSize = new Vector2[4] { new Vector2(.5f, .5f), new Vector2(.65f, .65f), new Vector2(.8f, .8f), new Vector2(1, 1) };

    /// <summary>
    /// Local spot inside the bowl for piece i.
    /// </summary>
    Vector2[] foodBowlPos = new Vector2[4] { new Vector2(122, -330), new Vector2(64, -293), new Vector2(148, -280), new Vector2(199, -310) };

    void Start()
    {
        //进入该界面的时候更改图片配料类型
        Init();
        // Init runs first so the pieces already show their images when they start moving.
        FoodDown();
    }

    void Update()
    {
        Cook();
    }

    void Init()
    {
        // The switch stays disabled until FoodDown's 1.5 s callback, so cooking cannot start while
        // pieces are still falling.
        btnSwitch0.interactable = false;
        for (int i = 0; i < 4; i++)
        {

            foods[i].GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/RiceBalls/Step6_7/3/" + RiceBallsMgr.mgr._juice + ".png";
        }
    }

    //food下水
    void FoodDown()
    {
        MusicMgr.PlayLoopM("Fall into water", true);
        for (int i = 0; i < 4; i++)
        {
            // Piece i starts after 0.25*(i+1) s: 0.25, 0.5, 0.75 and 1.0 s. Each move lasts 0.5 s,
            // so the last piece lands at 1.5 s, when the second delayed action hides the splash.
            foods[i].DOLocalMove(downPos[i], .5f).SetDelay(.25f * (i + 1));
        }
        StartCoroutine(GameMgr.DelayAction(.8f, () =>
        {
            GameMgr.SetImageAlpha(waterOut.transform, 1);
        }));

        StartCoroutine(GameMgr.DelayAction(1.5f, () =>
        {
            MusicMgr.StopLoopM("Fall into water");
            GameMgr.SetImageAlpha(waterOut.transform, 0);
            waterOut.Stop();
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(111, -322));
            btnSwitch0.interactable = true;
        }));
    }

    void Cook()
    {
        // The counter advances once per frame, so cooking time depends on frame rate; at 60 fps,
        // the 1050 frames last 17.5 s.
        if (_cook)
        {
            _cookCount++;
            GameMgr.Log("cook:" + _cookCount);
            // The fill is full at count 1000; for example, count 300 gives 0.3.
            fill.fillAmount = _cookCount / 1000f;
            // Each milestone is checked with equality, so it fires on exactly one frame.
            if (_cookCount == 300)
            {
                GameMgr.StarPLay(stars[0]);
                MusicMgr.PlayOnceM("Magic effect");
            }
            else if (_cookCount == 510)
            {
                GameMgr.StarPLay(stars[1]);
                MusicMgr.PlayOnceM("Magic effect");
                for (int i = 0; i < 4; i++)
                {
                    foods[i].DOLocalMove(floatPos[i], 3);
                }
                for (int i = 0; i < 4; i++)
                {
                    // After the 3 s rise plus 0.5 s, each piece bobs 2.5 units up and back every
                    // 0.25 s and keeps looping until it is killed at count 1050.
                    foods[i].DOLocalMoveY(floatPos[i].y + 2.5f, .25f).SetDelay(3.5f).SetLoops(-1, LoopType.Yoyo);
                }
            }
            else if (_cookCount == 1000)
            {
                GameMgr.StarPLay(stars[2]);
                MusicMgr.PlayOnceM("Magic effect");
            }
            else if (_cookCount == 1050)
            {
                // Final count: cooking stops, the knob resets, the fire, boiling and smoke effects
                // and their loops stop, and the spoon comes in.
                _cook = false;
                loading.gameObject.SetActive(false);
                btnSwitch0.transform.localEulerAngles = Vector3.zero;
                fire.gameObject.SetActive(false);
                MusicMgr.StopLoopM("Fire loop");
                waterPao.gameObject.SetActive(false);
                MusicMgr.StopLoopM("Water boiling");
                smoke.gameObject.SetActive(false);

                for (int i = 0; i < 4; i++)
                {
                    // This kills the endless bobbing tweens, so they no longer move the pieces
                    // once they are reparented onto the spoon.
                    foods[i].DOKill();
                }
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list4, 5, true);
                SpoonEnter();
            }
        }
    }

    //勺子进入
    void SpoonEnter()
    {
        // The spoon is locked until the bowl finishes sliding in; the hand prompt then points at
        // it.
        btnSpoon.interactable = false;
        btnSpoon.transform.DOLocalMoveX(164, 1);
        bowl.DOLocalMoveX(0, 1).OnComplete(() =>
         {
             btnSpoon.interactable = true;
             MakeFoodsMgr.mgr.HandPromptClick(new Vector2(234, -169));
         });
    }

    //舀食物
    void ScoopFood()
    {
        btnSpoon.transform.DOLocalMove(new Vector2(98, 200), .75f).OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Pouring sauce");
            //开始舀食物：勺子在食物下
            btnSpoon.transform.parent = pot;
            btnSpoon.transform.SetSiblingIndex(1);
            // As the spoon's first child, the piece draws behind the spoon's own image and rides
            // along at offset (-50,-120).
            foods[_foodCount].parent = btnSpoon.transform;
            foods[_foodCount].SetAsFirstSibling();
            foods[_foodCount].localPosition = new Vector2(-50, -120);
            GameMgr.SetImageAlpha(waterSpoon, 1);

            btnSpoon.transform.parent = transform;
            //食物从锅里出来
            btnSpoon.transform.DOLocalMove(new Vector2(246, -82), .5f).OnComplete(() =>
            {
                btnSpoon.transform.DOLocalRotate(new Vector3(0, 0, 55), .5f).OnComplete(() =>
                {
                    // The piece leaves the spoon for the bowl at sibling 1, and the bowl water is
                    // resized to match how many pieces have arrived.
                    foods[_foodCount].parent = bowl;
                    foods[_foodCount].SetSiblingIndex(1);
                    foods[_foodCount].localPosition = foodBowlPos[_foodCount];
                    GameMgr.SetImageAlpha(waterSpoon, 0);
                    waterBowl.localScale = waterBowlSize[_foodCount];
                    waterBowl.localPosition = waterBowlPos[_foodCount];
                    btnSpoon.transform.DOLocalRotate(Vector3.zero, .5f).OnComplete(() =>
                    {
                        GameMgr.Log("---_foodCount---" + _foodCount);
                        // The count advances only from 0 to 2, so index 3 is the last piece; after
                        // it, the spoon slides off and Next is shown.
                        if (_foodCount < 3)
                        {
                            _foodCount++;
                            btnSpoon.interactable = true;
                        }
                        else
                        {
                            MusicMgr.PlayOnceM("It smells sooooo good");
                            GameMgr.Log("---Ok---");
                            btnSpoon.transform.DOLocalMoveX(800, 1);
                            btnNext.gameObject.SetActive(true);
                        }
                    });
                });
            });
        });
    }

    // 舀食物
    public void BtnEvent_Spoon()
    {
        MakeFoodsMgr.mgr.HideHandClick();
        // The button stays locked until the whole tween chain ends, so a second press cannot start
        // a scoop with the same _foodCount.
        btnSpoon.interactable = false;
        ScoopFood();
    }

    //加热-开关
    public void BtnEvent_Switch0()
    {
        // Opens the switch popup behind a mask; the main switch stays locked so the popup cannot
        // be reopened.
        btnSwitch0.interactable = false;
        MakeFoodsMgr.mgr.HideHandClick();
        mask.gameObject.SetActive(true);
        MusicMgr.PlayOnceM("Window pop up");
        switchWin.DOScale(Vector2.one, .25f);
    }

    //加热-开关按钮
    public void BtnEvent_Switch1()
    {
        MusicMgr.PlayOnceM("Clock wind-up");
        btnSwitch1.interactable = false;
        switchTips.gameObject.SetActive(false);
        // After the knob turns -90 degrees, the popup closes, the main switch copies the rotation,
        // and the fire and counter start.
        btnSwitch1.transform.DOLocalRotate(new Vector3(0, 0, -90), .5f).OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Ding");
            MusicMgr.PlayOnceM("Ah ha");
            mask.gameObject.SetActive(false);
            switchWin.DOScale(Vector2.zero, .25f);
            btnSwitch0.transform.localEulerAngles = new Vector3(0, 0, -90);

            //加热
            fire.gameObject.SetActive(true);
            MusicMgr.PlayLoopM("Fire loop", true);
            _cook = true;
            loading.gameObject.SetActive(true);

            // Boiling visuals start 5 s after heating begins, around count 300 at 60 fps.
            StartCoroutine(GameMgr.DelayAction(5, () =>
            {
                smoke.gameObject.SetActive(true);
                waterPao.gameObject.SetActive(true);
                MusicMgr.PlayLoopM("Water boiling", true);
            }));
        });
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        // Hands control to steps[7] and hides this step.
        RiceBallsMgr.mgr.steps[7].SetActive(true);
        gameObject.SetActive(false);
    }
}

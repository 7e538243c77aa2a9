/*
 * Runs a decorating and eating step. The player picks one of ten flower items from a scroll list
 * and taps to scatter flowers. The first Next press captures two screenshots, and then the player
 * eats four food pieces with a spoon. Start sets the piece images, caches the ten buttons from
 * flowerList and slides the list in. SetPhoto passes the photos to PhonePanelOnly and the GameMgr
 * lists, then brings in the spoon; the second Next press shows the phone panel. Each eat advances
 * _foodCount, and EatAgain restores all four pieces.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RiceBallsStep8 : MonoBehaviour
{
    public Transform foodRoot;
    public Transform objFlower, selState, flowerList, flowerRoot, bowl, bowlOut, water;
    public Transform[] foods;
    public ScrollRect sr;
    public Button btnSpoon, btnFlower, btnNext, btnReset, btnEatTips;
    public Particle2DUGUI[] foodParticle;
    /// <summary>
    /// Filled in Init from the first ten children of flowerList.
    /// </summary>
    Button[] flowerItem = new Button[10];
    /// <summary>
    /// _idx is the selected flower; _foodCount is the piece being eaten, from 0 to 3; _nextStep
    /// counts Next presses as 0 or 1.
    /// </summary>
    int _idx, _foodCount, _nextStep;
    bool _setMenu;
    /// <summary>
    /// Starting local positions of the four pieces under foodRoot, restored by EatAgain.
    /// </summary>
    Vector2[] oldPos = new Vector2[]{ new Vector2(3, -50), new Vector2(-83, -105),
        new Vector2(122, -110), new Vector2(0, -143) };

    void Start()
    {
        Init();
        SrEnter();
    }

    void Update()
    {

    }

    void Init()
    {
        // The flower button stays locked until an item is picked in BtnEvent_SelFlower.
        btnFlower.interactable = false;
        for (int i = 0; i < 4; i++)
        {
            foods[i].GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/RiceBalls/Step6_7/3/" + RiceBallsMgr.mgr._juice + ".png";
        }
        for (int i = 0; i < 10; i++)
        {
            // flowerList needs at least ten children; GetChild throws for a missing index.
            flowerItem[i] = flowerList.GetChild(i).GetComponent<Button>();
        }
    }

    //SR进入
    void SrEnter()
    {
        MusicMgr.PlayOnceM("Selection bar move in");
        MusicMgr.PlayOnceM("Time to decorate");
        // Scrolling is off while the list slides up and its content moves to x 206, so dragging
        // cannot fight the tweens; it is turned back on afterwards.
        sr.enabled = false;
        sr.transform.DOLocalMoveY(-340, 1).OnComplete(() =>
        {
            sr.content.DOLocalMoveX(206, .5f).OnComplete(() =>
            {
                sr.enabled = true;
            });
        });
    }

    //选中状态
    void SetSelState()
    {
        // Moves the single selection marker under the chosen item, centred on it.
        selState.parent = flowerItem[_idx].transform;
        selState.localPosition = Vector2.zero;
    }

    //创花
    void CreatOneFlower()
    {
        GameObject flower = Instantiate(objFlower.gameObject);
        flower.transform.parent = flowerRoot;
        // Each flower appears at the touch point and drifts to a random local point. The int
        // Random.Range excludes its max, so x falls in -150 to 199, y in -100 to 9, and rotation
        // in 0 to 359 degrees.
        flower.transform.position = GameMgr.GetTouchWorldPos();
        flower.transform.localScale = Vector2.one;
        flower.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        // The image number is _idx+1; for example, item 0 loads 1.png.
        flower.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/RiceBalls/Step8/flower/" + (_idx + 1) + ".png";
        flower.transform.DOLocalMove(new Vector2(Random.Range(-150, 200), Random.Range(-100, 10)), 1.25f);
    }

    //创花
    void CreateFlowers()
    {
        MusicMgr.PlayOnceM("Shake sprinkles");
        // The int overload gives 1, 2 or 3 flowers per tap.
        int num = Random.Range(1, 4);
        for (int i = 0; i < num; i++)
        {
            CreatOneFlower();
        }
    }

    void SetPhoto()
    {
        // The background and the UI buttons are hidden before capturing, so the shots show only
        // the food scene.
        transform.GetComponent<RawImage>().enabled = false;
        RiceBallsMgr.mgr.flower.SetActive(false);
        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(false);
        MenuListMgr.mgr.btnMenu.gameObject.SetActive(false);
        //拍照
        Texture2D _t1 = EatFoodMgr.mgr._capture.CaptureTexture2D(true);
        Sprite _s1 = EatFoodMgr.mgr._capture.CaptureSprite(_t1);
        //隐藏杯
        foodRoot.gameObject.SetActive(false);
        water.gameObject.SetActive(false);
        flowerRoot.gameObject.SetActive(false);

        Texture2D _t2 = EatFoodMgr.mgr._capture.CaptureTexture2D(true);
        Sprite _s2 = EatFoodMgr.mgr._capture.CaptureSprite(_t2);

        PhonePanelOnly.mgr.Init(_s1, new Vector2(-16, -7), new Vector2(500, 715));
        PhonePanelOnly.mgr.SetFoodPhoto2(_s2, new Vector2(-16, -7), new Vector2(500, 715));

        // The four GameMgr lists each gain one entry per call, which keeps them aligned by index.
        GameMgr.photos.Add(_s1);
        GameMgr.photos2.Add(_s2);
        GameMgr.countryId.Add(GameMgr.foodID);
        GameMgr.phptoRect.Add(new Rect(-16, -7, 500, 715));
        transform.GetComponent<RawImage>().enabled = true;
        RiceBallsMgr.mgr.flower.SetActive(true);
        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(true);
        MenuListMgr.mgr.btnMenu.gameObject.SetActive(true);
        foodRoot.gameObject.SetActive(true);
        water.gameObject.SetActive(true);
        flowerRoot.gameObject.SetActive(true);

        // The spoon slides in after 0.5 s and is locked until it arrives; the eat tip is shown but
        // cannot be pressed yet.
        btnSpoon.interactable = false;
        btnSpoon.transform.DOLocalMoveX(0, 1).SetDelay(.5f).OnComplete(() =>
        {
            btnSpoon.interactable = true;
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(100, 83));
            btnEatTips.gameObject.SetActive(true);
            btnEatTips.interactable = false;
            btnEatTips.GetComponent<DynamicAsset>().url = "LANVORO1082/Comm/ste.png";
        });
    }

    //吃食物
    void EatFood()
    {
        btnEatTips.gameObject.SetActive(false);
        // The spoon moves to the bowl, takes piece _foodCount as a child, lifts it to (0,228),
        // then plays that piece's particle and bite sound.
        btnSpoon.transform.DOLocalMove(new Vector2(94, -5), .85f).OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Pouring sauce");
            foods[_foodCount].parent = btnSpoon.transform;
            foods[_foodCount].localPosition = new Vector2(-65, -33);
            btnSpoon.transform.DOLocalMove(new Vector2(0, 228), .85f).SetDelay(.5f).OnComplete(() =>
            {
                foodParticle[_foodCount].gameObject.SetActive(true);
                foodParticle[_foodCount].Play();
                MusicMgr.PlayOnceM("BITE");
                GameMgr.Log("********_foodCount*****" + _foodCount);

                StartCoroutine(GameMgr.DelayAction(1, () =>
                {
                    // After index 3, the count stays at 3 and the eat-again tip becomes pressable;
                    // otherwise the piece hides and the next one is unlocked.
                    if (_foodCount >= 3)
                    {
                        foods[_foodCount].gameObject.SetActive(false);
                        btnNext.gameObject.SetActive(true);
                        btnEatTips.gameObject.SetActive(true);
                        btnEatTips.interactable = true;
                        btnEatTips.GetComponent<DynamicAsset>().url = "LANVORO1082/Comm/eat_Again.png";
                    }
                    else
                    {
                        foods[_foodCount].gameObject.SetActive(false);
                        _foodCount++;
                        btnSpoon.interactable = true;
                    }
                }));
            });
        });
    }

    // 选择花
    public void BtnEvent_SelFlower(int idx)
    {
        MusicMgr.PlayOnceM("loading_1");
        MusicMgr.PlayRandM(MusicMgr.randAudio);
        _idx = idx;
        SetSelState();
        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(106, 157));
        btnFlower.interactable = true;
    }

    // 创造花
    public void BtnEvent_CreatFlower()
    {
        MakeFoodsMgr.mgr.HideHandClick();
        CreateFlowers();
        // list4 entry 1 is marked only on the first flower tap.
        if (!_setMenu)
        {
            _setMenu = true;
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list4, 1, true);
        }
        btnNext.gameObject.SetActive(true);
        btnReset.gameObject.SetActive(true);
    }

    // 舀食物
    public void BtnEvent_Spoon()
    {
        MakeFoodsMgr.mgr.HideHandClick();
        btnSpoon.interactable = false;
        EatFood();
    }

    //重置
    public void BtnEvent_Reset()
    {
        btnReset.gameObject.SetActive(false);
        MakeFoodsMgr.mgr.ShowTips(TipsManager.reset, () =>
        {
            // The first callback destroys every spawned flower under flowerRoot; the second only
            // hides the mask and brings back the Reset button.
            for (int i = 0; i < flowerRoot.childCount; i++)
            {
                Destroy(flowerRoot.GetChild(i).gameObject);
            }
            MakeFoodsMgr.mgr.HideBlakMask();
        }, () =>
        {
            MakeFoodsMgr.mgr.HideBlakMask();
            btnReset.gameObject.SetActive(true);
        });
    }

    //重吃
    public void BtnEvent_EatAgain()
    {
        btnEatTips.gameObject.SetActive(false);
        // Every piece returns under foodRoot at its oldPos with its particle hidden, and the count
        // restarts at 0.
        for (int i = 0; i < 4; i++)
        {
            foodParticle[i].gameObject.SetActive(false);
            foods[i].parent = foodRoot;
            foods[i].localPosition = oldPos[i];
            foods[i].gameObject.SetActive(true);
        }
        _foodCount = 0;
        btnSpoon.interactable = true;
        //提示
        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(100, 83));
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        btnNext.gameObject.SetActive(false);
        btnReset.gameObject.SetActive(false);
        btnFlower.gameObject.SetActive(false);
        // The first press hides the list and takes the photos; after _nextStep becomes 1, any
        // later press opens the phone panel.
        if (_nextStep == 0)
        {
            sr.transform.DOLocalMoveY(-800, 1).OnComplete(() =>
            {
                SetPhoto();
            });
            _nextStep = 1;
        }
        else if (_nextStep == 1)
        {
            PhonePanelOnly.mgr.Show();
        }
    }
}

/*
 * Runs one pizza-making stage in two phases: placing toppings, then baking. The player picks a
 * category tab and an item, then taps the pizza; each tap inside the shape's collider adds a
 * visible raw topping and a hidden cooked twin. The first Next press slides the selection bar
 * away, captures the plain pizza, the raw toppings and the cooked toppings as sprites, then brings
 * in the oven. The shovel button puts the pizza in and takes it out, while Update drives a
 * half-second tick that cross-fades the raw captures into cooked ones. A second Next press
 * activates the seventh step and hides this one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class PizzaStep6 : MonoBehaviour {

    public DynamicAsset tort;
    public DynamicAsset tortOil;
    public DynamicAsset tortSauce;
    public ScrollRect sr;
    public Button[] btnType;

    public Transform pot1Root; 
    public Transform srRoot;
    public Transform itemList;
    public Transform itemObj;
    public Transform beforeRoot;
    public Transform afterRoot;
    public Transform selState;
    public Transform fireOut;
    public Transform[] cheeseRoot;
    public Transform[] triggerList;

    public GameObject next;
    public LockItem[] lockItemList;

    /// <summary>
    /// Holds the first 12 children of itemList, filled in Init; slot i is item button i and loads
    /// file i+1.
    /// </summary>
    private DynamicAsset[] items = new DynamicAsset[12];
    private string _itemBeforePath;
    private string _itemAfterPath;

    /// <summary>
    /// Index of the picked item; -1 means nothing is picked, and CreatItem then ignores taps.
    /// BtnEvent_Next sets it back to -1 so taps stop placing toppings once decoration ends.
    /// </summary>
    private int _id = -1;
    private int _type;
    // The type of the picked item, which the tab shown (_type) may have left since.
    private int _itemType;
    /// <summary>
    /// Counts placed toppings; CreatItem places no more once it reaches 50.
    /// </summary>
    private int _itemCount;
    /// <summary>
    /// Stays 0 until the first Next press; after that Next opens step 7 instead.
    /// </summary>
    private int _nextStep;
    /// <summary>
    /// These two flags make each menu entry get set only the first time a fruit or meat topping is
    /// placed.
    /// </summary>
    private bool _setMenuFriut;
    private bool _setMenuMeat;

    public Transform pot2Root;
    public Transform ovenRoot;
    public Transform loading;
    public Transform bg2;
    public Transform[] stars;
    public DynamicAsset pizzaOK;
    public Image pizzaBefore, decBefore, decAfter;
    public Image imgFill;
    public Button btnShovel;
    /// <summary>
    /// 0 until the first shovel press moves the pizza into the oven; later presses take it out.
    /// </summary>
    private int _shovel;
    /// <summary>
    /// Baking progress, raised by 5 per tick and ending at 150, so 30 ticks of 0.5 s take 15 s.
    /// </summary>
    private int _loading;
    private float _fps;
    /// <summary>
    /// Fade values on a 0–255 scale, changed by 10 per tick; the last tick sets the final colours
    /// itself, so their end values are not used.
    /// </summary>
    private float _alpha1;
    private float _alpha2 = 255;
    private bool _isLoading;

    void Start()
    {
        Init();
        SrEnter();
    }

    void Update()
    {
        // Every mouse press tries to place a topping; CreatItem returns early when that isn't
        // allowed.
        if (Input.GetMouseButtonDown(0))
        {
            CreatItem();
        }

        // Adds up frame time and calls LoadingAnimi every 0.5 s; that method does nothing until
        // baking starts.
        _fps += Time.deltaTime;
        if(_fps >= 0.5f)
        {
            _fps = 0;
            LoadingAnimi();
        }
    }

    void Init()
    {
        // The shape index also picks the file: shape 2 loads tortilla3.png, oil3.png and
        // sauce3.png. cheeseRoot and triggerList are indexed the same way, so they need one entry
        // per shape.
        tort.url = "MLABS1082/MakeFood/Pizza/Step5/tortilla" + (PizzaMgr.mgr._shape + 1) + ".png";
        tortOil.url = "MLABS1082/MakeFood/Pizza/Step5/oil" + (PizzaMgr.mgr._shape + 1) + ".png";
        tortSauce.url = "MLABS1082/MakeFood/Pizza/Step5/sauce" + (PizzaMgr.mgr._shape + 1) + ".png";

        cheeseRoot[PizzaMgr.mgr._shape].gameObject.SetActive(true);
        triggerList[PizzaMgr.mgr._shape].gameObject.SetActive(true);

        // Icons start with the meat set, matching tab 0, which SrEnter shows as selected.
        for (int i = 0; i < 12; i++)
        {
            items[i] = itemList.GetChild(i).GetComponent<DynamicAsset>();
            items[i].url = "MLABS1082/MakeFood/Pizza/Step6/Icon/meat/" + (i+1) + ".png";
        }

        pizzaOK.url = "MLABS1082/MakeFood/Pizza/Step6/tortilla" + (PizzaMgr.mgr._shape + 1) + ".png";
    }

    void SrEnter()
    {
        MusicMgr.PlayOnceM("Selection bar move in", 0, 1);
        MusicMgr.PlayOnceM("Time to decorate", 1, 1);

        // Tab 0 starts selected, which matches _type's default of 0.
        btnType[0].interactable = false;
        srRoot.DOLocalMoveY(-360, 1f).OnComplete(() => 
        {
            itemList.GetComponent<HorizontalLayoutGroup>().enabled = false;
            sr.content.DOLocalMoveX(361.5f, 0.5f);
        });
    }

    void CreatItem()
    {
        // Placing needs a picked item and a tap inside the trigger of the current shape.
        if (_id == -1 || !CheckTouch(GameMgr.GetTouchWorldPos()))
            return;

        if (_itemCount >= 50)
            return;

        MusicMgr.PlayOnceM("Click button", 0, 1);

        // Two copies share a position and angle: the raw one under beforeRoot is what the player
        // sees, and the cooked one under afterRoot starts at alpha 0 until SetDecImg makes it
        // opaque for capture. Both use _id+1, so item 4 loads "5.png" from the before and after
        // folders chosen in BtnEvent_Item.
        GameObject _itembefore = GameObject.Instantiate(itemObj.gameObject);
        _itembefore.SetActive(true);
        _itembefore.transform.parent = beforeRoot;
        _itembefore.transform.position = GameMgr.GetTouchWorldPos();
        _itembefore.transform.localScale = Vector2.one;

        // With int arguments Random.Range returns a whole angle from 0 to 359.
        float _angle = Random.Range(0, 360);
        _itembefore.transform.eulerAngles = new Vector3(0,0,_angle);

        _itembefore.GetComponent<DynamicAsset>().url = _itemBeforePath + (_id + 1).ToString() + ".png";
        StartCoroutine(GameMgr.SetImgNativeSize(_itembefore.transform, 0.2f));

        GameObject _itemafter = GameObject.Instantiate(itemObj.gameObject);
        _itemafter.SetActive(true);
        _itemafter.transform.parent = afterRoot;
        _itemafter.transform.position = GameMgr.GetTouchWorldPos();
        _itemafter.transform.localScale = Vector2.one;
        _itemafter.transform.eulerAngles = new Vector3(0, 0, _angle);

        _itemafter.GetComponent<DynamicAsset>().url = _itemAfterPath + (_id + 1).ToString() + ".png";
        GameMgr.SetImageAlpha(_itemafter.transform, 0);
        StartCoroutine(GameMgr.SetImgNativeSize(_itemafter.transform, 0.2f));

        _itemCount++;
        next.SetActive(true);

        // Uses _itemType rather than _type, so the category counted is the one the item was picked
        // from.
        if (!_setMenuFriut && _itemType == 1)
        {
            _setMenuFriut = true;
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 2, true);
        }

        if (!_setMenuMeat && _itemType == 0)
        {
            _setMenuMeat = true;
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 3, true);
        }
    }

    bool CheckTouch(Vector2 pos)
    {
        // Shapes 0 to 2 each test one collider. Any other shape uses triggerList[3], which counts
        // as hit if any of its circle colliders contains the point.
        if (PizzaMgr.mgr._shape == 0)
        {
            return triggerList[0].GetComponent<CircleCollider2D>().OverlapPoint(pos);
        }
        if (PizzaMgr.mgr._shape == 1)
        {
            return triggerList[1].GetComponent<PolygonCollider2D>().OverlapPoint(pos);
        }
        if (PizzaMgr.mgr._shape == 2)
        {
            return triggerList[2].GetComponent<PolygonCollider2D>().OverlapPoint(pos);
        }

        CircleCollider2D[] _trigger3s = triggerList[3].GetComponents<CircleCollider2D>();
        bool _isTouch = false;
        for(int i = 0; i < _trigger3s.Length; i++)
        {
            if(_trigger3s[i].OverlapPoint(pos))
            {
                _isTouch = true;
                break;
            }
        }
        return _isTouch;
    }

    /// <summary>
    /// Builds three captures by switching layers on and off between CaptureSprite calls. The first
    /// has pot1Root without its first child and no toppings, the second only the raw toppings, and
    /// the third only the cooked toppings at full alpha. Each capture sees only what is active at
    /// that moment, so the order of these toggles matters. This RawImage and the home and menu
    /// buttons are hidden during the captures and shown again afterwards.
    /// </summary>
    void SetDecImg()
    {
        transform.GetComponent<RawImage>().enabled = false;
        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(false);
        MenuListMgr.mgr.btnMenu.gameObject.SetActive(false);

        pot1Root.GetChild(0).gameObject.SetActive(false);
        beforeRoot.gameObject.SetActive(false);

        Sprite _Spbefore = EatFoodMgr.mgr._capture.CaptureSprite(true);
        pizzaBefore.sprite = _Spbefore;
        pizzaBefore.transform.localPosition = new Vector2(-9, -65);
        pizzaBefore.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 821);

        pot1Root.gameObject.SetActive(false);
        beforeRoot.gameObject.SetActive(true);

        Sprite _Spbeforedec = EatFoodMgr.mgr._capture.CaptureSprite(true);
        decBefore.sprite = _Spbeforedec;
        decBefore.transform.localPosition = new Vector2(-9, -60);
        decBefore.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 640);

        beforeRoot.gameObject.SetActive(false);
        afterRoot.gameObject.SetActive(true);

        for (int i = 0; i < afterRoot.childCount; i++)
        {
            Transform _trans = afterRoot.GetChild(i);
            GameMgr.SetImageAlpha(_trans, 1); 
        }

        Sprite _Spafter = EatFoodMgr.mgr._capture.CaptureSprite(true);
        decAfter.sprite = _Spafter;
        decAfter.transform.localPosition = new Vector2(-9, -60);
        decAfter.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 640);
        // The cooked-topping capture is also handed to step 7.
        SetStep7Img(_Spafter);

        transform.GetComponent<RawImage>().enabled = true;
        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(true);
        MenuListMgr.mgr.btnMenu.gameObject.SetActive(true);
        afterRoot.gameObject.SetActive(false);

        Pot2Enter();
    }

    /// <summary>
    /// The oven slides in first and the pot half a second later. The shovel stays locked while it
    /// slides in, then the hand hint points at it.
    /// </summary>
    void Pot2Enter()
    {
        bg2.gameObject.SetActive(true);

        ovenRoot.DOLocalMoveX(0, 1).OnComplete(() => 
        {
            MusicMgr.PlayLoopM("Fire", true);
        });
        pot2Root.DOLocalMoveX(0, 1).SetDelay(0.5f).OnComplete(() => 
        {
            btnShovel.interactable = false;
            btnShovel.transform.DOLocalMoveX(128, 1).OnComplete(() => 
            {
                MakeFoodsMgr.mgr.HandPromptClick(new Vector2(222, 60));
                btnShovel.interactable = true;
            });
        });
    }

    /// <summary>
    /// Once the shovel reaches the pot, it is reparented under pot2Root as the first sibling, drawn
    /// behind the pot. The pot is moved under ovenRoot at sibling index 2 and shrinks to 0.6 as it
    /// goes in. When the shrink ends, the shovel leaves and the loading tick starts.
    /// </summary>
    void ShovelPotIn()
    {
        MusicMgr.PlayOnceM("Knife", 0, 1);
        btnShovel.transform.DOLocalMove(new Vector2(94, -240), 0.5f).OnComplete(() => 
        {
            btnShovel.transform.parent = pot2Root;
            btnShovel.transform.SetAsFirstSibling();

            MusicMgr.PlayOnceM("Now bake your food about 30 minutes", 1, 1);
            pot2Root.parent = ovenRoot;
            pot2Root.SetSiblingIndex(2);

            fireOut.gameObject.SetActive(true);

            pot2Root.DOLocalMove(new Vector2(0, 265), 1.0f);
            pot2Root.DOScale(new Vector2(0.6f, 0.6f), 1).OnComplete(() => 
            {
                btnShovel.transform.DOLocalMoveX(1200, 1);
                _isLoading = true;
                loading.gameObject.SetActive(true);
            });
        });
    }

    /// <summary>
    /// Stars appear at 50, 100 and 150, that is on ticks 10, 20 and 30 (5, 10 and 15 s). The exact
    /// == checks depend on steps of 5 landing on these values. At 150 the final colours are forced,
    /// the before images are hidden and _isLoading is cleared, so later ticks return at once.
    /// </summary>
    void LoadingAnimi()
    {
        if (!_isLoading) return;

        _alpha1 += 10;
        _alpha2 -= 10;

        pizzaBefore.color = new Color(1, 1, 1, _alpha2 / 255);
        pizzaOK.GetComponent<Image>().color = new Color(1, 1, 1, _alpha1 / 255);

        decBefore.color = new Color(1, 1, 1, _alpha2 / 255);
        decAfter.color = new Color(1, 1, 1, _alpha1 / 255);

        _loading += 5;
        imgFill.fillAmount = _loading / 150f;

        if (_loading == 50)
        {
            GameMgr.StarPLay(stars[0]);
            MusicMgr.PlayOnceM("Magic effect", 0, 1);
        }
        else if (_loading == 100)
        {
            GameMgr.StarPLay(stars[1]);
            MusicMgr.PlayOnceM("Magic effect", 0, 1);
        }
        else if (_loading == 150)
        {
            GameMgr.StarPLay(stars[2]);
            MusicMgr.PlayOnceM("Magic effect", 0, 1);

            pizzaBefore.gameObject.SetActive(false);
            pizzaOK.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            decBefore.gameObject.SetActive(false);
            decAfter.color = new Color(1, 1, 1, 1);

            StartCoroutine(GameMgr.DelayAction(1, () => 
            {
                GameMgr.Log("loading OK");
                loading.gameObject.SetActive(false);
            }));

            _isLoading = false;
            MusicMgr.PlayOnceM("Ding", 0 , 1);
            MusicMgr.PlayOnceM("Well,done", 0, 1);

            // The shovel comes back usable. Since _shovel is now 1, the next press runs
            // ShovelPotOut.
            btnShovel.transform.DOLocalMove(new Vector2(211, -478), 1).OnComplete(() => 
            {
                btnShovel.interactable = true;
                MakeFoodsMgr.mgr.HandPromptClick(new Vector2(240, -200));
            });
        }
    }

    /// <summary>
    /// Pulls the pot back to full scale at y -90, puts out the fire, and shows Next again, which
    /// the first Next press had hidden.
    /// </summary>
    void ShovelPotOut()
    {
        MusicMgr.PlayOnceM("Knife", 0, 1);
        btnShovel.transform.DOLocalMove(new Vector2(77, -66), 0.5f).OnComplete(() => 
        {
            pot2Root.DOLocalMove(new Vector2(0, -90), 0.5f);
            fireOut.gameObject.SetActive(false);

            pot2Root.DOScale(Vector2.one, 0.5f).OnComplete(() => 
            {
                MusicMgr.PlayOnceM("It smells sooooo good", 0, 1);
                btnShovel.transform.DOLocalMoveX(800, 1);
                next.gameObject.SetActive(true);
            });
        });
    }

    /// <summary>
    /// Expects steps[6] to carry a PizzaStep7 with at least six decImg entries, and gives each one
    /// the same sprite, position and size.
    /// </summary>
    void SetStep7Img(Sprite _sp)
    {
        PizzaStep7 _step7Base = PizzaMgr.mgr.steps[6].GetComponent<PizzaStep7>();
        for(int i = 0; i < 6; i++)
        {
            _step7Base.decImg[i].sprite = _sp;
            _step7Base.decImg[i].transform.localPosition = new Vector2(-9, -222);
            _step7Base.decImg[i].GetComponent<RectTransform>().sizeDelta = new Vector2(800, 640);
        }
    }

    /// <summary>
    /// Moves the selection marker onto the picked icon and centres it.
    /// </summary>
    void SetSelState()
    {
        selState.gameObject.SetActive(true);
        selState.parent = items[_id].transform;
        selState.localPosition = Vector2.zero;
    }

    #region EventF
    /// <summary>
    /// Reloads the same 12 slots with the new category's icons and hides the marker. _id is kept,
    /// so an item picked earlier still places with the paths stored when it was picked. Each lock
    /// item is told the category and shown only if CheckUnlockState returns true.
    /// </summary>
    public void BtnEvent_Type(int id)
    {
        MusicMgr.PlayOnceM("Click button", 0, 1);
        _type = id;

        string path = id == 0 ? "MLABS1082/MakeFood/Pizza/Step6/Icon/meat/" : id == 1 ? "MLABS1082/MakeFood/Pizza/Step6/Icon/fruit/" :
            "MLABS1082/MakeFood/Pizza/Step6/Icon/vegetables/";

        for (int i = 0; i < 3; i++)
        {
            btnType[i].interactable = true;
        }
        btnType[id].interactable = false;
        for (int i = 0; i < 12; i++)
        {
            items[i].url = path + (i+1).ToString() + ".png";
        }
        selState.gameObject.SetActive(false);

        for (int i = 0; i < lockItemList.Length; i++)
        {
            lockItemList[i].SetDecorateType(id); 
            lockItemList[i].gameObject.SetActive(lockItemList[i].CheckUnlockState());
        }
    }

    /// <summary>
    /// Records the current tab as the item's category and builds both folder paths from it;
    /// CreatItem adds the file number.
    /// </summary>
    public void BtnEvent_Item(int id)
    {
        MusicMgr.PlayOnceM("loading_1", 0, 1);
        MusicMgr.PlayRandM(MusicMgr.randAudio, 0, 1);

        _id = id;
        _itemType = _type;

        _itemBeforePath = _type == 0 ? "MLABS1082/MakeFood/Pizza/Step6/befor/meat/" : _type == 1 ? "MLABS1082/MakeFood/Pizza/Step6/befor/fruits/" :
            "MLABS1082/MakeFood/Pizza/Step6/befor/vegetables/";

        _itemAfterPath = _type == 0 ? "MLABS1082/MakeFood/Pizza/Step6/after/meat/" : _type == 1 ? "MLABS1082/MakeFood/Pizza/Step6/after/fruits/" :
            "MLABS1082/MakeFood/Pizza/Step6/after/vegetables/";

        SetSelState();
    }

    /// <summary>
    /// The button stays disabled until the tween callbacks in ShovelPotIn or LoadingAnimi enable it
    /// again.
    /// </summary>
    public void BtnEvent_Shovel()
    {
        MusicMgr.PlayOnceM("Click button", 0, 1);

        btnShovel.interactable = false;
        MakeFoodsMgr.mgr.HideHandClick();

        if (_shovel == 0)
        {
            ShovelPotIn();
            _shovel = 1;
        }
        else
        {
            ShovelPotOut();
        }
    }

    /// <summary>
    /// Every press stops the fire loop. The first press ends decoration: it clears the pick, hides
    /// Next and slides the bar down before SetDecImg runs. Later presses switch to step 7.
    /// </summary>
    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button", 0, 1);
        MusicMgr.StopLoopM("Fire");
        if(_nextStep == 0)
        {
            _nextStep = 1;
            _id = -1;
            next.SetActive(false);

            srRoot.DOLocalMoveY(-1000, 1).OnComplete(() => 
            {
                SetDecImg();
            });
        }
        else
        {
            PizzaMgr.mgr.steps[6].SetActive(true);
            gameObject.SetActive(false);
        }
    }
    #endregion
}

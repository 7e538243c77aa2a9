/*
 * Runs the final pizza step: a screenshot of the finished pizza is captured and logged, three
 * knife cuts are made, and then the six slices can be eaten. Start wires the two knives' drag and
 * trigger events and loads materials and slice images for the pizza shape in PizzaMgr.mgr._shape.
 * Each cut follows a fixed chain: OnKnifeBeginDrag records the dragged knife, OnKnifeEnterTrigger
 * latches it and calls CutPizza, and CutPizza's fade ends in CheckCut, which sets up the next cut.
 * Eat buttons hide a slice and one topping image, and after six bites the eat-again and next
 * buttons appear.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PizzaStep7 : MonoBehaviour
{
    /// <summary>
    /// Six topping images; InitDecImg gives them shape materials and EatPizza hides them one by one
    /// as slices are eaten.
    /// </summary>
    public Image[] decImg;
    /// <summary>
    /// Three cut-line images, indexed by cut number, faded in by CutPizza and hidden again by
    /// SetPizzaEatPos.
    /// </summary>
    public Image[] cutImg;
    public DynamicAsset[] pizzaPart;
    public GameObject[] lines;

    public UGUIDrag dragKnife1;
    public UGUIDrag dragKnife2;
    public CheckTrigger checkKnife1;
    public CheckTrigger checkKnife2;

    public Button[] btnEat;
    public Button btnEatTips;
    public Button btnNext;

    /// <summary>
    /// Set by OnKnifeBeginDrag and null until the first drag, so a trigger before any drag does
    /// nothing.
    /// </summary>
    private UGUIDrag curDrag;
    private CheckTrigger curCheck;
    /// <summary>
    /// Index of the current cut, 0 to 2, shared by lines, cutImg, begainPos and endPos; only
    /// CheckCut advances it.
    /// </summary>
    private int _cutCount;
    /// <summary>
    /// Bites taken since the last reset; CheckEat ends eating at 6.
    /// </summary>
    private int _eatCount;

    /// <summary>
    /// Indexed by shape 0 to 3; used for the slice image folder and the cut-line material name.
    /// </summary>
    private string[] _pizzaPath = new string[]
    {
        "round","heart","star","bear"
    };

    /// <summary>
    /// Same shape order as _pizzaPath, but with a folder prefix, used for topping material names.
    /// </summary>
    private string[] _materialPath = new string[]
    {
        "Round/round","Heart/heart","Star/star","Bear/bear"
    };

    /// <summary>
    /// Start point of the knife stroke for each cut, paired by index with endPos.
    /// </summary>
    private Vector2[] begainPos = new Vector2[]
    {
        new Vector2(-90f,73f),
        new Vector2(50,80),
        new Vector2(-162,-19),
    };

    private Vector2[] endPos = new Vector2[]
    {
        new Vector2(128,-115),
        new Vector2(-172,-104),
        new Vector2(221,-19),
    };

    void Start ()
    {
        // Both knives are disabled here, so neither can be dragged until KnifeEnter or CheckCut
        // enables them.
        AddEvent();
        InitDecImg();
        StartCoroutine(SetPhonePanel());
    }

    void Update () 
    {
        
    }

    void AddEvent()
    {
        dragKnife1.OnBeginDragAction += OnKnifeBeginDrag;
        dragKnife1.dragChangeScale = 0;
        dragKnife1.enabled = false;
        checkKnife1.OnTriggerEnterAction += OnKnifeEnterTrigger;

        dragKnife2.OnBeginDragAction += OnKnifeBeginDrag;
        dragKnife2.dragChangeScale = 0;
        dragKnife2.enabled = false;
        checkKnife2.OnTriggerEnterAction += OnKnifeEnterTrigger;
    }

    /// <summary>
    /// Needs at least six decImg and pizzaPart entries and three cutImg entries; for example, shape
    /// 1 and i = 2 load material "Pizza/Heart/heart3" and slice ".../Step7/heart/3.png".
    /// </summary>
    void InitDecImg()
    {
        for (int i = 0; i < 6; i++)
        {
            Material mat = GameMgr.LoadMaterial("Pizza/" + _materialPath[PizzaMgr.mgr._shape] + (i + 1));
            decImg[i].material = mat;
            // The same material goes into the mask's first slot, so the mask and image render
            // alike.
            decImg[i].GetComponent<UIMask>().maskMaterials[0] = mat;

            pizzaPart[i].url = "LANVORO1082/MakeFood/Pizza/Step7/" + _pizzaPath[PizzaMgr.mgr._shape] + "/" + (i + 1) + ".png";
            StartCoroutine(GameMgr.SetImgNativeSize(pizzaPart[i].transform, 0.5f));
        }

        for (int i = 0; i < 3; i++)
        {
            Material mat = GameMgr.LoadMaterial("Pizza/" + _pizzaPath[PizzaMgr.mgr._shape]);
            cutImg[i].material = mat;
            cutImg[i].GetComponent<UIMask>().maskMaterials[0] = mat;
        }
    }

    /// <summary>
    /// The screen chrome is hidden only for the capture and shown again right after it, and the
    /// knife enters half a second later.
    /// </summary>
    IEnumerator SetPhonePanel()
    {
        yield return new WaitForSeconds(0.5f);

        transform.GetComponent<RawImage>().enabled = false;

        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(false);
        MenuListMgr.mgr.btnMenu.gameObject.SetActive(false);

        Texture2D tex = EatFoodMgr.mgr._capture.CaptureTexture2D(true);
        Sprite sp = EatFoodMgr.mgr._capture.CaptureSprite(tex);

        PhonePanelOnly.mgr.Init(sp, new Vector2(4, 46), new Vector2(500, 757));

        // One entry goes into each of the four GameMgr lists in a row, so their counts grow
        // together; the Rect repeats the position and size passed to PhonePanelOnly.
        GameMgr.photos.Add(sp);
        GameMgr.photos2.Add(null);
        GameMgr.countryId.Add(GameMgr.foodID);
        GameMgr.phptoRect.Add(new Rect(4, 46, 500, 757));

        transform.GetComponent<RawImage>().enabled = true;
        
        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(true);
        MenuListMgr.mgr.btnMenu.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        KnifeEnter();
    }

    void KnifeEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        // The knife is enabled only when the slide-in tween ends, so it cannot be grabbed while it
        // moves.
        dragKnife1.transform.DOLocalMoveX(0, 1).OnComplete(() =>
        {
            dragKnife1.enabled = true;
            lines[0].SetActive(true);
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(75, 207), new Vector2(14, -113), LoopType.Restart);
        });
    }

    /// <summary>
    /// The knife snaps to this cut's start point and tweens to its end point while the cut line
    /// fades in; CheckCut runs only after the 0.5 s fade ends.
    /// </summary>
    void CutPizza()
    {
        MusicMgr.PlayOnceM("Rolling pin");
        lines[_cutCount].SetActive(false);
        curDrag.transform.localPosition = begainPos[_cutCount];
        curDrag.transform.DOLocalMove(endPos[_cutCount], 0.5f);
        cutImg[_cutCount].DOFade(1, 0.5f).OnComplete(() => {
            MusicMgr.StopOnceM("Rolling pin");
            CheckCut();
        });
    }

    void CheckCut()
    {
        // The first cut reuses knife 1: it is reset and re-enabled, and its trigger latch is
        // cleared so a second stroke can register.
        if (_cutCount == 0)
        {
            dragKnife1.transform.localPosition = new Vector2(27, 231);
            dragKnife1.transform.localScale = Vector2.one;

            lines[1].SetActive(true);
            dragKnife1.enabled = true;
            GameMgr.SetRaycastTarget(dragKnife1.transform, true);
            checkKnife1.IsOnTriggerEnter = false;
            _cutCount = 1;
        }
        else if (_cutCount == 1)
        {
            // The third cut is made with knife 2, so knife 1 is hidden.
            dragKnife1.gameObject.SetActive(false);
            dragKnife2.gameObject.SetActive(true);
            dragKnife2.enabled = true;

            lines[2].SetActive(true);
            _cutCount = 2;
        }
        else if (_cutCount == 2)
        {
            dragKnife2.transform.DOLocalMoveX(800, 1.0f).SetDelay(0.5f).OnComplete(() => {
                MakeFoodsMgr.mgr.HandPromptClick(new Vector2(111, -226));

                btnEatTips.gameObject.SetActive(true);
                btnEatTips.interactable = false;

                SetPizzaEatPos();
            });

            GameMgr.Log("cut OK");
        }
    }

    /// <summary>
    /// Fixed positions for the six slices, then the cut lines are hidden now that the slices take
    /// their place.
    /// </summary>
    void SetPizzaEatPos()
    {
        pizzaPart[0].transform.localPosition = new Vector2(-9.8f, -150);
        pizzaPart[1].transform.localPosition = new Vector2(4, -135);
        pizzaPart[2].transform.localPosition = new Vector2(-23.7f, -133.6f);
        pizzaPart[3].transform.localPosition = new Vector2(-40.5f, -144);
        pizzaPart[4].transform.localPosition = new Vector2(-38.3f, -151.5f);
        pizzaPart[5].transform.localPosition = new Vector2(-20, -159.3f);

        for (int i = 0; i < 3; i++)
        {
            cutImg[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Plays the slice's particle, hides the slice, then hides the topping image that goes with it,
    /// which depends on shape; for example, slice 2 hides decImg[5] for shapes 0 and 1, decImg[4]
    /// for shape 2 and decImg[0] for shape 3.
    /// </summary>
    void EatPizza(int idx)
    {
        MusicMgr.PlayOnceM("BITE");
        pizzaPart[idx].transform.GetChild(0).GetComponent<Particle2DUGUI>().Play();
        pizzaPart[idx].gameObject.SetActive(false);

        switch (idx)
        {
            case 0:
                decImg[1].gameObject.SetActive(false);
                break;
  
            case 1:
                if (PizzaMgr.mgr._shape == 2)
                    decImg[3].gameObject.SetActive(false);
                else
                    decImg[4].gameObject.SetActive(false);
                break;
  
            case 2:
                if (PizzaMgr.mgr._shape == 0)
                {
                    decImg[5].gameObject.SetActive(false);
                }
                else if (PizzaMgr.mgr._shape == 1)
                {
                    decImg[5].gameObject.SetActive(false);
                }
                else if (PizzaMgr.mgr._shape == 2)
                {
                    decImg[4].gameObject.SetActive(false);
                }
                else if (PizzaMgr.mgr._shape == 3)
                {
                    decImg[0].gameObject.SetActive(false);
                }
                break;

            case 3:
                if (PizzaMgr.mgr._shape == 2)
                    decImg[5].gameObject.SetActive(false);
                else
                    decImg[3].gameObject.SetActive(false);
                break;
       
            case 4:
                decImg[2].gameObject.SetActive(false);
                break;
        
            case 5:
                if (PizzaMgr.mgr._shape == 3)
                    decImg[5].gameObject.SetActive(false);
                else
                    decImg[0].gameObject.SetActive(false);
                break;
        }

    }

    void CheckEat()
    {
        _eatCount++;
        GameMgr.Log("_eatCount:" + _eatCount);
        // BtnEvent_Eat disables each button after use, so the count reaches 6 only after all six
        // slices are eaten.
        if (_eatCount >= 6)
        {
            GameMgr.Log("Eat Over");
            // The tip button is reused as the eat-again button with a new image, and is made
            // clickable.
            btnEatTips.GetComponent<DynamicAsset>().url = "LANVORO1082/Comm/eat_Again.png";
            btnEatTips.gameObject.SetActive(true);
            btnEatTips.interactable = true;
            btnNext.gameObject.SetActive(true);
        }
    }

    void OnKnifeBeginDrag(UGUIDrag drag,UnityEngine.EventSystems.PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        curDrag = drag;
        curCheck = drag.GetComponent<CheckTrigger>();
    }

    /// <summary>
    /// The IsOnTriggerEnter latch lets one stroke cause only one cut, and the drag is disabled
    /// before the cut animation moves the knife.
    /// </summary>
    void OnKnifeEnterTrigger(Collider2D coll)
    {
        if (curCheck != null)
        {
            if (!curCheck.IsOnTriggerEnter)
            {
                curDrag.enabled = false;
                curCheck.IsOnTriggerEnter = true;
                CutPizza();
            }
        }
    }

    /// <summary>
    /// The tip button is hidden on every bite; it was shown as a non-clickable hint after the last
    /// cut.
    /// </summary>
    public void BtnEvent_Eat(int idx)
    {
        MakeFoodsMgr.mgr.HideHandClick();
        btnEatTips.gameObject.SetActive(false);
        btnEat[idx].interactable = false;
        EatPizza(idx);
        CheckEat();
    }

    /// <summary>
    /// Restores all six slices, toppings and buttons and resets the count, so a full round of six
    /// bites can repeat.
    /// </summary>
    public void BtnEvent_EatAgain()
    {
        btnEatTips.gameObject.SetActive(false);

        for (int i = 0; i < 6; i++)
        {
            btnEat[i].interactable = true;
            pizzaPart[i].gameObject.SetActive(true);
            decImg[i].gameObject.SetActive(true);
        }

        _eatCount = 0;
    }

    public void BtnEvent_Next()
    {
        PhonePanelOnly.mgr.Show();
        btnNext.gameObject.SetActive(false);
    }
}

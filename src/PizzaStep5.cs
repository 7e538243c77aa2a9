/*
 * Runs one pizza stage as three phases in a fixed order: brushing oil, spooning sauce, then
 * sprinkling cheese. Start wires the drag and trigger callbacks, loads images and cheese pieces
 * for the shape chosen in PizzaMgr, then slides the tools in. Update polls all three phases every
 * frame, but each one acts only while a trigger callback has set its flag and its tool has moved
 * since the last frame. Finishing a phase disables and slides out its tool and starts the next
 * phase, and the last phase reveals the next-step button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class PizzaStep5 : MonoBehaviour
{
    public Transform bowlOil;
    public Transform bowlSauce;
    public Transform tuft;
    public Transform cheeseDown;
    public Transform[] cheeseRoot;
    /// <summary>
    /// Fixed at 13 slots and filled in Init from the chosen shape's cheese root, which therefore
    /// needs at least 13 children or GetChild throws.
    /// </summary>
    Transform[] cheeses = new Transform[13];
    public DynamicAsset tort;
    public DynamicAsset tortOil;
    public DynamicAsset tortSauce;
    public UGUIDrag dragBrush;
    public UGUIDrag dragSpoon;
    public UGUIDrag dragCheese;
    public CheckTrigger checkBrush;
    public CheckTrigger checkSpoon;
    public CheckTrigger checkCheese;
    public Button btnNext;
    /// <summary>
    /// Counts frames in which the tool moved over the pot, from 0 to 255, and is divided by 255 to
    /// give the overlay's alpha. The oil and sauce phases share it, so it is reset after oil.
    /// </summary>
    float _alpha;
    /// <summary>
    /// Index of the next hidden cheese piece, which also equals the number of pieces shown so far.
    /// </summary>
    int _cheeseCount;

    /// <summary>
    /// Local positions last seen for each tool; a difference from the current position counts as
    /// one frame of motion.
    /// </summary>
    Vector3 brushPos, spoonPos, cheesePos;
    bool _isBrush, _isDrop, _isDrag, _isPlayDown;

    void Start()
    {
        // AddEvent must run before Enter, because the completion callback in Enter enables the
        // brush drag.
        AddEvent();
        Init();
        Enter();
    }

    void Update()
    {
        BrushOil();
        DropSauce();
        DropCheese();
    }

    void AddEvent()
    {
        dragBrush.OnBeginDragAction += OnBrushBeginDrag;
        dragBrush.OnEndDragAction += OnBrushEndDrag;
        // Stays off until the bowls finish sliding in, so the brush cannot be dragged early.
        dragBrush.enabled = false;
        checkBrush.OnTriggerEnterAction += OnBrushEnterTrigger;
        checkBrush.OnTriggerExitAction += OnBrushExitTrigger;
        dragSpoon.OnBeginDragAction += OnSpoonBeginDrag;
        dragSpoon.OnEndDragAction += OnSpoonEndDrag;
        checkSpoon.OnTriggerEnterAction += OnSpoonEnterTrigger;
        checkSpoon.OnTriggerExitAction += OnSpoonExitTrigger;
        dragCheese.OnBeginDragAction += OnCheeseBeginDrag;
        dragCheese.OnEndDragAction += OnCheeseEndDrag;
        checkCheese.OnTriggerEnterAction += OnCheeseEnterTrigger;
        checkCheese.OnTriggerExitAction += OnCheeseExitTrigger;
    }

    void Init()
    {
        // The shape index is zero-based while the image names are one-based, so shape 0 loads the
        // files numbered 1.
        tort.url = "LANVORO1082/MakeFood/Pizza/Step5/tortilla" + (PizzaMgr.mgr._shape + 1) + ".png";
        tortOil.url = "LANVORO1082/MakeFood/Pizza/Step5/oil" + (PizzaMgr.mgr._shape + 1) + ".png";
        tortSauce.url = "LANVORO1082/MakeFood/Pizza/Step5/sauce" + (PizzaMgr.mgr._shape + 1) + ".png";
        cheeseRoot[PizzaMgr.mgr._shape].gameObject.SetActive(true);
        for (int i = 0; i < cheeses.Length; i++)
        {
            cheeses[i] = cheeseRoot[PizzaMgr.mgr._shape].GetChild(i);
        }
    }

    void Enter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        bowlSauce.DOLocalMoveX(-160, 1);
        bowlOil.DOLocalMoveX(160, 1).OnComplete(() =>
        {
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(260, 250), new Vector2(70, -130));
            dragBrush.enabled = true;
        });
    }

    void BrushOil()
    {
        // Progress counts only on frames where the brush is over the pot and has moved, so holding
        // it still adds nothing. Full oil takes 255 such frames; after 51 of them the alpha is
        // 51/255 = 0.2.
        if (_isBrush && brushPos != dragBrush.transform.localPosition)
        {
            StartCoroutine(MusicMgr.PlayOnceMProtect("Pouring sauce", 1.07f));
            brushPos = dragBrush.transform.localPosition;
            _alpha++;
            tortOil.GetComponent<Image>().color = new Color(1, 1, 1, _alpha / 255);
            if (_alpha >= 255)
            {
                GameMgr.Log("Oil OK");
                _isBrush = false;
                 // Disabled before the slide-out so that dragging cannot pull the brush back.
                 dragBrush.enabled = false;
                dragBrush.transform.DOLocalMoveX(800, 1);
                bowlOil.DOLocalMoveX(800, 1);
                // Marks entry 4 of list3 as done; the sauce phase marks entry 6 and the cheese
                // phase marks entry 0.
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 4, true);
                MusicMgr.PlayOnceM("Yummy");
                _alpha = 0;
                SpoonEnter();
            }
        }
    }

    /// <summary>
    /// The spoon arrives with its button non-interactable and becomes tappable only after the slide
    /// and the click prompt, so a tap cannot start SpoonSauce while the spoon is still moving.
    /// </summary>
    void SpoonEnter()
    {
        dragSpoon.enabled = false;
        dragSpoon.GetComponent<Button>().interactable = false;
        dragSpoon.transform.DOLocalMoveX(100, 1).SetDelay(0.5f).OnComplete(() =>
        {
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(185, 260));
            dragSpoon.GetComponent<Button>().interactable = true;
        });
    }

    /// <summary>
    /// Two chained tweens move the spoon to the bowl, swap in the filled-spoon image and move it
    /// back. Dragging is enabled only at the end, so the spoon cannot be dragged mid-animation.
    /// </summary>
    void SpoonSauce()
    {
        dragSpoon.transform.DOLocalMove(new Vector2(-98,313), 0.5f).OnComplete(() =>
          {
              dragSpoon.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Pizza/Step5/spoon.png";
              dragSpoon.transform.DOLocalMove(new Vector2(58, 344), 0.5f).OnComplete(() =>
              {
                  MakeFoodsMgr.mgr.HandPromptMove(new Vector2(110, 277), new Vector2(86, -124));
                  dragSpoon.enabled = true;
              });
          });
    }

    void DropSauce()
    {
        // Works the same way as BrushOil, with _alpha starting again from 0.
        if (_isDrop && spoonPos != dragSpoon.transform.localPosition)
        {
            StartCoroutine(MusicMgr.PlayOnceMProtect("Pouring sauce", 1.07f));
            spoonPos = dragSpoon.transform.localPosition;
            _alpha++;
            tortSauce.GetComponent<Image>().color = new Color(1, 1, 1, _alpha / 255);
            if (_alpha >= 255)
            {
                GameMgr.Log("Sauce OK");
                _isDrop = false;
                dragSpoon.enabled = false;
                dragSpoon.transform.DOLocalMoveX(800, 1);
                bowlSauce.DOLocalMoveX(800, 1);
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 6, true);
                MusicMgr.PlayOnceM("Delicious");
                CheeseEnter();
            }
        }
    }

    void CheeseEnter()
    {
        tuft.DOLocalMoveX(24, 1);
        dragCheese.enabled = false;
        dragCheese.transform.DOLocalMoveX(226, 1).SetDelay(0.25f).OnComplete(() =>
        {
            dragCheese.enabled = true;
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(310, 165), new Vector2(83, 160));
        });
    }

    void DropCheese()
    {
        // _isPlayDown allows only one falling-cheese animation at a time, so motion is sampled
        // only after the previous fall has finished.
        if (_isDrag && !_isPlayDown && cheesePos != dragCheese.transform.localPosition)
        {
            StartCoroutine(MusicMgr.PlayOnceMProtect("Rubbing", 1.4f));
            cheesePos = dragCheese.transform.localPosition;
            cheeseDown.gameObject.SetActive(true);
            _isPlayDown = true;
            // Integer Random.Range excludes its maximum, so each fall ends at a Y between -200 and
            // 19.
            cheeseDown.DOLocalMoveY(UnityEngine.Random.Range(-200, 20), 0.5f).OnComplete(() =>
            {
                _isPlayDown = false;
                cheeseDown.gameObject.SetActive(false);
                // Puts the falling sprite back at its start position for the next fall.
                cheeseDown.localPosition = new Vector2(-10, 178);
                // Falls 1 through 13 reveal pieces 0 through 12, and the 14th completed fall takes
                // the else branch and ends the phase.
                if (_cheeseCount < cheeses.Length)
                {
                    cheeses[_cheeseCount].gameObject.SetActive(true);
                    _cheeseCount++;
                }
                else
                {
                    GameMgr.Log("Sauce OK");
                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 0, true);
                    _isDrag = false;
                    // Left true so the entry condition of DropCheese stays false from here on.
                    _isPlayDown = true;
                    dragCheese.enabled = false;
                    cheeseDown.gameObject.SetActive(false);
                    dragCheese.transform.DOLocalMoveX(800, 1);
                    tuft.DOLocalMoveX(-800, 1);
                    btnNext.gameObject.SetActive(true);
                    MusicMgr.PlayOnceM("Nice");
                }
            });
        }
    }

    void ShowPotCheese()
    {
    }

    public void BtnEvent_Spoon()
    {
        MusicMgr.PlayOnceM("Click button");
        // Disabled at once so repeated taps cannot start SpoonSauce more than once.
        dragSpoon.GetComponent<Button>().interactable = false;
        MakeFoodsMgr.mgr.HideHandClick();
        SpoonSauce();
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        // Shows the step object at index 5 and hides this one, which stops its Update polling.
        PizzaMgr.mgr.steps[5].SetActive(true);
        gameObject.SetActive(false);
    }

    #region drag event
    /// <summary>
    /// While dragged, the brush swaps to a second image and tilts 45 degrees; OnBrushEndDrag
    /// restores both.
    /// </summary>
    void OnBrushBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        drag.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Pizza/Step5/brush2.png";
        drag.transform.DOLocalRotate(new Vector3(0, 0, 45), 0.25f);
    }

    void OnBrushEndDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        drag.transform.DOLocalRotate(Vector3.zero, 0.25f);
        drag.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Pizza/Step5/brush.png";
    }

    void OnBrushEnterTrigger(Collider2D coll)
    {
        if (coll.transform.CompareTag("pot"))
        {
            _isBrush = true;
            // Records the entry position as the baseline, so the act of entering the pot does not
            // count as a frame of motion.
            brushPos = dragBrush.transform.localPosition;
        }
    }

    void OnBrushExitTrigger(Collider2D coll)
    {
        if (coll.transform.CompareTag("pot"))
        {
            _isBrush = false;
        }
    }

    void OnSpoonBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
    }

    void OnSpoonEndDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
    }

    void OnSpoonEnterTrigger(Collider2D coll)
    {
        if (coll.transform.CompareTag("pot"))
        {
            _isDrop = true;
            spoonPos = dragSpoon.transform.localPosition;
        }
    }

    void OnSpoonExitTrigger(Collider2D coll)
    {
        if (coll.transform.CompareTag("pot"))
        {
            _isDrop = false;
        }
    }

    void OnCheeseBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
    }

    void OnCheeseEndDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
    }

    void OnCheeseEnterTrigger(Collider2D coll)
    {
        if (coll.transform.CompareTag("cheese"))
        {
            // Unlike the brush and spoon, no baseline is taken here, so the first frame after
            // entry counts as motion if the cheese has moved since the last sampled position.
            _isDrag = true;
        }
    }

    void OnCheeseExitTrigger(Collider2D coll)
    {
        if (coll.transform.CompareTag("cheese"))
        {
            _isDrag = false;
        }
    }
    #endregion
}

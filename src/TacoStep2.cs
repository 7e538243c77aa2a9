/*
 * Fries the taco chosen in step 1 and hands it on to step 3. Enter slides in plate1 or plate2
 * depending on TacoMgr.mgr.type. Dropping the matching taco into its trigger moves it into potRoot
 * and sets _tacoPlay. Update then advances a once-per-second counter shared by both types, which
 * swaps sprites and fills a bar. Between counts 12 and 16, pressing the clamp button lifts the
 * taco back onto its plate and shows Next. If the count reaches 17, the taco is shown burnt and,
 * after 1.5 s, reset so the player can drop it again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using UnityEngine.UI;

public class TacoStep2 : MonoBehaviour
{
    public Transform plate1;
    public Transform plate2;
    public Transform potRoot;
    public Transform loading;
    public Transform gou;

    public UGUIDrag dragTaco1;
    public UGUIDrag dragTaco2;
    public CheckTrigger checkTaco1;
    public CheckTrigger checkTaco2;

    public Button btnClamp;
    public Button btnNext;
    public Particle2DUGUI[] pSmoke;
    public Particle2DUGUI[] pBoom;
    public Image fill;

    /// <summary>
    /// Assigned when a drag begins; the sprite changes in Taco1Change and Taco2Change go through
    /// these references.
    /// </summary>
    DynamicAsset taco1;
    DynamicAsset taco2;
    void Start()
    {
        TacoMgr.mgr.ShowBanner(true);
        AddEvent();
        Enter();
    }
    /// <summary>
    /// _tacoPlay gates counting, _tacoCount holds the elapsed ticks, and _fps accumulates seconds
    /// until the next tick.
    /// </summary>
    bool _tacoPlay;
    int _tacoCount;
    float _fps;
    void Update()
    {
        // The timer resets to 0 rather than subtracting 1, so leftover time is dropped: with 0.4 s
        // frames it reaches 1.2 s and restarts, so ticks come slightly more than a second apart.
        _fps += Time.deltaTime;
        if (_fps >= 1)
        {
            _fps = 0;
            // Type 0 drives taco1; any other type drives taco2.
            if (TacoMgr.mgr.type == 0)Taco1Change();
            else Taco2Change();
        }
    }

    void AddEvent()
    {
        dragTaco1.OnBeginDragAction += OnTaco1BeginDrag;
        // Both drags start disabled; Enter enables only the one for the current type, once its
        // plate has arrived.
        dragTaco1.enabled = false;
        checkTaco1.OnTriggerEnterAction += OnTaco1EnterTrigger;
        dragTaco2.OnBeginDragAction += OnTaco2BeginDrag;
        dragTaco2.enabled = false;
        checkTaco2.OnTriggerEnterAction += OnTaco2EnterTrigger;
    }
    void Enter()
    {
        if (TacoMgr.mgr.type == 0)
        {
            plate1.DOLocalMoveX(0, 1).OnComplete(() =>
            {
                MakeFoodsMgr.mgr.HandPromptMove(new Vector2(77, 192), new Vector2(77, -103));
                dragTaco1.enabled = true;
            });
        }
        else
        {
            plate2.DOLocalMoveX(0, 1).OnComplete(() =>
            {
                MakeFoodsMgr.mgr.HandPromptMove(new Vector2(77, 192), new Vector2(77, -103));
                dragTaco2.enabled = true;
            });
        }
    }
  
    /// <summary>
    /// Increments only while _tacoPlay is set; the count then picks the stage, e.g. 12/17 ≈ 0.71
    /// fill at the ready stage.
    /// </summary>
    void Taco1Change()
    {
        if (_tacoPlay)
        {
            _tacoCount++;
            fill.fillAmount = _tacoCount / 17f;
        }
        // The checks below run only on a tick that advanced the count, so each value is met once.
        else return;

        // Counts 5 and 10 only change the sprite; count 12 marks the taco done and brings in the
        // clamp button.
        if (_tacoCount == 5)
        {
            taco1.url = "LANVORO1082/MakeFood/Taco/Step2/taco2.png";
        }
        else if (_tacoCount == 10)
        {
            taco1.url = "LANVORO1082/MakeFood/Taco/Step2/taco3.png";
        }
        else if (_tacoCount == 12)
        {
            // From here until count 17, a clamp press in BtnEvent_Clamp clears _tacoPlay and stops
            // the count, which avoids the burnt branch.
            taco1.url = "LANVORO1082/MakeFood/Taco/Step2/taco4.png";
            GameMgr.Log("OK");
            MusicMgr.PlayOnceM("Ding");
            gou.gameObject.SetActive(true);
            btnClamp.transform.DOLocalMoveX(180, 0.85f).OnComplete(() =>
            {
                MakeFoodsMgr.mgr.HandPromptClick(new Vector2(287, 119));
            });
        }
        else if (_tacoCount == 17)
        {
            // At 17 the bar is full (17/17); the clamp is disabled and sent away so the burnt taco
            // cannot be taken.
            btnClamp.interactable = false;
            btnClamp.transform.DOLocalMoveX(800, 0.85f);
            MakeFoodsMgr.mgr.HideHandClick();
            pSmoke[0].Play();
            pBoom[0].Play();
            gou.gameObject.SetActive(false);
            taco1.url = "LANVORO1082/MakeFood/Taco/Step2/taco_bad.png";
            GameMgr.Log("bad");
            MusicMgr.PlayOnceM("Small explosion");
            // The effects play for 1.5 s before ResetTaco1 restores the starting state.
            StartCoroutine(GameMgr.DelayAction(1.5f, () =>
            {
                pSmoke[0].Stop();
                pBoom[0].Stop();
                GameMgr.Log("重来");
                ResetTaco1();
            }));
        }
    }
    void ClampHandle_1()
    {
        // Counting stops at once, before the 0.5 s clamp move, so a tick during the animation
        // cannot reach the burnt branch.
        _tacoPlay = false;
        loading.gameObject.SetActive(false);
        btnClamp.transform.DOLocalMove(new Vector2(87, 78), 0.5f).OnComplete(() =>
        {
            MusicMgr.StopLoopM("Frying food");
            taco1.transform.GetChild(0).gameObject.SetActive(false);
            // The taco is set as the clamp's first child at a fixed local offset, so it is drawn
            // under the clamp and rises with it.
            taco1.transform.parent = btnClamp.transform;
            taco1.transform.SetAsFirstSibling();
            taco1.transform.localPosition = new Vector2(-73, -87);
            btnClamp.transform.DOLocalMove(new Vector2(80, 340), 0.5f).OnComplete(() =>
            {
                taco1.transform.parent = plate1;
                MusicMgr.PlayOnceM("Bread fall");
                MusicMgr.PlayOnceM("Sweet");
                // The taco's scale goes back to 1, undoing the 0.5 scale used while it sat in the
                // pot.
                taco1.transform.localScale = Vector2.one;
                btnClamp.transform.DOLocalMoveX(800, 1);
                btnNext.gameObject.SetActive(true);
            });
        });
    }
    /// <summary>
    /// Undoes everything the drop and the counting changed. The order matters: the parent is set
    /// first, so the local position (0, 65) is relative to plate1.
    /// </summary>
    void ResetTaco1()
    {
        taco1.transform.GetChild(0).gameObject.SetActive(false);
        taco1.url = "LANVORO1082/MakeFood/Taco/Step2/taco1.png";
        taco1.transform.parent = plate1;
        taco1.transform.localScale = Vector2.one;
        taco1.transform.localPosition = new Vector2(0, 65);
        MakeFoodsMgr.mgr.HandPromptMove(new Vector2(77, 192), new Vector2(77, -103));
        dragTaco1.enabled = true;
        // Restoring the raycast target, the drag and a cleared IsOnTriggerEnter lets the next drop
        // start frying again.
        GameMgr.SetRaycastTarget(dragTaco1.transform, true);
        checkTaco1.IsOnTriggerEnter = false;
        _tacoCount = 0;
        _tacoPlay = false;
        loading.gameObject.SetActive(false);
        fill.fillAmount = 0;
        MusicMgr.StopLoopM("Frying food");
        btnClamp.interactable = true;
    }

    /// <summary>
    /// Mirrors Taco1Change for taco2 with its own sprites, and uses index 1 of pSmoke and pBoom, so
    /// both arrays need at least two entries.
    /// </summary>
    void Taco2Change()
    {
        if (_tacoPlay)
        {
            _tacoCount++;
            fill.fillAmount = _tacoCount / 17f;
        }
        else return;

        if (_tacoCount == 5)
        {
            taco2.url = "LANVORO1082/MakeFood/Taco/Step2/taco2_2.png";
        }
        else if (_tacoCount == 10)
        {
            taco2.url = "LANVORO1082/MakeFood/Taco/Step2/taco2_3.png";
        }
        else if (_tacoCount == 12)
        {
            taco2.url = "LANVORO1082/MakeFood/Taco/Step2/taco2_4.png";
            GameMgr.Log("OK");
            MusicMgr.PlayOnceM("Ding");
            gou.gameObject.SetActive(true);
            btnClamp.transform.DOLocalMoveX(180, 0.85f).OnComplete(() =>
            {
                MakeFoodsMgr.mgr.HandPromptClick(new Vector2(287, 119));
            });
        }
        else if (_tacoCount == 17)
        {
            btnClamp.interactable = false;
            btnClamp.transform.DOLocalMoveX(800, 0.85f);
            MakeFoodsMgr.mgr.HideHandClick();
            pSmoke[1].Play();
            pBoom[1].Play();
            gou.gameObject.SetActive(false);
            taco2.url = "LANVORO1082/MakeFood/Taco/Step2/taco2_bad.png";
            GameMgr.Log("bad");
            MusicMgr.PlayOnceM("Small explosion");
            StartCoroutine(GameMgr.DelayAction(1.5f, () =>
            {
                pSmoke[1].Stop();
                pBoom[1].Stop();
                GameMgr.Log("重来");
                ResetTaco2();
            }));
        }
    }
    /// <summary>
    /// Same lift sequence as ClampHandle_1, but the taco ends on plate2.
    /// </summary>
    void ClampHandle_2()
    {
        _tacoPlay = false;
        loading.gameObject.SetActive(false);
        btnClamp.transform.DOLocalMove(new Vector2(87, 78), 0.5f).OnComplete(() =>
        {
            MusicMgr.StopLoopM("Frying food");

            taco2.transform.GetChild(0).gameObject.SetActive(false);
            taco2.transform.parent = btnClamp.transform;
            taco2.transform.SetAsFirstSibling();
            taco2.transform.localPosition = new Vector2(-73, -87);

            btnClamp.transform.DOLocalMove(new Vector2(80, 340), 0.5f).OnComplete(() =>
            {
                taco2.transform.parent = plate2;
                MusicMgr.PlayOnceM("Bread fall");
                MusicMgr.PlayOnceM("Sweet");
                taco2.transform.localScale = Vector2.one;
                btnClamp.transform.DOLocalMoveX(800, 1);
                btnNext.gameObject.SetActive(true);
            });
        });
    }
    /// <summary>
    /// Mirrors ResetTaco1 for taco2, placing it back on plate2 at (0, 65).
    /// </summary>
    void ResetTaco2()
    {
        taco2.transform.GetChild(0).gameObject.SetActive(false);
        taco2.url = "LANVORO1082/MakeFood/Taco/Step2/taco2_1.png";
        taco2.transform.parent = plate2;
        taco2.transform.localScale = Vector2.one;
        taco2.transform.localPosition = new Vector2(0, 65);
        MakeFoodsMgr.mgr.HandPromptMove(new Vector2(77, 192), new Vector2(77, -103));
        dragTaco2.enabled = true;
        GameMgr.SetRaycastTarget(dragTaco2.transform, true);
        checkTaco2.IsOnTriggerEnter = false;
        _tacoCount = 0;
        _tacoPlay = false;
        loading.gameObject.SetActive(false);
        fill.fillAmount = 0;
        MusicMgr.StopLoopM("Frying food");
        btnClamp.interactable = true;
    }
    /// <summary>
    /// 夹子按钮
    /// </summary>
    public void BtnEvent_Clamp()
    {
        MakeFoodsMgr.mgr.HideHandClick();
        // Disabling the button first blocks a second press while the clamp animation runs.
        btnClamp.interactable = false;
        if (TacoMgr.mgr.type == 0)ClampHandle_1();
        else ClampHandle_2();
    }
    /// <summary>
    /// 下一个步骤
    /// </summary>
    public void BtnEvent_Next()
    {
        // Activates the next step object in TacoMgr.mgr.step, then hides this one.
        TacoMgr.mgr.step[2].SetActive(true);
        gameObject.SetActive(false);
    }

    #region 拖拽事件
    void OnTaco1BeginDrag(UGUIDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        // Kills any tween still targeting the dragged transform, so it does not pull against the
        // drag.
        drag.transform.DOKill();
        taco1 = drag.GetComponent<DynamicAsset>();
    }
    void OnTaco1EnterTrigger(Collider2D coll)
    {
        // The IsOnTriggerEnter flag keeps repeat trigger entries from restarting the fry;
        // ResetTaco1 clears it.
        if (!checkTaco1.IsOnTriggerEnter)
        {
            checkTaco1.IsOnTriggerEnter = true;
            dragTaco1.enabled = false;
            // The taco is moved into potRoot at sibling index 2, placed at (6, -40) and halved in
            // scale; ClampHandle_1 and ResetTaco1 restore scale 1.
            dragTaco1.transform.parent = potRoot;
            dragTaco1.transform.SetSiblingIndex(2);
            dragTaco1.transform.localPosition = new Vector2(6, -40);
            dragTaco1.transform.localScale = new Vector2(0.5f, 0.5f);

            // The first child stays active while frying and is turned off again by ClampHandle_1
            // and ResetTaco1.
            dragTaco1.transform.GetChild(0).gameObject.SetActive(true);
            // Setting _tacoPlay starts the Update counter; the loading bar and looping frying
            // sound run until the clamp or a reset stops them.
            _tacoPlay = true;
            loading.gameObject.SetActive(true);
            MusicMgr.PlayLoopM("Frying food", true);
        }
    }
    void OnTaco2BeginDrag(UGUIDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        drag.transform.DOKill();
        taco2 = drag.GetComponent<DynamicAsset>();
    }
    void OnTaco2EnterTrigger(Collider2D coll)
    {
        if (!checkTaco2.IsOnTriggerEnter)
        {
            // Same drop handling as OnTaco1EnterTrigger, applied to the second taco.
            checkTaco2.IsOnTriggerEnter = true;
            dragTaco2.enabled = false;
            dragTaco2.transform.parent = potRoot;
            dragTaco2.transform.SetSiblingIndex(2);
            dragTaco2.transform.localPosition = new Vector2(6, -40);
            dragTaco2.transform.localScale = new Vector2(0.5f, 0.5f);

            dragTaco2.transform.GetChild(0).gameObject.SetActive(true);
            _tacoPlay = true;
            loading.gameObject.SetActive(true);
            MusicMgr.PlayLoopM("Frying food", true);
        }
    }
    #endregion
}

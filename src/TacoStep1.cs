/*
 * Runs the first taco-making step: two type buttons pop in, and the chosen type decides which of
 * two interactive paths plays before the Next button appears. The choice is written to
 * TacoMgr.mgr.type, where later steps read it. On the type-0 path, jiazi slides in, the player
 * drags the taco into checkTaco's trigger, and a 2 s delay then reveals tacoOK. On the type-1
 * path, the player clicks the lid and then the clamp, which carries taco2 out of boxRoot onto
 * plate2. Both paths finish by marking entry 0 of MenuListMgr's list2 and showing btnNext.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class TacoStep1 : MonoBehaviour
{
    public Transform typeBtn0;
    public Transform typeBtn1;

    public Transform type0Root;
    public Transform type1Root;
    public Button btnNext;
    public UGUISpriteAnimation jiazi;
    public Transform plate0;
    public Transform tacoOK;
    public UGUIDrag dragTaco;
    public CheckTrigger checkTaco;

    /// <summary>
    /// plate2 becomes taco2's parent at the end of BtnEvent_Clamp, so taco2 stays on it after the
    /// box and clamp slide away.
    /// </summary>
    public Transform plate2;
    public Transform boxRoot;
    public Transform taco2;

    public Button lid;
    public Button clamp;
    void Start()
    {
        AddEvent();
        TacoMgr.mgr.ShowBanner(false);
        TypeAnimi();
    }

    void AddEvent()
    {
        dragTaco.OnBeginDragAction += OnTacoBeginDrag;
        // Dragging stays off until Type0Handle's slide of jiazi finishes, so the taco cannot be
        // dropped before jiazi is in place.
        dragTaco.enabled = false;
        checkTaco.OnTriggerEnterAction += OnTacoEnterTrigger;
    }

    void TypeAnimi()
    {
        MusicMgr.PlayOnceM("Window pop up");
        MusicMgr.PlayOnceM("Window pop up", 0.15f);
        // The second button's tween starts 0.15 s after the first, in step with the delayed second
        // sound above.
        typeBtn0.DOScale(Vector2.one, 0.85f).SetEase(Ease.OutBack);
        typeBtn1.DOScale(Vector2.one, 0.85f).SetEase(Ease.OutBack).SetDelay(0.15f);
    }

    #region 类型按钮
    void SelType(int id)
    {
        typeBtn0.gameObject.SetActive(false);
        typeBtn1.gameObject.SetActive(false);
        // Only id 1 takes the type1Root path; any other value, not just 0, goes to Type0Handle.
        if (id == 1)Type1Handle();
        else Type0Handle();
    }
    void Type0Handle()
    {
        type0Root.gameObject.SetActive(true);
        jiazi.transform.DOLocalMoveX(0, 1).OnComplete(() =>
        {
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(90, -210), new Vector2(-40, 210));
            dragTaco.enabled = true;
        });
    }
    void Type1Handle()
    {
        type1Root.gameObject.SetActive(true);
        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(14, -9));
    }
    #endregion
    /// <summary>
    /// 选择类型
    /// </summary>
    /// <param name="btn"></param>
    public void BtnEvent_Type(Transform btn)
    {
        MusicMgr.PlayOnceM("Sparkle Pop Bonus");
        // Both type buttons are disabled, so a click on the other one before they hide is ignored.
        typeBtn0.GetComponent<Button>().interactable = false;
        typeBtn1.GetComponent<Button>().interactable = false;
        btn.transform.GetChild(0).GetComponent<Particle2DUGUI>().Play();
        GameMgr.BtnOnClickAnimation(btn);
        // The button's GameObject name must parse as an integer, because int.Parse throws
        // otherwise.
        int id = int.Parse(btn.name);
        TacoMgr.mgr.type = id;
        MusicMgr.PlayOnceM(id == 0 ? "Classic Mexican Taco" : "Mini taco boat");
        // Both buttons stay visible for 1 s while the particle and click animation play, and only
        // then does SelType hide them.
        StartCoroutine(GameMgr.DelayAction(1.0f, () =>
        {
            SelType(id);
        }));
    }

    #region 盒子操作

    public void BtnEvent_Lid()
    {
        MakeFoodsMgr.mgr.HideHandClick();
        lid.interactable = false;
        MusicMgr.PlayOnceM("Soda cup");
        lid.transform.DOLocalMove(new Vector2(-101, 101), 0.85f);
        lid.transform.DOLocalRotate(new Vector3(0, 0, 27.8f), 0.85f).OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Nice");
            lid.gameObject.SetActive(false);
            // The clamp slides in only after the lid is hidden, and the click prompt then moves to
            // the clamp.
            clamp.transform.DOLocalMoveX(217, 1).OnComplete(() =>
            {
                MakeFoodsMgr.mgr.HandPromptClick(new Vector2(287, 119));
            });
        });

    }

    public void BtnEvent_Clamp()
    {
        MakeFoodsMgr.mgr.HideHandClick();
        clamp.interactable = false;
        clamp.transform.DOLocalMove(new Vector2(-47, 44), 0.5f).OnComplete(() =>
        {
            // Assigning Transform.parent keeps world position, so each reparent here changes draw
            // order without the object jumping on screen.
            clamp.transform.parent = boxRoot;
            clamp.transform.SetSiblingIndex(2);
            // As the clamp's first child, taco2 rides along with the clamp's next two moves and is
            // drawn beneath it.
            taco2.parent = clamp.transform;
            taco2.SetSiblingIndex(0);
            clamp.transform.DOLocalMove(new Vector2(-50, 240), 0.5f).OnComplete(() =>
            {
                clamp.transform.parent = type1Root;
                clamp.transform.DOLocalMove(new Vector2(154, -110), 0.5f).OnComplete(() =>
                {
                    // When all three clamp moves finish, the box and the clamp slide off to x
                    // ±800, and taco2 is left under plate2.
                    boxRoot.DOLocalMoveX(-800, 1);
                    taco2.parent = plate2;
                    clamp.transform.DOLocalMoveX(800, 1);
                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list2, 0, true);
                    btnNext.gameObject.SetActive(true);
                });
            });
        });
    }
    #endregion
    public void BtnEvent_Next()
    {
        // step[1] is presumably the TacoStep2 object; it is activated before this step turns
        // itself off.
        TacoMgr.mgr.step[1].SetActive(true);
        gameObject.SetActive(false);
    }

    #region 拖拽事件
    void OnTacoBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        MusicMgr.PlayOnceM("Bread fall");
    }
    void OnTacoEnterTrigger(Collider2D coll)
    {
        // IsOnTriggerEnter makes the drop count only once, and hiding checkTaco stops any further
        // trigger events.
        if (!checkTaco.IsOnTriggerEnter)
        {
            MusicMgr.PlayOnceM("Good job");
            checkTaco.IsOnTriggerEnter = true;
            checkTaco.gameObject.SetActive(false);
            jiazi.Play();
            MusicMgr.PlayOnceM("Spring 2");
            StartCoroutine(GameMgr.DelayAction(2.0f, () =>
            {
                MusicMgr.PlayOnceM("Hit");
                MusicMgr.PlayOnceM("Delicious");
                tacoOK.gameObject.SetActive(true);
                // Swapping the DynamicAsset url changes jiazi's image just before it slides out.
                jiazi.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Taco/Step1/Type0/1.png";
                jiazi.transform.DOLocalMoveX(800, 1).SetDelay(0.5f);
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list2, 0, true);
                btnNext.gameObject.SetActive(true);
            }));

        }
    }
    #endregion
}

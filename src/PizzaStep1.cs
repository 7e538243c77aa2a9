/*
 * Runs the first pizza step as a chain of timed tweens and user actions. The kettle is dragged
 * onto the bowl and clicked to pour water, the spoon is clicked to add yeast, then the salt shaker
 * is dragged in to add salt, and the next-step button appears. Each stage enables the control for
 * the following one only in the completion callback of its last tween, so the order cannot be
 * skipped. Drag and trigger handlers are wired in Start before the intro slide begins. Entries 7,
 * 8 and 5 of MenuListMgr's list3 are set as water, yeast and salt are added.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PizzaStep1 : MonoBehaviour
{
    public Transform bowlRoot;
    public Transform bowlSmall;

    public Transform waterFall;
    public Transform waterInBowl;
    public Transform yeastInBowl;
    public Transform saltInBowl;

    public Transform arrow;

    public UGUIDrag dragKettle;
    public UGUIDrag dragSalt;
    public Button btnSpoon;
    public Button btnNext;

    /// <summary>
    /// Trigger components on the dragged tools; their IsOnTriggerEnter flag is what stops each drop
    /// handler from running more than once.
    /// </summary>
    private CheckTrigger checkKettle;
    private CheckTrigger checkSalt;


    private void Start()
    {
        AddEvent();
        Enter();
    }

    private void Update()
    {

    }

    /// <summary>
    /// Handlers must be attached before Enter runs. Both drags start disabled so nothing can be
    /// moved during the slide-in, and the kettle's button stays off until the kettle has been
    /// dropped on the bowl.
    /// </summary>
    private void AddEvent()
    {
        dragKettle.OnBeginDragAction += OnKettleBeginDrag;
        dragKettle.OnEndDragAction += OnKettleEndDrag;
        dragKettle.enabled = false;
        checkKettle = dragKettle.GetComponent<CheckTrigger>();
        checkKettle.OnTriggerEnterAction += OnKettleEnterTrigger;
        dragKettle.GetComponent<Button>().interactable = false;

        dragSalt.OnBeginDragAction += OnSaltBeginDrag;
        dragSalt.enabled = false;
        checkSalt = dragSalt.GetComponent<CheckTrigger>();
        checkSalt.OnTriggerEnterAction += OnSaltEnterTrigger;
    }

    private void Enter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out", 0, 1);
        dragSalt.transform.DOLocalMoveX(-252, 1);

        MusicMgr.PlayOnceM("Tools slide in and out", 1, 1);
        bowlSmall.DOLocalMoveX(-63, 1).SetDelay(1);

        MusicMgr.PlayOnceM("Tools slide in and out", 2, 1);
        // The kettle arrives last: its slide starts after 2 s and lasts 1 s. Dragging therefore
        // becomes possible about 3 s after Start, once all three tools are in place.
        dragKettle.transform.DOLocalMoveX(200, 1).SetDelay(2).OnComplete(() =>
        {
            dragKettle.enabled = true;
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(266, 218), new Vector2(88, -84));
        });
    }

    /// <summary>
    /// Brings in the spoon after the water is poured. The button stays non-interactable until the
    /// slide (0.5 s delay plus 1 s) finishes, so it cannot be clicked mid-animation.
    /// </summary>
    private void SpoonEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out", 0, 1);
        btnSpoon.interactable = false;
        btnSpoon.transform.DOLocalMoveX(0, 1).SetDelay(0.5f).OnComplete(() =>
        {
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(96, 295));
            btnSpoon.interactable = true;
        });
    }

    /// <summary>
    /// Scoops and carries the yeast in sequence: move to the scoop point, tilt to 20 degrees and
    /// back in 0.25 s each, swap to the loaded-spoon sprite, move over the bowl, then hand off to
    /// DropYeast.
    /// </summary>
    private void SpoonAnimi()
    {
        btnSpoon.transform.DOLocalMove(new Vector2(-26, 264), 0.5f).OnComplete(() =>
        {
            btnSpoon.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.25f);
            btnSpoon.transform.DOLocalRotate(Vector3.zero, 0.25f).SetDelay(0.25f).OnComplete(() =>
            {
                btnSpoon.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Pizza/Step1/spoon_yeast.png";

                btnSpoon.transform.DOLocalMove(new Vector2(41, 4), 1).OnComplete(() =>
                {
                    DropYeast();
                });
            });
        });
    }

    /// <summary>
    /// Tipping the spoon empties it into the bowl and sends the spoon and small bowl off to x 800.
    /// Only then is the salt drag enabled with its hand hint, so salt cannot be added before yeast.
    /// </summary>
    private void DropYeast()
    {
        MusicMgr.PlayOnceM("Pour Cereal", 0, 1);
        btnSpoon.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.25f).OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Nice", 0, 1);
            btnSpoon.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Pizza/Step1/spoon_yeast2.png";
            yeastInBowl.gameObject.SetActive(true);
            btnSpoon.transform.DOLocalMoveX(800, 1);
            bowlSmall.DOLocalMoveX(800, 1);

            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 8, true);
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-164, 164), new Vector2(88, -127));
            dragSalt.enabled = true;
        });
    }

    /// <summary>
    /// Called by the kettle's Button, which becomes interactable only after the kettle snaps onto
    /// the bowl. It is switched off again at once so a second click cannot restart the pour.
    /// </summary>
    public void BtnEvent_Kettle()
    {
        dragKettle.GetComponent<Button>().interactable = false;
        arrow.gameObject.SetActive(false);
        dragKettle.transform.DOLocalRotate(new Vector3(0, 0, 90), 0.25f).OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Pouring juice", 0, 1);
            dragKettle.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Pizza/Step1/kettle2.png";
            // The stream grows over 0.5 s while the water in the bowl fades in from 0.25 s to 1.5
            // s. When the fade completes, the stream's tween is killed and the stream is hidden.
            waterFall.DOScaleY(1, 0.5f);
            waterInBowl.GetComponent<Image>().DOFade(1, 1.25f).SetDelay(0.25f).OnComplete(() =>
            {
                waterFall.DOKill();
                waterFall.gameObject.SetActive(false);
                dragKettle.transform.DOLocalRotate(Vector3.zero, 0.25f).OnComplete(() =>
                {
                    dragKettle.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Pizza/Step1/kettle1.png";
                    dragKettle.transform.DOLocalMoveX(800, 1);

                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 7, true);
                    SpoonEnter();
                });
            });
        });
    }

    public void BtnEvent_Spoon()
    {
        btnSpoon.interactable = false;
        MakeFoodsMgr.mgr.HideHandClick();

        SpoonAnimi();
    }

    /// <summary>
    /// Activates PizzaMgr.steps[1] and hides this step.
    /// </summary>
    public void BtnEvent_Next()
    {
        PizzaMgr.mgr.steps[1].SetActive(true);
        gameObject.SetActive(false);
    }
    private void OnKettleBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        drag.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Pizza/Step1/kettle1.png";
    }

    private void OnKettleEndDrag(UGUIDrag drag, PointerEventData data)
    {
        drag.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Pizza/Step1/kettle0.png";
    }

    /// <summary>
    /// The trigger can fire repeatedly while the kettle overlaps the bowl, so the flag lets the
    /// snap-in run only the first time. The drag is disabled before reparenting so the pointer
    /// cannot pull the kettle away.
    /// </summary>
    private void OnKettleEnterTrigger(Collider2D coll)
    {
        if (checkKettle.IsOnTriggerEnter)
        {
            return;
        }
        checkKettle.IsOnTriggerEnter = true;
        dragKettle.enabled = false;
        dragKettle.transform.parent = bowlRoot;
        // Under bowlRoot, sibling index 3 sets where the kettle is drawn among the bowl's
        // children. The move target below is then in bowlRoot's local space.
        dragKettle.transform.SetSiblingIndex(3);
        dragKettle.transform.DOLocalMove(new Vector2(224, 139), 0.25f).OnComplete(() =>
        {
            arrow.gameObject.SetActive(true);
            dragKettle.GetComponent<Button>().interactable = true;
            GameMgr.SetRaycastTarget(dragKettle.transform, true);
        });
    }

    private void OnSaltBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
    }

    /// <summary>
    /// Same one-shot guard as the kettle. Here the shaker is placed directly at its pouring spot
    /// and tilted to 150 degrees before shaking.
    /// </summary>
    private void OnSaltEnterTrigger(Collider2D coll)
    {
        if (checkSalt.IsOnTriggerEnter)
        {
            return;
        }
        checkSalt.IsOnTriggerEnter = true;
        dragSalt.enabled = false;
        dragSalt.transform.parent = bowlRoot;
        dragSalt.transform.SetSiblingIndex(4);
        dragSalt.transform.localPosition = new Vector2(38, 80);
        dragSalt.transform.DOLocalRotate(new Vector3(0, 0, 150), 0.5f).OnComplete(() =>
        {
            Transform fall = dragSalt.transform.GetChild(0);
            fall.DOScaleY(1, 0.5f);
            MusicMgr.PlayOnceM("Salt shaker", 0, 1);
            // Four 0.25 s loops of the upward shake give about one second of shaking. After that,
            // salt appears in the bowl and the falling-salt child is hidden.
            dragSalt.transform.DOLocalMoveY(90, 0.25f).SetLoops(4).OnComplete(() =>
            {
                MusicMgr.PlayOnceM("Good", 0, 1);
                saltInBowl.gameObject.SetActive(true);
                fall.gameObject.SetActive(false);
                dragSalt.transform.DOLocalRotate(Vector3.zero, 0.5f);
                dragSalt.transform.DOLocalMoveX(800, 1).SetDelay(0.5f);

                // Salt is the last ingredient of this step, so the Next button is shown only here.
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 5, true);
                btnNext.gameObject.SetActive(true);
            });
        });
    }
}

/*
 * Runs a shape-and-roll step. A shape picked from a popup is stored on PizzaMgr and chooses the
 * tortilla image, and then the rolling pin slides in and becomes draggable. While the pin is
 * inside the dough trigger, Update checks every half second whether it has moved. Each check with
 * movement first cross-fades dough into tortilla, then grows the tortilla, and finally ends
 * rolling and shows the Next button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PizzaStep4 : MonoBehaviour
{
    public Transform ShapeRoot;
    public Transform power;
    public Transform dough;
    public UGUIDrag dragRoll;
    public CheckTrigger checkRoll;
    public DynamicAsset tort;
    public Button btnNext;

    /// <summary>
    /// Tortilla scale, grown in 0.1 steps from 0.5 until it is no longer below 1.
    /// </summary>
    float _size = 0.5f;
    /// <summary>
    /// Dough and tortilla alpha on a 0–255 scale, moved 10 per check in opposite directions.
    /// </summary>
    int _alpha1 = 255;
    int _alpha2 = 0;
    bool _isRoll;
    Vector3 rollPos;
    float _fps;

    static TweenCallback gs;


    void Start()
    {
        AddEvent();
        Enter();
    }

    void Update()
    {
        _fps += Time.deltaTime;
        // Half-second sampling means progress depends on the number of checks with movement, not
        // on the distance rolled.
        if (_fps > 0.5f)
        {
            _fps = 0;
            ChangeAnimi();
        }
    }

    void AddEvent()
    {
        dragRoll.OnBeginDragAction += OnRollBeginDrag;
        dragRoll.OnEndDragAction += OnRollEndDrag;
        dragRoll.enabled = false;

        checkRoll.OnTriggerEnterAction += OnRollEnterTrigger;
        checkRoll.OnTriggerExitAction += OnRollExitTrigger;
    }

    void Enter()
    {
        MusicMgr.PlayOnceM("Window pop up");
        MusicMgr.PlayOnceM("Now choose a lovely shape for your pizza");
        ShapeRoot.DOScale(new Vector2(1.2f, 1.2f), 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(0f, 50));
        });
    }

    void ChangeAnimi()
    {
        if (_isRoll && rollPos != dragRoll.transform.localPosition)
        {
            dough.DOShakeScale(0.5f, 0.2f, 2, 90f);
            StartCoroutine(MusicMgr.PlayOnceMProtect("Rolling pin", 2.8f));
            rollPos = dragRoll.transform.localPosition;

            // The cross-fade comes first. Starting from 255, the dough alpha needs 26 checks with
            // movement to drop to -5, the first value not above zero, while the tortilla alpha
            // reaches 260.
            if (_alpha1 > 0)
            {
                _alpha1 -= 10;
                _alpha2 += 10;
                dough.GetComponent<Image>().color = new Color(1, 1, 1, _alpha1 / 255f);
                tort.GetComponent<Image>().color = new Color(1, 1, 1, _alpha2 / 255f);
            }
            else if (_size < 1)
            {
                _size += 0.1f;
                tort.transform.localScale = new Vector2(_size, _size);
            }
            else
            {
                // Finishing state: _isRoll is cleared so later checks do nothing, and the pin is
                // moved away.
                GameMgr.Log("OK");
                MusicMgr.PlayOnceM("Ding");
                _isRoll = false;
                dragRoll.enabled = false;
                dragRoll.transform.DOLocalMoveX(800, 1f);
                GameMgr.SetImageAlpha(dough, 0);
                power.gameObject.SetActive(false);

                MusicMgr.PlayOnceM("Kids Laughing 3");
                btnNext.gameObject.SetActive(true);
            }
        }
    }

    #region 按钮
    public void BtnEvent_SelShape(int id)
    {
        MusicMgr.PlayOnceM("Sparkle Pop Bonus");
        MusicMgr.PlayRandM(MusicMgr.randAudio);
        MakeFoodsMgr.mgr.HideHandClick();
        PizzaMgr.mgr._shape = id;
        ShapeRoot.DOScale(Vector2.zero, 0.25f);
        dough.gameObject.SetActive(true);
        power.gameObject.SetActive(true);
        // Image names count from 1, so shape id 0 loads tortilla1.
        tort.url = "MLABS1082/MakeFood/Pizza/Step4/tortilla" + (id + 1) + ".png";
        MusicMgr.PlayOnceM("Rolling pin fall", 0.25f);

        dragRoll.transform.DOLocalMoveX(0, 1f).OnComplete(() =>
         {
             dragRoll.enabled = true;
             MakeFoodsMgr.mgr.HandPromptMove(new Vector2(77, 305), new Vector2(77, -27), LoopType.Restart);
         });
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");

        PizzaMgr.mgr.steps[4].SetActive(true);
        gameObject.SetActive(false);
    }
    #endregion

    #region 事件
    void OnRollBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();

        // Starts the comparison from the drag's start position, so only motion made during this
        // drag counts.
        rollPos = drag.transform.localPosition;
    }

    void OnRollEndDrag(UGUIDrag drag, PointerEventData data)
    {
        // _isRoll is set only on trigger enter, so after a drag ends the pin must re-enter the
        // dough before rolling counts again.
        _isRoll = false;
    }

    void OnRollEnterTrigger(Collider2D coll)
    {
        _isRoll = true;
    }

    void OnRollExitTrigger(Collider2D coll)
    {
        _isRoll = false;
    }
    #endregion
}

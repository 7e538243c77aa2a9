/*
 * A rice ball is rolled flat here, four balls in turn. Tapping a ball moves it to the centre,
 * drops the stick onto it and swaps the ball for a pressed picture, after which the stick can be
 * dragged. Every half second Update checks whether the stick is inside the trigger and has moved
 * since the last check, and each such check counts as one press. The picture changes at 5 and 10
 * presses, and at 15 the flat ball slides off. After the fourth ball a menu flag is set and the
 * next button is shown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RiceBallsStep4 : MonoBehaviour
{
    public UGUIDrag dragStick;
    public CheckTrigger checkStick;
    public DynamicAsset[] balls;
    public DynamicAsset press;
    public GameObject btnNext;

    /// <summary>
    /// Set by BtnEvent_Ball and hidden once the pressed picture takes its place.
    /// </summary>
    Transform curBall;
    /// <summary>
    /// The stick position at trigger entry or at the last counted press; a new press counts only if
    /// the stick has moved away from it.
    /// </summary>
    Vector3 stickPos;
    int _ballCount = 0;
    int _pressCount = 0;
    /// <summary>
    /// Adds up seconds, not frames, and goes back to zero every 0.5 s.
    /// </summary>
    float _fps = 0;
    bool _isPress;
    bool _stickIn;
    
    void Start()
    {
        AddEvent();
        Init();
    }

    void Update()
    {
        _fps += Time.deltaTime;
        // Since this samples every half second, 15 counted presses take at least 7 s of dragging,
        // and holding the stick still counts nothing.
        if (_fps >= 0.5f)
        {
            _fps = 0;
            PressAnimi();
        }
    }

    void AddEvent()
    {
        dragStick.OnBeginDragAction += OnStickBeginDrag;
        // Dragging stays off until the stick has landed on a ball in BallMove.
        dragStick.enabled = false;

        checkStick.OnTriggerEnterAction += OnStickEnterTrigger;
        checkStick.OnTriggerExitAction += OnStickExitTrigger;
    }

    void Init()
    {
        // The fixed bound of 4 needs balls to have at least four entries.
        for (int i = 0; i < 4; i++)
        {
            balls[i].url = "MLABS1082/MakeFood/RiceBalls/Step4/paste/" + RiceBallsMgr.mgr._juice + ".png";
        }
        press.url = "MLABS1082/MakeFood/RiceBalls/Step4/press/1/" + RiceBallsMgr.mgr._juice + ".png";

        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(99, -194));
    }

    void BallMove()
    {
        // Set before the tweens start, so taps on other balls during the 1.5 s of movement return
        // early in BtnEvent_Ball.
        _isPress = true;
        // The ball moves for 0.5 s, then the stick drops for 1 s, and only then does drag turn on
        // and the pressed picture replace the ball.
        curBall.DOLocalMove(new Vector2(0, -236), .5f).OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Rolling pin fall");
            dragStick.transform.DOLocalMove(new Vector2(0, -240), 1).OnComplete(() =>
            {
                dragStick.enabled = true;
                GameMgr.SetRaycastTarget(dragStick.transform, true);

                press.transform.localPosition = new Vector2(0, -238);
                press.gameObject.SetActive(true);
                curBall.gameObject.SetActive(false);
            });
        });
    }

    void PressAnimi()
    {
        // Both conditions must hold, so a press counts only for movement inside the trigger.
        if (_stickIn && stickPos != dragStick.transform.localPosition)
        {
            StartCoroutine(MusicMgr.PlayOnceMProtect("Rolling pin", 2.8f));

            press.transform.DOShakeScale(.5f, .25f, 1, 30, true);

            stickPos = dragStick.transform.localPosition;
            _pressCount++;

            GameMgr.Log("_pressCount:" + _pressCount);
            if (_pressCount == 5)
            {
                press.url = "MLABS1082/MakeFood/RiceBalls/Step4/press/2/" + RiceBallsMgr.mgr._juice + ".png";
            }
            else if (_pressCount == 10)
            {
                press.url = "MLABS1082/MakeFood/RiceBalls/Step4/press/3/" + RiceBallsMgr.mgr._juice + ".png";
            }
            else if (_pressCount == 15)
            {
                MusicMgr.PlayOnceM("Ding");

                // Turning drag off ends player input on this ball before the stick is moved down
                // out of the way.
                dragStick.enabled = false;
                dragStick.transform.DOLocalMove(new Vector2(0, -370), .5f);
                press.transform.DOLocalMoveX(-800, 1).OnComplete(() =>
                {
                    // Counted only after the slide-out ends, so the next button appears after the
                    // fourth ball has left.
                    _ballCount++;
                    if (_ballCount == 4)
                    {
                        MusicMgr.PlayOnceM("Beautiful");
                        GameMgr.Log("press OK");
                        dragStick.transform.DOLocalMoveY(800, 1);
                        MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list4, 4, true);
                        btnNext.SetActive(true);
                    }
                    else
                    {
                        // Resetting these lets the next ball be picked, its press picture starting
                        // at the first stage again; _stickIn is cleared because the stick left the
                        // trigger without an exit event being relied on.
                        _isPress = false;
                        _stickIn = false;
                        _pressCount = 0;
                        press.url = "MLABS1082/MakeFood/RiceBalls/Step4/press/1/" + RiceBallsMgr.mgr._juice + ".png";
                    }
                });
            }
        }
    }

    public void BtnEvent_Ball(Transform t)
    {
        MusicMgr.PlayOnceM("Click button");
        MakeFoodsMgr.mgr.HideHandClick();

        // The click sound and the hint hide still happen when the tap is ignored.
        if (_isPress)
            return;
        curBall = t;
        BallMove();
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        // Hands over to the element at index 4 of steps and then hides this step.
        RiceBallsMgr.mgr.steps[4].SetActive(true);
        this.gameObject.SetActive(false);
    }

    void OnStickBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
    }

    void OnStickEnterTrigger(Collider2D coll)
    {
        _stickIn = true;
        // Recording the entry position means the first press counts only after the stick moves
        // inside the trigger.
        stickPos = dragStick.transform.localPosition;
    }

    void OnStickExitTrigger(Collider2D coll)
    {
        _stickIn = false;
    }
}

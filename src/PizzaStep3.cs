/*
 * Drives a batter-mixing step in which a spoon and a mixer slide in, and dragging either one
 * disables the other and sends it off screen. Progress is a tick counter that grows while the
 * chosen tool is in the batter trigger. Update adds ticks for spoon movement, and the mixer's stay
 * callback adds them on the shared _fps timer. Over 150 ticks the counter fills the bar, swaps
 * batter images and plays a star at 50, 100 and 150, then finishes the step and reveals the Next
 * button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PizzaStep3 : MonoBehaviour
{
    public Transform bowlRoot;
    public Transform mixBefore;
    public Transform mixer0;
    public Transform mixerAnimi;
    public Transform Loading;
    public Transform[] stars;
    public DynamicAsset mixing;
    public UGUIDrag dragSpoon;
    public UGUIDrag dragMix;
    public Image imgFill;
    public Particle2DUGUI p;
    public Button btnNext;

    CheckTrigger checkSpoon;
    CheckTrigger checkMixer;
    /// <summary>
    /// Last spoon position seen. Both the stay callback and Update overwrite it, so Update only
    /// counts movement made since the later of the two.
    /// </summary>
    Vector3 spoonPos;
    bool _spoonEnter = false;
    bool _mixerEnter = false;
    bool _mixingPlay = false;
    bool _playSound = false;
    /// <summary>
    /// Timer shared with the mixer path. Update wraps it to zero after it passes 0.1 seconds, and
    /// OnMixerStayTrigger only advances progress while it is exactly zero.
    /// </summary>
    float _fps = 0f;
    int _loadngCount = 0;

    void Start()
    {
        AddEvent();
        Enter();
    }

    void Update()
    {
        _fps += Time.deltaTime;
        if (_fps > 0.1f) _fps = 0f;

        // While the spoon is in the batter, each frame in which it has moved adds one progress
        // tick.
        if (_spoonEnter && dragSpoon.transform.localPosition != spoonPos)
        {
            spoonPos = dragSpoon.transform.localPosition;
            LoadingAnimi();
        }
    }

    void AddEvent()
    {
        //搅拌勺
        dragSpoon.OnBeginDragAction += OnSpoonBeginDrag;
        dragSpoon.OnEndDragAction += OnSpoonEndDrag;
        dragSpoon.enabled = false;

        checkSpoon = dragSpoon.GetComponent<CheckTrigger>();
        checkSpoon.OnTriggerEnterAction += OnSpoonEnterTrigger;
        checkSpoon.OnTriggerStayAction += OnSpoonStayTrigger;
        checkSpoon.OnTriggerExitAction += OnSpoonExitTrigger;

        //搅拌器
        dragMix.OnBeginDragAction += OnMixerBeginDrag;
        dragMix.OnEndDragAction += OnMixerEndDrag;
        dragMix.enabled = false;

        checkMixer = dragMix.GetComponent<CheckTrigger>();
        checkMixer.OnTriggerEnterAction += OnMixerEnterTrigger;
        checkMixer.OnTriggerStayAction += OnMixerStayTrigger;
        checkMixer.OnTriggerExitAction += OnMixerExitTrigger;
    }

    //Enter
    void Enter()
    {
        dragSpoon.transform.DOLocalMoveX(-160, 1f);
        // Only the mixer tween's callback enables both drags. Both tweens last one second, so the
        // spoon has arrived by then.
        dragMix.transform.DOLocalMoveX(160, 1f).OnComplete(() =>
         {
             MakeFoodsMgr.mgr.HandPromptSelect(Vector2.zero, 0, -80, LoopType.Yoyo);

             dragSpoon.enabled = true;
             dragMix.enabled = true;
         });
    }

    //搅拌进度条
    void LoadingAnimi()
    {
        _loadngCount++;
        GameMgr.Log("进度:" + _loadngCount);
        MixingPlay();
        Loading.gameObject.SetActive(true);
        // Fraction of 150 ticks; for example, 75 ticks gives a half-full bar.
        imgFill.fillAmount = _loadngCount / 150f;

        // Milestones fire only on exact equality, so each star and batter image appears once as
        // the counter reaches 50, 100 and 150.
        if (_loadngCount == 50)
        {
            MusicMgr.PlayOnceM("Magic effect");
            StarPLay(stars[0]);
            mixing.url = "MLABS1082/MakeFood/Pizza/Step1/batter1.png";
        }
        else if (_loadngCount == 100)
        {
            MusicMgr.PlayOnceM("Magic effect");
            StarPLay(stars[1]);
            mixing.url = "MLABS1082/MakeFood/Pizza/Step1/batter2.png";
        }
        else if (_loadngCount == 150)
        {
            MusicMgr.PlayOnceM("Magic effect");
            StarPLay(stars[2]);
            mixing.url = "MLABS1082/MakeFood/Pizza/Step1/batter3.png";
            // After one second both tools are disabled, their enter flags are cleared, and they
            // slide off and are hidden. The bowl then pulses to 1.25 and back, and the Next button
            // appears.
            StartCoroutine(GameMgr.DelayAction(1f, () =>
            {
                GameMgr.Log("完成");
                Loading.gameObject.SetActive(false);

                _spoonEnter = false;
                _mixerEnter = false;
                dragMix.enabled = false;
                dragSpoon.enabled = false;
                dragSpoon.transform.DOLocalMoveX(800, 1f).OnComplete(() =>
                {
                    dragSpoon.gameObject.SetActive(false);
                });
                dragMix.transform.DOLocalMoveX(800, 1f).OnComplete(() =>
                {
                    dragMix.gameObject.SetActive(false);
                });

                bowlRoot.DOScale(new Vector2(1.25f, 1.25f), 0.5f).SetLoops(2, LoopType.Yoyo);
                p.Play();

                MusicMgr.PlayOnceM("Ding");
                MusicMgr.PlayOnceM("Delicious");
                btnNext.gameObject.SetActive(true);
            }));
        }
    }

    //搅拌动画
    void MixingPlay()
    {
        // Keeps one pulse running at a time: six 0.25-second yoyo loops, 1.5 seconds in all, after
        // which the flag clears and the scale is restored.
        if (_mixingPlay) return;
        _mixingPlay = true;
        mixing.transform.DOScale(new Vector2(0.95f, 0.95f), 0.25f).SetLoops(6, LoopType.Yoyo).OnComplete(() =>
         {
             _mixingPlay = false;
             mixing.transform.localScale = Vector2.one;
         });
    }

    void StarPLay(Transform t)
    {
        // Needs the star's first child to carry a Particle2DUGUI, which plays once the star
        // reaches full size.
        t.DOScale(Vector2.one, 0.5f).OnComplete(() => { t.GetChild(0).GetComponent<Particle2DUGUI>().Play(); });
    }

    #region 按钮
    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");

        PizzaMgr.mgr.steps[3].SetActive(true);
        gameObject.SetActive(false);
    }
    #endregion

    #region 事件
    //汤匙开始拖拽
    void OnSpoonBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        // Flag shared with the mixer handler, so these two clips play only on the first drag of
        // either tool.
        if (!_playSound)
        {
            _playSound = true;
            MusicMgr.PlayOnceM("Hit");
            MusicMgr.PlayOnceM("Great choice");
        }

        MakeFoodsMgr.mgr.HideHandSelect();
        dragMix.enabled = false;
        dragMix.transform.DOLocalMoveX(800, 1f);

        drag.transform.DOLocalRotate(new Vector3(0, 0, 30), 0.25f);
    }

    //滑勺结束拖拽
    void OnSpoonEndDrag(UGUIDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
    }

    //进入面团
    void OnSpoonEnterTrigger(Collider2D coll)
    {
        dragSpoon.GetComponent<DynamicAsset>().url = "MLABS1082/MakeFood/Pizza/Step3/agitator1.png";
        _spoonEnter = true;
        mixing.gameObject.SetActive(true);
        mixBefore.gameObject.SetActive(false);

        MusicMgr.PlayLoopM("Liquid mixing");
    }

    //留在面团
    void OnSpoonStayTrigger(Collider2D coll)
    {
        // Resyncs the stored position, so Update compares against where the spoon was at the last
        // physics stay.
        spoonPos = dragSpoon.transform.localPosition;
    }

    //离开面团
    void OnSpoonExitTrigger(Collider2D coll)
    {
        dragSpoon.GetComponent<DynamicAsset>().url = "MLABS1082/MakeFood/Pizza/Step3/agitator0.png";
        _spoonEnter = false;
        // DOKill skips the pulse's OnComplete, so the flag and scale are reset here; otherwise
        // MixingPlay would stay blocked.
        mixing.transform.DOKill();
        _mixingPlay = false;
        mixing.transform.localScale = Vector2.one;

        MusicMgr.StopLoopM("Liquid mixing");
    }

    //搅拌器开始拖拽
    void OnMixerBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        if (!_playSound)
        {
            _playSound = true;
            MusicMgr.PlayOnceM("Hit");
            MusicMgr.PlayOnceM("Great choice");
        }

        MakeFoodsMgr.mgr.HideHandSelect();
        // Mirror of the spoon handler: choosing the mixer removes the spoon.
        dragSpoon.enabled = false;
        dragSpoon.transform.DOLocalMoveX(800, 1f);

        drag.transform.DOLocalRotate(new Vector3(0, 0, 15), 0.25f);
    }

    //搅拌器结束拖拽
    void OnMixerEndDrag(UGUIDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
    }

    //进入面团
    void OnMixerEnterTrigger(Collider2D coll)
    {
        mixer0.gameObject.SetActive(false);
        mixerAnimi.gameObject.SetActive(true);
        mixing.gameObject.SetActive(true);
        mixBefore.gameObject.SetActive(false);
        _mixerEnter = true;

        MusicMgr.PlayLoopM("Liquid mixing");
    }

    //留在面团
    void OnMixerStayTrigger(Collider2D coll)
    {
        // Ticks at most once per 0.1-second _fps cycle, and only if a stay callback lands before
        // the next Update resets the timer. Unlike the spoon, the mixer need not move.
        if (_mixerEnter && _fps == 0)
        {
            LoadingAnimi();
        }
    }

    //离开面团
    void OnMixerExitTrigger(Collider2D coll)
    {
        mixer0.gameObject.SetActive(true);
        mixerAnimi.gameObject.SetActive(false);
        mixing.transform.DOKill();
        _mixingPlay = false;
        _mixerEnter = false;
        mixing.transform.localScale = Vector2.one;

        MusicMgr.StopLoopM("Liquid mixing");
    }
    #endregion
}

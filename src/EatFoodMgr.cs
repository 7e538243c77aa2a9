/*
 * Runs the eating step. A screenshot becomes the texture that a paint brush erases wherever the
 * player taps, and a completion checker tracks how much has been erased. ScreenshotToEat must run
 * first as a coroutine, because Update ignores touches until it sets _canEat. Each new touch
 * inside the box erases at that point, and while progress is below eatOverValue it plays a bite
 * sound and spawns particles. EatOver turns the tip into an enabled eat-again button and plays the
 * burp sound once per round. BtnEvent_EatAgin resets the canvas, the checker and that once-flag
 * for another round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EatFoodMgr : MonoBehaviour
{
    #region 属性

    #region UI
    //UI定义
    public static EatFoodMgr mgr;
    public RenderTexturePainter paint;

    //吃掉判断
    [System.NonSerialized]
    public bool _canEat;
    //截图工具
    public ScreenCapture _capture;
    public PaintCompleteChecker checkEatOver;
    /// <summary>
    /// 吃东西的范围
    /// </summary>
    public BoxCollider2D box;
    /// <summary>
    /// 吃完时机
    /// </summary>
    [System.NonSerialized]
    public float eatOverValue;

    public DynamicAsset eatTips;

    bool _burp;
    #endregion

     
    #endregion

    #region 方法

    void Awake()
    {
        // The static mgr holds whichever instance ran Awake most recently.
        mgr = this;
    }

    void Start()
    {
        // Clears the shared one-shot flag so Update's first bite sound is not held back by a sound
        // from an earlier step.
        MusicMgr._isPlayOnceM = false;
    }


    /// <summary>
    /// 截图替换画笔的texture。判断抹除进度的对象也设置成group的texture和画笔 初始化
    /// </summary>
    /// <returns></returns>
    public IEnumerator ScreenshotToEat()
    {
        //截图获取新的材质
        Texture2D tex = _capture.CaptureTexture2D();
        //将texture2d赋予物块
        Sprite sp = _capture.CaptureSprite(tex);

        paint.sourceTexture = tex;

        // The checker gets the same texture, pen texture and brush scale as the painter, so its
        // Progress measures the same strokes the painter makes.
        checkEatOver.SetDataByTexture(paint.sourceTexture as Texture2D, paint.penTex, paint.brushScale);

        paint.gameObject.SetActive(true);

        // The tip and the input gate are turned on only at the end of this frame, after the
        // painter has been activated.
        yield return new WaitForEndOfFrame();

        eatTips.gameObject.SetActive(true);

        // While eating, the tip is visible but not clickable; EatOver makes it clickable once
        // Progress reaches eatOverValue.
        eatTips.GetComponent<UnityEngine.UI.Button>().interactable = false;

        _canEat = true;
    }


    private bool EatOver()
    {
        checkEatOver.ClickDraw(GameMgr.GetTouchPos());
        // Progress is compared with >=, so reaching eatOverValue exactly counts as finished. Each
        // tap after that repeats the button and url setup.
        if (checkEatOver.Progress >= eatOverValue)
        {
            GameMgr.Log("EatOver");
            eatTips.GetComponent<UnityEngine.UI.Button>().interactable = true;

            eatTips.gameObject.SetActive(true);
            eatTips.url = "LANVORO1082/Comm/eat_Again.png";

            // _burp limits the sound to once per round; BtnEvent_EatAgin clears it.
            if (!_burp)
            {
                _burp = true;
                MusicMgr.PlayOnceM("Burp");
            }
        }

        GameMgr.Log("进度：" + checkEatOver.Progress);
        // Reads Progress again, so the result reflects this touch's draw.
        return checkEatOver.Progress >= eatOverValue;
    }
    void Update()
    {
        if (_canEat)
        {           
            // Only the Began phase of the first touch counts, so holding or dragging a finger
            // erases nothing more.
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
            {
                if (CheckTouch(GameMgr.GetTouchWorldPos()))
                {
                    // The bite sound plays only while eating is unfinished and no one-shot sound
                    // is flagged as playing.
                    if(!MusicMgr._isPlayOnceM&&checkEatOver.Progress<eatOverValue)
                    {
                        StartCoroutine(MusicMgr.PlayOnceMProtect("BITE", 0.8f));
                    }
                    
                    // The painter and EatOver's checker both draw at the same screen position,
                    // which keeps the visible erase and the measured progress in step.
                    paint.ClickDraw(GameMgr.GetTouchPos(), null, null, paint.brushScale);
                    eatTips.gameObject.SetActive(false);

                    EatOver();
                    if (checkEatOver.Progress < eatOverValue)
                    {
                        // Particles are spawned only while unfinished, so the tap that completes
                        // the food shows none. They are parented to MakeFoodsMgr's transform at
                        // the touch's world point.
                        Transform particle = GameMgr.LoadParticle("eatParticle", MakeFoodsMgr.mgr.transform, GameMgr.GetTouchWorldPos(), Vector2.one).transform;
                        // The local z is zeroed so the particle sits in its parent's plane rather
                        // than at the camera-derived depth.
                        particle.localPosition = new Vector3(particle.localPosition.x, particle.localPosition.y, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 判定在box上
    /// </summary>
    bool CheckTouch(Vector2 pos)
    {
        // Tests the touch's world point against the collider, so taps outside the box neither
        // erase nor advance progress.
        return box.OverlapPoint(pos);
    }
    #endregion
    #region 数据编辑器变动
    /// <summary>
    /// Lets external data move and resize the tappable area without touching the collider directly.
    /// </summary>
    public void SetBoxInfo(Vector2 offset, Vector2 size)
    {
        box.offset = offset;
        box.size = size;
    }
    #endregion
    #region 按钮点击
    //按钮点击事件
    public void BtnEvent_EatAgin()
    {
        // The order here puts the step back to its pre-eating state: the tip becomes
        // non-clickable, the canvas and checker are cleared, and the prompt image returns. _canEat
        // stays true, so taps keep working.
        eatTips.GetComponent<UnityEngine.UI.Button>().interactable = false;

        paint.ResetCanvas();
        checkEatOver.Reset();
        eatTips.gameObject.SetActive(true);
        eatTips.url = "LANVORO1082/Comm/tap_to_eat.png";
        _burp = false;
    }
    #endregion
}

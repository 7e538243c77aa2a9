/*
 * Runs the rate-us popup: it starts above the screen and drops in through GameMgr.ShowWinDropDown.
 * Each button asks the SDK to open rating, shows a small explanation panel, or closes. Closing
 * through ShowWin(false) hides the scene mask, clears GameMgr.isRateUsLoad and destroys the popup
 * 1.2 seconds later.
 */
using DG.Tweening;
using UnityEngine;

public class RateUSManager : MonoBehaviour {

    public Transform btnSure;
    public Transform btnYes;
    public Transform btnWhy;
    public Transform btnNotNow;

    public GameObject firstWin;
    public GameObject tipsWin;

    private Tweener _twShow;
    private GameObject mask;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// tipsWin starts at scale zero so ShowWinScale can grow it; the mask is the first child of
    /// MaskCanvas, which must exist before Start.
    /// </summary>
    private void Init()
    {
        gameObject.SetActive(true);
        transform.localPosition = new Vector3(0, 1200, 0);
        tipsWin.transform.localScale = Vector2.zero;
        mask = GameObject.Find("MaskCanvas").transform.GetChild(0).gameObject;
    }

    public void ShowWin(bool show = true)
    {
        GameMgr.ShowWinDropDown(transform, null, () =>
        {
            transform.DOLocalMoveY(1500, 1.2f);
        }, show);
        // The mask and flag are cleared as soon as the close is requested, while the object stays
        // 1.2 s so the hide animation can play.
        if (!show)
        {
            mask.SetActive(false);
            GameMgr.isRateUsLoad = false;
            Destroy(gameObject, 1.2f);
        }

    }

    #region  buttonEvent
    public void BtnEvent_Sure()
    {
        GameMgr.BtnOnClickAnimation(btnSure, true);
        MusicMgr.BtnOnclickAudio();
        ShowWin(false);
        GameMgr.Log("确认");
        PluginManager.Instance.internalSDk.rateUs();
    }

    public void BtnEvent_Yes()
    {
        GameMgr.BtnOnClickAnimation(btnYes, true);
        MusicMgr.BtnOnclickAudio();
        PluginManager.Instance.internalSDk.rateUs();
        // Rating is requested first, then the tips panel shrinks and the popup closes only when
        // that shrink reports completion.
        GameMgr.ShowWinScale(tipsWin.transform, () =>
        {
            ShowWin(false);
        }, false);


    }
    public void BtnEvent_Why()
    {
        GameMgr.BtnOnClickAnimation(btnWhy, true);
        MusicMgr.BtnOnclickAudio();
        GameMgr.ShowWinScale(tipsWin.transform);

    }
    public void BtnEvent_NotNow()
    {
        GameMgr.BtnOnClickAnimation(btnNotNow, true);
        MusicMgr.BtnOnclickAudio();
        // Same close sequence as BtnEvent_Yes, without asking for a rating.
        GameMgr.ShowWinScale(tipsWin.transform, () =>
        {
            ShowWin(false);
        }, false);
        GameMgr.Log("暂不");
    }
    #endregion
}

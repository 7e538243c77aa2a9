/*
 * Drives the home screen. Awake may hide the launch picture and notifies the Android activity.
 * Start plays the bouncing logo, and when the logo lands the play button is revealed and starts to
 * pulse. Pressing play, unless GameMgr.btnProtect blocks it, plays sounds and particles and then
 * switches to SelectPage after a delay. The Store and Rate Us buttons turn on mask_1 and load
 * their panels under tipsRoot through GameMgr, while the privacy button opens a web page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class HomePage : MonoBehaviour {

    public GameObject mask_1;
    public Transform logo;
    public Transform tipsRoot;
    public Button btnPlay;
    public Button btnStore;
    public Button btnRateUs;
    public Button btnPrivacy;
    public MoreGameButton btnMoreGame;

    private string iosPrivacyUrl = "https://www.studio.example/privacy/";
    private string androidPrivacyUrl = "https://www.studio.example/privacy/";
    /// <summary>
    /// 更多游戏图标位置调整
    /// </summary>
    private Vector3 iconPos = new Vector3(0, 17, 0);

    public void SendEnterGame()
    {
        // Calls the activity's sendEnterGame method through the Unity Android bridge, so other
        // platforms skip it.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("sendEnterGame");
        }
    }

    #region Acitibity

    private void Awake()
    {
        if (GameMgr._showHomeLaunchPic)
        {
            LaunchPic launcher = GameObject.Find("LaunchPic").GetComponent<LaunchPic>();
            launcher.ShowPicWithNoAds();

            // The hide coroutine starts only if ShowPicWithNoAds left the picture active.
            if (launcher.pic.activeSelf)
            {
                StartCoroutine(launcher.HideLuanchPic());
            }
        }
        SendEnterGame();
    }

    private void Start()
    {
        ModuleManager.Instance.EnterModule("food1.0_home");
        PlayLogo();
        // Clears the guard that BtnEvent_Play checks, so play works on a fresh home screen.
        GameMgr.btnProtect = false;
        MusicMgr.PlayBGM("Fun energetic");

        // The more-game icon is moved one second after Start, not at once.
        StartCoroutine(GameMgr.DelayAction(1, () =>
        {
            SetMoreGameBtn();
        }));
    }

    private void SetMoreGameBtn()
    {
        // Without this check GetChild(0) would throw on a button that has no icon child.
        if (btnMoreGame.transform.childCount > 0)
        {
            btnMoreGame.transform.GetChild(0).localPosition = iconPos;
        }
    }

    private void Update()
    {


    }
    #endregion Acitibity

    #region Function
    /// <summary>
    /// Logo动画
    /// </summary>
    private void PlayLogo()
    {
        // After 0.5 s the logo drops to y=427 over 1.25 s with a bounce, and the music starts at
        // the same moment.
        Tweener t = logo.DOLocalMoveY(427, 1.25f).SetDelay(0.5f);
        t.SetEase(Ease.OutBounce);
        t.OnStart(() =>
        {
            MusicMgr.PlayOnceM("Foodie Travel The World");
        });
        t.OnComplete(() =>
        {
            // After a 1.25 s pause the logo bobs forever between y=427 and y=475, 0.85 s each way.
            logo.DOLocalMoveY(475, 0.85f).SetDelay(1.25f).SetLoops(-1, LoopType.Yoyo);
            ShowBtnPlay();
        });
    }
    /// <summary>
    /// 显示游戏按钮
    /// </summary>
    private void ShowBtnPlay()
    {
        // The button stays unclickable until it has grown to full scale, 1.75 s after the logo
        // lands, and then it pulses between 1 and 1.25.
        btnPlay.interactable = false;
        Tweener t = btnPlay.transform.DOScale(Vector2.one, 0.5f).SetDelay(1.25f);
        t.OnComplete(() =>
        {
            btnPlay.interactable = true;
            btnPlay.transform.DOScale(new Vector2(1.25f, 1.25f), 0.85f).SetDelay(1.25f).SetLoops(-1, LoopType.Yoyo);
        });
    }
    /// <summary>
    /// 切换场景
    /// </summary>
    /// <returns></returns>
    IEnumerator DelayChangeScene(float t)
    {
        // The phone button flag is cleared before the wait and the other flags just before the
        // scene load.
        GameMgr._showPhoneBtn = false;
        yield return new WaitForSeconds(t);
        GameMgr.setMapPlantPos = false;
        GameMgr._showMapAds = false;
        GameMgr.ChangeScene("SelectPage");
    }
    #endregion Function

    #region ButtonEvent

    public void BtnEvent_Play()
    {
        // The button is disabled at once, so a double tap cannot start two scene changes.
        btnPlay.interactable = false;
        if (!GameMgr.btnProtect)
        {
            MusicMgr.PlayOnceM("Shop door bell");
            MusicMgr.PlayOnceM("Let's play", 0.5f);
            // Starts GameMgr.SetBtnCanBeClick with 5; the scene change follows 1.85 s later.
            StartCoroutine(GameMgr.SetBtnCanBeClick(5));
            MusicMgr.PlayOnceM("bling");
            btnPlay.transform.GetChild(0).GetComponent<Particle2DUGUI>().Play();
            StartCoroutine(DelayChangeScene(1.85f));
            return;
        }

    }


    public void BtnEvent_Store()
    {
        GameMgr.Log("点击了商店");
        mask_1.SetActive(true);
        GameMgr.BtnOnClickAnimation(btnStore.transform, true);
        MusicMgr.BtnOnclickAudio("CALTARIO/Sound/OnceM/Click button");
        // Opens the shop starting at y=1200, the same position that ShopManager.Init assigns.
        GameMgr.LoadShop(tipsRoot, new Vector3(0, 1200, 0), Vector3.one);
    }


    public void BtnEvent_RateUS()
    {
        GameMgr.Log("点击了RateUS");
        mask_1.SetActive(true);
        GameMgr.BtnOnClickAnimation(btnRateUs.transform, true);
        MusicMgr.BtnOnclickAudio("CALTARIO/Sound/OnceM/Click button");
        GameMgr.LoadRateUs(tipsRoot, new Vector3(0, 1200, 0), Vector3.one);
    }

    public void BtnEvent_PrivacyPolicy()
    {
        GameMgr.Log("点击了PrivacyPolicy");
        GameMgr.BtnOnClickAnimation(btnPrivacy.transform, true);
        MusicMgr.BtnOnclickAudio("CALTARIO/Sound/OnceM/Click button");
        Application.OpenURL(androidPrivacyUrl);
    }

    #endregion ButtonEvent

}

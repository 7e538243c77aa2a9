/*
 * Scene manager for the food-making screen, reachable through the static mgr set in Awake. On
 * start it enters the module, plays background music for GameMgr.foodID and may trigger the lock
 * item once. It offers the hand prompts that step scripts show and hide. It also runs the Home
 * button flow, which pauses eating while its confirmation is open and then either leaves for
 * SelectPage or resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class MakeFoodsMgr : MonoBehaviour
{
    public static MakeFoodsMgr mgr;
    public Transform Mask_Tips;
    public TipsManager tips;
    public Transform handClick;
    public Transform handMove;
    public Transform handSelect;
    public Transform btnHome;
    public LockItem foodLock;
    public GameObject[] foods = new GameObject[5];
    private bool _firstEnter = true;
    void Awake()
    {
        // Set in Awake so that other scripts can use mgr from their own Start.
        mgr = this;
        LaunchPic lun = GameObject.Find("LaunchPic").GetComponent<LaunchPic>();
        // When the launch picture component is found, it is shown without ads, and it is hidden
        // again through a coroutine if its picture is active.
        if (lun != null)
        {
            lun.ShowPicWithNoAds();
            if (lun.pic.activeSelf)
                StartCoroutine(lun.HideLuanchPic());
        }
    }

    void Start()
    {
        ModuleManager.Instance.EnterModule(GameMgr.moudleName, false);
        PlayBGM();
        foodLock.id = GameMgr.foodID;
        // Only when CheckUnlockState returns true is the lock's click run, after 1.5 s.
        if (_firstEnter && foodLock.CheckUnlockState())
        {
            _firstEnter = false;
            StartCoroutine(GameMgr.DelayAction(1.5f, delegate ()
            {
                foodLock.OnClick();
            }));
        }
    }

    void Update()
    {
    }

    private void PlayBGM()
    {
        // Foods 0 to 4 each have a track; any other id starts no music here.
        if (GameMgr.foodID == 0)
        {
            MusicMgr.PlayBGM("Jazz piano swing", 1.0f);
        }
        else if (GameMgr.foodID == 1)
        {
            MusicMgr.PlayBGM("West Side Spanish Flavor", 1.0f);
        }
        else if (GameMgr.foodID == 2)
        {
            MusicMgr.PlayBGM("Comedy", 1.0f);
        }
        else if (GameMgr.foodID == 3)
        {
            MusicMgr.PlayBGM("Chinese New Year 3", 1.0f);
        }
        else if (GameMgr.foodID == 4)
        {
            MusicMgr.PlayBGM("Japan", 1.0f);
        }
    }

    public void HandPromptClick(Vector2 pos)
    {
        handClick.gameObject.SetActive(true);
        handClick.localPosition = pos;
    }

    public void HandPromptMove(Vector2 start, Vector2 end, LoopType type = LoopType.Restart)
    {
        // Loops set to -1 never end on their own, so they run until this call or HideHandMove
        // kills them.
        handMove.DOKill();
        handMove.gameObject.SetActive(true);
        handMove.localPosition = start;
        handMove.DOLocalMove(end, 1.5f).SetLoops(-1, type);
    }

    public void HandPromptSelect(Vector2 pos, float start, float end, LoopType type = LoopType.Yoyo)
    {
        // As in HandPromptMove, the old loop is killed so a second one does not stack on the hand.
        handSelect.DOKill();
        handSelect.gameObject.SetActive(true);
        handSelect.localPosition = pos;
        handSelect.localEulerAngles = new Vector3(0, 0, start);
        handSelect.DOLocalRotate(new Vector3(0, 0, end), 1.5f).SetLoops(-1, type);
    }

    public void HideHandClick()
    {
        handClick.gameObject.SetActive(false);
    }

    public void HideHandSelect()
    {
        handSelect.DOKill();
        handSelect.gameObject.SetActive(false);
    }
    public void HideHandMove()
    {
        handMove.DOKill();
        handMove.gameObject.SetActive(false);
    }

    public void ShowTips(string s, UnityAction ok, UnityAction cancle)
    {
        Mask_Tips.gameObject.SetActive(true);
        tips.InitTips(s, null, null, ok, cancle);
        tips.ShowTips(true);
    }

    public void HideBlakMask()
    {
        Mask_Tips.gameObject.SetActive(false);
    }

    public void Btnevent_Home()
    {
        MusicMgr.PlayOnceM("Click button", 0, 1);
        // Eating is paused while the dialog is open; the cancel callback resumes it only if paint
        // is still active.
        if (EatFoodMgr.mgr.paint.gameObject.activeSelf)
        {
            EatFoodMgr.mgr._canEat = false;
        }
        ShowTips(TipsManager.backToSelectPage, delegate() {
            Mask_Tips.gameObject.SetActive(false);
            GameMgr.setMapPlantPos = true;
            // The phone button is shown on the select page only when at least one photo was
            // recorded.
            GameMgr._showPhoneBtn = GameMgr.photos.Count > 0;
            GameMgr._showMapAds = true;
            GameMgr.ChangeScene("SelectPage");
        },delegate() {
            if (EatFoodMgr.mgr.paint.gameObject.activeSelf)
            {
                EatFoodMgr.mgr._canEat = true;
            }
            Mask_Tips.gameObject.SetActive(false);
        }
        );
    }
}

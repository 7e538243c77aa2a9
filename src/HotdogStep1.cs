/*
 * Runs the first hot-dog step. The player drags three sausages onto the grill and must collect
 * each one while it is cooked. Update ticks every 0.5 s, and each tick flips the grilling sausages
 * and advances a per-sausage counter. CheckRoast maps that counter to a sprite: the sausage is
 * ready at tick 20 (10 s), spoils at 35, and at 40 it burns and returns to the plate. Each
 * sausage's name is its index into the arrays, and collecting all three shows the Next button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

public class HotdogStep1 : MonoBehaviour
{

    public UGUISpriteAnimation spAnimi;
    public Transform dogRoot;          //装热狗的父物体
    public Transform plate1;                //移动板1（载物）
    public Transform plate2;                //移动板2（按钮）
    public UGUIDrag[] dragDog;              //热狗拖拽脚本
    public CheckTrigger[] checkDog;         //热狗检测脚本
    public GameObject[] dogOk;              //热狗成功对应的热狗图片        
    public Button btnNext;                  //下一步按钮

    /// <summary>
    /// Plate positions, indexed by sausage name, used when a burnt sausage is put back.
    /// </summary>
    Vector2[] dogOldPos = new Vector2[] { new Vector2(0, 50), new Vector2(0, 6), new Vector2(0, -23.5f) };       //热狗原位置
    /// <summary>
    /// Grill positions, indexed by sausage name.
    /// </summary>
    Vector2[] dogPos1 = new Vector2[] { new Vector2(0, 66), new Vector2(0, -2), new Vector2(0, -70) };

    UGUIDrag curDrag;                 //当前拖拽的脚本
    bool[] _roastOK = new bool[3];    //这个热狗是否烤好
    /// <summary>
    /// Starts at 0.5 so that the very first Update fires a tick.
    /// </summary>
    float _fps = 0.5f;                //热狗动画1秒钟有2帧动画
    bool _playDogAnimi;               //当前是否播放热狗烤制的动画
    int _completeCount;               //统计已经烤完的热狗
    /// <summary>
    /// -1 means not grilling; from 0 the value grows by one per 0.5 s tick.
    /// </summary>
    int[] _roastCount = new int[] { -1, -1, -1 };    //热狗烤的时间的计时器

    void Start()
    {
        AddEvent();
        Enter();
    }

    void Update()
    {
        //FPS计算
        _fps += Time.deltaTime;
        if (_fps >= 0.5f)
        {
            _fps = 0;
            DogAnimiChange(_playDogAnimi);
        }
    }

    #region Function
    void AddEvent()
    {
        // Expects at least three entries in both dragDog and checkDog.
        for (int i = 0; i < 3; i++)
        {
            dragDog[i].OnBeginDragAction += OnDogBeginDrag;
            checkDog[i].OnTriggerEnterAction += OnDogEnterTrigger;
        }
    }

    void Enter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        // Plate1 slides to x=-232 over 1 s before the hand prompt appears; plate2 follows after 1
        // s.
        plate1.DOLocalMoveX(-232, 1).OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Firstly, we need to grill 3 hot dogs");
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-140, 168), new Vector2(100, -140), LoopType.Restart);
            MusicMgr.PlayLoopM("Fire loop 2", true);
        });
        plate2.DOLocalMoveX(229, 1).SetDelay(1);
    }

    void RoastDog(Transform t)
    {
        t.parent = dogRoot;
        // The name must parse as 0, 1 or 2; any other name throws or runs past the arrays.
        int count = int.Parse(t.name);
        t.localPosition = dogPos1[count];
        StartCoroutine(GameMgr.SetImgNativeSize(t,0.1f));
        _playDogAnimi = true;
        // Setting 0 starts this sausage's timing in DogAnimiChange.
        _roastCount[count] = 0;
        spAnimi.Play();
    }

    void DogAnimiChange(bool play)
    {
        if (play)
        {
            //热狗动画翻转
            for (int i = 0; i < dogRoot.childCount; i++)
            {
                // Any scale other than exactly 1 flips back to 1.
                if (dogRoot.GetChild(i).localScale.y == 1)
                {
                    dogRoot.GetChild(i).localScale = new Vector2(1, -1);
                }
                else
                {
                    dogRoot.GetChild(i).localScale = new Vector2(1, 1);
                }
            }
            //烤制计时
            for (int i = 0; i < 3; i++)
            {
                if (_roastCount[i] != -1)
                {
                    _roastCount[i] += 1;
                    GameMgr.Log("idx "+i+"count "+ _roastCount[i]);
                    CheckRoast(_roastCount[i], i);

                }
            }
        }
    }

    void CheckRoast(int count,int idx)
    {
        // At 0.5 s per tick: 2 = 1 s, 8 = 4 s, 12 = 6 s, 20 = 10 s ready, 35 = 17.5 s spoiled, 40
        // = 20 s burnt.
        if (count == 2)
        {
            dragDog[idx].GetComponent<DynamicAsset>().url = "CALTARIO/MakeFood/HotDog/Step1/sausage2.png";

        }
        else if (count == 8)
        {
            dragDog[idx].GetComponent<DynamicAsset>().url = "CALTARIO/MakeFood/HotDog/Step1/sausage3.png";

        }
        else if (count == 12)
        {
            dragDog[idx].GetComponent<DynamicAsset>().url = "CALTARIO/MakeFood/HotDog/Step1/sausage4.png";

        }
        else if (count == 20)
        {
            StartCoroutine(MusicMgr.PlayOnceMProtect("Ding"));

            dragDog[idx].GetComponent<DynamicAsset>().url = "CALTARIO/MakeFood/HotDog/Step1/sausage5_ok.png";
            dragDog[idx].transform.localScale = new Vector2(1, 1);
            dragDog[idx].transform.GetChild(0).GetComponent<Particle2DUGUI>().Play();
            // Re-enables dragging, which was turned off on entering the grill, so the ready
            // sausage can be picked up.
            dragDog[idx].enabled = true;
            GameMgr.SetRaycastTarget(dragDog[idx].transform, true);
            _roastOK[idx] = true;
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(210, -297));
        }
        else if (count == 35)
        {
          
            dragDog[idx].GetComponent<DynamicAsset>().url = "CALTARIO/MakeFood/HotDog/Step1/sausage6.png";
            // Past tick 35 the sausage can no longer be collected.
            dragDog[idx].enabled = false;
            GameMgr.SetRaycastTarget(dragDog[idx].transform, false);
            _roastOK[idx] = false;
        }
        else if (count == 38)
        {
            dragDog[idx].GetComponent<DynamicAsset>().url = "CALTARIO/MakeFood/HotDog/Step1/sausage7.png";
        }
        else if (count == 40)
        {         
            dragDog[idx].GetComponent<DynamicAsset>().url = "CALTARIO/MakeFood/HotDog/Step1/sausage8.png";
            dragDog[idx].transform.GetChild(1).GetComponent<Particle2DUGUI>().Play();
            StartCoroutine(MusicMgr.PlayOnceMProtect("Oops! The sausage is burnt"));
            // 1.5 s later the sausage goes back to plate1. Its trigger flag is cleared and its
            // counter is set to -1, so it can be grilled again.
            StartCoroutine(GameMgr.DelayAction(1.5f,()=> {
                //第一阶段烤焦也会有个爆炸的动作
                MusicMgr.PlayOnceM("Small explosion");
                dragDog[idx].GetComponent<DynamicAsset>().url = "CALTARIO/MakeFood/HotDog/Step1/sausage1.png";
                dragDog[idx].transform.parent = plate1;
                dragDog[idx].transform.localPosition = dogOldPos[idx];
                dragDog[idx].GetComponent<RectTransform>().sizeDelta = new Vector2(246, 52);
                dragDog[idx].transform.GetChild(1).GetComponent<Particle2DUGUI>().Stop(false);
                dragDog[idx].enabled = true;
                GameMgr.SetRaycastTarget(dragDog[idx].transform, true);
                dragDog[idx].GetComponent<CheckTrigger>().IsOnTriggerEnter = false;
                _roastCount[idx] = -1;
            }));
        }
    }
    #endregion Function

    #region ButtonEvent

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        MusicMgr.StopLoopM("Fire loop 2");
        HotDogMgr.mgr.step[1].SetActive(true);
        gameObject.SetActive(false);
    }
    #endregion ButtonEvent

    #region Callback

    void OnDogBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        MusicMgr.PlayOnceM("Drag corn");
        MakeFoodsMgr.mgr.HideHandMove();
        curDrag = drag;
        // A ready sausage is collected as soon as its drag begins; it is hidden and its dogOk
        // image is shown.
        int idx = int.Parse(drag.transform.name);
        if (_roastOK[idx])
        {
            MakeFoodsMgr.mgr.HideHandClick();
            MusicMgr.PlayOnceM("Bread fall");
            MusicMgr.PlayRandM(MusicMgr.randAudio);
            // Stops this sausage's timer, so it can never reach the burnt stage.
            _roastCount[idx] = -1;
            drag.releaseAutoBack = false;
            drag.gameObject.SetActive(false);
            dogOk[idx].SetActive(true);
            _completeCount += 1;
            // The third collection stops the grill animation and shows Next.
            if (_completeCount >= 3) 
            {
                GameMgr.Log("完成");
                spAnimi.Stop();
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1, 1, true);
                btnNext.gameObject.SetActive(true);
            }
        }
    }

    void OnDogEnterTrigger(Collider2D coll)
    {
        // Relies on curDrag, which OnDogBeginDrag sets. Once a sausage has entered, later entries
        // are ignored.
        if (!curDrag.GetComponent<CheckTrigger>().IsOnTriggerEnter)
        {
            MusicMgr.PlayOnceM("Bread fall");
            MusicMgr.PlayRandM(MusicMgr.randAudio);
            // Sounds play on any collider entry, but grilling starts only on the grill tag and
            // only for a sausage that is not already ready.
            if (coll.transform.CompareTag("dogMechine") && !_roastOK[int.Parse(curDrag.transform.name)])
            {
                curDrag.GetComponent<CheckTrigger>().IsOnTriggerEnter = true;
                curDrag.enabled = false;
                RoastDog(curDrag.transform);
            }
        }
    }

    #endregion Callback
}

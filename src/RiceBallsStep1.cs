/*
 * Runs the juice-choosing rice-ball step: Start caches each bowl's images from bowlRoot's
 * children, then slides the scroll list in. Picking a bowl stores its index in
 * RiceBallsMgr.mgr._juice, lifts the bowl out of the list to a pour point, swaps in pouring
 * images, fades in the drip, recolors the food, then restores the bowl and returns it. _isFall
 * blocks new picks while any animation runs.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RiceBallsStep1 : MonoBehaviour
{
    public ScrollRect sr;
    public DynamicAsset food;
    public DynamicAsset juice;
    public Transform bowlRoot;
    public GameObject btnNext;

    private Transform curBowl;
    private bool _setMenu;

    private Vector2 oldPos;

    /// <summary>
    /// Starts at -1 so the first pick of any bowl differs from it.
    /// </summary>
    private int _bowlIdx = -1;
    /// <summary>
    /// Starts true, so picks are ignored until the intro slide finishes.
    /// </summary>
    private bool _isFall = true;

    private DynamicAsset[] bowlJuice = new DynamicAsset[6];
    private DynamicAsset[] bowlDown = new DynamicAsset[6];
    private DynamicAsset[] bowlUp = new DynamicAsset[6];
    private DynamicAsset[] fallJuice = new DynamicAsset[6];
	
	void Start () 
    {
        Init();

        SREnter(); 
	}

	void Update ()
    {
		
	}

    /// <summary>
    /// Each of the first six children of bowlRoot must have three children in this order: juice,
    /// falling stream, upper rim.
    /// </summary>
    void Init()
    {
        for (int i = 0; i < 6; i++)
        {
            Transform tran = bowlRoot.GetChild(i);
            bowlDown[i] = tran.GetComponent<DynamicAsset>();
            bowlJuice[i] = tran.GetChild(0).GetComponent<DynamicAsset>();
            fallJuice[i] = tran.GetChild(1).GetComponent<DynamicAsset>();
            bowlUp[i] = tran.GetChild(2).GetComponent<DynamicAsset>();
        }
    }

    void SREnter()
    {
        MusicMgr.PlayOnceM("Slide the sight");
        MusicMgr.PlayOnceM("Wow So many flavors");
        sr.enabled = false;
        sr.transform.DOLocalMoveY(277, 1).OnComplete(() => 
        {
            sr.content.DOLocalMoveX(216, 0.5f).OnComplete(() => 
            {
                sr.enabled = true;
                _isFall = false;
                MakeFoodsMgr.mgr.HandPromptClick(new Vector2(198, 190));
                btnNext.gameObject.SetActive(true);
            });
        });
    }

    /// <summary>
    /// Reparenting keeps the world position, so the bowl leaves the scroll content in place, and
    /// the scroll is disabled until it is back.
    /// </summary>
    void PlayJuice()
    {
        sr.enabled = false;
        curBowl.parent = this.transform;

        curBowl.DOLocalMove(new Vector2(94, 99), 0.85f).OnComplete(() => 
        {
            bowlDown[_bowlIdx].url = "LANVORO1082/MakeFood/RiceBalls/Step1/Color/1/down.png";
            StartCoroutine(GameMgr.SetImgNativeSize(bowlDown[_bowlIdx].transform, 0.1f));
            bowlUp[_bowlIdx].url = "LANVORO1082/MakeFood/RiceBalls/Step1/Color/1/up.png";
            StartCoroutine(GameMgr.SetImgNativeSize(bowlUp[_bowlIdx].transform, 0.1f));
            bowlJuice[_bowlIdx].url = "LANVORO1082/MakeFood/RiceBalls/Step1/Color/1/" + _bowlIdx + ".png";
            StartCoroutine(GameMgr.SetImgNativeSize(bowlJuice[_bowlIdx].transform, 0.1f));

            MusicMgr.PlayOnceM("Water drop");
            // The stream grows to a y scale of 1.5 and is later collapsed to 0 to hide it; for
            // example, bowl 3 uses "drip3.png" and food image "3.png".
            fallJuice[_bowlIdx].transform.DOScaleY(1.5f, 0.5f).SetDelay(0.25f);
            juice.url = "LANVORO1082/MakeFood/RiceBalls/Step1/Color/2/drip" + _bowlIdx + ".png";
            juice.GetComponent<Image>().DOFade(1, 2).SetDelay(1).OnComplete(() => 
            {
                fallJuice[_bowlIdx].transform.localScale = new Vector2(1,0);
                food.url = "LANVORO1082/MakeFood/RiceBalls/Step1/" + _bowlIdx + ".png";
                juice.GetComponent<Image>().DOFade(0, 0.25f);

                // The menu flag is set only after the first pour.
                if (!_setMenu)
                {
                    _setMenu = true;
                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list4, 0, true);
                }

                bowlDown[_bowlIdx].url = "LANVORO1082/MakeFood/RiceBalls/Step1/Color/0/down.png";
                StartCoroutine(GameMgr.SetImgNativeSize(bowlDown[_bowlIdx].transform, 0.1f));
                bowlUp[_bowlIdx].url = "LANVORO1082/MakeFood/RiceBalls/Step1/Color/0/up.png";
                StartCoroutine(GameMgr.SetImgNativeSize(bowlUp[_bowlIdx].transform, 0.1f));
                bowlJuice[_bowlIdx].url = "LANVORO1082/MakeFood/RiceBalls/Step1/Color/0/" + _bowlIdx + ".png";
                StartCoroutine(GameMgr.SetImgNativeSize(bowlJuice[_bowlIdx].transform, 0.1f));

                // The bowl goes back under bowlRoot before the tween, because oldPos is a local
                // position under bowlRoot.
                curBowl.parent = bowlRoot;
                curBowl.DOLocalMove(oldPos, 0.85f).OnComplete(() => 
                {
                    sr.enabled = true;
                    _isFall = false;
                });
            });
        });
    }

    public void BtnEvent_SelJuice(int id)
    {
        MusicMgr.PlayOnceM("Click button");
        MakeFoodsMgr.mgr.HideHandClick();

        // Re-picking the same bowl or clicking during a pour does nothing.
        if (_isFall || id == _bowlIdx)
        {
            return;
        }

        RiceBallsMgr.mgr._juice = id;

        _bowlIdx = id;
        _isFall = true;
        curBowl = bowlDown[id].transform;
        oldPos = curBowl.localPosition;
        PlayJuice();
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        RiceBallsMgr.mgr.steps[1].SetActive(true);
        gameObject.SetActive(false);
    }
}

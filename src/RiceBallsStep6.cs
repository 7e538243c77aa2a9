/*
 * Rice balls are rolled in flour here. Four balls tween to fixed spots with staggered delays, then
 * a flour animation runs and the balls become tappable. Each tap disables that ball and shakes and
 * spins it for 1 s while smoke plays. On its fifth tap the ball's picture changes and it stays
 * disabled. When all four have five taps, a sound plays once, the next button shows and a menu
 * flag is set once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RiceBallsStep6 : MonoBehaviour
{
    public Transform plate;
    public Transform foodRoot;
    public Transform smokeRoot;
    public Transform flourDown;
    public Transform flour2;
    public Transform flour3;
    public DynamicAsset flour;
    public DynamicAsset[] foods;
    public DOTweenAnimation[] smokes;
    public GameObject btnNext;

    Transform curFood;
    /// <summary>
    /// Entry i is the resting spot for ball i, matching the numeric name parsed in BtnEvent_Food.
    /// </summary>
    Vector2[] endPos = new Vector2[] { new Vector2(28, 90), new Vector2(137, 5), new Vector2(-167, 16), new Vector2(-31, -26) };
    /// <summary>
    /// Filled in FoodDropDown from the Button component on each ball.
    /// </summary>
    Button[] btnFoods = new Button[4];
    bool _setMenu;
    bool _playOnce;
    /// <summary>
    /// Taps per ball, where 5 means the ball is done.
    /// </summary>
    int[] _clickCount = new int[4];
    int _idx;

    void Start()
    {
        FoodDropDown();
    }

    void Update()
    {
    }

    void FoodDropDown()
    {
        MusicMgr.PlayLoopM("Fall down", true);

        for (int i = 0; i < 4; i++)
        {
            btnFoods[i] = foods[i].GetComponent<Button>();
            btnFoods[i].interactable = false;

            foods[i].url = "MLABS1082/MakeFood/RiceBalls/Step6_7/1/" + RiceBallsMgr.mgr._juice + ".png";
            // The delays are 0, 0.1, 0.2 and 0.3 s, so the last ball lands at 1.3 s, after the 1 s
            // DelayAction below has fired.
            foods[i].transform.DOLocalMove(endPos[i], 1).SetDelay(.1f * i);
        }

        StartCoroutine(GameMgr.DelayAction(1, () =>
        {
            MusicMgr.StopLoopM("Fall down");
            FlourAnimi();
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(111, -226));
        }));
    }

    void FlourAnimi()
    {
        flour2.DOScaleY(1, .5f).OnComplete(() =>
        {
            flour2.gameObject.SetActive(false);
        });
        flour3.DOScaleY(1, .5f).OnComplete(() =>
        {
            flour3.gameObject.SetActive(false);
        });
        // The balls become tappable only once the fade has finished.
        flourDown.GetComponent<Image>().DOFade(1, .5f).OnComplete(() =>
        {
            for (int i = 0; i < 4; i++)
            {
                btnFoods[i].interactable = true;
            }
        });
    }

    void FoodAnimi()
    {
        // Kills any running shake on this ball so repeated taps don't stack tweens on top of each
        // other, and puts it back at rest so the new shake does not start from an offset.
        curFood.DOKill();
        curFood.localPosition = endPos[_idx];
        curFood.localEulerAngles = Vector3.zero;

        SmokeAnimi(true);
        // The integer Random.Range leaves out its upper bound, so the offset is from -10 to 9.
        curFood.DOLocalMoveX(curFood.localPosition.x + Random.Range(-10, 10), .25f).SetLoops(4, LoopType.Yoyo);
        // Four yoyo loops of 0.25 s last 1 s; at the end every ball still short of five taps can
        // be tapped again.
        curFood.DOLocalRotate(new Vector3(0, 0, Random.Range(-180, 360)), .25f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
        {
            for (int i = 0; i < 4; i++)
            {
                // Ends at the same time as the shake above, since both tweens run four 0.25 s
                // loops.
                btnFoods[i].interactable = _clickCount[i] < 5;
            }
            SmokeAnimi(false);

            if (CheckFood())
            {
                if (!_playOnce)
                {
                    _playOnce = true;
                    MusicMgr.PlayOnceM("Well done");
                }
                GameMgr.Log("OK");

                btnNext.gameObject.SetActive(true);

                if (!_setMenu)
                {
                    _setMenu = true;
                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list4, 3, true);
                }
            }
        });

        // Counted right away, not after the shake, so the fifth tap disables the button and the
        // re-enable above leaves it off.
        _clickCount[_idx]++;
        if (_clickCount[_idx] == 5)
        {
            foods[_idx].url = "MLABS1082/MakeFood/RiceBalls/Step6_7/2/" + RiceBallsMgr.mgr._juice + ".png";
            btnFoods[_idx].interactable = false;
        }
    }

    void SmokeAnimi(bool play)
    {
        // The root is switched on for each call, and on stop it is switched off once the tweens
        // are paused.
        smokeRoot.gameObject.SetActive(true);
        // The fixed bound of 5 needs smokes to have at least five entries.
        for (int i = 0; i < 5; i++)
        {
            if (play)
            {
                smokes[i].DOPlay();
            }
            else
            {
                smokes[i].DOPause();
                smokeRoot.gameObject.SetActive(false);
            }
        }
    }

    bool CheckFood()
    {
        bool ok = true;
        for (int i = 0; i < 4; i++)
        {
            // Stops at the first ball with fewer than five taps.
            if (_clickCount[i] < 5)
            {
                ok = false;
                break;
            }
        }
        return ok;
    }

    public void BtnEvent_Food(Transform t)
    {
        MusicMgr.PlayOnceM("Rolling");
        // The tapped ball is disabled at once and turned back on by the shake's completion while
        // it still has fewer than five taps.
        t.GetComponent<Button>().interactable = false;

        MakeFoodsMgr.mgr.HideHandClick();
        // The ball's name must parse as its index into endPos, foods and _clickCount.
        _idx = int.Parse(t.name);
        curFood = t;
        FoodAnimi();
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        btnNext.SetActive(false);
        // Hands over to the element at index 6 of steps and then hides this step.
        RiceBallsMgr.mgr.steps[6].SetActive(true);
        this.gameObject.SetActive(false);
    }
}

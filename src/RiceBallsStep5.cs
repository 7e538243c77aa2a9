/*
 * Toppings are added to the rice balls here. A scroll view of sugar bowls slides in, and tapping a
 * sugar makes it jump onto the current food and enables that food's button. Each tap on the food
 * moves it one picture stage on, and on the second tap the sugar is reparented under the food.
 * After the third tap the food slides off, the next food appears and the sugar returns to its
 * bowl. _isPlay and _changing block sugar taps during animations, _foodCount indexes the current
 * food and _foodClick holds its stage.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RiceBallsStep5 : MonoBehaviour
{
    public ScrollRect sr;
    public DynamicAsset[] foods;
    public Button[] btnFoods;
    public Transform[] bowls;
    public Transform[] foodRoot;
    public Particle2DUGUI[] pList;
    public GameObject btnNext;

    Transform curSugar;
    bool _setMenu;
    bool _changing;
    /// <summary>
    /// Starts true so sugar taps are ignored until the scroll view has finished sliding in.
    /// </summary>
    bool _isPlay = true;
    int _sugarIdx;
    int _foodCount;
    int _foodClick;
    int _nextStep;

    void Start()
    {
        Init();
        SREnter();
    }

    void Update()
    {
    }

    void Init()
    {
        for (int i = 0; i < 4; i++)
        {
            foods[i].url = "MLABS1082/MakeFood/RiceBalls/Step5/1/" + RiceBallsMgr.mgr._juice + ".png";
            // Every food button starts off, and one is enabled only when a sugar lands on it.
            btnFoods[i].interactable = false;
        }
    }

    void SREnter()
    {
        MusicMgr.PlayOnceM("Slide the sight");

        // The scroll view is disabled while the tweens move it, so a user drag cannot fight them.
        sr.enabled = false;
        sr.transform.DOLocalMoveX(0, 1).OnComplete(() =>
        {
            sr.content.DOLocalMoveX(216, .5f).OnComplete(() =>
            {
                sr.enabled = true;
                MakeFoodsMgr.mgr.HandPromptClick(new Vector2(-150, 170));
                _isPlay = false;
            });
        });
    }

    void SugarJump()
    {
        _isPlay = true;
        // Reparenting to this step takes the sugar out of its bowl before the jump.
        curSugar.parent = this.transform;
        curSugar.DOLocalJump(new Vector2(-4, -166), 100, 1, .5f).OnComplete(() =>
        {
            _isPlay = false;
            // Turning off raycasts stops the sugar from being tapped while it sits on the food.
            GameMgr.SetRaycastTarget(curSugar, false);
            btnFoods[_foodCount].interactable = true;
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(170, -288));
        });
    }

    void SugarBack()
    {
        // Goes back to bowls[_sugarIdx], so a sugar's name must be the index of its bowl.
        curSugar.parent = bowls[_sugarIdx];
        curSugar.localPosition = new Vector2(0, 30);
        GameMgr.SetRaycastTarget(curSugar, true);
    }

    void FoodChange()
    {
        _changing = true;
        // Each call moves one stage on: 0 to 1 shows picture 2, 1 to 2 moves the sugar onto the
        // food and shows picture 3, and 2 to 3 shows picture 4 and slides the food out.
        if (_foodClick == 0)
        {
            foods[_foodCount].url = "MLABS1082/MakeFood/RiceBalls/Step5/2/" + RiceBallsMgr.mgr._juice + ".png";
            _foodClick = 1;
        }
        else if (_foodClick == 1)
        {
            curSugar.parent = foodRoot[_foodCount];
            // As the first sibling, the sugar is drawn behind the food's other children.
            curSugar.SetAsFirstSibling();
            foods[_foodCount].url = "MLABS1082/MakeFood/RiceBalls/Step5/3/" + RiceBallsMgr.mgr._juice + ".png";
            _foodClick = 2;
        }
        else if (_foodClick == 2)
        {
            foods[_foodCount].url = "MLABS1082/MakeFood/RiceBalls/Step5/4/" + RiceBallsMgr.mgr._juice + ".png";
            _foodClick = 3;

            // Index 3 is the last food, so instead of bringing the next food in it sets _nextStep
            // to 1 and slides the scroll view away.
            if (_foodCount == 3)
            {
                foodRoot[_foodCount].DOLocalMoveX(-800, 1).SetDelay(1).OnComplete(() =>
                {
                    btnNext.SetActive(true);
                    _nextStep = 1;

                    sr.transform.DOLocalMoveX(-1200, 1);
                });
            }
            else
            {
                foodRoot[_foodCount].DOLocalMoveX(-800, 1).SetDelay(1).OnComplete(() =>
                {
                    sr.enabled = true;
                    _isPlay = false;
                    btnFoods[_foodCount].interactable = false;
                    _foodClick = 0;
                    // Incremented before foods[_foodCount] is shown, so the next food appears,
                    // while SugarBack still uses the old _sugarIdx to return the used sugar.
                    _foodCount++;
                    GameMgr.Log("_foodCount:" + _foodCount);
                    foods[_foodCount].gameObject.SetActive(true);
                    SugarBack();
                    // Cleared only on this path, so once the last food has been tapped, sugar taps
                    // stay blocked.
                    _changing = false;
                });
            }
        }
    }

    public void BtnEvent_Sugar(Transform t)
    {
        MusicMgr.PlayOnceM("Click button");

        // _changing is set at the first food tap, so no other sugar can be picked until that food
        // has slid out.
        if (_isPlay || _changing)
            return;
        MakeFoodsMgr.mgr.HideHandClick();

        // A sugar already waiting on the food goes back to its bowl before the new one jumps.
        if (curSugar != null)
        {
            SugarBack();
        }

        // The tapped sugar's name must parse as an integer bowl index.
        _sugarIdx = int.Parse(t.name);
        curSugar = t;

        SugarJump();

        if (!_setMenu)
        {
            _setMenu = true;
            // Sets the flag at index 2 of list4 once, on the first sugar picked.
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list4, 2, true);
        }
    }

    public void BtnEvent_Food()
    {
        MusicMgr.PlayOnceM("Magic effect");
        MusicMgr.PlayRandM(new string[] { "Oh yeah", "Fabulous", "Good" });

        MakeFoodsMgr.mgr.HideHandClick();
        FoodChange();
        // FoodChange only raises _foodCount in a delayed callback, so this still plays the
        // particle for the food that was tapped.
        pList[_foodCount].Play();
        btnFoods[_foodCount].interactable = false;

        // Short 0.25 s lockout against double taps; the button comes back only while the ball
        // still has a stage to go, so a finished ball sliding out takes no more taps.
        StartCoroutine(GameMgr.DelayAction(.25f, () =>
        {
            btnFoods[_foodCount].interactable = _foodClick < 3;
        }));
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");

        btnNext.SetActive(false);

        // With _nextStep 0, this enables the current food's button and locks scrolling and sugar
        // taps; with 1, it moves on to steps[5].
        if (_nextStep == 0)
        {
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(170, -288));
            sr.enabled = false;
            _isPlay = true;
            GameMgr.Log("==========_foodCount :" + _foodCount);
            btnFoods[_foodCount].interactable = true;
        }
        else if (_nextStep == 1)
        {
            RiceBallsMgr.mgr.steps[5].SetActive(true);
            this.gameObject.SetActive(false);
        }
    }
}

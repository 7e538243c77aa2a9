/*
 * Runs the rice-ball shaping step: it reads the chosen juice, then each tap of the food button
 * bounces the food and shows the next image for that juice. The button stays disabled during each
 * bounce, and after the third tap Next appears instead.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RiceBallsStep2 : MonoBehaviour 
{
    public Button btnFood;
    public Button btnNext;
    public DynamicAsset food;

    private int _id;
    /// <summary>
    /// Starts at 1 because image 1 is shown first, so the three taps show images 2, 3 and 4.
    /// </summary>
    private int _clickCount = 1;

	void Start () 
    {
        Init();
	}

	void Update () 
    {
		
	}

    void Init()
    {
        _id = RiceBallsMgr.mgr._juice;
        food.url = "LANVORO1082/MakeFood/RiceBalls/Step2/" + _id + "/1.png";
        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(90, -200));
    }

    void FoodChange()
    {
        btnFood.interactable = false;
        _clickCount++;
        MusicMgr.PlayRandM(new string[] { "Spring 2", "Spring", "Spring" });
        food.transform.DOLocalMoveY(-120, 0.5f);
        // The shake plays twice and then the food drops back, and its scale is reset because the
        // shake can leave it off one.
        food.transform.DOShakeScale(0.5f, 0.2f, 5, 90, true).SetLoops(2).OnComplete(() =>
        {
            food.transform.DOLocalMoveY(-185, 0.5f).OnComplete(() =>
            {
                food.transform.localScale = Vector2.one;
                food.url = "LANVORO1082/MakeFood/RiceBalls/Step2/" + _id + "/" + _clickCount + ".png";
                if (_clickCount == 4)
                {
                    btnNext.gameObject.SetActive(true);
                    MusicMgr.PlayOnceM("Nice");
                }
                else
                {
                    MakeFoodsMgr.mgr.HandPromptClick(new Vector2(90, -200));
                    btnFood.interactable = true;
                }
            });
        });
    }

    public void BtnEvent_Food()
    {
        MakeFoodsMgr.mgr.HideHandClick();
        FoodChange();
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        RiceBallsMgr.mgr.steps[2].SetActive(true);
        gameObject.SetActive(false);
    }
}

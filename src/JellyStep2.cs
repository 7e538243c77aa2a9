/*
 * Runs the second jelly step: the player picks a mold, then pours the mixed jelly from a bowl into
 * it. Images are loaded from the jello, flower and mold indices stored in JellyMgr.mgr, the first
 * two set by the earlier step. _nextStep routes the Next button: the first press leaves mold
 * selection and brings in the bowl, and the second activates the next step object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class JellyStep2 : MonoBehaviour
{
    public ScrollRect srModel;
    public Transform[] gouList;
    public Transform bowl;
    public DynamicAsset model, mixWater, modelWater;
    public DynamicAsset[] flower, flowerInModel;
    public UGUISpriteAnimation fall;
    public GameObject btnNext;

    /// <summary>
    /// Is 0 during the mold choice and 1 once the bowl stage has begun.
    /// </summary>
    private int _nextStep;

    private void Start()
    {
        SREnter();
    }

    private void Update()
    {

    }

    /// <summary>
    /// Must run after a mold is chosen, because modelWater's image depends on both the mold and the
    /// jello indices. mixWater uses the same mix3 image the first step's stirring ends on.
    /// </summary>
    private void Init()
    {
        mixWater.url = "CALTARIO/MakeFood/Jelly/Step1/mix/mix3/" + (JellyMgr.mgr._jello + 1) + ".png";
        modelWater.url = "CALTARIO/MakeFood/Jelly/Step2/model/" + (JellyMgr.mgr._model + 1) + "/" + (JellyMgr.mgr._jello + 1) + ".png";
        // fall.path is a frame-name prefix ending in an underscore, chosen by the jello index.
        fall.path = "CALTARIO/MakeFood/Jelly/Step2/flow/flow" + (JellyMgr.mgr._jello + 1) + "_";
        for (int a = 0; a < 3; a++)
        {
            flower[a].url = "CALTARIO/MakeFood/Jelly/Step1/flower/" + (JellyMgr.mgr._flowerId + 1) + "_" + a + ".png";
            StartCoroutine(GameMgr.SetImgNativeSize(flower[a].transform, 0.35f));
            flowerInModel[a].url = "CALTARIO/MakeFood/Jelly/Step1/flower/" + (JellyMgr.mgr._flowerId + 1) + "_" + a + ".png";
        }
    }

    private void SREnter()
    {
        MusicMgr.PlayOnceM("Slide the sight");
        MusicMgr.PlayOnceM("The jelly molds are so lovely");
        srModel.transform.DOLocalMoveX(0, 1);
        // The boiling loop from the first step is stopped only once the mold list has arrived.
        srModel.content.DOLocalMoveX(516, 0.5f).SetDelay(1).OnComplete(()=> 
        {
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(-20, -36));
            MusicMgr.StopLoopM("Water boiling");
        });
    }

    private void BowlEnter()
    {
        model.url = "CALTARIO/MakeFood/Jelly/Step2/model/" + (JellyMgr.mgr._model + 1) + "/model" + (JellyMgr.mgr._model + 1) + ".png";
        model.gameObject.SetActive(true);
        // The bowl stays unclickable until it arrives and the prompt shows.
        bowl.GetComponent<Button>().interactable = false;
        Init();
        bowl.DOLocalMoveX(152, 1).OnComplete(()=> 
        {
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(253, 258));
            bowl.GetComponent<Button>().interactable = true;
        });
    }

    private void DropMixWater()
    {
        bowl.DOLocalRotate(new Vector3(0, 0, 50), 0.5f).OnComplete(()=> 
        {
            fall.gameObject.SetActive(true);
            for (int a = 0; a < 3; a++)
            {
                flower[a].gameObject.SetActive(false);
                // The flowers on the bowl are hidden, and their copies in the mold fade in over 4
                // s, starting 0.5 s after the pour begins.
                flowerInModel[a].GetComponent<Image>().DOFade(1, 4).SetDelay(0.5f);
                StartCoroutine(GameMgr.SetImgNativeSize(flowerInModel[a].transform, 0.35f));
            }
            MusicMgr.PlayLoopM("Pouring sauce", true);
            mixWater.GetComponent<Image>().DOFade(0, 5);
            // The mold liquid scales to (1,1) over the same 5 s as the bowl mixture fades, and its
            // completion ends the pour.
            modelWater.transform.DOScale(Vector2.one, 5).OnComplete(()=> 
            {
                MusicMgr.StopLoopM("Pouring sauce");
                MusicMgr.PlayOnceM("Oh yeah");
                fall.gameObject.SetActive(false);
                bowl.DOLocalRotate(Vector3.zero, 0.5f);
                bowl.DOLocalMoveX(800, 1);
                btnNext.gameObject.SetActive(true);
            });
        });
    }

    public void BtnEvent_Model(int idx)
    {
        MusicMgr.PlayOnceM("Soda cup");
        MusicMgr.PlayOnceM("Tools Common Voice Over");
        MakeFoodsMgr.mgr.HideHandClick();
        JellyMgr.mgr._model = idx;
        // gouList needs at least four entries. All four check marks are hidden and only the chosen
        // one is shown, so picking again just moves the mark.
        for (int a = 0; a < 4; a++)
        {
            gouList[a].gameObject.SetActive(false);
        }
        gouList[idx].gameObject.SetActive(true);
        // Any pick shows Next, so the mold can still be changed until Next is pressed.
        btnNext.gameObject.SetActive(true);
    }

    public void BtnEvent_Bowl()
    {
        MusicMgr.PlayOnceM("Click button");
        // The button is disabled at once so the pour can't be started twice.
        bowl.GetComponent<Button>().interactable = false;
        MakeFoodsMgr.mgr.HideHandClick();
        DropMixWater();
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        btnNext.gameObject.SetActive(false);
        if (_nextStep == 0)
        {          
            _nextStep = 1;
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list5, 2, true);
            srModel.transform.DOLocalMoveX(-2500, 1).OnComplete(()=> 
            {
                BowlEnter();
            });
        }
        else if(_nextStep == 1)
        {
            JellyMgr.mgr.steps[2].SetActive(true);
            gameObject.SetActive(false);
        }
    }
}

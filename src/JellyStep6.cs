/*
 * Runs the jelly freezer step: the chosen mold is shrunk into the machine, the door is closed, and
 * the switch starts a frame-counted freeze that must be stopped within a set window. _open doubles
 * as the switch's mode: true means the next press starts freezing, and false means it stops.
 * Freezen advances _freezenCount every frame while _freezen is set. At 700 it clears _open so the
 * next press takes the success branch, and at 800 it calls Reset, which turns the jelly to ice and
 * sets _open so that freezing can start again. Success opens the door, brings the mold back out
 * and shows the next button.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class JellyStep6 : MonoBehaviour
{
    public Transform machine;
    public Transform loading;
    public Transform gou;
    public Transform[] models;
    public Button door;
    public Button btnStwich;
    public Image fill;
    public Image ice;
    public GameObject btnNext;
    /// <summary>
    /// Mold picked by JellyMgr.mgr._model; children 0 to 2 get flower images, child 5 is shown only
    /// between counts 700 and 800, and child 6 holds a particle effect.
    /// </summary>
    private Transform curModel;
    private bool _open;
    private bool _freezen;
    private int _freezenCount;
    private void Start()
    {
        Init();
    }

    private void Update()
    {
        Freezen();
    }

    private void Init()
    {
        models[JellyMgr.mgr._model].gameObject.SetActive(true);
        curModel = models[JellyMgr.mgr._model];
        DynamicAsset[] flowers = new DynamicAsset[3];
        for (int i = 0; i < 3; i++)
        {
            flowers[i] = curModel.GetChild(i).GetComponent<DynamicAsset>();
            flowers[i].url = "LANVORO1082/MakeFood/Jelly/Step1/flower/" + (JellyMgr.mgr._flowerId + 1) + "_" + i + ".png";
            StartCoroutine(GameMgr.SetImgNativeSize(flowers[i].transform, 0.85f));
        }

        // Shrinks and lifts the mold, then reparents it into the machine as first sibling so it is
        // drawn before the machine's other children; only after that can the door be used.
        curModel.DOScale(new Vector2(0.5f, 0.5f), 1.0f);
        curModel.DOLocalMoveY(15, 1.0f).OnComplete(delegate ()
        {
            curModel.parent = machine;
            curModel.SetAsFirstSibling();
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(90, 511), new Vector2(90, 300));
            door.interactable = true;
        });
    }

    private void Freezen()
    {
        if (_freezen)
        {
            // Counted per frame, so timing follows frame rate: 700 frames is about 11.7 s at 60
            // fps. The fill shows the count out of 1000, so it reads 0.7 when the window opens and
            // 0.8 when it closes.
            _freezenCount++;
            fill.fillAmount = _freezenCount / 1000.0f;
            if (_freezenCount == 2)
            {
                MusicMgr.PlayLoopM("Freezer running",true);
            }
            // Window opens: the switch is enabled again and _open is false, so a press now stops
            // the freezer with success.
            if (_freezenCount == 700)
            {
                MusicMgr.PlayOnceM("Ding", 0, 1);
                gou.gameObject.SetActive(true);
                _open = false;
                btnStwich.interactable = true;
                curModel.GetChild(5).gameObject.SetActive(true);
                MakeFoodsMgr.mgr.HandPromptClick(new Vector2(358, -176));
            }
            else if (_freezenCount == 750)
            {
                MusicMgr.PlayOnceM("Digital alarm clock warning", 0, 1);
            }
            else if (_freezenCount == 800)
            {
                gou.gameObject.SetActive(false);
                curModel.GetChild(5).gameObject.SetActive(false);
                MusicMgr.PlayOnceM("Ice craking", 0, 1);
                ice.DOFade(1, 0.5f);
                MusicMgr.PlayOnceM("Oops. It's turned into ice blocks. Let's try again", 0, 1);
                Reset();
            }
        }
    }

    private void Reset()
    {
        _freezen = false;
        _freezenCount = 0;
        MusicMgr.StopLoopM("Freezer running");
        fill.fillAmount = 0;
        loading.gameObject.SetActive(false);
        MakeFoodsMgr.mgr.HideHandClick();
        // Set to true so the next switch press restarts freezing from a count of zero.
        _open = true;
        btnStwich.interactable = true;
        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(358, -176));
    }

    public void BtnEvent_Door()
    {
        MusicMgr.PlayOnceM("Open Close Door", 0, 1);
        MakeFoodsMgr.mgr.HideHandMove();
        door.interactable = false;
        // The switch is only enabled once the door has finished closing.
        door.transform.DOLocalMoveY(-19.7f, 1.0f).OnComplete(delegate () {
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(358, -176));
            btnStwich.interactable = true;
            _open = true;
        });
    }

    public void BtnEvent_Switch()
    {
        MusicMgr.PlayOnceM("Click button", 0, 1);
        MakeFoodsMgr.mgr.HideHandClick();
        btnStwich.interactable = false;
        if (_open)
        {
            btnStwich.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Jelly/Step3/on.png";
            _freezen = true;
            loading.gameObject.SetActive(true);
            // Stops any ice fade left from a failed try and hides the ice before the new run.
            ice.DOKill();
            GameMgr.SetImageAlpha(ice.transform, 0);
            MusicMgr.StopOnceM("Digital alarm clock warning");
            MusicMgr.StopOnceM("Ice craking");
            MusicMgr.StopOnceM("Oops. It's turned into ice blocks. Let's try again");
        }
        else
        {
            btnStwich.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Jelly/Step3/off.png";
            _freezen = false;
            MusicMgr.StopLoopM("Freezer running");
            MusicMgr.StopOnceM("Digital alarm clock warning");
            MusicMgr.PlayOnceM("Ding", 0, 1);
            MusicMgr.PlayOnceM("Well done", 0, 1);
            loading.gameObject.SetActive(false);
            // Success path: the door rises, then the mold returns to full size and moves down
            // before the particles and the next button show.
            door.transform.DOLocalMoveY(350, 1.0f).OnComplete(delegate ()
            {
                curModel.DOScale(Vector2.one, 1.0f);
                curModel.DOLocalMoveY(-277, 1.0f).OnComplete(delegate () {
                    curModel.GetChild(6).GetComponent<Particle2DUGUI>().Play();
                    btnNext.gameObject.SetActive(true);
                });
            });
        }
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button", 0, 1);
        btnNext.gameObject.SetActive(false);
        // Hands over to the next jelly step object; steps is zero-based, so index 6 is the seventh
        // entry.
        JellyMgr.mgr.steps[6].SetActive(true);
        gameObject.SetActive(false);
    }
}

/*
 * Runs the rice-ball cutting step: four part images are loaded for the chosen juice, and a knife
 * slides in. Each knife trigger starts one scripted cut, and three cuts finish the step. Each cut
 * plays a short animation, nudges one part left and then re-arms the knife for the next line;
 * after the third cut the knife leaves and Next is shown.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RiceBallsStep3 : MonoBehaviour 
{
    public Transform cutRoot;
    public DynamicAsset[] parts;

    public UGUIDrag dragKnife;
    public CheckTrigger checkKnife;
    public Transform[] lines;
    public GameObject btnNext;

    private int _cutCount;
    private Vector2[] cutPos1 = new Vector2[3]
    {
        new Vector2(-183,-180),
        new Vector2(-36,-196),
        new Vector2(93,-193),
    };

    private Vector2[] cutPos2 = new Vector2[3]
    {
        new Vector2(-137,-226),
        new Vector2(3,-220),
        new Vector2(129,-217),
    };

    /// <summary>
    /// How far each cut shifts its part left: part 0 moves 20, part 1 moves 10 and part 2 moves 5,
    /// while part 3 stays put.
    /// </summary>
    private int[] move = new int[3] { 20, 10, 5 };
	
	void Start () 
    {
        AddEvent();
        Init();
        KnifeEnter();
	}
	
	void Update () 
    {
		
	}

    void AddEvent()
    {
        dragKnife.OnBeginDragAction += OnKnifeBeginDrag;
        checkKnife.OnTriggerEnterAction += OnKnifeEnterTrigger;
    }

    void Init()
    {
        // Loads one image per part, for example juice 2 and i = 1 give "Step3/2_1.png"; parts
        // needs four entries.
        for (int i = 0; i < 4; i++)
        {
            parts[i].url = "LANVORO1082/MakeFood/RiceBalls/Step3/" + RiceBallsMgr.mgr._juice + "_" + i + ".png";
        }
    }

    void KnifeEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        dragKnife.dragChangeScale = 0;
        dragKnife.enabled = false;
        dragKnife.transform.DOLocalMoveX(145, 1).OnComplete(() =>
        {
            dragKnife.enabled = true;
            lines[0].gameObject.SetActive(true);
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(239, 127), new Vector2(-45, -143), LoopType.Restart);
        });
    }

    void CutAnimi()
    {
        lines[_cutCount].gameObject.SetActive(false);
        dragKnife.transform.parent = cutRoot;
        // Puts the knife at sibling index 1, 2 or 3 under cutRoot, which in uGUI sets its draw
        // order among the other children of cutRoot.
        dragKnife.transform.SetSiblingIndex(_cutCount + 1);
        dragKnife.transform.DOLocalMove(cutPos1[_cutCount], 0.5f);

        MusicMgr.PlayOnceM("Cut food");
        // The cut waits for the move above, so the two tweens do not drive the knife at once.
        dragKnife.transform.DOLocalMove(cutPos2[_cutCount], 0.5f).SetDelay(0.5f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            // The knife goes back under this object before _cutCount grows, while the callback
            // still indexes parts and move with the cut just done.
            dragKnife.transform.parent = this.transform;

            parts[_cutCount].transform.DOLocalMoveX(parts[_cutCount].transform.localPosition.x - move[_cutCount], 0.5f);

            _cutCount++;
            GameMgr.Log("_cutCount:" + _cutCount);
            if (_cutCount == 3)
            {
                GameMgr.Log("cut OK");

                MusicMgr.PlayOnceM("Good job");
                dragKnife.transform.DOLocalMoveX(800, 1f);
                btnNext.SetActive(true);
            }
            else
            {
                lines[_cutCount].gameObject.SetActive(true);
                dragKnife.enabled = true;
                // Clearing the latch lets the next trigger entry start the next cut.
                checkKnife.IsOnTriggerEnter = false;
                GameMgr.SetRaycastTarget(dragKnife.transform, true);
            }
        });
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        RiceBallsMgr.mgr.steps[3].SetActive(true);
        gameObject.SetActive(false);
    }

    void OnKnifeBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        // The knife is flipped on x and its rotation cleared each time a drag starts.
        drag.transform.localScale = new Vector2(-1, 1);
        drag.transform.localEulerAngles = Vector3.zero;
    }

    void OnKnifeEnterTrigger(Collider2D coll)
    {
        // The latch makes one stroke cause only one cut, and the drag is disabled before the
        // script moves the knife.
        if (!checkKnife.IsOnTriggerEnter)
        {
            checkKnife.IsOnTriggerEnter = true;
            dragKnife.enabled = false;
            CutAnimi();
        }
    }
}

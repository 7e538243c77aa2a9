/*
 * Runs the bread-cutting step. Two plates slide in, the player taps a bread, drags the knife onto
 * it to play a cutting animation, then drags the cut bread onto a plate; after three breads are
 * placed the next button appears. _isCut blocks picking another bread until the current one is
 * plated. _idx ties the tapped bread to its particle in pBread and its plated copy in breads2. The
 * trigger flags work in turn: checkBread's flag is cleared when a bread is tapped, and
 * checkKnife's flag is cleared when a bread is plated.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HotdogStep2 : MonoBehaviour 
{
	public Transform plate1;
	public Transform plate2;
	public Transform bord;
	public Transform breadRoot;
	public Transform line;
	public Transform crumbs;
	public Transform breadOK;
	public Transform[] breads1;
	public Transform[] breads2;
	public UGUIDrag dragknife;
	public UGUIDrag dragBread;
	public CheckTrigger checkKnife;
	public CheckTrigger checkBread;
	public Button btnNext;
    public Particle2DUGUI[] pBread;

    private bool _isCut;
    /// <summary>
    /// Set by BtnEvent_Bread and read by CutAnimi and OnBreadEnterTrigger, so pBread, breads1 and
    /// breads2 must all have an entry at every index the buttons pass.
    /// </summary>
    private int _idx;
    /// <summary>
    /// Counts breads placed on a plate; reaching 3 shows btnNext.
    /// </summary>
    private int _complete;


	// Use this for initialization
	void Start () 
	{
		AddEvent();
		Enter();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	/// <summary>
	/// Both drags start disabled; BtnEvent_Bread enables the knife and the end of CutAnimi enables
	/// the bread.
	/// </summary>
	void AddEvent()
	{
		dragknife.OnBeginDragAction += OnKnifeBeginDrag;
		checkKnife.OnTriggerEnterAction += OnKnifeEnterTrigger;
		dragknife.enabled = false;

		dragBread.OnBeginDragAction += OnBreadBeginDrag;
		checkBread.OnTriggerEnterAction += OnBreadEnterTrigger;
		dragBread.enabled = false;
	}

	void Enter()
	{
		MusicMgr.PlayOnceM("Tools slide in and out",0,1);
		// The voice prompt and hand hint wait until plate1 arrives; plate2's 1s delay starts it as
		// plate1's 1s move ends.
		plate1.DOLocalMoveX(-232f,1f).OnComplete (delegate {
			MusicMgr.PlayOnceM("Then, let's cut 3 breads in half",0,1);	
			MakeFoodsMgr.mgr.HandPromptClick(new Vector2(-132,150));
		});
		plate2.DOLocalMoveX(229f,1f).SetDelay(1f);
	}

	void CutAnimi()
	{
		MusicMgr.PlayOnceM ("Rubbing", 0, 1);
		MusicMgr.PlayRandM (MusicMgr.randAudio);
		dragknife.transform.parent = breadRoot;
		// As a UGUI sibling at index 1, the knife draws over breadRoot's first child and under the
		// later ones.
		dragknife.transform.SetSiblingIndex(1);
		dragknife.transform.localPosition = new Vector2(245,-245);
		crumbs.GetComponent<Image>().DOFade(1,1);
        pBread[_idx].Play();
		// The particle move and the knife move both last 1s, so the crumbs stop as the cut
		// finishes.
		pBread[_idx].transform.DOLocalMoveX(-155f,1f).OnComplete(delegate {
            pBread[_idx].Stop(false);
            pBread[_idx].gameObject.SetActive(false);
		});
		// When the cut ends, the knife goes back under this object at its rest spot, the whole
		// bread is swapped for breadOK, and the bread drag opens.
		dragknife.transform.DOLocalMoveX(-170f,1f).OnComplete(delegate {
            dragknife.transform.parent = transform;
            dragknife.transform.localPosition = new Vector2(278f,-183f);;
            breadOK.gameObject.SetActive(true);
            breadRoot.gameObject.SetActive(false);
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(0,-150f),new Vector2(320,180),LoopType.Restart);
            dragBread.enabled = true;
            GameMgr.SetRaycastTarget(dragBread.transform);
		});
	}

	public void BtnEvent_Bread(int idx)
	{
		// Ignores taps while a bread is being cut or not yet plated.
		if(_isCut)
			return;
		MusicMgr.PlayOnceM ("Bread fall", 0,1);
		MusicMgr.PlayRandM (MusicMgr.randAudio);
		_idx = idx;
		_isCut = true;
		MakeFoodsMgr.mgr.HideHandClick();
		breads1[idx].gameObject.SetActive(false);
        breadRoot.gameObject.SetActive(true);
        MakeFoodsMgr.mgr.HandPromptMove(new Vector2(348,-209),new Vector2(90,-214),LoopType.Restart);
        dragknife.enabled = true;
        GameMgr.SetRaycastTarget(dragknife.transform);

		// Clears the plate-drop flag so this bread's cut half can land.
		checkBread.IsOnTriggerEnter = false;
	}

	public void BtnEvent_Next()
	{
		MusicMgr.PlayOnceM ("Click button", 0, 1);
		HotDogMgr.mgr.step[2].SetActive(true);
		gameObject.SetActive(false);
	}

	private void OnKnifeBeginDrag(UGUIDrag drag, PointerEventData data)
	{
		MakeFoodsMgr.mgr.HideHandMove();
	}

	void OnKnifeEnterTrigger(Collider2D coll)
	{
		// The knife cuts on its first contact with anything not tagged dogPlate; the flag stops
		// repeat cuts until the bread is plated.
		if(!coll.transform.CompareTag("dogPlate") && !checkKnife.IsOnTriggerEnter )
		{
			checkKnife.IsOnTriggerEnter = true;
			dragknife.enabled = false;
			CutAnimi();
		}							
	}

	private void OnBreadBeginDrag(UGUIDrag drag, PointerEventData data)
	{
		MakeFoodsMgr.mgr.HideHandMove();
		MusicMgr.PlayOnceM ("Drag corn", 0, 1);
	}

	void OnBreadEnterTrigger(Collider2D coll)
	{
		if(coll.transform.CompareTag("dogPlate") && !checkBread.IsOnTriggerEnter )
		{
			MusicMgr.PlayOnceM ("Bread fall", 0, 1);
			MusicMgr.PlayRandM (MusicMgr.randAudio);
			checkBread.IsOnTriggerEnter = true;
			dragBread.enabled = false;
			breads2[_idx].gameObject.SetActive(true);
			breadOK.gameObject.SetActive(false);
			// breadOK is moved back under bord at a fixed spot, hidden, ready for CutAnimi to show
			// it for the next bread.
			breadOK.parent = bord;
			breadOK.SetSiblingIndex(2);
			breadOK.localPosition = new Vector2(-10,-166);
			// Reopens bread taps and knife cutting for the next cycle.
			_isCut = false ;
			checkKnife.IsOnTriggerEnter = false;
			_complete++;
			if(_complete >= 3)
			{
				GameMgr.Log("完成");
				btnNext.gameObject.SetActive(true);
			}
		}	
	}

}

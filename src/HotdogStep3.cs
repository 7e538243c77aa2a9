/*
 * Roasts three breads one at a time. Each bread dragged onto the machine is hidden and replaced by
 * breadChange, whose image Update advances once per second while _roast is set. After ten ticks
 * roasting stops, and after a further second breadChange becomes draggable. Dragging it off shows
 * breadOK[_idx] and enables the next bread. curDrag and curCheck are captured at drag start and
 * used by the trigger handler. _idx serves both as the number of finished breads and as the index
 * of the next draggable one.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HotdogStep3 : MonoBehaviour 
{
	public Transform mechine;
	public UGUIDrag[] dragBread;
	public UGUIDrag breadChange;
	public GameObject[] breadOK;
	public Particle2DUGUI p;
    public Particle2DUGUI pSmoke;
	public Button btnNext;

	UGUIDrag curDrag;
	CheckTrigger curCheck;
	/// <summary>
	/// Filled in AddEvent from the CheckTrigger on each dragBread entry.
	/// </summary>
	CheckTrigger[] checkBread = new CheckTrigger[3];
	private int _idx;
	private int _roastCount;
	private bool _roast;
	/// <summary>
	/// Seconds gathered toward the next one-second roast tick.
	/// </summary>
	private float _fps;

	// Use this for initialization
	void Start () 
	{
		AddEvent();
		MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-140,160),new Vector2(110,-205),LoopType.Restart);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The timer runs all the time, but ticks only count while _roast is set; resetting to 0
		// drops any overshoot past one second.
		_fps += Time.deltaTime;
		if(_fps >= 1)
		{
			_fps = 0;
			if(_roast)
			{
				_roastCount++;
				RoastBread();
			}
		}
	}

	void AddEvent()
	{
		for(int i = 0; i < 3; i++)
		{
			dragBread[i].OnBeginDragAction += OnBreadBeginDrag;
			// Only the first bread can be dragged at start.
			dragBread[i].enabled = i == 0;
			checkBread[i] = dragBread[i].GetComponent<CheckTrigger>();
			checkBread[i].OnTriggerEnterAction += OnBreadEnterTrigger;
		}
		breadChange.OnBeginDragAction += OnBreadOKBeginDrag;
	}

	void RoastBread()
	{
		// The image changes every second tick: tick 2 shows bread2 and starts the smoke, ticks 4,
		// 6 and 8 show bread3 to bread5, and tick 10 shows the finished bread.
		DynamicAsset d = breadChange.GetComponent<DynamicAsset>();
		if(_roastCount == 2)
		{
			d.url = "MLABS1082/MakeFood/HotDog/Step3/bread2.png";
            pSmoke.Play();
		}
		else if(_roastCount == 4)
		{
			d.url = "MLABS1082/MakeFood/HotDog/Step3/bread3.png";
		}
		else if(_roastCount == 6)
		{
			d.url = "MLABS1082/MakeFood/HotDog/Step3/bread4.png";
		}
		else if(_roastCount == 8)
		{
			d.url = "MLABS1082/MakeFood/HotDog/Step3/bread5.png";
		}
		else if(_roastCount == 10)
		{
			d.url = "MLABS1082/MakeFood/HotDog/Step3/bread6_ok.png";
			p.Play();
			MusicMgr.PlayRandM (MusicMgr.randAudio);
			StartCoroutine(GameMgr.DelayAction(1,delegate {
				breadChange.enabled = true;
				GameMgr.SetRaycastTarget(breadChange.transform);
				MakeFoodsMgr.mgr.HandPromptMove(new Vector2(100,-200f), new Vector2(277,170),LoopType.Restart);
			}));
			// Resetting the count lets the next bread start again from tick 0.
			_roast = false;
			_roastCount = 0;
		}
	}

	public void BtnEvent_Next()
	{
		MusicMgr.PlayOnceM ("Click button", 0, 1);
		HotDogMgr.mgr.step[3].SetActive(true);
		gameObject.SetActive(false);
	}

	private void OnBreadBeginDrag(UGUIDrag drag, PointerEventData data)
	{
		MakeFoodsMgr.mgr.HideHandMove();
		curDrag = drag;
		curCheck = drag.GetComponent<CheckTrigger>();
		MusicMgr.PlayOnceM ("Drag corn", 0, 1);
	}

	void OnBreadEnterTrigger(Collider2D coll)
	{
		// Any contact not tagged dogPlate counts as landing on the machine; curCheck's flag stops
		// a second hit from restarting the roast.
		if(!coll.transform.CompareTag("dogPlate") && !curCheck.IsOnTriggerEnter )
		{
			MusicMgr.PlayOnceM ("Bread fall", 0, 1);
			MusicMgr.PlayRandM (MusicMgr.randAudio);
			curCheck.IsOnTriggerEnter = true;
			curDrag.gameObject.SetActive(false);

			// breadChange is recentred and kept undraggable until roasting ends.
			breadChange.enabled = false;
			breadChange.gameObject.SetActive(true);
            breadChange.transform.localPosition = Vector2.zero;
			GameMgr.Log("开始烤");
			breadChange.GetComponent<DynamicAsset>().url = "MLABS1082/MakeFood/HotDog/Step3/bread1.png";
			_roast = true;
            MusicMgr.PlayLoopM("Frying food",true);
		}							
	}

	void OnBreadOKBeginDrag(UGUIDrag drag ,PointerEventData data)
	{
		MusicMgr.PlayOnceM ("Drag corn", 0, 1);
		MakeFoodsMgr.mgr.HideHandMove();
		pSmoke.Stop(false);
		breadChange.gameObject.SetActive(false);
		GameMgr.Log("停止烤");
        MusicMgr.StopLoopM("Frying food");
		// Shows the finished bread, then advances; for example, after the first bread _idx becomes
		// 1 and dragBread[1] is enabled.
		breadOK[_idx].gameObject.SetActive(true);
		_idx++;
		if(_idx >= 3)
		{
			GameMgr.Log("完成");
			MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1,0,true);
			btnNext.gameObject.SetActive(true);
		}
		else
		{
			dragBread[_idx].enabled = true;
			GameMgr.SetRaycastTarget(dragBread[_idx].transform);
		}
	}


	void OnBreadOKEnterTrigger(Collider2D coll)
	{
		if(coll.transform.CompareTag("dogPlate"))
		{

		}	
	}

}

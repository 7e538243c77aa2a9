/*
 * Assembles hot dogs on three plates in turn. Each plate slides to the centre, the player drags a
 * bread onto it and then a sausage onto that bread, and the plate slides out before the next one
 * enters. _idx is the current plate and selects the matching plate, bread, sausage and trigger
 * flags. After the third plate the next button appears.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HotdogStep4 : MonoBehaviour 
{
	public Transform[] plateList;
	public Transform[] bread_plate;

	public UGUIDrag[] dragDog;
	public UGUIDrag[] dragBread;

	public Button btnNext;

	/// <summary>
	/// Index of the current plate; the bread, dog and check arrays all use it.
	/// </summary>
	int _idx;

	UGUIDrag curDrag;
	CheckTrigger curCheck;
	/// <summary>
	/// Both arrays are filled in AddEvent from the components on the drag objects.
	/// </summary>
	CheckTrigger[] checkDog = new CheckTrigger[3];
	CheckTrigger[] checkBread = new CheckTrigger[3];
	// Use this for initialization
	void Start () 
	{
		AddEvent();
		PlateEnter(plateList[0]);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void AddEvent()
	{
		for(int i = 0; i < 3; i++)
		{
			dragDog[i].OnBeginDragAction += OnDogBeginDrag;
			dragDog[i].enabled = false;
			checkDog[i] = dragDog[i].GetComponent<CheckTrigger>();
			checkDog[i].OnTriggerEnterAction += OnDogEnterTrigger;
			dragBread[i].OnBeginDragAction += OnBreadBeginDrag;
			dragBread[i].enabled = false;
			checkBread[i] = dragBread[i].GetComponent<CheckTrigger>();
			checkBread[i].OnTriggerEnterAction += OnBreadEnterTrigger;
		}
	}

	void PlateEnter(Transform t)
	{
		// The bread drag opens only after the plate reaches the centre.
		t.DOLocalMoveX(0,1.25f).OnComplete(delegate {
			dragBread[_idx].enabled = true;
			MakeFoodsMgr.mgr.HandPromptMove(new Vector2(277,170), new Vector2(90,-178),LoopType.Restart);
		});
	}

	public void BtnEvent_Next()
	{
		MusicMgr.PlayOnceM ("Click button", 0, 1);
		HotDogMgr.mgr.step[4].SetActive(true);
		gameObject.SetActive(false);
	}

	private void OnBreadBeginDrag(UGUIDrag drag, PointerEventData data)
	{
		MakeFoodsMgr.mgr.HideHandMove();

		curDrag = drag;
		curCheck = checkBread[_idx];
		MusicMgr.PlayOnceM ("Drag corn", 0, 1);
	}

	void OnBreadEnterTrigger(Collider2D coll)
	{
		// Bread counts only when it touches something tagged dogPlate; the flag keeps the drop
		// from being handled twice.
		if(coll.transform.CompareTag("dogPlate") && !checkBread[_idx].IsOnTriggerEnter )
		{
			MusicMgr.PlayOnceM ("Bread fall", 0, 1);
			MusicMgr.PlayRandM (MusicMgr.randAudio);
			checkBread[_idx].IsOnTriggerEnter = true;
			curDrag.gameObject.SetActive(false);
			bread_plate[_idx].gameObject.SetActive(true);
			// The sausage for this plate becomes draggable only after its bread is placed.
			dragDog[_idx].enabled = true;
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-150,165f), new Vector2(90,-190f),LoopType.Restart);
		}							
	}

	private void OnDogBeginDrag(UGUIDrag drag, PointerEventData data)
	{
		MakeFoodsMgr.mgr.HideHandMove();
		curDrag = drag;
		curCheck = checkDog[_idx];
		MusicMgr.PlayOnceM ("Drag corn", 0, 1);
	}

	void OnDogEnterTrigger(Collider2D coll)
	{
		// The sausage must touch an object tagged bread.
		if(coll.transform.CompareTag("bread") && !checkDog[_idx].IsOnTriggerEnter)
		{
			MusicMgr.PlayOnceM ("Bread fall", 0, 1);
			MusicMgr.PlayRandM (MusicMgr.randAudio);
			checkDog[_idx].IsOnTriggerEnter = true;
			curDrag.gameObject.SetActive(false);
			// The plated bread's first child is shown as the sausage in the bun.
			bread_plate[_idx].GetChild(0).gameObject.SetActive(true);
			StartCoroutine(GameMgr.DelayAction(1,delegate {
				// On the last plate (_idx 2) the button is shown at once; otherwise the plate
				// slides out, _idx increases, and the next plate enters, for example from plate 0
				// to plateList[1].
				if(_idx == 2)
				{
					btnNext.gameObject.SetActive(true);
				}
				else
				{
					plateList[_idx].DOLocalMoveX(-800,1.25f).OnComplete(delegate {
						_idx ++;
						if(_idx >= 3)
						{
							GameMgr.Log("完成");
							btnNext.gameObject.SetActive(true);
						}
						else
						{
							PlateEnter(plateList[_idx]);	
						}
					});
				}
			}));
		}
	}


}

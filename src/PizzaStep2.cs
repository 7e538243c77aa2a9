/*
 * Runs the flour-sifting pizza step. Clicking the spoon scoops flour from the bag, and dragging it
 * onto the sieve pours the flour in. Holding and turning the sieve handle then sifts flour into
 * the bowl until the next-step button appears. Control passes through tween callbacks and a
 * coroutine. The _canHandle and _beginHandle flags gate the handle, so turning works only after
 * the flour is poured and only while the handle is pressed.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PizzaStep2 : MonoBehaviour
{
	public DynamicAsset flourBag;
	public DynamicAsset flourInBowl;
	public DynamicAsset water;
	public Transform spoon;
	public Transform spoonFlour;
	public Transform flourFall;
	public Transform bowlRoot;
	public Transform arrow;
	public Transform gridder;
	public Transform downRoot;
	public Transform handle;
	public Transform handleEnd;
	public Button btnNext;

	private UGUIDrag dragSpoon;
	private Button btnSpoon;
	private CheckTrigger checkSpoon;
	/// <summary>
	/// _canHandle opens the handle once the flour is poured, and _beginHandle is true while it is
	/// held. _isPlayDown stops the falling-flour animation from being restarted while one burst is
	/// running.
	/// </summary>
	private bool _canHandle;
	private bool _beginHandle;
	private bool _isPlayDown;

	/// <summary>
	/// Screen-space positions of the handle and its end point, compared with Input.mousePosition to
	/// get the handle angle.
	/// </summary>
	private Vector2 handleStartPos;
	private Vector2 handleEndPos;
	private float _fps;
	/// <summary>
	/// Number of Update frames spent turning the handle; it drives the bowl images and ends sifting
	/// once it passes 400.
	/// </summary>
	private int _handCount;


	/// <summary>
	/// Falling-flour strips, filled by AddEvent from the first five children of downRoot, so
	/// downRoot needs at least five children.
	/// </summary>
	private Transform[] flourDown = new Transform[5];

	private void Start()
	{
		AddEvent();
		Enter();
	}

	private void Update()
	{
		_fps += Time.deltaTime;
		if (_fps > 1)
		{
			_fps = 0;
		}
		if (_beginHandle)
		{
			HandleTurn();
		}
	}

	private void AddEvent()
	{
		dragSpoon = spoon.GetComponent<UGUIDrag>();
		dragSpoon.enabled = false;
		dragSpoon.OnBeginDragAction += OnSpoonBeginDrag;

		btnSpoon = spoon.GetComponent<Button>();
		btnSpoon.interactable = false;

		checkSpoon = spoon.GetComponent<CheckTrigger>();
		checkSpoon.OnTriggerEnterAction += OnSpoonEnterTrigger;

		for (int i = 0; i < 5; i++)
		{
			flourDown[i] = downRoot.GetChild(i);
		}
	}

	private void Enter()
	{
		MusicMgr.PlayOnceM("Tools slide in and out", 0, 1);
		flourBag.transform.DOLocalMoveX(200, 1);
		gridder.DOLocalMoveX(-44, 1);
		spoon.DOLocalMoveX(236, 1).SetDelay(1).OnComplete(()=> 
		{
			MakeFoodsMgr.mgr.HandPromptClick(new Vector2(298 , 400));
			btnSpoon.interactable = true;
			// Cached only here, through Camera.main, after the spoon has arrived. Turning cannot
			// start earlier, because _canHandle is set later in SpoonDropFlour.
			handleStartPos = Camera.main.WorldToScreenPoint(handle.position);
			handleEndPos = Camera.main.WorldToScreenPoint(handleEnd.position);
		});
	}

	/// <summary>
	/// The spoon is hidden for 0.5 s while the bag sprite swaps. It then reappears carrying flour
	/// and becomes draggable.
	/// </summary>
	IEnumerator SpoonAnimi()
	{
		spoon.gameObject.SetActive(false);
		flourBag.url = "LANVORO1082/MakeFood/Pizza/Step1/flour0.png";
		yield return new WaitForSeconds(0.5f);
		flourBag.url = "LANVORO1082/MakeFood/Pizza/Step1/flour1.png";
		MusicMgr.PlayOnceM("Spoon", 0, 1);
		spoon.gameObject.SetActive(true);
		spoonFlour.gameObject.SetActive(true);
		MakeFoodsMgr.mgr.HandPromptMove(new Vector2(300, 410), new Vector2(94, 218));
		dragSpoon.enabled = true;
	}

	private void SpoonDropFlour()
	{
		MusicMgr.PlayOnceM("Pour Cereal", 0, 1);
		// Six 0.5 s yoyo loops bob the spoon for 3 s. The flour stream repeats without end until
		// the 5 s fade of the spoon's flour to alpha 50/255 completes and kills it.
		spoon.DOLocalMoveY(210, 0.5f).SetLoops(6, LoopType.Yoyo);
		flourFall.DOScaleY(1, 0.5f).SetLoops(-1);

		spoonFlour.GetComponent<Image>().DOFade(50f / 255, 5).OnComplete(() =>
		{
			flourFall.DOKill();
			flourFall.gameObject.SetActive(false);
			spoon.DOLocalMoveX(800, 1).SetDelay(0.5f).OnComplete(() =>
			{
				spoon.gameObject.SetActive(false);
			});
			flourBag.transform.DOLocalMoveX(800, 1).SetDelay(0.5f);
			MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 1, true);
			arrow.gameObject.SetActive(true);
			_canHandle = true;
		});
	}

	private void HandleTurn()
	{
		// The angle comes from the cached handle points and the current pointer each frame, so the
		// handle follows the pointer rather than turning by a fixed step.
		float angle = GameMgr.GetAngleByThreeVector(handleStartPos, handleEndPos, Input.mousePosition);
		handle.eulerAngles = new Vector3(0, 0, angle);
		// Each held frame adds one, and the bowl image changes at 100, 150, 200, 300 and 400. The
		// count reaches 401 one frame later. The frame after that resets the strips, moves the
		// sieve away and shows Next.
		if (_handCount > 400)
		{
			for (int i = 0; i < 5; i++)
			{
				flourDown[i].DOKill();
				flourDown[i].localScale = new Vector2(1,0);
			}
			_beginHandle = false;
			gridder.DOLocalMoveX(-800, 1);
			btnNext.gameObject.SetActive(true);
			MusicMgr.PlayOnceM("Ding", 0 , 1);
			MusicMgr.PlayOnceM("Well done", 0, 1);
		}
		else
		{
			FlourDownPlay(true);
			_handCount++;
		}
		if (_handCount == 100)
		{
			GameMgr.SetImageAlpha(flourInBowl.transform, 1);
		}
		else if (_handCount == 150)
		{
			flourInBowl.url = "LANVORO1082/MakeFood/Pizza/Step1/sieve_flour4.png";
		}
		else if (_handCount == 200)
		{
			flourInBowl.url = "LANVORO1082/MakeFood/Pizza/Step1/sieve_flour3.png";
		}
		else if (_handCount == 300)
		{
			flourInBowl.url = "LANVORO1082/MakeFood/Pizza/Step1/sieve_flour2.png";
		}
		else if (_handCount == 400)
		{
			flourInBowl.url = "LANVORO1082/MakeFood/Pizza/Step1/sieve_flour1.png";
		}
	}

	/// <summary>
	/// The strips scale for four 0.5 s loops, which the 2 s delay matches. The delay then clears
	/// the flag and resets the strips so the next held frame can start a new burst.
	/// </summary>
	private void FlourDownPlay(bool play)
	{
		if (_isPlayDown)
		{
			return;
		}
		_isPlayDown = true;
		for (int i = 0; i < 5; i++)
		{
			flourDown[i].DOScaleY(1.25f, 0.5f).SetLoops(4);
		}
		StartCoroutine(GameMgr.DelayAction(2, () =>
		{
			_isPlayDown = false;
			for (int i = 0; i < 5; i++)
			{
				flourDown[i].DOKill();
				flourDown[i].localScale = new Vector2(1, 0);
			}
		}));

	}

	public void BtnEvent_Spoon()
	{
		MusicMgr.PlayOnceM("Click button", 0 , 1);
		btnSpoon.interactable = false;
		MakeFoodsMgr.mgr.HideHandClick();
		StartCoroutine(SpoonAnimi());
	}

	/// <summary>
	/// Pointer-down on the handle; it is ignored until SpoonDropFlour has set _canHandle.
	/// </summary>
	public void BtnEvent_HandPress()
	{
		if (!_canHandle)
		{
			return;
		}
		MusicMgr.PlayLoopM("Rolling pin2", true);
		arrow.gameObject.SetActive(false);
		MakeFoodsMgr.mgr.HideHandMove();
		_beginHandle = true;
	}

	/// <summary>
	/// Releasing stops turning and the loop sound. The count is kept, so sifting resumes where it
	/// stopped.
	/// </summary>
	public void BtnEvent_HandUp()
	{
		_beginHandle = false;
		MusicMgr.StopLoopM("Rolling pin2");
	}

	public void BtnEvent_Next()
	{
		PizzaMgr.mgr.steps[2].SetActive(true);
		gameObject.SetActive(false);
	}
	private void OnSpoonBeginDrag(UGUIDrag drag, PointerEventData data)
	{
		MakeFoodsMgr.mgr.HideHandMove();
	}

	/// <summary>
	/// One-shot like the other drop handlers. As gridder's first sibling, the spoon is drawn behind
	/// the gridder's other children, at a fixed pouring position.
	/// </summary>
	private void OnSpoonEnterTrigger(Collider2D coll)
	{
		if (checkSpoon.IsOnTriggerEnter)
		{
			return;
		}
		checkSpoon.IsOnTriggerEnter = true;
		dragSpoon.enabled = false;
		spoon.parent = gridder;
		spoon.SetAsFirstSibling();
		spoon.localPosition = new Vector2(93, 200);
		SpoonDropFlour();
	}
}

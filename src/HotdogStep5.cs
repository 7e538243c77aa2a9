/*
 * Drives a hot dog decorating step that runs in three stages: pick a box, decorate (meat, cheese,
 * vegetables, others, or painted sauce), then photograph the result and start eating.
 * BtnEvent_Next advances _stepNext from 0 to 1 to 2 and triggers the slide animations between
 * stages. Button handlers share _boxIdx, _decType and _decIdx, which pick the asset urls. Sauce is
 * painted each frame in Update while the dragged bottle's collider overlaps the food trigger.
 * MyDrag and CheckTrigger events feed that painting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class HotdogStep5 : MonoBehaviour
{
	public Transform BoxListRoot;		// 盒子列表根节点
	public Transform decListRoot;		// 附件选项列表根节点
	public Transform decRoot;			// 装饰根节点
	public Transform decSelState;		// 附件选择状态

	public Transform foodRoot;			// 热狗水果根节点
	public Transform handClick;			// 点击 手指提示
	public RenderTexturePainter painter;

	public ScrollRect boxSR;
	public ScrollRect decSR;

	public DynamicAsset boxDown;
	public DynamicAsset boxUp;
	public DynamicAsset[] decDown;
	public DynamicAsset[] decUp;

	public Button[] btnDecType;
	public MyDrag dragSauce;
	public Image penSource;
	public Button btnNext;
	public Button btnReset;

	public LockItem[] lockItemList;

	/// <summary>
	/// Both arrays have 20 slots, so BoxListRoot needs at least 20 children and decListRoot at most
	/// 20.
	/// </summary>
	private DynamicAsset[] boxList = new DynamicAsset[20];
	private DynamicAsset[] decIcon = new DynamicAsset[20];
	private Button _curTypeBtn = null;

	/// <summary>
	/// Components are stored on a 0–255 scale and divided by 255 in SetPaintPen, so 223 becomes
	/// about 0.875. Each entry is indexed by _decIdx, and there are 15 entries, one per sauce icon.
	/// </summary>
	private readonly Color[] _penColor = new Color[] {
		new Color(223, 35, 21),     
		new Color(245, 216, 91),    
		new Color(225, 190, 11),    
		new Color(82, 165, 63),     
		new Color(246, 54, 21),     
		new Color(255, 216, 0),     
		new Color(184, 65, 58),     
		new Color(198, 222, 43),    
		new Color(255, 245, 176),  
		new Color(255, 210, 159), 	
		new Color(108, 222,   7),   
		new Color(244, 211, 104),   
		new Color(254, 177, 125), 	
		new Color(177,  97,  27),   
		new Color(155,  45, 169)    
	};

	private int _boxIdx;		// 选择的盒子 索引值
	private int _decType;		// 选择的 装饰类型
	private int _decIdx = -1;	// 选择的具体装饰 索引值
	/// <summary>
	/// Stage of BtnEvent_Next: 0 is box choice, 1 is decorating, 2 is photo and eating.
	/// </summary>
	private int _stepNext;		// 下一步 装饰

	private bool _canPaint;		// 是否可以画
	private bool _dragPrompt;	// 拖拽提示

	// 音效需要
	private bool _meatUse;
	private bool _cheeseUse;
	private bool _vegeies;
	private bool _sauceUse;
	private CheckTrigger checkSauce;

	void Start()
	{
		AddEvent();
		InitBoxList();
		BoxEnter();
	}

	void Update()
	{
		// The screen position of the bottle's first child, likely the nozzle, becomes the brush
		// point every frame while painting is allowed.
		if (_canPaint)
		{
			Vector2 pos = Camera.main.WorldToScreenPoint(dragSauce.transform.GetChild(0).position);
			painter.Drawing(pos, null);
		}

		// Next reappears once eating has progressed to at least 10%.
		if (EatFoodMgr.mgr._canEat && EatFoodMgr.mgr.checkEatOver.Progress >= 0.1f)
		{
			btnNext.gameObject.SetActive(true);
		}
	}

	void AddEvent()
	{
		dragSauce.OnBeginDragAction += OnSaucePaintBeginDrag;
		dragSauce.OnEndDragAction += OnSaucePaintEndDrag;
		// The bottle stays undraggable until SauceEnter finishes its jump.
		dragSauce.enabled = false;
		checkSauce = dragSauce.GetComponent<CheckTrigger>();
		checkSauce.OnTriggerEnterAction += OnSaucePaintEnterTrigger;
		checkSauce.OnTriggerExitAction += OnSaucePaintExitTrigger;
	}

	void InitBoxList()
	{
		for (int i = 0; i < boxList.Length; i++)
		{
			boxList[i] = BoxListRoot.GetChild(i).GetComponent<DynamicAsset>();
			// Urls are 1-based, so child 0 loads boxIcon/1.png.
			boxList[i].url = "MLABS1082/MakeFood/HotDog/Step5/boxIcon/" + (i + 1) + ".png";
		}
	}

	void BoxEnter()
	{
		MusicMgr.PlayOnceM("Selection bar move in");
		boxUp.gameObject.SetActive(true);
		// Scrolling is disabled while the panel slides in and the content scrolls 1406.6 left and
		// then back, so user input cannot fight the tween. It is re-enabled only at the end of the
		// chain.
		boxSR.enabled = false;
		boxSR.transform.DOLocalMoveY(-360, 1.25f).OnComplete(() =>
		{
			boxSR.content.DOLocalMoveX(-1406.6f, 0.85f).OnComplete(() =>
			{
				boxSR.content.DOLocalMoveX(1406.6f, 0.85f).OnComplete(() =>
				{
					boxSR.enabled = true;
				});
			});
		});
	}

	void SetBox()
	{
		// Box indices 0–12 except 9 share down/1.png; the rest use their own. For example, index 5
		// gives down/1.png and on/6.png, while index 9 gives down/10.png and on/10.png.
		if (_boxIdx <= 12 && _boxIdx != 9)
		{
			boxDown.url = "MLABS1082/MakeFood/HotDog/Step5/box/down/" + 1 + ".png";
		}
		else
		{
			boxDown.url = "MLABS1082/MakeFood/HotDog/Step5/box/down/" + (_boxIdx + 1) + ".png";
		}
		boxUp.url = "MLABS1082/MakeFood/HotDog/Step5/box/on/" + (_boxIdx + 1) + ".png";
	}

	void DecEnter()
	{
		MusicMgr.PlayOnceM("Selection bar move in");
		MusicMgr.PlayOnceM("Time to decorate");
		// 默认选择第一种 (肉的)
		SetDecIconList(0);
		btnDecType[0].interactable = false;
		_curTypeBtn = btnDecType[0];
		decRoot.DOLocalMoveY(-360, 1.25f).OnComplete(() =>
		{
			decSR.content.DOLocalMoveX(682, 0.85f);
		});
	}

	void SetDecIconList(int type)
	{
		// Width is itemCount times icon width: meat gives 15×130=1950, and sauce gives 15×90=1350.
		// Children beyond itemCount are hidden, so switching from 20 cheese icons to 10 others
		// hides the last 10.
		int itemCount = 0;
		int width = 0;
		float posY = -16.84f;
		string path = string.Empty;
		switch (type)
		{
			case 0:
				itemCount = 15;
				width = 130;
				path = "MLABS1082/Decoration/Icon/meat/";				// 肉的
				break;
			case 1:
				itemCount = 20;
				width = 130;
				path = "MLABS1082/Decoration/Icon/cheese/";			// 芝士
				break;
			case 2:
				itemCount = 20;
				width = 130;
				path = "MLABS1082/Decoration/Icon/vegetables/";		// 蔬菜
				break;
			case 3:
				itemCount = 10;
				width = 130;
				posY = -40;
				path = "MLABS1082/Decoration/Icon/Others/";			// 其他的
				break;
			case 4:
				itemCount = 15;
				width = 90;
				path = "MLABS1082/Decoration/Icon/sauce/";				// 蘸酱
				break;
		}

		decListRoot.localPosition = new Vector2(0, posY);
		decListRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(itemCount * width, 128);
		decSR.content.GetComponent<RectTransform>().sizeDelta = new Vector2(itemCount * width, 100);

		for (int i = 0; i < decListRoot.childCount; i++)
		{
			decIcon[i] = decListRoot.GetChild(i).GetComponent<DynamicAsset>();
			if (i < itemCount)
			{
				decIcon[i].gameObject.SetActive(true);
				decIcon[i].url = path + (i + 1) + ".png";
				StartCoroutine(GameMgr.SetImgNativeSize(decIcon[i].transform, 0.1f));
			}
			else
			{
				decIcon[i].gameObject.SetActive(false);
			}
		}
	}

	void SetDecSelState()
	{
		// Moving the marker under the chosen icon keeps it on that icon as the list scrolls.
		// _decIdx must be a valid index, and BtnEvent_SelItem sets it first.
		decSelState.parent = decIcon[_decIdx].transform;
		decSelState.localPosition = Vector2.zero;
		decSelState.gameObject.SetActive(true);
	}

	/// <summary>
	/// Only types 0–3 reach here, because BtnEvent_Dec returns on type 4. There is one up and one
	/// down slot per type, so a new item of the same type replaces the previous one.
	/// </summary>
	void SetFoodDec(bool up)
	{
		string path = string.Empty;
		switch (_decType)
		{
			case 0:
				path = "MLABS1082/Decoration/meat/";				// 肉的
				break;
			case 1:
				path = "MLABS1082/Decoration/cheese/";				// 芝士
				break;
			case 2:
				path = "MLABS1082/Decoration/vegetables/";			// 蔬菜
				break;
			case 3:
				path = "MLABS1082/Decoration/Others/";				// 其他的
				break;
		}
		if (up)
		{
			decUp[_decType].gameObject.SetActive(true);
			decUp[_decType].url = path + (_decIdx + 1) + ".png";
			StartCoroutine(GameMgr.SetImgNativeSize(decUp[_decType].transform, 0.2f));
		}
		else
		{
			decDown[_decType].gameObject.SetActive(true);
			decDown[_decType].url = path + (_decIdx + 1) + ".png";
			StartCoroutine(GameMgr.SetImgNativeSize(decDown[_decType].transform, 0.2f));
		}
	}

	void SauceEnter()
	{
		// Dragging is off during the jump and turned back on in OnComplete, after SetOldPos
		// records the landing spot as the drag's home position.
		dragSauce.enabled = false;

		StartCoroutine(SetPaintPen());
		dragSauce.GetComponent<DynamicAsset>().url = "MLABS1082/Decoration/sauce/sauce2/" + (_decIdx + 1) + ".png";
		dragSauce.transform.DOLocalJump(new Vector2(175, 290), 120, 1, 0.85f).OnComplete(() =>
		{
			if (!_dragPrompt)
			{
				MakeFoodsMgr.mgr.HandPromptMove(new Vector2(260, 230), new Vector2(21, -23));
				_dragPrompt = true;
			}
			btnNext.gameObject.SetActive(true);
			dragSauce.enabled = true;
			dragSauce.SetOldPos();
		});
	}

	IEnumerator SetPaintPen()
	{
		penSource.GetComponent<DynamicAsset>().url = "MLABS1082/Decoration/sauce/sauce1/" + (_decIdx + 1) + ".png";
		// The new url gets 0.1 s before the sprite's texture and the matching color are copied
		// into the painter.
		yield return new WaitForSeconds(0.1f);
		painter.penTex = penSource.sprite.texture;
		painter.penColor = new Color(_penColor[_decIdx].r / 255, _penColor[_decIdx].g / 255, _penColor[_decIdx].b / 255);
	}

	void TakePhotoAndEatInit()
	{
		// The background image, Home and Menu buttons are off only across the capture calls and
		// are restored at the end.
		HotDogMgr.mgr.transform.GetComponent<RawImage>().enabled = false;
		MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(false);
		MenuListMgr.mgr.btnMenu.gameObject.SetActive(false);
		Texture2D tex = EatFoodMgr.mgr._capture.CaptureTexture2D(true);
		Sprite spr = EatFoodMgr.mgr._capture.CaptureSprite(tex);
		PhonePanelOnly.mgr.Init(spr, Vector2.zero, new Vector2(600, 900));
		// The four GameMgr lists each gain one entry, keeping the same index aligned across photo,
		// second photo (null here), food id and rect.
		GameMgr.photos.Add(spr);
		GameMgr.photos2.Add(null);
		GameMgr.countryId.Add(GameMgr.foodID);
		GameMgr.phptoRect.Add(new Rect(0, 0, 600, 900));
		boxDown.gameObject.SetActive(false);
		boxUp.gameObject.SetActive(false);

		EatFoodMgr.mgr.SetBoxInfo(new Vector2(0, -0.25f), new Vector2(4.5f, 2));
		EatFoodMgr.mgr.eatOverValue = 0.1f;
		EatFoodMgr.mgr.paint.brushScale = 1f;
		StartCoroutine(EatFoodMgr.mgr.ScreenshotToEat());
		foodRoot.gameObject.SetActive(false);
		painter.gameObject.SetActive(false);
		HotDogMgr.mgr.transform.GetComponent<RawImage>().enabled = true;
		MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(true);
		MenuListMgr.mgr.btnMenu.gameObject.SetActive(true);
		boxDown.gameObject.SetActive(true);
		boxUp.gameObject.SetActive(true);
	}

	public void BtnEvent_SelBox(int idx)
	{
		MusicMgr.PlayOnceM("Click button");
		MusicMgr.PlayRandM(MusicMgr.randAudio);

		_boxIdx = idx;
		SetBox();
		btnNext.gameObject.SetActive(true);
	}

	public void BtnEvent_SelDecType(int idx)
	{
		MusicMgr.PlayOnceM("Click button");
		// The chosen type's button is disabled and the previous one re-enabled, so exactly one
		// type button is non-interactable.
		btnDecType[idx].interactable = false;
		MakeFoodsMgr.mgr.HideHandClick();
		MakeFoodsMgr.mgr.HideHandMove();
		handClick.gameObject.SetActive(false);

		// The sauce bottle is parked off screen at x 800, and _decIdx is reset to -1, so
		// BtnEvent_Dec ignores taps until a new item is picked.
		dragSauce.transform.DOKill();
		dragSauce.transform.localPosition = new Vector2(800, 295);

		_decType = idx;
		SetDecIconList(idx);
		decSelState.gameObject.SetActive(false);
		_decIdx = -1;

		if (_curTypeBtn != null)
		{
			_curTypeBtn.interactable = true;
		}
		_curTypeBtn = btnDecType[idx];
		for (int i = 0; i < lockItemList.Length; i++)
		{
			lockItemList[i].SetDecorateType(idx);
			lockItemList[i].gameObject.SetActive(lockItemList[i].CheckUnlockState());
		}
	}

	public void BtnEvent_SelItem(int idx)
	{
		// Re-clicking the selected item does nothing, which avoids replaying sounds and restarting
		// the sauce jump.
		if (idx == _decIdx)
		{
			return;
		}
		MusicMgr.PlayOnceM("loading_1");
		MusicMgr.PlayRandM(MusicMgr.randAudio);

		_decIdx = idx;
		SetDecSelState();
		if (_decType == 4)
		{
			SauceEnter();
		}
		else
		{
			// Random.Range with ints excludes the upper bound, so this yields 0 or 1 and places
			// the hint at one of two heights.
			float posY = Random.Range(0, 2) == 0 ? -48 : -120;
			handClick.gameObject.SetActive(true);
			handClick.localPosition = new Vector2(95, posY);
		}
	}

	public void BtnEvent_Dec(bool up)
	{
		if (_decIdx == -1 || _decType == 4)
		{
			return;
		}
		// Each first use of a type marks its entry in list1 (2 meat, 3 cheese, 4 vegetables) once;
		// the flags stop repeat calls.
		if (_decType == 0 && !_meatUse)
		{
			_meatUse = true;
			MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1, 2, true);
		}
		if (_decType == 1 && !_cheeseUse)
		{
			_cheeseUse = true;
			MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1, 3, true);
		}
		if (_decType == 2 && !_vegeies)
		{
			_vegeies = true;
			MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1, 4, true);
		}
		btnReset.gameObject.SetActive(true);
		btnNext.gameObject.SetActive(true);
		handClick.gameObject.SetActive(false);

		SetFoodDec(up);
		MusicMgr.PlayOnceM("Click button");
	}

	public void BtnEvent_Reset()
	{
		MusicMgr.PlayOnceM("Click button");
		btnReset.gameObject.SetActive(false);
		// On confirm, all four up and down slots and the painted sauce are cleared. On cancel,
		// only the reset button returns.
		MakeFoodsMgr.mgr.ShowTips(TipsManager.reset, () =>
		{
			for (int i = 0; i < 4; i++)
			{
				decUp[i].gameObject.SetActive(false);
				decDown[i].gameObject.SetActive(false);
			}
			MusicMgr.PlayOnceM("Fall down");
			painter.ClearCanvas();
			MakeFoodsMgr.mgr.HideBlakMask();
		}, () =>
		{
			MakeFoodsMgr.mgr.HideBlakMask();
			btnReset.gameObject.SetActive(true);
		});
	}

	public void BtnEvent_Next()
	{
		MusicMgr.PlayOnceM("Click button");
		btnNext.gameObject.SetActive(false);
		if (_stepNext == 0)
		{
			_stepNext = 1;
			boxSR.transform.DOLocalMoveY(-800, 1.25f).OnComplete(() =>
			{
				DecEnter();
			});
		}
		else if (_stepNext == 1)
		{
			_stepNext = 2;
			btnReset.gameObject.SetActive(false);

			// Entry 5 of list1 is set on the first pass through this stage.
			if (!_sauceUse)
			{
				_sauceUse = true;
				MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1, 5, true);
			}

			MakeFoodsMgr.mgr.HideHandMove();
			MakeFoodsMgr.mgr.HideHandClick();
			dragSauce.transform.DOLocalMoveX(800, 1.25f);
			decRoot.DOLocalMoveY(-800, 1.25f).OnComplete(() =>
			{
				TakePhotoAndEatInit();
			});
		}
		else if (_stepNext == 2)
		{
			EatFoodMgr.mgr.eatTips.gameObject.SetActive(false);
			EatFoodMgr.mgr._canEat = false;
			PhonePanelOnly.mgr.Show();
		}
	}

	#region 画酱料
	void OnSaucePaintBeginDrag(MyDrag drag, PointerEventData data)
	{
		// While dragging, the bottle moves under the box's parent at sibling index 0, and it tilts
		// 150° to pour.
		drag.transform.parent = boxUp.transform.parent;
		drag.transform.SetSiblingIndex(0);
		MakeFoodsMgr.mgr.HideHandMove();
		drag.transform.DOLocalRotate(new Vector3(0, 0, 150), 0.15f);
	}

	void OnSaucePaintEndDrag(MyDrag drag, PointerEventData data)
	{
		// On release, it returns under this object with no rotation.
		drag.transform.parent = this.transform;
		drag.transform.localEulerAngles = new Vector3(0, 0, 0);
	}

	void OnSaucePaintEnterTrigger(Collider2D coll)
	{
		_canPaint = true;
		MusicMgr.PlayLoopM("Pouring sauce", true);
		btnReset.gameObject.SetActive(true);
	}

	void OnSaucePaintExitTrigger(Collider2D coll)
	{
		// EndDraw runs when the nozzle leaves the trigger, closing the current stroke before
		// painting stops.
		painter.EndDraw();
		_canPaint = false;
		MusicMgr.StopLoopM("Pouring sauce");
	}
	#endregion
}

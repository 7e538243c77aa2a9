/*
 * Drives the mixing step as a chain: kettle water, then milk, then the jelly box, then the spoon,
 * each drag object staying disabled until the previous pour's tweens finish. A pour starts when
 * the dragged object's CheckTrigger fires while its IsOnTriggerEnter flag is still false. Stirring
 * is counted in Update on frames where the spoon moved inside the bowl. The first Next press then
 * starts an hourglass wait animated in Update, and the second press moves to the step at index 4.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class JellyStep4 : MonoBehaviour {
	public Transform waterFall;
	public Transform milkFall;
	public Transform waterPot;
	public Transform loading;
	public Transform paoRoot;
	public Transform milkPot;

	public DOTweenAnimation mlight;
	public DynamicAsset jelloPot;

	public DynamicAsset mixWater;

	public UGUIDrag dragKettle;
	public UGUIDrag dragMilk;
	public UGUIDrag dragBox;
	public UGUIDrag dragSpoon;

	public Transform[] stars;
	public Transform hourGlassRoot;
	public Transform particleRoot;

	public UGUISpriteAnimation glassFall;

	public UIMask up;
	public UIMask down;

	public Image fill;
	public GameObject btnNext;

	CheckTrigger checkKettle;
	CheckTrigger checkMilk;
	CheckTrigger checkBox;
	CheckTrigger checkSpoon;

	bool _mixing;
	bool _waterPlay;
	bool _setMenu;
	bool _playOnce;

	Vector3 spoonPos;

	int _mixCount;

	/// <summary>
	/// Bottom of the lower hourglass mask; GlassAnimi raises it by 0.2 per frame until it passes
	/// -160.
	/// </summary>
	float _downMove=-300;
	/// <summary>
	/// Offset of the upper mask, lowered by 0.15 per frame while the sand runs.
	/// </summary>
	float _upMove=-128;

	bool _isGlassFall;

	/// <summary>
	/// 0 until stirring is done and 1 once the hourglass has started; BtnEvent_Next uses it to
	/// choose between starting the hourglass and leaving the step.
	/// </summary>
	int _nextStep;

	void Start () {
		AddEvent();
		KettleEnter();
	}

	void Update () {
		MixJello();
		GlassAnimi();
	}

	void AddEvent()
	{
		dragKettle.OnBeginDragAction+=OnKettleBeginDrag;
		// Each drag starts disabled; the entry and pour tweens enable them one at a time.
		dragKettle.enabled=false;
		checkKettle=dragKettle.GetComponent<CheckTrigger>();
		checkKettle.OnTriggerEnterAction+=OnKettleEnterTrigger;

		dragMilk.OnBeginDragAction+=OnMilkBeginDrag;
		dragMilk.enabled=false;
		checkMilk=dragMilk.GetComponent<CheckTrigger>();
		checkMilk.OnTriggerEnterAction+=OnMilkEnterTrigger;

		dragBox.OnBeginDragAction+=OnJelloBoxBeginDrag;
		dragBox.enabled=false;
		checkBox=dragBox.GetComponent<CheckTrigger>();
		checkBox.OnTriggerEnterAction+=OnJelloBoxEnterTrigger;

		dragSpoon.OnBeginDragAction+=OnSpoonBeginDrag;
		dragSpoon.OnEndDragAction+=OnSpoonEndDrag;
		dragSpoon.enabled=false;
		checkSpoon=dragSpoon.GetComponent<CheckTrigger>();
		checkSpoon.OnTriggerEnterAction+=OnSpoonEnterTrigger;
		checkSpoon.OnTriggerExitAction+=OnSpoonExitTrigger;

	}

	void KettleEnter() {
		dragKettle.transform.DOLocalMoveX(124,1).OnComplete(()=>
			{
				dragKettle.enabled=true;
				MakeFoodsMgr.mgr.HandPromptMove(new Vector2(196,180),new Vector2(88,-130),LoopType.Restart);
			});
	}

	void DropWater()//液晶壶倒水
	{
		// Moves over the pot, tilts 50 degrees, then fades the water in over 1.5 seconds; only
		// when that fade ends is the kettle sent away and the milk and box brought in.
		dragKettle.transform.DOLocalMove(new Vector2(182,187),0.5f).OnComplete(()=>
			{
				dragKettle.transform.DOLocalRotate(new Vector3(0,0,50),0.5f).OnComplete(()=>
					{
						MusicMgr.PlayOnceM("Pouring juice",0,1);
						waterFall.DOScaleY(1,0.5f);
						waterPot.GetComponent<Image>().DOFade(1,1.5f).OnComplete(()=>
							{
								MusicMgr.PlayOnceM("Great",0,1);
								waterFall.gameObject.SetActive(false);
								dragKettle.transform.DOLocalRotate(Vector3.zero,0.5f);
								dragKettle.transform.DOLocalMoveX(800,1);
								mlight.gameObject.SetActive(true);

								BoxEnter();
							});
					});
			});
	}

	void BoxEnter()//牛奶盒移动
	{
		dragMilk.transform.DOLocalMoveX(-200,1).OnComplete(()=>
			{
				MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-110,200),new Vector2(84,-100),LoopType.Restart);
				dragMilk.enabled=true;

			});
		// The box slides in half a second later but stays undraggable until the milk pour has
		// finished.
		dragBox.transform.DOLocalMoveX(200,1).SetDelay(0.5f);
	}

	void DropMilk()//牛奶盒倒牛奶
	{
		dragMilk.transform.DOLocalMove(new Vector2(150,100),0.25f).OnComplete(()=>
			{
				dragMilk.transform.DOLocalRotate(new Vector3(0,0,66),0.5f).OnComplete(()=>
					{
						MusicMgr.PlayOnceM("Pouring juice",0,1);
						milkFall.gameObject.SetActive(true);
						milkPot.GetComponent<Image>().DOFade(1,2f).OnComplete(()=>
							{
								MusicMgr.PlayOnceM("Wow! You are so talented",0,1);
								milkFall.gameObject.SetActive(false);
								dragMilk.transform.DOLocalRotate(Vector3.zero,0.25f);

								dragMilk.transform.DOLocalMoveX(800,1).OnComplete(()=>
									{
										MakeFoodsMgr.mgr.HandPromptMove(new Vector2(300,180),new Vector2(88,-130),LoopType.Restart);
										// The jelly box becomes draggable only after the milk
										// carton has moved away.
										dragBox.enabled=true;
									});

								MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list5,3,true); 
							});
					});
			});
	}

	void DropJello()//果冻盒倒果冻
	{
		// The particle is the box's first child; it plays while the jelly image fades in and is
		// then stopped and hidden.
		Particle2DUGUI p=dragBox.transform.GetChild(0).GetComponent<Particle2DUGUI>();

		dragBox.transform.DOLocalMove(new Vector2(97,182),0.25f).OnComplete(()=>
			{
				dragBox.transform.DOLocalRotate(new Vector3(0,0,80),0.5f).OnComplete(()=>
					{
						MusicMgr.PlayOnceM("Pour Cereal",0,1);
						p.Play();
						jelloPot.GetComponent<Image>().DOFade(1,2f).OnComplete(()=>
							{
								MusicMgr.PlayOnceM("Uh-huh",0,1);
								p.Stop();
								p.gameObject.SetActive(false);

								dragBox.transform.DOLocalRotate(Vector3.zero,0.25f).OnComplete(()=>
									{
										dragBox.transform.DOLocalMoveX(-800,1);

										// The spoon arrives only after the box has turned back
										// upright.
										SpoonEnter();
									});



							});
					});
			});
	}
	void SpoonEnter()
	{
		dragSpoon.transform.DOLocalMoveX(138,1).OnComplete(()=>
			{
				dragSpoon.enabled=true;
			});
	}

	void MixJello()
	{
		if(_mixing)
		{
			// Counting needs movement: a frame where the spoon sits still in the bowl adds
			// nothing, so 800 counts means 800 frames with a new position.
			if(spoonPos!=dragSpoon.transform.localPosition)
			{
				StartCoroutine(MusicMgr.PlayOnceMProtect("Liquid mixing",4.5f));

						spoonPos=dragSpoon.transform.localPosition;
						_mixCount++;
						GameMgr.Log("_mixCount:"+_mixCount);

						loading.gameObject.SetActive(true);
						// Example: 400 moved frames give a fill of 0.5.
						fill.fillAmount=_mixCount/800f;

						WaterPlay();

						// At 20 the three separate layers are swapped for one mixed image, which
						// counts 250 and 400 change to the second and third stage.
						if(_mixCount==20)
						{
							waterPot.gameObject.SetActive(false);
							jelloPot.gameObject.SetActive(false);
							milkPot.gameObject.SetActive(false);
							mixWater.gameObject.SetActive(true);
							mixWater.url="MLABS1082/MakeFood/Jelly/Step4/mix/1.png";

						}
						else if(_mixCount==250)
						{
							mixWater.url="MLABS1082/MakeFood/Jelly/Step4/mix/2.png";
							GameMgr.StarPLay(stars[0]);
							MusicMgr.PlayOnceM("Magic effect",0,1);
						}
						else if(_mixCount==400)
						{
							mixWater.url="MLABS1082/MakeFood/Jelly/Step4/mix/3.png";
							GameMgr.StarPLay(stars[1]);
							MusicMgr.PlayOnceM("Magic effect",0,1);
						}
						else if(_mixCount==800)
						{
							MusicMgr.PlayOnceM("Kids Laughing 2",0,1);
							GameMgr.StarPLay(stars[2]);
							MusicMgr.PlayOnceM("Magic effect",0,1);
							// Disabling the drag and clearing _mixing stop further counting, so
							// the 800 branch runs once.
							dragSpoon.enabled=false;
							_mixing=false;
							dragSpoon.transform.DOLocalMoveX(800,1).OnComplete(()=>
								{
									loading.gameObject.SetActive(false);
									btnNext.gameObject.SetActive(true);
								});
						}
					}
		}
	}

	void WaterPlay()
	{
		// Only one squash tween runs at a time; four yoyo loops of 0.25 seconds take one second
		// before the scale is restored and a new one may start.
		if(_waterPlay)
		{
			return;
		}
		_waterPlay=true;
		mixWater.transform.DOScale(0.95f,0.25f).SetLoops(4,LoopType.Yoyo).OnComplete(()=>
			{
				mixWater.transform.localScale=Vector2.one;
				_waterPlay=false;
			});
	}

	void HourglassEnter()
	{
		MusicMgr.PlayLoopM("Water boiling",true);
		// Sets the lower mask before the hourglass slides in, so it shows the starting -300
		// position.
		down.maskSize=new Rect(-76,_downMove,150,280);
		hourGlassRoot.DOLocalMoveX(0,1).SetDelay(1).OnComplete(()=>
			{
				paoRoot.gameObject.SetActive(true);
				particleRoot.gameObject.SetActive(true);
				_isGlassFall=true;
			});
	}

	void GlassAnimi()
	{
		if(_isGlassFall)
		{
			up.maskSize=new Rect(-76,_upMove,150,240);
			down.maskSize=new Rect(-76,_downMove,150,280);
			// Starting at -300 and rising 0.2 per frame, this takes about 700 frames, during which
			// the upper value drops by about 105.
			if(_downMove<-160)
			{
				glassFall.gameObject.SetActive(true);
				_downMove+=0.2f;
				_upMove-=0.15f;
			}
			else
			{
				MusicMgr.PlayOnceM("Ding",0,1);
				MusicMgr.PlayOnceM("Well done",0,1);
				particleRoot.gameObject.SetActive(false);
				glassFall.gameObject.SetActive(false);
				_isGlassFall=false;
				// Sets the upper mask to a fixed final position instead of the accumulated value.
				up.maskSize=new Rect(-76,-215,150,240);
				hourGlassRoot.DOLocalMoveX(-800,1).SetDelay(0.5f);
				btnNext.gameObject.SetActive(true);
			}
		}
	}

	public void BtnEvent_Box()
	{
		MakeFoodsMgr.mgr.HideHandClick();
	}

	public void BtnEvent_Next()
	{
		MusicMgr.PlayOnceM("Click button",0,1);
		btnNext.gameObject.SetActive(false);

		// The same Next button serves twice: the first press after stirring starts the hourglass,
		// the second leaves the step.
		if(_nextStep==0)
		{
			_nextStep=1;
			HourglassEnter();
		}
		else if(_nextStep==1)
		{
			JellyMgr.mgr.steps[4].SetActive(true);
			gameObject.SetActive(false);
			// Stops the boiling loop started in HourglassEnter.
			MusicMgr.StopLoopM("Water boiling");
		}
	}


	void OnKettleBeginDrag(UGUIDrag drag,UnityEngine.EventSystems.PointerEventData data)//开始拖动液晶壶
	{
		MakeFoodsMgr.mgr.HideHandMove();
	}
	void OnKettleEnterTrigger(Collider2D coll)
	{
		// Setting the flag and disabling the drag stop the kettle from being moved or starting
		// another pour while the tweens run.
		if(!checkKettle.IsOnTriggerEnter)
		{
			checkKettle.IsOnTriggerEnter=true;

			dragKettle.enabled=false;
			DropWater();
		}
	}

	void OnMilkBeginDrag(UGUIDrag drag,UnityEngine.EventSystems.PointerEventData data)//开始拖动牛奶盒
	{
		MakeFoodsMgr.mgr.HideHandMove();
	}
	void OnMilkEnterTrigger(Collider2D coll)
	{
		if(!checkMilk.IsOnTriggerEnter)
		{
			checkMilk.IsOnTriggerEnter=true;

			dragMilk.enabled=false;
			DropMilk();
		}
	}

	void OnJelloBoxBeginDrag(UGUIDrag drag,UnityEngine.EventSystems.PointerEventData data)//开始拖动果冻盒
	{
		MakeFoodsMgr.mgr.HideHandMove();
	}
	void OnJelloBoxEnterTrigger(Collider2D coll)
	{
		if(!checkBox.IsOnTriggerEnter)
		{
			checkBox.IsOnTriggerEnter=true;

			dragBox.enabled=false;
			DropJello();
		}
	}

	void OnSpoonBeginDrag(UGUIDrag drag,UnityEngine.EventSystems.PointerEventData data)//开始拖动勺子
	{
		MakeFoodsMgr.mgr.HideHandMove();
		// Released inside the bowl, the spoon stirs again as soon as it is dragged.
		if(checkSpoon.IsOnTriggerEnter) OnSpoonEnterTrigger(null);
	}
	void OnSpoonEndDrag(UGUIDrag drag,UnityEngine.EventSystems.PointerEventData data)//停止拖动勺子
	{
		dragSpoon.GetComponent<DynamicAsset>().url="MLABS1082/MakeFood/Jelly/Step1/suger_spoon.png";
		_mixing=false;
	}
	/// <summary>
	/// Mixing is also cleared on drag end and on trigger exit; either one stops counting, and a new
	/// drag that starts inside the bowl resumes it.
	/// </summary>
	void OnSpoonEnterTrigger(Collider2D coll)
	{
		dragSpoon.GetComponent<DynamicAsset>().url="MLABS1082/MakeFood/Jelly/Step1/suger_spoon1.png";
		_mixing=true;
		// The flag is set here as well because OnSpoonBeginDrag calls this method with a null
		// collider; resetting spoonPos means the entry frame itself is not counted.
		checkSpoon.IsOnTriggerEnter=true;
		spoonPos=dragSpoon.transform.localPosition;

		// The stirring prompt voice plays only on the first entry.
		if(!_playOnce)
		{
			_playOnce=true;
			MusicMgr.PlayOnceM("Keep stirring until its nice and smooth",0,1);
		}
	}
	void OnSpoonExitTrigger(Collider2D coll)
	{
		dragSpoon.GetComponent<DynamicAsset>().url="MLABS1082/MakeFood/Jelly/Step1/suger_spoon.png";
		_mixing=false;
		checkSpoon.IsOnTriggerEnter=false;
		// Leaving the bowl cuts the mixing sound at once.
		MusicMgr.StopOnceM("Liquid mixing");
	}
}

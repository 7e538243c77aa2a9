/*
 * Runs the freezing step: the chosen mould shrinks into the machine, one button opens the door,
 * and the switch button starts freezing. While freezing, Update advances a per-frame counter. The
 * switch is only usable again from frame 700, so turning it off between 700 and 799 succeeds,
 * while reaching 800 turns the jelly to ice and resets the run. _open tells the switch handler
 * whether its next press starts or stops the machine.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class JellyStep3 : MonoBehaviour {
	public Transform machine;
	public Transform loading;
	public Transform gou;
	public Transform[] models;
	public Button door;
	public Button btnStwich;
	public Image fill;
	public Image ice;
	public GameObject btnNext;
	Transform curModel;

	bool _open; //开关状态，开启为true
	bool _freezen;
	int _freezenCount;

	void Start () {
		Init();
	}

	void Update () {
		Freezen();
	}

	void Init() {
		// The mould index from JellyMgr picks both the shown object and curModel; its first three
		// children are expected to carry the flower images.
		models[JellyMgr.mgr._model].gameObject.SetActive(true);
		curModel=models[JellyMgr.mgr._model];
		DynamicAsset[] flowers=new DynamicAsset[3];
		for (int i = 0; i < 3; i++) {
			flowers[i]=curModel.GetChild(i).GetComponent<DynamicAsset>();
			// The flower set number is one-based and the piece number zero-based, so flowerId 0
			// and i 2 give "1_2.png".
			flowers[i].url="MLABS1082/MakeFood/Jelly/Step1/flower/"+(JellyMgr.mgr._flowerId+1)+"_"+i+".png";
			StartCoroutine(GameMgr.SetImgNativeSize(flowers[i].transform,0.85f));
		}
		curModel.DOScale(new Vector2(0.5f,0.5f), 1.0f);
		curModel.DOLocalMoveY(15, 1f).OnComplete(()=>
			{
				// SetAsFirstSibling makes UGUI draw the mould before, and so behind, the machine's
				// other children.
				curModel.parent=machine;
				curModel.SetAsFirstSibling();

				MakeFoodsMgr.mgr.HandPromptMove(new Vector2(90,511),new Vector2(90,300),LoopType.Restart);
				door.interactable=true;

			});
			
	}

	void Freezen()//冰冻过程
	{	
		if(_freezen)
		{
			_freezenCount++;
			// The fill is counter/1000, so it reads 0.7 when the done signal comes at 700 and 0.8
			// when the jelly freezes over.
			fill.fillAmount=_freezenCount/1000f;

			if(_freezenCount==2)
			{
				MusicMgr.PlayLoopM("Freezer running",true);
			}
			if(_freezenCount==700)
			{
				gou.gameObject.SetActive(true);

				MusicMgr.PlayOnceM("Ding",0,1);

				// Clearing _open makes the next switch press take the stop branch, which is the
				// success path.
				_open=false;
				btnStwich.interactable=true;

			    curModel.GetChild(4).gameObject.SetActive(true);
				MakeFoodsMgr.mgr.HandPromptClick(new Vector2(358,-176));
			}
			else if(_freezenCount==750)
			{
				MusicMgr.PlayOnceM("Digital alarm clock warning",0,1);
			}
			else if(_freezenCount==800)
			{
				gou.gameObject.SetActive(false);
				curModel.GetChild(4).gameObject.SetActive(false);

				MusicMgr.PlayOnceM("Ice craking",0,1);
				ice.DOFade(1f,0.5f);
				MusicMgr.PlayOnceM("Oops. It's turned into ice blocks. Let's try again",0,1);
				Reset();
			}
		}
	}

	void Reset()
	{
		_freezen=false;
		_freezenCount=0;
		MusicMgr.StopLoopM("Freezer running");
		fill.fillAmount=0f;
		loading.gameObject.SetActive(false);
		MakeFoodsMgr.mgr.HideHandClick();

		// With _open true again, the next switch press restarts freezing from a zero count.
		_open=true;
		btnStwich.interactable=true;
		MakeFoodsMgr.mgr.HandPromptClick(new Vector2(358,-176));
	}
		

	public void BtnEvent_Door()
	{
		MakeFoodsMgr.mgr.HideHandMove();

		door.interactable=false;
		MusicMgr.PlayOnceM("Open Close Door",0,1);
		door.transform.DOLocalMoveY(-19.7f, 1f).OnComplete(()=>
			{
				MakeFoodsMgr.mgr.HandPromptClick(new Vector2(358,-176));

				btnStwich.interactable=true;

				_open=true;
			});
	}

	public void BtnEvent_Switch()
	{
		MusicMgr.PlayOnceM("Click button",0,1);
		MakeFoodsMgr.mgr.HideHandClick();

		// The switch stays disabled while freezing until Freezen or Reset enables it again.
		btnStwich.interactable=false;

		if (_open)//供电
		{
			btnStwich.GetComponent<DynamicAsset>().url="MLABS1082/MakeFood/Jelly/Step3/on.png";
			_freezen=true;
			loading.gameObject.SetActive(true);

			// Kills any ice fade left from a failed run and hides the ice before the new one
			// starts.
			ice.DOKill();
			GameMgr.SetImageAlpha(ice.transform,0);

			MusicMgr.StopOnceM("Digital alarm clock warning");
			MusicMgr.StopOnceM("Ice craking");
			MusicMgr.StopOnceM("Oops. It's turned into ice blocks. Let's try again");
		}
		else//关電
		{
			btnStwich.GetComponent<DynamicAsset>().url="MLABS1082/MakeFood/Jelly/Step3/off.png";
			_freezen=false;
			MusicMgr.StopLoopM("Freezer running");
			MusicMgr.StopOnceM("Digital alarm clock warning");
			MusicMgr.PlayOnceM("Ding",0,1);
			MusicMgr.PlayOnceM("Well done",0,1);

			loading.gameObject.SetActive(false);
			door.transform.DOLocalMoveY(350, 1f).OnComplete(()=>
			{
				curModel.DOScale(Vector2.one, 1.0f);
				curModel.DOLocalMoveY(-277, 1f).OnComplete(()=>
				{
						curModel.GetChild(5).GetComponent<Particle2DUGUI>().Play();
						btnNext.gameObject.SetActive(true);
				});
			});
		}
	}

	public void BtnEvent_Next()
	{
		MusicMgr.PlayOnceM("Click button",0,1);
		btnNext.gameObject.SetActive(false);

		JellyMgr.mgr.steps[3].SetActive(true);
		gameObject.SetActive(false);
	}
}

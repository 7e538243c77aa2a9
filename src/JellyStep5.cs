/*
 * Shows the final assembly: Init builds image URLs for the chosen mould, jelly and flowers from
 * JellyMgr's indices, then the bowl slides in. Clicking the bowl pours the milk mix into the
 * mould, and Next activates the step at index 5.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class JellyStep5 : MonoBehaviour {
	public DynamicAsset model;
	public DynamicAsset modelWater;
	public DynamicAsset upStar;
	public DynamicAsset modelMilk;
	public DynamicAsset[] flowers;

	public Transform bowl;
	public Transform mixMilk;
	public GameObject milkFall;

	public GameObject btnNext;

	void Start () {
		Init();
		BowlEnter();
	}

	void Update () {
	
	}

	void Init()
	{
		// Indices are zero-based but filenames one-based, so _model 0 gives "model/1/model1.png".
		model.url="MLABS1082/MakeFood/Jelly/Step2/model/"+(JellyMgr.mgr._model+1)+"/model"+(JellyMgr.mgr._model+1)+".png";
		modelWater.url="MLABS1082/MakeFood/Jelly/Step2/model/"+(JellyMgr.mgr._model+1)+"/"+(JellyMgr.mgr._jello+1)+".png";
		upStar.url="MLABS1082/MakeFood/Jelly/Step3/upstar"+(JellyMgr.mgr._model+1)+".png";
		modelMilk.url="MLABS1082/MakeFood/Jelly/Step5/milk"+(JellyMgr.mgr._model+1)+".png";

		for (int i = 0; i < 3; i++) {
			flowers[i].url="MLABS1082/MakeFood/Jelly/Step1/flower/"+(JellyMgr.mgr._flowerId+1)+"_"+i+".png";
			StartCoroutine(GameMgr.SetImgNativeSize(flowers[i].transform,0.5f));
		}
	}

	void BowlEnter()
	{
		bowl.DOLocalMoveX(152,1).OnComplete(()=>
			{
				MakeFoodsMgr.mgr.HandPromptClick(new Vector2(253,258));
			});
	}

	void DropMixMilk()
	{
		bowl.DOLocalRotate(new Vector3(0,0,50),0.5f).OnComplete(()=>
			{
				MusicMgr.PlayLoopM("Pouring sauce",true);
				milkFall.SetActive(true);
				mixMilk.GetComponent<Image>().DOFade(0,5f);
				// Both fades run for five seconds together: the bowl's milk vanishes while the
				// mould's milk rises to 180/255, about 0.71 alpha.
				modelMilk.GetComponent<Image>().DOFade(180f/255,5f).OnComplete(()=>
					{
						MusicMgr.StopLoopM("Pouring sauce");
						milkFall.SetActive(false);
						bowl.DOLocalRotate(Vector3.zero,0.5f);
						bowl.DOLocalMoveX(800,1);

						btnNext.gameObject.SetActive(true);
					});
			});
	}

	public void BtnEvent_Bowl()
	{
		MusicMgr.PlayOnceM("Click button",0,1);
		// Disabling the bowl button keeps the pour from starting twice.
		bowl.GetComponent<Button>().interactable=false;
		MakeFoodsMgr.mgr.HideHandClick();
		DropMixMilk();
	}

	public void BtnEvent_Next()
	{
		MusicMgr.PlayOnceM("Click button",0,1);
		JellyMgr.mgr.steps[5].SetActive(true);
		gameObject.SetActive(false);
	}
}

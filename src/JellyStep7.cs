/*
 * Shows the finished jelly, lets the player lift away the mold, then takes two captures for the
 * photo panel and starts the eating phase. BtnEvent_Next is a two-press flow through _nextStep:
 * the first press prepares the captures and eating, and the second stops eating and opens the
 * phone panel. CheckEat shows the next button every frame once EatFoodMgr reports that eating is
 * enabled and progress is at least 0.1, matching the eatOverValue set here. Init must run before
 * the buttons are used, because it fills the child references they rely on.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class JellyStep7 : MonoBehaviour
{
    public Transform[] foods;
    public GameObject plate;
    public GameObject btnNext;
    public GameObject flowerDrop;
    private DynamicAsset down;
    private DynamicAsset up;
    private Button model;
    private Particle2DUGUI p;
    private int _nextStep;
    private DynamicAsset[] flowers = new DynamicAsset[3];
    private void Start()
    {
        Init();
    }

    private void Update()
    {
        CheckEat();
    }

    private void Init()
    {
        // Children of the chosen food object: 0 takes the down image, 1 to 3 the flowers, 4 the up
        // image, 5 is the mold button and 6 the particles.
        foods[JellyMgr.mgr._model].gameObject.SetActive(true);
        down = foods[JellyMgr.mgr._model].GetChild(0).GetComponent<DynamicAsset>();
        // Image folders and files are one-based: model 0 with jello 2 gives folder 1 and file
        // 3down.png.
        down.url = "LANVORO1082/MakeFood/Jelly/Step7/" + (JellyMgr.mgr._model + 1) + "/" + (JellyMgr.mgr._jello + 1) + "down.png";
        up = foods[JellyMgr.mgr._model].GetChild(4).GetComponent<DynamicAsset>();
        up.url = "LANVORO1082/MakeFood/Jelly/Step7/" + (JellyMgr.mgr._model + 1) + "/" + (JellyMgr.mgr._jello + 1) + "up.png";
        for (int i = 0; i < 3; i++)
        {
            flowers[i] = foods[JellyMgr.mgr._model].GetChild(i+1).GetComponent<DynamicAsset>();
            flowers[i].url = "LANVORO1082/MakeFood/Jelly/Step1/flower/" + (JellyMgr.mgr._flowerId + 1) + "_" + i + ".png";
            StartCoroutine(GameMgr.SetImgNativeSize(flowers[i].transform, 0.85f));
        }
        model = foods[JellyMgr.mgr._model].GetChild(5).GetComponent<Button>();
        p = foods[JellyMgr.mgr._model].GetChild(6).GetComponent<Particle2DUGUI>();
        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(125, -250));
    }

    private void SetPhonePanelAndInitEat()
    {
        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(false);
        MenuListMgr.mgr.btnMenu.gameObject.SetActive(false);
        transform.GetComponent<RawImage>().enabled = false;
        plate.SetActive(false);
        flowerDrop.SetActive(false);
        // The first capture is taken while the food shows but the plate, background image and
        // flowerDrop are hidden; the second is taken with the plate shown and the food hidden.
        Texture2D texNoFood = EatFoodMgr.mgr._capture.CaptureTexture2D(true);
        Sprite sNoFood = EatFoodMgr.mgr._capture.CaptureSprite(texNoFood);
        plate.SetActive(true);
        foods[JellyMgr.mgr._model].gameObject.SetActive(false);
        Texture2D texFood = EatFoodMgr.mgr._capture.CaptureTexture2D(true);
        Sprite sFood = EatFoodMgr.mgr._capture.CaptureSprite(texFood);
        // Both sprites share one rect, and one entry goes into each of the four GameMgr lists so
        // they stay aligned by index.
        PhonePanelOnly.mgr.Init(sNoFood, new Vector2(13, 25), new Vector2(400, 600));
        PhonePanelOnly.mgr.SetFoodPhoto2(sFood, new Vector2(13, 25), new Vector2(400, 600));
        GameMgr.photos.Add(sNoFood);
        GameMgr.photos2.Add(sFood);
        GameMgr.countryId.Add(GameMgr.foodID);
        GameMgr.phptoRect.Add(new Rect(13, 25, 400, 600));
        EatFoodMgr.mgr.SetBoxInfo(new Vector2(0, -1.37f), new Vector2(3.5f, 3.5f));
        EatFoodMgr.mgr.eatOverValue = 0.1f;
        EatFoodMgr.mgr.paint.brushScale = 1.0f;
        plate.SetActive(false);
        foods[JellyMgr.mgr._model].gameObject.SetActive(true);
        // StartCoroutine runs ScreenshotToEat up to its first yield before returning, so that part
        // sees the food alone without plate or background; the lines after it restore the normal
        // view.
        StartCoroutine(EatFoodMgr.mgr.ScreenshotToEat());
        foods[JellyMgr.mgr._model].gameObject.SetActive(false);
        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(true);
        MenuListMgr.mgr.btnMenu.gameObject.SetActive(true);
        plate.SetActive(true);
        transform.GetComponent<RawImage>().enabled = true;
        flowerDrop.SetActive(true);
    }

    private void CheckEat()
    {
        if (EatFoodMgr.mgr._canEat && EatFoodMgr.mgr.checkEatOver.Progress >= 0.1f)
        {
            btnNext.gameObject.SetActive(true);
        }
    }

    public void BtnEvent_Model()
    {
        MakeFoodsMgr.mgr.HideHandClick();
        model.interactable = false;
        MusicMgr.PlayOnceM("Soda cup", 0, 1);
        MusicMgr.PlayOnceM("Beautiful", 0, 1);
        model.transform.DOLocalMoveY(300, 1.0f).OnComplete(delegate ()
        {
            p.Play();
            // Reparenting to this transform takes the mold out of the food object, so the shake
            // below does not move it.
            model.transform.parent = transform;
            MusicMgr.PlayOnceM("Spring", 0, 1);
            foods[JellyMgr.mgr._model].DOShakeScale(1.5f, 0.3f, 6, 45);
            model.transform.DOLocalMoveX(800, 1.0f);
            btnNext.gameObject.SetActive(true);
        });
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button", 0, 1);
        btnNext.gameObject.SetActive(false);
        // The first press prepares the photos and eating; every later press ends eating and opens
        // the phone panel.
        if (_nextStep == 0)
        {
            _nextStep = 1;
            p.gameObject.SetActive(false);
            MusicMgr.PlayOnceM("Claps", 0, 1);
            SetPhonePanelAndInitEat();
        }
        else
        {
            EatFoodMgr.mgr._canEat = false;
            EatFoodMgr.mgr.eatTips.gameObject.SetActive(false);
            EatFoodMgr.mgr.paint.gameObject.SetActive(false);
            MusicMgr.PlayOnceM("Window pop up", 0, 1);
            PhonePanelOnly.mgr.Show();
            btnNext.gameObject.SetActive(false);
        }
    }
}

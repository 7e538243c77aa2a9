/*
 * Drives the dish-selection map. An airplane either plays an intro flight across the scrolling map
 * or bobs above the previously chosen dish, then flies to the dish the player taps and loads the
 * MakeFood scene. State passes between scenes through GameMgr statics: setMapPlantPos chooses
 * docked versus intro mode, foodID holds the last dish, and rateUsCount counts selections toward
 * the rate-us prompt. While the plane moves, _selFood is set and the ScrollRect is disabled, so
 * the map can be neither scrolled nor tapped again. Smoke puffs and a shake run only while flying.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MapPage : MonoBehaviour
{
    public Transform plant;
    public Transform tipsCanvas;
    public Transform maskTips;
    public Transform[] posRoot;
    public Transform[] smoke;

    public ScrollRect map;
    public Button btnPhone;
    public Button btnHome;

    /// <summary>
    /// Set while a flight or the intro is running; BtnEvent_Food ignores taps while it is true.
    /// </summary>
    private bool _selFood = false;

    void Awake()
    {
        // GameObject.Find returns null when no LaunchPic object exists, so it is checked before
        // GetComponent.
        GameObject lpObj = GameObject.Find("LaunchPic");
        LaunchPic lp = lpObj != null ? lpObj.GetComponent<LaunchPic>() : null;
        if (lp != null)
        {
            lp.ShowPicWithNoAds();
            if (lp.pic.activeSelf) StartCoroutine(lp.HideLuanchPic());
        }
    }

    void Start()
    {
        ModuleManager.Instance.EnterModule("food1.0_select", GameMgr._showMapAds);
        // PlantFly caps rateUsCount at 2, so after two selections the next map load shows the
        // prompt 1.5 s in, and ShowRateUs puts the count back to 0.
        if (GameMgr.rateUsCount == 2) StartCoroutine(GameMgr.DelayAction(1.5f, delegate ()
        {
            ShowRateUs();
        }));

        MusicMgr.PlayBGM("Fun energetic", 1f);
        MusicMgr.PlayOnceM("Let's go travel with foodie to explore world yummy foods");

        btnPhone.gameObject.SetActive(GameMgr._showPhoneBtn);

        SetPlantPos();

        // With no docked plane, taps and scrolling stay blocked until the intro flight in
        // BegainAnimi completes.
        if (!GameMgr.setMapPlantPos)
        {
            map.enabled = false;
            _selFood = true;
        }

        StartCoroutine(GameMgr.DelayAction(1.5f, delegate ()
        {
            BegainAnimi();
        }));
    }

	void Update()
    {

    }

    void BegainAnimi()
    {
        if (!GameMgr.setMapPlantPos)
        {
            // The map content pans to -384 and then back to 384, each leg taking 1.25 s, while the
            // plane crosses over 3.5 s.
            map.content.DOLocalMoveX(-384f, 1.25f)
            .OnComplete(delegate ()
            {
                map.content.DOLocalMoveX(384f, 1.25f);
            });
            MusicMgr.PlayLoopM("Air craft");
            PlayAirSmoke(true);

            plant.DOLocalMoveX(900f, 3.5f)
                .OnComplete(delegate ()
                {
                    // Parks the plane at (-555, 400) and reopens scrolling and taps.
                    // PlayAirSmoke(false) also kills every tween on the plane.
                    plant.localPosition = new Vector2(-555f, 400f);
                    map.enabled = true;
                    _selFood = false;
                    MusicMgr.StopLoopM("Air craft");
                    PlayAirSmoke(false);
                });
        }
        // When returning from a photo, input was never closed, so a flight a tap has started
        // keeps it closed.
    }

    void PlantFly(int id)
    {
        // Detach from the dish marker SetPlantPos may have parented it to, so DOMove below uses
        // map space, and stop the docked bob so it does not fight the flight.
        plant.parent = transform;
        plant.DOKill();

        // GameMgr.foodID still holds the previous dish here, because BtnEvent_Food assigns it
        // after this call. The plane faces right for a dish with the same or higher index and is
        // mirrored otherwise: with 3 as the previous dish, tapping 1 gives x scale -1.
        int scx = id >= GameMgr.foodID ? 1 : -1;
        plant.localScale = new Vector2(scx, 1);
        PlayAirSmoke(true);
        MusicMgr.PlayLoopM("Air craft");

        // Tapping the dish the plane already sits at skips the flight and goes straight to
        // MakeFood.
        if (id == GameMgr.foodID)
        {
            MusicMgr.StopLoopM("Air craft");
            posRoot[id].GetChild(0).GetComponent<Particle2DUGUI>().Play();

            if (GameMgr.rateUsCount < 2) GameMgr.rateUsCount++;
            GameMgr.ChangeScene("MakeFood");
            return;
        }

        // Targets the dish marker's world position raised 0.9 units, so the plane ends just above
        // it.
        plant.DOMove(new Vector2(posRoot[id].position.x, posRoot[id].position.y + 0.9f), 2.5f)
                .OnComplete(delegate ()
                {
                    MusicMgr.StopLoopM("Air craft");
                    MusicMgr.PlayOnceM("Sparkle Pop Bonus");
                    PlayAirSmoke(false);
                    posRoot[id].GetChild(0).GetComponent<Particle2DUGUI>().Play();

                    if (GameMgr.rateUsCount < 2) GameMgr.rateUsCount++;
                    GameMgr.ChangeScene("MakeFood");
                });
    }

    void SetPlantPos()
    {
        if (GameMgr.setMapPlantPos)
        {
            plant.localScale = Vector2.one;
            // Parenting to the chosen dish marker makes the offset (0, 100) relative to that
            // marker. The plane then bobs between 100 and 120 until PlantFly or PlayAirSmoke kills
            // its tweens.
            plant.parent = posRoot[GameMgr.foodID];
            plant.localPosition = new Vector2(0, 100);
            plant.DOLocalMoveY(plant.localPosition.y + 20f, 1f)
                          .SetLoops(-1, LoopType.Yoyo);
        }
    }

    void OneSmokeAnimi(Transform t, float move, bool play, float delay = 0)
    {
        GameMgr.SetImageAlpha(t, 1);
        // Every call resets the puff to full alpha, the exhaust offset (-114, -15) and zero scale,
        // so starting and stopping both leave it in the same initial state.
        t.localPosition = new Vector2(-114f, -15f);
        t.localScale = Vector2.zero;
        t.gameObject.SetActive(play);

        if (play)
        {
            t.DOScale(new Vector2(1.5f, 1.5f), 1.25f)
                   .SetDelay(delay)
                   .SetLoops(-1);
            // The target is computed after the reset, so smoke[0], which has move 180, drifts from
            // -114 to -294 on every loop.
            t.DOLocalMoveX(t.localPosition.x - move, 1.25f)
                   .SetDelay(delay)
                   .SetLoops(-1);
            t.GetComponent<Image>().DOFade(0, 1.25f)
                   .SetDelay(delay)
                   .SetLoops(-1);
        }
        else
        {
            t.DOKill();
            t.GetComponent<Image>().DOKill();
        }
    }

    void PlayAirSmoke(bool play)
    {
        // Three puffs with shrinking drift and delays of 0, 0.5 and 0.85 s form a staggered trail.
        OneSmokeAnimi(smoke[0], 180f, play);
        OneSmokeAnimi(smoke[1], 100f, play, 0.5f);
        OneSmokeAnimi(smoke[2], 40f, play, 0.85f);

        if (play)
        {
            plant.DOShakeScale(0.5f, new Vector2(0.2f, 0.15f), 2, 10, true)
                    .SetLoops(-1, LoopType.Yoyo);
        }
        else plant.DOKill();
    }

    void ShowRateUs()
    {
        maskTips.gameObject.SetActive(true);
        GameMgr.rateUsCount = 0;
        GameMgr.LoadRateUs(tipsCanvas, new Vector2(0, 1200), Vector2.one);
    }

    public void BtnEvent_Food(int id)
    {
        if (_selFood) return;
        MusicMgr.PlayOnceM("Click button");
        _selFood = true;
        map.enabled = false;
        // PlantFly must run before foodID is updated, since it compares against the previous dish.
        PlantFly(id);
        GameMgr.foodID = id;
        // Ids 0 to 4 set the ingredient count and module name; any other id leaves both as the
        // previous selection set them.
        switch (id)
        {
            case 0:
                MusicMgr.PlayOnceM("American hot dogs");
                GameMgr.IngredientsCount = 6;
                GameMgr.moudleName = "food1.0_core_hotdog";
                break;
            case 1:
                MusicMgr.PlayOnceM("Mexican tacos");
                GameMgr.IngredientsCount = 5;
                GameMgr.moudleName = "food1.0_core_taco";
                break;
            case 2:
                MusicMgr.PlayOnceM("Italian pizza");
                GameMgr.IngredientsCount = 9;
                GameMgr.moudleName = "food1.0_core_pizza";
                break;
            case 3:
                MusicMgr.PlayOnceM("Chinese sweet dumplings");
                GameMgr.IngredientsCount = 6;
                GameMgr.moudleName = "food1.0_core_sweetdumplings";
                break;
            case 4:
                MusicMgr.PlayOnceM("Japanese Cherry blossom jelly");
                GameMgr.IngredientsCount = 5;
                GameMgr.moudleName = "food1.0_core_cherryblossomjelly";
                break;
        }
    }

    public void BtnEvent_Home()
    {
        MusicMgr.StopLoopM("Air craft");
        GameMgr.BtnOnClickAnimation(btnHome.transform, true);
        MusicMgr.BtnOnclickAudio("LANVORO1082/Sound/OnceM/Click button", 1f, true);
        GameMgr._showHomeLaunchPic = true;
        GameMgr.ChangeScene("Home");
    }
}

/*
 * Plays the intro of a food's ingredient menu: the background and dish image are picked from
 * GameMgr.foodID, ingredient icons slide one by one onto a rotating roll, and a start button then
 * pops in. Start runs two timed paths at once. InitIngredients runs after 0.5 s, fills
 * _Ingredients and sets _play, while the EnterAnimi coroutine waits 0.55 s and then moves
 * _Ingredients[_index] in turn, so the array must be filled before the slide loop reads it. Update
 * spins the chosen roll while the slides are under way, and the start button hands over to the
 * food's own object in MakeFoodsMgr.foods.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class EnterMenu : MonoBehaviour {
    public DynamicAsset bg;
    public DynamicAsset food;
    public Transform roll10;
    public Transform roll6;
    public Transform roll5;
    public Transform Ingredients;
    public Transform light_roll;
    public Button btnStart;
    public Particle2DUGUI p;
    /// <summary>
    /// Roll picked per food in InitIngredients; ingredient icons are reparented onto it and take
    /// the positions of its children.
    /// </summary>
    private Transform _curRoll;
    /// <summary>
    /// Count of ingredients already slid in; it drives both the slide loop and the window in which
    /// Update spins the roll.
    /// </summary>
    private int _index;
    private bool _play;
    private DynamicAsset[] _Ingredients = new DynamicAsset[10];
    /// <summary>
    /// Degrees the roll turns per frame; SetFood overwrites this start value with 1.25, or with 0.7
    /// for food 2.
    /// </summary>
    private float _roate = 0.85f;
    private string _path = "LANVORO1082/MakeFood/Menu/MenuEnter/";
    private string[] menuList1 = new string[] { "breadsx3", "hotDogsx3", "meats_50g", "cheese", "veggies", "sauces" };
    private string[] menuList2 = new string[] { "cheese", "meats", "sauces", "tacoShelltacoboat1", "veggies" };
    private string[] menuList3 = new string[] { "cheese","flour", "fruits_100g","meats","oil_30ml","salt_5g","sauces", "water_300ml","yeast_10g" };
    private string[] menuList4 = new string[] { "food_coloring", "flowers", "fillings_500g", "flour", "sticky_rice_dough_1kg", "water_500ml" };
    private string[] menuList5 = new string[] { "flowers", "jello_50g", "jelly_mold4", "milk_200ml", "water_500ml" };

    void Awake () {
        bg.url = "LANVORO1082/MakeFood/CountryBg/"+ GameMgr.foodID + ".png";
    }

    void Start ()
    {
        StartCoroutine(GameMgr.DelayAction(0.5f, delegate ()
        {
            InitIngredients();
        }));
        PlayEnter();
    }

    void Update()
    {
        if (_play)
        {
            for (int j = 0; j < _Ingredients.Length; j++)
            {
                _Ingredients[j].transform.eulerAngles = Vector3.zero;
            }
            // Spins only after the first slide is counted and before the last one; with 6
            // ingredients, that is while _index is 1 to 5.
            if (_index > 0 && _index < GameMgr.IngredientsCount)
            {
                _curRoll.Rotate(new Vector3(0, 0, _roate));
                light_roll.Rotate(new Vector3(0, 0, 1));
            }
        }
    }

    private void InitIngredients()
    {
        string[] str = new string[0];
        // Foods 0 to 4 each get a name list and a roll; the roll's children give the slot
        // positions, so the chosen roll needs at least IngredientsCount children.
        switch (GameMgr.foodID)
        {
            case 0:
                str = menuList1;
                _curRoll = roll6;
                break;

            case 1:
                str = menuList2;
                _curRoll = roll5;
                break;

            case 2:
                str = menuList3;
                _curRoll = roll10;
                break;

            case 3:
                str = menuList4;
                _curRoll = roll6;
                break;

            case 4:
                str = menuList5;
                _curRoll = roll5;
                break;
        }
        SetFood(GameMgr.foodID, str);
        _play = true;
    }

    private void SetFood(int id,string[] list)
    {
        _roate = 1.25f;
        if (id == 2)
            _roate = 0.7f;
        food.url = _path + id + ".png";
        StartCoroutine(GameMgr.SetImgNativeSize(food.transform, 0.2f));
        // Children past IngredientsCount are hidden and get no image, so the chosen name list must
        // hold at least IngredientsCount names.
        for (int i = 0; i < Ingredients.childCount; i++)
        {
            _Ingredients[i] = Ingredients.GetChild(i).GetComponent<DynamicAsset>();
            _Ingredients[i].gameObject.SetActive(i < GameMgr.IngredientsCount);
            if (i < GameMgr.IngredientsCount)
            {
                _Ingredients[i].url = _path + "Items/" + list[i] + ".png";
            }
        }

    }

    private void PlayEnter()
    {
        StartCoroutine(EnterAnimi());
    }
    IEnumerator EnterAnimi()
    {
        // Even food ids get one voice line; odd ids get two, with the second delayed by 2.6 s.
        if (GameMgr.foodID % 2 == 0)
        {
            MusicMgr.PlayOnceM("Before we get started, please check all the food ingredients", 0, 1);
        }
        else
        {
            MusicMgr.PlayOnceM("These are all the ingredients we need", 0, 1);
            MusicMgr.PlayOnceM("Dont leave out any of them", 2.6f, 1);
        }
        yield return new WaitForSeconds(0.55f);
        while(_index < GameMgr.IngredientsCount)
        {
            MusicMgr.PlayOnceM("Tools slide in and out", 0, 1);
            // Each icon slides to local x 200 over 0.85 s, then moves onto the roll at the slot
            // child with the same index.
            _Ingredients[_index].transform.DOLocalMoveX(200, 0.85f).OnComplete(delegate ()
            {
                _Ingredients[_index].transform.parent = _curRoll;
                _Ingredients[_index].transform.localPosition = _curRoll.GetChild(_index).localPosition;
            });
            yield return new WaitForSeconds(0.85f);
            _index++;
            // After the last icon, the button scales up with an overshoot and then bobs on Y
            // forever.
            if (_index >= GameMgr.IngredientsCount)
            {
                GameMgr.Log("OK");
                DG.Tweening.Tweener tweener = btnStart.transform.DOScale(Vector2.one,0.85f).SetEase(Ease.OutBack);
                tweener.OnComplete(delegate() {
                    btnStart.transform.DOLocalMoveY(-270, 1.25f).SetLoops(-1, LoopType.Yoyo);
                });
                break;
            }
        }
    }

    public void BtnEvent_Start()
    {
        btnStart.interactable = false;
        MusicMgr.PlayOnceM("Click button", 0, 1);
        p.Play();
        MusicMgr.PlayOnceM("Bling", 0, 1);
        // The 1.25 s delay lets the click sound and particles play before this menu is hidden and
        // the food's object is shown.
        StartCoroutine(GameMgr.DelayAction(1.25f, () => {
            gameObject.SetActive(false);
            MakeFoodsMgr.mgr.foods[GameMgr.foodID].SetActive(true);
        }));
    }
}

using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the MakeFood scene holds around the dishes: the LaunchPic kept from the launcher, the
/// scene manager with its hands, tips box and lock, the checklist, the eating layer and the photo
/// popup. A dish test adds its own steps under foods[foodID].
/// </summary>
public abstract class KitchenWorld : PanelWorld
{
    protected Transform canvas;
    protected MakeFoodsMgr mgr;
    protected MenuListMgr menu;
    protected EatFoodMgr eat;
    protected PhonePanelOnly phone;

    /// <summary>The screen point of a point in canvas units (the canvas is centred on the camera).</summary>
    protected static Vector2 Screen(float x, float y) { return new Vector2(640 + x, 360 + y); }

    protected void Kitchen(int foodID, int ingredients, Func<Transform, GameObject> dish = null)
    {
        GameMgr.foodID = foodID;
        GameMgr.IngredientsCount = ingredients;
        RegisterPanels();
        LoadScene("MakeFood", () =>
        {
            canvas = Stage();
            LaunchPic launch = new GameObject("LaunchPic").AddComponent<LaunchPic>();
            launch.pic = UI("pic", launch.transform);

            mgr = UI<MakeFoodsMgr>("MakeFoodsMgr", canvas);
            mgr.Mask_Tips = UI("Mask_Tips", canvas, typeof(Image)).transform;
            mgr.Mask_Tips.gameObject.SetActive(false);
            mgr.tips = UI<TipsManager>("tips", canvas);
            mgr.tips.transform.localScale = Vector3.zero;
            mgr.tips.txtDes = UI<Text>("des", mgr.tips.transform);
            mgr.tips.btnOK = Button("ok", mgr.tips.transform);
            mgr.tips.btnCancel = Button("cancel", mgr.tips.transform);
            mgr.handClick = UI("handClick", canvas).transform;
            mgr.handMove = UI("handMove", canvas).transform;
            mgr.handSelect = UI("handSelect", canvas).transform;
            mgr.btnHome = Button("btnHome", canvas).transform;
            mgr.foodLock = UI<LockItem>("foodLock", canvas);

            menu = UI<MenuListMgr>("MenuListMgr", canvas);
            menu.btnMenu = Button("btnMenu", canvas);
            menu.root = UI("menuRoot", canvas).transform;
            menu.root.localScale = Vector3.zero;
            menu.list = UI("list", menu.root).transform;
            for (int i = 0; i < 9; i++) UI("ok", Picture("cell" + i, menu.list).gameObject.AddComponent<MenuListCell>().transform);
            menu.particle = UI<Particle2DUGUI>("particle", canvas);

            eat = UI<EatFoodMgr>("EatFoodMgr", canvas);
            eat.paint = UI<RenderTexturePainter>("paint", canvas);
            eat.paint.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
            eat.paint.penTex = new Texture2D(64, 64);
            eat.paint.gameObject.SetActive(false);
            eat.checkEatOver = eat.paint.gameObject.AddComponent<PaintCompleteChecker>();
            eat._capture = UI<ScreenCapture>("capture", canvas);
            eat._capture.referenceCanvas = canvas.GetComponent<CanvasScaler>();
            eat.box = UI<BoxCollider2D>("box", canvas);
            eat.box.size = new Vector2(400, 300);
            eat.eatTips = UI("eatTips", canvas, typeof(Image), typeof(DynamicAsset), typeof(Button)).GetComponent<DynamicAsset>();
            eat.eatTips.gameObject.SetActive(false);

            phone = UI<PhonePanelOnly>("PhonePanelOnly", canvas);
            phone.transform.localScale = Vector3.zero;
            phone.country = Picture("country", phone.transform);
            phone.foodPhoto = UI<Image>("photo", phone.transform);
            phone.foodPhoto2 = UI<Image>("photo2", phone.transform);
            phone.numList = new DynamicAsset[4];
            for (int i = 0; i < 4; i++) phone.numList[i] = Picture("num" + i, phone.transform);
            phone.btnClose = Button("close", phone.transform);

            for (int i = 0; i < 5; i++) mgr.foods[i] = UI("food" + i, canvas);
            if (dish != null)
            {
                GameObject.Destroy(mgr.foods[foodID]);
                mgr.foods[foodID] = dish(canvas);
            }
            foreach (GameObject food in mgr.foods) food.SetActive(false);
        });
        UnityEngine.SceneManagement.SceneManager.AddScene("SelectPage", null);
    }
}

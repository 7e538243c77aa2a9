using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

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

    protected static Vector2 ScreenOf(Transform t) { return Camera.main.WorldToScreenPoint(t.position); }

    /// <summary>A picture the player drags, with a small trigger and the CheckTrigger the steps read.</summary>
    protected static T Draggable<T>(string name, Transform parent, float x, float y) where T : Component
    {
        GameObject go = UI(name, parent, typeof(Image), typeof(DynamicAsset), typeof(T), typeof(CheckTrigger), typeof(BoxCollider2D));
        go.transform.localPosition = new Vector3(x, y, 0);
        go.GetComponent<BoxCollider2D>().size = new Vector2(40, 10);
        return go.GetComponent<T>();
    }

    /// <summary>A place things are dropped on: a tagged trigger area.</summary>
    protected static Transform Area(string name, Transform parent, float x, float y, float w, float h, string tag = "Untagged")
    {
        GameObject go = UI(name, parent, typeof(Image), typeof(BoxCollider2D));
        go.tag = tag;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go.transform;
    }

    /// <summary>Drags the object from where it is to a point in canvas units.</summary>
    protected static void DragTo(Component c, float x, float y)
    {
        PointerInput.Drag(c.gameObject, ScreenOf(c.transform), Screen(x, y));
    }

    protected static Transform At(Transform t, float x, float y)
    {
        t.localPosition = new Vector3(x, y, 0);
        return t;
    }

    /// <summary>Three bites along the box until Next comes back, then Next shows the photo popup.</summary>
    protected void EatThenShowPhoto(float x, float y, GameObject next, Action pressNext)
    {
        Assert.True(eat._canEat);
        for (int i = -1; i <= 1; i++) Tap(x + i * 170, y);
        Assert.True(next.activeSelf);
        pressNext();
        Engine.Run(0.5f);
        Assert.Equal((Vector3)Vector2.one, phone.transform.localScale);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>A step of a dish: inactive until the one before it hands on.</summary>
    protected static GameObject Step(string name, Transform parent)
    {
        GameObject go = UI(name, parent);
        go.SetActive(false);
        return go;
    }

    protected static Button Next(Transform parent)
    {
        Button b = Button("next", parent);
        b.gameObject.SetActive(false);
        return b;
    }

    protected static T[] Many<T>(int n, Func<int, T> make)
    {
        T[] list = new T[n];
        for (int i = 0; i < n; i++) list[i] = make(i);
        return list;
    }

    /// <summary>Holds the drag on the object and moves it back and forth around a point for a while.</summary>
    protected static void Scrub(Component c, float x, float y, int frames)
    {
        PointerInput.BeginDrag(c.gameObject, ScreenOf(c.transform));
        for (int i = 0; i <= frames; i++) PointerInput.MoveDrag(Screen(x + i % 7 * 5 - 15, y));
        PointerInput.EndDrag();
    }

    protected static void Tap(float x, float y)
    {
        Input.Press(Screen(x, y));
        Engine.Step(1f / 60f);
    }

    protected void Kitchen(int foodID, int ingredients, Func<Transform, GameObject> dish = null)
    {
        GameMgr.foodID = foodID;
        GameMgr.IngredientsCount = ingredients;
        RegisterPanels();
        GameObject particle = new GameObject("eatParticle");
        Resources.Register("LANVORO1082/Particle/eatParticle", particle);
        particle.AddComponent<Particle2DUGUI>();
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
            mgr.foodLock = UI<LockItem>("foodLock", UI("lockIcon", canvas).transform);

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
            eat.paint.penTex = new Texture2D(256, 256);
            eat.paint.gameObject.SetActive(false);
            eat.checkEatOver = eat.paint.gameObject.AddComponent<PaintCompleteChecker>();
            eat._capture = UI<ScreenCapture>("capture", canvas);
            eat._capture.referenceCanvas = canvas.GetComponent<CanvasScaler>();
            eat.box = new GameObject("box").AddComponent<BoxCollider2D>();
            eat.box.size = Vector2.zero;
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

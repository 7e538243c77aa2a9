using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The panel prefabs under LANVORO1082/UI/, built as Unity's assets would hold them, and a helper
/// that loads a scene built by a test.
/// </summary>
public abstract class PanelWorld : World
{
    protected static void LoadScene(string name, Action build)
    {
        SceneManager.AddScene(name, build);
        SceneManager.LoadSceneAsync(name);
        Engine.Step(1f / 60f);
    }

    /// <summary>Camera, canvas, the MaskCanvas with its mask and the TipsCanvas; returns the canvas.</summary>
    protected static Transform Stage()
    {
        Transform canvas = Scenes.Canvas();
        GameObject mask = new GameObject("MaskCanvas");
        UI("mask", mask.transform, typeof(Image)).SetActive(false);
        UI("TipsCanvas", canvas);
        return canvas;
    }

    /// <summary>The panels registered and a scene holding only the stage they open on; returns its canvas.</summary>
    protected static Transform PanelScene()
    {
        RegisterPanels();
        Transform canvas = null;
        LoadScene("Home", () => canvas = Stage());
        return canvas;
    }

    static GameObject Prefab(string name)
    {
        GameObject root = new GameObject(name, typeof(RectTransform));
        Resources.Register("LANVORO1082/UI/" + name, root);
        return root;
    }

    /// <summary>The tip box the shop and the mini store open, with its mask and text.</summary>
    static void TipBox(Transform root, out Transform tips, out Transform mask, out Text des)
    {
        mask = UI("tipsMask", root, typeof(Image)).transform;
        mask.gameObject.SetActive(false);
        tips = UI("tips", root).transform;
        tips.localScale = Vector3.zero;
        des = UI<Text>("des", tips);
    }

    protected static void RegisterPanels()
    {
        ShopManager shop = Prefab("Shop").AddComponent<ShopManager>();
        for (int i = 0; i < 4; i++) shop.itemSells[i] = Button("item" + i, shop.transform).transform;
        shop.btnClose = Button("close", shop.transform).transform;
        TipBox(shop.transform, out shop.tips, out shop.tipsMask, out shop.tipsDes);

        MiniStoreMgr mini = Prefab("MiniStore").AddComponent<MiniStoreMgr>();
        mini.btnClose = Button("close", mini.transform).transform;
        mini.btnGetFree = Button("getFree", mini.transform).transform;
        TipBox(mini.transform, out mini.tips, out mini.tipsMask, out mini.tipsDes);

        RateUSManager rate = Prefab("RateUs").AddComponent<RateUSManager>();
        rate.btnSure = Button("sure", rate.transform).transform;
        rate.btnYes = Button("yes", rate.transform).transform;
        rate.btnWhy = Button("why", rate.transform).transform;
        rate.btnNotNow = Button("notNow", rate.transform).transform;
        rate.firstWin = UI("firstWin", rate.transform);
        rate.tipsWin = UI("tipsWin", rate.transform);

        TipsManager tips = Prefab("Tips").AddComponent<TipsManager>();
        tips.txtDes = UI<Text>("des", tips.transform);
        tips.btnOK = Button("ok", tips.transform);
        tips.btnCancel = Button("cancel", tips.transform);
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What Unity's launcher and Home scenes hold: the objects and the references their scripts read.
/// The canvas is scaled 0.01, so 100 UI units are one world unit, as under the main camera.
/// </summary>
public static class Scenes
{
    public static GameObject UI(string name, Transform parent, params Type[] components)
    {
        List<Type> types = new List<Type> { typeof(RectTransform) };
        types.AddRange(components);
        GameObject go = new GameObject(name, types.ToArray());
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static Button Button(string name, Transform parent)
    {
        return UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
    }

    /// <summary>The main camera and a canvas under it; returns the canvas.</summary>
    public static Transform Canvas()
    {
        GameObject cam = new GameObject("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.GetComponent<Camera>().orthographicSize = 3.6f;
        GameObject canvas = UI("Canvas", null, typeof(CanvasScaler));
        canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        return canvas.transform;
    }

    public static void Launcher()
    {
        Transform canvas = Canvas();
        LaunchPic launch = new GameObject("LaunchPic").AddComponent<LaunchPic>();
        launch.pic = UI("pic", launch.transform, typeof(Image));
        launch.pic.SetActive(false);
        UI("LauncherPage", canvas, typeof(LauncherPage));
    }

    public static HomePage Home()
    {
        Transform canvas = Canvas();
        HomePage page = UI("HomePage", canvas, typeof(HomePage)).GetComponent<HomePage>();
        // The mask the shop and rate-us panels hide on close: the first child of MaskCanvas.
        page.mask_1 = UI("mask_1", new GameObject("MaskCanvas").transform, typeof(Image));
        page.mask_1.SetActive(false);
        page.logo = UI("logo", canvas, typeof(Image)).transform;
        page.logo.localPosition = new Vector3(0, 900, 0);
        page.tipsRoot = UI("tipsRoot", canvas).transform;
        page.btnPlay = Button("btnPlay", canvas);
        page.btnPlay.transform.localScale = Vector3.zero;
        UI("particle", page.btnPlay.transform, typeof(Particle2DUGUI));
        page.btnStore = Button("btnStore", canvas);
        page.btnRateUs = Button("btnRateUs", canvas);
        page.btnPrivacy = Button("btnPrivacy", canvas);
        page.btnMoreGame = UI("btnMoreGame", canvas, typeof(MoreGameButton)).GetComponent<MoreGameButton>();
        page.btnPlay.onClick.AddListener(page.BtnEvent_Play);
        page.btnStore.onClick.AddListener(page.BtnEvent_Store);
        page.btnRateUs.onClick.AddListener(page.BtnEvent_RateUS);
        page.btnPrivacy.onClick.AddListener(page.BtnEvent_PrivacyPolicy);
        return page;
    }

    /// <summary>The build list: the launcher first, as Unity starts it.</summary>
    public static void Register()
    {
        SceneManager.AddScene("Launcher", Launcher);
        SceneManager.AddScene("Home", () => Home());
    }
}

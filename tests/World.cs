/*
 * Base class for the xunit tests. Its constructor resets the engine, seeds Unity's random
 * generator and clears GameMgr, MusicMgr and IAPManager statics, and its static helpers build UI
 * objects through Scenes. Parallel runs are disabled because every test shares these statics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine and reset game statics, and builds what its scene holds.
/// </summary>
public abstract class World
{
    protected World()
    {
        Engine.Reset();
        // A fixed seed makes Random-based code give the same values in every test.
        Random.InitState(7);
        GameMgr.isShopLoad = GameMgr.isMiniStoreLoad = GameMgr.isRateUsLoad = false;
        GameMgr.btnProtect = GameMgr.setMapPlantPos = GameMgr._showMapAds = false;
        GameMgr._showPhoneBtn = GameMgr._showHomeLaunchPic = false;
        GameMgr.foodID = -1;
        GameMgr.rateUsCount = 0;
        GameMgr.async = null;
        // Clear empties the existing lists, so any other reference to them also sees them empty.
        GameMgr.photos.Clear();
        GameMgr.photos2.Clear();
        GameMgr.countryId.Clear();
        GameMgr.phptoRect.Clear();
        MusicMgr._isPlayOnceM = false;
        IAPManager.GetIAPMgr.InitLockState();
        IAPManager.GetIAPMgr.unLockTimeDic.Clear();
    }

    protected static GameObject UI(string name, Transform parent, params System.Type[] components)
    {
        return Scenes.UI(name, parent, components);
    }

    /// <summary>
    /// Adds only T to the new object and returns that component.
    /// </summary>
    protected static T UI<T>(string name, Transform parent) where T : Component
    {
        return Scenes.UI(name, parent, typeof(T)).GetComponent<T>();
    }

    protected static Button Button(string name, Transform parent) { return Scenes.Button(name, parent); }

    /// <summary>A picture shown through DynamicAsset, as most of the game's images are.</summary>
    protected static DynamicAsset Picture(string name, Transform parent)
    {
        return UI(name, parent, typeof(Image), typeof(DynamicAsset)).GetComponent<DynamicAsset>();
    }

    protected static List<string> Effects()
    {
        List<string> list = new List<string>();
        // Collects the paths of AudioManager's effects in list order, so a test can compare them
        // with expected paths.
        foreach (AudioManager.Effect e in AudioManager.Instance.effects) list.Add(e.path);
        return list;
    }
}

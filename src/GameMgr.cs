/*
 * Holds game-wide static state and helper routines shared by the scenes. These cover logging gated
 * by a debug flag, DOTween UI animations, scene changes, loading prefabs, particles and materials
 * from Resources, touch and angle math, and image helpers for displaying numbers. The shop, mini
 * store and RateUs loaders each set a static flag, so later calls return null until that flag is
 * cleared elsewhere. ChangeScene keeps its load operation in async, and ShowModule checks it
 * before entering a module and optionally showing a native ad behind a black mask. The touch
 * helpers read Input.touches[0], so they need at least one active touch.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMgr : MonoBehaviour
{

    #region 定义

    /// <summary>
    /// Log and LogError print only when this is true; while it is false they do nothing.
    /// </summary>
    public static bool isDebug = false;
   

    //选中的食物的ID
    public static int foodID = -1;

    /// <summary>
    /// 材料的数量
    /// </summary>
    public static int IngredientsCount = 9;
    /// <summary>
    /// 点击rateUs按钮的次数
    /// </summary>
    public static int rateUsCount = 0;

    public static bool setMapPlantPos = false;

    /// <summary>
    /// 存储房间物体球照片
    /// </summary>
    public static List<Sprite> photos = new List<Sprite>();
    /// <summary>
    /// 存储房间物体照片
    /// </summary>
    public static List<Sprite> photos2 = new List<Sprite>();
    /// <summary>
    /// 存储房间物体的国家id
    /// </summary>
    public static List<int> countryId = new List<int>();
    /// <summary>
    /// 房间打扫界面存储房间物体rect数据
    /// </summary>
    public static List<Rect> phptoRect = new List<Rect>();

    //场景异步加载
    public static AsyncOperation async = null;


    public static bool _showMapAds = false;

    public static string moudleName;

    public static bool _showPhoneBtn = false;
    public static bool _showHomeLaunchPic = false;

    /// <summary>
    /// ChangeScene sets this to the scene name before it starts loading.
    /// </summary>
    public static string curScene;
    /// <summary>
    /// Each of these three flags is set by its matching loader after a successful load; while a
    /// flag is true, that loader returns null without instantiating anything.
    /// </summary>
    public static bool isShopLoad;
    public static bool isMiniStoreLoad;
    public static bool isRateUsLoad;

    #endregion

    #region 方法
    //控制台日志消息(String)
    public static void Log(string s)
    {
        if (isDebug)
        {
            Debug.Log(s);
        }
    }
    //控制台日志消息(String)
    public static void LogError(string s)
    {
        if (isDebug)
        {
            Debug.LogError(s);
        }
    }

    #region UI效果
    /// <summary>
    /// ui界面上，按钮回弹晃动效果
    /// </summary>
    /// <param name="btn"></param>
    public static void BtnOnClickAnimation(Transform btn, bool play = true)
    {
        if (play)
        {
            // The arguments are duration 0.85 s, strength 0.15, 30 vibrations, randomness 90 and
            // fade-out on. On completion the scale is forced back to exactly one.
            var t = btn.DOShakeScale(0.85f, 0.15f, 30, 90, true);
            t.OnComplete(new TweenCallback(() => { btn.localScale = Vector2.one; }));
        }
    }





    /// <summary>
    /// 场景上物体循环缩放
    /// </summary>
    /// <param name="tran"></param>
    /// <param name="delay"></param>
    /// <param name="delayTime"></param>
    public static void StandbyAnimationScale(Transform tran, Vector2 scale, bool delay = true, float delayTime = 1f, int loop = -1)
    {
        // A loop of -1 repeats forever; Yoyo tweens to scale and back again, taking 0.5 s each
        // way.
        var a = tran.DOScale(scale, 0.5f);
        a.SetLoops(loop, LoopType.Yoyo);
        if (delay)
            a.SetDelay(delayTime);
    }
    /// <summary>
    /// 物体循环浮动
    /// </summary>
    /// <param name="tran"></param>
    /// <param name="delay"></param>
    /// <param name="delayTime"></param>
    public static void StandbyAnimationFloat(Transform tran, float end, bool delay = true, float delayTime = 1f)
    {
        // Moves local y to end and back again endlessly, taking 1 s each way.
        var a = tran.DOLocalMoveY(end, 1);
        a.SetLoops(-1, LoopType.Yoyo);
        if (delay)
            a.SetDelay(delayTime);
    }
    /// <summary>
    /// 物体左右摆动
    /// </summary>
    /// <param name="tran"></param>
    /// <param name="vec"></param>
    /// <param name="dur"></param>
    /// <param name="delay"></param>
    /// <param name="loop"></param>
    public static void StandbyAnimationRotate(Transform tran, Vector3 vec, float dur, float delay = 0, int loop = 1, RotateMode mode = RotateMode.Fast)
    {
        // With the default loop of 1, the rotation plays once and does not swing back; the caller
        // must pass 2 or more to get a return swing.
        var a = tran.DOLocalRotate(vec, dur, mode);
        a.SetDelay(delay);
        a.SetLoops(loop, LoopType.Yoyo);
    }
    /// <summary>
    /// 商店界面弹出效果
    /// </summary>
    /// <param name="tran"></param>
    /// <param name="callBack"></param>
    public static void ShowWinScale(Transform tran, UnityAction callBack = null, bool show = true)
    {
        Tweener t = null;
        if (show)
        {
            // Show grows to 1.2 over 0.3 s, then settles to 1 over 0.2 s. Hide grows to 1.2 over
            // 0.2 s, then starts a 0.3 s shrink to zero and calls callBack right away, not after
            // the shrink ends.
            t = tran.DOScale(new Vector2(1.2f, 1.2f), 0.3f);
            t.OnComplete(new TweenCallback(() =>
            {
                tran.DOScale(Vector2.one, 0.2f);
            }));
        }
        else
        {
            t = tran.DOScale(new Vector2(1.2f, 1.2f), 0.2f);
            t.OnComplete(new TweenCallback(() =>
            {
                tran.DOScale(Vector2.zero, 0.3f);
                if (callBack != null)
                    callBack();

            }));
        }
    }
    public static void ShowWinDropDown(Transform tran, UnityAction callBackShow = null, UnityAction callBackHide = null, bool show = true)
    {
        Tweener t = null;
        if (show)
        {
            // Show drops to local y -5 over 1.2 s with an OutBack overshoot, then eases to 0 over
            // 0.3 s; callBackShow runs as that last move starts.
            t = tran.DOLocalMoveY(-5, 1.2f);
            t.SetEase(Ease.OutBack);
            t.OnComplete(new TweenCallback(() =>
            {
                tran.DOLocalMoveY(0, 0.3f);
                if (callBackShow != null)
                    callBackShow();
            }));
        }
        else
        {
            // Hide dips to -30 over 0.3 s, then rises to 1500 over 1.2 s; callBackHide runs when
            // the rise starts, not when it ends.
            t = tran.DOLocalMoveY(-30, 0.3f);
            t.OnComplete(new TweenCallback(() =>
            {
                tran.DOLocalMoveY(1500, 1.2f);
                if (callBackHide != null)
                    callBackHide();
            }));
        }
    }
    #endregion
    #region player动画
    public static IEnumerator PlaySpriteAnimation(UGUISpriteAnimation sp, float fps, bool forward = true)
    {
        // The object is activated first, and the FPS and play call wait until the end of the
        // frame, after activation has taken effect.
        sp.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        sp.FPS = fps;
        if (forward) sp.Play();
        else sp.PlayReverse();
    }
    #endregion
    /// <summary>
    /// 切换场景
    /// </summary>
    /// <param name="SceneName"></param>
    public static void ChangeScene(string SceneName)
    {
        curScene = SceneName;
        // IAP lock state is re-initialised before the asynchronous load starts; the operation is
        // kept in async for ShowModule.
        IAPManager.GetIAPMgr.InitLockState();
        async = SceneManager.LoadSceneAsync(SceneName);
    }
    /// <summary>
    /// 载入UI
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    /// <param name="parent"></param>
    /// <param name="pos"></param>
    /// <param name="scale"></param>
    /// <returns></returns>
    public static Transform LoadUIFromResources(string path, string name, Transform parent, Vector3 pos, Vector3 scale)
    {
        // path and name are joined directly, so path must end with '/' as every caller here passes
        // it.
        GameObject obj = Resources.Load(path + name) as GameObject;
        obj = GameObject.Instantiate(obj);
        // With no parent the object stays at the scene root, where localPosition and localScale
        // act as world values.
        if (parent)
            obj.transform.parent = parent;
        obj.transform.localPosition = pos;
        obj.transform.localScale = scale;
        return obj.transform;
    }
    /// <summary>
    /// 载入商店
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="pos"></param>
    /// <param name="scale"></param>
    /// <returns></returns>
    public static ShopManager LoadShop(Transform parent, Vector3 pos, Vector3 scale)
    {
        // A second call while isShopLoad is true returns null and creates no second shop.
        if (isShopLoad)
            return null;

        ShopManager shop = LoadUIFromResources("LANVORO1082/UI/", "Shop", parent, pos, scale).GetComponent<ShopManager>();
        // If the prefab has no ShopManager, the instance is still created, the flag stays false
        // and null is returned.
        if (shop == null)
        {
            Log("商店为空");
        }
        else
        {
            isShopLoad = true;
            shop.ShowShop(true);
            return shop;
        }
        return null;
    }
    public static MiniStoreMgr LoadMiniStore(Transform parent, Vector3 pos, Vector3 scale)
    {

        if (isMiniStoreLoad)
            return null;
        MiniStoreMgr shop = LoadUIFromResources("LANVORO1082/UI/", "MiniStore", parent, pos, scale).GetComponent<MiniStoreMgr>();
        if (shop == null)
        {
            Log("mini商店为空");
        }
        else
        {
            isMiniStoreLoad = true;
            shop.ShowStore(parent, true);
            return shop;
        }
        return null;
    }
    /// <summary>
    /// 加载RateUs
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="pos"></param>
    /// <param name="scale"></param>
    /// <returns></returns>
    public static RateUSManager LoadRateUs(Transform parent, Vector3 pos, Vector3 scale)
    {
        if (isRateUsLoad)
            return null;
        RateUSManager rateUs = LoadUIFromResources("LANVORO1082/UI/", "RateUs", parent, pos, scale).GetComponent<RateUSManager>();
        if (rateUs == null)
        {
            Log("RateUs为空");
        }
        else
        {
            isRateUsLoad = true;
            rateUs.ShowWin(true);
            return rateUs;
        }
        return null;
    }   
    public static TipsManager LoadTips(Transform parent, Vector3 pos, Vector3 scale)
    {
        // Tips has no load flag, so each call creates another instance.
        TipsManager shop = LoadUIFromResources("LANVORO1082/UI/", "Tips", parent, pos, scale).GetComponent<TipsManager>();
        if (shop == null)
        {
            Log("tips为空");
        }
        else
        {
            return shop;
        }
        return null;
    }

    /// <summary>
    /// 载入粒子
    /// </summary>
    /// <param name="name"></param>
    /// <param name="parent"></param>
    /// <param name="pos"></param>
    /// <returns></returns>

    public static Particle2DUGUI LoadParticle(string name, Transform parent, Vector3 pos, Vector3 scale)
    {
        GameObject particle = Resources.Load("LANVORO1082/Particle/" + name) as GameObject;

        particle = GameObject.Instantiate(particle);
        // position is set after parenting, so pos is a world position here, unlike
        // LoadUIFromResources, which sets localPosition.
        particle.transform.parent = parent;
        particle.transform.position = pos;
        particle.transform.localScale = scale;
        Particle2DUGUI p = particle.GetComponent<Particle2DUGUI>();
        // Without a Particle2DUGUI the method returns null before the 2 s destroy is scheduled.
        // With one, the object is destroyed 2 s after spawning.
        if (p == null)
        {
            Log("粒子特效为null");
            return null;
        }
        GameObject.Destroy(p.gameObject, 2f);
        return p;
    }
    /// <summary>
    /// 加载材料
    /// </summary>
    /// <param name="matName"></param>
    /// <returns></returns>
    public static Material LoadMaterial(string matName)
    {
        // The as-cast yields null when the asset is missing or is not a Material.
        return Resources.Load("LANVORO1082/Materials/" + matName) as Material;
    }
    /// <summary>
    /// 加载图片并转为Texture2D
    /// </summary>
    /// <param name="spName"></param>
    /// <returns></returns>
    public static Texture2D LoadSpriteToTexture2D(string spName)
    {
        // Sprites are stored as GameObject prefabs with a SpriteRenderer; this returns the
        // sprite's whole texture, not only the sprite's rect.
        GameObject tex = Resources.Load("LANVORO1082/Sprite/" + spName) as GameObject;
        return tex.GetComponent<SpriteRenderer>().sprite.texture;
    }
    /// <summary>
    /// 显示模块
    /// </summary>
    /// <param name="scene"></param>
    /// <param name="moduleName"></param>
    /// <param name="isShowAd"></param>
    /// <param name="blackMask"></param>
    public static void ShowModule(string scene, string moduleName, bool isShowAd = true, GameObject blackMask = null)
    {
        // Work happens only for a non-empty scene name and an async load from ChangeScene that has
        // reached progress 0.01. Clearing async makes later calls do nothing until the next
        // ChangeScene.
        if (scene != string.Empty)
        {
            if (async != null)
            {
                if (async.progress >= 0.01f)
                {
                    scene = string.Empty;
                    async = null;

                    // The black mask is shown only when an ad may appear, meaning ads are
                    // requested and not removed by purchase.
                    if (isShowAd && !PluginManager.Instance.IsAdRemovedByIAP)
                    {
                        if (blackMask != null)
                        {
                            blackMask.gameObject.SetActive(true);
                            Log("显示黑屏");
                        }
                    }

                    // This is set to 0 before EnterModule; if it still holds 0 below, the
                    // build-index test becomes buildIndex >= -1.
                    PluginManager.Instance.showBannerSceneIdx = 0;
                    ModuleManager.Instance.EnterModule(moduleName, isShowAd);

                    bool bAdLoaded = false;
                    if (isShowAd)
                    {
                        if (SceneManager.GetActiveScene().buildIndex >= (PluginManager.Instance.showBannerSceneIdx - 1) && !PluginManager.Instance.IsAdRemovedByIAP)
                        {
                            bAdLoaded = PluginManager.Instance.adsPlugin.ShowAd((int)AdType.Native);
                        }
                    }

                    // With no ad shown the mask is hidden at once. Otherwise it is hidden when the
                    // plugin raises its ad-removal event.
                    if (!bAdLoaded)
                    {
                        if (blackMask != null)
                            blackMask.gameObject.SetActive(false);
                        Log("广告加载失败自动关闭黑屏");
                    }
                    else
                    {
                        PluginManager.Instance.OnAdsWillRemoveHandler += (a) =>
                        {
                            if (blackMask != null)
                                blackMask.gameObject.SetActive(false);
                            Log("关闭黑屏");
                        };
                    }
                }
            }
        }
    }

    /// <summary>
    /// 处理世界坐标
    /// </summary>
    /// <returns></returns>
    public static Vector2 GetTouchWorldPos()
    {
        // The Vector2 return drops the z that ScreenToWorldPoint computes from Camera.main.
        return Camera.main.ScreenToWorldPoint(Input.touches[0].position);
    }
    /// <summary>
    /// 处理屏幕坐标
    /// </summary>
    /// <returns></returns>
    public static Vector2 GetTouchPos()
    {
        return Input.touches[0].position;
    }
    //判定滑动区域是否满足需求
    public static bool CheckDragAngle(ScrollRect sr, UnityEngine.EventSystems.PointerEventData eventData)
    {
        //垂直
        if (sr != null)
        {
            if (sr.horizontal)
            {
                //初始点到滑动终点的角度
                float angle = -Mathf.Atan2(eventData.pressPosition.y - eventData.position.y, eventData.pressPosition.x - eventData.position.x) * Mathf.Rad2Deg;
                if (eventData.delta.y >= 0)
                {
                    if (angle > 30 && angle < 150)
                    {
                        return true;
                    }
                }
                if (eventData.delta.y <= 0)
                {
                    if (angle < -30 && angle > -150)
                    {
                        return true;
                    }
                }
            }
         else
            {
                // For a non-horizontal ScrollRect the test flips, giving true outside the 60–120
                // or -60 to -120 bands. Example: a flat drag from (0,0) to (100,0) gives angle
                // -180 with delta.y 0, so the first check returns true.
                float angle = -Mathf.Atan2(eventData.pressPosition.y - eventData.position.y, eventData.pressPosition.x - eventData.position.x) * Mathf.Rad2Deg;
                if (eventData.delta.y >=0)
                {
                    if (angle < 60 || angle > 120)
                    {
                        return true;
                    }
                }
                if (eventData.delta.y <=0)
                {
                    if (angle > -60|| angle < -120)
                    {
                        return true;
                    }
                }
               
            }
        }
        // A null ScrollRect, or an angle in neither band, gives false.
        return false;
    }
    /// <summary>
    /// 设置image的透明度
    /// </summary>
    /// <param name="img"></param>
    /// <param name="alpha"></param>
    public static void SetImageAlpha(Transform img, float alpha = 0)
    {
        // The colour becomes white with the given alpha, replacing any tint the Image had.
        img.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
    }
    /// <summary>
    /// 设置可接受射线
    /// </summary>
    public static void SetRaycastTarget(Transform t, bool can = true)
    {
        t.GetComponent<Image>().raycastTarget = can;
    }
    /// <summary>
    /// 设置图片大小为原生大小
    /// </summary>
    /// <param name="t"></param>
    public static IEnumerator SetImgNativeSize(Transform t, float delay = 0.2f)
    {
        yield return new WaitForSeconds(delay);
        // Waits delay seconds first, so the native size comes from whatever sprite the Image holds
        // at that moment.
        t.GetComponent<Image>().SetNativeSize();
    }
    public static bool btnProtect = false;
    public static IEnumerator SetBtnCanBeClick(float t=0.5f)
    {
        // Overlapping runs share this one flag, so whichever run finishes first clears it.
        btnProtect = true;
        yield return new WaitForSeconds(t);
        btnProtect = false;
    }
    /// <summary>
    /// 设置图片数字
    /// </summary>
    /// <param name="num"></param>
    /// <param name="img"></param>
    /// <param name="path"></param>
    public static void SetPicNum(int num, DynamicAsset[] img,string path)
    {
        // The invariant culture groups with ',' and marks decimals with '.' on any device, so 12345
        // becomes "12,345.00", then "12d345.00", then "12d345"; each character selects path + char
        // + ".png".
        string count = num.ToString("N", System.Globalization.CultureInfo.InvariantCulture);
        count = count.Replace(",", "d");
        count = count.Substring(0, count.Length - 3);       
        GameMgr.Log("数字：" + count);
        // A negative number keeps its leading '-', which also selects an image and takes up a slot
        // in img.
        if (count.Length > img.Length)
        {
            Log("长度超出");
            return;
        }
        int j = 0;
        // Slots beyond the string's length are hidden, so digits left over from a longer earlier
        // number disappear.
        for (int i = 0; i < img.Length; i++)
        {
            if (i < count.Length)
            {
                img[i].gameObject.SetActive(true);
                img[j].url = path + count.Substring(i, 1) + ".png";
                img[j].GetComponent<Image>().SetNativeSize();
                j++;
            }
            else
            {
                img[i].gameObject.SetActive(false);
            }

        }
    }
    /// <summary>
    ///  延迟调用方法
    /// </summary>
    /// <param name="t"></param>
    /// <param name="callBack"></param>
    /// <returns></returns>
    public static IEnumerator DelayAction(float t, UnityAction action = null)
    {
        yield return new WaitForSeconds(t);

        // action is optional; with null the coroutine only waits.
        if (action != null)
            action();
    }
    /// <summary>
    /// 获得现在的时间戳
    /// </summary>
    /// <returns></returns>
    public static long NowTimeToUT()
    {
        // Seconds since the Unix epoch in UTC. Convert.ToInt64 rounds to the nearest whole second
        // rather than truncating.
        DateTime UTC = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        TimeSpan myT = DateTime.UtcNow.Subtract(UTC);
        return Convert.ToInt64(myT.TotalSeconds);
    }
    /// <summary>
    /// 两个点与x轴所形成的夹角
    /// </summary>
    /// <param name="fromVector"></param>
    /// <param name="toVector"></param>
    /// <returns></returns>
    public static float GetAngleByTwoVector(Vector2 fromVector, Vector2 toVector)
    {
        // xVector takes fromVector's x and toVector's y, so fromVector - xVector is purely
        // vertical and the result is the angle between the line and the vertical. Example: from
        // (0,0) to (1,1) gives (0,-1)·(-0.707,-0.707) = 0.707, which is 45°. Equal y values give a
        // zero vector, a dot of 0, and 90°.
        Vector2 xVector = new Vector2(fromVector.x, toVector.y);
        float angle = 0;
        Vector2 lineVector = fromVector - toVector;
        angle = Vector2.Dot((fromVector - xVector).normalized, lineVector.normalized);
        angle = Mathf.Acos(angle) * Mathf.Rad2Deg;

        return angle;
    }
    /// <summary>
    /// 三个点连成的夹角度数
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end1"></param>
    /// <param name="end2"></param>
    /// <returns></returns>
    public static float GetAngleByThreeVector(Vector2 start, Vector2 end1, Vector2 end2)
    {
        // Both vectors point from an end toward start. The cross product's sign picks the side,
        // giving a result in (0,360]. Example: start (0,0), end1 (1,0), end2 (0,1) gives cross z =
        // 1, so 90; swapping the ends gives 270, and collinear same-direction ends give 360.
        Vector2 v1 = start - end1;
        Vector2 v2 = start - end2;
        if (Vector3.Cross(v1, v2).z > 0)
        {
            return Vector3.Angle(v1, v2);
        }
        else
        {
            return 360 - Vector3.Angle(v1, v2);
        }
    }
 
    /// <summary>
    /// 播放游戏结束的星星效果
    /// </summary>
    /// <param name="t"></param>
    public static void StarPLay(Transform t)
    {
        // Scales up to one over 0.5 s, then plays the Particle2DUGUI on child 0, which the
        // transform must have.
        t.DOScale(Vector2.one, 0.5f).OnComplete(() => { t.GetChild(0).GetComponent<Particle2DUGUI>().Play(); });
    }
    #endregion
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Survives scene loads, showing a picture that a native ad covers where ads are allowed.
/// </summary>
public class LaunchPic : MonoBehaviour
{
    public GameObject pic;
    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// HomeScene上显示launchpic并且调用广告进行遮挡
    /// </summary>
    public void ShowLauncherPic()
    {
        pic.SetActive(true);
        Debug.Log("显示launchPic");
        bool success = false;
        // Unlike ShowModule, the build index is compared with showBannerSceneIdx itself, not the
        // index minus one.
        if(SceneManager.GetActiveScene().buildIndex >= PluginManager.Instance.showBannerSceneIdx&&!PluginManager.Instance.IsAdRemovedByIAP)
        {
            success = PluginManager.Instance.adsPlugin.ShowAd((int)AdType.Native);
        }

        // With no ad the picture hides after 1.5 s; otherwise it hides when the ad is removed. The
        // handler removes itself then, so later ad removals leave the picture alone.
        if (!success)
        {
            StartCoroutine(HideLuanchPic());
        }else
        {
            PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsWillRemove;
        }      
    }
    void OnAdsWillRemove(AdType a)
    {
        PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdsWillRemove;
        pic.SetActive(false);
        Debug.Log("关闭launchPic");
    }
    public void ShowPicWithNoAds()
    {
        pic.SetActive(true);
    }

    public IEnumerator HideLuanchPic()
    {
        yield return new WaitForSeconds(1.5f);
        pic.SetActive(false);
    }
}

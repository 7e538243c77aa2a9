/*
 * A network-check callback clears the home launch-picture flag and loads Home five seconds later.
 */
using System.Collections;
using UnityEngine;

public class LauncherPage : MonoBehaviour
{
    void Start()
    {
        PluginManager.Instance.AddNetworkCheckCallBack((obj) => {
            StartCoroutine(CheckNet());
        });
    }

    void Update()
    {

    }

    IEnumerator CheckNet()
    {      
        GameMgr._showHomeLaunchPic = false;
        yield return new WaitForSeconds(5);
        GameMgr.ChangeScene("Home");
    }
}

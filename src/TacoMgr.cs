/*
 * Exposes itself as the static mgr from Awake, activates step[0] on Start, and shows or hides the
 * banner.
 */
using UnityEngine;

public class TacoMgr : MonoBehaviour
{
    public static TacoMgr mgr;
    public GameObject banner;
    [System.NonSerialized]
    public int type;
    public GameObject[] step;
    void Awake()
    {
        mgr = this;
    }

    void Start()
    {
        step[0].SetActive(true);
    }

    public void ShowBanner(bool show)
    {
        banner.SetActive(show);
    }
}

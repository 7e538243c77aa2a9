/*
 * Publishes itself as the static mgr and switches on the first step.
 */
using UnityEngine;

public class HotDogMgr : MonoBehaviour {

    public GameObject[] step;
    public static HotDogMgr mgr;

    void Awake()
    {
        mgr = this;
    }

    void Start()
    {
        step[0].SetActive(true);
    }

}

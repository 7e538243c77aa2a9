/*
 * Gives the rice-ball steps a static instance that shares the step panels and chosen juice; Start
 * shows steps[0].
 */
using UnityEngine;

public class RiceBallsMgr : MonoBehaviour
{
    public static RiceBallsMgr mgr;

    public GameObject[] steps = new GameObject[8];
    public GameObject flower;

    [System.NonSerialized]
    public int _juice = 5;

    void Awake()
    {
        mgr = this;
    }

	void Start () 
    {
		steps[0].SetActive(true);
	}

	void Update ()
    {
		
	}
}

/*
 * Pizza step holder reachable through the static mgr; Start activates the first step, and _shape
 * defaults to 3.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class PizzaMgr : MonoBehaviour {
    public static PizzaMgr mgr;
    public GameObject[] steps;
    [System.NonSerialized]
    public int _shape = 3;
    void Awake ()
    {
        mgr = this;
    }

    void Start ()
    {
        steps[0].SetActive(true);
    }
	
	void Update () {
	
	}
}

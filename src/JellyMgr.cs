/*
 * Stores itself in the static mgr on Awake and activates step 0 on Start; three ints hold
 * defaults.
 */
using UnityEngine;

public class JellyMgr : MonoBehaviour
{
	public static JellyMgr mgr;

	public GameObject[] steps = new GameObject[7];

	[System.NonSerialized]
	public int _model;
	[System.NonSerialized]
	public int _jello = 4;
	[System.NonSerialized]
	public int _flowerId = 7;

	private void Awake()
	{
		mgr = this;
	}

	void Start()
	{
		steps[0].SetActive(true);
	}

	void Update()
	{

	}
}

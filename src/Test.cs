/*
 * Exercises GameMgr digit rendering and slider handle hiding on every frame.
 */
using Bones2D;
using UnityEngine;
using UnityEngine.UI;

public class Test : MonoBehaviour
{
    public DynamicAsset[] imgList;
    public Slider[] sliderList;

    private int num = 50000;
    private string path = "LANVORO1082/Test/";

    void Start()
    {

    }
	 
	void Update()
    {
        SetNum();
        LineMove();
    }

    #region
    void SetNum()
    {
        // The shown number drops by one per frame from 50000 and then holds at 0.
        GameMgr.SetPicNum(num, imgList, path);
        if (num > 0) num -= 1;
    }

    void LineMove()
    {
        // Once the first slider is exactly 1, its handle is hidden and stops taking raycasts,
        // again on every later frame.
        if (sliderList[0].value == 1)
        {
            sliderList[0].handleRect.gameObject.SetActive(false);
            GameMgr.SetRaycastTarget(sliderList[0].handleRect, false);
        }
    }
    #endregion
}

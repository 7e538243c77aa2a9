/*
 * Fills one entry of the photo list: a country flag chosen by index, the food photo with an
 * optional second layer overlaid on the same rectangle, and a random count drawn with digit
 * images. PhoneListPanel instantiates one cell per stored photo and calls Init on it once.
 */
using Bones2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PhoneListCell : MonoBehaviour
{
    public DynamicAsset country;
    public Image foodPhoto;
    public Image foodPhoto2;
    public DynamicAsset[] numList;

    private int _count;
    private int _num;
    private bool _playNum = false;
    private float _fps = 4.5f;

    void Start()
    {

    }
	 
	void Update()
    {

    }

    public void Init(int countryId, Sprite sp, Rect rect, Sprite sp2)
    {
        // Ids 0 to 4 map to flags; any other id keeps whatever url the cell already had.
        switch (countryId)
        {
            case 0:
                country.url = "LANVORO1082/Photo/usa.png";
                break;
            case 1:
                country.url = "LANVORO1082/Photo/mexico.png";
                break;
            case 2:
                country.url = "LANVORO1082/Photo/italy.png";
                break;
            case 3:
                country.url = "LANVORO1082/Photo/china.png";
                break;
            case 4:
                country.url = "LANVORO1082/Photo/japan.png";
                break;
        }

        foodPhoto.sprite = sp;
        foodPhoto.transform.localPosition = new Vector2(rect.x, rect.y);
        foodPhoto.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width, rect.height);
        // When sp2 is null the second layer is hidden, but it still receives the same position and
        // size.
        foodPhoto2.gameObject.SetActive(sp2 != null);
        foodPhoto2.sprite = sp2;
        foodPhoto2.transform.localPosition = new Vector2(rect.x, rect.y);
        foodPhoto2.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width, rect.height);

        // Integer Random.Range excludes its upper bound, so the count is 300 to 599.
        _count = Random.Range(300, 600);
        GameMgr.SetPicNum(_count, numList, "LANVORO1082/Photo/");

        // Each digit image is resized to its sprite's native size only after a 0.5 s delay.
        StartCoroutine(GameMgr.DelayAction(0.5f, delegate ()
        {
            for (int i = 0; i < numList.Length; i++)
            {
                numList[i].GetComponent<Image>().SetNativeSize();
            }
        }));
    }

    void SetNum()
    {
        if (_num < _count)
        {
            _num++;
        }
        else _playNum = false;
        GameMgr.SetPicNum(_count, numList, "LANVORO1082/Photo/");
    }
}

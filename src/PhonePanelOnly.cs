/*
 * Single-photo share panel for the dish just made. Init sets the flag from GameMgr.foodID, the
 * photo and a random target count; Show scales the panel in and starts the counter; Update then
 * advances the displayed number toward the target. Hide sets GameMgr flags that MapPage reads
 * (docked plane, phone button, map ads) and loads SelectPage once the panel has shrunk. The static
 * mgr points to the most recently awakened instance.
 */
using Bones2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PhonePanelOnly : MonoBehaviour
{
    public DynamicAsset country;
    public Image foodPhoto;
    public Image foodPhoto2;
    public DynamicAsset[] numList;
    public Button btnClose;
    public static PhonePanelOnly mgr;

    private int _count;
    private int _num;
    private bool _playNum = false;

    private float _fps = 4.5f;

    void Awake()
    {
        mgr = this;
    }

    void Start()
    {
        
    }
	 
	void Update()
    {
        _fps += Time.deltaTime;
        // _fps starts at 4.5 and is reset to an integer from 4 to 8, so it stays inside this
        // window. SetNum therefore runs on nearly every frame, skipping only the frame where _fps
        // passes 10.
        if (_fps >= 2.5f && _fps <= 10f && _playNum) SetNum();
        if (_fps > 10f) _fps = Random.Range(4, 9);
    }

    public void Show()
    {
        MusicMgr.PlayOnceM("Camera");
        transform.DOScale(Vector2.one, 0.25f)
            .SetEase(Ease.OutBounce)
            .OnComplete(delegate()
            {
                MusicMgr.PlayOnceM("Like button");
                _playNum = true;
            });
    }

    public void Init(Sprite p, Vector2 pos, Vector2 size)
    {
        switch (GameMgr.foodID)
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
        foodPhoto.sprite = p;
        foodPhoto.transform.localPosition = pos;
        foodPhoto.GetComponent<RectTransform>().sizeDelta = size;
        // The second layer stays hidden until SetFoodPhoto2 supplies it.
        foodPhoto2.gameObject.SetActive(false);

        _count = Random.Range(300, 600);
        GameMgr.Log("_count:" + _count);
    }

    public void SetFoodPhoto2(Sprite p, Vector2 pos, Vector2 size)
    {
        foodPhoto2.gameObject.SetActive(true);
        foodPhoto2.sprite = p;
        foodPhoto2.transform.localPosition = pos;
        foodPhoto2.GetComponent<RectTransform>().sizeDelta = size;
    }

    public void Hide()
    {
        MusicMgr.PlayOnceM("Click button");
        GameMgr.setMapPlantPos = true;
        GameMgr._showPhoneBtn = true;
        GameMgr._showMapAds = true;
        transform.DOScale(Vector2.zero, 0.25f)
            .OnComplete(delegate()
            {
                GameMgr.ChangeScene("SelectPage");
            });
        // Counting stops at once, before the shrink finishes.
        _playNum = false;
    }

    void SetNum()
    {
        // Counts up by one per call until reaching _count. The value shown is _num, not the
        // target.
        if (_num < _count)
        {
            _num++;
        }
        else _playNum = false;
        GameMgr.SetPicNum(_num, numList, "LANVORO1082/Photo/");
    }
}

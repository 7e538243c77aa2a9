/*
 * Shows a scrollable list of every photo in GameMgr.photos. The first BtnEvent_Show builds the
 * cells once, reading countryId, photos, photos2 and phptoRect at the same index, so those lists
 * must be at least as long as photos; later opens reuse the cells. Opening scales the panel in and
 * resets the scroll. After 1.5 s it loops a hand hint if there is more than one photo, and
 * scrolling hides the hand.
 */
using Bones2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PhoneListPanel : MonoBehaviour
{
    public ScrollRect sr;
    public GameObject cellObj;
    public Transform handMove;

    private int _curCount;
    private bool _showHand = false;
    private bool _createCell = true;

    void Start()
    {

    }
	 
	void Update()
    {

    }

    void ShowPanel(bool show)
    {
        if (show)
        {
            transform.DOScale(Vector2.one, 0.25f)
                .OnComplete(delegate()
                {
                   // The scroll position is reset on every opening, not only when the list is
                   // built.
                   sr.content.localPosition = new Vector2(0, 288.5f);
                   StartCoroutine(GameMgr.DelayAction(1.5f, delegate ()
                   {
                       if (GameMgr.photos.Count > 1)
                       {
                           HandPromptMove(new Vector2(80, -320), new Vector2(80, -100));
                       }
                   }));
                });
        }
        else
        {
            transform.DOScale(Vector2.zero, 0.25f);
        }
    }

    void CreateOneCell(int countryId, Sprite sp, Sprite sp2, Rect rect, int idx)
    {
        GameObject go = Instantiate(cellObj);
        // Assigning parent keeps the world transform, so scale and local position are reset
        // afterward. The clone copies the template's active state, which is why SetActive follows.
        go.transform.parent = sr.content;
        go.transform.localScale = Vector2.one;
        go.transform.localPosition = Vector2.zero;
        go.name = idx.ToString();
        go.SetActive(true);
        PhoneListCell plc = go.GetComponent<PhoneListCell>();
        plc.Init(countryId, sp, rect, sp2);
    }

    void CreatCellList()
    {
        _curCount = GameMgr.photos.Count;
        for (int i = 0; i < _curCount; i++)
        {
            CreateOneCell(GameMgr.countryId[i], GameMgr.photos[i], GameMgr.photos2[i], GameMgr.phptoRect[i], i);
        }

        sr.content.localPosition = new Vector2(0, 290);
    }

    public void HandPromptMove(Vector2 start, Vector2 end, LoopType type = LoopType.Restart)
    {
        // Kills any earlier hand loop so repeated calls do not stack tweens.
        handMove.DOKill();
        handMove.gameObject.SetActive(true);
        handMove.localPosition = start;
        handMove.DOLocalMove(end, 1.5f)
                     .SetLoops(-1, type);
    }

    public void BtnEvent_Show()
    {
        if (_createCell)
        {
            _createCell = false;
            CreatCellList();
        }

        ShowPanel(true);
    }

    public void BtnEvent_Hide()
    {
        MusicMgr.PlayOnceM("Click button");
        ShowPanel(false);
    }

    public void OnSRScroll()
    {
        // Only hides the hand. Its looping tween keeps running until the next HandPromptMove kills
        // it.
        handMove.gameObject.SetActive(false);
    }
}

/*
 * A yes/no prompt. InitTips sets the text, optional button images and callbacks, and ShowTips
 * scales it in or out over 0.15 s.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class TipsManager : MonoBehaviour {

    public Text txtDes;
    public Button btnOK;
    public Button btnCancel;

    public static string backToHomePage = "Are you sure to go back to home page ?";
    public static string backToSelectPage = "Are you sure to go back to select page ?";
    public static string reset = "Are you want to reset your food ?";

    private UnityAction _OK;
    private UnityAction _Cancel;

    private void Start()
    {

    }

    public void InitTips(string des,Image imgOK, Image imgCancel,UnityAction OK = null, UnityAction Cancel = null)
    {
        txtDes.text = des;
        // A null Image keeps the button's current image.
        if (imgOK)
        {
            btnOK.image = imgOK;
        }

        if (imgCancel)
        {
            btnCancel.image = imgCancel;
        }

        // Passing null clears any earlier callback.
        _OK = OK;
        _Cancel = Cancel;
    }

    public void ShowTips(bool show = false)
    {
        transform.DOScale(show ? Vector2.one : Vector2.zero, 0.15f);
    }


    #region ButtonEvent

    public void BtnEvent_OK()
    {
        // The callback runs before the click sound and the hide.
        if (_OK != null)
            _OK();

        MusicMgr.PlayOnceM("Click button");
        ShowTips(false);
    }

    public void BtnEvent_Cancel()
    {
        if (_Cancel != null)
		    _Cancel();
        MusicMgr.PlayOnceM("Click button");
        ShowTips(false);
    }
    #endregion ButtonEvent
}

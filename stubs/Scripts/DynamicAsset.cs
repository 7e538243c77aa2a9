// Small replacement for the third-party DynamicAsset script: setting url shows the picture at that
// path on the object's Image. Art is a blank placeholder of that name (the Sprite registered in
// Resources under the url, if the host put one there).
using UnityEngine;
using UnityEngine.UI;

public class DynamicAsset : MonoBehaviour
{
    string _url;

    public string url
    {
        get { return _url; }
        set
        {
            _url = value;
            Image image = GetComponent<Image>();
            if (image == null) return;
            image.sprite = Resources.Load(value) as Sprite ?? Sprite.Blank(value, 100, 100);
        }
    }
}

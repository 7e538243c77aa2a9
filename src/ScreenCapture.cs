/*
 * Renders the scene into a temporary RenderTexture and turns it into a Texture2D or Sprite.
 * Capture takes its size from the reference canvas rectangle if one is set, else from the screen,
 * and renders either through the main camera or through a throwaway camera that copies a few of
 * its settings. getTexture2d copies the pixels out and releases the temporary texture, so a
 * texture returned by Capture should go through getTexture2d once and not be used afterwards.
 */
using UnityEngine;
using UnityEngine.UI;


public class ScreenCapture : MonoBehaviour
{
    /// <summary>
    /// Holds only the most recent capture; each Capture call replaces it.
    /// </summary>
    RenderTexture _rt;
    public CanvasScaler referenceCanvas;
    int CapWidth;
    int CapHeight;
    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
    }
    public void Init()
    {
        


    }
    //对当前视图截屏
    public RenderTexture Capture(bool _haveUI)
    {

        if (referenceCanvas)
        {
            // Width and height are the canvas rectangle's own units, cut to integers, and need not
            // equal screen pixels.
            _rt = RenderTexture.GetTemporary((int)referenceCanvas.transform.GetComponent<RectTransform>().rect.width, (int)referenceCanvas.transform.GetComponent<RectTransform>().rect.height, 16, RenderTextureFormat.ARGB32);
        }
        else
        {
            _rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
        }
        _rt.autoGenerateMips = false;
        // The helper camera copies only clear flags, background colour, projection mode,
        // orthographic size and position; rotation, culling mask and every other setting keep a
        // new camera's defaults.
        if (_haveUI)
        {
            Camera.main.targetTexture = _rt;
            Camera.main.Render();
            Camera.main.targetTexture = null;
        }
        else
        {
            GameObject obj = new GameObject();
            Camera cam = obj.AddComponent<Camera>();

            cam.clearFlags = Camera.main.clearFlags;
            cam.backgroundColor = Camera.main.backgroundColor;
            cam.orthographic = Camera.main.orthographic;
            cam.orthographicSize = Camera.main.orthographicSize;
            cam.transform.position = Camera.main.transform.position;

            cam.targetTexture = _rt;
            cam.Render();
            cam.targetTexture = null;

            // Rendering has already finished, so destroying the helper object does not affect the
            // texture.
            Destroy(obj);


        }


        GameMgr.Log("材质大小是： x" + _rt.width + "  ,y " + _rt.height);

        if (referenceCanvas)
        {
            GameMgr.Log("屏幕大小是：宽：" + (int)referenceCanvas.transform.GetComponent<RectTransform>().rect.width + "高" + (int)referenceCanvas.transform.GetComponent<RectTransform>().rect.height);
        }

        return _rt;

    }

    public Texture2D CaptureTexture2D(bool haveUI = true)
    {



        return (getTexture2d(Capture(haveUI)));
    }
    /// <summary>
    /// Returns null for a null input. ReadPixels reads from the active RenderTexture, which is why
    /// renderT is made active first.
    /// </summary>
    public Texture2D getTexture2d(RenderTexture renderT)
    {
        if (renderT == null)
        {
            return null;
        }
        int width = renderT.width;
        int height = renderT.height;
        Texture2D texT2d = new Texture2D(width, height, TextureFormat.ARGB32, false);
        RenderTexture.active = renderT;
        texT2d.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texT2d.Apply();
        // The temporary texture from Capture is done with once read: stop reading from it and free it.
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(renderT);
        GameMgr.Log("renderT.width" + renderT.width+"renderT.height"+renderT.height);
        return texT2d;

    }

    public Sprite CaptureSprite(bool haveUI)
    {
        Texture2D texT2d = CaptureTexture2D(haveUI);

        // The sprite spans the whole texture, with its pivot at the centre.
        return Sprite.Create(texT2d, new Rect(0, 0, texT2d.width, texT2d.height), Vector2.one * 0.5f);
    }
    /// <summary>
    /// Wraps an existing texture without capturing anything.
    /// </summary>
    public Sprite CaptureSprite(Texture2D tex)
    {


        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
    }


}

// Plain stand-in for the third-party RenderTexturePainter (rendering): it draws nothing and keeps
// the points painted (or erased), in the local space of its object.
using System.Collections.Generic;
using UnityEngine;

public class RenderTexturePainter : MonoBehaviour
{
    public Texture sourceTexture;
    public Texture penTex;
    public Color penColor = Color.white;
    public float brushScale = 1f;

    /// <summary>Where paint went since the canvas was last reset.</summary>
    public readonly List<Vector2> points = new List<Vector2>();
    public bool scribbleComplete { get; private set; }

    public void Init() { ResetCanvas(); }

    public void ClickDraw(Vector3 screenPos, Camera camera = null, Texture pen = null, float scale = 1f)
    {
        Drawing(screenPos, camera);
    }

    public void Drawing(Vector3 screenPos, Camera camera = null, bool drawLine = true)
    {
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, screenPos, camera ?? Camera.main, out local);
        points.Add(local);
    }

    public void EndDraw() { }

    public void ResetCanvas()
    {
        points.Clear();
        scribbleComplete = false;
    }

    public void ClearCanvas() { ResetCanvas(); }

    /// <summary>Shows the whole drawing as done.</summary>
    public void ShowScribbleComplete() { scribbleComplete = true; }
}

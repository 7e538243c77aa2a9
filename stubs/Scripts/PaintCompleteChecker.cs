// Small replacement for the third-party PaintCompleteChecker, written from its callers: the
// texture's area on this object is split into cells of gridSize pixels; each brush stamp (the pen's
// size times brushScale, around the point) covers the cells whose centres it reaches, and Progress
// is the fraction of cells covered, from 0 to 1.
using UnityEngine;

public class PaintCompleteChecker : MonoBehaviour
{
    bool[,] _cells = new bool[0, 0];
    int _covered;
    int _width, _height, _grid = 10;
    float _radius = 32;

    public float Progress { get { return _cells.Length == 0 ? 0 : (float)_covered / _cells.Length; } }

    public void SetDataByTexture(Texture2D source, Texture pen, float brushScale, int gridSize = 10)
    {
        _width = source != null ? source.width : 0;
        _height = source != null ? source.height : 0;
        _grid = Mathf.Max(gridSize, 1);
        _radius = (pen != null ? pen.width / 2f : 32f) * brushScale;
        _cells = new bool[(_width + _grid - 1) / _grid, (_height + _grid - 1) / _grid];
        _covered = 0;
    }

    public void ClickDraw(Vector3 screenPos, Camera camera = null) { Drawing(screenPos, camera); }

    public void Drawing(Vector3 screenPos, Camera camera = null)
    {
        Vector2 local;
        RectTransform rt = transform as RectTransform;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, screenPos, camera ?? Camera.main, out local);
        // Local point to texture pixels, the texture filling the object's rect.
        Rect r = rt.rect;
        float px = (local.x - r.x) / r.width * _width, py = (local.y - r.y) / r.height * _height;
        for (int i = 0; i < _cells.GetLength(0); i++)
            for (int j = 0; j < _cells.GetLength(1); j++)
            {
                if (_cells[i, j]) continue;
                float cx = (i + 0.5f) * _grid - px, cy = (j + 0.5f) * _grid - py;
                if (cx * cx + cy * cy > _radius * _radius) continue;
                _cells[i, j] = true;
                _covered++;
            }
    }

    public void Reset()
    {
        _cells = new bool[_cells.GetLength(0), _cells.GetLength(1)];
        _covered = 0;
    }
}

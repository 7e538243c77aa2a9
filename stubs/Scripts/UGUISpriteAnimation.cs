// Small replacement for the third-party UGUISpriteAnimation script: plays the frames named
// path + index + ".png" (blank placeholders) on the object's Image at FPS frames a second,
// forwards or in reverse; it starts when the object is enabled if playOnEnable is on.
using UnityEngine;
using UnityEngine.UI;

public class UGUISpriteAnimation : MonoBehaviour
{
    public string path = "";
    public int frameCount = 1;
    public float FPS = 10;
    public bool loop = true;
    public bool playOnEnable = true;

    public int frame { get; private set; }
    public bool isPlaying { get; private set; }

    bool _reverse;
    float _time;

    void OnEnable()
    {
        if (playOnEnable) Play();
    }

    public void Play() { Begin(false); }
    public void PlayReverse() { Begin(true); }
    public void Stop() { isPlaying = false; }

    void Begin(bool reverse)
    {
        _reverse = reverse;
        _time = 0;
        isPlaying = true;
        Show(reverse ? frameCount - 1 : 0);
    }

    void Update()
    {
        if (!isPlaying || FPS <= 0) return;
        _time += Time.deltaTime;
        while (isPlaying && _time >= 1f / FPS)
        {
            _time -= 1f / FPS;
            int next = frame + (_reverse ? -1 : 1);
            if (next < 0 || next >= frameCount)
            {
                if (!loop)
                {
                    isPlaying = false;
                    return;
                }
                next = _reverse ? frameCount - 1 : 0;
            }
            Show(next);
        }
    }

    void Show(int index)
    {
        frame = Mathf.Clamp(index, 0, Mathf.Max(frameCount - 1, 0));
        Image image = GetComponent<Image>();
        if (image != null) image.sprite = Sprite.Blank(path + frame + ".png", 100, 100);
    }
}

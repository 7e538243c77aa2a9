// Plain stand-in for the third-party Particle2DUGUI effect (rendering): it draws nothing and
// keeps whether it plays.
using UnityEngine;

public class Particle2DUGUI : MonoBehaviour
{
    public bool isPlaying { get; private set; }
    /// <summary>How many times Play was called.</summary>
    public int playCount { get; private set; }

    public void Play()
    {
        isPlaying = true;
        playCount++;
    }

    public void Stop(bool clear = true) { isPlaying = false; }
}

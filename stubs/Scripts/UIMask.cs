// Plain stand-in for the third-party UIMask script (rendering): it keeps the mask rectangle and
// materials the scripts set, and draws nothing.
using UnityEngine;

public class UIMask : MonoBehaviour
{
    public Rect maskSize;
    public Material[] maskMaterials = new Material[1];
}

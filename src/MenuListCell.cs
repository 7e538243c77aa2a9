/*
 * Menu cell that shows an ingredient icon and, in child 0, an OK marker. Start caches both, so
 * InitCell must not run before it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuListCell : MonoBehaviour
{
    private DynamicAsset _icon;
    private GameObject _OK;
    private string _path = "LANVORO1082/MakeFood/Menu/MenuList/Items/";
    void Awake()
    {
    }
    void Start()
    {
        _icon = transform.GetComponent<DynamicAsset>();
        _OK = transform.GetChild(0).gameObject;
    }

    public void InitCell(string name, bool show)
    {
        SetIcon(name);
        SetOKState(show);
    }

    public void SetIcon(string name)
    {
        _icon.url = _path + name + ".png";
    }

    public void SetOKState(bool show = false)
    {
        _OK.SetActive(show);
    }
}

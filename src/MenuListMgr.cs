/*
 * Ingredient checklist popup. Cells are collected from list's children in Start, and OpenMenu
 * fills them from the name and flag arrays chosen by GameMgr.foodID before scaling root up. Each
 * food has a name array and a bool array of equal length. Other scripts tick items through
 * SetBoolList, which also shakes the menu button and plays feedback.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class MenuListMgr : MonoBehaviour {
    public static MenuListMgr mgr;
    public Button btnMenu;
    public Transform root;
    public Transform list;
    public Particle2DUGUI particle;
    private List<MenuListCell> cellList = new List<MenuListCell>();
    private string[] menuList1 = new string[] { "breadsx3", "hot_dogsx3", "meats_50g", "cheese_100g", "veggies_20g", "sauces_30ml",  };
    /// <summary>
    /// NonSerialized keeps Unity from saving these, so every flag starts false on each load.
    /// </summary>
    [System.NonSerialized]
    public bool[] list1 = new bool[6];
    private string[] menuList2 = new string[] { "taco_shell_taco_boat_1", "cheese_20g", "meats_50g", "sauces_50ml", "veggies_50g",  };
    [System.NonSerialized]
    public bool[] list2= new bool[5];
    private string[] menuList3 = new string[] { "cheese_100g","flour_300g", "fruits_100g","meats_100g","oil_30ml","salt_5g","sauces_30ml", "water_300ml","yeast_10g" };
    [System.NonSerialized]
    public bool[] list3 = new bool[9];
    private string[] menuList4 = new string[] { "color_10ml", "edible_flowers_50g", "fillings_500g", "flour_100g", "sticky_rice_dough_1kg", "water500ml" };
    [System.NonSerialized]
    public bool[] list4 = new bool[6];
    private string[] menuList5 = new string[] { "flowers100g","jello50g", "jelly_mold4", "milk200ml", "water500ml" };
    [System.NonSerialized]
    public bool[] list5 = new bool[5];
    void Awake () {
        mgr = this;
    }
	
	void Start () {
		for(int i = 0;i < list.childCount;i++)
        {
            MenuListCell cell = list.GetChild(i).GetComponent<MenuListCell>();
            cellList.Add(cell);
        }
	}

    public void OpenMenu()
    {
        MusicMgr.PlayOnceM("Click button", 0, 1);
        SetCellList();
        root.DOScale(Vector2.one, 0.35f).SetEase(Ease.OutBack);
    }

    public void HideMenu()
    {
        MusicMgr.PlayOnceM("Click button", 0, 1);
        root.DOScale(Vector3.zero, 0.35f);
    }

    private void SetCellList()
    {
        // This local list shadows the list Transform field within this method.
        string[] list = new string[0];
        bool[] boolList = new bool[0];
        switch (GameMgr.foodID)
        {
            case 0:
                list = menuList1;
                boolList = list1;
                break;

            case 1:
                list = menuList2;
                boolList = list2;
                break;

            case 2:
                list = menuList3;
                boolList = list3;
                break;

            case 3:
                list = menuList4;
                boolList = list4;
                break;

            case 4:
                list = menuList5;
                boolList = list5;
                break;
        }
        // Cells past IngredientsCount are hidden; with 5 ingredients, cells 0 to 4 get names and
        // flags and cell 5 onward is hidden.
        for (int i = 0; i < cellList.Count; i++)
        {
            cellList[i].gameObject.SetActive(i < GameMgr.IngredientsCount);
            if (i < GameMgr.IngredientsCount)
            {
                cellList[i].InitCell(list[i],boolList[i]);
            }
        }
    }

    public void SetBoolList(bool[] list,int index,bool value = true)
    {
        // Scale is set back to exactly one after the shake, so the button ends at its normal size.
        btnMenu.transform.DOShakeScale(0.5f, 0.15f, 30, 90).OnComplete(delegate () {
            btnMenu.transform.localScale = Vector2.one;
        });
        particle.Play();
        MusicMgr.PlayOnceM("bling", 0, 1);
        list[index] = value;
    }
}

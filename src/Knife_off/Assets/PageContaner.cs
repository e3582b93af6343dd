/*
 * Lays out shop items across paged NGUI grids. Add fills the current page and starts a new one
 * when it is full, while Next, Prev and Set move the centering controller between pages in list
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public class PageContaner : UIGrid
{
    public GameObject PagePrefab;
    public GameObject ItemPrefab;
    public int MaxPageItems;

    public List<ShopPage> Pages = new List<ShopPage>();
    [HideInInspector]
    public ShopPage Current;

    public UICenterOnChild CenterController;

    public ShopItem Add()
    {
        // A new page starts when none exists or the current one is full; with MaxPageItems 6, the
        // 7th item opens page two.
        if (Current == null || Current.Items.Count >= MaxPageItems)
        {
            var page = NGUITools.AddChild(gameObject, PagePrefab);
            Current = page.GetComponent<ShopPage>();

            Pages.Add(Current);
        }

        var go = NGUITools.AddChild(Current.Grid.gameObject, ItemPrefab);
        var item = go.GetComponent<ShopItem>();

        Current.Items.Add(item);
        Current.Grid.repositionNow = true;

        repositionNow = true;

        return item;
    }

    public void Next()
    {
        // With nothing centered yet, the first page is treated as showing, so Next goes to the
        // second page and Prev to the first.
        if (CenterController.centeredObject == null)
        {
            if (Pages.Count > 1)
                Set(Pages[1]);
            return;
        }
        
        var index = Pages.IndexOf(CenterController.centeredObject.GetComponent<ShopPage>());

        if (index < Pages.Count - 1)
        {
            Set(Pages[index + 1]);
        }
    }

    public void Prev()
    {
        if (CenterController.centeredObject == null)
        {
            Set(Pages[0]);
            return;
        }
        
        var index = Pages.IndexOf(CenterController.centeredObject.GetComponent<ShopPage>());

        if (index > 0)
        {
            Set(Pages[index - 1]);
        }
    }

    public void Set(ShopPage page)
    {
        CenterController.setCenteredObject = page.transform;
        

        CenterController.Recenter();
    }
}

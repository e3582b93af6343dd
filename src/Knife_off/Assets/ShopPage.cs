/*
 * Pairs one page's layout grid with the shop items placed on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopPage : MonoBehaviour
{
    public UIGrid Grid;

    public List<ShopItem> Items = new List<ShopItem>();
}

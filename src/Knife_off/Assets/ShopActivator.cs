/*
 * On click, opens the shop together with one of its pages.
 */
using UnityEngine;

public class ShopActivator : MonoBehaviour
{
    public GameObject Shop;
    public GameObject ShopPage;

    public void OnClick()
    {
       Shop.SetActive(true);
        ShopPage.SetActive(true);
    }
}

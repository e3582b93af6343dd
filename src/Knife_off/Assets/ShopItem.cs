/*
 * Backs one shop entry: its properties write straight into the entry's NGUI label, icon and
 * selection mark, and a click forwards the item to the OnSelect callback set by the shop.
 */
using UnityEngine;
using System;

public class ShopItem : MonoBehaviour 
{
    public UILabel ItemName;
    public UILabel ItemPrice;
    public UISprite ItemIcon;
    public GameObject SelectMark;
    private int _price;

    public int Coins;

    [SerializeField]
    private string _prefab;

    public Action<ShopItem> OnSelect;

    public string Name
    {
        get { return ItemName.text; }
        set { ItemName.text = value; }
    }

    public int Price
    {
        get { return _price; }
        set
        {
            _price = value; 
            ItemPrice.text = value.ToString();
            // Zero hides the price label, marking the item as owned or free.
            if (_price == 0)
                ItemPrice.gameObject.SetActive(false);
        }
    }

    public string Prefab
    {
        get { return _prefab; }
        set
        {
            // The icon sprite is looked up under the prefab's name, so sprites must be named like
            // the prefabs.
            ItemIcon.spriteName = value;
            ItemIcon.MakePixelPerfect();

            _prefab = value;
        }
    }

    public bool Selected
    {
        get { return SelectMark.activeSelf; }
        set { SelectMark.SetActive(value); }
    }

    public void OnClick()
    {
        if (OnSelect != null)
            OnSelect(this);
    }

    public void Scale(float value)
    {
        ItemIcon.transform.localScale *= value;
    }
}

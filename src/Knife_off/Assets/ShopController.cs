/*
 * Builds and runs the weapon and avatar shop. Start fills the Weapons container from a fixed list
 * and the Avatars container from the Skins/info JSON resource, selecting the first entry of each.
 * Buying deducts the price from PlayerParams money and records the prefab as owned, so later
 * sessions list it at price 0. Selecting an item hands a weapon to WeaponController or applies an
 * avatar's skin components, then closes the shop back to the game panel.
 */
using System.Collections;
using UnityEngine;

public class ShopController : MonoBehaviour
{
    public UILabel Money;
    public GameObject GamePanel;
    public PageContaner Weapons;
    public PageContaner Avatars;
    public Material ObamaSkin;
 
    public GameObject AvatarsPage;
    public GameObject WeaponsPage;

    public WeaponItem DefaultWeapon;

    /// <summary>
    /// Currently marked items; selecting another item unmarks the previous one.
    /// </summary>
    private WeaponItem _selectedWeapon;
    private ShopItem _selectedAvatar;

    public void Start()
    {
        // Entries are added in display order, so the order decides page placement; only Shuriken1
        // is free, and it becomes the default selection.
        DefaultWeapon = AddWeapon("Shuriken1", "SHURIKEN1", 0, 4, WeaponType.Throw);
        AddWeapon("Shuriken2", "SHURIKEN2", 500, 4, WeaponType.Throw);
        AddWeapon("Shuriken3", "SHURIKEN3", 500, 4, WeaponType.Throw);
        AddWeapon("Mace", "MACE", 500, 4, WeaponType.Mace);
        AddWeapon("Spear1", "SPEAR1", 500, 4, WeaponType.Peak);
        AddWeapon("Knife_1", "KNIFE_1", 500, 4, WeaponType.Throw);
        AddWeapon("Knife_2", "KNIFE_2", 500, 4, WeaponType.Throw);
        AddWeapon("Knife_3", "KNIFE_3", 500, 4, WeaponType.Throw);
        AddWeapon("Knife_4", "KNIFE_4", 500, 4, WeaponType.Throw);
        // The optional last argument scales the shop icon, here to 70%.
        AddWeapon("Asteroid", "ASTEROID", 500, 4, WeaponType.Throw, 0.7f);
        AddWeapon("Crystal", "CRYSTAL", 500, 4, WeaponType.Throw);
        AddWeapon("GoldTub", "GOLDTUB", 500, 4, WeaponType.Throw);
        AddWeapon("Skull", "SKULL", 500, 4, WeaponType.Throw, 0.7f);
        AddWeapon("Bomb_1", "BOMB", 500, 4, WeaponType.Throw);
        AddWeapon("Bomb_2", "BOMB", 500, 4, WeaponType.Throw);

        AddWeapon("Knife_5", "KNIFE_5", 1000, 7, WeaponType.Throw);
        AddWeapon("Shuriken4", "SHURIKEN4", 1000, 7, WeaponType.Throw);
        AddWeapon("DungFork", "DUNGFORK", 1000, 7, WeaponType.Peak);
        AddWeapon("WarAxe", "WARAXE", 1000, 7, WeaponType.Mace);
        AddWeapon("Bat", "BAT", 1000, 7, WeaponType.Mace);
        AddWeapon("PinkMountain", "PINK MOUNTAIN", 1000, 7, WeaponType.Throw);
        AddWeapon("Spikes", "SPIKES", 1000, 7, WeaponType.Throw);
        AddWeapon("Stone", "STONE", 1000, 7, WeaponType.Throw); 
        AddWeapon("Crowbar", "CROWBAR", 1000, 7, WeaponType.Mace);
        AddWeapon("WarHammer", "WAR HAMMER", 1000, 7, WeaponType.Mace);
        AddWeapon("Scimitar", "SCIMITAR", 1000, 7, WeaponType.Mace);
        AddWeapon("BarrelTnt", "BARREL TNT", 1000, 7, WeaponType.Throw);
        AddWeapon("OldDynamite", "OLD DYNAMITE", 1000, 7, WeaponType.Throw);

        AddWeapon("NailBat", "NAIL BAT", 2000, 10, WeaponType.Mace);
        AddWeapon("SledgeHammer", "SLEDGE HAMMER", 2000, 10, WeaponType.Mace);
        AddWeapon("Kunai", "KUNAI", 2000, 13, WeaponType.Throw);
        AddWeapon("FireAxe", "FIREAXE", 2000, 13, WeaponType.Mace);
        AddWeapon("Dynamite", "DYNAMITE", 2000, 10, WeaponType.Throw);
        AddWeapon("Grenade_1", "RGD-5", 2000, 10, WeaponType.Throw);
        AddWeapon("TntBarrel", "TNT BARREL", 2000, 10, WeaponType.Throw);
        AddWeapon("Carbine", "CARBINE", 2000, 10, WeaponType.Shoot);
        AddWeapon("DesertEagle", "DESERTEAGLE", 2000, 10, WeaponType.Shoot, 0.85f);
        AddWeapon("DualDesertEagle", "DUAL DESERTEAGLE", 2000, 10, WeaponType.Shoot, 0.85f);
        AddWeapon("MG4", "MG4", 2000, 10, WeaponType.Shoot);

        SelectWeapon(DefaultWeapon);

        var text = (Resources.Load("Skins/info", typeof(TextAsset))) as TextAsset;
        // The resource must hold a JSON array of objects with prefab, name and price keys; the
        // first object is selected as the starting avatar.
        var decoded = MiniJSON.jsonDecode(text.text) as ArrayList;
        
        for(var i = 0; i < decoded.Count; i++)
        {
            var item = decoded[i] as Hashtable;

            if (i == 0)
                SelectAvatar(AddAvatar(item["prefab"].ToString(), item["name"].ToString(), item["price"].ToInt(0)));
            else
                AddAvatar(item["prefab"].ToString(), item["name"].ToString(), item["price"].ToInt(0));
        }
    }

    public void Update()
    {
    }
    
    public void OnEnable()
    {
        // Refreshes the money label each time the shop opens and hides the game panel until
        // OnClose.
        if (Money != null)
            Money.text = "[$]" + PlayerParams.Money;

        GamePanel.SetActive(false);
    }

    public WeaponItem AddWeapon(string prefab, string itemName, int price, int coins, WeaponType type, float scale = 1)
    {
        // The Weapons container's item prefab must carry a WeaponItem, otherwise the cast yields
        // null and the assignments below throw.
        var item = Weapons.Add() as WeaponItem;
        item.Type = type;
        item.Name = itemName;
        item.Prefab = prefab;
        // Prefabs already in PlayerParams.Items were bought earlier and cost nothing.
        item.Price = PlayerParams.Items.Contains(prefab) ? 0 : price;

        item.Coins = coins;
        
        item.OnSelect = OnSelectWeapon;

        item.Selected = false;

        if (scale != 1)
            item.Scale(scale);

        return item;
    }

    public void OnSelectWeapon(ShopItem item)
    {
         if (item.Price > 0)
         {
             // Not enough money leaves the shop open and changes nothing.
             if (item.Price > PlayerParams.Money)
                 return;

             // With 1200 money and a price of 1000, money drops to 200 and the item is free from
             // then on; its price label hides at 0.
             PlayerParams.Money.Value -= item.Price;
             item.Price = 0;
             PlayerParams.Items.Add(item.Prefab);
         }

        SelectWeapon(item as WeaponItem);
        OnClose();
    }

    private void SelectWeapon(WeaponItem item)
    {
        if (_selectedWeapon != null)
            _selectedWeapon.Selected = false;

        item.Selected = true;

        _selectedWeapon = item;
        // The weapon's prefab name, type and coin count go to WeaponController together.
        WeaponController.Instance.Set(item.Prefab, item.Type, item.Coins);

    }

    public ShopItem AddAvatar(string prefab, string itemName, int price)
    {
        var item = Avatars.Add();
        item.Name = itemName;
        item.Prefab = prefab;
        // Avatar ownership is tracked separately, in PlayerParams.Avatars.
        item.Price = PlayerParams.Avatars.Contains(prefab) ? 0 : price;
        item.OnSelect = OnSelectAvatar;
        item.Selected = false;

        return item;
    }

    public void OnSelectAvatar(ShopItem item)
    {
        if (item.Price > 0)
        {
            if (item.Price > PlayerParams.Money)
                return;

            PlayerParams.Money.Value -= item.Price;
            item.Price = 0;
            PlayerParams.Avatars.Add(item.Prefab);
        }
        
        SelectAvatar(item);
        OnClose();
    }

    private void SelectAvatar(ShopItem item)
    {
        if (_selectedAvatar != null)
            _selectedAvatar.Selected = false;
        
        item.Selected = true;

        _selectedAvatar = item;

        var skinParams = (Resources.Load("Skins/" + item.Prefab, typeof (GameObject)) as GameObject);
        // Each SkinBase component on the loaded resource is applied directly, without
        // instantiating it; a missing resource leaves skinParams null.
        var skinBases = skinParams.GetComponents<SkinBase>();
        foreach (var skin in skinBases)
        {
            skin.Apply();
        }
    }

    public void OnLeft()
    {
        // The arrow buttons page through avatars when that page is active, otherwise through
        // weapons.
        if (AvatarsPage.activeSelf)
            Avatars.Prev();
        else
            Weapons.Prev();
    }

    public void OnRight()
    {
        if (AvatarsPage.activeSelf)
            Avatars.Next();
        else
            Weapons.Next();
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
        GamePanel.SetActive(true);

        // Both pages are hidden so the next opening shows only the page that ShopActivator
        // enables.
        WeaponsPage.SetActive(false);
        AvatarsPage.SetActive(false);
    }

    /// <summary>
    /// Inspector context-menu helper that adds 10000 money.
    /// </summary>
    [ContextMenu("AddMoney")]
    public void AddMoney()
    {
        PlayerParams.Money.Value += 10000;
    }
}

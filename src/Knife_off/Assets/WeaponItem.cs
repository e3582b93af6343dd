/// <summary>
/// Shop item that also carries the weapon type given to WeaponController.
/// </summary>
public class WeaponItem : ShopItem
{
    public WeaponType Type;
}

// The host's part, as Unity plays it: builds in code the scene that Unity would load, registers the
// prefabs that Resources.Load asks for, and runs the frames on commands typed one a line.
// Art is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Game
{
    /// <summary>
    /// Every object made through Make is filed here under its name, and a later object with the
    /// same name replaces the earlier entry: each of the four guns gets a Muzzle, so
    /// Named["Muzzle"] ends up as the MG4's. Do and Screen look objects up here.
    /// </summary>
    public static readonly Dictionary<string, GameObject> Named = new Dictionary<string, GameObject>();
    /// <summary>
    /// One material shared by every skin controller. Screen shows the name of its mainTexture,
    /// which is the prefab name given to each skin's Texture2D below.
    /// </summary>
    public static Material DummyMaterial;

    public static void Main()
    {
        Build();
        // One frame runs before the first screen, so each active script's Start and first Update
        // have run before Screen reads their state.
        Engine.Frame();
        Console.WriteLine(Screen());
        string line;
        // HasQuit is tested before reading, so a quit command ends the loop without waiting for
        // another line. A null from ReadLine means input has ended.
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            Do(line);
            if (!Engine.HasQuit)
                Console.WriteLine(Screen());
        }
        // At end of input the game still quits through Application.Quit, so every root object is
        // destroyed and awake scripts get OnDestroy, as after a quit command.
        if (!Engine.HasQuit)
            Application.Quit();
    }

    public static void Build()
    {
        Named.Clear();
        // Templates go under this inactive root, so their scripts neither Awake nor run in frames.
        // Instantiate detaches each copy from its parent, so copies of active templates come out
        // active.
        var prefabs = Hidden("Prefabs", null).transform;
        // With the camera at z -10, a screen point maps to world x = (sx - 400) / 100 and y = (sy
        // - 240) / 100. For example, tap 500 340 aims at x 1, y 1, with the ray running along +z
        // past DragPlane at z -1 toward the Wall at z 2.
        Make("Camera", null, 0, 0, -10).AddComponent<Camera>();
        Box("Wall", null, 12, 0, 0, 2, 20, 20, 1);
        // DragPlane is a trigger on layer 10, which the mask handed to InputController below
        // leaves out.
        Box("DragPlane", null, 10, 0, 0, -1, 20, 20, 0).collider.isTrigger = true;
        Box("Floor", null, 0, 0, -2.2f, 0, 20, 0.4f, 10).AddComponent<SoundTrigger>();

        // The dummy: body parts on layer 9, chains on layer 11.
        var player = Make("Player", prefabs);
        var character = player.AddComponent<Character>();
        // Order counts here: Bones[1] is Body, under which the damage decals hang. Head is set
        // inside the initializer, so the same transform is both Bones[0] and Head.
        character.Bones = new[] { character.Head = Part("Head", player, 9, 0, 1.3f, 0.6f, 0.6f), Part("Body", player, 9, 0, 0.4f, 1, 1.2f),
            Part("LeftArm", player, 9, -0.8f, 1, 0.6f, 0.3f), Part("RightArm", player, 9, 0.8f, 1, 0.6f, 0.3f),
            Part("LeftLeg", player, 9, -0.3f, -1, 0.35f, 1.4f), Part("RightLeg", player, 9, 0.3f, -1, 0.35f, 1.4f) };
        // Damage1 to Damage4 start hidden under Body, and Screen reports how many are active as
        // damage.
        character.Decals = Enumerable.Range(1, 4).Select(i => Hidden("Damage" + i, character.Bones[1])).ToArray();
        var chains = player.AddComponent<ChainController>();
        chains.LeftChains = new List<GameObject> { Chain("LeftChain1", player, -1.2f, 1.6f), Chain("LeftChain2", player, -1.5f, 2) };
        chains.RightChains = new List<GameObject> { Chain("RightChain1", player, 1.2f, 1.6f), Chain("RightChain2", player, 1.5f, 2) };

        // Avatars: a skin prefab each, with its texture and its group of detail objects.
        DummyMaterial = new Material { name = "Dummy" };
        // The casts require this text to decode to a list of objects, each holding a prefab
        // string, one per skin. Resources/Skins/info.txt must exist, as Load gives null otherwise.
        var info = (ArrayList)MiniJSON.jsonDecode(((TextAsset)Resources.Load("Skins/info")).text);
        character.DetalsGroup = new GameObject[info.Count];
        for (var i = 0; i < info.Count; i++)
        {
            var prefab = (string)((Hashtable)info[i])["prefab"];
            // Entry i of DetalsGroup and the skin whose ModelDetalsGroup is i belong to the same
            // avatar, so both are filled from the same index.
            character.DetalsGroup[i] = Hidden(prefab + "Details", character.Head);
            var skin = Make(prefab, prefabs);
            var controller = skin.AddComponent<SkinController>();
            controller.Material = DummyMaterial;
            controller.SkinTexture = new Texture2D { name = prefab };
            skin.AddComponent<SkinObjects>().ModelDetalsGroup = i;
            Resources.Prefabs["Skins/" + prefab] = skin;
        }

        // Weapons by WeaponType, as the shop lists them.
        foreach (var name in "Mace WarAxe Bat Crowbar WarHammer Scimitar NailBat SledgeHammer FireAxe Spear1 DungFork".Split(' '))
            Resources.Prefabs["Weapons/" + name] = Make(name, prefabs);
        foreach (var name in "Carbine DesertEagle DualDesertEagle MG4".Split(' '))
        {
            var gun = Make(name, prefabs).AddComponent<ShootWeapon>();
            gun.EffectRoot = Make("Muzzle", gun.transform);
            if (name.StartsWith("Dual"))
                gun.DualEffectRoot = Make("Muzzle2", gun.transform);
            gun.AmmoClip = gun.Ammo = 6;
            gun.ReloadTime = 2;
            Resources.Prefabs["Weapons/" + name] = gun.gameObject;
        }
        // Both lists start with a space so that they join the list above as separate words, and
        // Contains(" " + name) then matches a name only at a word start. For example, TntBarrel is
        // explosive and so DontStuck, Skull is only DontStuck, and Kunai is neither.
        const string explosive = " Bomb_1 Bomb_2 BarrelTnt OldDynamite Dynamite Grenade_1 TntBarrel", falling = " Asteroid Skull Stone";
        foreach (var name in ("Shuriken1 Shuriken2 Shuriken3 Shuriken4 Knife_1 Knife_2 Knife_3 Knife_4 Knife_5 Kunai Spikes Crystal GoldTub PinkMountain" + explosive + falling).Split(' '))
        {
            var thrown = Box(name, prefabs, 0, 0, 0, 0, 0.3f, 0.3f, 0.3f);
            thrown.AddComponent<Rigidbody>();
            var weapon = thrown.AddComponent<ThrowingWeapon>();
            weapon.IsExplosive = explosive.Contains(" " + name);
            weapon.DontStuck = weapon.IsExplosive || falling.Contains(" " + name);
            Resources.Prefabs["Weapons/" + name] = thrown;
        }

        var game = Make("Game", null).AddComponent<GameController>();
        game.Money = Make("MoneyLabel", null).AddComponent<UILabel>();
        game.TimerLabel = Hidden("Timer", null).AddComponent<UILabel>();
        game.PrefabPlayerContaner = player;
        game.ShareDialog = Hidden("ShareDialog", null);
        game.FacebookText = "I beat the dummy in Knife Off!";

        var weapons = game.Weapon = Make("Weapons", null).AddComponent<WeaponController>();
        weapons.MaceRoot = Hidden("MaceRoot", null);
        weapons.MaceAnim = Make("MaceSwing", weapons.MaceRoot.transform).AddComponent<Animation>();
        weapons.PeakRoot = Hidden("SpearRoot", null);
        weapons.PeakAnim = Make("SpearThrust", weapons.PeakRoot.transform).AddComponent<Animation>();
        weapons.ShootRoot = Make("ShootRoot", null, 0, -2, -3);
        weapons.BloodEffect = Make("Blood", prefabs);
        weapons.ShootEffect = Make("ShotFx", prefabs);
        weapons.ExplosiveEffect = Make("Explosion", prefabs);
        var hole = Make("BulletHole", prefabs);
        (weapons.WallDecals = Make("WallDecals", null).AddComponent<BulletDecal>()).Decal = hole;
        (weapons.CharacterDecals = Make("BodyDecals", null).AddComponent<BulletDecal>()).Decal = hole;
        // This is read from the registry, so it must come after the loop that registers
        // Weapons/Shuriken1.
        weapons.ThrowPrefab = (GameObject)Resources.Load("Weapons/Shuriken1");

        var ragdoll = Make("Ragdoll", null).AddComponent<RagdollController>();
        ragdoll.Joint = Hidden("Joint", null).transform;
        ragdoll.Joint.gameObject.AddComponent<SpringJoint>();
        // The ragdoll's mask holds layer 9 alone: the body parts, not the chains on 11.
        ragdoll.Mask = 1 << 9;
        ragdoll.Radius = 1;
        ragdoll.IsDisable = true;
        // Layers 9 (body), 11 (chains), 12 (Wall) and 13 (ShopBackground) give 512 + 2048 + 4096 +
        // 8192 = 14848. DragPlane's layer 10 and the thrown objects' layer 0 lie outside this
        // mask.
        Make("Input", null).AddComponent<InputController>().Mask = 1 << 9 | 1 << 11 | 1 << 12 | 1 << 13;

        var sounds = Make("Sounds", null).AddComponent<Sounds>();
        sounds.Source = sounds.gameObject.AddComponent<AudioSource>();
        sounds.ThrowSound = new AudioClip { name = "throw" };
        sounds.ScreamSounds = new[] { new AudioClip { name = "scream1" }, new AudioClip { name = "scream2" } };
        sounds.ShootSound = new AudioClip { name = "shot" };
        sounds.Explosive = new AudioClip { name = "explosion" };

        Make("Back", null).AddComponent<HardBackActions>().QuitMessage = Hidden("QuitMessage", null);
        var mode = Make("Mode", null).AddComponent<SceneController>();
        // press Mode sends OnClick to every script on this object, so the checkbox toggles, and
        // SceneController receives it too if it defines such a method.
        mode.gameObject.AddComponent<UICheckbox>();
        mode.OnActiveState = Hidden("DragOn", null);
        mode.OnDeactiveState = Make("DragOff", null);
        mode.Weapon = weapons;
        mode.Ragdoll = ragdoll;

        // The shop, closed until a shop button opens it on its page.
        var panel = Make("GamePanel", null);
        var shop = Hidden("Shop", null).AddComponent<ShopController>();
        var back = shop.gameObject.AddComponent<HardBack>();
        back.Target = shop.gameObject;
        back.OnBack = "OnClose";
        shop.Money = Make("ShopMoney", shop.transform).AddComponent<UILabel>();
        shop.GamePanel = panel;
        Box("ShopBackground", shop.transform, 13, 0, 0, -5, 20, 20, 0);
        var page = Make("Page", prefabs);
        page.AddComponent<ShopPage>().Grid = page.AddComponent<UIGrid>();
        // The out argument writes straight into shop.Weapons and shop.Avatars.
        shop.WeaponsPage = Pages("WeaponsPage", shop, page, Item<WeaponItem>(prefabs), out shop.Weapons);
        shop.AvatarsPage = Pages("AvatarsPage", shop, page, Item<ShopItem>(prefabs), out shop.Avatars);
        foreach (var button in new[] { shop.WeaponsPage, shop.AvatarsPage })
        {
            // WeaponsPage gives WeaponsButton and AvatarsPage gives AvatarsButton, both under
            // GamePanel; these are the names that press takes.
            var activator = Make(button.name.Replace("Page", "Button"), panel.transform).AddComponent<ShopActivator>();
            activator.Shop = shop.gameObject;
            activator.ShopPage = button;
        }

        var tween = Make("Tween", null).AddComponent<TweenCallbackActivator>();
        tween.Target = Hidden("TweenTarget", null);
        tween.Control = Make("Slider", null).transform;
        Make("CoinSprite", Make("CoinSpin", null).transform).AddComponent<SpriteLook>();
    }

    private static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // Parenting comes before the position because the parent setter keeps the world position
        // and rewrites localPosition, so x, y and z end up relative to the parent.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return Named[name] = go;
    }

    private static GameObject Hidden(string name, Transform parent)
    {
        var go = Make(name, parent);
        // Scripts added later to a hidden object get no Awake or OnEnable until it, or a hidden
        // ancestor, is shown and Engine.Activate runs.
        go.SetActive(false);
        return go;
    }

    private static GameObject Box(string name, Transform parent, int layer, float x, float y, float z, float width, float height, float depth)
    {
        var go = Make(name, parent, x, y, z);
        go.layer = layer;
        go.AddComponent<BoxCollider>().size = new Vector3(width, height, depth);
        return go;
    }

    private static Transform Part(string name, GameObject player, int layer, float x, float y, float width, float height)
    {
        var go = Box(name, player.transform, layer, x, y, 0, width, height, 2);
        go.AddComponent<Rigidbody>().isKinematic = true;
        return go.transform;
    }

    private static GameObject Chain(string name, GameObject player, float x, float y)
    {
        var go = Part(name, player, 11, x, y, 0.3f, 0.4f).gameObject;
        go.tag = "chain";
        return go;
    }

    private static GameObject Item<T>(Transform prefabs) where T : ShopItem, new()
    {
        // Each item is named after its type, WeaponItem or ShopItem. When the second item is made,
        // its children Name, Price, Icon and Mark replace the first item's entries in Named.
        var item = Make(typeof(T).Name, prefabs).AddComponent<T>();
        item.ItemName = Make("Name", item.transform).AddComponent<UILabel>();
        item.ItemPrice = Make("Price", item.transform).AddComponent<UILabel>();
        item.ItemIcon = Make("Icon", item.transform).AddComponent<UISprite>();
        item.SelectMark = Make("Mark", item.transform);
        return item.gameObject;
    }

    private static GameObject Pages(string name, ShopController shop, GameObject page, GameObject item, out PageContaner pages)
    {
        var go = Hidden(name, shop.transform);
        pages = go.AddComponent<PageContaner>();
        pages.PagePrefab = page;
        pages.ItemPrefab = item;
        pages.MaxPageItems = 4;
        pages.CenterController = go.AddComponent<UICenterOnChild>();
        return go;
    }

    // tap X Y | drag X1 Y1 X2 Y2 | press NAME [MESSAGE] | back | wait SECONDS | quit
    public static void Do(string line)
    {
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Words that are not numbers parse as 0, and a dot is the decimal point whatever the
        // culture: tap 1.5 x taps at 1.5, 0.
        var numbers = words.Skip(1).Select(w => { float n; float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out n); return n; }).ToArray();
        // A command with too few numbers misses its guarded case and falls through to the help
        // line at the end. An empty line gives null and returns silently.
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "tap" when numbers.Length >= 2:
                Touch(numbers[0], numbers[1], numbers[0], numbers[1]);
                return;
            case "drag" when numbers.Length >= 4:
                Touch(numbers[0], numbers[1], numbers[2], numbers[3]);
                return;
            case "press":
                var label = string.Join(" ", words.Skip(1));
                // A shown shop item is matched first by its whole label, ignoring case, so labels
                // with spaces work. Otherwise the first word names an object in Named and an
                // optional second word the message, as in press Shop OnClose.
                var item = ShownItems().FirstOrDefault(i => string.Equals(i.Name, label, StringComparison.OrdinalIgnoreCase));
                if (item != null)
                    item.gameObject.SendMessage("OnClick");
                else if (words.Length > 1 && Named.ContainsKey(words[1]))
                    Named[words[1]].SendMessage(words.Length > 2 ? words[2] : "OnClick");
                else
                    Console.WriteLine("nothing to press called " + label);
                Engine.Frame();
                return;
            case "back":
                // KeyUp lasts one frame, since Frame clears it at its end.
                Input.KeyUp = true;
                Engine.Frame();
                return;
            case "wait" when numbers.Length >= 1:
                // Frames of 0.02 run until the time has passed, so wait 1 gives about 50 frames.
                Engine.Run(numbers[0]);
                return;
            case "quit":
                Application.Quit();
                return;
        }
        Console.WriteLine("commands: tap X Y | drag X1 Y1 X2 Y2 | press NAME [MESSAGE] | back | wait SECONDS | quit");
    }

    private static void Touch(float x1, float y1, float x2, float y2)
    {
        // MouseDown holds only for the first of eleven frames, which step the pointer from start
        // to end in tenths. For example, drag 100 100 300 100 visits x 100, 120 and so on up to
        // 300, while a tap holds one point for all eleven.
        Input.mousePosition = new Vector3(x1, y1, 0);
        Input.MouseDown = true;
        for (var i = 0; i <= 10; i++)
        {
            Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10, 0);
            Engine.Frame();
        }
        Input.MouseUp = true;
        Engine.Frame();
        Engine.Frame();
    }

    private static List<ShopItem> ShownItems()
    {
        var shop = Named["Shop"].GetComponent<ShopController>();
        // The avatar page wins when it is shown, else the weapons page is used. Nothing is listed
        // while the shop is hidden or its container has no pages.
        var pages = shop.AvatarsPage.activeSelf ? shop.Avatars : shop.Weapons;
        if (!shop.gameObject.activeSelf || pages.Pages.Count == 0)
            return new List<ShopItem>();
        var centered = pages.CenterController.centeredObject;
        // This uses the page the centring control settled on, else the first page.
        return (centered ? centered.GetComponent<ShopPage>() : pages.Pages[0]).Items;
    }

    // What the screen shows, in a line or two.
    public static string Screen()
    {
        var game = GameController.Instance;
        var weapons = WeaponController.Instance;
        var character = GameController.Character;
        var chains = ChainController.Instance;
        // The object array is indexed by the numeric value of CurrentWeapon, so its order must
        // follow WeaponType. stuck pairs each entry of character.Weapons with its parent's name,
        // and holes counts direct children named BulletHole under each bone and the Wall.
        var text = "money " + game.Money.text + (game.TimerLabel.gameObject.activeSelf ? "  timer " + game.TimerLabel.text : "")
            + "  weapon " + weapons.CurrentWeapon + " " + new UnityEngine.Object[] { weapons.ThrowPrefab, weapons.MaceObject, weapons.PeakObject, weapons.ShootObject }[(int)weapons.CurrentWeapon].name
            + (weapons.CurrentWeapon == WeaponType.Shoot ? " ammo " + weapons.ShootObject.Ammo : "")
            + "  skin " + (DummyMaterial.mainTexture ? DummyMaterial.mainTexture.name : "-")
            + "  stuck [" + string.Join(", ", character.Weapons.Select(w => w.name + " in " + w.transform.parent.name)) + "]"
            + "  damage " + character.Decals.Count(d => d.activeSelf)
            + "  holes " + character.Bones.Concat(new[] { Named["Wall"].transform }).Sum(b => b.Cast<Transform>().Count(t => t.name == "BulletHole"))
            + (RagdollController.Instance.IsChain ? "  chains " + chains.LeftChains.Count(c => c != null) + "+" + chains.RightChains.Count(c => c != null) : "  unchained")
            + (RagdollController.Instance.IsDisable ? "" : "  joint " + RagdollController.Instance.JointPosition)
            + "  shown: " + string.Join(", ", new[] { "DragOn", "DragOff", "MaceRoot", "SpearRoot", "ShareDialog", "QuitMessage", "TweenTarget" }.Where(n => Named[n].activeSelf));
        var items = ShownItems();
        if (items.Count > 0)
        {
            // An item's parent is its ShopPage, whose parent is the PageContaner, so the page
            // number is the page's index there plus one, as in shop page 2/3.
            var pages = items[0].transform.parent.parent.GetComponent<PageContaner>();
            text += "\nshop page " + (pages.Pages.IndexOf(items[0].transform.parent.GetComponent<ShopPage>()) + 1) + "/" + pages.Pages.Count + ": "
                + string.Join(" | ", items.Select(i => i.Name + (i.ItemPrice.gameObject.activeSelf ? " " + i.ItemPrice.text : "") + (i.Selected ? " (selected)" : "")));
        }
        return text;
    }
}

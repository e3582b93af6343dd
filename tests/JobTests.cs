/*
 * Drives whole game sessions through Game.Do text commands (press, tap, drag, wait, back, quit)
 * and checks money, shown objects, stuck weapons and captured log lines. xUnit makes a new
 * instance for each test. The constructor wipes the save folder and rebuilds the scene, so every
 * test starts from 100 coins and no purchases. The game, engine and console are shared statics, so
 * the assembly runs tests one at a time. Helpers read state back: Money as label text, Stuck as
 * "weapon in bone" strings, Live as a count of active objects by name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a fresh scene that Game.Build makes, as the example does.
public class JobTests : IDisposable
{
    /// <summary>
    /// Receives all Console output from the constructor on, so tests can search it for log text,
    /// "[sound] ..." lines and error messages.
    /// </summary>
    private readonly StringWriter _log = new StringWriter();

    public JobTests()
    {
        // Saves go to a temp folder that is deleted first, so money and purchases from an earlier
        // test never load into this one.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "knife_off_tests");
        if (Directory.Exists(Application.persistentDataPath))
            Directory.Delete(Application.persistentDataPath, true);
        Console.SetOut(_log);
        Start();
    }

    /// <summary>
    /// Also called in the middle of a test to play a second session on the same save folder, as a
    /// restart.
    /// </summary>
    private static void Start()
    {
        // The item and avatar lists are static and are emptied before each build, so after a
        // restart whatever they hold was read back from the save folder.
        PlayerParams.Items.Clear();
        PlayerParams.Avatars.Clear();
        Game.Build();
        Engine.Frame();
    }

    public void Dispose()
    {
        Application.Quit();
    }

    private static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Game.Do(command);
    }

    private static string Money
    {
        get { return GameController.Instance.Money.text; }
    }

    private static bool Shown(string name)
    {
        // Reads activeSelf, so an object counts as shown even when one of its parents is hidden.
        return Game.Named[name].activeSelf;
    }

    private static string[] Stuck
    {
        // Each stuck weapon appears as its name plus its parent's name, e.g. "Shuriken1 in Body";
        // a weapon with no parent would throw here.
        get { return GameController.Character.Weapons.Select(w => w.name + " in " + w.transform.parent.name).ToArray(); }
    }

    private static int Live(string name)
    {
        // Counts only objects active in the hierarchy, so disabled or removed copies with the same
        // name are not counted.
        return Engine.Objects.Count(o => o.name == name && o.activeInHierarchy);
    }

    private static Transform Bone(string name)
    {
        // First throws if no bone has that name.
        return GameController.Character.Bones.First(b => b.name == name);
    }

    [Fact]
    public void StartLoadsMoneyAndGeneratesTheDummy()
    {
        Assert.Equal("100", Money);
        Assert.Equal(6, GameController.Character.Bones.Length);
        Assert.Contains("Facebook: init", _log.ToString());
    }

    [Fact]
    public void MoneyWeaponsAndAvatarsSurviveARestart()
    {
        // AddMoney takes 100 to 10100, and the two purchases together bring it to 9100.
        Do("press Shop AddMoney", "press WeaponsButton", "press SHURIKEN2", "press AvatarsButton", "press ZOMBIE", "quit");
        Start();
        Do("press WeaponsButton");
        Assert.Equal("9100", Money);
        Assert.Equal(new object[] { "Shuriken2" }, PlayerParams.Items.ToArray());
        Assert.Equal(new object[] { "Zombie" }, PlayerParams.Avatars.ToArray());
        // A bought weapon's price reads 0 after the restart.
        Assert.Equal(0, Game.Named["Shop"].GetComponent<ShopController>().Weapons.Pages[0].Items[1].Price);
        // The throw after the restart is Shuriken1, not the bought Shuriken2, so ownership comes
        // back but the selected throwing weapon does not.
        Do("press Shop OnClose", "tap 400 280", "wait 1");
        Assert.Equal(new[] { "Shuriken1 in Body" }, Stuck);
    }

    [Fact]
    public void ThrownWeaponSticksInTheBodyForCoins()
    {
        Do("tap 400 280", "wait 1");
        Assert.Equal(new[] { "Shuriken1 in Body" }, Stuck);
        // A stuck shuriken pays 4 coins, taking 100 to 104.
        Assert.Equal("104", Money);
        Assert.Contains("[sound] throw", _log.ToString());
        Assert.Contains("[sound] scream", _log.ToString());
        Assert.Equal(1, Live("Blood"));
    }

    [Fact]
    public void ThrownWeapons_ExplodeOrFallOffOrAreRemovedAfterAMiss()
    {
        // The third argument of Set matches the coins paid in each case here: the bomb's 10 takes
        // 100 to 110, and it leaves nothing stuck.
        WeaponController.Instance.Set("Bomb_1", WeaponType.Throw, 10);
        Do("tap 400 280", "wait 1");
        Assert.Empty(Stuck);
        Assert.Equal("110", Money);
        Assert.Equal(0, Live("Bomb_1"));
        Assert.Equal(1, Live("Explosion"));
        Assert.Contains("[sound] explosion", _log.ToString());

        WeaponController.Instance.Set("Stone", WeaponType.Throw, 4);
        Do("tap 370 140", "wait 1");
        Assert.Equal(1, Live("Stone"));
        // A stone that hits pays 4 (110 to 114) and is gone 2.5 seconds after the tap.
        Do("wait 1.5");
        Assert.Equal(0, Live("Stone"));
        Assert.Equal("114", Money);

        // A swipe across the top of the screen misses: the stone lands, pays nothing and is gone
        // after two more seconds.
        Do("drag 300 60 100 60", "wait 1");
        Assert.Equal(1, Live("Stone"));
        Do("wait 2");
        Assert.Equal(0, Live("Stone"));
        Assert.Equal("114", Money);
    }

    [Fact]
    public void MaceSwingsAtTheTapAndPaysOnTheDummy()
    {
        // The mace costs 500 (10100 to 9600); a tap on empty screen at 100,100 swings it there,
        // placing MaceRoot at (-3, -1.4, 0).
        Do("press Shop AddMoney", "press WeaponsButton", "press MACE", "tap 100 100");
        Assert.Equal("9600", Money);
        Assert.True(Shown("MaceRoot"));
        Assert.Equal(new Vector3(-3, -1.4f, 0), Game.Named["MaceRoot"].transform.position);
        // A swing that reaches the dummy pays 4, and after a further half second the mace is
        // hidden.
        Do("wait 0.5", "tap 400 280");
        Assert.Equal("9604", Money);
        Do("wait 0.5");
        Assert.False(Shown("MaceRoot"));

        // The Peak type shows SpearRoot instead and pays its 4 straight away.
        WeaponController.Instance.Set("Spear1", WeaponType.Peak, 4);
        Do("tap 400 280");
        Assert.True(Shown("SpearRoot"));
        Assert.Equal("9608", Money);
    }

    [Fact]
    public void FireWeaponShootsLeavesDecalsAndReloads()
    {
        // Each shot of the dual pistol spawns two ShotFx. A body hit pays 10 and leaves one
        // BulletHole under the Body bone, while a wall hit leaves one child under Wall and pays
        // nothing.
        WeaponController.Instance.Set("DualDesertEagle", WeaponType.Shoot, 10);
        Do("tap 400 280");
        Assert.Equal("110", Money);
        Assert.Equal(2, Live("ShotFx"));
        Assert.Single(Bone("Body").Cast<Transform>(), t => t.name == "BulletHole");
        Assert.Contains("[sound] shot", _log.ToString());
        Do("tap 100 100");
        Assert.Single(Game.Named["Wall"].transform.Cast<Transform>());
        Assert.Equal("110", Money);

        // With the body shot and the wall shot, this makes six shots, after which Ammo reads 6.
        Do("tap 100 100", "tap 100 100", "tap 100 100", "tap 100 100");
        Assert.Equal(6, WeaponController.Instance.ShootObject.Ammo);
        Do("tap 100 100");
        Assert.Equal(12, Live("ShotFx"));
        Do("wait 2", "tap 100 100");
        Assert.Equal(5, WeaponController.Instance.ShootObject.Ammo);
    }

    [Fact]
    public void CoinsStopAfterTenHitsForFiftySecondsAndRecoverHidesTheDamage()
    {
        WeaponController.Instance.Set("Mace", WeaponType.Mace, 4);
        // The mace is worth 4 per hit here, and three hits show one damage decal.
        for (var i = 0; i < 3; i++)
            Do("tap 400 280");
        Assert.Equal(1, GameController.Character.Decals.Count(d => d.activeSelf));
        for (var i = 0; i < 8; i++)
            Do("tap 400 280");
        // Eleven hits pay only 40 (100 to 140): pay stops after the tenth hit, four decals show
        // and the Timer appears.
        Assert.Equal("140", Money);
        Assert.Equal(4, GameController.Character.Decals.Count(d => d.activeSelf));
        Assert.True(Shown("Timer"));
        Do("wait 2");
        // Two seconds into the fifty-second pause the label reads 0:4 followed by a digit, e.g.
        // 0:48.
        Assert.Matches(@"^0:4\d$", GameController.Instance.TimerLabel.text);
        // Once the full fifty seconds are over the timer hides and a hit pays 4 again, 140 to 144.
        Do("wait 48", "tap 400 280");
        Assert.False(Shown("Timer"));
        Assert.Equal("144", Money);

        // A scene object is put into Weapons so the test can check that RecoverDummy empties the
        // list and hides every decal.
        GameController.Character.Weapons.Add(Game.Named["Damage1"]);
        Do("press Game RecoverDummy");
        Assert.Empty(GameController.Character.Weapons);
        Assert.Equal(0, GameController.Character.Decals.Count(d => d.activeSelf));
    }

    [Fact]
    public void DragFollowsThePointerWithinTheRadiusWhileChained()
    {
        // In drag mode, pulling from 370,110 to 370,60 moves the joint and the left leg together,
        // and the Joint marker stays hidden.
        Do("press Mode", "drag 370 110 370 60");
        Assert.Equal(new Vector3(-0.3f, -1.8f, -1), RagdollController.Instance.JointPosition);
        Assert.Equal(new Vector3(-0.3f, -1.5f, 0), Bone("LeftLeg").position);
        Assert.False(Shown("Joint"));

        Do("drag 370 60 370 -100");
        var ragdoll = RagdollController.Instance;
        // Pulling far past that point leaves the joint between 0.9 and 1 unit from StartPoint
        // while the dummy is chained.
        Assert.InRange((ragdoll.JointPosition - ragdoll.StartPoint).magnitude, 0.9f, 1);
        // Breaking one chain on each side frees the dummy, and the same drag then reaches y -3.4
        // with no limit.
        Do("tap 280 400", "tap 520 400", "drag 370 60 370 -100");
        Assert.Equal(-3.4f, ragdoll.JointPosition.y, 3);
    }

    [Fact]
    public void ChainsBreakAndBothSidesFreeTheDummy()
    {
        var chains = ChainController.Instance;
        // Two taps on the left set both LeftChains entries to null, yet the right side still holds
        // the dummy chained.
        Do("tap 280 400", "tap 250 440");
        Assert.Equal(new GameObject[] { null, null }, chains.LeftChains);
        Assert.True(chains.IsChain);
        Assert.True(RagdollController.Instance.IsChain);
        // With the left gone, one tap on the right frees the ragdoll; RightChains[1] is still
        // there, with a mass of 0.1.
        Do("tap 520 400");
        Assert.Equal(0.1f, chains.RightChains[1].rigidbody.mass);
        Assert.False(RagdollController.Instance.IsChain);
        // After RecoverLinks, breaking a single right chain leaves the dummy chained again.
        Do("press Game RecoverLinks", "tap 550 440");
        Assert.True(RagdollController.Instance.IsChain);
    }

    [Fact]
    public void ModeCheckboxSwitchesBetweenWeaponsAndDragging()
    {
        // The Mode checkbox flips on each press, and while dragging is on a tap throws nothing.
        Do("press Mode");
        Assert.True(Shown("DragOn"));
        Assert.False(Shown("DragOff"));
        Do("tap 400 280", "wait 1");
        Assert.Empty(Stuck);
        Do("press Mode", "tap 400 280", "wait 1");
        Assert.True(Shown("DragOff"));
        Assert.Single(Stuck);
    }

    [Fact]
    public void WeaponShopPagesBuysAndSelects()
    {
        var weapons = Game.Named["Shop"].GetComponent<ShopController>().Weapons;
        Do("press WeaponsButton");
        Assert.True(Shown("WeaponsPage"));
        Assert.Equal(10, weapons.Pages.Count);
        Assert.Equal(4, weapons.Pages[0].Items.Count);
        // Right, right, left ends on page 1, so each press moves one page.
        Do("press Shop OnRight", "press Shop OnRight", "press Shop OnLeft");
        Assert.Equal(weapons.Pages[1].gameObject, weapons.CenterController.centeredObject);

        // Without enough money the press leaves the money and the open shop as they were. With
        // money, the knife costs 500, the shop closes, the price label hides and the knife becomes
        // the throw prefab.
        Do("press KNIFE_1");
        Assert.Equal("100", Money);
        Assert.True(Shown("Shop"));
        Do("press Shop AddMoney", "press KNIFE_1");
        Assert.Equal("9600", Money);
        Assert.False(Shown("Shop"));
        Assert.False(weapons.Pages[1].Items[1].ItemPrice.gameObject.activeSelf);
        Assert.Equal(new object[] { "Knife_1" }, PlayerParams.Items.ToArray());
        Assert.Equal("Knife_1", WeaponController.Instance.ThrowPrefab.name);
    }

    [Fact]
    public void AvatarShopAppliesTheSkin()
    {
        var details = GameController.Character.DetalsGroup;
        var avatars = Game.Named["Shop"].GetComponent<ShopController>().Avatars;
        // With five items per page every avatar fits on one page, and OnRight on the only page
        // must not log an exception.
        avatars.MaxPageItems = 5;
        Do("press AvatarsButton", "press Shop OnRight");
        Assert.Single(avatars.Pages);
        Assert.DoesNotContain("Exception", _log.ToString());
        Assert.Equal("Dummy", Game.DummyMaterial.mainTexture.name);
        Assert.True(details[0].activeSelf);
        Do("press Shop AddMoney", "press OBAMA");
        Assert.Equal("Obama", Game.DummyMaterial.mainTexture.name);
        // The Obama skin swaps the texture and shows only the third of the five detail objects.
        Assert.Equal(new[] { false, false, true, false, false }, details.Select(d => d.activeSelf));
        Assert.Equal(new object[] { "Obama" }, PlayerParams.Avatars.ToArray());
    }

    [Fact]
    public void BackShowsMoreAppsThenTheQuitMessageThenQuits()
    {
        // The first back shows more apps and the second shows the quit message; after closing it,
        // one more back leaves it hidden.
        Do("back");
        Assert.Contains("Chartboost: More Apps", _log.ToString());
        Assert.False(Shown("QuitMessage"));
        Do("back");
        Assert.True(Shown("QuitMessage"));
        Do("press Back OnQuitMessageClose", "back");
        Assert.False(Shown("QuitMessage"));

        // Back closes an open shop first; two more backs then quit.
        Do("press WeaponsButton", "back");
        Assert.False(Shown("Shop"));
        Do("back", "back");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void MoreGamesShowsMoreApps()
    {
        Do("press Game MoreGames");
        Assert.Contains("Chartboost: More Apps", _log.ToString());
    }

    [Fact]
    public void ShareTakesAScreenshotAndPostsIt()
    {
        Do("press Game Share");
        // Share before any screenshot logs an error. The dialog is still hidden right after
        // SaveScreenshot and shows on Share after 0.35 s.
        Assert.Contains("Error: there is no screenshot", _log.ToString());
        Do("press Game SaveScreenshot");
        Assert.False(Shown("ShareDialog"));
        Do("wait 0.35", "press Game Share");
        Assert.True(Shown("ShareDialog"));
        // The reply to the post is checked in its JSON form, with the message and the picture's
        // byte count.
        Assert.Contains("\"message\":\"I beat the dummy in Knife Off!\"", _log.ToString());
        Assert.Contains("\"bytes\":70", _log.ToString());

        // An empty screenshot file makes the Facebook post answer with its (#324) error, which
        // then appears in the log.
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "screenshot.png"), new byte[0]);
        Do("press Game Share");
        Assert.Contains("Error: (#324) Requires upload file", _log.ToString());
    }

    [Fact]
    public void RecoverPutsStuckWeaponsBackOnTheNewDummy()
    {
        Do("tap 400 280", "wait 1");
        var old = GameController.Character;
        // Local positions are kept so that the last check can show each weapon sits at the same
        // spot on the new bones.
        var pose = old.Weapons.Select(w => w.transform.localPosition).ToArray();
        Do("press Game RecoverLinks");
        // RecoverLinks builds a new character object rather than resetting the old one.
        Assert.NotSame(old, GameController.Character);
        Assert.Equal(new[] { "Shuriken1 in Body" }, Stuck);
        Assert.All(GameController.Character.Weapons, w => Assert.Contains(w.transform.parent, GameController.Character.Bones));
        Assert.Equal(pose, GameController.Character.Weapons.Select(w => w.transform.localPosition));
    }

    [Fact]
    public void AddMoneyGivesTenThousand()
    {
        Do("press Shop AddMoney");
        Assert.Equal("10100", Money);
    }

    [Fact]
    public void TamperedMoneyIsRestored()
    {
        // Reflection writes straight into the private _value; reading Value then gives back 100
        // and logs "Param Cheat".
        typeof(ProtectedParameter).GetField("_value", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(PlayerParams.Money, 99999);
        Assert.Equal(100, PlayerParams.Money.Value);
        Assert.Contains("Param Cheat", _log.ToString());
    }

    [Fact]
    public void DummyHittingTheFloorScreamsOncePerEnable()
    {
        Do("press Mode", "drag 370 110 370 60");
        Assert.Contains("[sound] scream", _log.ToString());
        // Splitting on the sound text gives one piece more than the number of screams, so an equal
        // count afterwards means no new scream.
        var screams = _log.ToString().Split("[sound] scream").Length;
        Do("drag 370 60 370 140", "drag 370 140 370 60");
        Assert.Equal(screams, _log.ToString().Split("[sound] scream").Length);
    }

    [Fact]
    public void TweenEndShowsTheTargetOnlyWhenTheControlIsIn()
    {
        Do("press Tween OnFinish");
        Assert.True(Shown("TweenTarget"));
        // Moving Slider away from its place makes OnFinish hide the target.
        Game.Named["Slider"].transform.localPosition = new Vector3(10, 0, 0);
        Do("press Tween OnFinish");
        Assert.False(Shown("TweenTarget"));
    }

    [Fact]
    public void SpriteTurnsAgainstItsParent()
    {
        // After one frame the child sprite has the opposite z rotation, so it keeps its screen
        // angle.
        Game.Named["CoinSpin"].transform.localEulerAngles = new Vector3(0, 0, 30);
        Engine.Frame();
        Assert.Equal(new Vector3(0, 0, -30), Game.Named["CoinSprite"].transform.localEulerAngles);
    }
}

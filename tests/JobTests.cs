using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    public JobTests()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "knife_off_tests");
        if (Directory.Exists(Application.persistentDataPath))
            Directory.Delete(Application.persistentDataPath, true);
        PlayerParams.Items.Clear();
        PlayerParams.Avatars.Clear();
    }

    [Fact]
    public void J2_MoneyWeaponsAndAvatarsSurviveARestart()
    {
        PlayerParams.Money.Value = 250;
        PlayerParams.Items.Add("Kunai");
        PlayerParams.Avatars.Add("Zombie");
        PlayerParams.Save();
        PlayerParams.Items.Clear();
        PlayerParams.Avatars.Clear();
        PlayerParams.Money.Value = 0;

        PlayerParams.Load();

        Assert.Equal(250, PlayerParams.Money.Value);
        Assert.Equal(new object[] { "Kunai" }, PlayerParams.Items.ToArray());
        Assert.Equal(new object[] { "Zombie" }, PlayerParams.Avatars.ToArray());
    }
}

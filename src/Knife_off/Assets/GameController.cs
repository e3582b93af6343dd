/*
 * Runs the game scene: player parameters load on Start and save on OnDestroy, and the player
 * container is built from its prefab with its Character cached statically. Coin awards drive
 * decals and a cooldown, Update keeps the money and timer labels current, and screenshots are
 * saved and shared. Other components reach it through Instance, set in Awake.
 */
using Prime31;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class GameController : MonoBehaviour
{
    public const int MaxCallCoins = 10;
    public UILabel Money;
    /// <summary>
    /// Money value last shown; the label is rewritten only when this differs.
    /// </summary>
    private int _lastMoney;

    public static Character Character;
    
    public static GameController Instance;

    public WeaponController Weapon;
    
    public GameObject PrefabPlayerContaner;
    public GameObject PlayerContaner;

    public UILabel TimerLabel;
    /// <summary>
    /// Time.time at which the coin cooldown ends; 0 means no cooldown is running.
    /// </summary>
    private float _timeOut;
    private float _lastTime;

    /// <summary>
    /// Coin awards counted since the last cooldown; this count decides which decals are shown.
    /// </summary>
    private int _callCoins;

    public void Awake()
    {
        Instance = this;
    }

    public void Start()
    {
        PlayerParams.Load();

        if (PlayerContaner == null)
            Generate();

        Character = PlayerContaner.GetComponentInChildren<Character>();
        #region Facebook

        Facebook.instance.debugRequests = true;

        Prime31.FacebookCombo.init();
        #endregion

    }

    public void OnDestroy()
    {
        PlayerParams.Save();
    }

    public void Generate()
    {
        Destroy(PlayerContaner);

        PlayerContaner = Instantiate(PrefabPlayerContaner) as GameObject;

        RagdollController.Instance.IsChain = true;
        Character = PlayerContaner.GetComponentInChildren<Character>();
    }

    public void RecoverDummy()
    {
        for (var i = 0; i < Character.Weapons.Count; i++)
            Destroy(Character.Weapons[i]);

        Character.Weapons.Clear();

        if (Character.Decals.Length > 0)
        {
            Character.Decals[0].SetActive(false);
            Character.Decals[1].SetActive(false);
            Character.Decals[2].SetActive(false);
            Character.Decals[3].SetActive(false);
        }
    }

    [ContextMenu("Recover")]
    public void RecoverLinks()
    {
        var weapons = new List<WeaponPref>();

        var cache = transform;

        // Each weapon's bone name and local pose are captured, then the weapon moves under this
        // controller so it survives Generate destroying the old container.
        foreach (var wp in Character.Weapons)
        {
            weapons.Add(new WeaponPref(wp));
            wp.transform.parent = cache;
        }

        Generate();
        
        var bones = Character.transform;

        foreach (var pref in weapons)
        {
            AddWeaponToBone(bones, pref);
        }

    }

    private static void AddWeaponToBone(Transform bones, WeaponPref pref)
    {
        // The first bone whose name matches receives the weapon with its saved pose. With no match
        // the weapon stays under this controller and an error is logged.
        foreach (var b in Character.Bones)
        {
            if (b.name == pref.Bone)
            {
                pref.Weapon.parent = b;
                pref.Weapon.localPosition = pref.LocalPosition;
                pref.Weapon.localRotation = pref.LocalRotation;

                Character.Weapons.Add(pref.Weapon.gameObject);

                Debug.LogWarning("Bone:" + pref.Bone);

                return;
            }
        }

        Debug.LogError("b is null; Bone:" + pref.Bone);
    }

    public void AddCoins(int coins)
    {
        // Awards are ignored entirely while a cooldown runs.
        if (_timeOut != 0)
            return;

        _callCoins++;
        PlayerParams.Money.Value += coins;

        // Decals appear cumulatively: the 3rd award shows the first, the 5th the second, the 7th
        // the third and the 9th all four.
        if (Character.Decals.Length > 0)
        {
            Character.Decals[0].SetActive(_callCoins > 2);
            Character.Decals[1].SetActive(_callCoins > 4);
            Character.Decals[2].SetActive(_callCoins > 6);
            Character.Decals[3].SetActive(_callCoins > 8);
        }

        // The 10th award resets the count and starts a 50-second cooldown with the timer label
        // shown.
        if (_callCoins >= MaxCallCoins)
        {
            _callCoins = 0;
            _timeOut = Time.time + 50;
            TimerLabel.gameObject.SetActive(true);
        }
    }

    public void Update()
    {
        if (_timeOut > Time.time)
        {
            // Refreshes at most about once a second as minutes:seconds, so 75 seconds left shows
            // 1:15.
            if (Time.time - _lastTime > 1)
            {
                _lastTime = Time.time;
                var leftTime = (int)(_timeOut - Time.time);
                TimerLabel.text = string.Format("{0}:{1}", leftTime / 60, (leftTime % 60).ToString("00"));
            }
        }
        else if (_timeOut != 0)
        {
            // Clearing to 0 ends the cooldown, so AddCoins counts again.
            _timeOut = 0;
            TimerLabel.gameObject.SetActive(false);
        }

        //если у игрока за время пока он бродил по магазину изменилась сумма денег - обновляем ИНТЕРФЕЙС
        if (PlayerParams.Money.Value != _lastMoney)
        {
            Money.text = PlayerParams.Money.ToString();
            _lastMoney = PlayerParams.Money.Value;
        }
    }

    #region Button

    public void MoreGames()
    {
        Chartboost.ShowMoreApps();
    }

    #endregion

    #region Facebook
    public string FacebookText;

    public GameObject ShareDialog;

    public void Share()
    {
        var path = Application.persistentDataPath + "/screenshot.png";
        if (!File.Exists(path))
        {
            Debug.LogError("there is no screenshot avaialable at path: " + path);
            return;
        }

        // Reads the file saved by SaveScreenshot and posts it with FacebookText; completionHandler
        // logs either the error or the result.
        var data = File.ReadAllBytes(path);
        Facebook.instance.postImage(data, FacebookText, completionHandler);

    }

    void completionHandler(string error, object result)
    {
        if (error != null)
        {
            Debug.LogError(error);
        }
        else
        {
            Utils.logObject(result);
        }
    }

    public void SaveScreenshot()
    {
        Application.CaptureScreenshot("screenshot.png");
        // OpenDialog is invoked by name 0.35 s later, so renaming that method breaks this call.
        Invoke("OpenDialog", 0.35f);
    }

    private void OpenDialog()
    {
        ShareDialog.SetActive(true);
    }

    #endregion

}

    public class WeaponPref
    {
        public Transform Weapon;
        public Vector3 LocalPosition;
        public Quaternion LocalRotation;
        public string Bone;

        /// <summary>
        /// Requires the weapon to have a parent, whose name is stored as the bone to reattach it
        /// to.
        /// </summary>
        public WeaponPref(GameObject wp)
        {
            Weapon = wp.transform;
            Bone = Weapon.parent.name;
            LocalPosition = Weapon.localPosition;
            LocalRotation = Weapon.localRotation;
        }
    }

// Stand-in for NGUI (the UI library): labels, sprites, grids, a page centring control, a checkbox, and
// NGUITools.AddChild, with only what the game's scripts call. Buttons get NGUI's messages (OnClick)
// through GameObject.SendMessage.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UISprite : MonoBehaviour
{
    public string spriteName;

    // Sizes the sprite to its picture; there are no pictures here.
    public void MakePixelPerfect()
    {
    }
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject;
    public Transform setCenteredObject;

    public void Recenter()
    {
        if (setCenteredObject != null)
            centeredObject = setCenteredObject.gameObject;
    }
}

public class UICheckbox : MonoBehaviour
{
    private bool _isChecked;
    public Action<bool> onStateChange;

    public void OnClick()
    {
        _isChecked = !_isChecked;
        if (onStateChange != null)
            onStateChange(_isChecked);
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        return go;
    }
}

// Replacement for the NGUI members the game calls (NGUI is a Unity UI library that no registry
// serves). Written from the game's callers: labels, sprites, buttons, toggles, a grid and the UI
// camera through which a press reaches a control.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class BetterList<T>
{
    readonly List<T> items = new List<T>();
    public int size { get { return items.Count; } }
    public T this[int i] { get { return items[i]; } }
    public void Add(T item) { items.Add(item); }
    public void Remove(T item) { items.Remove(item); }
}

/// <summary>A target behaviour and a method name; Execute calls it.</summary>
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public void Execute()
    {
        if (target != null)
            target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
    }
}

public class UIPanel : MonoBehaviour { }

public class UILabel : MonoBehaviour, IShown
{
    public string text = string.Empty;
    public Color color = Color.white;
    string IShown.Show() { return enabled ? "label " + name + ": " + text.Replace("\n", " | ") : null; }
}

public class UISprite : MonoBehaviour, IShown
{
    public string spriteName;
    public int width = 100;
    public Color color = Color.white;
    string IShown.Show() { return enabled ? "sprite " + name + ": " + spriteName + " width " + width + " color " + color : null; }
}

public class UIButton : MonoBehaviour
{
    public string normalSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled)
            foreach (EventDelegate d in onClick.ToArray())
                d.Execute();
    }
}

public class UIToggle : MonoBehaviour
{
    public bool value;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    void OnClick()
    {
        if (!enabled)
            return;
        value = !value;
        foreach (EventDelegate d in onChange.ToArray())
            d.Execute();
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 40;

    /// <summary>Lays the children out in a row, one cell width apart.</summary>
    public void Reposition()
    {
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).localPosition = new Vector3(i * cellWidth, 0, 0);
    }
}

/// <summary>The UI camera: a press on a control goes through it, and is dropped while it is disabled
/// or while its eventReceiverMask leaves out the control's layer.</summary>
public class UICamera : MonoBehaviour
{
    public static BetterList<UICamera> list = new BetterList<UICamera>();
    public LayerMask eventReceiverMask = -1;
    static GameObject pressed;

    public static Camera mainCamera { get { return list.size > 0 ? list[0].camera : null; } }

    public static bool IsPressed(GameObject go) { return go != null && pressed == go; }

    void Awake() { list.Add(this); }
    void OnDestroy() { list.Remove(this); }

    /// <summary>Presses and releases a control (the host's click); false when the press is dropped.</summary>
    public static bool Click(GameObject go)
    {
        UICamera cam = list.size > 0 ? list[0] : null;
        if (cam == null || !cam.enabled || !go.activeInHierarchy || (cam.eventReceiverMask & (1 << go.layer)) == 0)
            return false;
        pressed = go;
        go.SendMessage("OnClick");
        pressed = null;
        return true;
    }
}

public static class NGUITools
{
    public static float soundVolume = 1f;
    static AudioSource audioSource;

    /// <summary>A clone of the prefab under the parent, at its origin, taking the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    public static void SetActive(GameObject go, bool state) { go.SetActive(state); }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
            SetLayer(child.gameObject, layer);
    }

    public static void PlaySound(AudioClip clip, float volume)
    {
        if (clip == null || soundVolume <= 0.01f)
            return;
        if (audioSource == null)
            audioSource = new GameObject("NGUI Sound").AddComponent<AudioSource>();
        audioSource.PlayOneShot(clip, volume * soundVolume);
    }
}

// A call wired in the inspector, for objects the code clones (templates): the Button's click, or the Toggle's change, on
// the object calls a public method of `target` by name. It is a persistent call (UIHost.AddPersistentListener), so in a
// clone of the template it points at the clone's own component, as in Unity; a listener added with AddListener would not
// be cloned.
using UnityEngine;
using UnityEngine.UI;

public static class InspectorCall
{
    public static GameObject On(GameObject go, Component target, string method)
    {
        if (go.GetComponent<Button>() is Button b) UIHost.AddPersistentCall(b.onClick, target, method);
        else if (go.GetComponent<Toggle>() is Toggle t) UIHost.AddPersistentCall(t.onValueChanged, target, method);
        else throw new System.ArgumentException(go.name + " has no Button or Toggle");
        return go;
    }
}

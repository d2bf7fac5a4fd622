// Stand-in for the NativeEditBox plugin (a native keyboard box over an InputField): its text is the InputField's; the host raises the return key.
using System;
using UnityEngine;

public class NativeEditBox : MonoBehaviour
{
    public enum ReturnKeyType { Done }

    public ReturnKeyType returnKeyType;
    public bool withDoneButton;

    public event Action returnPressed;

    // The native box's text is the InputField's.
    public string text { get => GetComponent<UnityEngine.UI.InputField>().text; set => GetComponent<UnityEngine.UI.InputField>().text = value; }

    // The host's return key (the player's type command ends an edit with it).
    public void PressReturn() => returnPressed?.Invoke();

    // There is no native box to focus, show or place.
    public void SetFocus(bool focus) { }
    public void SetVisible(bool visible) { }
    public void SetRectNative(RectTransform rect) { }
}

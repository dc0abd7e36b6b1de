/*
 * Modal confirm dialog reached through a static Instance set in Awake. Show stores one answer
 * callback and one cancel callback, sets the message and chooses which buttons are visible. Each
 * button handler runs its callback and then hides the panel, and a later Show replaces any
 * callbacks still unanswered.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopPanel : MonoBehaviour
{
    public enum PopType
    {
        None,
        SaveCancel = 1,
        SaveCancelNo = 3,
        SaveNo = 4
    }

    static UIPopPanel instance;
    public static UIPopPanel Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    public GameObject root;
    public Text tips;
    public Button Yes, No, Cancel;
    public string msg = "Do you want to save your current project?";
    Action<bool> cb;
    Action cancel;

    public void Show(Action<bool> cb, Action cancel = null, string msg = "", PopType popType = PopType.SaveCancelNo)
    {
        this.cb = cb;
        this.cancel = cancel;
        root.SetActive(true);
        // An empty msg falls back to the default question in the msg field.
        tips.text = msg != "" ? msg : this.msg;
        // SaveCancel hides No, SaveNo hides Cancel, and SaveCancelNo or None shows all three
        // buttons.
        No.gameObject.SetActive(popType != PopType.SaveCancel);
        Cancel.gameObject.SetActive(popType != PopType.SaveNo);
    }

    public void OnComfirm()
    {
        if (cb != null)
        {
            cb(true);
        }
        Close();
    }

    public void OnCancel()
    {
        if (cancel != null)
            cancel();
        Close();
    }

    public void OnNo()
    {
        if (cb != null)
        {
            cb(false);
        }
        Close();
    }

    void Close()
    {
        root.SetActive(false);
    }
}

// Stand-in for the UI kit's controls: buttons, state toggles, panel tabs, list items and the
// progress bar, with the pointer info their input delegates get. A tap does what a finger does.
using System;
using UnityEngine;

public interface IUIObject
{
    GameObject gameObject { get; }
}

public interface IEZDragDrop
{
    object Data { get; set; }
}

public interface IUIListObject : IUIObject { }

public struct POINTER_INFO
{
    public enum INPUT_EVENT { TAP }

    public INPUT_EVENT evt;
    public IUIObject targetObj;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

/// <summary>What the tappable controls share: a label, enabled, a state number, data and the tap.</summary>
public abstract class UIControl : SpriteBase, IUIObject, IEZDragDrop
{
    [SerializeField] string m_text = "";
    [SerializeField] protected int m_state;
    public bool controlIsEnabled = true;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    EZInputDelegate m_inputDelegate;

    public string Text { get { return m_text; } set { m_text = value; } }
    public object Data { get; set; }

    public void AddInputDelegate(EZInputDelegate del) { m_inputDelegate += del; }

    /// <summary>
    /// A finger's tap: ignored by a control that is inactive, hidden or disabled. Otherwise the input
    /// delegates get a TAP, then the control makes its own change, then methodToInvoke is called by
    /// name on scriptWithMethodToInvoke.
    /// </summary>
    public void Tap()
    {
        if (!gameObject.activeInHierarchy || IsHidden() || !controlIsEnabled) return;
        try
        {
            POINTER_INFO ptr = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, targetObj = this };
            if (m_inputDelegate != null) m_inputDelegate(ref ptr);
            Tapped();
            if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
                Engine.Invoke(scriptWithMethodToInvoke, methodToInvoke, null, false);
        }
        catch (Exception e)
        {
            Engine.LogException(e);
        }
    }

    protected virtual void Tapped() { }
}

public class UIButton : UIControl
{
    public enum CONTROL_STATE { NORMAL, ACTIVE, DISABLED }

    public CONTROL_STATE controlState { get { return (CONTROL_STATE)m_state; } }
    public void SetControlState(CONTROL_STATE s) { m_state = (int)s; }
    public void SetState(int s) { m_state = s; }

    /// <summary>A finger's touch holds the button down through the next frame, then lifts.</summary>
    protected override void Tapped()
    {
        m_state = (int)CONTROL_STATE.ACTIVE;
        StartCoroutine(Lift());
    }

    System.Collections.IEnumerator Lift()
    {
        yield return null;
        yield return null;
        if (m_state == (int)CONTROL_STATE.ACTIVE) m_state = (int)CONTROL_STATE.NORMAL;
    }
}

public class UIListItem : UIButton, IUIListObject { }

public class UIStateToggleBtn : UIControl
{
    /// <summary>One label for each state; an empty one leaves the text as it is.</summary>
    public string[] stateLabels = new string[2];

    public int ToggleState() { return m_state; }

    public void SetToggleState(int s)
    {
        m_state = s;
        if (!string.IsNullOrEmpty(stateLabels[s])) Text = stateLabels[s];
    }

    protected override void Tapped() { SetToggleState((m_state + 1) % stateLabels.Length); }
}

/// <summary>A tab: the tabs under one parent are a group, and one selected clears the others.</summary>
public class UIPanelTab : UIControl
{
    [SerializeField] bool m_value;

    public bool Value
    {
        get { return m_value; }
        set
        {
            m_value = value;
            if (!value || transform.parent == null) return;
            foreach (Transform sibling in transform.parent)
            {
                UIPanelTab tab = sibling.GetComponent<UIPanelTab>();
                if (tab != null && tab != this) tab.m_value = false;
            }
        }
    }

    protected override void Tapped() { Value = true; }
}

public class UIProgressBar : SpriteBase
{
    [SerializeField] float m_value;

    public float Value { get { return m_value; } set { m_value = value; } }
}

// Stand-in for the UI kit's panels: BringIn shows a panel and its children, Dismiss hides them, and
// the end delegates added to that transition run when it completes (at once: nothing is animated).
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
    public enum SHOW_MODE { BringInForward, DismissForward }
}

public class EZTransition
{
    public delegate void OnTransitionEndDelegate(EZTransition transition);

    OnTransitionEndDelegate m_end;

    public void AddTransitionEndDelegate(OnTransitionEndDelegate del) { m_end += del; }

    internal void End()
    {
        if (m_end != null) m_end(this);
    }
}

public class UIPanelBase : MonoBehaviour
{
    readonly EZTransition[] m_transitions = { new EZTransition(), new EZTransition() };

    public EZTransition GetTransition(UIPanelManager.SHOW_MODE mode) { return m_transitions[(int)mode]; }

    public void BringIn()
    {
        gameObject.SetActive(true);
        GetTransition(UIPanelManager.SHOW_MODE.BringInForward).End();
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
        GetTransition(UIPanelManager.SHOW_MODE.DismissForward).End();
    }
}

public class UIPanel : UIPanelBase { }

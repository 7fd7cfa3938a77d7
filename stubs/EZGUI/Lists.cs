// Stand-in for the UI kit's lists: UIScrollList keeps the items added, in order, under itself, standing in it;
// UIPageScrollList makes its items from a prefab and asks its owner to fill and free them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIListItemContainer : MonoBehaviour, IUIListObject { }

public class UIScrollList : MonoBehaviour
{
    public Vector2 viewableArea;
    public float itemSpacing;
    [SerializeField] protected List<GameObject> m_items = new List<GameObject>();
    [SerializeField] float m_scrollPos;

    public void AddItem(GameObject item)
    {
        item.transform.parent = transform;
        item.transform.localPosition = Vector3.zero;
        m_items.Add(item);
    }

    public virtual void ClearList(bool destroy)
    {
        if (destroy)
            foreach (GameObject item in m_items) Destroy(item);
        m_items.Clear();
    }

    /// <summary>Keeps the scroll position, from 0 (top) to 1 (end).</summary>
    public void ScrollListTo(float pos) { m_scrollPos = pos; }

    /// <summary>Nothing is drawn, so there is no camera clipping to set up.</summary>
    public void SetupCameraAndSizes() { }
}

public class UIPageScrollList : UIScrollList
{
    public Action<IUIListObject, int> EventFillData;
    public Action<IUIListObject, int> EventFreeData;

    /// <summary>Makes count items from the prefab, in place of those there were.</summary>
    public void Init(int count, GameObject prefab)
    {
        ClearList(true);
        for (int i = 0; i < count; i++) AddItem((GameObject)Instantiate(prefab));
    }

    public void RefreshListItems()
    {
        if (EventFillData == null) return;
        for (int i = 0; i < m_items.Count; i++) EventFillData(Item(i), i);
    }

    public override void ClearList(bool destroy)
    {
        if (EventFreeData != null)
            for (int i = 0; i < m_items.Count; i++) EventFreeData(Item(i), i);
        base.ClearList(destroy);
    }

    IUIListObject Item(int i) { return (IUIListObject)m_items[i].GetComponent(typeof(IUIListObject)); }
}

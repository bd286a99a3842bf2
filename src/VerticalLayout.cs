using UnityEngine;

/// <summary>
/// Stacks the active children of this object from the top down, each below the previous one by
/// its height plus m_Spacing. InitChild places them once set up; RebuildChild places them again
/// after children were added or resized.
/// </summary>
public class VerticalLayout : MonoBehaviour
{
    [SerializeField] private float m_Spacing;

    public void InitChild()
    {
        RebuildChild();
    }

    public void RebuildChild()
    {
        float y = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            RectTransform child = transform.GetChild(i) as RectTransform;
            if (child == null || !child.gameObject.activeSelf)
            {
                continue;
            }
            Vector3 pos = child.localPosition;
            child.localPosition = new Vector3(pos.x, y, pos.z);
            y -= child.sizeDelta.y + m_Spacing;
        }
    }
}

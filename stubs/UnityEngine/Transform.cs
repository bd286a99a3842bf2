// Stands in for Unity's Transform and RectTransform: the parent/child hierarchy, sibling order, local and world position,
// scale and Euler angles (world values ignore rotation), and the RectTransform layout fields the code sets.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a list of child transforms with local position, scale and Euler angles. World position
    /// and scale are found by walking up the parents, with rotation left out.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Vector3 m_LocalScale = Vector3.one;
        private Vector3 m_LocalEuler;

        internal Transform() { }

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }

        public int childCount => m_Children.Count;

        /// <summary>
        /// Unity's one-argument SetParent keeps the world position and changes the local values.
        /// Here the local values stay, so the world position moves with the new parent.
        /// </summary>
        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Local position, scale and angles are kept as they are, whatever worldPositionStays says.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent))
            {
                return;
            }
            for (Transform t = p; !(t is null); t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: a transform cannot be its own ancestor");
                    return;
                }
            }
            GameObject go = m_GameObject;
            bool wasActive = go.activeInHierarchy;
            if (!(m_Parent is null))
            {
                RemoveRef(m_Parent.m_Children, this);
            }
            m_Parent = p;
            p?.m_Children.Add(this);
            if (go.m_Live && !go.m_Destroyed && wasActive != go.activeInHierarchy)
            {
                PlayerLoop.OnActiveInHierarchyChanged(go, !wasActive);
            }
        }

        public Transform GetChild(int index) => m_Children[index];

        /// <summary>Finds a direct child by name, or a descendant by a path such as "Body/Arm".</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.m_GameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex() => m_Parent is null ? 0 : IndexOfRef(m_Parent.m_Children, this);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetSiblingIndex(int index)
        {
            // A root transform has no sibling list here, so this does nothing and GetSiblingIndex
            // gives 0. Unity instead orders root objects within the scene.
            if (m_Parent is null)
            {
                return;
            }
            List<Transform> siblings = m_Parent.m_Children;
            RemoveRef(siblings, this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        /// <summary>Angles read back in [0, 360), as Unity gives them.</summary>
        public Vector3 localEulerAngles
        {
            get => new Vector3(Wrap(m_LocalEuler.x), Wrap(m_LocalEuler.y), Wrap(m_LocalEuler.z));
            set => m_LocalEuler = value;
        }

        public Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
            set
            {
                if (m_Parent is null)
                {
                    m_LocalPosition = value;
                    return;
                }
                Vector3 s = m_Parent.lossyScale;
                Vector3 d = value - m_Parent.position;
                m_LocalPosition = new Vector3(s.x != 0f ? d.x / s.x : d.x, s.y != 0f ? d.y / s.y : d.y, s.z != 0f ? d.z / s.z : d.z);
            }
        }

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 e = m_Parent is null ? m_LocalEuler : m_Parent.eulerAngles + m_LocalEuler;
                return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
            }
            set => m_LocalEuler = m_Parent is null ? value : value - m_Parent.eulerAngles;
        }

        public Matrix4x4 localToWorldMatrix => new Matrix4x4 { translation = position, scale = lossyScale };

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }
    }

    /// <summary>Every GameObject here carries one. Anchored at the parent's centre, so anchoredPosition is localPosition.</summary>
    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector3 anchoredPosition3D
        {
            get => localPosition;
            set => localPosition = value;
        }

        /// <summary>Places the rect size wide at inset from the given edge of the parent.</summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            // Unity also moves the anchors to that edge. Here there are no anchors, and the
            // parent's size is its sizeDelta, or zero without a RectTransform parent.
            bool horizontal = edge == Edge.Left || edge == Edge.Right;
            RectTransform p = m_Parent as RectTransform;
            float parentSize = p is null ? 0f : (horizontal ? p.sizeDelta.x : p.sizeDelta.y);
            float pv = horizontal ? pivot.x : pivot.y;
            bool fromStart = edge == Edge.Left || edge == Edge.Bottom;
            float pos = fromStart ? -parentSize / 2f + inset + size * pv : parentSize / 2f - inset - size * (1f - pv);
            Vector3 lp = localPosition;
            if (horizontal)
            {
                sizeDelta.x = size;
                lp.x = pos;
            }
            else
            {
                sizeDelta.y = size;
                lp.y = pos;
            }
            localPosition = lp;
        }
    }
}

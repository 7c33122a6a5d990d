// Stand-in for Unity's Transform: parent and children, local and world position and scale
// (no rotation: world position = parent.position + parent.lossyScale * localPosition).
using Stubs;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly System.Collections.Generic.List<Transform> m_children = new System.Collections.Generic.List<Transform>();
        internal Vector3 m_localPosition;
        internal Vector3 m_localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 world = position;
                if (ReferenceEquals(m_parent, null))
                    Driver.s_roots.Remove(gameObject);
                else
                    m_parent.m_children.Remove(this);
                m_parent = value;
                if (ReferenceEquals(value, null))
                {
                    gameObject.m_inScene = true;
                    Driver.s_roots.Add(gameObject);
                }
                else
                    value.m_children.Add(this);
                position = world;
                gameObject.RefreshTree();
            }
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(m_parent, null) ? m_localScale : scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(m_parent, null) ? m_localPosition : m_parent.position + scale(m_parent.lossyScale, m_localPosition); }
            set
            {
                if (ReferenceEquals(m_parent, null))
                {
                    m_localPosition = value;
                    return;
                }
                Vector3 offset = value - m_parent.position;
                Vector3 parentScale = m_parent.lossyScale;
                m_localPosition = new Vector3(divide(offset.x, parentScale.x), divide(offset.y, parentScale.y), divide(offset.z, parentScale.z));
            }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException here, where
            // Unity throws a UnityException saying the child is out of bounds.
            return m_children[index];
        }

        public void Translate(float x, float y, float z)
        {
            position = position + new Vector3(x, y, z);
        }

        public Transform FindChild(string name)
        {
            Transform node = this;
            foreach (string part in name.Split('/'))
            {
                node = node.m_children.Find(child => child.gameObject.name == part);
                if (ReferenceEquals(node, null))
                    return null;
            }
            return node;
        }

        static float divide(float value, float scale)
        {
            return scale == 0 ? 0 : value / scale;
        }

        static Vector3 scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }
    }
}

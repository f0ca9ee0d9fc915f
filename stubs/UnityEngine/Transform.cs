// Stand-in for the Unity engine's Transform (hierarchy, local and world position, rotation and scale through the parent chain).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value.normalized; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { return ReferenceEquals(parentT, null) ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = ReferenceEquals(parentT, null) ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentT, null) ? localRot : parentT.rotation * localRot; }
            set { localRot = (ReferenceEquals(parentT, null) ? value : Quaternion.Inverse(parentT.rotation) * value).normalized; }
        }

        public Vector3 lossyScale
        {
            // lossyScale here multiplies the local scales down the chain component by component
            // and ignores rotation. Unity takes it from the world matrix, so under a rotated
            // parent with uneven scale the two can differ.
            get { return ReferenceEquals(parentT, null) ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        // World position, rotation and scale in one walk up the parents (the scale as lossyScale).
        internal void World(out Vector3 pos, out Quaternion rot, out Vector3 scale)
        {
            if (ReferenceEquals(parentT, null))
            {
                pos = localPos;
                rot = localRot;
                scale = localScl;
                return;
            }
            parentT.World(out Vector3 pp, out Quaternion pr, out Vector3 ps);
            pos = pp + pr * Vector3.Scale(ps, localPos);
            rot = pr * localRot;
            scale = Vector3.Scale(ps, localScl);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPos + localRot * Vector3.Scale(localScl, p);
            return ReferenceEquals(parentT, null) ? q : parentT.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = ReferenceEquals(parentT, null) ? p : parentT.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(localRot) * (q - localPos), localScl);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.parentT, null))
                {
                    t = t.parentT;
                }
                return t;
            }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws List's ArgumentOutOfRangeException in this stub, unlike
        /// Unity, which throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            for (Transform t = p; !ReferenceEquals(t, null); t = t.parentT)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a transform a child of itself or of its own children.");
                    return;
                }
            }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = gameObject.activeInHierarchy;
            SetParentQuiet(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScl = ReferenceEquals(p, null) ? ws : Divide(ws, p.lossyScale);
            }
            if (was != gameObject.activeInHierarchy) EngineHost.ActivationChanged(gameObject, !was);
        }

        // Moves this object under p (or to the roots) keeping its local values, with no messages.
        internal void SetParentQuiet(Transform p)
        {
            if (ReferenceEquals(parentT, null)) EngineHost.roots.Remove(gameObject);
            else parentT.children.Remove(this);
            parentT = p;
            if (ReferenceEquals(p, null)) EngineHost.roots.Add(gameObject);
            else p.children.Add(this);
            EngineHost.hierarchyVersion++;
        }

        // Also finds inactive children; '/' separates the names of a path.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.gameObject.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        // By index, as the engine does: children moved away during the loop are skipped, not an error.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }
    }
}

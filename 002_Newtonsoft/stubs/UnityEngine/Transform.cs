// Plain stand-in for Unity's Transform and RectTransform: hierarchy, slash-path Find, position, rotation, scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The hierarchy is kept twice, as parentTransform here and as the parent's children list;
    /// SetParent updates both sides together.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        /// <summary>
        /// List order is sibling order: GetChild indexes it and SetAsFirstSibling and
        /// SetAsLastSibling reorder it.
        /// </summary>
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            // Iterates a copy, so reparenting or removing children inside a foreach does not
            // change the list being enumerated.
            return children.ToArray().GetEnumerator();
        }

        /// <summary>
        /// Walks the slash path one level per name, taking the first child of that name that is not
        /// destroyed; at a missing name it returns null, unless the current object's implied flag
        /// is set, in which case it makes that child and goes on.
        /// </summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = t.children.Find(c => c.name == part && !c.destroyed);
                if (next == null && t.gameObject.implied)
                {
                    Engine.building = true;
                    next = new GameObject(part).transform;
                    Engine.building = false;
                    // Attached with worldPositionStays false, so the new child keeps a zero local
                    // position under its parent.
                    next.SetParent(t, false);
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        /// <summary>
        /// Only links parent and child: it does not remove this from an old parent, touch
        /// Engine.roots or awake anything.
        /// </summary>
        internal void SetParentSilently(Transform p)
        {
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
        }

        /// <summary>
        /// Clears only this side: former children keep their parent pointer to this transform.
        /// </summary>
        internal void Detach()
        {
            parentTransform = null;
            children = new List<Transform>();
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            // The world pose is read before unlinking, since position and rotation are computed
            // through the old parent.
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                // A transform without a parent is tracked as a root in Engine.roots, so it must
                // leave that list when it gains a parent.
                Engine.roots.Remove(gameObject);
            }
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else if (!gameObject.asset)
            {
                Engine.roots.Add(gameObject);
            }
            // Example: under a parent at (10,0,0) a child with local (1,0,0) sits at (11,0,0);
            // moved to the root with worldPositionStays its local position becomes (11,0,0), and
            // without it stays (1,0,0).
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
            }
            // Moving an active object under a parent runs Engine.AwakeTree on it.
            if (p != null && gameObject.activeInHierarchy)
            {
                Engine.AwakeTree(gameObject);
            }
        }

        public void SetAsLastSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }

        public void SetAsFirstSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(0, this);
            }
        }

        public Vector3 position
        {
            // Recurses up to the root, so each read costs one step per level of depth.
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            // Scales by the combined scale, then rotates, then moves: at position (1,0,0) with
            // identity rotation and lossyScale (2,2,2), the point (1,0,0) maps to (3,0,0).
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            // An axis with zero scale gives 0 instead of a division by zero.
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public Vector3 lossyScale
        {
            // Multiplies the scales down the chain component by component; rotations between
            // levels are not taken into account.
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public void Translate(Vector3 translation)
        {
            // The translation is in this transform's own axes, turned into world space by its
            // rotation.
            position += rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            // Multiplying on the right turns the object about its own local axes.
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            // Orbits the position about the point and turns the rotation by the same angle, so the
            // object keeps facing the same way relative to the point.
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            // A target at the object's own position gives no direction, so the rotation is left
            // unchanged.
            if (dir.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }
    }

    /// <summary>
    /// Positions and offsets assume a pivot at the centre; the anchors are stored but nothing here
    /// reads them.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            // Keeps the existing z, since the anchored position has only x and y.
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            // With the pivot at the centre, position (0,0) and size (100,100) give offsetMin
            // (-50,-50) and offsetMax (50,50).
            get { return anchoredPosition - sizeDelta * 0.5f; }
            set { SetOffsets(value, offsetMax); }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta * 0.5f; }
            set { SetOffsets(offsetMin, value); }
        }

        /// <summary>
        /// Setting offsetMax to (150,50) while offsetMin is (-50,-50) gives size (200,100) and
        /// anchored position (50,0).
        /// </summary>
        void SetOffsets(Vector2 min, Vector2 max)
        {
            sizeDelta = max - min;
            anchoredPosition = (min + max) * 0.5f;
        }

        public Rect rect
        {
            // The rectangle is centred on the pivot, in local units.
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }
    }
}

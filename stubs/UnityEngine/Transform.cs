// Stand-in for UnityEngine (outside code): a GameObject's place in the hierarchy and in space.
// Local position, rotation and scale are kept; world values are worked out through the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        Vector3 localPositionValue = Vector3.zero;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) { t = t.parentTransform; }
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        /// <summary>Moves this under newParent (null: to the root); worldPositionStays keeps the world
        /// position, rotation and scale.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform) { return; }
            for (Transform t = newParent; t != null; t = t.parentTransform)
            {
                if (t == this) { Debug.LogError("Cannot make a Transform a child of itself."); return; }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = owner.activeInHierarchy;

            Unlink();
            if (newParent != null)
            {
                parentTransform = newParent;
                newParent.children.Add(this);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                // The local scale is found axis by axis, without regard to rotation. Unity works
                // it out from the parent's full matrix, so the two can differ under a rotated,
                // non-uniformly scaled parent.
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (owner.activeInHierarchy != wasActive) { SceneRegistry.ActivationChanged(owner, !wasActive); }
        }

        static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        internal void Unlink()
        {
            if (parentTransform != null) { parentTransform.children.Remove(this); }
            parentTransform = null;
        }

        /// <summary>A child by name, or by a path of names ("a/b").</summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (var part in name.Split('/'))
            {
                if (part.Length == 0) { continue; }
                Transform next = null;
                foreach (var child in current.children)
                {
                    if (child.owner.name == part) { next = child; break; }
                }
                if (next == null) { return null; }
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (t == parent) { return true; }
            }
            return false;
        }

        public void DetachChildren()
        {
            foreach (var child in children.ToArray()) { child.SetParent(null, true); }
        }

        /// <summary>The children at the time of the call.</summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
            set { localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>The scale in the world, as the product of the local scales.</summary>
        public Vector3 lossyScale
        {
            // Multiplies the scales axis by axis and ignores the parents' rotations. Unity derives
            // lossyScale from the full world matrix, so the results differ under a rotated,
            // non-uniformly scaled parent.
            get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get { return Matrix4x4.TRS(position, rotation, lossyScale); }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return Matrix4x4.Inverse(localToWorldMatrix); }
        }

        public int GetSiblingIndex()
        {
            // Any transform without a parent gives 0 in this stub. Unity instead gives its index
            // among the scene's root objects.
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) { localRotation = localRotation * turn; }
            else { rotation = turn * rotation; }
        }

        /// <summary>Turns so forward points at worldPosition, with up as near worldUp as it can be.</summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f) { rotation = Quaternion.LookRotation(direction, worldUp); }
        }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public Vector3 TransformPoint(Vector3 point)
        {
            // Applies the world rotation after the per-axis lossyScale. Unity applies
            // localToWorldMatrix, built from every parent's own matrix, which gives other points
            // when a non-uniformly scaled parent is rotated.
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }
    }
}

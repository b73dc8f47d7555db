// Stand-in for Unity's Transform and RectTransform (UnityEngine): a 2D hierarchy with position,
// rotation about z and scale; a RectTransform adds anchoredPosition and sizeDelta as plain values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        internal Vector3 localPositionValue;
        internal float localAngle;
        internal Vector3 localScaleValue = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 lossyScale => parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue);

        internal float WorldAngle => parentTransform == null ? localAngle : parentTransform.WorldAngle + localAngle;

        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, WorldAngle); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0, 0, Mathf.Repeat(WorldAngle, 360f)); }
            set { localAngle = value.z - (parentTransform == null ? 0 : parentTransform.WorldAngle); }
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(point, lossyScale);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Euler(0, 0, -WorldAngle) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>Keeps the world position and rotation unless worldPositionStays is false.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            float worldAngle = WorldAngle;
            bool wasActive = gameObject.activeInHierarchy;

            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);

            if (worldPositionStays)
            {
                position = worldPosition;
                eulerAngles = new Vector3(0, 0, worldAngle);
            }
            Engine.OnHierarchyActiveChanged(gameObject, wasActive);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}

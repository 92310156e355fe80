// Stand-in for UnityEngine: Transform (hierarchy, local and world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		/// <summary>
		/// Multiplies scales axis by axis and ignores rotations between levels; Unity derives
		/// lossyScale from the world matrix, so a rotated child of a non-uniformly scaled parent
		/// can differ.
		/// </summary>
		public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
			return mParent == null ? local : mParent.TransformPoint(local);
		}

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(mLocalRotation) * ((mParent == null ? p : mParent.InverseTransformPoint(p)) - mLocalPosition);
			return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (mParent != null)
				mParent.mChildren.Remove(this);
			mParent = newParent;
			if (newParent != null)
				newParent.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (newParent != null && newParent.mGameObject.mPrefab)
				Engine.MakePrefab(mGameObject);
			Engine.Sync(mGameObject);
		}

		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }
		public bool IsChildOf(Transform p) { return this == p || (mParent != null && mParent.IsChildOf(p)); }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.mChildren.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		/// <summary>
		/// Enumerates a copy taken at the start, so reparenting children mid-loop still visits each
		/// one; Unity walks the live child list by index, so such a loop skips children.
		/// </summary>
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
	}
}

// Stand-in for UnityEngine.Transform: a real parent/child pose hierarchy (position, rotation,
// scale), with the parent change keeping the world pose as in Unity.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();
		Vector3 _localPosition = Vector3.zero;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = new Vector3(1f, 1f, 1f);

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		internal Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		internal void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool wasActive = _gameObject.activeInHierarchy;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var ps = p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool isActive = _gameObject.activeInHierarchy;
			if (!wasActive && isActive) StandIns.Engine.Activated(_gameObject);
			else if (wasActive && !isActive) StandIns.Engine.Deactivated(_gameObject);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		/// <summary>
		/// Each axis of the parent chain's scale is multiplied with no regard to rotation, so the
		/// result agrees with Unity only where no rotated child sits under a non-uniform scale;
		/// Unity derives lossyScale from the world matrix.
		/// </summary>
		public Vector3 lossyScale
		{
			get
			{
				if (_parent == null) return _localScale;
				var ps = _parent.lossyScale;
				return new Vector3(ps.x * _localScale.x, ps.y * _localScale.y, ps.z * _localScale.z);
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			var s = lossyScale;
			return position + rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Rotate(float xAngle, float yAngle, float zAngle) { _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

		// Finds a child by name, or by a path "a/b"; inactive children are found too.
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c._gameObject.name == part && !c._gameObject._destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}

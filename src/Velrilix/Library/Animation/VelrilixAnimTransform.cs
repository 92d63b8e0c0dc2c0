using UnityEngine;

namespace Velrilix.Library.Animation
{
	/// <summary>
	/// Moves, rotates and scales one transform in local space. Each part given runs over the
	/// same time; a start value not given is the transform's value when the animation starts.
	/// </summary>
	public class VelrilixAnimTransform : VelrilixAnimBase
	{
		private Transform m_transform;

		private bool m_move;
		private bool m_moveRelative;
		private bool m_anchored;
		private Vector3? m_moveFrom;
		private Vector3 m_moveTo;
		private Vector3[] m_path;
		private VelrilixAnimTraversalType m_pathType;
		private Vector3 m_moveStart;
		private Vector3 m_moveEnd;

		private bool m_rotate;
		private bool m_rotateRelative;
		private Vector3 m_rotateTo;
		private Vector3 m_rotateStart;
		private Vector3 m_rotateEnd;

		private bool m_scale;
		private Vector3? m_scaleFrom;
		private Vector3 m_scaleTo;
		private Vector3 m_scaleStart;

		public VelrilixAnimTransform(float duration, float delay) : base(duration, delay)
		{
		}

		public void SetTransform(Transform transform)
		{
			m_transform = transform;
		}

		/// <summary>
		/// Moves the local position by offset.
		/// </summary>
		public void TranslateLocal(Vector3 offset)
		{
			SetTranslation(null, offset, true, false);
		}

		/// <summary>
		/// Turns the local rotation by the euler angles.
		/// </summary>
		public void RotateLocal(Vector3 eulerOffset)
		{
			m_rotate = true;
			m_rotateRelative = true;
			m_rotateTo = eulerOffset;
		}

		public void RotateLocalTo(Vector3 euler)
		{
			m_rotate = true;
			m_rotateRelative = false;
			m_rotateTo = euler;
		}

		public void ScaleLocal(Vector3 from, Vector3 to)
		{
			m_scale = true;
			m_scaleFrom = from;
			m_scaleTo = to;
		}

		/// <summary>
		/// Moves the local position (or a RectTransform's anchored position) from "from" (null: where
		/// it is at the start) to "to", or by "to" when relative.
		/// </summary>
		public void SetTranslation(Vector3? from, Vector3 to, bool relative, bool anchored)
		{
			m_move = true;
			m_path = null;
			m_moveFrom = from;
			m_moveTo = to;
			m_moveRelative = relative;
			m_anchored = anchored;
		}

		public void TranslatePath(Vector3[] points, VelrilixAnimTraversalType traversal)
		{
			m_move = true;
			m_anchored = false;
			m_path = points;
			m_pathType = traversal;
		}

		public override bool HasTarget()
		{
			return m_transform != null;
		}

		protected override void Begin()
		{
			if (m_move && m_path == null)
			{
				m_moveStart = m_moveFrom ?? GetPosition();
				m_moveEnd = m_moveRelative ? m_moveStart + m_moveTo : m_moveTo;
			}
			if (m_rotate)
			{
				m_rotateStart = m_transform.localEulerAngles;
				m_rotateEnd = m_rotateRelative ? m_rotateStart + m_rotateTo :
					m_rotateStart + new Vector3(Mathf.DeltaAngle(m_rotateStart.x, m_rotateTo.x), Mathf.DeltaAngle(m_rotateStart.y, m_rotateTo.y), Mathf.DeltaAngle(m_rotateStart.z, m_rotateTo.z));
			}
			if (m_scale)
			{
				m_scaleStart = m_scaleFrom ?? m_transform.localScale;
			}
		}

		protected override void Apply(float t)
		{
			if (m_move)
			{
				if (m_path != null)
				{
					m_transform.localPosition = (m_pathType == VelrilixAnimTraversalType.Bezier) ? VelrilixAnimTraversal.BezierVector(m_path, t) : VelrilixAnimTraversal.LinearVector(m_path, t);
				}
				else
				{
					SetPosition(Vector3.LerpUnclamped(m_moveStart, m_moveEnd, t));
				}
			}
			if (m_rotate)
			{
				m_transform.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(m_rotateStart, m_rotateEnd, t));
			}
			if (m_scale)
			{
				m_transform.localScale = Vector3.LerpUnclamped(m_scaleStart, m_scaleTo, t);
			}
		}

		private Vector3 GetPosition()
		{
			return m_anchored ? (Vector3)((RectTransform)m_transform).anchoredPosition : m_transform.localPosition;
		}

		private void SetPosition(Vector3 position)
		{
			if (m_anchored)
			{
				((RectTransform)m_transform).anchoredPosition = position;
			}
			else
			{
				m_transform.localPosition = position;
			}
		}
	}
}

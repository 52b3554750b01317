// Stand-in for UnityEngine.Plane: the points p with Dot(normal, p) + distance == 0.
namespace UnityEngine
{
	public partial struct Plane
	{
		Vector3 m_normal;
		float m_distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_normal = inNormal.normalized;
			m_distance = -Vector3.Dot(m_normal, inPoint);
		}

		public Vector3 normal { get { return m_normal; } }

		public float GetDistanceToPoint(Vector3 point)
		{
			return Vector3.Dot(m_normal, point) + m_distance;
		}

		public override string ToString()
		{
			return "(normal:" + m_normal.ToString() + ", distance:" + m_distance.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + ")";
		}
	}
}

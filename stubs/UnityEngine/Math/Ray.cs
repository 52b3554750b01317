// Stand-in for UnityEngine.Ray: an origin and a unit direction.
namespace UnityEngine
{
	public partial struct Ray
	{
		Vector3 m_origin;
		Vector3 m_direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_origin = origin;
			m_direction = direction.normalized;
		}

		public Vector3 origin { get { return m_origin; } }
		public Vector3 direction { get { return m_direction; } }

		public override string ToString()
		{
			return "Origin: " + m_origin.ToString() + ", Dir: " + m_direction.ToString();
		}
	}
}

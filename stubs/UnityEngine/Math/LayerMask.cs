// Stand-in for UnityEngine.LayerMask: a 32-bit layer mask converting to and from int.
namespace UnityEngine
{
	public partial struct LayerMask
	{
		int m_mask;

		public static implicit operator int(LayerMask mask) { return mask.m_mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_mask = intVal; return m; }
	}
}

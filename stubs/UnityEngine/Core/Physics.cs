// Stand-in for UnityEngine.Physics: the engine stand-in's fixed step moves the bodies (see Physics.cs beside the colliders).
namespace UnityEngine
{
	public static partial class Physics
	{
		static partial void Simulate(float step);

		internal static void Step(float step)
		{
			Simulate(step);
		}
	}
}

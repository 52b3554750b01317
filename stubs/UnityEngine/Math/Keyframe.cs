// Stand-in for UnityEngine.Keyframe: one key of an AnimationCurve (time and value).
namespace UnityEngine
{
	public partial struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}
}

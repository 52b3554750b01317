// Stand-in for UnityEngine's coroutine types: a Coroutine and the yield instructions the engine stand-in waits on.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Routine;
		internal readonly string MethodName;
		internal object Waiting;
		internal float ResumeAt;
		internal int LastFrame;
		internal bool Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Owner = owner;
			Routine = routine;
			MethodName = methodName;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}

// Stand-in for UnityEngine.AnimationCurve: cubic Hermite interpolation with flat tangents between keys, clamped outside them.
using System;

namespace UnityEngine
{
	public partial class AnimationCurve
	{
		Keyframe[] m_keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			m_keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(m_keys, (p, q) => p.time.CompareTo(q.time));
		}

		public float Evaluate(float time)
		{
			int n = m_keys.Length;
			if (n == 0)
			{
				return 0f;
			}
			if (time <= m_keys[0].time || n == 1)
			{
				return m_keys[0].value;
			}
			if (time >= m_keys[n - 1].time)
			{
				return m_keys[n - 1].value;
			}
			int i = 1;
			while (m_keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
			{
				return k1.value;
			}
			float s = (time - k0.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h01 = -2f * s3 + 3f * s2;
			// Key tangents are ignored, so every key gets zero slope, whereas Unity follows each
			// key's in and out tangents.
			return h00 * k0.value + h01 * k1.value;
		}
	}
}

// Stand-in for UnityEngine.WWW and WWWForm: file:// addresses are read from disk; the phone's network is not
// here, so any other address ends with an error.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : YieldInstruction
	{
		readonly int _readyFrame;

		public WWW(string url)
		{
			_readyFrame = Time.frameCount + 1;
			if (url.StartsWith("file://"))
			{
				string path = url.Substring("file://".Length);
				if (File.Exists(path))
				{
					bytes = File.ReadAllBytes(path);
				}
				else
				{
					error = "Couldn't open file " + path;
				}
			}
			else
			{
				error = "No network in this stand-in: " + url;
			}
		}

		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		public string text
		{
			get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); }
		}

		public bool isDone
		{
			get { return Time.frameCount >= _readyFrame; }
		}
	}

	public class WWWForm
	{
		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
		}
	}
}

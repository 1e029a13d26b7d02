// Stand-in for the game engine's Java bridge: compile only. There is no Java VM here, so every
// call throws; the scripts call it only when the platform is Android.
using System;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { throw new PlatformNotSupportedException("no Java VM here"); }
	}

	public class AndroidJavaObject : IDisposable
	{
		public T Call<T>(string method, params object[] args) { throw new PlatformNotSupportedException("no Java VM here"); }
		public T CallStatic<T>(string method, params object[] args) { throw new PlatformNotSupportedException("no Java VM here"); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { throw new PlatformNotSupportedException("no Java VM here"); }
	}
}

// Stands in for the engine's Android bridge (AndroidJavaClass / AndroidJavaObject) on a device whose package
// manager can launch only the packages in InstalledPackages (none unless the host or a test adds one).
// Cleared by Engine.OnReset.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static readonly HashSet<string> InstalledPackages = new HashSet<string>();
		static AndroidJavaObject() { Engine.OnReset += InstalledPackages.Clear; }

		public AndroidJavaObject(string className, params object[] args) { }

		public T Call<T>(string methodName, params object[] args)
		{
			bool answers = methodName == "getPackageManager" || (methodName == "getLaunchIntentForPackage" && InstalledPackages.Contains((string)args[0]));
			return (T)(object)(answers ? new AndroidJavaObject(methodName) : null);
		}

		public T GetStatic<T>(string fieldName) => (T)(object)(fieldName == "currentActivity" ? new AndroidJavaObject(fieldName) : null);
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

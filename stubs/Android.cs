// Stand-ins for UnityEngine.AndroidJavaObject and AndroidJavaClass, the engine's bridge to Java on
// Android. There is no Java here: the bridge answers as a device with no other app installed
// would. Objects asked for are new empty bridge objects, a launch intent for another package is
// null, and other values are their type's default.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly string _className;

		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			// Nothing but this app is installed, so no other package can be launched.
			if (methodName == "getLaunchIntentForPackage")
				return default(T);
			return Answer<T>(methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			return Answer<T>(fieldName);
		}

		private static T Answer<T>(string memberName)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(memberName);
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}

// Part of the stand-in for the Unity engine (UnityEngine.dll): the Android bridge. This is a desktop player: there is
// no Java side, so objects hold their class name and every call gives the default value (an empty text for a string:
// the Java side has nothing to tell).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_ClassName;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Nothing<ReturnType>();
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Nothing<ReturnType>();
		}

		static ReturnType Nothing<ReturnType>()
		{
			return typeof(ReturnType) == typeof(string) ? (ReturnType)(object)string.Empty : default(ReturnType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return default(FieldType);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}
	}

	public sealed class AndroidJNI
	{
		public static int AttachCurrentThread()
		{
			return 0;
		}
	}
}

// Stand-in for Unity's AndroidJavaClass / AndroidJavaObject (UnityEngine): the JNI bridge; the only Java object
// behind it is the game's activity (UnityPlayer.currentActivity), played by the AndroidActivity stand-in.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(FieldType) == typeof(AndroidJavaObject))
			{
				return (FieldType)(object)new AndroidJavaObject("currentActivity");
			}
			return default(FieldType);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			object answer = className == "currentActivity" ? AndroidActivity.Call(methodName, args) : null;
			if (answer is ReturnType)
			{
				return (ReturnType)answer;
			}
			if (typeof(ReturnType) == typeof(string))
			{
				return (ReturnType)(object)(answer == null ? string.Empty : answer.ToString());
			}
			if (answer != null && answer is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(ReturnType)))
			{
				return (ReturnType)Convert.ChangeType(answer, typeof(ReturnType));
			}
			return default(ReturnType);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}

/*
 * Forwards calls from Unity C# to Java on Android: instance calls go to the current Unity player
 * Activity, and static calls go to a named Java class. Each call is wrapped so that any exception
 * is logged with the method name and arguments instead of propagating.
 */
using System;
using UnityEngine;

namespace TorroNia
{
	public class AndroidSDKHelper
	{
		/// <summary>
		/// 安卓的错误日志输出
		/// </summary>
		public static void Log(Exception ex, string methodName, params object [] param)
		{
			string args = string.Empty;

			foreach (var item in param)
			{
				// Each argument adds its text and runtime type name, e.g. (3, "a") gives "3 type:
				// Int32 a type: String ".
				args = args + item.ToString() + " type: " + item.GetType().Name + " ";
			}
			PLDebug.LogError("call sdk get exception methodName:" + methodName +" message: " + ex.Message + "\n" + args);
		}

		public static T FuncCall<T>(string methodName,params object [] param)
		{
			try
			{
				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				// The Activity is read from the UnityPlayer static field currentActivity; if it is
				// null, nothing is called and the default is returned.
				AndroidJavaObject jo = jc.GetStatic < AndroidJavaObject >("currentActivity");
				if (jo != null)
				{
					return jo.Call<T>(methodName, param);
				}
			}
			catch (System.Exception ex)
			{
				Log(ex, methodName, param);
			}
			// Reached on an exception or a null Activity, so a caller cannot tell a failure from a
			// real default(T) result.
			return default (T);
		}

		public static void FuncCall(string methodName, params object[] param)
		{
			try
			{
				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");


				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

				if (jo != null)
				{
					jo.Call(methodName, param);
				}

			}
			catch (Exception ex)
			{
				Log(ex, methodName, param);
			}
		}
		public static void FuncStaticCall(string className, string methodName, params object[] param)
		{
			try
			{
				AndroidJavaClass jc = new AndroidJavaClass(className);
				jc.CallStatic(methodName, param);
			}
			catch (Exception ex)
			{
				Log(ex, methodName, param);
			}
		}
		public static T FuncStaticCall<T>(string className, string methodName, params object[] param)
		{
			try
			{
				AndroidJavaClass jc = new AndroidJavaClass(className);
				return jc.CallStatic<T>(methodName, param);
			}
			catch (Exception ex)
			{
				Log(ex, methodName, param);
			}
			return default(T);
		}

		public static void UIRun(AndroidJavaObject jo, System.Action call)
		{
			jo.Call("runOnUiThread", new object[] { new AndroidJavaRunnable(call) });
		}




	}
}

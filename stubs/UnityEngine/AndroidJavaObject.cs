// Stand-in for the Unity engine's AndroidJavaObject (a reference to a Java object reached through JNI):
// there is no Java here, so each Java class name the game asks for is mapped (AndroidJavaStandIns) to a
// C# stand-in class, and calls go by reflection to the public member of the same name and argument
// count. Arguments that are AndroidJavaObjects reach the stand-in as the objects they refer to; answers
// asked for as AndroidJavaObject come back wrapped. An unknown class or method throws, as JNI does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;
		internal readonly Type standInType;
		// The stand-in object this refers to; null for a class (AndroidJavaClass).
		internal readonly object instance;
		bool disposed;

		internal AndroidJavaObject(Type standInType, string className, object instance)
		{
			this.standInType = standInType;
			this.className = className;
			this.instance = instance;
		}

		public void Call(string methodName, params object[] args)
		{
			if (instance == null)
			{
				throw new AndroidJavaException("java.lang.NoSuchMethodError: no non-static method " + methodName + " on class object " + className);
			}
			invoke(methodName, BindingFlags.Instance, args);
		}

		public void Dispose()
		{
			disposed = true;
		}

		internal object invoke(string methodName, BindingFlags kind, object[] args)
		{
			if (disposed)
			{
				throw new ObjectDisposedException(className, "The Java reference was disposed.");
			}
			args = args ?? new object[0];
			MethodInfo method = standInType.GetMethods(BindingFlags.Public | kind)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method == null)
			{
				throw new AndroidJavaException("java.lang.NoSuchMethodError: no " + (kind == BindingFlags.Static ? "static " : "") + "method " + methodName + " with " + args.Length + " arguments in class " + className);
			}
			try
			{
				return method.Invoke(kind == BindingFlags.Static ? null : instance, unwrap(args));
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal object getStatic(string fieldName)
		{
			if (disposed)
			{
				throw new ObjectDisposedException(className, "The Java reference was disposed.");
			}
			FieldInfo field = standInType.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (field != null)
			{
				return field.GetValue(null);
			}
			PropertyInfo property = standInType.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (property != null)
			{
				return property.GetValue(null);
			}
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field " + fieldName + " in class " + className);
		}

		/// <summary>A stand-in's answer as the type the caller asked for.</summary>
		internal static T convert<T>(object value)
		{
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) && value != null && !(value is AndroidJavaObject))
			{
				Type type = value.GetType();
				return (T)(object)new AndroidJavaObject(type, AndroidJavaStandIns.nameOf(type), value);
			}
			if (value == null)
			{
				return default(T);
			}
			if (value is T typed)
			{
				return typed;
			}
			return (T)Convert.ChangeType(value, typeof(T));
		}

		static object[] unwrap(object[] args)
		{
			return args.Select(a => a is AndroidJavaObject o ? o.instance : a).ToArray();
		}
	}

	/// <summary>What a Java exception becomes on the C# side.</summary>
	internal sealed class AndroidJavaException : Exception
	{
		internal AndroidJavaException(string message) : base(message) { }
	}

	/// <summary>The Java classes there are stand-ins for, by their Java name.</summary>
	internal static class AndroidJavaStandIns
	{
		static readonly Dictionary<string, Type> classes = new Dictionary<string, Type> {
			{ "com.unity3d.player.UnityPlayer", typeof(UnityPlayer) },
			{ "com.unity3d.player.UnityPlayerActivity", typeof(UnityPlayerActivity) },
			{ "com.renranix.common.GooglePlayBilling", typeof(AndroidBillingPlugin) },
		};

		internal static Type typeFor(string className)
		{
			Type type;
			if (className == null || !classes.TryGetValue(className, out type))
			{
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			}
			return type;
		}

		internal static string nameOf(Type type)
		{
			foreach (KeyValuePair<string, Type> pair in classes)
			{
				if (pair.Value == type)
				{
					return pair.Key;
				}
			}
			return type.FullName;
		}

		/// <summary>Stand-in for com.unity3d.player.UnityPlayer: gives the game's activity.</summary>
		internal class UnityPlayer
		{
			public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
		}

		/// <summary>Stand-in for the game's Android activity, which plug-ins are handed in their Init.</summary>
		internal class UnityPlayerActivity
		{
		}
	}
}

// Stand-in for Unity's bridge to Java on Android (not rebuilt): it reaches the C# class of the same
// full name (the Android side's stand-in in stubs/Android) by reflection.
using System;

namespace UnityEngine
{
	/// <summary>
	/// An instance of a Java class
	/// </summary>
	public class AndroidJavaObject
	{
		protected object m_Object;

		internal AndroidJavaObject(object instance)
		{
			m_Object = instance;
		}

		public AndroidJavaObject(string className, params object[] args)
		{
			m_Object = Activator.CreateInstance(Type.GetType(className, true), Unwrap(args));
		}

		/// <summary>
		/// Calls the named method of the instance
		/// </summary>
		public T Call<T>(string methodName, params object[] args)
		{
			return (T)m_Object.GetType().GetMethod(methodName).Invoke(m_Object, Unwrap(args));
		}

		// an AndroidJavaObject argument is handed on as the object it wraps
		private static object[] Unwrap(object[] args)
		{
			object[] result = new object[args.Length];
			for (int i = 0; i < args.Length; ++i)
			{
				AndroidJavaObject wrapped = args[i] as AndroidJavaObject;
				result[i] = null == wrapped ? args[i] : wrapped.m_Object;
			}
			return result;
		}
	}

	/// <summary>
	/// A Java class and its static fields
	/// </summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		private Type m_Class;

		public AndroidJavaClass(string className) : base((object)null)
		{
			m_Class = Type.GetType(className, true);
		}

		public T GetStatic<T>(string fieldName)
		{
			object value = m_Class.GetField(fieldName).GetValue(null);
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				value = new AndroidJavaObject(value);
			}
			return (T)value;
		}
	}
}

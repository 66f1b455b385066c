// Stand-in for Unity's engine (UnityEngine.AndroidJavaClass): a Java class of the app is the
// static class of the same name in stubs/Android ("<identifier>.util.Utility" is
// Android.util.Utility), and CallStatic calls its static method of that name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaClass
	{
		private readonly Type type;

		public AndroidJavaClass(string className)
		{
			string prefix = Application.identifier + ".";
			string name = "Android." + (className.StartsWith(prefix) ? className.Substring(prefix.Length) : className);
			type = typeof(AndroidJavaClass).Assembly.GetType(name) ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args) => Call(methodName, args);

		public T CallStatic<T>(string methodName, params object[] args)
		{
			object result = Call(methodName, args);
			return result == null ? default : (T)Convert.ChangeType(result, typeof(T));
		}

		private object Call(string methodName, object[] args)
		{
			MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length)
				?? throw new Exception($"java.lang.NoSuchMethodError: {type.Name}.{methodName}");
			ParameterInfo[] parameters = method.GetParameters();
			object[] converted = args.Select((a, i) => a == null ? null : Convert.ChangeType(a, parameters[i].ParameterType)).ToArray();
			try
			{
				return method.Invoke(null, converted);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}
	}
}

// Stand-in for the Unity engine's AndroidJavaClass (a reference to a Java class): the class's static
// methods and fields, answered by the C# stand-in registered for that class name (see AndroidJavaObject).
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(AndroidJavaStandIns.typeFor(className), className, null) { }

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return convert<ReturnType>(invoke(methodName, BindingFlags.Static, args));
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return convert<FieldType>(getStatic(fieldName));
		}
	}
}

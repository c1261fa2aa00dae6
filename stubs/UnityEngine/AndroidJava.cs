// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: calls are printed; no Java side answers.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private string _name;

		public AndroidJavaObject(string className, params object[] args) { _name = className; Console.WriteLine("[AndroidJavaObject] new " + className); }

		public void Call(string methodName, params object[] args) { Console.WriteLine("[AndroidJavaObject] " + _name + "." + methodName + "(" + string.Join(", ", args) + ")"); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

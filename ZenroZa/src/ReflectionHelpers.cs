/*
 * Extension methods that read a field or call a method on a Java object through Java reflection.
 * InvokeMethod picks the first public method with a matching name whose parameter types, checked
 * by ParametersEqual, accept the runtime classes of the arguments.
 */
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;

internal static class ReflectionHelpers
{
	public static Java.Lang.Object GetFieldValue(this Java.Lang.Object self, string fieldName)
	{
		var cls = self.Class;

		var field = cls.GetDeclaredField(fieldName);
		field.Accessible = true;
		return field.Get(self);
	}

	public static Java.Lang.Object InvokeMethod(this Java.Lang.Object self, string methodName,
		params Java.Lang.Object[] parms)
	{
		var methods = self.Class.GetMethods();
		// First throws when no method matches both the name and the argument classes.
		var method = methods.First(
			a =>
				a.Name == methodName &&
				ParametersEqual(a, parms.Select(s => s.Class).ToArray()));

		return method.Invoke(self, parms);
	}

	static bool ParametersEqual(Java.Lang.Reflect.Method method, Java.Lang.Class[] parms)
	{
		if (method.ParameterCount != parms.Length)
		{
			return false;
		}

		var methodParameters = method.GetParameters();

		for (int idx = 0; idx < parms.Length; idx++)
		{
			// With IsAssignableFrom, a parameter declared as a supertype or interface accepts an
			// argument of a subclass.
			if (!methodParameters[idx].Type.IsAssignableFrom(parms[idx]))
			{
				return false;
			}
		}

		return true;
	}
}

/*
 * Checks whether a type equals a class or derives from it; non-class types yield false, and null
 * arguments throw.
 */
using System;

namespace IxteMex.Common.Ui.DependencyTracking
{
	internal static class TypeExtensions
	{
		internal static bool IsSameClassOrSubclassOf(this Type type, Type otherType)
		{
			if (type == null)
				throw new ArgumentNullException(nameof(type));
			if (otherType == null)
				throw new ArgumentNullException(nameof(otherType));
			if (!type.IsClass || !otherType.IsClass)
				return false;
			return type == otherType || type.IsSubclassOf(otherType);
		}
	}
}

// Stand-in for BLToolkit.Reflection.TypeHelper: reflection helpers.
using System;
using System.Reflection;

namespace BLToolkit.Reflection
{
    public static class TypeHelper
    {
        /// <summary>The type of a field or property, or the return type of a method.</summary>
        public static Type GetMemberType(MemberInfo memberInfo)
        {
            switch (memberInfo)
            {
                case PropertyInfo property: return property.PropertyType;
                case FieldInfo field: return field.FieldType;
                case MethodInfo method: return method.ReturnType;
                case ConstructorInfo constructor: return constructor.DeclaringType;
                default: throw new ArgumentException("Not a field, property or method: " + memberInfo, nameof(memberInfo));
            }
        }
    }
}

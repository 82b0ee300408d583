/*
 * Turns a XAML string of the form Type.Method into a delegate bound to a public static method.
 * ProvideValue splits the string at its first dot and resolves the type part through the
 * IXamlTypeResolver taken from the service provider. It then passes the method name to
 * GetDelegate, which builds an Action or Func delegate type from the method's signature. The
 * companion converter lets the extension be written back to markup as a constructor call carrying
 * Member.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Security;
using System.Windows.Markup;

namespace IxteMex.Common.MarkupExtensions
{
	[TypeConverter(typeof(StaticMethodExtensionConverter))]
	[MarkupExtensionReturnType(typeof(Delegate))]
	public class StaticMethodExtension : MarkupExtension
	{
		[ConstructorArgument("member")]
		public string Member { get; set; }

		private const string BadStaticExceptionFormat = "'{0}' StaticMethodExtension value cannot be resolved to static method only.";
		private const string NoContextExceptionFormat = "Markup extension 'StaticMethodExtension' requires 'IXamlTypeResolver' be implemented in the IServiceProvider for ProvideValue.";

		public StaticMethodExtension()
		{
		}

		public StaticMethodExtension(string member)
		{
			if (member == null)
				throw new ArgumentNullException("member");
			Member = member;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			if (Member == null)
				throw new InvalidOperationException("Member must not be null");

			// The split uses the first dot, so "local:Helpers.Format" gives type part
			// "local:Helpers" and member part "Format"; a string with no dot throws
			// ArgumentException.
			var dotPosition = Member.IndexOf('.');
			if (dotPosition < 0)
				throw new ArgumentException(String.Format(BadStaticExceptionFormat, Member));

			// Namespace/Type
			var typeName = Member.Substring(0, dotPosition);
			if (typeName == String.Empty)
				throw new ArgumentException(String.Format(BadStaticExceptionFormat, Member));

			// Only the parser's type resolver can map a prefixed name to a Type, so a provider
			// without one makes ProvideValue throw ArgumentException.
			var typeResolver = serviceProvider.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
			if (typeResolver == null)
				throw new ArgumentException(NoContextExceptionFormat);

			var type = typeResolver.Resolve(typeName);

			// Everything after the first dot becomes the method name, and an empty name, as in
			// "Helpers.", is rejected.
			var memberName = Member.Substring(dotPosition + 1, Member.Length - dotPosition - 1);
			if (memberName == String.Empty)
				throw new ArgumentException(String.Format(BadStaticExceptionFormat, Member));

			return GetDelegate(memberName, type);
		}

		private static object GetDelegate(string memberName, Type memberType)
		{
			// FlattenHierarchy lets a public static method declared on a base type be found
			// through the derived type; an overloaded name makes GetMethod throw
			// AmbiguousMatchException.
			var methodInfo = memberType.GetMethod(memberName, BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
			// A void method maps to an Action type; any other return type maps to a Func whose
			// last type argument is the return type.
			return (methodInfo.ReturnType == typeof(void)) ? GetAction(methodInfo) : GetFunc(methodInfo);
		}

		private static Delegate GetAction(MethodInfo methodInfo)
		{
			// Example: a static void Log(string, int) produces Action<string, int>.
			var actionType = Expression.GetActionType(methodInfo.GetParameters().Select(pi => pi.ParameterType).ToArray());
			return Delegate.CreateDelegate(actionType, methodInfo);
		}

		private static Delegate GetFunc(MethodInfo methodInfo)
		{
			// Example: a static bool Check(int) yields type arguments int and bool, giving
			// Func<int, bool>.
			var funcType = Expression.GetFuncType(GetFuncTypeArguments(methodInfo).ToArray());
			return Delegate.CreateDelegate(funcType, methodInfo);
		}

		/// <summary>
		/// Parameter types come in declaration order, followed by the return type, which is the
		/// argument order Expression.GetFuncType expects.
		/// </summary>
		private static System.Collections.Generic.IEnumerable<Type> GetFuncTypeArguments(MethodInfo info)
		{
			foreach (var pi in info.GetParameters())
				yield return pi.ParameterType;

			yield return info.ReturnType;
		}
	}

	/// <summary>
	/// Lets serializers rebuild a StaticMethodExtension from an InstanceDescriptor instead of its
	/// property values.
	/// </summary>
	public class StaticMethodExtensionConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		[SecuritySafeCritical]
		[SecurityCritical]
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
			object value, Type destinationType)
		{
			// Any destination other than InstanceDescriptor is handed to the base converter.
			if (destinationType != typeof(InstanceDescriptor))
				return base.ConvertTo(context, culture, value, destinationType);

			var extension = value as StaticMethodExtension;
			if (extension == null)
				throw new ArgumentException("value must be of type StaticExtension");

			// The descriptor names the single-string constructor and the current Member, so the
			// extension is reproduced as a constructor call with Member as its only argument.
			return new InstanceDescriptor(typeof(StaticMethodExtension).GetConstructor(new[] { typeof(string) }),
				new object[] { extension.Member }
			);
		}
	}
}

/*
 * Turns a XAML string of the form "Type.Method" into a delegate bound to a public static method.
 * ProvideValue checks the string and splits it at the first dot. It resolves the type part through
 * the IXamlTypeResolver taken from the service provider, and GetDelegate then looks the method up.
 * The method is wrapped in an Action or Func type built from its parameter types, with the return
 * type last for a Func. The companion TypeConverter lets XAML serialization rebuild the extension
 * through its single-string constructor from the current Member value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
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
        private const string BadStaticExceptionFormat = "'{0}' StaticMethodExtension value cannot be resolved to static method only.";
        private const string NoContextExceptionFormat = "Markup extension 'StaticMethodExtension' requires 'IXamlTypeResolver' be implemented in the " +
                                                        "IServiceProvider for ProvideValue.";

        /// <summary>
        /// ConstructorArgument ties the "member" constructor parameter to this property, so XAML
        /// can pass it positionally and serializers know which constructor to use.
        /// </summary>
        [ConstructorArgument("member")]
        public string Member { get; set; }

        /// <summary>
        /// Used with property syntax; Member must then be set before ProvideValue, which throws
        /// while it is still null.
        /// </summary>
        public StaticMethodExtension()
        {
        }

        public StaticMethodExtension(string member)
        {
            if (member == null)
            {
                throw new ArgumentNullException(nameof(member));
            }

            Member = member;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Member == null)
            {
                throw new InvalidOperationException("Member must not be null");
            }

            // Only the first dot splits: "local:Helpers.Format" gives type "local:Helpers" and
            // method "Format", while "A.B.C" gives type "A" and method "B.C".
            var dot = Member.IndexOf('.');

            if (dot < 0)
            {
                throw new ArgumentException(string.Format(BadStaticExceptionFormat, Member));
            }

            var typeName = Member.Substring(0, dot);

            // A leading dot, as in ".Format", leaves an empty type name and is rejected.
            if (typeName == string.Empty)
            {
                throw new ArgumentException(string.Format(BadStaticExceptionFormat, Member));
            }

            // The resolver maps a possibly prefixed XAML type name to a Type; without it the type
            // part cannot be resolved at all.
            var typeResolver = serviceProvider.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
            if (typeResolver == null)
            {
                throw new ArgumentException(NoContextExceptionFormat);
            }

            var memberType = typeResolver.Resolve(typeName);
            // Length - dot - 1 takes everything after the dot, so "Helpers." yields an empty name,
            // which is rejected below.
            var memberName = Member.Substring(dot + 1, Member.Length - dot - 1);

            if (memberName == string.Empty)
            {
                throw new ArgumentException(string.Format(BadStaticExceptionFormat, Member));
            }

            return GetDelegate(memberName, memberType);
        }

        private static object GetDelegate(string memberName, Type memberType)
        {
            // FlattenHierarchy lets a public static method declared on a base type be found
            // through the derived type named in XAML.
            const BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            var methodInfo = memberType.GetMethod(memberName, bindingFlags);
            // Void methods get an Action type; all others get a Func type.
            return methodInfo.ReturnType == typeof(void) ? GetAction(methodInfo) : GetFunc(methodInfo);
        }

        private static Delegate GetAction(MethodInfo methodInfo)
        {
            // For a method (string, int) this builds Action<string, int>; a method with no
            // parameters gets plain Action.
            var actionType = Expression.GetActionType(methodInfo.GetParameters()
                .Select(pi => pi.ParameterType).ToArray());
            return Delegate.CreateDelegate(actionType, methodInfo);
        }

        private static Delegate GetFunc(MethodInfo methodInfo)
        {
            // For int Parse(string) the arguments are [string, int], giving Func<string, int>.
            var funcType = Expression.GetFuncType(GetFuncTypeArguments(methodInfo).ToArray());
            return Delegate.CreateDelegate(funcType, methodInfo);
        }

        /// <summary>
        /// Yields the parameter types in declaration order and the return type last, which matches
        /// the generic argument layout of Func.
        /// </summary>
        private static IEnumerable<Type> GetFuncTypeArguments(MethodInfo info)
        {
            foreach (var item in info.GetParameters())
            {
                yield return item.ParameterType;
            }

            yield return info.ReturnType;
        }
    }

    public class StaticMethodExtensionConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reporting InstanceDescriptor support is what lets a serializer ask ConvertTo for a
            // constructor-based description of the extension.
            return (destinationType == typeof(InstanceDescriptor)) || base.CanConvertTo(context, destinationType);
        }

        [SecuritySafeCritical]
        [SecurityCritical]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(InstanceDescriptor))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            var extension = value as StaticMethodExtension;

            if (extension == null)
            {
                throw new ArgumentException("value must be of type StaticExtension");
            }


            // Describes the extension as new StaticMethodExtension(Member), so the serializer can
            // recreate it with the same Member string.
            var ci = typeof(StaticMethodExtension).GetConstructor(new[] { typeof(string) });
            return new InstanceDescriptor(ci, new object[] { extension.Member });
        }
    }
}

using System;
using System.Linq.Expressions;

namespace Brarovo.Framework.Common
{
    /// <summary>Names of members taken from lambdas, so renaming a member renames its uses by name.</summary>
    public static class ExpressionHelper
    {
        /// <summary>The name of the property or field the lambda reads: <c>GetPropertyName(() => Name)</c> gives "Name".</summary>
        public static string GetPropertyName<T>(Expression<Func<T>> expression) => GetMemberName(expression);

        /// <summary>The name of the property or field the lambda reads off its argument: <c>GetPropertyName&lt;IUser, object&gt;(u => u.Name)</c> gives "Name".</summary>
        public static string GetPropertyName<T, TValue>(Expression<Func<T, TValue>> expression) => GetMemberName(expression);

        private static string GetMemberName(LambdaExpression expression)
        {
            if (expression == null)
                throw new ArgumentNullException(nameof(expression));
            var body = expression.Body;
            // A value-type member read through Func<object> comes wrapped in a conversion.
            if (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;
            return body is MemberExpression member
                ? member.Member.Name
                : throw new ArgumentException("The lambda must read a property or a field.", nameof(expression));
        }

        /// <summary>The name of the method the lambda calls: <c>GetMethodName&lt;IService&gt;(s => s.Run(null))</c> gives "Run".</summary>
        public static string GetMethodName<T>(Expression<Action<T>> expression)
        {
            if (expression == null)
                throw new ArgumentNullException(nameof(expression));
            return expression.Body is MethodCallExpression call
                ? call.Method.Name
                : throw new ArgumentException("The lambda must call a method.", nameof(expression));
        }
    }
}

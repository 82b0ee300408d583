// Stand-in for System.Linq.Dynamic.DynamicExpression (Dynamic LINQ): parses a string expression into a
// lambda, through System.Linq.Dynamic.Core's parser.
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;

namespace System.Linq.Dynamic
{
    public static class DynamicExpression
    {
        /// <summary>A lambda of one parameter of <paramref name="itType"/> (named "it" in the expression).</summary>
        public static LambdaExpression ParseLambda(Type itType, Type resultType, string expression)
        {
            return DynamicExpressionParser.ParseLambda(itType, resultType, expression);
        }

        /// <summary>A lambda of the given parameters, named in the expression by their names.</summary>
        public static LambdaExpression ParseLambda(ParameterExpression[] parameters, Type resultType, string expression)
        {
            return DynamicExpressionParser.ParseLambda(parameters, resultType, expression);
        }
    }
}

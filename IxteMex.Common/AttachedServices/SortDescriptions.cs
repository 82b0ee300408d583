/*
 * Comparers that sort objects either by a value read through a dotted property path or by a
 * supplied comparison delegate. The descending variants reduce the ascending result to its sign
 * and invert it. PropertyComparer compiles a getter for each runtime type it meets and reuses that
 * getter through a cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Brarovo.Framework.Common;
using Expression = System.Linq.Expressions.Expression;

namespace IxteMex.Common.AttachedServices
{
    internal abstract class PropertyComparer
    {
        private readonly string propertyPath;
        private readonly Cache<Type, Func<object, IComparable>> getterByType;

        protected PropertyComparer(string propertyPath)
        {
            this.propertyPath = propertyPath;
            // Getters are keyed by the runtime type of each compared object, so a mixed collection
            // gets one compiled getter per concrete type.
            getterByType = new Cache<Type, Func<object, IComparable>>(CompileGetterFor);
        }

        protected IComparable GetPropertyValue(object obj)
        {
            return getterByType[obj.GetType()].Invoke(obj);
        }

        /// <summary>
        /// For the path "Order.Number" and type T, this builds obj =&gt;
        /// (IComparable)((T)obj).Order.Number. The first segment is resolved by name on sourceType
        /// and later segments through GetPropertyInfo, and the final Convert boxes value-type
        /// results.
        /// </summary>
        private Func<object, IComparable> CompileGetterFor(Type sourceType)
        {
            ParameterExpression obj = Expression.Parameter(typeof(object), "obj");
            string[] propertyNames = propertyPath.Split('.');
            MemberExpression resExpression = Expression.Property(Expression.Convert(obj, sourceType), propertyNames[0]);
            for (int i = 1; i < propertyNames.Length; i++)
            {
                resExpression = Expression.Property(resExpression, GetPropertyInfo(resExpression.Type, propertyNames[i]));
            }
            return Expression.Lambda<Func<object, IComparable>>(Expression.Convert(resExpression, typeof(IComparable)), obj).Compile();
        }

        /// <summary>
        /// Type.GetProperty on an interface type does not search the interfaces it inherits, so
        /// this falls back to them. First throws InvalidOperationException when no interface
        /// declares the name.
        /// </summary>
        private static System.Reflection.PropertyInfo GetPropertyInfo(Type type, string propertyName)
        {
            return type.GetProperty(propertyName) ?? type.GetInterfaces()
                .Select(baseType => baseType.GetProperty(propertyName))
                .First(propertyInfo => propertyInfo != null);
        }
    }
    
    internal sealed class DescendingPropertyComparer : PropertyComparer, IComparer
    {
        private readonly AscendingPropertyComparer ascendingPropertyComparer;

        public DescendingPropertyComparer(string propertyName) : base(propertyName)
        {
            ascendingPropertyComparer = new AscendingPropertyComparer(propertyName);
        }

        public int Compare(object x, object y)
        {
            // Math.Sign reduces the result to -1, 0 or 1 before negation, which also avoids
            // negating int.MinValue, whose negation overflows back to itself.
            return -Math.Sign(ascendingPropertyComparer.Compare(x, y));
        }
    }

    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class AscendingComparer : IComparer
    {
        private readonly Func<object, object, int> comparer;

        public AscendingComparer(Func<object, object, int> comparer)
        {
            this.comparer = comparer;
        }

        public int Compare(object x, object y)
        {
            return comparer(x, y);
        }
    }

    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class DescendingComparer : IComparer
    {
        private readonly Func<object, object, int> comparer;

        public DescendingComparer(Func<object, object, int> comparer)
        {
            this.comparer = comparer;
        }

        public int Compare(object x, object y)
        {
            // Uses the same inversion as DescendingPropertyComparer, so a delegate result of 5
            // becomes -1.
            return -Math.Sign(comparer(x, y));
        }
    }
}

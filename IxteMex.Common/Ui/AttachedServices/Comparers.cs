/*
 * Sorts objects through the non-generic IComparer, either by a dotted property path read with
 * compiled expression getters or by a comparison delegate the caller supplies. PropertyComparer
 * builds a getter for an object's runtime type that walks the path and returns the value as
 * IComparable. The ascending property comparer orders by that value with nulls first, and each
 * descending variant flips the sign of its ascending counterpart.
 */
using System;
using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.AttachedServices
{
    internal abstract class PropertyComparer
    {
        private readonly string propertyPath;
        private readonly Cache<Type, Func<object, IComparable>> getterByType;

        protected PropertyComparer(string propertyPath)
        {
            this.propertyPath = propertyPath;
            // Getters are looked up by the runtime type of the compared object, with
            // CompileGetterFor as the function that produces one for a type.
            getterByType = new Cache<Type, Func<object, IComparable>>(CompileGetterFor);
        }

        protected IComparable GetPropertyValue(object obj)
        {
            // The compared object must be non-null, because GetType on null throws
            // NullReferenceException before any getter runs.
            return getterByType[obj.GetType()].Invoke(obj);
        }

        private Func<object, IComparable> CompileGetterFor(Type sourceType)
        {
            var objParam = Expression.Parameter(typeof(object), "obj");
            var propertySequence = propertyPath.Split('.');
            // The first segment is resolved by name on the runtime type. Later segments go through
            // GetPropertyInfo on the declared type of the previous step, so for path "A.B" on type
            // T the lambda is (IComparable)((T)obj).A.B.
            var property = Expression.Property(Expression.Convert(objParam, sourceType), propertySequence[0]);
            for (int i = 1; i < propertySequence.Length; i++)
            {
                property = Expression.Property(property, GetPropertyInfo(property.Type, propertySequence[i]));
            }

            var lambda = Expression.Lambda<Func<object, IComparable>>(Expression.Convert(property, typeof(IComparable)), objParam);
            return lambda.Compile();
        }

        private static PropertyInfo GetPropertyInfo(Type type, string propertyName)
        {
            // If the type has no such public property, the lookup falls back to its interfaces,
            // for example a member declared on an interface that the previous step's interface
            // type extends. First throws InvalidOperationException when no interface has it
            // either.
            var property = type.GetProperty(propertyName);
            if (property == null)
            {
                property =
                    type.GetInterfaces()
                        .Select(baseType => baseType.GetProperty(propertyName))
                        .First(propertyInfo => propertyInfo != null);
            }

            return property;
        }
    }

    internal sealed class AscendingPropertyComparer : PropertyComparer, IComparer
    {
        public AscendingPropertyComparer(string propertyName)
            : base(propertyName)
        {
        }

        public int Compare(object x, object y)
        {
            var xPropertyValue = GetPropertyValue(x);
            var yPropertyValue = GetPropertyValue(y);
            // Static Equals accepts nulls, so two null values, or two equal values, give 0 without
            // calling CompareTo.
            if (Equals(xPropertyValue, yPropertyValue))
            {
                return 0;
            }

            // A null y returns 1 and a null x returns -1, so null values sort before all others.
            if (!(yPropertyValue is ValueType) && yPropertyValue == null)
            {
                return 1;
            }

            if (!(xPropertyValue is ValueType) && xPropertyValue == null)
            {
                return -1;
            }

            return xPropertyValue.CompareTo(yPropertyValue);
        }
    }

    internal sealed class DescendingPropertyComparer : PropertyComparer, IComparer
    {
        private readonly AscendingPropertyComparer ascendingPropertyComparer;

        public DescendingPropertyComparer(string propertyName)
            : base(propertyName)
        {
            ascendingPropertyComparer = new AscendingPropertyComparer(propertyName);
        }

        public int Compare(object x, object y)
        {
            // Math.Sign limits the result to -1, 0 or 1 before negation, so negating cannot
            // overflow on int.MinValue.
            return -Math.Sign(ascendingPropertyComparer.Compare(x, y));
        }
    }

    internal sealed class AscendingComparer : IComparer
    {
        private readonly Func<object, object, int> comparer;

        public AscendingComparer(Func<object, object, int> comparer)
        {
            this.comparer = comparer;
        }

        public int Compare(object x, object y)
        {
            return comparer.Invoke(x, y);
        }
    }

    internal sealed class DescendingComparer : IComparer
    {
        private readonly Func<object, object, int> comparer;

        public DescendingComparer(Func<object, object, int> comparer)
        {
            this.comparer = comparer;
        }

        public int Compare(object x, object y)
        {
            // Same sign step as the descending property comparer, so a delegate returning
            // int.MinValue yields 1.
            return -Math.Sign(comparer.Invoke(x, y));
        }
    }
}

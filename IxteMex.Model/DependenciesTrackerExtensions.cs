using System;
using System.Windows;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;

namespace IxteMex.Model
{
    /// <summary>
    /// The call forms the models use on the trackers of IxteMex.Common.Ui.DependencyTracking.
    /// </summary>
    internal static class DependenciesTrackerExtensions
    {
        /// <summary>
        /// Overrides a bool property (CanDelete, CanAddOne, ...) with an evaluator written as
        /// <c>(m, baseEvaluator) =&gt; ...</c>: the lambda alone does not give the property type.
        /// </summary>
        public static IDependenciesTrackerInheritanceWrapper<TDerived> OverrideDependency<TDerived>(
            this IDependenciesTrackerInheritanceWrapper<TDerived> tracker, DependencyPropertyKey dependentProperty,
            Func<TDerived, Func<bool>, bool> evaluator, params ObjectPath.Path[] additionalPaths)
            where TDerived : DependencyObject
        {
            return tracker.OverrideDependency<bool>(dependentProperty, evaluator, additionalPaths);
        }
    }
}

/*
 * Contract for registering DependencyObject instances of one derived type and declaring dependent
 * properties. Each property is written through a DependencyPropertyKey and computed by an
 * evaluator over ObjectPath paths. AddDependency and OverrideDependency return the wrapper, so
 * declarations can be chained.
 */
using System;
using System.Windows;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Common.Ui.DependencyTracking
{
	public interface IDependenciesTrackerInheritanceWrapper<TDerived> where TDerived : DependencyObject
	{
		void Register(TDerived dependencyObject);

		void UnRegister(TDerived dependencyObject);

		bool IsRegistered(TDerived dependencyObject);

		bool IsCompletelyRegistered(TDerived dependencyObject);

		bool IsTracking(TDerived dependencyObject);

		bool IsPaused(TDerived dependencyObject);

		IDisposable WithoutTrackingOf(TDerived obj);

		/// <summary>
		/// The separate first path parameter means every dependency names at least one path.
		/// </summary>
		IDependenciesTrackerInheritanceWrapper<TDerived> AddDependency<TProp>(DependencyPropertyKey dependentProperty,
			Func<TDerived, TProp> evaluator, ObjectPath.Path path, params ObjectPath.Path[] paths);

		IDependenciesTrackerInheritanceWrapper<TDerived> OverrideDependency<TProp>(DependencyPropertyKey dependentProperty,
			Func<TDerived, Func<TProp>, TProp> evaluator, params ObjectPath.Path[] additionalPaths);
	}
}

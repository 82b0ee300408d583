/*
 * Suspends change tracking of a dependency object on an object path, returning a disposable that
 * resumes tracking when disposed, so a using block scopes the pause.
 */
using System;
using Brarovo.Framework.Common.ObjectPaths;
using ReactiveExtensionsDisposable = System.Reactive.Disposables.Disposable;

namespace Brarovo.Framework.Src.Common.ObjectPaths
{
    public static class PathExtensions
    {
        public static IDisposable WithoutTrackingOf(this ObjectPath.Path path, global::System.Windows.DependencyObject dependencyObject)
        {
            path.StopTrackingChanges(dependencyObject);
            return ReactiveExtensionsDisposable.Create(() => path.StartTrackingChanges(dependencyObject));
        }
    }
}

// Stand-in for System.Windows.Interactivity.Behavior of the Blend SDK: a piece of behaviour
// attached to one element.
using System;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        private readonly Type associatedType;

        protected Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        /// <summary>The element this behavior is attached to; null while detached.</summary>
        protected DependencyObject AssociatedObject { get; private set; }

        /// <summary>Attaches to <paramref name="dependencyObject"/>, then calls <see cref="OnAttached"/>.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject)
                return;
            if (AssociatedObject != null)
                throw new InvalidOperationException("The behavior is already attached to another element.");
            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException($"The behavior can only be attached to a {associatedType}.");

            AssociatedObject = dependencyObject;
            OnAttached();
        }

        /// <summary>Calls <see cref="OnDetaching"/>, then forgets the element.</summary>
        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}

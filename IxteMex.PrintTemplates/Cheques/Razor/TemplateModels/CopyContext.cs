using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>
    /// Keeps the copies made in one copy pass, keyed by the identity of their sources, so that a
    /// source met twice yields one copy.
    /// </summary>
    public sealed class CopyContext {
        private readonly Dictionary<object, object> copies =
            new Dictionary<object, object>(ReferenceEqualityComparer<object>.Instance);

        /// <summary>Records <paramref name="copy"/> as the copy of <paramref name="source"/>.</summary>
        /// <exception cref="InvalidOperationException">Another copy of the source is already registered.</exception>
        public void Register([NotNull] object source, [NotNull] object copy) {
            if (source == null) {
                throw new ArgumentNullException(nameof(source));
            }
            if (copy == null) {
                throw new ArgumentNullException(nameof(copy));
            }
            object registered;
            if (this.copies.TryGetValue(source, out registered)) {
                if (!ReferenceEquals(registered, copy)) {
                    throw new InvalidOperationException("Another copy of this source is already registered.");
                }
                return;
            }
            this.copies.Add(source, copy);
        }

        /// <summary>Finds the copy registered for <paramref name="source"/>.</summary>
        public bool TryGetCopy<T>([NotNull] object source, out T copy) where T : class {
            if (source == null) {
                throw new ArgumentNullException(nameof(source));
            }
            object registered;
            copy = this.copies.TryGetValue(source, out registered) ? registered as T : null;
            return copy != null;
        }
    }
}

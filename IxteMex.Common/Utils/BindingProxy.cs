/*
 * Holds one arbitrary value in a dependency property of a Freezable, so a binding can set Data and
 * other bindings can read it back through the proxy.
 */
namespace IxteMex.Common.Utils {
    using System.Windows;

    /// <summary>
    /// BindingProxy class.
    /// </summary>
    public class BindingProxy : Freezable {
        #region DependencyProperties

        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        #endregion

        #region Protected property

        /// <summary>
        /// Freezable requires this factory to create new instances, such as when cloning.
        /// </summary>
        protected override Freezable CreateInstanceCore() {
            return new BindingProxy();
        }

        #endregion

        #region Public properties

        public object Data {
            get {
                return GetValue(DataProperty);
            }
            set {
                SetValue(DataProperty, value);
            }
        }

        #endregion
    }
}

using System.Windows;
using System.Windows.Documents;
using IxteMex.Common.Extensions;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Common.AttachedServices
{
    /// <summary>
    /// Attached properties on text runs, used to mark a kitchen dish status and to flag problem
    /// values.
    /// </summary>
    public static class RunProperties
    {
        #region Dependency properties

        // A dependency property that indicates the KitchenProductStatus
        // This is a dependency property to be applied to elements of type Run


        /// <summary>
        /// Резолютивный статус текущей блюдо-позиции (cтатус блюдо-позиции, учитывая статус всех частей)
        /// </summary>
        public static readonly DependencyProperty KitchenProductStatusProperty = DependencyProperty.RegisterAttached("KitchenProductStatus", typeof(KitchenProductStatus), typeof(RunProperties));
        /// <summary>
        /// Marks a run as holding a problem value. The default is false, since no metadata is
        /// given.
        /// </summary>
        public static readonly DependencyProperty IsProblemValueProperty = DependencyProperty.RegisterAttached("IsProblemValue", typeof(bool), typeof(RunProperties));

        public static KitchenProductStatus GetKitchenProductStatus(Run source)
        {
            return (KitchenProductStatus)source.GetValue(KitchenProductStatusProperty);
        }

        public static void SetKitchenProductStatus(Run source, KitchenProductStatus value)
        {
            source.SetValue(KitchenProductStatusProperty, value);
        }

        public static bool GetIsProblemValue(Run source)
        {
            return (bool)source.GetValue(IsProblemValueProperty);
        }

        public static void SetIsProblemValue(Run source, bool value)
        {
            source.SetValue(IsProblemValueProperty, value.ToBoxedBool());
        }


        #endregion
    }
}

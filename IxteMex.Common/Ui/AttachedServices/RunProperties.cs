/*
 * Attaches a kitchen product status and a problem flag to text Run elements, so that styles or
 * code can read them for each run.
 */
using System.Windows;
using System.Windows.Documents;
using IxteMex.Common.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Common.Ui.AttachedServices
{
    // Прикрепленные свойства для "Заметки статуса блюдам на кухне"

    public static class RunProperties
    {
        public static readonly DependencyProperty KitchenProductStatusProperty =
            DependencyProperty.RegisterAttached("KitchenProductStatus", typeof(KitchenProductStatus), typeof(RunProperties));

        /// <summary>
        /// Both pairs of accessors take a Run, which limits XAML use of these properties to Run
        /// elements.
        /// </summary>
        public static KitchenProductStatus GetKitchenProductStatus(Run source)
        {
            return (KitchenProductStatus)source.GetValue(KitchenProductStatusProperty);
        }

        public static void SetKitchenProductStatus(Run source, KitchenProductStatus value)
        {
            source.SetValue(KitchenProductStatusProperty, value);
        }

        /// <summary>
        /// Registered without metadata, so a Run on which the flag was never set reads false.
        /// </summary>
        public static readonly DependencyProperty IsProblemValueProperty =
            DependencyProperty.RegisterAttached("IsProblemValue", typeof(bool), typeof(RunProperties));

        public static bool GetIsProblemValue(Run source)
        {
            return (bool)source.GetValue(IsProblemValueProperty);
        }

        public static void SetIsProblemValue(Run source, bool value)
        {
            source.SetValue(IsProblemValueProperty, value.ToBoxedBool());
        }
    }
}

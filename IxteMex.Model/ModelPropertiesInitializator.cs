/*
 * Maps seven model-property interfaces to their implementations in the shared DiHelper container,
 * so each implementation can be resolved by its interface. The method is meant to run once per
 * process.
 */
using System;

using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Model.Combos;
using IxteMex.Model.Deliveries;
using IxteMex.Model.ValueInput;

namespace IxteMex.Model
{
    public static class ModelPropertiesInitializator
    {
        private static bool initialized;

        public static void Initialize()
        {
            // A second call throws instead of registering the same mappings again.
            if (initialized)
            {
                throw new InvalidOperationException("ModelPropertiesInitializator already initialized");
            }

            DiHelper.Container.RegisterType(typeof(IOrderModelProperties), typeof(OrderModelProperties));
            DiHelper.Container.RegisterType(typeof(IOrderItemModelProperties), typeof(OrderItemModelProperties));
            DiHelper.Container.RegisterType(typeof(IOrderItemWithChildrenModelBaseProperties), typeof(OrderItemWithChildrenModelBaseProperties));
            DiHelper.Container.RegisterType(typeof(ICustomerModelProperties), typeof(CustomerModelProperties));
            DiHelper.Container.RegisterType(typeof(IComboEditModelProperties), typeof(ComboEditModelProperties));
            DiHelper.Container.RegisterType(typeof(IDeliveryModelProperties), typeof(DeliveryModelProperties));
            DiHelper.Container.RegisterType(typeof(IBaseValueInputModelProperties), typeof(BaseValueInputModelProperties));

            // Set only after every registration has returned; if one throws, the flag stays false
            // and a later call repeats the earlier registrations.
            initialized = true;
        }
    }
}

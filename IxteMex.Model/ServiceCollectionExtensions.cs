/*
 * Registers model services with the Microsoft dependency injection container through two chainable
 * IServiceCollection extension methods. One makes both model factory interfaces resolve to one
 * shared singleton. The other registers the property services for orders, order items, customers,
 * combos, deliveries and value input as singletons.
 */
using Microsoft.Extensions.DependencyInjection;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Model.Combos;
using IxteMex.Model.Deliveries;
using IxteMex.Model.ValueInput;

namespace IxteMex.Model
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Регистрация фабрики моделей
        /// </summary>
        /// <param name="services"></param>
        /// <returns></returns>
        public static IServiceCollection RegisterModelFactory(this IServiceCollection services)
        {
            // The API interface is resolved by casting the IModelFactory singleton, so both
            // interfaces share one instance per provider. Resolving throws InvalidCastException if
            // ModelFactory does not implement IModelFactoryForApi.
            return services.AddSingleton<IModelFactory, ModelFactory>().AddSingleton(provider => (IModelFactoryForApi)provider.GetService<IModelFactory>());
        }

        /// <summary>
        /// Общая регистрация моделей.
        /// </summary>
        /// <param name="services"></param>
        /// <returns></returns>
        public static IServiceCollection RegisterModels(this IServiceCollection services)
        {
            // Calling this twice adds duplicate registrations. A single resolve then returns the
            // last one, while GetServices returns both.
            return services
                .AddSingleton<IOrderModelProperties, OrderModelProperties>()
                .AddSingleton<IOrderItemModelProperties, OrderItemModelProperties>()
                .AddSingleton<IOrderItemWithChildrenModelBaseProperties, OrderItemWithChildrenModelBaseProperties>()
                .AddSingleton<ICustomerModelProperties, CustomerModelProperties>()
                .AddSingleton<IComboEditModelProperties, ComboEditModelProperties>()
                .AddSingleton<IDeliveryModelProperties, DeliveryModelProperties>()
                .AddSingleton<IBaseValueInputModelProperties, BaseValueInputModelProperties>();
        }
    }
}

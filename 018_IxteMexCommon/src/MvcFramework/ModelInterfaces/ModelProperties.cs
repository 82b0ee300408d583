/*
 * Gives global access to single, process-wide instances of seven model property interfaces, each
 * resolved from the Unity container returned by UnityHelper.GetFactoryContainer. Every getter
 * follows the same lazy pattern. It checks its own static field and resolves the interface through
 * the container only while that field is null. It then stores the result and returns the stored
 * object on every later call. The getters share no state with each other, so they can be called in
 * any order, but the container must already hold a registration for an interface by the time its
 * getter is first called.
 */
using Unity;
using Brarovo.Framework.Common;
using IxteMex.Common.MVCFramework.ModelInterfaces.Combos;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
  public static class ModelProperties
  {
    private static IOrderModelProperties orderModel;
    /// <summary>
    /// Once cached, the same object is returned even if the container's registration for
    /// IOrderModelProperties is later replaced; the other six getters behave the same way.
    /// </summary>
    public static IOrderModelProperties GetOrder()
    {
      if (orderModel == null)
      {
        orderModel = UnityHelper.GetFactoryContainer().Resolve<IOrderModelProperties>();
      }

      return orderModel;
    }

    private static IOrderItemModelProperties orderItemModel;
    public static IOrderItemModelProperties GetOrderItem()
    {
      if (orderItemModel == null)
      {
        orderItemModel = UnityHelper.GetFactoryContainer().Resolve<IOrderItemModelProperties>();
      }

      return orderItemModel;
    }

    private static IOrderItemWithChildrenModelBaseProperties orderItemWithChildrenModelBase;
    public static IOrderItemWithChildrenModelBaseProperties GetOrderItemWithChildrenModelBase()
    {
      if (orderItemWithChildrenModelBase == null)
      {
        orderItemWithChildrenModelBase = UnityHelper.GetFactoryContainer().Resolve<IOrderItemWithChildrenModelBaseProperties>();
      }

      return orderItemWithChildrenModelBase;
    }

    private static ICustomerModelProperties customerModel;
    public static ICustomerModelProperties GetCustomer()
    {
      if (customerModel == null)
      {
        customerModel = UnityHelper.GetFactoryContainer().Resolve<ICustomerModelProperties>();
      }

      return customerModel;
    }

    private static IComboEditModelProperties comboEditModel;
    public static IComboEditModelProperties GetComboEdit()
    {
      if (comboEditModel == null)
      {
        comboEditModel = UnityHelper.GetFactoryContainer().Resolve<IComboEditModelProperties>();
      }

      return comboEditModel;
    }

    private static IDeliveryModelProperties deliveryModel;
    public static IDeliveryModelProperties GetDelivery()
    {
      if (deliveryModel == null)
      {
        deliveryModel = UnityHelper.GetFactoryContainer().Resolve<IDeliveryModelProperties>();
      }

      return deliveryModel;
    }

    private static IBaseValueInputModelProperties baseValueInputModel;
    public static IBaseValueInputModelProperties GetBaseValueInput()
    {
      if (baseValueInputModel == null)
      {
        baseValueInputModel = UnityHelper.GetFactoryContainer().Resolve<IBaseValueInputModelProperties>();
      }

      return baseValueInputModel;
    }
  }
}

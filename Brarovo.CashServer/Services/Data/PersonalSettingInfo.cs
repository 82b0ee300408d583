/*
 * An immutable pair of a user's start page and orders view mode, compared by value. The public
 * constructor sets both properties, and the private one leaves the enum defaults for
 * serialization. Equals, GetHashCode and the operators all depend only on these two values, so
 * equal settings give equal hashes.
 */
using System;
using Brarovo.CashServer.Services.Config;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Информация о настройке пользователя.
    /// </summary>
    public sealed class PersonalSettingInfo : IEquatable<PersonalSettingInfo>
    {
        /// <summary>
        /// Стартовая страница пользователя.
        /// </summary>
        public UserStartPage StartPage { get; private set; }

        /// <summary>
        /// Пресетный вид заказов.
        /// </summary>
        public OrdersViewMode OrdersView { get; private set; }

        /// <summary>
        /// Для сериализации.
        /// </summary>
        private PersonalSettingInfo() { }

        /// <summary>
        /// Создает новый экземпляр <see cref="PersonalSettingInfo"/>.
        /// </summary>
        /// <param name="startPage">Стартовая страница пользователя.</param>
        /// <param name="ordersView">Пресетный вид заказов.</param>
        public PersonalSettingInfo(UserStartPage startPage, OrdersViewMode ordersView)
        {
            StartPage = startPage;
            OrdersView = ordersView;
        }

        public bool Equals(PersonalSettingInfo other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Both enum values must match. Reference identity is only a shortcut.
            return StartPage == other.StartPage && OrdersView == other.OrdersView;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as PersonalSettingInfo);
        }

        public override int GetHashCode()
        {
            // The hash multiplies the start page's underlying value by 397 and XORs in the view
            // mode. For example, values 1 and 2 give 397 ^ 2 = 399.
            return ((int)StartPage * 397) ^ (int)OrdersView;
        }

        public static bool operator ==(PersonalSettingInfo left, PersonalSettingInfo right)
        {
            // The static object.Equals returns true for two nulls and false for one null before it
            // calls the override.
            return Equals(left, right);
        }

        public static bool operator !=(PersonalSettingInfo left, PersonalSettingInfo right)
        {
            return !Equals(left, right);
        }
    }
}

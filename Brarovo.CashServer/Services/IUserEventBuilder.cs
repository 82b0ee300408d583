using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Интерфейс для создания и заполнения события журнала.
    /// </summary>
    public interface IUserEventBuilder
    {
        /// <summary>
        /// Сохраняет событие в базу.
        /// </summary>
        void SaveEvent();

        /// <summary>
        /// Заполняет атрибут события.
        /// </summary>
        /// <param name="name">Название атрибута.</param>
        /// <param name="value">Значение атрибута.</param>
        /// <returns>Текущий экземпляр для возможности создания цепочки методов.</returns>
        IUserEventBuilder SetAttribute(string name, string value);

        /// <summary>
        /// Заполняет атрибут события.
        /// </summary>
        /// <param name="name">Название атрибута.</param>
        /// <param name="value">Значение атрибута.</param>
        /// <returns>Текущий экземпляр для возможности создания цепочки методов.</returns>
        IUserEventBuilder SetAttribute(string name, decimal value);

        /// <summary>
        /// Заполняет атрибут события.
        /// </summary>
        /// <param name="name">Название атрибута.</param>
        /// <param name="value">Значение атрибута.</param>
        /// <returns>Текущий экземпляр для возможности создания цепочки методов.</returns>
        IUserEventBuilder SetAttribute(string name, Guid value);

        /// <summary>
        /// Заполняет атрибут события.
        /// </summary>
        /// <param name="name">Название атрибута.</param>
        /// <param name="value">Значение атрибута.</param>
        /// <returns>Текущий экземпляр для возможности создания цепочки методов.</returns>
        IUserEventBuilder SetAttribute(string name, bool value);

        /// <summary>
        /// Заполняет атрибут события.
        /// </summary>
        /// <param name="name">Название атрибута.</param>
        /// <param name="value">Значение атрибута.</param>
        /// <returns>Текущий экземпляр для возможности создания цепочки методов.</returns>
        IUserEventBuilder SetAttribute(string name, bool? value);

        /// <summary>
        /// Заполняет атрибут события.
        /// </summary>
        /// <param name="name">Название атрибута.</param>
        /// <param name="value">Значение атрибута.</param>
        /// <returns>Текущий экземпляр для возможности создания цепочки методов.</returns>
        IUserEventBuilder SetAttribute(string name, DateTime value);

        /// <summary>
        /// Заполняет атрибут события.
        /// </summary>
        /// <param name="name">Название атрибута.</param>
        /// <param name="value">Значение атрибута.</param>
        /// <returns>Текущий экземпляр для возможности создания цепочки методов.</returns>
        IUserEventBuilder SetAttribute(string name, DateTime? value);

        /// <summary>
        /// Заполняет атрибут события.
        /// </summary>
        /// <param name="name">Название атрибута.</param>
        /// <param name="rootEntity">Значение атрибута.</param>
        /// <returns>Текущий экземпляр для возможности создания цепочки методов.</returns>
        IUserEventBuilder SetAttribute(string name, IRootEntity rootEntity);

        /// <summary>
        /// Заполняет атрибут события.
        /// </summary>
        /// <param name="name">Название атрибута.</param>
        /// <param name="commonEntity">Значение атрибута.</param>
        /// <returns>Текущий экземпляр для возможности создания цепочки методов.</returns>
        IUserEventBuilder SetAttribute(string name, ICommonEntityData commonEntity);

        /// <summary>
        /// Заполняет атрибут события.
        /// </summary>
        /// <param name="name">Название атрибута.</param>
        /// <param name="user">Значение атрибута.</param>
        /// <returns>Текущий экземпляр для возможности создания цепочки методов.</returns>
        IUserEventBuilder SetAttribute(string name, User user);
    }
}

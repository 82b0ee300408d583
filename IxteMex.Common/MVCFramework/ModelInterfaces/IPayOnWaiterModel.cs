using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Модель окна попапа заранее оплаченных блюд
    /// </summary>
    public interface IPayOnWaiterModel : IPrepayModelBase, IDisposable
    {
        /// <summary>
        /// Возвращает информацию о прошедшей оплате
        /// </summary>
        string InfoText         { get; }


    }
}

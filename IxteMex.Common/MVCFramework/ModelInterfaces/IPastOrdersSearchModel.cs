using System;
using Brarovo.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Charts;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Модель экрана поиска документов прошлых дат.
    /// </summary>
    public interface IPastOrdersSearchModel : IDisposable
    {
        /// <summary>
        /// Модель ввода номера документа для поиска.
        /// </summary>
        INumberValueInputModel InputModel { get; }
    }
}

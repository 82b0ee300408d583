using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
    /// <summary>
    /// One product group step of the combo.
    /// </summary>
    public interface IComboGroupModel : IComboBuilderStepModel
    {
        /// <summary>
        /// Id-ентификатор группы блюд
        /// </summary>
        Guid Id { get; }
        /// <summary>
        /// Имя группы блюд из спецификации
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Порядковый номер группы блюде в спецификации
        /// </summary>
        int Order { get; }
        /// <summary>
        /// Все товары в группе добавлены. Не смотря на это он может быть изменён или заменён другими товарами
        /// </summary>
        bool EditCompleted { get; set; }
        /// <summary>
        /// Спецификация, соответствует .Id
        /// </summary>
        ComboGroup GroupSpecification { get; }
    }
}

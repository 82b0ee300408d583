using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Шаг комбо.
    /// </summary>
    public interface IComboStep : IServerEntity
    {
        /// <summary>
        /// Имя.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Позиция или порядок.
        /// </summary>
        int Position { get; }
        
        /// <summary>
        /// Основная группа (один из шагов, от которого зависит цена комбо)
        /// </summary>
        bool IsMainGroup { get; }
        
        /// <summary>
        /// Можно пропустить шаг
        /// </summary>
        bool CanSkipStep { get; }

        /// <summary>
        /// Позиции, которые добавляются в заказ при совершении этого шага.
        /// </summary>
        IReadOnlyCollection<IComboStepItem> Items { get; }
    }
}

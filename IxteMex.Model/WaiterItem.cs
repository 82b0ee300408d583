using IxteMex.Common.Ui.Core.Collections;

using Brarovo.CashServer.Services.Data;

// ReSharper disable once CheckNamespace
namespace IxteMex.Model {
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    using Brarovo.Data;

    using Brarovo.CashServer.Services.Extensions;
    
    using Common.Ui.MvcFramework;
    using Common.Ui.MvcFramework.ModelInterfaces;

    /// <summary>
    /// Базовый класс, отображаемый в модели нормализации долгов официантов.
    /// </summary>
    public abstract class WaiterItem : DisposableModelBase<WaiterItem>, IWaiterItem {
        #region Public properties

        /// <summary>
        /// Получить список элементов дочерних элементов.
        /// </summary>
        public abstract IReadOnlyList<IWaiterItem> Children { get; }

        /// <summary>
        /// Получить признак есть ли у этого элемента дочерние элементы.
        /// </summary>
        public abstract bool HasChildren { get; }

        /// <summary>
        /// Получить признак необходимости включить в линейный список.
        /// </summary>
        /// <remarks>
        /// Если данный элемент не попадет в линейный список (null) то сам элемент будет возвращен в <see cref="ILinearizableModel{TItem}.LinearList"/>
        /// Если же содержит дочерние элементы и этот элемент не попадет в линейный список то его дочерние элементы добавятся в <see cref="ILinearizableModel{TItem}.LinearList"/> 
        /// </remarks>
        public abstract bool IncludeInLinearList { get; }

        #endregion
    }
}

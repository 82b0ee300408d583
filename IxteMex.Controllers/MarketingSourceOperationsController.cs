using System;
using Brarovo.Framework.ObjectJuggler.Ui;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Search;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.MarketingSources;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.MarketingSources.Events;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Common.Ui;
using Brarovo.Framework.Common.Operations;

namespace IxteMex.Controllers
{
	/// <summary>
    /// <para>Контроллер, предоставляющий возможность пользователям выбирать и устанавливать маркетинговый источник для заказа.</para>
    /// </summary>
    public sealed class MarketingSourceOperationsController : OperationsController, IMarketingSourceOperationsController
    {
        /// <summary>
        /// Built once and frozen, then shared by every search; it matches on the name only.
        /// </summary>
        private static readonly SearchAlgorithm<IMarketingSource> searchAlgorithm = 
            new SearchAlgorithm<IMarketingSource>()
            .AddProperty(o => o.Name, mode: PropertySearchMode.Default)
            .Freeze();

        /// <summary>
        /// Предоставить пользователю выполнить поиск подходящего маркетингового источника среди доступных в системе.
        /// </summary>
        /// <param name="initiallySelectedSource">Маркетинговый источник, который должен быть выбран при открытии диалога выбора по умолчанию. 
        /// Может быть <see langword="null"/>, если ни один маркетинговый источник изначально не выбран.</param>
        /// <returns>Кортеж, содержащий в свойстве <see cref="Pair{T1,T2}.Item1"/> информацию об успешности выполнения операции поиска и выбора маркетингового источника: <see langword="true"/>,
        /// если пользователь выполнил поиск и выбрал маркетинговый источник, и <see langword="false"/>, если пользователь прекратил процесс выбора. Если поиск и выбор были 
        /// успешно выполнены, то <see cref="Pair{T1,T2}.Item2"/> вернет ссылку на выбранный маркетинговый источник, иначе <see cref="Pair{T1,T2}.Item2"/> вернет <see langword="null"/>.</returns>
        public Pair<bool, IMarketingSource> Search(IMarketingSource initiallySelectedSource)
        {
            // Deleted sources are never offered. The third argument returns null for any typed
            // text.
            var result = ViewManager.ShowMarketingSourceSearchPopup(
                Services.ServerEntities.GetAllNotDeleted<IMarketingSource>(),
                searchAlgorithm,
                searchStr => null,
                initiallySelectedSource);
            // A null result means the cashier cancelled; the pair is then (false, null), not the
            // previous selection.
            return result != null
                ? new Pair<bool, IMarketingSource>(true, result.Object)
                : new Pair<bool, IMarketingSource>(false, null);
        }
	}
}

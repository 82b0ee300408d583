/*
 * Keeps the ЕГАИС product data, the product to alcCode mappings and the mark data in the entity
 * storage, together with the revision numbers the service currently holds. Init must run first: it
 * loads the stored revisions and subscribes to department changes, so that stored mark data is
 * dropped and its revision reset to -1 when the ЕГАИС settings are removed or their set of
 * FsRarIds changes. All reads and writes of the storage and the settings field run under one lock,
 * so a settings change cannot interleave with an insert. Dispose ends the subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.MVCFramework;
using EgaisProductInfo = Brarovo.CashServer.Data.EgaisProductInfo;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис для работы с ЕГАИС.
    /// </summary>
    internal sealed class EgaisProductsService : ServiceBase, IEgaisProductsService, IInitable, IDisposable
    {
        /// <summary>
        /// Настройки для работы с ЕГАИС.
        /// </summary>
        [CanBeNull]
        private IEgaisSettings egaisSettings;

        /// <summary>
        /// Объект только для чтения, который обеспечивает синхронизированный доступ к EgaisProductsService.
        /// </summary>
        private readonly object syncObj = new object();

        /// <summary>
        /// Подписатель.
        /// </summary>
        [CanBeNull]
        private IDisposable subscription;

        #region Constructor

        public EgaisProductsService() : base(null) { }

        #endregion

        #region Init

        /// <summary>
        /// Settings are read before the subscription starts so that the first change event is
        /// compared against the current department settings.
        /// </summary>
        public void Init()
        {
            egaisSettings = Services.Config.RestarauntDepartment.EgaisSettings;
            subscription = Brarovo.CashServer.Services.Data.ServerEntityChanged<IDepartment>.Observable
              .Select(e => e.Entity.EgaisSettings)
              .Subscribe(OnEgaisSettingsChanged);

            lock (syncObj)
            {
                var entitiesVersion = Storage.GetEntitiesVersion();
                if (entitiesVersion != null)
                {
                    EgaisProductsInfoRevision = entitiesVersion.EgaisEntitiesRevision;
                    EgaisProductsInfoDateTo = entitiesVersion.EgaisEntitiesDateTo;
                    EgaisMarksInfoRevision = entitiesVersion.EgaisMarksRevision;
                }
                else
                {
                    // With no stored version record the product and mark revisions become -1 and
                    // the date becomes the server's minimum date.
                    EgaisProductsInfoRevision = -1;
                    EgaisProductsInfoDateTo = DateTimeServerConstants.MIN_DATE.DateTime;
                    EgaisMarksInfoRevision = -1;
                }
            }
        }

        private void OnEgaisSettingsChanged([CanBeNull] IEgaisSettings newSettings)
        {
            // The old settings are captured, and the marks possibly deleted, before the field is
            // replaced, all under the same lock as the insert methods.
            lock (syncObj)
            {
                var oldSettings = egaisSettings;
                if (ShouldDeleteEgaisMarksInfo(oldSettings, newSettings))
                {
                    Log.InfoFormat(
                        "Egais settings change. Delete update egais marks info. New fsRarIds: {0}.",
                        newSettings != null
                        ? newSettings.Settings.Select(s => s.FsRarId).JoinWithComma()
                        : "null");

                    DeleteEgaisMarksInfo();
                }
                egaisSettings = newSettings;
            }
        }

        /// <summary>
        /// Decision table: new null deletes only if old existed; old null and new present keeps;
        /// both present deletes when the distinct FsRarId sets differ, e.g. old {A, A, B} against
        /// new {B, A} keeps, against new {A, C} deletes.
        /// </summary>
        private static bool ShouldDeleteEgaisMarksInfo([CanBeNull] IEgaisSettings oldSettings, [CanBeNull] IEgaisSettings newSettings)
        {
            // Был выключен. Не удаляем.
            if (newSettings == null)
            {
                // Удалили. Mark Info стало не из чего проверять.
                return oldSettings != null;
            }
            // Появились настройки и не было. Не удаляем.
            if (oldSettings == null)
            {
                return false;
            }

            var newFsRarIds = newSettings.Settings.Select(s => s.FsRarId).Distinct().ToList();
            var oldFsRarIds = oldSettings.Settings.Select(s => s.FsRarId).Distinct().ToList();
            // Уникальные настройки не изменились. Не удаляем.
            return !newFsRarIds.SetEqual(oldFsRarIds);
        }

        public void Dispose()
        {
            // Null when Init was never called.
            if (subscription != null)
            {
                subscription.Dispose();
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Ревизия актуальной для сервиса информации о продуктах ЕГАИС.
        /// </summary>
        public int EgaisProductsInfoRevision { get; private set; }

        /// <summary>
        /// Дата на которую актуальна информации о продуктах ЕГАИС.
        /// </summary>
        public DateTime? EgaisProductsInfoDateTo { get; private set; }

        /// <summary>
        /// Ревизия актуальной для сервиса информации о марках продукции ЕГАИС.
        /// </summary>
        public int EgaisMarksInfoRevision { get; private set; }

        #endregion

        [CanBeNull]
        public IEgaisProductInfo GetEgaisProductsInfo(string alcCode)
        {
            lock (syncObj)
            {
                return Storage.GetEgaisProductsInfo(alcCode);
            }
        }

        [CanBeNull]
        public IReadOnlyList<IEgaisMarkInfo> GetEgaisMarkInfo(string markSigned, string fsRarIdOrganization)
        {
            lock (syncObj)
            {
                return Storage.GetEgaisMarkInfo(markSigned, fsRarIdOrganization);
            }
        }

        public IReadOnlyList<IEgaisMarkInfo> GetEgaisMarkInfo(string markSigned)
        {
            lock (syncObj)
            {
                return Storage.GetEgaisMarkInfo(markSigned);
            }
        }

        [NotNull]
        public IReadOnlyList<IProduct> GetProductsByAlcCode(string alcCode)
        {
            lock (syncObj)
            {
                return Storage.GetProductsByAlcCode(alcCode);
            }
        }

        [NotNull]
        public IReadOnlyCollection<string> GetAlcCodesByProduct(Guid productId)
        {
            lock (syncObj)
            {
                return Storage.GetAlcCodesByProduct(productId);
            }
        }

        public void InsertOrUpdateEgaisProductsInfo(
            [NotNull] ICollection<EgaisProductEntity> egaisProducts, 
            [NotNull] IReadOnlyDictionary<Guid, HashSet<string>> alcCodeByProduct, 
            int revision,
            DateTime? dateTo)
        {
            if (egaisProducts == null)
            {
                throw new ArgumentNullException(nameof(egaisProducts));
            }
            if (alcCodeByProduct == null)
            {
                throw new ArgumentNullException(nameof(alcCodeByProduct));
            }
            // One of the two inputs may be empty, but not both.
            if (egaisProducts.IsEmpty() && alcCodeByProduct.IsEmpty())
            {
                throw new ArgumentException("egaisProducts and alcCodeByProduct are empty");
            }

            lock (syncObj)
            {
                // Кол-во подходящих по условию может отличаться. Обрабатываем два отдельных списка для продуктов и их мапинга alcCode

                var products = egaisProducts
                    .Where(egaisProduct => egaisProduct.ProductInfoV2 != null)
                    .Select(egaisProduct
                        => new EgaisProductInfo(egaisProduct.AlcCode, egaisProduct.FullName, egaisProduct.ProductInfoV2.Capacity, egaisProduct.ProductInfoV2.Packed))
                    .ToList().AsReadOnly();

                // Flattens the dictionary into one mapping per product and alcCode, e.g. {P1: {a,
                // b}, P2: {c}} gives three mappings.
                var mappings = alcCodeByProduct
                    .SelectMany(alcCodesByProductId =>
                                alcCodesByProductId.Value,
                                    (alcCodesByProductId, alcCode)
                                    => new EgaisProductMapping(alcCodesByProductId.Key, alcCode))
                    .ToList().AsReadOnly();

                Storage.InsertOrUpdateEgaisProductsInfo(products, mappings, revision, dateTo);

                // The revision and date are updated only after the storage call returns, so a
                // failed write leaves them at their old values.
                UpdateEgaisInfoRevisionAndDate(revision, dateTo);
                Log.InfoFormat("Egais products info updated. Count of products: {0}. Count of mappings: {1}.", products.Count, mappings.Count);
            }
        }

        public void InsertOrUpdateEgaisMarksInfo([NotNull] IList<EgaisMarkState> egaisMarkStates, int revision)
        {
            if (egaisMarkStates == null)
            {
                throw new ArgumentNullException(nameof(egaisMarkStates));
            }
            // An empty list is rejected, so this method cannot clear the marks;
            // DeleteEgaisMarksInfo does that.
            if (egaisMarkStates.IsEmpty())
            {
                throw new ArgumentException("egaisMarkStates are empty");
            }

            lock (syncObj)
            {
                var markInfos = egaisMarkStates
                    .Select(egaisMarkState 
                        => new EgaisMarkInfo(egaisMarkState))
                    .ToList().AsReadOnly();

                Storage.InsertOrUpdateEgaisMarksInfo(markInfos, revision);
                // As with products, the revision changes only after the storage call succeeds.
                UpdateEgaisMarksInfoRevision(revision);
                Log.InfoFormat("Egais marks info updated. Count of marks: {0}.", markInfos.Count);
            }
        }

        /// <summary>
        /// Called only from OnEgaisSettingsChanged while syncObj is held; resetting the revision to
        /// -1 matches the value Init uses when nothing is stored.
        /// </summary>
        private void DeleteEgaisMarksInfo()
        {
            Storage.DeleteEgaisMarksInfo();
            UpdateEgaisMarksInfoRevision(-1);
            Log.Info("Egais marks info deleted.");
        }

        private void UpdateEgaisInfoRevisionAndDate(int revision, DateTime? dateTo)
        {
            EgaisProductsInfoRevision = revision;
            EgaisProductsInfoDateTo = dateTo;

            Log.InfoFormat(
                "Egais revision updated. Current revision: {0} and date: {1}",
                revision, dateTo);
        }

        private void UpdateEgaisMarksInfoRevision(int revision)
        {
            EgaisMarksInfoRevision = revision;
            Log.InfoFormat("Egais marks revision updated. Current revision: {0} ", revision);
        }

        /// <summary>
        /// Casts the registered entities manager to the concrete EntitiesManager, so any other
        /// implementation makes every storage call throw InvalidCastException.
        /// </summary>
        private static EntitiesStorage Storage => ((EntitiesManager)Services.EntitiesManager).Storage;
    }
}

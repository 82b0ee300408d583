using System;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Cooking place type; the name reads through a localizable string, so conversion must run
    /// before Name is used.
    /// </summary>
    [ServerRootEntity]
    public sealed class CookingPlaceType : ServerEntity, IRmsAssignable<Brarovo.Data.CookingPlaceType>, IRmsCompatible<Brarovo.Data.CookingPlaceType>, ICookingPlaceType
    {
        #region Fields

        private LocalizableString name;

        #endregion

        #region Properties

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name => name.Value;

        /// <summary>
        /// Параметры времени приготовления
        /// </summary>
        public CookingTimeStandard CookingTime { get; private set; }

        /// <summary>
        /// Исполнитель заказа на этой кухонной зоне
        /// </summary>
        public IUser Committent { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Конвертация в объект типа <see cref="Brarovo.Data.CookingPlaceType"/>, пригодный для передачи в шаблоны печати RMS.
        /// </summary>
        /// <returns>Конвертированный объект</returns>
        public Brarovo.Data.CookingPlaceType ConvertTo()
        {
            // Only common persisted fields and the name are carried back; cooking times and
            // committent are not.
            var result = this.CreatePersistedEntityWithCommonFields<Brarovo.Data.CookingPlaceType>();

            result.NameLocal = Name;

            return result;
        }

        /// <summary>
        /// Конвертация из объекта типа <see cref="Brarovo.Data.CookingPlaceType"/>, полученного из RMS.
        /// </summary>
        /// <param name="source">Исходный объект</param>
        /// <param name="cache">Десериализационный кэш сущностей CashServer по их идентификаторам</param>
        public void ConvertFrom(Brarovo.Data.CookingPlaceType source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);

            name = LocalizableString.FromLocalizableValue(source.Name);
            // Both default and peak cooking times arrive in milliseconds, e.g. 900000 becomes
            // fifteen minutes.
            CookingTime = new CookingTimeStandard(TimeSpan.FromMilliseconds(source.DefaultCookingTimeMillis), TimeSpan.FromMilliseconds(source.DefaultCookingTimePeakMillis));
            // Committent is optional; null in the source stays null instead of being looked up in
            // the cache.
            Committent = source.Committent == null ? null : cache.GetServerEntityFor<User, Brarovo.Data.User>(source.Committent);
        }
        #endregion
    }
}

using System;
using Brarovo.Framework.Data;

using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Data.Properties;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Денежный ящик привязанный к кассе.1 Касса может иметь несколько денежных ящиков.
    /// </summary>
    public sealed class CashDrawerHolder : ICashDrawerHolder, IEquatable<CashDrawerHolder>
    {
        /// <summary>
        /// Касса, к которой привязан денежный ящик.
        /// </summary>
        [DefaultType(typeof(CashRegister))]
        public ICashRegister CashRegister { get; private set; }

        /// <summary>
        /// Ссылка на денежный ящик.
        /// </summary>
        /// <remarks>
        /// Объект не будет создан в случае Null.
        /// </remarks>
        [DefaultType(typeof(CashDrawer))]
        public ICashDrawer CashDrawer { get; private set; }
        /// <summary>
        /// Ранк денежного ящика (priority).
        /// </summary>
        public int Rank { get; private set; }

        /// <summary>
        /// Имя денежного ящика.
        /// </summary>
        public string Name
        {
            get
            {
                return ToString();
            }
        }

        /// <summary>
        /// Создает экземпляр для LINQ.
        /// </summary>
        private CashDrawerHolder() { }

        /// <summary>
        /// Создает экземпляр.
        /// </summary>
        public CashDrawerHolder(Brarovo.Data.CashDrawerHolder source, ICashRegister cashRegister, IDeserializationContext cache)
        {
            // Only the register is checked; the source and the context are used without null
            // checks.
            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            CashRegister = cashRegister;
            // A source without a cash drawer device leaves CashDrawer null, which ToString shows
            // as the internal cash drawer name.
            CashDrawer = cache.GetServerEntityForIfNotNull<CashDrawer, Brarovo.Data.CashDrawerDevice>(source.CashDrawerDevice);
            // Rank is copied as is and is not used in equality or hashing.
            Rank = source.Rank;
        }

        /// <summary>
        /// Определяет, равен ли один денежный ящик (<paramref name="other"/>) другому на основе идентификаторов объектов.
        /// </summary>
        /// <param name="other"> Денежный ящик, который необходимо сравнить с данным экземпляром.</param>
        /// <returns>
        /// true, если переданный объект <paramref name="other"/> равен текущему объекту; в противном случае — false.
        /// </returns>
        public bool Equals(CashDrawerHolder other)
        {
            if (other == null)
            {
                return false;
            }

            // Two holders are equal when they share the register id and either both have no drawer
            // or both drawers have the same id; Rank is ignored.
            return other.CashRegister.Id == CashRegister.Id &&
                   ((other.CashDrawer == null && CashDrawer == null) || (other.CashDrawer != null && CashDrawer != null && other.CashDrawer.Id == CashDrawer.Id));
        }

        /// <summary>
        /// Определяет, равен ли один денежный ящик (<paramref name="obj"/>) другому на основе идентификаторов объектов.
        /// </summary>
        /// <param name="obj">Объект, который необходимо сравнить с данным экземпляром.</param>
        /// <returns>
        /// true, если переданный объект <paramref name="obj"/> равен текущему объекту; в противном случае — false.
        /// </returns>
        public override bool Equals(object obj)
        {
            var other = obj as CashDrawerHolder;
            if (other == null)
            {
                return false;
            }

            // This repeats the typed comparison so that both Equals overloads agree.
            return other.CashRegister.Id == CashRegister.Id &&
                   ((other.CashDrawer == null && CashDrawer == null) || (other.CashDrawer != null && CashDrawer != null && other.CashDrawer.Id == CashDrawer.Id));
        }

        /// <summary>
        /// Возвращает хэш-код объекта.
        /// </summary>
        /// <returns>
        /// Хэш-код объекта.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses the objects' own GetHashCode rather than their ids, so equal holders
            // get equal hashes only if those objects hash consistently with their ids. With no
            // drawer the result is just the register's hash, since zero times 397 xor h gives h.
            return (CashDrawer != null ? CashDrawer.GetHashCode() : 0)*397 ^ CashRegister.GetHashCode();
        }

        /// <summary>
        /// Возвращает строку для денежного ящика.
        /// </summary>
        public override string ToString()
        {
            // Name goes through here too, so a holder with no drawer is named by the resource
            // string.
            if (CashDrawer == null)
            {
                return Resources.InternalCashDrawerName;
            }

            return CashDrawer.FriendlyName;
        }
    }
}

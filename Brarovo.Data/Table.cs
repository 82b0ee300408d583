/*
 * A persisted root entity with a localizable name for a restaurant table. It holds a table number,
 * a list of seat numbers, a separate seat count, time-pay and petrol flags, and an optional
 * default product. Places and PlacesNum are stored independently, so nothing here keeps the list
 * length equal to the count.
 */
using System;
using System.Collections.Generic;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("Table"), RootEntity]
    public class Table : LocalizableNamePersistedEntity {

        /// <summary>
        /// Номер стола
        /// </summary>
        private int num;

        /// <summary>
        /// Посадочные места за столом
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<int> places = new List<int>();

        /// <summary>
        /// Количество посадочных мест за столом
        /// </summary>
        private int placesNum;

        /// <summary>
        /// Признак оплаты за время для данного стола
        /// </summary>
        [HasDefaultValue]
        private bool isTimePayTable;

        /// <summary>
        /// Признак топливного стола
        /// </summary>
        [HasDefaultValue]
        private bool isPetrolTable;

        /// <summary>
        /// Позиция заказа по умолчанию для стола
        /// </summary>
        private Product defaultProduct;

        /// <summary>
        /// Marked Obsolete, so C# callers get a compiler warning; num and placesNum stay 0 and
        /// Places stays empty.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public Table()
            : base() {
        }

        /// <summary>
        /// Places is not filled from placesNum; for example, a placesNum of 4 still leaves Places
        /// empty.
        /// </summary>
        public Table(Guid id, LocalizableValue name, int num, int placesNum)
            : base(id, name) {
            this.num = num;
            this.placesNum = placesNum;
        }

        public Table(Guid id, LocalizableValue name)
            : base(id, name) {
        }

        public int Num {
            get { return num; }
            set { this.num = value; }
        }

        /// <summary>
        /// A read-only property over the same list instance, so callers add or remove seats on it
        /// directly; it starts as an empty list.
        /// </summary>
        public List<int> Places {
            get { return places; }
        }

        public int PlacesNum {
            get { return placesNum; }
            set { this.placesNum = value; }
        }

        public bool IsTimePayTable {
            get { return isTimePayTable; }
            set { this.isTimePayTable = value; }
        }

        public bool IsPetrolTable {
            get { return isPetrolTable; }
            set { this.isPetrolTable = value; }
        }

        /// <summary>
        /// This may be null, and no check is made.
        /// </summary>
        public Product DefaultProduct {
            get { return defaultProduct; }
            set { this.defaultProduct = value; }
        }
    }
}

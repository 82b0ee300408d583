using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
using System;
using System.Collections.Generic;
namespace Brarovo.Data {
    /// <summary>
    /// Диапазон номеров домов в зоне доставки
    /// </summary>

    [DataClass("HousesRange")]
    public class HousesRange : Brarovo.Common.Services.DeliveryServices.Restrictions.IHousesRange {
        /// <summary>
        /// PostInit для создания
        /// </summary>

        protected HousesRange() : base() {}

        /// <summary>
        /// Создать диапазон домов для зоны доставки
        /// </summary>
        /// <param name="type"> Тип диапазона </param>
        /// <param name="startingNumber"> Начальный номер дома </param>
        /// <param name="maxNumber"> Конечный номер дома </param>
        /// <param name="isUnlimitedRange"> Диапазон не ограничен </param>
        public HousesRange(HousesRangeType type, int startingNumber, int maxNumber, bool isUnlimitedRange) {
            // SpecificNumbers is not set by this constructor, so it stays null even when type is
            // SPECIFIC_NUMBERS.
            this.type = type;
            this.startingNumber = startingNumber;
            this.maxNumber = maxNumber;
            this.isUnlimitedRange = isUnlimitedRange;
        }

        private HousesRangeType type;
        /// <summary>
        /// Тип диапазона
        /// </summary>

        public HousesRangeType Type {
            get {
                return type;
            }

            set {
                this.type = value;
            }
        }

        /// <summary>
        /// House numbers are kept as strings, so forms that are not plain integers can be listed;
        /// the list is null until assigned.
        /// </summary>
        private System.Collections.Generic.List<string> specificNumbers;
        /// <summary>
        /// Конкретные номера домов
        /// </summary>

        public System.Collections.Generic.List<string> SpecificNumbers {
            get {
                return specificNumbers;
            }

            set {
                this.specificNumbers = value;
            }
        }

        private int startingNumber;
        /// <summary>
        /// Начальный номер дома
        /// </summary>

        public int StartingNumber {
            get {
                return startingNumber;
            }

            set {
                this.startingNumber = value;
            }
        }

        /// <summary>
        /// Nothing checks that maxNumber is at least startingNumber, or how it relates to
        /// IsUnlimitedRange.
        /// </summary>
        private int maxNumber;
        /// <summary>
        /// Конечный номер дома
        /// </summary>

        public int MaxNumber {
            get {
                return maxNumber;
            }

            set {
                this.maxNumber = value;
            }
        }

        private bool isUnlimitedRange;
        /// <summary>
        /// Диапазон не ограничен
        /// </summary>

        public bool IsUnlimitedRange {
            get {
                return isUnlimitedRange;
            }

            set {
                this.isUnlimitedRange = value;
            }
        }

        IReadOnlyList<string> Brarovo.Common.Services.DeliveryServices.Restrictions.IHousesRange.SpecificNumbers {
            get {
                return specificNumbers;
            }
        }
    }
}

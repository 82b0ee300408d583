/*
 * Describes an attendance type as a named, localizable entity. It adds a notation, an optional pay
 * coefficient, a colour stored as an int, nullable status and system flags, and a free-text
 * comment. The two public constructors differ only in whether the pay coefficient and colour are
 * supplied. The shorter one leaves payKoeff null and color 0. Only Notation rejects null on
 * assignment; every other property stores whatever it is given.
 */
using System;
using Brarovo.Framework.Attributes.DataContracts;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Тип посещения
    /// </summary>
    [RootEntityAttribute]
    [DataClassAttribute( "AttendanceType" )]
    public class AttendanceType : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// This field is marked not-null, and the Notation setter enforces that with
        /// ArgumentNullException. Both constructors, however, assign the argument straight to the
        /// field without that check.
        /// </summary>
        [NotNullField]
        private LocalizableValue notation;
        /// <summary>
        /// Null means no coefficient was supplied, which is what the three-argument constructor
        /// leaves.
        /// </summary>
        private decimal? payKoeff;
		
		/// <summary>
		/// No constructor touches this field, so it starts as true on every construction path.
		/// </summary>
		[HasDefaultValue]
		private bool? status = true;

        /// <summary>
        /// Likewise starts as false on every construction path, because only the initializer sets
        /// it.
        /// </summary>
        [HasDefaultValue]
        private bool? system = false;

        /// <summary>
        /// Plain int with no range check; it is 0 when the three-argument constructor is used.
        /// </summary>
        private int color;
        private String comment;

        /// <summary>
        /// Leaves every field at its initializer: status true, system false, the rest null or 0.
        /// </summary>
        protected AttendanceType() : base()
        {
        }

        public AttendanceType(
            Guid id,
            LocalizableValue name,
            LocalizableValue notation,
            decimal? payKoeff,
            int color)
            : base(id, name)
        {
            this.notation = notation;
            this.payKoeff = payKoeff;
            this.color = color;
        }

        public AttendanceType(
            Guid id,
            LocalizableValue name,
            LocalizableValue notation)
            : base(id, name)
        {
            this.notation = notation;
        }
        
        /// <summary>
        /// Обозначение
        /// </summary>
        public LocalizableValue Notation
        {
            get
            {
                return notation;
            }
            // Throws before assigning, so a rejected null leaves the previous notation in place.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                notation = value;
            }
        }

        /// <summary>
        /// Коэффициент оплаты
        /// </summary>
        public decimal? PayKoeff
        {
            get
            {
                return payKoeff;
            }
            set
            {
                payKoeff = value;
            }
        }
		
		/// <summary>
		/// Цвет
		/// </summary>
		public int Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

        /// <summary>
        /// Статус записи
        /// </summary>
        public bool? Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }
		
		/// <summary>
		/// Системный тип посещения
		/// </summary>
		public bool? System
		{
			get
			{
				return system;
			}
			set
			{
				system = value;
			}
		}

        /// <summary>
        /// Комментарий
        /// </summary>
        public String Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }
    }
}

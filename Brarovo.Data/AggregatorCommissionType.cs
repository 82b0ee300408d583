using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Schema;
using Brarovo.Common.Localization;
using Brarovo.ServerAPI;

using LinqDataContext=System.Data.Linq.DataContext;
using Brarovo.Data;


namespace Brarovo.Data {
    /// <summary>
    /// Тип комиссии агрегатора
    /// </summary>
    [RootEntity]
    [DataClass("AggregatorCommissionType")]
    public partial class AggregatorCommissionType : LocalizableNamePersistedEntity {
    
        /// <summary>
        /// Optional hook defined in another part of this partial class; if no part implements it,
        /// the compiler drops every call to it.
        /// </summary>
        partial void InitFields();

    
        /// <summary>
        /// Left null by every constructor shown here; callers must assign a set before reading or
        /// adding to it.
        /// </summary>
        private HashSet<DepartmentEntity> departments;


        private OrderType orderType;


        private Account account;


        private string aggregatorTimeZoneId;


        /// <summary>
        /// Also never created by the constructors shown, so Values is null until assigned; check
        /// for null before iterating.
        /// </summary>
        private List<AggregatorCommissionValue> values;


        /// <summary>
        /// A plain bool, so an instance built by the short constructor or the RPC constructor
        /// starts out inactive (false).
        /// </summary>
        private bool active;


        /// <summary>
        /// Обратите внимание, что хотя данный конструктор и является публичным, не рекомендуется
        /// его вызывать из программного кода C#, т.к. он предназначен для RPC-вызовов.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public AggregatorCommissionType()
            : base()
        {
            // Every constructor ends by calling InitFields, so any defaults it sets are applied
            // after the fields above have been assigned.
            this.InitFields();
        }


        /// <summary>
        /// Создает экземпляр класса с данными.
        /// </summary>
        public AggregatorCommissionType(
            Guid id,
            LocalizableValue name,
            OrderType orderType,
            Account account,
            string aggregatorTimeZoneId,
            bool active
        ) : base(id, name) {
            this.orderType = orderType;
            this.account = account;
            this.aggregatorTimeZoneId = aggregatorTimeZoneId;
            this.active = active;
            // Called after the arguments are stored, so an InitFields implementation can read or
            // override them.
            this.InitFields();
        }


        /// <summary>
        /// Создает экземпляр класса с данными, заполняя только обязательные поля.
        /// Необязательные поля устанавливаются в значения по умолчанию.
        /// </summary>
        public AggregatorCommissionType(
            Guid id,
            LocalizableValue name
        ) : base(id, name) {
            this.InitFields();
        }


        /// <summary>
        /// ресторан
        /// </summary>
        public HashSet<DepartmentEntity> Departments{
            get{
                return this.departments;
            }
            set{
                this.departments = value;
            }
        }


        /// <summary>
        /// тип заказа
        /// </summary>
        public OrderType OrderType{
            get{
                return this.orderType;
            }
            set{
                this.orderType = value;
            }
        }


        /// <summary>
        /// счет вычета агрегатора
        /// </summary>
        public Account Account{
            get{
                return this.account;
            }
            set{
                this.account = value;
            }
        }


        /// <summary>
        /// aggregatorTimeZoneId
        /// </summary>
        public string AggregatorTimeZoneId{
            get{
                return this.aggregatorTimeZoneId;
            }
            set{
                this.aggregatorTimeZoneId = value;
            }
        }


        /// <summary>
        /// значения комиссий
        /// </summary>
        public List<AggregatorCommissionValue> Values{
            get{
                return this.values;
            }
            set{
                this.values = value;
            }
        }


        /// <summary>
        /// активен
        /// </summary>
        public Boolean Active{
            get{
                return this.active;
            }
            set{
                this.active = value;
            }
        }
    }
}

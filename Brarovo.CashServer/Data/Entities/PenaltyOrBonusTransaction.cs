/*
 * Penalty or bonus transaction for an employee, stored in the shared FrontDataTransaction table.
 * Besides the base fields, it stores only the id of a penalty-or-bonus type and looks that type up
 * again from ServiceFactory's server entities each time it is needed. The transaction type comes
 * from the given penalty-or-bonus type when there is one, and otherwise from the sign of the sum.
 * Conversion to the RMS PenaltyOrBonusTransaction runs the base WriteFields and then adds the
 * converted penalty-or-bonus type.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.EntityManager;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data.XmlSerialization.Configuration;

namespace Brarovo.CashServer.Data.Entities
{
    [global::LinqToDB.Mapping.TableAttribute(Name = "FrontDataTransaction")]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames",
        MessageId = "bool", Justification = "'bool' is type name")]
    public sealed class PenaltyOrBonusTransaction :
        global::Brarovo.CashServer.Data.CounteragentTransaction,
        global::Brarovo.CashServer.Data.IRmsCompatible<Brarovo.Data.PenaltyOrBonusTransaction>,
        global::Brarovo.CashServer.Services.Data.IPenaltyOrBonusTransaction
    {
        internal const string Code = "PBT";
        
        /// <summary>
        /// FieldName maps the field under the property's name.
        /// </summary>
        [DefineFieldAccess(FieldName = "PenaltyOrBonusTypeId")]
        private Guid? penaltyOrBonusTypeId;

        /// <summary>
        /// The first mapping is the default one; the SQLite one stores the Guid as TEXT and
        /// compares it case-insensitively.
        /// </summary>
        [global::LinqToDB.Mapping.ColumnAttribute(Name = "pb_type_id")]
        [global::LinqToDB.Mapping.ColumnAttribute(Name = "pb_type_id", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? PenaltyOrBonusTypeId
        {
            get { return penaltyOrBonusTypeId; }
            set { penaltyOrBonusTypeId = value; }
        }

        /// <summary>
        /// Only the id is kept. The getter looks the entity up on every access and returns null
        /// when no id is set, and the setter stores value.Id, or null for a null value.
        /// </summary>
        private IPenaltyOrBonusType PenaltyOrBonusType
        {
            get
            {
                if (!penaltyOrBonusTypeId.HasValue)
                    return null;
                else
                    return ServiceFactory.Instance.ServerEntities.Get<PenaltyOrBonusType>(penaltyOrBonusTypeId.Value);
            }
            set { PenaltyOrBonusTypeId = (value != null) ? value.Id : null; }
        }

        public PenaltyOrBonusTransaction()
        {
            EventCode = Code;
        }

        /// <summary>
        /// Posts the sum from the employee's current liabilities (the user as counteragent) to the
        /// salary expense; a penalty is a negative sum. No field of the transaction takes the group.
        /// </summary>
        public PenaltyOrBonusTransaction(DateTime date, IUser user, IGroup group, decimal sum,
            IPenaltyOrBonusType penaltyOrBonusType, IUser cashier, IAuthData auth, Services.Data.ICafeSession session)
            : base(date, user, ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.EmployeeCurrentLiabilities,
                ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.SalaryExpense, sum,
                GetTransactionType(penaltyOrBonusType, sum), session?.Id, session?.Number, cashier, auth, null, null)
        {
            // Runs after the base constructor, so it only records the type id and does not affect
            // the transaction type already passed to the base.
            PenaltyOrBonusType = penaltyOrBonusType;
            EventCode = Code;
        }
        
        /// <summary>
        /// An explicit type always wins, whatever the sum. With no type, a sum of -5 gives PENALTY,
        /// while a sum of 0 or 10 gives BONUS. A null sum also gives BONUS, because the comparison
        /// with 0 is then false.
        /// </summary>
        private static TransactionType GetTransactionType(IPenaltyOrBonusType penaltyOrBonusType,
            decimal? sum)
        {
            if (penaltyOrBonusType != null)
                return penaltyOrBonusType.TransactionType;
            else if (sum < 0)
                return TransactionType.PENALTY;
            else
                return TransactionType.BONUS;
        }

        /// <summary>
        /// Base fields are written for any destination. Only an RMS PenaltyOrBonusTransaction
        /// destination also receives the type; any other destination returns after the base step.
        /// </summary>
        protected override void WriteFields(global::Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);

            var rmsPbTransaction = destination as Brarovo.Data.PenaltyOrBonusTransaction;
            if (rmsPbTransaction == null)
            {
                return;    
            }

            // The cast to the concrete PenaltyOrBonusType matches what the getter returns. When no
            // type id is set, the cast value is null and NullSafeConvertTo yields null.
            rmsPbTransaction.PenaltyOrBonusType = ((PenaltyOrBonusType)PenaltyOrBonusType).NullSafeConvertTo<Brarovo.Data.PenaltyOrBonusType>();
        }

        #region IRmsCompatible<Brarovo.Data.PenaltyOrBonusTransaction> Members

        /// <summary>
        /// Explicit interface implementation that creates the RMS object and fills it with the
        /// overridden WriteFields.
        /// </summary>
        global::Brarovo.Data.PenaltyOrBonusTransaction global::Brarovo.CashServer.Data.IRmsCompatible<Brarovo.Data.PenaltyOrBonusTransaction>.ConvertTo()
        {
            var destination = new Brarovo.Data.PenaltyOrBonusTransaction();
            WriteFields(destination);
            return destination;
        }

        #endregion
    }
}

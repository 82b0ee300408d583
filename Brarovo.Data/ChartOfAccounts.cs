/*
 * Groups the accounts that fill fixed roles in the chart of accounts, such as cash desk, bank,
 * revenue and cost of goods sold, into one object with one Account slot per role. The data
 * constructor fills all 41 slots by position, and the parameterless one leaves them null. Each
 * property reads or replaces its slot without any check, so callers get the account for a role
 * through the matching property.
 */
using System;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Schema;
using Brarovo.Common.Localization;
using Brarovo.ServerAPI;

using LinqDataContext=System.Data.Linq.DataContext;
using Brarovo.Data;


namespace Brarovo.Data {
    /// <summary>
    /// Счета плана счетов
    /// </summary>
    [DataClass("ChartOfAccounts")]
    public partial class ChartOfAccounts {
    
        /// <summary>
        /// Called only by the parameterless constructor. The 41-argument constructor does not call
        /// it, so any setup placed in InitFields is skipped on that path.
        /// </summary>
        partial void InitFields();

    
        /// <summary>
        /// Each slot holds a reference to an Account. No slot is readonly or marked NotNullField,
        /// and nothing stops two roles from pointing at the same Account.
        /// </summary>
        private Account cashAssets;


        /// <summary>
        /// Bank role, a separate slot from cashAssets and cashInTheWay, so each can name a
        /// different account.
        /// </summary>
        private Account bankAssets;


        /// <summary>
        /// Money in transit. cashCollectingToBank below is a separate slot for cash held for the
        /// collector, so the two can differ.
        /// </summary>
        private Account cashInTheWay;


        private Account cashCollectingToBank;


        /// <summary>
        /// Non-cash settlement role, stored apart from creditAccount and receivedCredits.
        /// </summary>
        private Account nonCash;


        private Account creditAccount;


        /// <summary>
        /// Lending side of the loan pair whose borrowing side is cashTakenOnAccount. The two are
        /// set and read independently.
        /// </summary>
        private Account moneyGivenOnAccount;


        private Account cashTakenOnAccount;


        private Account toolsAndEquipment;


        private Account intangibleAssets;


        private Account cashRegistersAccount;


        private Account receivedCredits;


        /// <summary>
        /// Advances paid out. suppliersAdvancePaymentAccount further down is a separate slot with
        /// its own Account.
        /// </summary>
        private Account prepayAccount;


        /// <summary>
        /// Staff roles come in two slots: this one, and employeeCurrentLiabilities for amounts owed
        /// to staff and social insurance.
        /// </summary>
        private Account employeeDeposits;


        private Account employeeCurrentLiabilities;


        /// <summary>
        /// Three supplier slots follow: external suppliers, internal suppliers and advance
        /// payments, each holding its own Account.
        /// </summary>
        private Account suppliersAccount;


        private Account internalSuppliersAccount;


        private Account suppliersAdvancePaymentAccount;


        /// <summary>
        /// Tax slot that pairs with salesNdsAccount at the end of the list. Both are NDS roles but
        /// are stored independently.
        /// </summary>
        private Account ndsAccount;


        /// <summary>
        /// Opening-balance role. capitalInFlow and capitalOutFlow, which follow, are the inflow and
        /// outflow pair for capital.
        /// </summary>
        private Account openingBalance;


        private Account capitalInFlow;


        private Account capitalOutFlow;


        /// <summary>
        /// Revenue is held in three slots (revenue, revenue without discounts, and discounts), each
        /// a separate Account that nothing here keeps consistent with the others.
        /// </summary>
        private Account revenuesAccount;


        private Account revenuesWithoutDiscountsAccount;


        private Account discountsAccount;


        /// <summary>
        /// Income-side slots: other income, inventory surplus and goods received. inventoryShortage
        /// further down is the matching slot for shortages.
        /// </summary>
        private Account otherIncome;


        private Account inventorySurplus;


        private Account revenueIncoming;


        /// <summary>
        /// Slot for dish write-offs with removal, separate from costOfGoodsSold.
        /// </summary>
        private Account removeDishWithWriteoff;


        private Account costOfGoodsSold;


        /// <summary>
        /// Expense slots run from here to otherExpense: low-value goods, salaries, artists,
        /// representation, shortages, amortization and staff meals.
        /// </summary>
        private Account inexpensiveGoods;


        private Account salaryExpense;


        private Account artistsExpense;


        private Account representativeExpense;


        private Account inventoryShortage;


        private Account amortizationExpense;


        private Account employeesFreeFood;


        private Account otherExpense;


        /// <summary>
        /// Amounts owed to the organisation, placed after the expense slots in both the field list
        /// and the constructor's parameters.
        /// </summary>
        private Account clientDeposits;


        private Account costCalculationCorrection;


        /// <summary>
        /// Last slot and last constructor parameter. A new role must be added to the fields, the
        /// constructor parameters, the assignments and a property, or it stays null.
        /// </summary>
        private Account salesNdsAccount;


        /// <summary>
        /// Обратите внимание, что хотя данный конструктор и является публичным, не рекомендуется
        /// его вызывать из программного кода C#, т.к. он предназначен для RPC-вызовов.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ChartOfAccounts()
            : base()
        {
            // All 41 slots stay null after this constructor unless InitFields assigns them, so
            // every property then returns null.
            this.InitFields();
        }


        /// <summary>
        /// Создает экземпляр класса с данными.
        /// </summary>
        public ChartOfAccounts(
            Account cashAssets,
            Account bankAssets,
            Account cashInTheWay,
            Account cashCollectingToBank,
            Account nonCash,
            Account creditAccount,
            Account moneyGivenOnAccount,
            Account cashTakenOnAccount,
            Account toolsAndEquipment,
            Account intangibleAssets,
            Account cashRegistersAccount,
            Account receivedCredits,
            Account prepayAccount,
            Account employeeDeposits,
            Account employeeCurrentLiabilities,
            Account suppliersAccount,
            Account internalSuppliersAccount,
            Account suppliersAdvancePaymentAccount,
            Account ndsAccount,
            Account openingBalance,
            Account capitalInFlow,
            Account capitalOutFlow,
            Account revenuesAccount,
            Account revenuesWithoutDiscountsAccount,
            Account discountsAccount,
            Account otherIncome,
            Account inventorySurplus,
            Account revenueIncoming,
            Account removeDishWithWriteoff,
            Account costOfGoodsSold,
            Account inexpensiveGoods,
            Account salaryExpense,
            Account artistsExpense,
            Account representativeExpense,
            Account inventoryShortage,
            Account amortizationExpense,
            Account employeesFreeFood,
            Account otherExpense,
            Account clientDeposits,
            Account costCalculationCorrection,
            Account salesNdsAccount
        ) {
            // Parameters are positional and all of type Account. Swapping two arguments still
            // compiles and silently files an account under the wrong role. Each argument is copied
            // to the field with the same name.
            this.cashAssets = cashAssets;
            this.bankAssets = bankAssets;
            this.cashInTheWay = cashInTheWay;
            this.cashCollectingToBank = cashCollectingToBank;
            this.nonCash = nonCash;
            this.creditAccount = creditAccount;
            this.moneyGivenOnAccount = moneyGivenOnAccount;
            this.cashTakenOnAccount = cashTakenOnAccount;
            this.toolsAndEquipment = toolsAndEquipment;
            this.intangibleAssets = intangibleAssets;
            this.cashRegistersAccount = cashRegistersAccount;
            this.receivedCredits = receivedCredits;
            this.prepayAccount = prepayAccount;
            this.employeeDeposits = employeeDeposits;
            this.employeeCurrentLiabilities = employeeCurrentLiabilities;
            this.suppliersAccount = suppliersAccount;
            this.internalSuppliersAccount = internalSuppliersAccount;
            this.suppliersAdvancePaymentAccount = suppliersAdvancePaymentAccount;
            // ndsAccount arrives as the 19th argument and salesNdsAccount as the 41st, so the two
            // NDS slots are far apart in a call.
            this.ndsAccount = ndsAccount;
            this.openingBalance = openingBalance;
            this.capitalInFlow = capitalInFlow;
            this.capitalOutFlow = capitalOutFlow;
            this.revenuesAccount = revenuesAccount;
            this.revenuesWithoutDiscountsAccount = revenuesWithoutDiscountsAccount;
            this.discountsAccount = discountsAccount;
            this.otherIncome = otherIncome;
            this.inventorySurplus = inventorySurplus;
            this.revenueIncoming = revenueIncoming;
            this.removeDishWithWriteoff = removeDishWithWriteoff;
            this.costOfGoodsSold = costOfGoodsSold;
            this.inexpensiveGoods = inexpensiveGoods;
            this.salaryExpense = salaryExpense;
            this.artistsExpense = artistsExpense;
            this.representativeExpense = representativeExpense;
            this.inventoryShortage = inventoryShortage;
            this.amortizationExpense = amortizationExpense;
            this.employeesFreeFood = employeesFreeFood;
            this.otherExpense = otherExpense;
            this.clientDeposits = clientDeposits;
            this.costCalculationCorrection = costCalculationCorrection;
            // No argument is checked. A null for any role is stored as is and shows up only when
            // that property is read.
            this.salesNdsAccount = salesNdsAccount;
        }


        /// <summary>
        /// Касса
        /// </summary>
        public Account CashAssets{
            // Returns the stored reference, not a copy, so callers and this chart share one
            // Account object.
            get{
                return this.cashAssets;
            }
            // Like every setter in this class, it replaces the slot with no null check or other
            // validation, unlike the guarded setters of CashFlowCategory.
            set{
                this.cashAssets = value;
            }
        }


        /// <summary>
        /// Счет банка
        /// </summary>
        public Account BankAssets{
            get{
                return this.bankAssets;
            }
            set{
                this.bankAssets = value;
            }
        }


        /// <summary>
        /// в пути
        /// </summary>
        public Account CashInTheWay{
            get{
                return this.cashInTheWay;
            }
            set{
                this.cashInTheWay = value;
            }
        }


        /// <summary>
        /// для сдачи инкассатору
        /// </summary>
        public Account CashCollectingToBank{
            get{
                return this.cashCollectingToBank;
            }
            set{
                this.cashCollectingToBank = value;
            }
        }


        /// <summary>
        /// Безналичный взаиморасчет
        /// </summary>
        public Account NonCash{
            get{
                return this.nonCash;
            }
            set{
                this.nonCash = value;
            }
        }


        /// <summary>
        /// Кредит
        /// </summary>
        public Account CreditAccount{
            get{
                return this.creditAccount;
            }
            set{
                this.creditAccount = value;
            }
        }


        /// <summary>
        /// Выданные займы
        /// </summary>
        public Account MoneyGivenOnAccount{
            get{
                return this.moneyGivenOnAccount;
            }
            set{
                this.moneyGivenOnAccount = value;
            }
        }


        /// <summary>
        /// Полученные займы
        /// </summary>
        public Account CashTakenOnAccount{
            get{
                return this.cashTakenOnAccount;
            }
            set{
                this.cashTakenOnAccount = value;
            }
        }


        /// <summary>
        /// Основные средства
        /// </summary>
        public Account ToolsAndEquipment{
            get{
                return this.toolsAndEquipment;
            }
            set{
                this.toolsAndEquipment = value;
            }
        }


        /// <summary>
        /// Нематериальные активы
        /// </summary>
        public Account IntangibleAssets{
            get{
                return this.intangibleAssets;
            }
            set{
                this.intangibleAssets = value;
            }
        }


        /// <summary>
        /// Счет для расчетов
        /// </summary>
        public Account CashRegistersAccount{
            // Independent of CashAssets; setting one never changes the other.
            get{
                return this.cashRegistersAccount;
            }
            set{
                this.cashRegistersAccount = value;
            }
        }


        /// <summary>
        /// Заемные средства
        /// </summary>
        public Account ReceivedCredits{
            get{
                return this.receivedCredits;
            }
            set{
                this.receivedCredits = value;
            }
        }


        /// <summary>
        /// Выданные авансы
        /// </summary>
        public Account PrepayAccount{
            get{
                return this.prepayAccount;
            }
            set{
                this.prepayAccount = value;
            }
        }


        /// <summary>
        /// Подотчетные лица
        /// </summary>
        public Account EmployeeDeposits{
            get{
                return this.employeeDeposits;
            }
            set{
                this.employeeDeposits = value;
            }
        }


        /// <summary>
        /// Задолженность перед сотрудниками и социального страхования
        /// </summary>
        public Account EmployeeCurrentLiabilities{
            get{
                return this.employeeCurrentLiabilities;
            }
            set{
                this.employeeCurrentLiabilities = value;
            }
        }


        /// <summary>
        /// Расчеты с поставщиками
        /// </summary>
        public Account SuppliersAccount{
            get{
                return this.suppliersAccount;
            }
            set{
                this.suppliersAccount = value;
            }
        }


        /// <summary>
        /// Расчеты с внутренними поставщиками
        /// </summary>
        public Account InternalSuppliersAccount{
            get{
                return this.internalSuppliersAccount;
            }
            set{
                this.internalSuppliersAccount = value;
            }
        }


        /// <summary>
        /// Расчеты по авансам от заказчиков
        /// </summary>
        public Account SuppliersAdvancePaymentAccount{
            get{
                return this.suppliersAdvancePaymentAccount;
            }
            set{
                this.suppliersAdvancePaymentAccount = value;
            }
        }


        /// <summary>
        /// НДС
        /// </summary>
        public Account NdsAccount{
            // NdsAccount and SalesNdsAccount are independent slots. Reading one never falls back
            // to the other when it is null.
            get{
                return this.ndsAccount;
            }
            set{
                this.ndsAccount = value;
            }
        }


        /// <summary>
        /// Начальные остатки
        /// </summary>
        public Account OpeningBalance{
            get{
                return this.openingBalance;
            }
            set{
                this.openingBalance = value;
            }
        }


        /// <summary>
        /// Капитал
        /// </summary>
        public Account CapitalInFlow{
            get{
                return this.capitalInFlow;
            }
            set{
                this.capitalInFlow = value;
            }
        }


        /// <summary>
        /// Вывод средств
        /// </summary>
        public Account CapitalOutFlow{
            get{
                return this.capitalOutFlow;
            }
            set{
                this.capitalOutFlow = value;
            }
        }


        /// <summary>
        /// Выручка
        /// </summary>
        public Account RevenuesAccount{
            // Replacing the revenue account here leaves RevenuesWithoutDiscountsAccount and
            // DiscountsAccount unchanged.
            get{
                return this.revenuesAccount;
            }
            set{
                this.revenuesAccount = value;
            }
        }


        /// <summary>
        /// Выручка без скидок
        /// </summary>
        public Account RevenuesWithoutDiscountsAccount{
            get{
                return this.revenuesWithoutDiscountsAccount;
            }
            set{
                this.revenuesWithoutDiscountsAccount = value;
            }
        }


        /// <summary>
        /// Скидки
        /// </summary>
        public Account DiscountsAccount{
            get{
                return this.discountsAccount;
            }
            set{
                this.discountsAccount = value;
            }
        }


        /// <summary>
        /// Прочие доходы
        /// </summary>
        public Account OtherIncome{
            get{
                return this.otherIncome;
            }
            set{
                this.otherIncome = value;
            }
        }


        /// <summary>
        /// излишки
        /// </summary>
        public Account InventorySurplus{
            get{
                return this.inventorySurplus;
            }
            set{
                this.inventorySurplus = value;
            }
        }


        /// <summary>
        /// Оприходование товаров и услуг
        /// </summary>
        public Account RevenueIncoming{
            get{
                return this.revenueIncoming;
            }
            set{
                this.revenueIncoming = value;
            }
        }


        /// <summary>
        /// Списания блюд с их удалением
        /// </summary>
        public Account RemoveDishWithWriteoff{
            get{
                return this.removeDishWithWriteoff;
            }
            set{
                this.removeDishWithWriteoff = value;
            }
        }


        /// <summary>
        /// Себестоимость
        /// </summary>
        public Account CostOfGoodsSold{
            get{
                return this.costOfGoodsSold;
            }
            set{
                this.costOfGoodsSold = value;
            }
        }


        /// <summary>
        /// Расход недорогих и неучитываемых активов
        /// </summary>
        public Account InexpensiveGoods{
            get{
                return this.inexpensiveGoods;
            }
            set{
                this.inexpensiveGoods = value;
            }
        }


        /// <summary>
        /// Расходы на заработную плату
        /// </summary>
        public Account SalaryExpense{
            get{
                return this.salaryExpense;
            }
            set{
                this.salaryExpense = value;
            }
        }


        /// <summary>
        /// Содержание артистов
        /// </summary>
        public Account ArtistsExpense{
            get{
                return this.artistsExpense;
            }
            set{
                this.artistsExpense = value;
            }
        }


        /// <summary>
        /// Представительские расходы
        /// </summary>
        public Account RepresentativeExpense{
            get{
                return this.representativeExpense;
            }
            set{
                this.representativeExpense = value;
            }
        }


        /// <summary>
        /// Недостачи
        /// </summary>
        public Account InventoryShortage{
            get{
                return this.inventoryShortage;
            }
            set{
                this.inventoryShortage = value;
            }
        }


        /// <summary>
        /// Амортизационные отчисления
        /// </summary>
        public Account AmortizationExpense{
            get{
                return this.amortizationExpense;
            }
            set{
                this.amortizationExpense = value;
            }
        }


        /// <summary>
        /// Питание работников за счет организации
        /// </summary>
        public Account EmployeesFreeFood{
            get{
                return this.employeesFreeFood;
            }
            set{
                this.employeesFreeFood = value;
            }
        }


        /// <summary>
        /// Прочие расходы
        /// </summary>
        public Account OtherExpense{
            get{
                return this.otherExpense;
            }
            set{
                this.otherExpense = value;
            }
        }


        /// <summary>
        /// Задолженность перед организацией
        /// </summary>
        public Account ClientDeposits{
            get{
                return this.clientDeposits;
            }
            set{
                this.clientDeposits = value;
            }
        }


        /// <summary>
        /// Корректировка учета
        /// </summary>
        public Account CostCalculationCorrection{
            get{
                return this.costCalculationCorrection;
            }
            set{
                this.costCalculationCorrection = value;
            }
        }


        /// <summary>
        /// НДС с продаж
        /// </summary>
        public Account SalesNdsAccount{
            get{
                return this.salesNdsAccount;
            }
            set{
                // Accepts null like the other setters, after which SalesNdsAccount returns null.
                this.salesNdsAccount = value;
            }
        }
    }
}

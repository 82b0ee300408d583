/*
 * Data holders for loyalty calculation results, payments, refills, upsales and customer wallets.
 * LoyaltyResult bundles LoyaltyProgram instances with coupons. Each program copies its input
 * sequences into private lists when it is built, so later changes to the caller's collections do
 * not reach it, but the element objects are shared. Combos is the one collection a program lets
 * callers replace after construction, through ClearCombos and UpdateCombos. LoyaltyResult.Clone
 * copies each program with LoyaltyProgram's copy constructor, so replacing combos on a clone
 * leaves the source untouched.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
    /// <summary>
    /// Holds one program's combos, free products, upsales, per-item operations, available combos
    /// and manual conditions. Only the combos list can change after construction; the other
    /// collections are fixed list copies exposed read-only.
    /// </summary>
    public sealed class LoyaltyProgram
    {
        /// <summary>
        /// Backing list for Combos, kept as a concrete List so ClearCombos and UpdateCombos can
        /// change it in place; anyone holding Combos sees those changes.
        /// </summary>
        private readonly List<ComboSpecification> combos;

        /// <summary>
        /// Every collection argument must be non-null, while name is not checked. Each sequence is
        /// enumerated once and copied, so a lazily evaluated query is captured as a snapshot here.
        /// </summary>
        public LoyaltyProgram(Guid programId, string name,
            IEnumerable<ComboSpecification> combos,
            IEnumerable<FreeProductsGroup> freeProducts,
            IEnumerable<Upsale> upsales,
            IEnumerable<LoyaltyOperationForOrderItem> operationsByOrderItems,
            IEnumerable<AvailableCombo> availableCombos,
            IEnumerable<ManualCondition> manualConditions,
            bool needActivateCertificate)
        {
            if (combos == null)
                throw new ArgumentNullException("combos");
            if (freeProducts == null)
                throw new ArgumentNullException("freeProducts");
            if (upsales == null)
                throw new ArgumentNullException("upsales");
            if (operationsByOrderItems == null)
                throw new ArgumentNullException("operationsByOrderItems");
            if (availableCombos == null)
                throw new ArgumentNullException("availableCombos");
            if (manualConditions == null)
                throw new ArgumentNullException("manualConditions");

            ProgramId = programId;
            Name = name;
            NeedActivateCertificate = needActivateCertificate;
            OperationsByOrderItems = new List<LoyaltyOperationForOrderItem>(operationsByOrderItems);

            // ToList and the List constructor both build an independent list; the elements
            // themselves are not cloned.
            this.combos = combos.ToList();
            FreeProducts = new List<FreeProductsGroup>(freeProducts);
            Upsales = new List<Upsale>(upsales);
            AvailableCombos = new List<AvailableCombo>(availableCombos);
            ManualConditions = new List<ManualCondition>(manualConditions);
        }

        /// <summary>
        /// Used by LoyaltyResult.Clone. Every collection is copied into a new list, so ClearCombos
        /// or UpdateCombos on the copy does not touch the combos of other. The element objects are
        /// still shared between both programs.
        /// </summary>
        public LoyaltyProgram(LoyaltyProgram other)
        {
            if (other == null)
                throw new ArgumentNullException("other");

            ProgramId = other.ProgramId;
            Name = other.Name;
            NeedActivateCertificate = other.NeedActivateCertificate;
            OperationsByOrderItems = new List<LoyaltyOperationForOrderItem>(other.OperationsByOrderItems);
            combos = other.combos.ToList();
            FreeProducts = new List<FreeProductsGroup>(other.FreeProducts);
            Upsales = new List<Upsale>(other.Upsales);
            AvailableCombos = new List<AvailableCombo>(other.AvailableCombos);
            ManualConditions = new List<ManualCondition>(other.ManualConditions);
        }

        public void ClearCombos()
        {
            combos.Clear();
        }

        /// <summary>
        /// Clears first, then appends. A null newCombos makes AddRange throw after the clear, which
        /// leaves the program with no combos.
        /// </summary>
        public void UpdateCombos(IEnumerable<ComboSpecification> newCombos)
        {
            ClearCombos();
            combos.AddRange(newCombos);
        }

        public Guid ProgramId { get; }

        public string Name { get; }

        public IReadOnlyCollection<LoyaltyOperationForOrderItem> OperationsByOrderItems { get; }

        public IReadOnlyCollection<Upsale> Upsales { get; }

        public IReadOnlyCollection<FreeProductsGroup> FreeProducts { get; }

        /// <summary>
        /// Returns the live backing list, not a snapshot, so a reference taken earlier reflects
        /// later UpdateCombos calls.
        /// </summary>
        public IReadOnlyCollection<ComboSpecification> Combos => combos;

        public IReadOnlyCollection<AvailableCombo> AvailableCombos { get; }

        public IReadOnlyCollection<ManualCondition> ManualConditions { get; }

        /// <summary>
        /// Требуется активация
        /// </summary>
        public bool NeedActivateCertificate { get; }
    }

    /// <summary>
    /// Bundles the programs and coupons produced by one loyalty calculation.
    /// </summary>
    public sealed class LoyaltyResult : ICloneable
    {
        /// <summary>
        /// programs is required, and a null coupons becomes an empty array. Both arguments are
        /// copied, so the result does not follow later changes to them.
        /// </summary>
        public LoyaltyResult(IEnumerable<LoyaltyProgram> programs, IEnumerable<Coupon> coupons)
        {
            if (programs == null)
                throw new ArgumentNullException("programs");

            Programs = programs.ToList();
            Coupons = (coupons ?? Array.Empty<Coupon>()).ToArray();
        }

        public IReadOnlyCollection<Coupon> Coupons { get; }

        public IReadOnlyCollection<LoyaltyProgram> Programs { get; }

        /// <summary>
        /// Copies each program through the copy constructor so combos can be replaced on the clone
        /// independently. Coupon objects are shared, but the constructor puts them in a fresh
        /// array.
        /// </summary>
        public object Clone()
        {
            return new LoyaltyResult(Programs.Select(p => new LoyaltyProgram(p)), Coupons);
        }
    }

    /// <summary>
    /// Stores a manual condition's id, name and flags as given, with no validation.
    /// </summary>
    public sealed class ManualCondition
    {
        public ManualCondition(Guid id, string name, bool isActivated, bool isDynamicDiscount, bool isApplicableOnCashierScreen)
        {
            Id = id;
            Name = name;
            IsActivated = isActivated;
            IsDynamicDiscount = isDynamicDiscount;
            IsApplicableOnCashierScreen = isApplicableOnCashierScreen;
        }

        public Guid Id { get; }

        public string Name { get; }

        public bool IsActivated { get; }

        public bool IsDynamicDiscount { get; }

        /// <summary>
        /// Доступно для отметки на экране кассира
        /// </summary>
        public bool IsApplicableOnCashierScreen { get; }
    }

    /// <summary>
    /// Результат расчета комбинации акций
    /// </summary>
    public class OptimalCombosResult
    {
        /// <summary>
        /// Результаты расчета для отдельной лояльности
        /// </summary>
        public IEnumerable<OptimalProgramCombosResult> ProgramResults { get; set; }

        /// <summary>
        /// Stores the sequence as given, with no copy and no null check. A deferred query is
        /// therefore re-run each time ProgramResults is enumerated.
        /// </summary>
        public OptimalCombosResult(IEnumerable<OptimalProgramCombosResult> programResults)
        {
            ProgramResults = programResults;
        }
    }

    /// <summary>
    /// Результат расчета комбинации акций для одной лояльности
    /// </summary>
    public class OptimalProgramCombosResult
    {
        /// <summary>
        /// Идентификатор расчитанной лояльности
        /// </summary>
        public Guid ProgramId { get; }

        /// <summary>
        /// Полученные при расчете акции
        /// </summary>
        public IEnumerable<ComboSpecification> Combos { get; }

        /// <summary>
        /// Доступные комбинации акций
        /// </summary>
        public IEnumerable<AvailableCombo> OptimalCombosCombination { get; }

        /// <summary>
        /// Both sequences are kept by reference, unlike LoyaltyProgram, which copies its inputs.
        /// </summary>
        public OptimalProgramCombosResult(
            Guid programId,
            IEnumerable<ComboSpecification> combos,
            IEnumerable<AvailableCombo> optimalCombosCombination)
        {
            ProgramId = programId;
            Combos = combos;
            OptimalCombosCombination = optimalCombosCombination;
        }
    }

    public class Payment
    {
        private readonly Guid marketingCampaignId;
        private readonly PaymentWalletInfo[] paymentWalletInfos;

        /// <summary>
        /// The array is stored and returned as the same instance, so the caller and every reader of
        /// PaymentWalletInfos share any change to it.
        /// </summary>
        public Payment(Guid marketingCampaignId, PaymentWalletInfo[] paymentWalletInfos)
        {
            this.marketingCampaignId = marketingCampaignId;
            this.paymentWalletInfos = paymentWalletInfos;
        }

        public Guid MarketingCampaignId => marketingCampaignId;

        public PaymentWalletInfo[] PaymentWalletInfos => paymentWalletInfos;
    }

    public sealed class PaymentWalletInfo
    {
        private readonly Guid id;
        private readonly string name;
        private readonly decimal paymentLimit;
        private readonly ProgramType programType;

        public PaymentWalletInfo(Guid id, string name, decimal paymentLimit, ProgramType programType)
        {
            this.id = id;
            this.name = name;
            this.paymentLimit = paymentLimit;
            this.programType = programType;
        }

        public Guid Id => id;

        public string Name => name;

        public decimal PaymentLimit => paymentLimit;

        public ProgramType ProgramType => programType;
    }

    public sealed class Refill
    {
        private readonly Guid marketingCampaignId;
        private readonly RefillWalletInfo[] refillWalletInfos;

        /// <summary>
        /// As with Payment, the wallet array is kept and exposed by reference, with no null check.
        /// </summary>
        public Refill(Guid marketingCampaignId, RefillWalletInfo[] refillWalletInfos)
        {
            this.marketingCampaignId = marketingCampaignId;
            this.refillWalletInfos = refillWalletInfos;
        }

        public Guid MarketingCampaignId => marketingCampaignId;

        public RefillWalletInfo[] RefillWalletInfos => refillWalletInfos;
    }

    public class RefillWalletInfo
    {
        private readonly Guid id;
        private readonly string name;
        private readonly decimal sum;
        private readonly ProgramType programType;

        public RefillWalletInfo(Guid id, string name, decimal sum, ProgramType programType)
        {
            this.id = id;
            this.name = name;
            this.sum = sum;
            this.programType = programType;
        }

        public Guid Id => id;

        public string Name => name;

        public decimal Sum => sum;

        public ProgramType ProgramType => programType;
    }

    /// <summary>
    /// Suggested extra products linked to the action that produced them, compared by value.
    /// </summary>
    public sealed class Upsale
    {
        private readonly IList<IProduct> products;

        public Upsale(Guid sourceActionId, string suggestionText, IEnumerable<IProduct> products)
        {
            if (products == null)
                throw new ArgumentNullException("products");

            SourceActionId = sourceActionId;
            SuggestionText = suggestionText;
            // products is copied, so later changes to the caller's sequence are not seen.
            this.products = new List<IProduct>(products);
        }

        public Guid SourceActionId { get; private set; }

        public string SuggestionText { get; private set; }

        public ReadOnlyCollection<IProduct> Products => products.AsReadOnly();

        /// <summary>
        /// Any object that is not an Upsale, including null, is unequal; otherwise the comparison
        /// goes to the private overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            return obj is Upsale && Equals((Upsale)obj);
        }

        /// <summary>
        /// Hashes only SourceActionId. This stays consistent with Equals because equal upsales must
        /// share that id; upsales with the same id but different text or products just collide.
        /// </summary>
        public override int GetHashCode()
        {
            return SourceActionId.GetHashCode();
        }

        /// <summary>
        /// Requires the same action id, the same suggestion text and products that pass SetEqual.
        /// String != compares ordinally, and two null texts count as equal.
        /// </summary>
        private bool Equals(Upsale other)
        {
            if (other == null)
                return false;

            if (SourceActionId != other.SourceActionId)
                return false;

            if (SuggestionText != other.SuggestionText)
                return false;

            if (!Products.SetEqual(other.Products))
                return false;

            return true;
        }
    }

    public sealed class UserData
    {
        public UserData(string fullName, DateTime? birthday, string name, string lastName, string phone, Gender gender)
        {
            FullName = fullName;
            Birthday = birthday;
            Name = name;
            LastName = lastName;
            Phone = phone;
            Gender = gender;
        }

        public string FullName { get; private set; }

        public DateTime? Birthday { get; private set; }

        public string Name { get; private set; }

        public string LastName { get; private set; }

        public string Phone { get; private set; }

        public Gender Gender { get; private set; }

        /// <summary>
        /// Only FullName and Phone appear in the text; birthday, gender and the split name fields
        /// are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("FullName:{0}, Phone:{1}", FullName, Phone);
        }
    }

    public sealed class UserWallet
    {
        /// <summary>
        /// Values are stored as given; Balance is not rounded even when isInteger is true.
        /// </summary>
        public UserWallet(string name, decimal balance, bool isInteger)
        {
            Name = name;
            Balance = balance;
            IsInteger = isInteger;
        }

        public string Name { get; private set; }

        public decimal Balance { get; private set; }

        public bool IsInteger { get; private set; }
    }

    public sealed class UserWalletsInfo
    {
        private readonly IList<UserWallet> userWallets;

        /// <summary>
        /// Both arguments are required. The wallet list is kept by reference, not copied, so later
        /// changes to it show through UserWallets.
        /// </summary>
        public UserWalletsInfo(UserData userData, IList<UserWallet> userWallets)
        {
            if (userData == null)
                throw new ArgumentNullException("userData");
            if (userWallets == null)
                throw new ArgumentNullException("userWallets");

            UserData = userData;
            this.userWallets = userWallets;
        }

        public UserData UserData { get; private set; }

        public ReadOnlyCollection<UserWallet> UserWallets => userWallets.AsReadOnly();
    }
}

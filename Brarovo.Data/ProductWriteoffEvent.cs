/*
 * Event record of a product write-off that extends BrarovoEvent and implements WithProductSize. It
 * holds the transaction type, the product and its size, the quantity fields, the source store, and
 * the destination account and user. It also holds a cooking place, a conception, and ids linking
 * it to a session, a write-off document and a document item. Every property is a plain get/set
 * with no validation, so keeping the fields consistent with each other is left to callers.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("ProductWriteoffEvent")]
    public class ProductWriteoffEvent : BrarovoEvent, WithProductSize
    {
	    #region Fields declaration

	    private TransactionType type;
	    private Product product;
	    private ProductSize productSize;
	    /// <summary>
	    /// Marked as having a default value; both public constructors take it explicitly, and the
	    /// protected one leaves it at 0.
	    /// </summary>
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private decimal amountFactor;
	    private Product incomingOverrideProduct;
	    /// <summary>
	    /// Nullable, unlike amountFactor, so an event can carry no amount at all, which is
	    /// different from an amount of 0.
	    /// </summary>
	    private global::System.Nullable<decimal> amount;
	    private Store storeFrom;
	    private Account accountTo;
	    private User counteragentTo;
	    private RestaurantSection cookingPlace;
	    private global::System.Nullable<global::System.Guid> sessionId;
	    private global::System.Nullable<global::System.Guid> writeoffDocumentId;
	    private global::System.Nullable<global::System.Guid> documentItemId;
	    private string writeoffDocumentNumber;
	    private Conception conception;

	    #endregion

	    protected ProductWriteoffEvent()
	    {}

	    /// <summary>
	    /// Sets everything except productSize, incomingOverrideProduct and conception; those stay
	    /// null until assigned through their properties.
	    /// </summary>
	    public ProductWriteoffEvent(global::System.Guid id, DepartmentEntity department, global::System.DateTime date, TransactionType type, Product product, decimal amountFactor, global::System.Nullable<decimal> amount, Store storeFrom, Account accountTo, User counteragentTo, RestaurantSection cookingPlace, global::System.Nullable<global::System.Guid> sessionId, global::System.Nullable<global::System.Guid> writeoffDocumentId, global::System.Nullable<global::System.Guid> documentItemId, string writeoffDocumentNumber)
		    : base(id, department, date)
	    {
		    this.type = type;
		    this.product = product;
		    this.amountFactor = amountFactor;
		    this.amount = amount;
		    this.storeFrom = storeFrom;
		    this.accountTo = accountTo;
		    this.counteragentTo = counteragentTo;
		    this.cookingPlace = cookingPlace;
		    this.sessionId = sessionId;
		    this.writeoffDocumentId = writeoffDocumentId;
		    this.documentItemId = documentItemId;
		    this.writeoffDocumentNumber = writeoffDocumentNumber;
	    }

	    /// <summary>
	    /// Minimal form that sets only id, date and amountFactor. Every reference and nullable
	    /// field stays null, and type stays at its default.
	    /// </summary>
	    public ProductWriteoffEvent(global::System.Guid id, global::System.DateTime date, decimal amountFactor)
		    : base(id, date)
	    {
		    this.amountFactor = amountFactor;
	    }

	    #region Properties

	    public TransactionType Type
	    {
		    get { return this.type; }
		    set { this.type = value; }
	    }

	    public Product Product
	    {
		    get { return this.product; }
		    set { this.product = value; }
	    }

	    /// <summary>
	    /// No constructor sets this; assign it after construction when a size applies.
	    /// </summary>
	    public ProductSize ProductSize
	    {
		    get { return this.productSize; }
		    set { this.productSize = value; }
	    }

	    public decimal AmountFactor
	    {
		    get { return this.amountFactor; }
		    set { this.amountFactor = value; }
	    }

	    public Product IncomingOverrideProduct
	    {
		    get { return this.incomingOverrideProduct; }
		    set { this.incomingOverrideProduct = value; }
	    }

	    public global::System.Nullable<decimal> Amount
	    {
		    get { return this.amount; }
		    set { this.amount = value; }
	    }

	    public Store StoreFrom
	    {
		    get { return this.storeFrom; }
		    set { this.storeFrom = value; }
	    }

	    public Account AccountTo
	    {
		    get { return this.accountTo; }
		    set { this.accountTo = value; }
	    }

	    public User CounteragentTo
	    {
		    get { return this.counteragentTo; }
		    set { this.counteragentTo = value; }
	    }

	    public RestaurantSection CookingPlace
	    {
		    get { return this.cookingPlace; }
		    set { this.cookingPlace = value; }
	    }

	    public global::System.Nullable<global::System.Guid> SessionId
	    {
		    get { return this.sessionId; }
		    set { this.sessionId = value; }
	    }

	    public global::System.Nullable<global::System.Guid> WriteoffDocumentId
	    {
		    get { return this.writeoffDocumentId; }
		    set { this.writeoffDocumentId = value; }
	    }

	    public global::System.Nullable<global::System.Guid> DocumentItemId
	    {
		    get { return this.documentItemId; }
		    set { this.documentItemId = value; }
	    }

	    public string WriteoffDocumentNumber
	    {
		    get { return this.writeoffDocumentNumber; }
		    set { this.writeoffDocumentNumber = value; }
	    }

	    public Conception Conception
	    {
		    get { return this.conception; }
		    set { this.conception = value; }
	    }

	    #endregion

	}
}

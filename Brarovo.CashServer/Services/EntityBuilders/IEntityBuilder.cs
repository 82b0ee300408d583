namespace Brarovo.CashServer.Services.EntityBuilders {
    /// <summary>
    /// Create new business object immutable entity
    /// </summary>
    /// <example>
    ///  IOrderBuilder builder = order.Builder;
    ///  builder.TableName = "T10";
    ///  Order o = (Order)builder.Build();
    /// </example>
    public interface IEntityBuilder {
        /// <summary>
        /// Add exception to delete with update all references to null
        /// </summary>
        void Invalidate();

	///<summary>
	///Parent entity
	///</summary>
	IEntityBuilder Parent { get; set; }
    }
}

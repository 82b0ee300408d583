/*
 * Defines an edit action that marks a delivery order's customer as authorized in BraratroBiz by
 * setting IsCustomerAuthorizedInBraratroBiz to true. Its only state is the Order stub. The
 * IEditActionBase members read that stub to reject a null argument, validate the stub and report
 * the id to lock. WriteChanges resolves the stub to a delivery order builder, applies the flag and
 * records the builder as changed in the session cache. The flag is set only after
 * EditSessionWriter accepts the delivery as new or unconfirmed for this property.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Editors.Actions
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Can be converted to IN operator", "RESTA0002:AllowsTransformationAnalyzer", Justification = "Настоятельно не рекомендуется использовать данный анализатор. Если анализатор все же настойчиво предлагает исправить код, проверьте в Brarovo.Common BrarovoTransformations.txt, добавлена ли необходимая трансформация доменной модели в Brarovo и ничего не забыли ли вы")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Can be converted to collection initializer", "RESTA0001:AllowsTransformationAnalyzer", Justification = "Настоятельно не рекомендуется использовать данный анализатор. Если анализатор все же настойчиво предлагает исправить код, проверьте в Brarovo.Common BrarovoTransformations.txt, добавлена ли необходимая трансформация доменной модели в Brarovo и ничего не забыли ли вы")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Can be converted to declaring extension method", "RESTA0003:AllowsTransformationAnalyzer", Justification = "Настоятельно не рекомендуется использовать данный анализатор. Если анализатор все же настойчиво предлагает исправить код, проверьте в Brarovo.Common BrarovoTransformations.txt, добавлена ли необходимая трансформация доменной модели в Brarovo и ничего не забыли ли вы")]
    [System.Serializable]
    internal sealed class SetDeliveryCustomerAuthorizedInBraratroBiz : IEditActionBase
    {
        /// <summary>
        /// The check comes before the assignment, so if the check throws, the builder keeps its
        /// earlier flag value. The context argument is not read here.
        /// </summary>
        private static void Apply(Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder order, SessionContext context)
        {
            EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(order, "IsCustomerAuthorizedInBraratroBiz");
            order.Delivery.IsCustomerAuthorizedInBraratroBiz = true;
            return;
        }
        
        /// <summary>
        /// Stub for the target delivery order: either a new-entity stub from this session or a
        /// reference to an existing order. A null value is rejected by PreCheckArguments.
        /// </summary>
        public IxteMexApiV9::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub Order { get; set; }
        
        string IEditActionBase.Description
        {
            get
            {
                // Returns the runtime type name, here
                // "SetDeliveryCustomerAuthorizedInBraratroBiz".
                return this.GetType().Name;
            }
        }
        
        /// <summary>
        /// This is an iterator. It yields the Order id once when Order is set and nothing when it
        /// is null, and its body runs only when the sequence is enumerated.
        /// </summary>
        System.Collections.Generic.IEnumerable<System.Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            {
                IxteMexApiV9::IxteMex.Api.Data.Common.IEntity temp = Order;
                if ((temp != default(IxteMexApiV9::IxteMex.Api.Data.Common.IEntity))) 
                {
                    yield return temp.Id;
                }
            }
        }
        
        System.Collections.Generic.IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            // This action asks for no permission of its own. The shared empty array avoids an
            // allocation on each call.
            return System.Array.Empty<Brarovo.Data.Permission>();
        }
        
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if ((this.Order == default(IxteMexApiV9::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub)))
            {
                throw new System.ArgumentNullException("SetDeliveryCustomerAuthorizedInBraratroBiz.Order");
            }
            return;
        }
        
        void IEditActionBase.WriteChanges(SessionContext context, System.Collections.Generic.IDictionary<int, object> createdEntities, System.Collections.Generic.IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // Resolves the stub against both the entities created earlier in this session and the
            // cached entities, giving the builder to modify.
            Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder eOrder = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(eOrder, context);
            // Registered after Apply, so the cache holds the builder with the flag already set. If
            // Apply throws, nothing is registered.
            context.CachedEntities.AddChangedDeliveryOrder(eOrder);
            return;
        }
        
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub is checked against the given session number and action index. Any
            // other stub is checked as an existing IDeliveryOrderEntity.
            if ((this.Order is IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewEntityStub))
            {
                EditSessionWriter.CheckNewEntityStub(((IxteMexApiV9::IxteMex.Api.Editors.Stubs.NewEntityStub)(this.Order)), sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(this.Order);
            }
            return;
        }
        
        public override string ToString()
        {
            // Prints the Order id, falling back to the stub's own text and then to "null". For
            // example, an unset Order gives SetDeliveryCustomerAuthorizedInBraratroBiz:
            // Order="null". Formatting uses the invariant culture.
            return string.Format(global::System.Globalization.CultureInfo.InvariantCulture, "{0}: Order=\"{1}\"", this.GetType().Name, (this.Order as IxteMexApiV9::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? this.Order?.ToString() ?? "null");
        }
    }
}

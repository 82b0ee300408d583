namespace IxteMex.Model.Deliveries
{
    internal sealed partial class DeliveryModel
    {
        /// <summary>
        /// The printed bill no longer matches the delivery (its order was edited); the change is
        /// stored with the delivery's other data.
        /// </summary>
        public void ResetIsPrintedBillActual()
        {
            IsPrintedBillActual = false;
        }
    }
}

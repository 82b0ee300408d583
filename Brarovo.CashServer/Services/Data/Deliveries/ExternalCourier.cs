namespace Brarovo.CashServer.Services.Data.Deliveries
{
    /// <summary>
    /// The courier an external courier service sent for a delivery, as that service reports him.
    /// </summary>
    public sealed class ExternalCourier
    {
        public ExternalCourier(string name, string phone, string comment)
        {
            Name = name;
            Phone = phone;
            Comment = comment;
        }

        public string Name { get; }

        public string Phone { get; }

        public string Comment { get; }
    }
}

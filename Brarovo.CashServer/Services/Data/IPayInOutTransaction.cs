namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// A pay-in, pay-out or collection of cash in a cafe session (told apart by its Type).
    /// </summary>
    public interface IPayInOutTransaction : ICafeSessionTransaction
    {
    }
}

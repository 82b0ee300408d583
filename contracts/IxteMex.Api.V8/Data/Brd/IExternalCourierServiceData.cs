namespace IxteMex.Api.Data.Brd
{
    public interface IExternalCourierServiceData
    {
        IExternalCourier Courier { get; }
        IExternalCourierService Service { get; }
    }
}

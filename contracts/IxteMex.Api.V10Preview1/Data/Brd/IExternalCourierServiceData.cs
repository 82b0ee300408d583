namespace IxteMex.Api.Data.Brd
{
    public interface IExternalCourierServiceData
    {
        IExternalCourierService Service { get; }
        IExternalCourier Courier { get; }
    }
}

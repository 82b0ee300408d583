/*
 * Holds a delivery's editable problem flag, its problem comment and a ride-status problem comment.
 */
using System;
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
    public interface IDeliveryProblemDataEditModel : IDisposable
    {
        Boolean HasProblem { get; set; }
        String ProblemComment { get; set; }
        String RideStatusProblemComment { get; set; }
    }
}

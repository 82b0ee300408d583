/*
 * Holds a delivery's settable problem flag, problem comment and ride status problem comment.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    public interface IDeliveryProblemDataEditModel {
        bool HasProblem { get; set; }
        string ProblemComment { get; set; }
        string RideStatusProblemComment { set; get; }
    }
}

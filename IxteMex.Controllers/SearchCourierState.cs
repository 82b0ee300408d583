/*
 * Three states for a courier search: None, Selected or NotSelected.
 */
namespace IxteMex.Controllers
{
    public enum SearchCourierState
    {
        None,
        Selected,
        NotSelected
    }
}

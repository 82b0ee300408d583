namespace Brarovo.CashServer.Services.Data.Kitchen
{
	/// <summary>
	/// When the dishes of a course start cooking.
	/// </summary>
	public enum CourseDishesCookingMode
	{
		StartCookingAfterDelay,
		FinishCookingAfterDelay,
		ByServeCheque
	}
}

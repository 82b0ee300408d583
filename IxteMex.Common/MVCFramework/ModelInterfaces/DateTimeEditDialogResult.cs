/*
 * Reports how a date/time edit dialog ended, as a result kind and a date, with a delivery variant
 * that adds an optional self-service choice.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
  public class DateTimeEditDialogResult
  {
    private DateTimeEditDialogResult(DateTimeEditDialogResultType dialogResult, DateTime date)
    {
      Date = date;
      DialogResult = dialogResult;
    }
    
    /// <summary>
    /// Passing a date always means the Ok kind.
    /// </summary>
    public DateTimeEditDialogResult(DateTime date) : this(DateTimeEditDialogResultType.Ok, date)
    {
    }

    /// <summary>
    /// Date stays default(DateTime), i.e. DateTime.MinValue, for results built from a kind alone,
    /// including Ok.
    /// </summary>
    public DateTimeEditDialogResult(DateTimeEditDialogResultType dialogResult) : this(dialogResult, default(DateTime))
    {
    }

    /// <summary>
    /// Gets specified date.
    /// </summary>
    public DateTime Date { get; }

    /// <summary>
    /// Gets dialog result.
    /// </summary>
    public DateTimeEditDialogResultType DialogResult { get; }

    /// <summary>
    /// Gets cancel operation instance.
    /// </summary>
    public static DateTimeEditDialogResult Cancel => new DateTimeEditDialogResult(DateTimeEditDialogResultType.Cancel);

    /// <summary>
    /// Each of these static properties builds a new instance on every access; Ok here carries no
    /// real date, unlike a result from the date constructor.
    /// </summary>
    public static DateTimeEditDialogResult Ok => new DateTimeEditDialogResult(DateTimeEditDialogResultType.Ok);

    public static DateTimeEditDialogResult Additional => new DateTimeEditDialogResult(DateTimeEditDialogResultType.AdditionalButton);
  }

  public sealed class DeliveryDateTimeEditDialogResult : DateTimeEditDialogResult
  {
    public DeliveryDateTimeEditDialogResult(DateTime date, bool? isSelfService) : base(date)
    {
      IsSelfService = isSelfService;
    }

    public DeliveryDateTimeEditDialogResult(DateTimeEditDialogResultType dialogResult) : base(dialogResult)
    {
    }

    /// <summary>
    /// Left null by the kind-only constructor.
    /// </summary>
    public bool? IsSelfService { get; }
  }
}

/*
 * Describes a courier by id, name, optional working-hours bounds and an integer rating. Name
 * starts as an empty string and its setter throws ArgumentNullException on null. The other fields
 * are plain. The two-argument constructor leaves both hours null and rating zero.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("CourierDto")]
public class CourierDto
{
    private Guid id;
    private DateTime? startWorkingHours;
    private DateTime? endWorkingHours;
    private int rating;
    [NotNullField]
    [HasDefaultValue]
    private string name = "";

    protected CourierDto()
    {
    }

    /// <summary>
    /// Stores values as given, with no check that start comes before end and no range check on
    /// rating.
    /// </summary>
    public CourierDto(string name, Guid id, DateTime? startWorkingHours, DateTime? endWorkingHours, int rating)
    {
      this.name = name;
      this.id = id;
      this.startWorkingHours = startWorkingHours;
      this.endWorkingHours = endWorkingHours;
      this.rating = rating;
    }

    public CourierDto(string name, Guid id)
    {
      this.name = name;
      this.id = id;
    }

    public string Name
    {
      get => this.name;
      // Only null is rejected: Name = "" succeeds, while Name = null throws.
      set
      {
        string str = value;
        if (!(str == null))
        {
          this.name = str;
        }
        else
        {
          ArgumentNullException e = new ArgumentNullException(nameof (value), "Unable to assign null to property marked as NotNull");
          throw e;
        }
      }
    }

    public Guid Id
    {
      get => this.id;
      set => this.id = value;
    }

    public DateTime? StartWorkingHours
    {
      get => this.startWorkingHours;
      set => this.startWorkingHours = value;
    }

    public DateTime? EndWorkingHours
    {
      get => this.endWorkingHours;
      set => this.endWorkingHours = value;
    }

    public int Rating
    {
      get => this.rating;
      set => this.rating = value;
    }
}

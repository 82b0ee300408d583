/*
 * Mutable holder for a started flag and two plain integers, type and number, with no range checks.
 * The protected parameterless constructor leaves them at false, zero and zero.
 */
using Brarovo.Framework.Data;

#nullable disable
namespace Brarovo.Data;

[DataClass("CookingCourse")]
public class CookingCourse
{
    private bool cookingStarted;
    private int type;
    private int number;

    protected CookingCourse()
    {
    }

    public CookingCourse(bool cookingStarted, int type, int number)
    {
      this.cookingStarted = cookingStarted;
      this.type = type;
      this.number = number;
    }

    public bool CookingStarted
    {
      get => this.cookingStarted;
      set => this.cookingStarted = value;
    }

    public int Type
    {
      get => this.type;
      set => this.type = value;
    }

    public int Number
    {
      get => this.number;
      set => this.number = value;
    }
}

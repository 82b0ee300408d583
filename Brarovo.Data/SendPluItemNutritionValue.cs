/*
 * Holds the four nutrition figures of a PLU item, calories, protein, fat and carbohydrate, each as
 * a nullable decimal, so an unknown figure stays null instead of reading as 0. The public
 * constructor stores each argument unchanged, and the properties get and set the fields directly,
 * with no check of one figure against another.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("SendPluItemNutritionValue")]
  public class SendPluItemNutritionValue
  {
    Decimal? calories;
    Decimal? protein;
    Decimal? fat;
    Decimal? carbohydrate;

    // Для внутреннего использования
    protected SendPluItemNutritionValue() { }

    public SendPluItemNutritionValue(Decimal? calories, Decimal? protein, Decimal? fat, Decimal? carbohydrate)
    {
      this.calories = calories;
      this.protein = protein;
      this.fat = fat;
      this.carbohydrate = carbohydrate;
    }

    /// <summary>
    /// Калории
    /// </summary>
    public Decimal? Calories
    {
      get { return calories; }
      set { calories = value; }
    }

    /// <summary>
    /// Белки
    /// </summary>
    public Decimal? Protein
    {
      get { return protein; }
      set { protein = value; }
    }

    /// <summary>
    /// Жиры
    /// </summary>
    public Decimal? Fat
    {
      get { return fat; }
      set { fat = value; }
    }

    /// <summary>
    /// Углеводы
    /// </summary>
    public Decimal? Carbohydrate
    {
      get { return carbohydrate; }
      set { carbohydrate = value; }
    }
  }
}

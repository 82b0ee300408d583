/*
 * Holds a card string, a user and a discount card, all null until set. Only the implicit public
 * constructor exists.
 */
using Brarovo.Framework.Data;

#nullable disable
namespace Brarovo.Data;

[DataClass("PriceCategoryInfo")]
public class PriceCategoryInfo
{
    private string card;
    private User user;
    private DiscountCard discountCard;

    public string Card
    {
      get => this.card;
      set => this.card = value;
    }

    public User User
    {
      get => this.user;
      set => this.user = value;
    }

    public DiscountCard DiscountCard
    {
      get => this.discountCard;
      set => this.discountCard = value;
    }
}

/*
 * Immutable data for one order line of a cheque report: an int Iterator, name, amount, price, sum,
 * VAT percent and VAT sum, and measuring unit name.
 */
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class OrderItemInfo
    {
        public OrderItemInfo(int iterator, string name, decimal amount, decimal price, decimal sum,
            decimal vatPercent, decimal vatSum, string measuringUnitName)
        {
            Iterator = iterator;
            Name = name;
            Amount = amount;
            Price = price;
            // Sum is not derived from Amount and Price, so amount 1.5 at price 200 with Sum 300,
            // or with any other Sum, is kept as passed.
            Sum = sum;
            VatPercent = vatPercent;
            VatSum = vatSum;
            MeasuringUnitName = measuringUnitName;
        }

        public int Iterator { get;  }
        public string Name { get;  }
        public decimal Amount { get;  }
        public decimal Price { get;  }
        public decimal Sum { get;  }
        public decimal VatPercent { get;  }
        public decimal VatSum { get;  }
        public string MeasuringUnitName { get;  }
    }
}

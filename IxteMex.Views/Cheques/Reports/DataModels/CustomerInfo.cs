/*
 * Immutable data for the customer and counteragent block of a cheque report. It holds the
 * organisation's name, address and codes, the counteragent's address parts and codes, cheque and
 * order numbers, open time, and totals in both numeric and text form. The class only stores what
 * its single constructor receives and neither formats nor checks any value.
 */
using System;
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class CustomerInfo
    {
        /// <summary>
        /// The constructor takes 29 positional parameters, many of them adjacent strings, so
        /// swapping two arguments still compiles; named arguments at call sites guard against that.
        /// </summary>
        public CustomerInfo(string name, string shortAddress, string city, string address, string code,
            string accountingReasonCode, string counteragentName, string counteragentDefaultLocalAddress,
            string counteragentHouse, string counteragentBuilding, string counteragentStreet,
            string counteragentCity, string counteragentCountry, string counteragentAddress, string counteragentInn,
            string counteragentCode, string counteragentAccountingReasonCode, string counteragentPhone, string chequeNumber, string orderNumber,
            DateTime openTime, decimal sum, decimal vatSum, decimal totalSum, string totalSumWithCurrency,
            string totalSumWords, string roundTotalSumWords, string ampersand, int cents)
        {
            Name = name;
            ShortAddress = shortAddress;
            City = city;
            Address = address;
            Code = code;
            AccountingReasonCode = accountingReasonCode;
            CounteragentName = counteragentName;
            // The counteragent address is kept both as separate house, building, street, city and
            // country parts and as the CounteragentAddress and CounteragentDefaultLocalAddress
            // strings. No part is built from the others here.
            CounteragentDefaultLocalAddress = counteragentDefaultLocalAddress;
            CounteragentHouse = counteragentHouse;
            CounteragentBuilding = counteragentBuilding;
            CounteragentStreet = counteragentStreet;
            CounteragentCity = counteragentCity;
            CounteragentCountry = counteragentCountry;
            CounteragentAddress = counteragentAddress;
            CounteragentInn = counteragentInn;
            CounteragentCode = counteragentCode;
            CounteragentAccountingReasonCode = counteragentAccountingReasonCode;
            CounteragentPhone = counteragentPhone;
            ChequeNumber = chequeNumber;
            OrderNumber = orderNumber;
            OpenTime = openTime;
            // Sum, VatSum and TotalSum are stored independently, with no check that they add up.
            // TotalSumWithCurrency, TotalSumWords and RoundTotalSumWords are ready-made text, and
            // nothing here keeps them in step with TotalSum.
            Sum = sum;
            VatSum = vatSum;
            TotalSum = totalSum;
            TotalSumWithCurrency = totalSumWithCurrency;
            TotalSumWords = totalSumWords;
            RoundTotalSumWords = roundTotalSumWords;
            Ampersand = ampersand;
            // Cents is an int stored apart from TotalSum and is not derived from it.
            Cents = cents;
        }
        
        public string Name { get;  }
        public string ShortAddress { get;  }
        public string City { get;  }
        public string Address { get;  }
        public string Code { get;  }
        public string AccountingReasonCode { get;  }
        public string CounteragentName { get;  }
        public string CounteragentDefaultLocalAddress { get; }
        public string CounteragentHouse { get; }
        public string CounteragentBuilding { get; }
        public string CounteragentStreet { get; }
        public string CounteragentCity { get; }
        public string CounteragentCountry { get; }
        public string CounteragentAddress { get; }
        public string CounteragentInn { get; }
        public string CounteragentCode { get; }
        public string CounteragentAccountingReasonCode { get; }
        public string CounteragentPhone { get; }
        public string ChequeNumber { get;  }
        public string OrderNumber { get;  }
        public DateTime OpenTime { get;  }
        public decimal Sum { get;  }
        public decimal VatSum { get;  }
        public decimal TotalSum { get;  }
        public string TotalSumWithCurrency { get;  }
        public string TotalSumWords { get;  }
        public string RoundTotalSumWords { get;  }
        public string Ampersand { get;  }
        public int Cents { get;  }
    }
}

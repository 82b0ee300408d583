/*
 * Immutable header data for an invoice bill template. It holds document and sales-document numbers
 * and dates, the seller's name, addresses, INN, KPP, registration number and date, leader and
 * accountant, the buyer's name, addresses, INN and KPP, and CurrentcyNameAndCode. The single
 * constructor copies each argument into a get-only property and validates none of them.
 */
using System;
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class InvoiceBillTemplateProperties
    {
        /// <summary>
        /// Seller and buyer fields share the same string type and sit next to each other, so a
        /// swapped argument still compiles. The seller block comes first, then the buyer block,
        /// then CurrentcyNameAndCode.
        /// </summary>
        public InvoiceBillTemplateProperties(
            string documentNumber, DateTime? documentDate, string salesDocumentNumber, DateTime? salesDocumentDate,
            string seller, string sellerAddress, string sellerJurAddress, string sellerINN, string sellerKPP, string sellerRegistrationNumber, DateTime? sellerRegistrationDate, string sellerLeader, string sellerAccountant,
            string buyer, string buyerAddress, string buyerJurAddress, string buyerINN, string buyerKPP,
            string currentcyNameAndCode)
        {
            DocumentNumber = documentNumber;
            // DocumentDate, SalesDocumentDate and SellerRegistrationDate are nullable DateTime
            // values, so a document can be built without any of these dates.
            DocumentDate = documentDate;
            SalesDocumentNumber = salesDocumentNumber;
            SalesDocumentDate = salesDocumentDate;
            Seller = seller;
            SellerAddress = sellerAddress;
            SellerJurAddress = sellerJurAddress;
            SellerINN = sellerINN;
            SellerKPP = sellerKPP;
            SellerRegistrationNumber = sellerRegistrationNumber;
            SellerRegistrationDate = sellerRegistrationDate;
            SellerLeader = sellerLeader;
            SellerAccountant = sellerAccountant;
            Buyer = buyer;
            BuyerAddress = buyerAddress;
            BuyerJurAddress = buyerJurAddress;
            BuyerINN = buyerINN;
            BuyerKPP = buyerKPP;
            CurrentcyNameAndCode = currentcyNameAndCode;
        }

        public string DocumentNumber { get;  }
        public DateTime? DocumentDate { get;  }
        public string SalesDocumentNumber { get;  }
        public DateTime? SalesDocumentDate { get; }
        public string Seller { get; }
        public string SellerAddress { get;  }
        public string SellerJurAddress { get;  }
        public string SellerINN { get;  }
        public string SellerKPP { get;  }
        public string SellerRegistrationNumber { get; }
        public DateTime? SellerRegistrationDate { get; }
        public string SellerLeader { get;  }
        public string SellerAccountant { get;  }
        public string Buyer { get;  }
        public string BuyerAddress { get;  }
        public string BuyerJurAddress { get;  }
        public string BuyerINN { get;  }
        public string BuyerKPP { get;  }
        public string CurrentcyNameAndCode { get;  }
    }
}

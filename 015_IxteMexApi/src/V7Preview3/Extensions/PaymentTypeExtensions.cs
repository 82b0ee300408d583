/*
 * Translates between the API's payment descriptions and cash-server payment types and items.
 * GetPaymentTypeKind sorts a payment type into an API PaymentTypeKind after reducing it to its
 * BaseType. CreatePaymentItem builds a cash-server payment item from a type, an id and API
 * additional data, and GetAdditionalData rebuilds that API additional data from an existing item;
 * both switch over the same eight type cases. External non-cash data goes through the private
 * ConvertFromApi and ConvertToApi. Card search scopes and external id types go through the two
 * static tables at the end, which are read forward with indexers and backward with First.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Payments;
using BraratroNetPaymentItemAdditionalData = IxteMex.Api.Data.Payments.BraratroNetPaymentItemAdditionalData;
using WeldelixPaymentItemAdditionalData = IxteMex.Api.Data.Payments.WeldelixPaymentItemAdditionalData;

namespace IxteMex.Api.V7Preview3.Extensions
{
    internal static class PaymentTypeExtensions
    {
        public static PaymentTypeKind GetPaymentTypeKind(this IPaymentType paymentType)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }

            // The parameter is overwritten, so every check below, IsCash included, sees
            // paymentType.BaseType rather than the type passed in.
            paymentType = paymentType.BaseType;
            // Cash is decided by the IsCash extension before the type switch, so it takes
            // precedence over every interface case below.
            if (paymentType.IsCash())
            {
                return PaymentTypeKind.Cash;
            }
            // Cases are tested top to bottom and the first match wins, so a type that implements
            // several of these interfaces gets the kind of the earliest one.
            switch (paymentType)
            {
                case ICreditPaymentType _:
                    return PaymentTypeKind.Credit;

                case IWriteoffPaymentType _:
                    return PaymentTypeKind.Writeoff;

                case IVoucherPaymentType _:
                    return PaymentTypeKind.Voucher;

                case IExternalPaymentType _:
                    return PaymentTypeKind.External;

                // BraratroCard51 types report Other here, although CreatePaymentItem and
                // GetAdditionalData give them a case of their own.
                case IBraratroCard51PaymentType _:
                    return PaymentTypeKind.Other;

                case INonCashPaymentType nonCashPaymentType:
                    IPaymentSystem paymentSystem = nonCashPaymentType.PaymentSystem;
                    // With no payment system, a card type is ManualCardPayment; a non-card type
                    // with no payment system falls through to Other.
                    if (paymentType.IsCard() && paymentSystem == null)
                    {
                        return PaymentTypeKind.ManualCardPayment;
                    }
                    // The payment system is matched by exact Name against three known names; any
                    // other name ends as Other.
                    if (paymentSystem != null)
                    {
                        if (paymentSystem.Name == PaymentSystemNames.SmartSale)
                        {
                            return PaymentTypeKind.SmartSaleExternal;
                        }
                        if (paymentSystem.Name == PaymentSystemNames.Sbrf)
                        {
                            return PaymentTypeKind.SberExternal;
                        }
                        if (paymentSystem.Name == PaymentSystemNames.Trpos)
                        {
                            return PaymentTypeKind.TrposExternal;
                        }
                    }
                    return PaymentTypeKind.Other;
            }

            // Reached when the base type is not cash and implements none of the listed interfaces.
            return PaymentTypeKind.Other;
        }

        /// <summary>
        /// Builds a new cash-server item through ServiceFactory.Instance.DataFactory, choosing the
        /// factory call by the runtime interface of paymentType. additionalData must be the API
        /// class that matches the case. Credit, BraratroCard51, Voucher and Writeoff require it to
        /// be non-null, while External and manual card accept null. Data of the wrong class fails
        /// its cast with InvalidCastException.
        /// </summary>
        public static IPaymentItem CreatePaymentItem(this IPaymentType paymentType, Guid id, IPaymentItemAdditionalData additionalData)
        {
            // Unlike GetPaymentTypeKind, this switch uses paymentType as given rather than its
            // BaseType, and cash is recognised by the ICashPaymentType interface rather than by
            // IsCash.
            switch (paymentType)
            {
                case ICashPaymentType _:
                    {
                        ICashPaymentType cashPaymentType = (ICashPaymentType)paymentType;
                        return ServiceFactory.Instance.DataFactory.CreateCashPaymentItem(id, cashPaymentType);
                    }

                case IConfigurablePaymentType _:
                    {
                        IConfigurablePaymentType configurablePaymentType = (IConfigurablePaymentType)paymentType;
                        // Recurses on the base type with the same id and data until a
                        // non-configurable type is reached, then SetRealType records the
                        // configurable type on the result; in a chain of configurable types the
                        // outermost one is set last.
                        IPaymentItem configuredPaymentItem = CreatePaymentItem(configurablePaymentType.BasePaymentType, id, additionalData);
                        configuredPaymentItem.SetRealType(configurablePaymentType);
                        return configuredPaymentItem;
                    }

                case ICreditPaymentType _:
                    {
                        ICreditPaymentType creditPaymentType = (ICreditPaymentType)paymentType;
                        // The null check has to come before the cast, because casting null
                        // succeeds and reading CounteragentUserId would then throw
                        // NullReferenceException.
                        if (additionalData == null)
                        {
                            throw new ArgumentNullException("additionalData");
                        }
                        CreditPaymentItemAdditionalData creditPaymentItemAdditionalData = (CreditPaymentItemAdditionalData)(object)additionalData;
                        return ServiceFactory.Instance.DataFactory.CreateCreditPaymentItem(id, creditPaymentType, creditPaymentItemAdditionalData.CounteragentUserId);
                    }

                case IExternalPaymentType _:
                    {
                        IExternalPaymentType externalPaymentType = (IExternalPaymentType)paymentType;
                        // Null additionalData is accepted here; the null-conditional passes null
                        // CustomData to the factory.
                        return ServiceFactory.Instance.DataFactory.CreateExternalPaymentItem(id, externalPaymentType, ((ExternalPaymentItemAdditionalData)(object)additionalData)?.CustomData);
                    }

                case IBraratroCard51PaymentType _:
                    {
                        IBraratroCard51PaymentType braratroCard51PaymentType = (IBraratroCard51PaymentType)paymentType;
                        if (additionalData == null)
                        {
                            throw new ArgumentNullException("additionalData");
                        }
                        BraratroCard51PaymentItemAdditionalData braratroCard51PaymentItemAdditionalData = (BraratroCard51PaymentItemAdditionalData)(object)additionalData;
                        // The indexer throws KeyNotFoundException for a search scope missing from
                        // BraratroCardSearchScopeMapping.
                        Brarovo.CashServer.Services.Data.BraratroCard51.AuthorizationData authorizationData = new Brarovo.CashServer.Services.Data.BraratroCard51.AuthorizationData(braratroCard51PaymentItemAdditionalData.Credential, BraratroCardSearchScopeMapping[braratroCard51PaymentItemAdditionalData.SearchScope], false);
                        return ServiceFactory.Instance.DataFactory.CreateBraratroCard51PaymentItem(id, braratroCard51PaymentType, authorizationData);
                    }

                case IVoucherPaymentType _:
                    {
                        IVoucherPaymentType voucherPaymentType = (IVoucherPaymentType)paymentType;
                        if (additionalData == null)
                        {
                            throw new ArgumentNullException("additionalData");
                        }
                        VoucherPaymentItemAdditionalData voucherPaymentItemAdditionalData = (VoucherPaymentItemAdditionalData)(object)additionalData;
                        return ServiceFactory.Instance.DataFactory.CreateVoucherPaymentItem(id, voucherPaymentType, voucherPaymentItemAdditionalData.Count);
                    }

                case INonCashPaymentType _:
                    {
                        INonCashPaymentType nonCashPaymentType = (INonCashPaymentType)paymentType;
                        // A non-cash type with a payment system is built as an external non-cash
                        // item with converted data; without one it becomes a plain card item.
                        if (nonCashPaymentType.PaymentSystem != null)
                        {
                            // ConvertFromApi returns null for null data and throws
                            // NotImplementedException for any class other than the BraratroNet and
                            // Weldelix data, so CardPaymentItemAdditionalData fails here.
                            return ServiceFactory.Instance.DataFactory.CreateExternalNonCashPaymentItem(id, nonCashPaymentType, ConvertFromApi(additionalData));
                        }
                        CardPaymentItemAdditionalData cardPaymentItemAdditionalData = (CardPaymentItemAdditionalData)(object)additionalData;
                        // Null additionalData gives a null card number instead of an exception.
                        return ServiceFactory.Instance.DataFactory.CreateCardPaymentItem(id, nonCashPaymentType, cardPaymentItemAdditionalData?.CardNumber);
                    }

                case IWriteoffPaymentType _:
                    {
                        IWriteoffPaymentType writeoffPaymentType = (IWriteoffPaymentType)paymentType;
                        // Casting before the null check still works, because null casts to null
                        // and the check below then throws.
                        WriteoffPaymentItemAdditionalData writeoffPaymentItemAdditionalData = (WriteoffPaymentItemAdditionalData)(object)additionalData;
                        if (writeoffPaymentItemAdditionalData == null)
                        {
                            throw new ArgumentNullException("additionalData");
                        }
                        // A Ratio of 1 or -1 passes, 2 or 0 throws ArgumentException, and a null
                        // Ratio skips the check and is forwarded as null.
                        if (writeoffPaymentItemAdditionalData.Ratio.HasValue && Math.Abs(writeoffPaymentItemAdditionalData.Ratio.Value) != 1)
                        {
                            throw new ArgumentException("writeoffPaymentItemAdditionalData.Ratio must be 1 or -1.");
                        }
                        return ServiceFactory.Instance.DataFactory.CreateWriteoffPaymentItem(id, writeoffPaymentType, writeoffPaymentItemAdditionalData.Reason, writeoffPaymentItemAdditionalData.Ratio);
                    }

                default:
                    // Reached by any type not matched above. A null paymentType also ends here,
                    // and the GetType call on it throws NullReferenceException.
                    throw new NotImplementedException($"Creating payment items of type {((object)paymentType).GetType()} is not implemented.");
            }
        }

        /// <summary>
        /// Reverses CreatePaymentItem by reading the item's stored values back into the API
        /// additional-data class for the same type case. paymentItem is cast to the item interface
        /// that matches the type, so an item of another kind throws InvalidCastException. Cash
        /// types and unmatched types give null.
        /// </summary>
        public static IPaymentItemAdditionalData GetAdditionalData(this IPaymentType paymentType, IPaymentItem paymentItem)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            if (paymentItem == null)
            {
                throw new ArgumentNullException("paymentItem");
            }
            switch (paymentType)
            {
                case ICashPaymentType _:
                    return null;

                // Configurable types delegate to their base type, matching the recursion in
                // CreatePaymentItem.
                case IConfigurablePaymentType _:
                    return ((IConfigurablePaymentType)paymentType).BasePaymentType.GetAdditionalData(paymentItem);

                case ICreditPaymentType _:
                    // The counteragent id is read from the general IPaymentItem, so credit items
                    // need no cast.
                    return new CreditPaymentItemAdditionalData
                    {
                        CounteragentUserId = paymentItem.CreditCounteragentId
                    };

                case IExternalPaymentType _:
                    return new ExternalPaymentItemAdditionalData
                    {
                        CustomData = ((IExternalPaymentItem)paymentItem).CustomData
                    };

                case IBraratroCard51PaymentType _:
                    {
                        Brarovo.CashServer.Services.Data.BraratroCard51.IBraratroCard51PaymentItem braratroCard51PaymentItem = (Brarovo.CashServer.Services.Data.BraratroCard51.IBraratroCard51PaymentItem)paymentItem;
                        // An item without AuthorizationData yields null rather than an empty data
                        // object.
                        if (braratroCard51PaymentItem.AuthorizationData == null)
                        {
                            return null;
                        }
                        // SearchScope is found by a reverse First lookup over
                        // BraratroCardSearchScopeMapping, which throws InvalidOperationException
                        // for a cash-server scope missing from the table. Because each value in
                        // the table has exactly one key, the result is unique.
                        return new BraratroCard51PaymentItemAdditionalData
                        {
                            Credential = braratroCard51PaymentItem.AuthorizationData.Credential,
                            SearchScope = BraratroCardSearchScopeMapping.First((KeyValuePair<BraratroCard51SearchScope, Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope> p) => p.Value == braratroCard51PaymentItem.AuthorizationData.SearchScope).Key
                        };
                    }

                case IVoucherPaymentType _:
                    return new VoucherPaymentItemAdditionalData
                    {
                        Count = ((IVoucherPaymentItem)paymentItem).Count
                    };

                case INonCashPaymentType _:
                    {
                        INonCashPaymentType nonCashPaymentType = (INonCashPaymentType)paymentType;
                        if (nonCashPaymentType.PaymentSystem == null)
                        {
                            // A null card number becomes string.Empty, so this case never returns
                            // a null CardNumber.
                            return new CardPaymentItemAdditionalData
                            {
                                CardNumber = ((IManualCardPaymentItem)paymentItem).CardNumber ?? string.Empty
                            };
                        }
                        // TryGetExternalPaymentType may give null; the null-conditional then
                        // passes null on, and ConvertToApi returns null.
                        IExternalPaymentType externalPaymentType = nonCashPaymentType.TryGetExternalPaymentType();
                        // This GetAdditionalData is not this extension, because its result must be
                        // the cash-server external data that ConvertToApi accepts.
                        return ConvertToApi(externalPaymentType?.GetAdditionalData(paymentItem));
                    }

                case IWriteoffPaymentType _:
                    {
                        IWriteoffPaymentItem writeoffPaymentItem = (IWriteoffPaymentItem)paymentItem;
                        return new WriteoffPaymentItemAdditionalData
                        {
                            Reason = writeoffPaymentItem.Reason,
                            Ratio = writeoffPaymentItem.Ratio
                        };
                    }

                default:
                    // Unmatched types give null here, whereas CreatePaymentItem throws
                    // NotImplementedException for them.
                    return null;
            }
        }

        /// <summary>
        /// Maps API external non-cash data to the matching cash-server class by runtime type, field
        /// by field. Null maps to null, and any other class throws NotImplementedException.
        /// </summary>
        private static IExternalPaymentItemAdditionalData ConvertFromApi(IPaymentItemAdditionalData additionalData)
        {
            switch (additionalData)
            {
                case null:
                    return null;

                case BraratroNetPaymentItemAdditionalData _:
                    {
                        BraratroNetPaymentItemAdditionalData braratroNetPaymentItemAdditionalData = (BraratroNetPaymentItemAdditionalData)additionalData;
                        // CardExternalIdType goes through the BraratroNetExternalIdTypeMapping
                        // indexer, which throws KeyNotFoundException for a value missing from that
                        // table; the other fields are copied unchanged.
                        return new Brarovo.CashServer.Services.Data.Payment.BraratroNetPaymentItemAdditionalData
                        {
                            CardExternalId = braratroNetPaymentItemAdditionalData.CardExternalId,
                            CardExternalIdType = BraratroNetExternalIdTypeMapping[braratroNetPaymentItemAdditionalData.CardExternalIdType],
                            CardNumberOrBarcode = braratroNetPaymentItemAdditionalData.CardNumberOrBarcode,
                            DiscountSum = braratroNetPaymentItemAdditionalData.DiscountSum
                        };
                    }

                case WeldelixPaymentItemAdditionalData _:
                    {
                        WeldelixPaymentItemAdditionalData weldelixPaymentItemAdditionalData = (WeldelixPaymentItemAdditionalData)additionalData;
                        // Only the card number carries over, renamed from WeldelixCardNumber to
                        // CardNumber.
                        return new Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData
                        {
                            CardNumber = weldelixPaymentItemAdditionalData.WeldelixCardNumber
                        };
                    }

                default:
                    throw new NotImplementedException($"Converting additional data of type {((object)additionalData).GetType()} is not implemented.");
            }
        }

        /// <summary>
        /// Inverse of ConvertFromApi, with the same rules for null and unknown types, turning
        /// cash-server external data back into API classes.
        /// </summary>
        private static IPaymentItemAdditionalData ConvertToApi(IExternalPaymentItemAdditionalData additionalData)
        {
            switch (additionalData)
            {
                case null:
                    return null;

                case Brarovo.CashServer.Services.Data.Payment.BraratroNetPaymentItemAdditionalData _:
                    var braratroNetpaymentItemAdditionalData = (Brarovo.CashServer.Services.Data.Payment.BraratroNetPaymentItemAdditionalData)additionalData;
                    // DiscountSum falls back in order: the single DiscountSum if set, else the sum
                    // of the DiscountSum of every DiscountSums value, else 0. For example, null
                    // with DiscountSums values of 10 and 5 gives 15, and both null gives 0.
                    // CardExternalIdType comes from a reverse First lookup, which throws
                    // InvalidOperationException for an unmapped value.
                    return new BraratroNetPaymentItemAdditionalData
                    {
                        CardExternalId = braratroNetpaymentItemAdditionalData.CardExternalId,
                        DiscountSum = braratroNetpaymentItemAdditionalData.DiscountSum ?? braratroNetpaymentItemAdditionalData.DiscountSums?.Values.Sum(x => x.DiscountSum) ?? 0,
                        CardNumberOrBarcode = braratroNetpaymentItemAdditionalData.CardNumberOrBarcode,
                        CardExternalIdType = BraratroNetExternalIdTypeMapping.First((KeyValuePair<BraratroNetCardExternalIdType, Brarovo.CashServer.Services.Data.Payment.BraratroNetExternalIdType> p) => p.Value == braratroNetpaymentItemAdditionalData.CardExternalIdType).Key
                    };

                case Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData _:
                    var weldelixPaymentItemAdditionalData = (Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData)additionalData;
                    // The cash-server CardNumber is returned under the API name
                    // WeldelixCardNumber.
                    return new WeldelixPaymentItemAdditionalData
                    {
                        WeldelixCardNumber = weldelixPaymentItemAdditionalData.CardNumber
                    };

                default:
                    throw new NotImplementedException($"Converting additional data of type {((object)additionalData).GetType()} is not implemented.");
            }
        }

        /// <summary>
        /// Pairs each of the five API card search scopes with the cash-server scope of the same
        /// name. CreatePaymentItem reads the table by key and GetAdditionalData searches it by
        /// value, so a scope missing here fails in both directions.
        /// </summary>
        private static readonly Dictionary<BraratroCard51SearchScope, Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope> BraratroCardSearchScopeMapping = new Dictionary<BraratroCard51SearchScope, Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope>
        {
            {
                BraratroCard51SearchScope.CropiCard,
                Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.CropiCard
            },
            {
                BraratroCard51SearchScope.BraratroCardIn,
                Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.BraratroCardIn
            },
            {
                BraratroCard51SearchScope.BraratroCardOut,
                Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.BraratroCardOut
            },
            {
                BraratroCard51SearchScope.BraratroCardPayment,
                Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.BraratroCardPayment
            },
            {
                BraratroCard51SearchScope.IsCrm,
                Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.IsCrm
            }
        };

        /// <summary>
        /// Pairs the four API external id types with the cash-server types of the same name.
        /// ConvertFromApi reads the table by key and ConvertToApi by value, so both directions
        /// depend on the same entries.
        /// </summary>
        private static readonly Dictionary<BraratroNetCardExternalIdType, Brarovo.CashServer.Services.Data.Payment.BraratroNetExternalIdType> BraratroNetExternalIdTypeMapping = new Dictionary<BraratroNetCardExternalIdType, Brarovo.CashServer.Services.Data.Payment.BraratroNetExternalIdType>
        {
            {
                BraratroNetCardExternalIdType.SecurityID,
                Brarovo.CashServer.Services.Data.Payment.BraratroNetExternalIdType.SecurityID
            },
            {
                BraratroNetCardExternalIdType.Unknown,
                Brarovo.CashServer.Services.Data.Payment.BraratroNetExternalIdType.Unknown
            },
            {
                BraratroNetCardExternalIdType.CRMBarcode,
                Brarovo.CashServer.Services.Data.Payment.BraratroNetExternalIdType.CRMBarcode
            },
            {
                BraratroNetCardExternalIdType.CRMUser,
                Brarovo.CashServer.Services.Data.Payment.BraratroNetExternalIdType.CRMUser
            }
        };
    }
}

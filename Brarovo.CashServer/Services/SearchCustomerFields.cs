using System;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Доступные поля для поиска клиентов.
    /// </summary>
    /// <remarks>
    /// Каждое поле должно иметь возможность представить его в
    /// формате для запроса простого поиска <see cref="ICommonDataService.SearchCustomers(SearchQuery{Data.ICustomerEntity}, int, int)"/>.
    /// </remarks>
    [Flags]
    public enum SearchCustomerFields
    {
        /// <summary>
        /// Each field is a separate bit so fields combine with |. All = 0x3FF sets all ten bits
        /// from 0x1 to 0x200, so a new field needs its own bit and All must be widened.
        /// </summary>
        Name = 0x1,
        Surname = 0x2,
        CardNumber = 0x4,
        Address = 0x8,
        Phone = 0x10,
        Comment = 0x20,
        LinkedCounteragent = 0x40,
        CounteragentName = 0x80,
        CounteragentCode = 0x100,
        CounteragentAddress = 0x200,
        All = 0x3FF,
        /// <summary>
        /// Besides personal names, this also covers the linked counteragent and the counteragent
        /// name and code.
        /// </summary>
        AllNames = Name | Surname | LinkedCounteragent | CounteragentName | CounteragentCode,
        AllAddresses = Address | CounteragentAddress,
        // The counteragent's full address (country, region, city, street, house, post code), as the cash server's SearchService indexes it
        CounteragentFullAddress = 0x400,
        // The client's middle name, nick, short name and e-mails, which the V5 plug-in API's client search names
        MiddleName = 0x800,
        Nick = 0x1000,
        ShortName = 0x2000,
        Email = 0x4000,
        SecondaryEmail = 0x8000,
        NotificationEmail = 0x10000
    }

    public enum SearchMode
    {
        Prefix,
        Equals,
        PrefixAllAndPhoneContains,
        // The modes API V10Preview2's search type converter names (015 V10Preview2 Extensions/SearchTypeExtensions) that no member above means.
        Online = 3,
        Offline = 4
    }
}

/*
 * Defines the data and service contracts for a WCF web service. The service answers JSON-over-HTTP
 * queries about player accounts, cards, visits, points and jackpot payouts. The service interface
 * maps each operation to a POST route whose request and response bodies are JSON, and the classes
 * here describe the shapes carried in those bodies. All contract types share one namespace string,
 * so their serialized identity stays stable only while that string and each member's name and
 * Order stay unchanged. The four list types subclass List<T> so the serializer gives each its own
 * collection contract instead of a generic one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace TelmeRen.Velranex.contract
{
    /// <summary>
    /// CardList and the three list types below differ only in element type. Their three
    /// constructors mirror those of List&lt;T&gt;, so a list can be built empty, copied from a
    /// sequence or given a starting capacity. ItemName sets the element name for each entry in XML
    /// form; the JSON form is a plain array.
    /// </summary>
    [CollectionDataContract(ItemName = "item", Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class CardList : List<CardNumbers> { public CardList() { } public CardList(IEnumerable<CardNumbers> collection) : base(collection) { } public CardList(int capacity) : base(capacity) { } }

    /// <summary>
    /// Same shape as CardList, holding PlayerDetail entries.
    /// </summary>
    [CollectionDataContract(ItemName = "item", Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class PlayerList : List<PlayerDetail> { public PlayerList() { } public PlayerList(IEnumerable<PlayerDetail> collection) : base(collection) { } public PlayerList(int capacity) : base(capacity) { } }

    /// <summary>
    /// Same shape as CardList, holding JackpotDetail entries.
    /// </summary>
    [CollectionDataContract(ItemName = "item", Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class JackpotList : List<JackpotDetail> { public JackpotList() { } public JackpotList(IEnumerable<JackpotDetail> collection) : base(collection) { } public JackpotList(int capacity) : base(capacity) { } }

    /// <summary>
    /// Same shape as CardList, holding ProcessError entries.
    /// </summary>
    [CollectionDataContract(ItemName = "item", Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class ErrorList : List<ProcessError> { public ErrorList() { } public ErrorList(IEnumerable<ProcessError> collection) : base(collection) { } public ErrorList(int capacity) : base(capacity) { } }

    /// <summary>
    /// Every one of the fourteen members is IsRequired, so deserializing a payload that omits any
    /// of them throws a SerializationException. A member can still arrive with a null value,
    /// because IsRequired checks only that the member is present.
    /// </summary>
    [DataContract(Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class PlayerPermissionsDetail
    {
        /// <summary>
        /// These are backing fields. The DataMember attributes sit on the properties, so wire names
        /// come from the property names (AcctNo, not acctNo), and renaming a property changes the
        /// contract.
        /// </summary>
        string acctNo;
        string title;
        string initials;
        string firstName;
        string lastName;
        string id;
        string passport;
        string gender;
        string cardTier;
        string tierLevel;
        bool canCommunicateSMS;
        bool canCommunicateEmail;
        string contactTel;
        string emailAddress;

        /// <summary>
        /// Order fixes the serialized sequence from 0 to 13. The serializer sorts members by Order,
        /// so a new member needs an Order value that keeps the existing sequence intact for current
        /// clients.
        /// </summary>
        [DataMember(IsRequired = true, Order = 0)]
        public string AcctNo { get { return acctNo; } set { acctNo = value; } }
        [DataMember(IsRequired = true, Order = 1)]
        public string Title { get { return title; } set { title = value; } }
        [DataMember(IsRequired = true, Order = 2)]
        public string Initials { get { return initials; } set { initials = value; } }
        [DataMember(IsRequired = true, Order = 3)]
        public string FirstName { get { return firstName; } set { firstName = value; } }
        [DataMember(IsRequired = true, Order = 4)]
        public string LastName { get { return lastName; } set { lastName = value; } }
        [DataMember(IsRequired = true, Order = 5)]
        public string Id { get { return id; } set { id = value; } }
        [DataMember(IsRequired = true, Order = 6)]
        public string Passport { get { return passport; } set { passport = value; } }
        [DataMember(IsRequired = true, Order = 7)]
        public string Gender { get { return gender; } set { gender = value; } }
        [DataMember(IsRequired = true, Order = 8)]
        public string CardTier { get { return cardTier; } set { cardTier = value; } }
        [DataMember(IsRequired = true, Order = 9)]
        public string TierLevel { get { return tierLevel; } set { tierLevel = value; } }
        [DataMember(IsRequired = true, Order = 10)]
        public bool CanCommunicateSMS { get { return canCommunicateSMS; } set { canCommunicateSMS = value; } }
        [DataMember(IsRequired = true, Order = 11)]
        public bool CanCommunicateEmail { get { return canCommunicateEmail; } set { canCommunicateEmail = value; } }
        [DataMember(IsRequired = true, Order = 12)]
        public string ContactTel { get { return contactTel; } set { contactTel = value; } }
        [DataMember(IsRequired = true, Order = 13)]
        public string EmailAddress { get { return emailAddress; } set { emailAddress = value; } }
    }

    /// <summary>
    /// Extends PlayerPermissionsDetail with card and ban status flags. The data contract serializer
    /// writes all base-class members before derived ones, so these six always follow the fourteen
    /// inherited members. Their Order values only sort them among themselves, and starting at 20
    /// puts no gap on the wire.
    /// </summary>
    [DataContract(Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class PlayerPermissionAndStatusDetail : PlayerPermissionsDetail
    {
        bool cardExpired;
        bool isBanned;
        bool isSelfBanned;
        bool cardLostStolen;
        bool isInactive;
        string cardStatus;

        [DataMember(IsRequired = true, Order = 20)]
        public bool CardExpired { get { return cardExpired; } set { cardExpired = value; } }
        [DataMember(IsRequired = true, Order = 21)]
        public bool IsBanned { get { return isBanned; } set { isBanned = value; } }
        [DataMember(IsRequired = true, Order = 22)]
        public bool IsSelfBanned { get { return isSelfBanned; } set { isSelfBanned = value; } }
        [DataMember(IsRequired = true, Order = 23)]
        public bool CardLostStolen { get { return cardLostStolen; } set { cardLostStolen = value; } }
        [DataMember(IsRequired = true, Order = 24)]
        public bool IsInactive { get { return isInactive; } set { isInactive = value; } }
        /// <summary>
        /// CardStatus is free text sent alongside the boolean flags; nothing in the contract ties
        /// its value to them.
        /// </summary>
        [DataMember(IsRequired = true, Order = 25)]
        public string CardStatus { get { return cardStatus; } set { cardStatus = value; } }
    }

    /// <summary>
    /// A purely numeric visit summary. Every member is a value type that defaults to 0, yet
    /// IsRequired still rejects a payload where any member is absent rather than filling in 0.
    /// </summary>
    [DataContract(Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class PlayerVisitDetail
    {
        int age;
        int birthdayMonth;
        int visits;
        int slotsPoints;
        int tablesPoints;
        decimal ti;
        decimal td;
        decimal th;

        [DataMember(IsRequired = true, Order = 0)]
        public int Age { get { return age; } set { age = value; } }
        /// <summary>
        /// BirthdayMonth is a plain int, and nothing in this contract limits it to the 1 to 12
        /// range.
        /// </summary>
        [DataMember(IsRequired = true, Order = 1)]
        public int BirthdayMonth { get { return birthdayMonth; } set { birthdayMonth = value; } }
        [DataMember(IsRequired = true, Order = 2)]
        public int Visits { get { return visits; } set { visits = value; } }
        [DataMember(IsRequired = true, Order = 3)]
        public int SlotsPoints { get { return slotsPoints; } set { slotsPoints = value; } }
        [DataMember(IsRequired = true, Order = 4)]
        public int TablesPoints { get { return tablesPoints; } set { tablesPoints = value; } }
        /// <summary>
        /// TI, TD and TH are decimal, so they carry exact base-10 values, unlike the double used
        /// for JackpotDetail.Amount.
        /// </summary>
        [DataMember(IsRequired = true, Order = 5)]
        public decimal TI { get { return ti; } set { ti = value; } }
        [DataMember(IsRequired = true, Order = 6)]
        public decimal TD { get { return td; } set { td = value; } }
        [DataMember(IsRequired = true, Order = 7)]
        public decimal TH { get { return th; } set { th = value; } }
    }

    /// <summary>
    /// Wraps one card number string, so CardList entries serialize as objects with a CardNumber
    /// member rather than as bare strings.
    /// </summary>
    [DataContract(Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class CardNumbers
    {
        string cardNumber;

        [DataMember(IsRequired = true, Order = 0)]
        public string CardNumber { get { return cardNumber; } set { cardNumber = value; } }
    }

    /// <summary>
    /// Repeats most of the PlayerPermissionsDetail members but does not derive from it, so a change
    /// to one class does not carry over to the other. It adds visit counts, points, age and two
    /// date-like strings.
    /// </summary>
    [DataContract(Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class PlayerDetail
    {
        string acctNo;
        string title;
        string initials;
        string firstName;
        string lastName;
        string id;
        string passport;
        string gender;
        string cardTier;
        string contactTel;
        string emailAddress;
        int visits;
        int slotsPoints;
        int tablesPoints;
        int age;
        string birthday;
        string signup;

        [DataMember(IsRequired = true, Order = 0)]
        public string AcctNo { get { return acctNo; } set { acctNo = value; } }
        [DataMember(IsRequired = true, Order = 1)]
        public string Title { get { return title; } set { title = value; } }
        [DataMember(IsRequired = true, Order = 2)]
        public string Initials { get { return initials; } set { initials = value; } }
        [DataMember(IsRequired = true, Order = 3)]
        public string FirstName { get { return firstName; } set { firstName = value; } }
        [DataMember(IsRequired = true, Order = 4)]
        public string LastName { get { return lastName; } set { lastName = value; } }
        [DataMember(IsRequired = true, Order = 5)]
        public string Id { get { return id; } set { id = value; } }
        [DataMember(IsRequired = true, Order = 6)]
        public string Passport { get { return passport; } set { passport = value; } }
        [DataMember(IsRequired = true, Order = 7)]
        public string Gender { get { return gender; } set { gender = value; } }
        [DataMember(IsRequired = true, Order = 8)]
        public string CardTier { get { return cardTier; } set { cardTier = value; } }
        /// <summary>
        /// These two are the only members in this file that are not required. They are
        /// auto-properties, so the property name is still the wire name. A payload may omit them,
        /// and because the serializer does not run constructors they are then left at false.
        /// </summary>
        [DataMember(IsRequired = false, Order = 9)]
        public bool CanCommunicateSMS { get; set; }
        [DataMember(IsRequired = false, Order = 10)]
        public bool CanCommunicateEmail { get; set; }
        [DataMember(IsRequired = true, Order = 11)]
        public string ContactTel { get { return contactTel; } set { contactTel = value; } }
        [DataMember(IsRequired = true, Order = 12)]
        public string EmailAddress { get { return emailAddress; } set { emailAddress = value; } }
        [DataMember(IsRequired = true, Order = 13)]
        public int Visits { get { return visits; } set { visits = value; } }
        [DataMember(IsRequired = true, Order = 14)]
        public int SlotsPoints { get { return slotsPoints; } set { slotsPoints = value; } }
        [DataMember(IsRequired = true, Order = 15)]
        public int TablesPoints { get { return tablesPoints; } set { tablesPoints = value; } }
        /// <summary>
        /// Order jumps from 15 to 19. Gaps only affect sorting, so the serialized sequence runs
        /// TablesPoints, Age, Birthday, Signup with nothing in between.
        /// </summary>
        [DataMember(IsRequired = true, Order = 19)]
        public int Age { get { return age; } set { age = value; } }
        /// <summary>
        /// Birthday and Signup are strings, so the contract fixes no date format; whatever text is
        /// placed in them is sent unchanged.
        /// </summary>
        [DataMember(IsRequired = true, Order = 20)]
        public string Birthday { get { return birthday; } set { birthday = value; } }
        [DataMember(IsRequired = true, Order = 21)]
        public string Signup { get { return signup; } set { signup = value; } }
    }

    [DataContract(Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class JackpotDetail
    {
        double amount;
        DateTime hitDate;
        string jpotType;
        string slotMachine;
        string description;
        /// <summary>
        /// Amount is a double, so a value such as 0.1 is not held exactly, and any sum of payouts
        /// carries binary rounding.
        /// </summary>
        [DataMember(IsRequired = true, Order = 0)]
        public double Amount { get { return amount; } set { amount = value; } }
        /// <summary>
        /// A DateTime is written by the WCF JSON serializer in its /Date(...)/ form rather than as
        /// ISO 8601 text, so JSON clients must parse that form.
        /// </summary>
        [DataMember(IsRequired = true, Order = 1)]
        public DateTime HitDate { get { return hitDate; } set { hitDate = value; } }
        [DataMember(IsRequired = true, Order = 2)]
        public string JPotType { get { return jpotType; } set { jpotType = value; } }
        [DataMember(IsRequired = true, Order = 3)]
        public string SlotMachine { get { return slotMachine; } set { slotMachine = value; } }
        [DataMember(IsRequired = true, Order = 4)]
        public string Description { get { return description; } set { description = value; } }
    }

    /// <summary>
    /// Carries a single error message; ErrorList gathers several of them.
    /// </summary>
    [DataContract(Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class ProcessError
    {
        string errorMessage;

        [DataMember(IsRequired = true, Order = 0)]
        public string ErrorMessage { get { return errorMessage; } set { errorMessage = value; } }
    }

    /// <summary>
    /// The contract Name is fixed to "TelmeRenVelranexInfoService", so renaming the interface does not
    /// change the published service name.
    /// </summary>
    [ServiceContract(Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1", Name = "TelmeRenVelranexInfoService")]
    public interface iGamingInfo
    {

        /// <summary>
        /// Every operation is a POST with JSON request and response bodies and the default Bare
        /// body style, which allows at most one parameter. Each operation here keeps to that limit.
        /// A string parameter is posted as a bare JSON string literal, such as "12345", not wrapped
        /// in an object.
        /// </summary>
        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "TestConnection")]
        [OperationContract]
        void TestConnection();

        /// <summary>
        /// Parameterless and void like TestConnection. The contract says only that the caller sends
        /// and receives no body, nothing about what the call changes.
        /// </summary>
        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "CreateDBFunctions")]
        [OperationContract]
        void CreateDBFunctions();


        /// <summary>
        /// Takes a structured request object, unlike the string-keyed lookups below. The fields of
        /// SegmentationSearchRequest define the JSON object the client posts.
        /// </summary>
        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "RefreshSegmentationResult")]
        [OperationContract]
        GetSimpleResponse RefreshSegmentationResult(SegmentationSearchRequest request);


        /// <summary>
        /// Keyed by a card number string. The other single-string operations below take a parameter
        /// named either cardNo or acctNo, and a client must send the matching kind of value.
        /// </summary>
        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "GetPlayerId")]
        [OperationContract]
        GetAccountResponse GetPlayerId(string cardNo);

        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "GetPlayerPermissions")]
        [OperationContract]
        GetPlayerPermissionResponse GetPlayerPermissions(string acctNo);

        /// <summary>
        /// Keyed by card number like GetPlayerId, not by account number.
        /// </summary>
        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "OutletAccessByCard")]
        [OperationContract]
        GetPlayerOutletAccessByCardResponse OutletAccessByCard(string cardNo);

        /// <summary>
        /// Under the Bare style the parameter name reqst never appears in the body, so renaming it
        /// does not change the wire format.
        /// </summary>
        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "GetPlayerPlayInfo")]
        [OperationContract]
        GetPlayerPlayResponse GetPlayerPlayInfo(GetPlayerPlayRequest reqst);

        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "GetPlayerActiveCards")]
        [OperationContract]
        GetActiveCardsResponse GetPlayerActiveCards(string acctNo);

        /// <summary>
        /// Takes the same PlayerVisitRequest as GetPlayerVisitDetail but returns a different
        /// response type, so one posted JSON object is accepted by both routes.
        /// </summary>
        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "GetPlayerVisits")]
        [OperationContract]
        PlayerVisitsResponse GetPlayerVisits(PlayerVisitRequest reqst);

        /// <summary>
        /// Each UriTemplate matches its method name. Changing a UriTemplate changes the URL clients
        /// must call, even when the method name stays the same.
        /// </summary>
        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "GetJackpotPayouts")]
        [OperationContract]
        GetJackpotPayoutResponse GetJackpotPayouts(GetJackpotPayoutRequest reqst);

        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "GetPlayerSpecialDates")]
        [OperationContract]
        PlayerSpecialDatesResponse GetPlayerSpecialDates(string acctNo);

        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "GetPointsBalances")]
        [OperationContract]
        GetPointsBalanceResponse GetPointsBalances(string acctNo);

        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "GetPlayerVisitDetail")]
        [OperationContract]
        GetPlayerVisitResponse GetPlayerVisitDetail(PlayerVisitRequest reqst);

        /// <summary>
        /// Like RefreshSegmentationResult, this operation takes its own request object. The JSON
        /// posted here must match GetSegmentedPlayersRequest, not SegmentationSearchRequest.
        /// </summary>
        [WebInvoke(Method = "POST",
                ResponseFormat = WebMessageFormat.Json,
                RequestFormat = WebMessageFormat.Json, UriTemplate = "GetPlayerSegmentDetail")]
        [OperationContract]
        GetSegmentedPlayersResponse GetPlayerSegmentDetail(GetSegmentedPlayersRequest reqst);
    }
}

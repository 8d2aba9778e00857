/*
 * Defines the request and response message shapes that DataContractSerializer turns into XML
 * elements and back; the classes hold values only and compute nothing. Requests carry an account
 * number, date ranges, counts and filter bounds inward, and every response leads with a Success
 * flag and ends with an ErrorList. All classes share one contract namespace. On each DataMember,
 * Order fixes the sequence of elements on the wire, and IsRequired decides whether a missing
 * element makes deserialization throw. No class refers to another class in this file, and no call
 * order is needed beyond setting properties before serializing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TelmeRen.Velranex.contract
{
    /// <summary>
    /// A request with one account number, a Start/End pair and two strings. All five members are
    /// required, so reading a message that lacks any of these elements throws
    /// SerializationException. IsRequired only tests that the element is present. A null string is
    /// still written as a nil element and passes the check, and so does an empty string.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetPlayerPlayRequest
    {
        /// <summary>
        /// The backing fields are plain storage. The DataMember attribute sits on the property, so
        /// the serializer reads and writes through the getter and setter, and the XML element takes
        /// the property name AcctNo, not the field name.
        /// </summary>
        private string acctNo;
        private System.DateTime start;
        private System.DateTime end;
        private string pluginIdentifier;
        private string areaList;

        /// <summary>
        /// Orders 0 to 4 give the element sequence AcctNo, Start, End, PluginIdentifier, AreaList.
        /// The reader expects that sequence, so renumbering or reordering changes the wire format
        /// for every peer that uses this namespace.
        /// </summary>
        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public string AcctNo
        {
            get
            {
                return acctNo;
            }
            set
            {
                acctNo = value;
            }
        }
        /// <summary>
        /// Start and End pass through as given. This class does not compare them, so a reversed
        /// range is carried unchanged.
        /// </summary>
        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public System.DateTime Start
        {
            get
            {
                return start;
            }
            set
            {
                start = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public System.DateTime End
        {
            get
            {
                return end;
            }
            set
            {
                end = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 3)]
        public string PluginIdentifier
        {
            get
            {
                return pluginIdentifier;
            }
            set
            {
                pluginIdentifier = value;
            }
        }

        /// <summary>
        /// AreaList is a single string, not a collection. Whatever list format its content follows
        /// is not defined or checked here.
        /// </summary>
        [DataMemberAttribute(IsRequired = true, Order = 4)]
        public string AreaList
        {
            get
            {
                return areaList;
            }
            set
            {
                areaList = value;
            }
        }
    }

    /// <summary>
    /// Carries the same three members as the first three of GetPlayerPlayRequest, with the same
    /// names and Orders 0 to 2. Both classes therefore produce the same element sequence for these
    /// values, and all three are required.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class PlayerVisitRequest
    {
        private string acctNo;
        private DateTime start;
        private DateTime end;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public string AcctNo
        {
            get
            {
                return acctNo;
            }
            set
            {
                acctNo = value;
            }
        }
        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public DateTime Start
        {
            get
            {
                return start;
            }
            set
            {
                start = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public DateTime End
        {
            get
            {
                return end;
            }
            set
            {
                end = value;
            }
        }
    }

    /// <summary>
    /// Unlike the two requests above, this one has no account number. It carries only a Start/End
    /// range and a required int count.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetJackpotPayoutRequest
    {
        private DateTime start;
        private DateTime end;
        /// <summary>
        /// A fresh instance holds 0 here. Because the member is required, 0 is still written as an
        /// element and not left out.
        /// </summary>
        private int numberOfLines;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public DateTime Start
        {
            get
            {
                return start;
            }
            set
            {
                start = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public DateTime End
        {
            get
            {
                return end;
            }
            set
            {
                end = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public int NumberOfLines
        {
            get
            {
                return numberOfLines;
            }
            set
            {
                numberOfLines = value;
            }
        }
    }

    /// <summary>
    /// Built from auto-properties, not backing fields. Each min/max bound starts at 0 for the
    /// minimum and int.MaxValue for the maximum, so a request created with new leaves every range
    /// open until a bound is set. For example, setting only minVisits = 3 selects visits from 3 up
    /// to 2147483647. These initializers run only on construction. DataContractSerializer creates
    /// instances without running constructors or initializers, so an optional max element absent
    /// from an incoming message reads as 0, not int.MaxValue.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class SegmentationSearchRequest
    {
        /// <summary>
        /// The only long member and the first element on the wire. It is required, so a message
        /// without it fails to deserialize.
        /// </summary>
        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public long PromotionTriggerHeaderTxID { get; set; }
        /// <summary>
        /// StartDate and EndDate are both required. Nothing here ties them to UseCustomDatePeriods
        /// or checks their order.
        /// </summary>
        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public DateTime StartDate { get; set; }
        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Optional bool. If the element is absent, it reads as false.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 3)]
        public bool UseCustomDatePeriods { get; set; }
        /// <summary>
        /// The three lists are optional. If the element is absent on read, the property stays null
        /// rather than becoming an empty list. A present but empty element gives an empty list, and
        /// a null list is written as a nil element.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 4)]
        public List<string> TierCodes { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 5)]
        public List<int> GroupIds { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 6)]
        public List<string> AccountList { get; set; }
        /// <summary>
        /// From here on, the member names start in lower case, and the serializer uses each name
        /// exactly as spelled for its element. Renaming a property for style changes the element
        /// name and breaks matching with existing messages.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 7)]
        public int gender { get; set; }
        /// <summary>
        /// minPoints is optional, so an absent element reads as 0, which matches its in-code
        /// default.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 8)]
        public int minPoints { get; set; }
        /// <summary>
        /// maxPoints is the only required bound in this class. Every message must carry it. A
        /// sender that never sets it emits 2147483647 from the initializer. The blank line below
        /// does not detach the attribute, which still applies to maxPoints.
        /// </summary>
        [DataMemberAttribute(IsRequired = true, Order = 9)]

        public int maxPoints { get; set; } = int.MaxValue;
        [DataMemberAttribute(IsRequired = false, Order = 10)]
        public int minSlotsPoints { get; set; }
        /// <summary>
        /// The optional max bounds from here on can read as 0 when their element is missing, as
        /// noted on the class. A range such as minSlotsPoints 0 with maxSlotsPoints 0 then admits
        /// only zero.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 11)]
        public int maxSlotsPoints { get; set; } = int.MaxValue;
        [DataMemberAttribute(IsRequired = false, Order = 12)]
        public int minTablesPoints { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 13)]
        public int maxTablesPoints { get; set; } = int.MaxValue;
        [DataMemberAttribute(IsRequired = false, Order = 14)]
        public int minVisits { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 15)]
        public int maxVisits { get; set; } = int.MaxValue;
        [DataMemberAttribute(IsRequired = false, Order = 16)]
        public int minSlotsVisits { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 17)]
        public int maxSlotsVisits { get; set; } = int.MaxValue;
        [DataMemberAttribute(IsRequired = false, Order = 18)]
        public int minTablesVisits { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 19)]
        public int maxTablesVisits { get; set; } = int.MaxValue;
        /// <summary>
        /// minAge and maxAge follow the same min/max default pattern. maxAge is int.MaxValue on
        /// construction and 0 when absent on read.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 20)]
        public int minAge { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 21)]
        public int maxAge { get; set; } = int.MaxValue;
        /// <summary>
        /// The birthday members are independent ints and a bool. Nothing here sets or checks them
        /// against each other, and each defaults to 0 or false.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 22)]
        public int daysUntilNextBDay { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 23)]
        public int birthdayMonth { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 24)]
        public int birthdayWeek { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 25)]
        public bool birthdayToday { get; set; }
        /// <summary>
        /// The signup age bounds follow the same pattern, with maxSignupAge starting at
        /// int.MaxValue on construction.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 26)]
        public int minSignupAge { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 27)]
        public int maxSignupAge { get; set; } = int.MaxValue;
        /// <summary>
        /// The element name is this property name exactly as spelled. A peer must use the identical
        /// spelling for the value to bind.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 28)]
        public int daysUnitlNextAniversary { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 29)]
        public int aniversaryMonth { get; set; }
        /// <summary>
        /// Order values only rank members, so Order 31 still places aniversaryWeek right after
        /// aniversaryMonth at 29, with aniversaryToday at 32 last.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 31)]
        public int aniversaryWeek { get; set; }
        [DataMemberAttribute(IsRequired = false, Order = 32)]
        public bool aniversaryToday { get; set; }
    }

    /// <summary>
    /// Every filter here is an optional long or string, and only Detail is required. No member has
    /// an initializer. A new request and a read request with absent elements both hold 0 for every
    /// bound, including the max bounds. For example, a request with only MinVisits = 2 set carries
    /// MaxVisits = 0. Date-like values are strings that are carried as text and never parsed in
    /// this class.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetSegmentedPlayersRequest
    {
        /// <summary>
        /// The only required member. It must appear on every message, even when false.
        /// </summary>
        private bool detail;
        /// <summary>
        /// The date members in this class are strings, not DateTime. A null value is written as a
        /// nil element, and no format is applied or checked here.
        /// </summary>
        private string start;
        private string end;
        /// <summary>
        /// The bounds here are long, while SegmentationSearchRequest uses int for the same kinds of
        /// bound. Values above int.MaxValue fit here.
        /// </summary>
        private long minPoints;
        private long maxPoints;
        private long minSlotsPoints;
        private long maxSlotsPoints;
        private long minTablesPoints;
        private long maxTablesPoints;
        private long minVisits;
        private long maxVisits;
        private long minSlotsVisits;
        private long maxSlotsVisits;
        private long minTablesVisits;
        private long maxTablesVisits;
        private long minAge;
        private long maxAge;
        private string birthdayStart;
        private string birthdayEnd;
        private long birthdayMonth;
        private long birthdayWeek;
        private long minSignupAge;
        private long maxSignupAge;
        private string signupStart;
        private string signupEnd;
        private long signupAnniversaryMonth;
        private long signupAnniversaryWeek;
        private long minWeddingAnniversaryAge;
        private long maxWeddingAnniversaryAge;
        private string weddingAnniversaryStart;
        private string weddingAnniversaryEnd;
        private long weddingAnniversaryMonth;
        private long weddingAnniversaryWeek;

        /// <summary>
        /// Detail is first on the wire, followed by Start and End at Orders 1 and 2.
        /// </summary>
        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Detail
        {
            get
            {
                return detail;
            }
            set
            {
                detail = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 1)]
        public string Start
        {
            get
            {
                return start;
            }
            set
            {
                start = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 2)]
        public string End
        {
            get
            {
                return end;
            }
            set
            {
                end = value;
            }
        }

        /// <summary>
        /// Orders 3 to 14 hold six min/max pairs in min-then-max sequence: total points, slots
        /// points, tables points, total visits, slots visits and tables visits.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 3)]
        public long MinPoints
        {
            get
            {
                return minPoints;
            }
            set
            {
                minPoints = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 4)]
        public long MaxPoints
        {
            get
            {
                return maxPoints;
            }
            set
            {
                maxPoints = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 5)]
        public long MinSlotsPoints
        {
            get
            {
                return minSlotsPoints;
            }
            set
            {
                minSlotsPoints = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 6)]
        public long MaxSlotsPoints
        {
            get
            {
                return maxSlotsPoints;
            }
            set
            {
                maxSlotsPoints = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 7)]
        public long MinTablesPoints
        {
            get
            {
                return minTablesPoints;
            }
            set
            {
                minTablesPoints = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 8)]
        public long MaxTablesPoints
        {
            get
            {
                return maxTablesPoints;
            }
            set
            {
                maxTablesPoints = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 9)]
        public long MinVisits
        {
            get
            {
                return minVisits;
            }
            set
            {
                minVisits = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 10)]
        public long MaxVisits
        {
            get
            {
                return maxVisits;
            }
            set
            {
                maxVisits = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 11)]
        public long MinSlotsVisits
        {
            get
            {
                return minSlotsVisits;
            }
            set
            {
                minSlotsVisits = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 12)]
        public long MaxSlotsVisits
        {
            get
            {
                return maxSlotsVisits;
            }
            set
            {
                maxSlotsVisits = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 13)]
        public long MinTablesVisits
        {
            get
            {
                return minTablesVisits;
            }
            set
            {
                minTablesVisits = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 14)]
        public long MaxTablesVisits
        {
            get
            {
                return maxTablesVisits;
            }
            set
            {
                maxTablesVisits = value;
            }
        }

        /// <summary>
        /// The jump from Order 14 to 23 leaves no gap on the wire. Orders only rank, so MinAge
        /// comes directly after MaxTablesVisits.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 23)]
        public long MinAge
        {
            get
            {
                return minAge;
            }
            set
            {
                minAge = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 24)]
        public long MaxAge
        {
            get
            {
                return maxAge;
            }
            set
            {
                maxAge = value;
            }
        }

        /// <summary>
        /// BirthdayStart and BirthdayEnd are text range ends. BirthdayMonth and BirthdayWeek at
        /// Orders 27 and 28 are numeric alternatives, and all four are optional and unrelated in
        /// this class.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 25)]
        public string BirthdayStart
        {
            get
            {
                return birthdayStart;
            }
            set
            {
                birthdayStart = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 26)]
        public string BirthdayEnd
        {
            get
            {
                return birthdayEnd;
            }
            set
            {
                birthdayEnd = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 27)]
        public long BirthdayMonth
        {
            get
            {
                return birthdayMonth;
            }
            set
            {
                birthdayMonth = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 28)]
        public long BirthdayWeek
        {
            get
            {
                return birthdayWeek;
            }
            set
            {
                birthdayWeek = value;
            }
        }

        /// <summary>
        /// Orders 29 to 34 group the signup filters: an age range, a start/end text pair, then a
        /// month and a week.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 29)]
        public long MinSignupAge
        {
            get
            {
                return minSignupAge;
            }
            set
            {
                minSignupAge = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 30)]
        public long MaxSignupAge
        {
            get
            {
                return maxSignupAge;
            }
            set
            {
                maxSignupAge = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 31)]
        public string SignupStart
        {
            get
            {
                return signupStart;
            }
            set
            {
                signupStart = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 32)]
        public string SignupEnd
        {
            get
            {
                return signupEnd;
            }
            set
            {
                signupEnd = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 33)]
        public long SignupAnniversaryMonth
        {
            get
            {
                return signupAnniversaryMonth;
            }
            set
            {
                signupAnniversaryMonth = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 34)]
        public long SignupAnniversaryWeek
        {
            get
            {
                return signupAnniversaryWeek;
            }
            set
            {
                signupAnniversaryWeek = value;
            }
        }

        /// <summary>
        /// Orders 35 to 40 repeat the signup layout for wedding-anniversary filters: an age range,
        /// a start/end text pair, and a month and a week as the last two elements.
        /// </summary>
        [DataMemberAttribute(IsRequired = false, Order = 35)]
        public long MinWeddingAnniversaryAge
        {
            get
            {
                return minWeddingAnniversaryAge;
            }
            set
            {
                minWeddingAnniversaryAge = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 36)]
        public long MaxWeddingAnniversaryAge
        {
            get
            {
                return maxWeddingAnniversaryAge;
            }
            set
            {
                maxWeddingAnniversaryAge = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 37)]
        public string WeddingAnniversaryStart
        {
            get
            {
                return weddingAnniversaryStart;
            }
            set
            {
                weddingAnniversaryStart = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 38)]
        public string WeddingAnniversaryEnd
        {
            get
            {
                return weddingAnniversaryEnd;
            }
            set
            {
                weddingAnniversaryEnd = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 39)]
        public long WeddingAnniversaryMonth
        {
            get
            {
                return weddingAnniversaryMonth;
            }
            set
            {
                weddingAnniversaryMonth = value;
            }
        }

        [DataMemberAttribute(IsRequired = false, Order = 40)]
        public long WeddingAnniversaryWeek
        {
            get
            {
                return weddingAnniversaryWeek;
            }
            set
            {
                weddingAnniversaryWeek = value;
            }
        }
    }

    /// <summary>
    /// Like every response in this file, it opens with Success at Order 0 and closes with Errors.
    /// All three members here are required, so an incoming message must carry Success, PlayerId and
    /// Errors elements. A null PlayerId still satisfies this as a nil element.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetAccountResponse
    {
        private bool success;
        private string playerId;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public string PlayerId
        {
            get
            {
                return playerId;
            }
            set
            {
                playerId = value;
            }
        }
        /// <summary>
        /// The initializer gives an instance created with new a non-null ErrorList until a caller
        /// replaces it. On read, the initializer does not run and the value comes from the Errors
        /// element. Placing the field between properties has no effect on element order, which
        /// comes only from Order.
        /// </summary>
        private ErrorList errors = new ErrorList();

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public ErrorList Errors
        {
            get
            {
                return errors;
            }
            set
            {
                errors = value;
            }
        }
    }

    /// <summary>
    /// Player is a reference that is null until set. A null value is written as a nil element,
    /// which still counts as present for IsRequired on read.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetPlayerPermissionResponse
    {
        private bool success;
        private PlayerPermissionsDetail player;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public PlayerPermissionsDetail Player
        {
            get
            {
                return player;
            }
            set
            {
                player = value;
            }
        }
        /// <summary>
        /// Same non-null starting ErrorList as the other responses. It holds only for instances
        /// built in code.
        /// </summary>
        private ErrorList errors = new ErrorList();

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public ErrorList Errors
        {
            get
            {
                return errors;
            }
            set
            {
                errors = value;
            }
        }
    }

    /// <summary>
    /// Same three-part layout as GetPlayerPermissionResponse: Success, a detail object, then
    /// Errors. The detail is a PlayerPermissionAndStatusDetail instead of a
    /// PlayerPermissionsDetail.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetPlayerOutletAccessByCardResponse
    {
        private bool success;
        private PlayerPermissionAndStatusDetail player;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public PlayerPermissionAndStatusDetail Player
        {
            get
            {
                return player;
            }
            set
            {
                player = value;
            }
        }
        private ErrorList errors = new ErrorList();

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public ErrorList Errors
        {
            get
            {
                return errors;
            }
            set
            {
                errors = value;
            }
        }
    }

    /// <summary>
    /// Returns four separate long totals at Orders 1 to 4, and Errors moves to Order 5. This class
    /// neither sums nor compares the totals. Each is set on its own and defaults to 0.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetPlayerPlayResponse
    {
        private bool success;
        private long slotsPoints;
        private long tablesPoints;
        private long adjustedPoints;
        private long bonusPoints;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public long SlotsPoints
        {
            get
            {
                return slotsPoints;
            }
            set
            {
                slotsPoints = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public long TablesPoints
        {
            get
            {
                return tablesPoints;
            }
            set
            {
                tablesPoints = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 3)]
        public long AdjustedPoints
        {
            get
            {
                return adjustedPoints;
            }
            set
            {
                adjustedPoints = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 4)]
        public long BonusPoints
        {
            get
            {
                return bonusPoints;
            }
            set
            {
                bonusPoints = value;
            }
        }
        private ErrorList errors = new ErrorList();

        [DataMemberAttribute(IsRequired = true, Order = 5)]
        public ErrorList Errors
        {
            get
            {
                return errors;
            }
            set
            {
                errors = value;
            }
        }
    }

    /// <summary>
    /// Cards starts as a new CardList, like Errors, so a response created with new holds non-null
    /// Cards and Errors until a caller replaces them. Both are required on read.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetActiveCardsResponse
    {
        private bool success;
        private CardList cards = new CardList();

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public CardList Cards
        {
            get
            {
                return cards;
            }
            set
            {
                cards = value;
            }
        }
        private ErrorList errors = new ErrorList();

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public ErrorList Errors
        {
            get
            {
                return errors;
            }
            set
            {
                errors = value;
            }
        }
    }

    /// <summary>
    /// The visit counts here are int, while the point totals elsewhere in this file are long. This
    /// class does not relate Visits to SlotsVisits plus TablesVisits. For example, values 5, 2 and
    /// 2 are carried as given.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class PlayerVisitsResponse
    {
        private bool success;
        private int visits;
        private int slotsVisits;
        private int tablesVisits;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }
        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public int Visits
        {
            get
            {
                return visits;
            }
            set
            {
                visits = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public int SlotsVisits
        {
            get
            {
                return slotsVisits;
            }
            set
            {
                slotsVisits = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 3)]
        public int TablesVisits
        {
            get
            {
                return tablesVisits;
            }
            set
            {
                tablesVisits = value;
            }
        }
        private ErrorList errors = new ErrorList();

        [DataMemberAttribute(IsRequired = true, Order = 4)]
        public ErrorList Errors
        {
            get
            {
                return errors;
            }
            set
            {
                errors = value;
            }
        }
    }

    /// <summary>
    /// Each date is a nullable DateTime, and each is required. The element must be present, but a
    /// missing date travels as a nil element and reads back as null rather than DateTime.MinValue.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class PlayerSpecialDatesResponse
    {
        private bool success;
        private DateTime? signupDate;
        private DateTime? birthDate;
        private DateTime? anniversaryDate;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }
        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public DateTime? SignupDate
        {
            get
            {
                return signupDate;
            }
            set
            {
                signupDate = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public DateTime? BirthDate
        {
            get
            {
                return birthDate;
            }
            set
            {
                birthDate = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 3)]
        public DateTime? AnniversaryDate
        {
            get
            {
                return anniversaryDate;
            }
            set
            {
                anniversaryDate = value;
            }
        }
        private ErrorList errors = new ErrorList();

        [DataMemberAttribute(IsRequired = true, Order = 4)]
        public ErrorList Errors
        {
            get
            {
                return errors;
            }
            set
            {
                errors = value;
            }
        }
    }

    /// <summary>
    /// Two independent long balances, both required, followed by Errors at Order 3.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetPointsBalanceResponse
    {
        private bool success;
        private long casinoPoints;
        private long leisurePoints;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public long CasinoPoints
        {
            get
            {
                return casinoPoints;
            }
            set
            {
                casinoPoints = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public long LeisurePoints
        {
            get
            {
                return leisurePoints;
            }
            set
            {
                leisurePoints = value;
            }
        }
        private ErrorList errors = new ErrorList();

        [DataMemberAttribute(IsRequired = true, Order = 3)]
        public ErrorList Errors
        {
            get
            {
                return errors;
            }
            set
            {
                errors = value;
            }
        }
    }

    /// <summary>
    /// Detail is a single PlayerVisitDetail reference, null until set. As with Player in the
    /// permission responses, a null value is written as a nil element.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetPlayerVisitResponse
    {
        private bool success;
        private PlayerVisitDetail detail;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public PlayerVisitDetail Detail
        {
            get
            {
                return detail;
            }
            set
            {
                detail = value;
            }
        }
        private ErrorList errors = new ErrorList();

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public ErrorList Errors
        {
            get
            {
                return errors;
            }
            set
            {
                errors = value;
            }
        }
    }

    /// <summary>
    /// Only Success and PlayerNum are required, and Players and Errors may be absent. When either
    /// is absent on read, it stays null, because the initializers below run only for instances
    /// built with new. A consumer of a read response cannot rely on them being non-null.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetSegmentedPlayersResponse
    {
        private bool success;
        /// <summary>
        /// PlayerNum is set on its own and is not derived from Players. A response can carry
        /// PlayerNum 10 with an empty Players list, and this class accepts that.
        /// </summary>
        private int playerNum;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public int PlayerNum
        {
            get
            {
                return playerNum;
            }
            set
            {
                playerNum = value;
            }
        }
        /// <summary>
        /// Starts as a new PlayerList for responses built in code, so a sender that leaves it
        /// untouched writes an empty list element.
        /// </summary>
        private PlayerList players = new PlayerList();

        [DataMemberAttribute(IsRequired = false, Order = 2)]
        public PlayerList Players
        {
            get
            {
                return players;
            }
            set
            {
                players = value;
            }
        }
        private ErrorList errors = new ErrorList();

        [DataMemberAttribute(IsRequired = false, Order = 3)]
        public ErrorList Errors
        {
            get
            {
                return errors;
            }
            set
            {
                errors = value;
            }
        }
    }

    /// <summary>
    /// Carries only the outcome: Success is required and Errors is optional. A message holding just
    /// a Success element deserializes, with Errors left null.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetSimpleResponse
    {
        private bool success;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }
        private ErrorList errors = new ErrorList();

        [DataMemberAttribute(IsRequired = false, Order = 1)]
        public ErrorList Errors
        {
            get
            {
                return errors;
            }
            set
            {
                errors = value;
            }
        }
    }

    /// <summary>
    /// Five long totals follow Success, then the Jackpots list and Errors, and all eight members
    /// are required. This class does not compute JackpotTotal from the other totals or from
    /// Jackpots. Each value is stored exactly as set.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.TelmeRen.example/TelmeRen/Velranex/Info/v1.1")]
    public class GetJackpotPayoutResponse
    {
        private bool success;
        private long outMovement;
        private long jackpotTotal;
        private long progressiveTotal;
        private long mysteryTotal;
        private long celebrationTotal;

        [DataMemberAttribute(IsRequired = true, Order = 0)]
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 1)]
        public long OutMovement
        {
            get
            {
                return outMovement;
            }
            set
            {
                outMovement = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 2)]
        public long JackpotTotal
        {
            get
            {
                return jackpotTotal;
            }
            set
            {
                jackpotTotal = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 3)]
        public long ProgressiveTotal
        {
            get
            {
                return progressiveTotal;
            }
            set
            {
                progressiveTotal = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 4)]
        public long MysteryTotal
        {
            get
            {
                return mysteryTotal;
            }
            set
            {
                mysteryTotal = value;
            }
        }

        [DataMemberAttribute(IsRequired = true, Order = 5)]
        public long CelebrationTotal
        {
            get
            {
                return celebrationTotal;
            }
            set
            {
                celebrationTotal = value;
            }
        }
        /// <summary>
        /// Starts as a new JackpotList, so a response created with new writes an empty list element
        /// rather than nil until a caller fills or replaces it.
        /// </summary>
        private JackpotList jackpots = new JackpotList();

        [DataMemberAttribute(IsRequired = true, Order = 6)]
        public JackpotList Jackpots
        {
            get
            {
                return jackpots;
            }
            set
            {
                jackpots = value;
            }
        }
        private ErrorList errors = new ErrorList();

        [DataMemberAttribute(IsRequired = true, Order = 7)]
        public ErrorList Errors
        {
            get
            {
                return errors;
            }
            set
            {
                errors = value;
            }
        }
    }
}

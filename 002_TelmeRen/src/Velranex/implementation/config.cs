/*
 * Exposes appSettings values as static properties, each read on first access and kept in a static
 * backing field for the life of the process. Required connection settings for the CMP, linked and
 * SDS servers and databases, plus CasinoCode, throw when absent or blank. Because nothing is
 * stored before the throw, every later access looks the key up again. Optional strings fall back
 * to fixed defaults or to an empty string, and numeric and boolean settings fall back to a default
 * whenever parsing fails. The getters take no lock, and the order in which properties are first
 * read does not matter.
 */
using System;
using System.Configuration;

namespace TelmeRen.Velranex.implementation
{
    static public class config
    {
        /// <summary>
        /// Public and writable, so any caller can change it for the whole process; no property in
        /// this class reads it.
        /// </summary>
        public static DateTime usageDate = new DateTime(2036, 1, 1);

        static string log4NetPath;
        public static string Log4NetPath
        {
            get
            {

                // Reloads while the cache is null or blank, so a missing log4netConfigPath key
                // returns null and is looked up again on every call; unlike most strings here, no
                // default is applied.
                if (log4NetPath == null || log4NetPath.Trim()=="")
                {
                    log4NetPath = ConfigurationManager.AppSettings["log4netConfigPath"];
                }
                return log4NetPath;
            }
        }

        static string cmpServer;
        public static string CMPServer
        {

            get
            {
                // The cached value is the raw setting, untrimmed; Trim is used only for the blank
                // test.
                if (cmpServer == null)
                {
                    string strCMPSserver= ConfigurationManager.AppSettings["CMPServer"];
                    if (strCMPSserver == null || strCMPSserver.Trim() == "")
                    {
                        // Throwing before the assignment leaves cmpServer null, so each later
                        // access repeats the lookup and throws again while the key stays missing
                        // or blank.
                        throw new Exception("Error in config. CMPServer not defined");
                    }
                    cmpServer = strCMPSserver;
                }
                return cmpServer;
            }

        }

        static string cmpDB;
        public static string CMPDB
        {

            get
            {
                if (cmpDB == null)
                {
                    string strCMPDB = ConfigurationManager.AppSettings["CMPDB"];
                    // Whitespace-only values count as missing, the same as an absent key.
                    if (strCMPDB == null || strCMPDB.Trim() == "")
                    {
                        throw new Exception("Error in config. CMPDB not defined");
                    }
                    cmpDB = strCMPDB;
                }
                return cmpDB;
            }

        }

        static string linkedServer;
        public static string LinkedServer
        {

            get
            {
                if (linkedServer == null)
                {
                    // Read from the LinkedServer key; the error message below names the same
                    // setting.
                    string arg = ConfigurationManager.AppSettings["LinkedServer"];
                    if (arg == null || arg.Trim() == "")
                    {
                        throw new Exception("Error in config. Incenti5 Linked Server not defined");
                    }
                    linkedServer = arg;
                }
                return linkedServer;
            }

        }

        static string linkedDB;
        public static string LinkedDB
        {

            get
            {
                if (linkedDB == null)
                {
                    string arg = ConfigurationManager.AppSettings["LinkedDB"];
                    if (arg == null || arg.Trim() == "")
                    {
                        // Same rule as LinkedServer: no default, so a missing LinkedDB fails on
                        // every access.
                        throw new Exception("Error in config. Incenti5 Linked DB not defined");
                    }
                    linkedDB = arg;
                }
                return linkedDB;
            }

        }

        static string cmpUser;
        public static string CMPUser
        {

            get
            {
                if (cmpUser == null)
                {
                    string strCMPUser = ConfigurationManager.AppSettings["CMPUser"];
                    // A missing or blank CMPUser falls back to a built-in account name, so this
                    // property never throws.
                    if (strCMPUser == null || strCMPUser.Trim()=="")
                    {
                        strCMPUser = "svccmpuser";
                    }
                    cmpUser = strCMPUser;
                }
                return cmpUser;
            }

        }

        static string cmpPassword;
        public static string CMPPassword
        {

            get
            {
                if (cmpPassword == null)
                {
                    string strCMPPassword = ConfigurationManager.AppSettings["CMPPassword"];
                    // An absent or blank CMPPassword uses the built-in fallback text below rather
                    // than failing.
                    if (strCMPPassword == null || strCMPPassword.Trim() == "")
                    {
                        strCMPPassword = "<CMP_PASSWORD>";
                    }
                    cmpPassword = strCMPPassword;
                }
                return cmpPassword;
            }

        }

        static string drawServer;
        public static string DrawServer
        {

            get
            {
                if (drawServer == null)
                {
                    string str = ConfigurationManager.AppSettings["DrawServer"];
                    if (str == null || str.Trim() == "")
                    {
                        // Blank values, including whitespace-only ones, become an empty string;
                        // since that is non-null it is cached and the setting is not read again.
                        str = "";
                    }
                    drawServer = str;
                }
                return drawServer;
            }
        }

        static string drawDB;
        public static string DrawDB
        {

            get
            {
                if (drawDB == null)
                {
                    string str = ConfigurationManager.AppSettings["DrawDB"];
                    if (str == null || str.Trim() == "")
                    {
                        str = "";
                    }
                    drawDB = str;
                }
                return drawDB;
            }
        }

        static string drawUser;
        public static string DrawUser
        {
            get
            {
                if (drawUser == null)
                {
                    string str = ConfigurationManager.AppSettings["DrawUser"];
                    if (str == null || str.Trim() == "")
                    {
                        // DrawUser, SDSUser and SDSReportingUser all share this fallback account
                        // name.
                        str = "svcappuser";
                    }
                    drawUser = str;
                }
                return drawUser;
            }
        }

        static string drawPassword;
        public static string DrawPassword
        {

            get
            {
                if (drawPassword == null)
                {
                    string str = ConfigurationManager.AppSettings["DrawPassword"];
                    if (str == null || str.Trim() == "")
                    {
                        str = "<DRAW_PASSWORD>";
                    }
                    drawPassword = str;
                }
                return drawPassword;
            }
        }

        static string sdsServer;
        public static string SDSServer
        {

            get
            {
                if (sdsServer == null)
                {
                    string str = ConfigurationManager.AppSettings["SDSServer"];
                    if (str == null || str.Trim() == "")
                    {
                        // SDS server and database are required, unlike the Draw and SDS reporting
                        // servers, which default to an empty string.
                        throw new Exception("Error in config. SDSServer not defined");
                    }
                    sdsServer = str;
                }
                return sdsServer;
            }
        }

        static string sdsDB;
        public static string SDSDB
        {

            get
            {
                if (sdsDB == null)
                {
                    string str = ConfigurationManager.AppSettings["SDSDB"];
                    if (str == null || str.Trim() == "")
                    {
                        throw new Exception("Error in config. SDSDB not defined");
                    }
                    sdsDB = str;
                }
                return sdsDB;
            }
        }

        static string sdsUser;
        public static string SDSUser
        {
            get
            {
                if (sdsUser == null)
                {
                    string str = ConfigurationManager.AppSettings["SDSUser"];
                    if (str == null || str.Trim() == "")
                    {
                        str = "svcappuser";
                    }
                    sdsUser = str;
                }
                return sdsUser;
            }
        }

        static string sdsPassword;
        public static string SDSPassword
        {

            get
            {
                if (sdsPassword == null)
                {
                    string str = ConfigurationManager.AppSettings["SDSPassword"];
                    if (str == null || str.Trim() == "")
                    {
                        // SDSReportingPassword falls back to this same text.
                        str = "<SDS_PASSWORD>";
                    }
                    sdsPassword = str;
                }
                return sdsPassword;
            }
        }

        static string sdsReportingServer;
        public static string SDSReportingServer
        {

            get
            {
                if (sdsReportingServer == null)
                {
                    string str = ConfigurationManager.AppSettings["SDSReportingServer"];
                    if (str == null || str.Trim() == "")
                    {
                        // An empty result means the setting was absent or blank; callers must
                        // check for it before using it as a server name.
                        str = "";
                    }
                    sdsReportingServer = str;
                }
                return sdsReportingServer;
            }
        }

        static string sdsCurrentReportingDB;
        public static string SDSCurrentReportingDB
        {

            get
            {
                if (sdsCurrentReportingDB == null)
                {
                    string str = ConfigurationManager.AppSettings["SDSCurrentReportingDB"];
                    if (str == null || str.Trim() == "")
                    {
                        str = "";
                    }
                    sdsCurrentReportingDB = str;
                }
                return sdsCurrentReportingDB;
            }
        }

        static string sdsPreviousReportingDB;
        public static string SDSPreviousReportingDB
        {
            get
            {
                if (sdsPreviousReportingDB == null)
                {
                    string str = ConfigurationManager.AppSettings["SDSPreviousReportingDB"];
                    if (str == null || str.Trim() == "")
                    {
                        // Same empty-string fallback as SDSCurrentReportingDB, cached after the
                        // first read.
                        str = "";
                    }
                    sdsPreviousReportingDB = str;
                }
                return sdsPreviousReportingDB;
            }
        }

        static string sdsReportingUser;
        public static string SDSReportingUser
        {

            get
            {
                if (sdsReportingUser == null)
                {
                    string str = ConfigurationManager.AppSettings["SDSReportingUser"];
                    if (str == null || str.Trim() == "")
                    {
                        str = "svcappuser";
                    }
                    sdsReportingUser = str;
                }
                return sdsReportingUser;
            }
        }

        static string sdsReportingPassword;
        public static string SDSReportingPassword
        {
            get
            {
                if (sdsReportingPassword == null)
                {
                    string str = ConfigurationManager.AppSettings["SDSReportingPassword"];
                    if (str == null || str.Trim() == "")
                    {
                        str = "<SDS_PASSWORD>";
                    }
                    sdsReportingPassword = str;
                }
                return sdsReportingPassword;
            }
        }

        /// <summary>
        /// 0 marks the value as not yet loaded. A configured value of 0 is therefore never cached,
        /// so each call re-reads and re-parses the setting and returns 0.
        /// </summary>
        static int sqlCommandTimeout = 0;
        public static int SQLCommandTimeout
        {

            get
            {
                if (sqlCommandTimeout == 0)
                {
                    // int.Parse throws on a missing key (null) or non-numeric text, and the empty
                    // catch keeps 120 in those cases. Example: "90" gives 90, "abc" gives 120.
                    int sct = 120;
                    try
                    {
                        sct = int.Parse(ConfigurationManager.AppSettings["SQLCommandTimeout"]);
                    }
                    catch 
                    {
                    }
                    sqlCommandTimeout = sct;
                }
                return sqlCommandTimeout;
            }
        }

        /// <summary>
        /// Nullable so that a cached false can be told apart from not yet loaded.
        /// </summary>
        static bool? useWindowsAuthentication;
        public static bool UseWindowsAuthentication
        {

            get
            {
                if (useWindowsAuthentication==null)
                {
                    bool UWA = false;
                    try
                    {
                        // bool.Parse accepts "true" or "false" in any letter case with surrounding
                        // whitespace; anything else, including a missing key, leaves false.
                        UWA = bool.Parse(ConfigurationManager.AppSettings["UseWindowsAuthentication"]);
                    }
                    catch
                    {

                    }

                    useWindowsAuthentication = UWA;
                }
                return (bool)useWindowsAuthentication;
            }
        }

        static string casinoCode;
        public static string CasinoCode
        {

            get
            {
                if (casinoCode == null)
                {
                    string cc = ConfigurationManager.AppSettings["CasinoCode"];
                    if (cc == null || cc.Trim() == "")
                    {
                        // Required like the server names: nothing is cached until a non-blank
                        // value is found.
                        throw new Exception("Error in config, CasinoCode not defined");
                    }
                    casinoCode = cc;
                }
                return casinoCode;
            }
        }

        static bool? useSDSAcctNo;
        public static bool UseSDSAcctNo
        {

            get
            {
                if (useSDSAcctNo == null)
                {
                    bool sdsAcctNo = false;
                    try
                    {
                        // Defaults to false when UseSDSAcctNo is missing or not a boolean.
                        sdsAcctNo = bool.Parse(ConfigurationManager.AppSettings["UseSDSAcctNo"]);
                    }
                    catch 
                    {
                    }
                    useSDSAcctNo = sdsAcctNo;
                }
                return (bool)useSDSAcctNo;
            }
        }

        static bool? usePlayerPoints;
        public static bool UsePlayerPoints
        {

            get
            {
                if (usePlayerPoints == null)
                {
                    // Unlike the other switches this one defaults to true, so only an explicit
                    // false setting turns it off.
                    bool upp = true;
                    try
                    {
                        upp = bool.Parse(ConfigurationManager.AppSettings["UsePlayerPoints"]);
                    }
                    catch 
                    {
                    }
                    usePlayerPoints = upp;
                }
                return (bool)usePlayerPoints;
            }
        }

        /// <summary>
        /// A nullable cache, so a parsed or default 0 is stored once, unlike the int settings that
        /// use 0 as their not-loaded marker.
        /// </summary>
        static int? pointsWrapValue;
        public static int PointsWrapValue
        {

            get { 
                if (pointsWrapValue==null)
                {
                    int pwv = 0;
                    try
                    {
                        // Any value in int range is accepted as is, including negatives; a missing
                        // or unparseable key leaves 0.
                        pwv = int.Parse(ConfigurationManager.AppSettings["PointsWrapValue"]);
                    }
                    catch
                    {
                    }
                    pointsWrapValue = pwv;
                }
                return (int)pointsWrapValue;
            }
        }

        static int meterValidity = 0;
        public static int MeterValidity
        {
            get
            {

                // Same zero-as-marker rule as SQLCommandTimeout, with a default of 120 when
                // meterValidity is missing or invalid.
                if (meterValidity == 0)
                {

                    int mv = 120;
                    try
                    {
                        mv = int.Parse(ConfigurationManager.AppSettings["meterValidity"]);
                    }
                    catch 
                    {

                    }
                    meterValidity = mv;
                }
                return meterValidity;
            }
        }

        /// <summary>
        /// DateTime's default value has a zero time of day, which the getter treats as not yet
        /// loaded.
        /// </summary>
        private static DateTime dayEndTime;
        public static DateTime DayEndTime
        {
            get 
            {
                // DateTime.Today.Date.TimeOfDay is always zero, so this reloads whenever the
                // cached time falls exactly at midnight: on first use, and on every call if the
                // setting is 00:00.
                if (dayEndTime.TimeOfDay == (DateTime.Today).Date.TimeOfDay)
                { 
                    // The default is 06:40 on the date of the call.
                    DateTime det = (DateTime.Today).Date.AddHours(6).AddMinutes(40);
                    try
                    {
                        string det1 = ConfigurationManager.AppSettings["dayEndTime"];
                        // Parses "H:M" by splitting at the first colon, so "7:15" gives today plus
                        // 7 hours and 15 minutes. A missing key (null), no colon (Substring(0, -1)
                        // throws) or non-numeric parts all fall back to 06:40.
                        det = (DateTime.Today).AddHours(
                            double.Parse(det1.Substring(0, (det1.IndexOf(":"))))).AddMinutes(
                            double.Parse(det1.Substring(det1.IndexOf(":") + 1)));
                    }
                    catch
                    {
                    }
                    // Once cached, the date part stays the day the value was loaded, and later
                    // calls return that same date.
                    dayEndTime = det;
                }
                return dayEndTime; 
            }
        }

        static long meterMovementCeiling = 0;
        public static long MeterMovementCeiling
        {

            get
            {
                if (meterMovementCeiling == 0)
                {
                    // The default is 2,500,000. long.Parse accepts values beyond int range, and a
                    // configured 0 is re-read on every call.
                    long mmc = 2500000;
                    try
                    {
                        mmc = long.Parse(ConfigurationManager.AppSettings["meterMovementCeiling"]);
                    }
                    catch 
                    {
                    }
                    meterMovementCeiling = mmc;
                }
                return meterMovementCeiling;
            }
        }

        static int jackpotDetailCacheLines = 0;
        public static int JackpotDetailCacheLines
        {

            get 
            {
                if (jackpotDetailCacheLines == 0)
                { 
                    // 30 is used when jackpotDetailCacheLines is missing or not an integer.
                    int jdcl = 30;
                    try
                    {
                        jdcl = int.Parse(ConfigurationManager.AppSettings["jackpotDetailCacheLines"]);
                    }
                    catch 
                    {                         
                    }
                    jackpotDetailCacheLines = jdcl;
                }
                return (int)jackpotDetailCacheLines;
            }
        }

        static int cacheValidity = 0;
        public static int CacheValidity
        {
            get
            { 
                if (cacheValidity == 0)
                { 
                    // 5 is used when cacheValidity is missing or not an integer; like the other
                    // int settings, a configured 0 is never cached.
                    int cv = 5;
                    try
                    {
                        cv = int.Parse(ConfigurationManager.AppSettings["cacheValidity"]);
                    }
                    catch 
                    {
                    }
                    cacheValidity = cv;
                }
                return cacheValidity; 
            }
        }

        static bool? empTestMode;
        public static bool EmpTestMode
        {

            get
            {
                if (empTestMode == null)
                {
                    // Defaults to false, so EmpTestMode is off unless the setting parses as true.
                    bool ESM = false;
                    try
                    {
                        ESM = bool.Parse(ConfigurationManager.AppSettings["EmpTestMode"]);
                    }
                    catch
                    {

                    }

                    empTestMode = ESM;
                }
                return (bool)empTestMode;
            }
        }
    }
}

/*
 * Answers player, card, play, jackpot and segment questions for one casino by building SQL text
 * against the CMP database and filling the contract's response objects. Each operation builds its
 * query from shared fragments (AcctNoColumn, PlayerColumns, PlayQuery, ByAccount, ByCard), passes
 * it with its parameters through Lookup or straight to QueryCMP, and copies each returned row into
 * the response in a callback. QueryCMP opens and closes its own connection on each call, so no
 * connection or reader outlives an operation. Operations that return a response catch their
 * failures, log them and add them to the response's Errors. Segment searches collect their
 * conditions in a SegmentFilter and call the date functions that CreateDBFunctions installs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TelmeRen.DBHelper;
using TelmeRen.Velranex.contract;
using log4net;

namespace TelmeRen.Velranex.implementation
{
    /// <summary>
    /// The work behind every operation of both service classes. Players, cards and rated play are
    /// read from the CMP database; a player's account number is the CMP player id, or the SDS
    /// account number when UseSDSAcctNo is set.
    /// </summary>
    public class TelmeRenVelranexInfoCommonMethods
    {
        /// <summary>
        /// One logger for the class, named after its type; Failed writes every caught failure to it
        /// with the exception attached.
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static string AcctNoColumn
        {
            get { return config.UseSDSAcctNo ? "p.sds_acct_no" : "cast(p.player_id as varchar(20))"; }
        }

        /// <summary>
        /// Player columns under the aliases ReadPlayer reads, so any query passed to ReadPlayer
        /// must select these and AcctNo. The consent columns are cast to bit so they read back as
        /// booleans.
        /// </summary>
        private const string PlayerColumns = @"p.title as Title, p.initials as Initials, p.first_name as FirstName,
  p.last_name as LastName, p.id_number as Id, p.passport_number as Passport, p.gender as Gender,
  p.card_tier as CardTier, p.tier_level as TierLevel, cast(p.sms_consent as bit) as CanCommunicateSMS,
  cast(p.email_consent as bit) as CanCommunicateEmail, p.contact_tel as ContactTel, p.email_address as EmailAddress";

        /// <summary>
        /// Every player of this casino with the sums of his rated play in the period (@start to
        /// @end, both included), limited to the areas when some are given.
        /// </summary>
        private static string PlayQuery(string columns, string where, int areas)
        {
            // Builds one placeholder per area, named from @area0 upward: areas 2 gives " and
            // r.area_code in (@area0, @area1)". The caller must add parameters with exactly those
            // names, as AccountPlay does; areas 0 adds no area filter.
            string areaFilter = areas == 0 ? "" : " and r.area_code in (" + string.Join(", ", Enumerable.Range(0, areas).Select(i => "@area" + i)) + ")";
            // The left join with coalesce keeps players without rated play in the period and gives
            // them zero sums, so a minimum of 0 still matches them. Visits count distinct gaming
            // dates, so two sessions on one date make one visit; slot and table figures split on
            // game_type 'S' and 'T'. The where argument is appended after the casino condition and
            // must bring its own and.
            return @"select " + AcctNoColumn + @" as AcctNo, " + columns + @",
  coalesce(v.visits, 0) as Visits, coalesce(v.slots_visits, 0) as SlotsVisits, coalesce(v.tables_visits, 0) as TablesVisits,
  coalesce(v.points, 0) as Points, coalesce(v.slots_points, 0) as SlotsPoints, coalesce(v.tables_points, 0) as TablesPoints,
  coalesce(v.adjusted_points, 0) as AdjustedPoints, coalesce(v.bonus_points, 0) as BonusPoints,
  coalesce(v.ti, 0) as TI, coalesce(v.td, 0) as TD, coalesce(v.th, 0) as TH
from dbo.player p
left join (
  select r.player_id,
    cast(count(distinct r.gaming_date) as int) as visits,
    cast(count(distinct case when r.game_type = 'S' then r.gaming_date end) as int) as slots_visits,
    cast(count(distinct case when r.game_type = 'T' then r.gaming_date end) as int) as tables_visits,
    cast(sum(r.points) as bigint) as points,
    cast(sum(case when r.game_type = 'S' then r.points else 0 end) as bigint) as slots_points,
    cast(sum(case when r.game_type = 'T' then r.points else 0 end) as bigint) as tables_points,
    cast(sum(r.adjusted_points) as bigint) as adjusted_points,
    cast(sum(r.bonus_points) as bigint) as bonus_points,
    cast(sum(r.ti) as decimal(19, 4)) as ti, cast(sum(r.td) as decimal(19, 4)) as td, cast(sum(r.th) as decimal(19, 4)) as th
  from dbo.rated_play r
  where r.gaming_date >= @start and r.gaming_date <= @end" + areaFilter + @"
  group by r.player_id) v on v.player_id = p.player_id
where p.casino_code = @casinoCode" + where;
        }

        private static string CMPConnectionString
        {
            // Chooses Windows authentication or a SQL login by config.UseWindowsAuthentication;
            // the connect timeout of 120 seconds is separate from the command timeout QueryCMP
            // sets.
            get { return config.UseWindowsAuthentication ? @"Integrated Security=SSPI;server=" + config.CMPServer + ";database=" + config.CMPDB + ";connection timeout=120" : @"user id=" + config.CMPUser + ";password=" + config.CMPPassword + ";server=" + config.CMPServer + ";Trusted_Connection=false;database=" + config.CMPDB + ";connection timeout=120"; }
        }

        /// <summary>
        /// Runs one command on the CMP database and hands each row to read; returns the number of
        /// rows.
        /// </summary>
        private int QueryCMP(string sql, IEnumerable<SqlParameter> parameters, Action<SqlDataReader> read)
        {
            // A new connection for each call, closed when the using block ends, also on an
            // exception; callers share no connection and each call pays for its own open.
            using (SqlConnection dbConn = new SqlConnection(CMPConnectionString))
            {
                dbConn.Open();
                using (SqlCommand cmd = new SqlCommand(sql, dbConn))
                {
                    cmd.CommandTimeout = config.SQLCommandTimeout;
                    // The parameters are added to the command as given; every @name in the SQL
                    // text needs one, or the server rejects the command.
                    cmd.Parameters.AddRange(parameters.ToArray());
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        // Rows are counted as they are handed to read; statements that return no
                        // result set, such as the delete and insert or the create function
                        // batches, give 0.
                        int rows = 0;
                        while (rdr.Read())
                        {
                            // read runs while the reader stands on the row, so it must take
                            // everything it needs from that row now; an exception in read leaves
                            // the loop and the using blocks still close reader and connection.
                            read(rdr);
                            rows++;
                        }
                        return rows;
                    }
                }
            }
        }

        private static SqlParameter Param(string name, SqlDbType type, object value)
        {
            // A null value becomes DBNull.Value, so the parameter is sent as SQL NULL instead of
            // being left out of the call.
            return new SqlParameter(name, type) { Value = value ?? DBNull.Value };
        }

        private static string ByAccount
        {
            // Starts with a line break and where, so it follows directly after "from dbo.player
            // p"; casino and account must both match, so an account of another casino counts as
            // unknown.
            get { return "\nwhere p.casino_code = @casinoCode and " + AcctNoColumn + " = @acctNo"; }
        }

        /// <summary>
        /// A card is found only through its player and only when that player belongs to this
        /// casino; the text starts at from, so the caller supplies the select list.
        /// </summary>
        private const string ByCard = @"
from dbo.card c
  join dbo.player p on p.player_id = c.player_id
where c.card_no = @cardNo and p.casino_code = @casinoCode";

        /// <summary>
        /// Reads the rows that sql finds for one account or card of this casino (@acctNo or
        /// @cardNo); an empty argument or no row adds an error and answers false.
        /// </summary>
        private bool Lookup(string key, string name, string sql, List<SqlParameter> parameters, ErrorList errors, Action<SqlDataReader> read)
        {
            // An empty key is reported without touching the database.
            if (Missing(key, name, errors))
            {
                return false;
            }
            // Both parameters go into the caller's list, which already holds any extra ones the
            // sql needs. name doubles as the parameter name and the label in messages, so "cardNo"
            // must match @cardNo in ByCard and "acctNo" must match @acctNo in ByAccount or
            // AccountPlay.
            parameters.Add(Param("@casinoCode", SqlDbType.NVarChar, config.CasinoCode));
            parameters.Add(Param("@" + name, SqlDbType.NVarChar, key));
            // One row or more counts as found; a card lookup with no row adds "Unknown card "
            // followed by the number, and any other name gives "Unknown account ".
            if (QueryCMP(sql, parameters, read) > 0)
            {
                return true;
            }
            errors.Add(new ProcessError() { ErrorMessage = (name == "cardNo" ? "Unknown card " : "Unknown account ") + key });
            return false;
        }

        /// <summary>Adds an error when the argument is empty; returns true then.</summary>
        private static bool Missing(string value, string name, ErrorList errors)
        {
            // Whitespace alone counts as empty; the message is the argument name followed by " is
            // empty", for example "acctNo is empty".
            if (!string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            errors.Add(new ProcessError() { ErrorMessage = name + " is empty" });
            return true;
        }

        private void Failed(string operation, Exception e, ErrorList errors)
        {
            // The full exception goes to the log and only its message to the caller's errors; the
            // operation's Success is left as it was.
            log.Error(operation + " failed: " + e.Message, e);
            errors.Add(new ProcessError() { ErrorMessage = e.Message });
        }

        private static void ReadPlayer(SqlDataReader rdr, PlayerPermissionsDetail player)
        {
            // Every query passed here selects AcctNo and the PlayerColumns aliases; a column
            // missing from the row would make the reader fail and end in the operation's errors.
            player.AcctNo = dbHelper.getDBStringVal(rdr, "AcctNo");
            player.Title = dbHelper.getDBStringVal(rdr, "Title");
            player.Initials = dbHelper.getDBStringVal(rdr, "Initials");
            player.FirstName = dbHelper.getDBStringVal(rdr, "FirstName");
            player.LastName = dbHelper.getDBStringVal(rdr, "LastName");
            player.Id = dbHelper.getDBStringVal(rdr, "Id");
            player.Passport = dbHelper.getDBStringVal(rdr, "Passport");
            player.Gender = dbHelper.getDBStringVal(rdr, "Gender");
            player.CardTier = dbHelper.getDBStringVal(rdr, "CardTier");
            player.TierLevel = dbHelper.getDBStringVal(rdr, "TierLevel");
            player.CanCommunicateSMS = dbHelper.getDBBoolVal(rdr, "CanCommunicateSMS");
            player.CanCommunicateEmail = dbHelper.getDBBoolVal(rdr, "CanCommunicateEmail");
            player.ContactTel = dbHelper.getDBStringVal(rdr, "ContactTel");
            player.EmailAddress = dbHelper.getDBStringVal(rdr, "EmailAddress");
        }

        /// <summary>
        /// Opens the CMP connection and runs a trivial query; any failure goes to the caller.
        /// </summary>
        public void TestConnection()
        {
            // The single row is read and discarded; only whether an exception comes matters.
            QueryCMP("select 1 as Connected", new SqlParameter[0], rdr => { });
        }

        /// <summary>
        /// The date rules of the segment searches: whole years from a date to today, its next
        /// anniversary (today included), the days to it, and its month and week of the year.
        /// </summary>
        private static readonly string[] DBFunctions =
        {
            @"create or alter function dbo.fnWholeYears(@d datetime) returns int as begin
  return datediff(year, @d, getdate()) - case when dateadd(year, datediff(year, @d, getdate()), @d) > cast(getdate() as date) then 1 else 0 end
end",
            @"create or alter function dbo.fnNextAnniversary(@d datetime) returns datetime as begin
  return dateadd(year, datediff(year, @d, getdate()) + case when dateadd(year, datediff(year, @d, getdate()), @d) < cast(getdate() as date) then 1 else 0 end, @d)
end",
            @"create or alter function dbo.fnDaysToAnniversary(@d datetime) returns int as begin
  return datediff(day, getdate(), dbo.fnNextAnniversary(@d))
end",
            @"create or alter function dbo.fnAnniversaryMonth(@d datetime) returns int as begin
  return month(dbo.fnNextAnniversary(@d))
end",
            @"create or alter function dbo.fnAnniversaryWeek(@d datetime) returns int as begin
  return datepart(week, dbo.fnNextAnniversary(@d))
end"
        };

        /// <summary>
        /// Creates or replaces the functions in the CMP database, so a second call is harmless;
        /// any failure goes to the caller.
        /// </summary>
        public void CreateDBFunctions()
        {
            // Each string is one create or alter batch run as its own command, with
            // fnNextAnniversary listed before the three functions that call it. fnWholeYears
            // subtracts one while this year's date is still ahead: born on the 15th of June and
            // checked on the 10th of June 24 calendar years later, datediff gives 24 and the
            // result is 23. fnNextAnniversary adds a year only when this year's date is already
            // past, so an anniversary falling today gives fnDaysToAnniversary 0.
            foreach (string function in DBFunctions)
            {
                // The segment queries call these functions, so this must have run on the CMP
                // database before any segment search; a failing batch stops the loop, and the
                // batches before it stay in place.
                QueryCMP(function, new SqlParameter[0], rdr => { });
            }
        }

        /// <summary>
        /// Play sums in the form the segment filters compare them, with coalesce so a player
        /// without play counts as 0. The order, points, slot points, table points, visits, slot
        /// visits, table visits, must match the minimum and maximum arrays in both segment
        /// operations.
        /// </summary>
        private static readonly string[] PlayBounds = { "coalesce(v.points, 0)", "coalesce(v.slots_points, 0)", "coalesce(v.tables_points, 0)", "coalesce(v.visits, 0)", "coalesce(v.slots_visits, 0)", "coalesce(v.tables_visits, 0)" };

        /// <summary>
        /// Adds the columns GetPlayerSegmentDetail reads beyond ReadPlayer's: Age through
        /// fnWholeYears and the raw birth and signup dates.
        /// </summary>
        private const string SegmentColumns = PlayerColumns + @",
  dbo.fnWholeYears(p.birth_date) as Age, p.birth_date as Birthday, p.signup_date as Signup";

        private static string Years(string column)
        {
            // Whole years since the date as fnWholeYears counts them; a null date gives a null
            // result, which fails every comparison, so such players drop out once a bound on it is
            // set.
            return "dbo.fnWholeYears(" + column + ")";
        }

        /// <summary>The conditions of a segment search, with their parameters.</summary>
        private class SegmentFilter
        {
            /// <summary>
            /// SegmentQuery joins these with and, so a player must meet all of them; an empty list
            /// leaves only the casino condition.
            /// </summary>
            public readonly List<string> Conditions = new List<string>();
            public readonly List<SqlParameter> Parameters = new List<SqlParameter>();

            private string Add(SqlDbType type, object value)
            {
                // Names come from the count of parameters so far, @f0, @f1 and on, so each is
                // unique within the filter and cannot clash with the @casinoCode, @start, @end and
                // @triggerId added later.
                string name = "@f" + Parameters.Count;
                Parameters.Add(Param(name, type, value));
                return name;
            }

            /// <summary>A minimum of 0 lets all through; a null maximum sets no upper bound.</summary>
            public void Range(string expression, long min, long? max)
            {
                // A minimum of 0 or below adds no lower bound. On an empty filter Range("x", 5,
                // 10) adds "x >= @f0" and "x <= @f1", while Range("x", 0, null) adds nothing.
                if (min > 0)
                {
                    Conditions.Add(expression + " >= " + Add(SqlDbType.BigInt, min));
                }
                if (max.HasValue)
                {
                    Conditions.Add(expression + " <= " + Add(SqlDbType.BigInt, max.Value));
                }
            }

            public void Ranges(string[] expressions, long[] mins, long?[] maxes)
            {
                // The three arrays are paired by index, so mins and maxes need at least as many
                // entries as expressions.
                for (int i = 0; i < expressions.Length; i++)
                {
                    Range(expressions[i], mins[i], maxes[i]);
                }
            }

            /// <summary>The condition, with {0} standing for the list of values; none: not set.</summary>
            public void In<T>(string condition, IEnumerable<T> values, SqlDbType type)
            {
                // Null or empty values add no condition, so the filter is skipped instead of
                // matching nobody. Otherwise each value gets its own parameter: two tier codes
                // with three parameters already present make "p.card_tier in (@f3, @f4)".
                if (values != null && values.Any())
                {
                    Conditions.Add(string.Format(condition, string.Join(", ", values.Select(v => Add(type, v)))));
                }
            }

            /// <summary>The next anniversary of the date: within days, in that month, week, or today (0 or false: not set).</summary>
            public void Anniversary(string column, long days, long month, long week, bool today)
            {
                // days becomes an upper bound on the days left with no lower bound: days 7 keeps
                // anniversaries from today to seven days ahead, and 0 sets nothing.
                Range("dbo.fnDaysToAnniversary(" + column + ")", 0, days > 0 ? days : (long?)null);
                if (month != 0)
                {
                    // Each condition set here adds to the others, so days 30 together with month 3
                    // requires both.
                    Conditions.Add("dbo.fnAnniversaryMonth(" + column + ") = " + Add(SqlDbType.BigInt, month));
                }
                if (week != 0)
                {
                    // The week comes from datepart(week) of the next anniversary, so it follows
                    // the server's DATEFIRST setting and the year that anniversary falls in.
                    Conditions.Add("dbo.fnAnniversaryWeek(" + column + ") = " + Add(SqlDbType.BigInt, week));
                }
                if (today)
                {
                    // The same test a days bound of 0 would make, since days 0 is read as unset.
                    Conditions.Add("dbo.fnDaysToAnniversary(" + column + ") = 0");
                }
            }

            /// <summary>
            /// Month and day of the date from start to end (yyyy-MM-dd, the year passed over); a
            /// window whose start comes after its end crosses the new year.
            /// </summary>
            public void Window(string column, string start, string end)
            {
                // Month times 100 plus day turns a date into a number that sorts within the year:
                // the 3rd of March is 303 and the 20th of December 1220.
                string monthDay = "(month(" + column + ") * 100 + day(" + column + "))";
                long? from = MonthDay(start);
                long? to = MonthDay(end);
                // A start after the end wraps over the new year: the 20th of December to the 10th
                // of January gives 1220 and 110, so either side is taken with or, in parentheses
                // so it binds correctly with the other and conditions.
                if (from.HasValue && to.HasValue && from > to)
                {
                    Conditions.Add("(" + monthDay + " >= " + Add(SqlDbType.BigInt, from) + " or " + monthDay + " <= " + Add(SqlDbType.BigInt, to) + ")");
                    return;
                }
                // Otherwise an ordinary range; with no start, from ?? 0 makes Range skip the lower
                // bound, with no end there is no upper one, and a window with neither date adds
                // nothing.
                Range(monthDay, from ?? 0, to);
            }

            private static long? MonthDay(string day)
            {
                DateTime? date = Day(day);
                // The year is dropped; without a date the result is null, which Window reads as
                // that side unset.
                return date.HasValue ? date.Value.Month * 100 + date.Value.Day : (long?)null;
            }
        }

        /// <summary>A date written yyyy-MM-dd; null or empty is none.</summary>
        private static DateTime? Day(string day)
        {
            // Any other layout, such as a time part or another separator, makes ParseExact throw a
            // FormatException, which the calling operation catches and reports as an error.
            return string.IsNullOrEmpty(day) ? (DateTime?)null : DateTime.ParseExact(day, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>The players of this casino that meet every condition, with play from start to end.</summary>
        private string SegmentQuery(SegmentFilter filter, DateTime? start, DateTime? end)
        {
            // These follow the filter's own parameters; the names cannot clash since filter names
            // start with @f.
            filter.Parameters.Add(Param("@casinoCode", SqlDbType.NVarChar, config.CasinoCode));
            // Without a period the widest range the SQL datetime type holds is used, so all rated
            // play is summed.
            filter.Parameters.Add(Param("@start", SqlDbType.DateTime, start ?? new DateTime(1753, 1, 1)));
            filter.Parameters.Add(Param("@end", SqlDbType.DateTime, end ?? new DateTime(9999, 12, 31)));
            // Each condition goes on a new line with and after the casino condition; no area
            // filter is used, so play in every area counts.
            return PlayQuery(SegmentColumns, string.Concat(filter.Conditions.Select(c => "\n  and " + c)), 0);
        }

        /// <summary>
        /// Writes the account numbers of the matching players for the promotion trigger into the
        /// promotions database, in place of that trigger's earlier result.
        /// </summary>
        public GetSimpleResponse RefreshSegmentationResult(SegmentationSearchRequest request)
        {
            GetSimpleResponse response = new GetSimpleResponse();
            try
            {
                SegmentFilter filter = new SegmentFilter();
                // Here only int.MaxValue means no upper bound; any other maximum, 0 included, is a
                // real bound, so a maximum of 0 keeps only players at 0. Minimums still follow
                // Range, where 0 sets none.
                Func<int, long?> max = value => value == int.MaxValue ? (long?)null : value;
                filter.Ranges(PlayBounds,
                    new long[] { request.minPoints, request.minSlotsPoints, request.minTablesPoints, request.minVisits, request.minSlotsVisits, request.minTablesVisits },
                    new[] { max(request.maxPoints), max(request.maxSlotsPoints), max(request.maxTablesPoints), max(request.maxVisits), max(request.maxSlotsVisits), max(request.maxTablesVisits) });
                // Age and membership years both go through fnWholeYears, on the birth and the
                // signup date.
                filter.Range(Years("p.birth_date"), request.minAge, max(request.maxAge));
                filter.Range(Years("p.signup_date"), request.minSignupAge, max(request.maxSignupAge));
                filter.Anniversary("p.birth_date", request.daysUntilNextBDay, request.birthdayMonth, request.birthdayWeek, request.birthdayToday);
                filter.Anniversary("p.signup_date", request.daysUnitlNextAniversary, request.aniversaryMonth, request.aniversaryWeek, request.aniversaryToday);
                // Tier, group and account lists each narrow the search only when given; group
                // membership is checked through dbo.player_group, and accounts are compared in the
                // AcctNoColumn form.
                filter.In("p.card_tier in ({0})", request.TierCodes, SqlDbType.NVarChar);
                filter.In("p.player_id in (select g.player_id from dbo.player_group g where g.group_id in ({0}))", request.GroupIds, SqlDbType.Int);
                filter.In(AcctNoColumn + " in ({0})", request.AccountList, SqlDbType.NVarChar);
                // gender 1 keeps 'M' and 2 keeps 'F'; any other value adds no gender condition.
                if (request.gender == 1 || request.gender == 2)
                {
                    filter.Conditions.Add("p.gender = " + (request.gender == 1 ? "'M'" : "'F'"));
                }
                // Without UseCustomDatePeriods, StartDate and EndDate are ignored and all play
                // counts.
                string query = SegmentQuery(filter, request.UseCustomDatePeriods ? request.StartDate : (DateTime?)null, request.UseCustomDatePeriods ? request.EndDate : (DateTime?)null);
                // The result table lives in the database reached through the linked server and
                // database named in config.
                string table = "[" + config.LinkedServer + "].[" + config.LinkedDB + "].dbo.segmentation_result";
                // Added to the filter's list after SegmentQuery, so the delete, the insert and the
                // inner select share one parameter set in one command.
                filter.Parameters.Add(Param("@triggerId", SqlDbType.BigInt, request.PromotionTriggerHeaderTxID));
                // One batch: the trigger's earlier rows are deleted, then one row per matching
                // account is inserted, taking AcctNo from the segment query used as a derived
                // table. Neither statement returns rows, so the count from QueryCMP goes unused
                // and Success does not depend on how many players matched.
                QueryCMP("delete from " + table + " where promotion_trigger_header_tx_id = @triggerId;\n" +
                    "insert into " + table + " (promotion_trigger_header_tx_id, acct_no)\nselect @triggerId, s.AcctNo from (\n" + query + ") s",
                    filter.Parameters, rdr => { });
                response.Success = true;
            }
            catch (Exception e)
            {
                Failed("RefreshSegmentationResult", e, response.Errors);
            }
            return response;
        }

        public GetAccountResponse GetPlayerId(string cardNo)
        {
            GetAccountResponse response = new GetAccountResponse();
            try
            {
                // PlayerId receives the account number in the AcctNoColumn form, which is the SDS
                // account number when UseSDSAcctNo is set; if several rows come back, the last one
                // read stays.
                response.Success = Lookup(cardNo, "cardNo", "select " + AcctNoColumn + " as AcctNo" + ByCard, new List<SqlParameter>(), response.Errors,
                    rdr => response.PlayerId = dbHelper.getDBStringVal(rdr, "AcctNo"));
            }
            catch (Exception e)
            {
                Failed("GetPlayerId", e, response.Errors);
            }
            return response;
        }

        public GetPlayerPermissionResponse GetPlayerPermissions(string acctNo)
        {
            GetPlayerPermissionResponse response = new GetPlayerPermissionResponse();
            try
            {
                response.Success = Lookup(acctNo, "acctNo", "select " + AcctNoColumn + " as AcctNo, " + PlayerColumns + "\nfrom dbo.player p" + ByAccount, new List<SqlParameter>(), response.Errors,
                    rdr =>
                    {
                        // A new detail for each row, so the Player returned is the last row read.
                        response.Player = new PlayerPermissionsDetail();
                        ReadPlayer(rdr, response.Player);
                    });
            }
            catch (Exception e)
            {
                Failed("GetPlayerPermissions", e, response.Errors);
            }
            return response;
        }

        /// <summary>
        /// A banned, expired or lost card still answers Success: its flags tell the caller.
        /// </summary>
        public GetPlayerOutletAccessByCardResponse OutletAccessByCard(string cardNo)
        {
            GetPlayerOutletAccessByCardResponse response = new GetPlayerOutletAccessByCardResponse();
            try
            {
                // The status columns are cast to bit so they read as booleans; the card columns
                // come from the card row the lookup matched.
                response.Success = Lookup(cardNo, "cardNo", "select " + AcctNoColumn + " as AcctNo, " + PlayerColumns + @",
  cast(p.is_banned as bit) as IsBanned, cast(p.is_self_banned as bit) as IsSelfBanned, cast(p.is_inactive as bit) as IsInactive,
  c.expiry_date as ExpiryDate, cast(c.is_lost_stolen as bit) as CardLostStolen, c.card_status as CardStatus" + ByCard,
                    new List<SqlParameter>(), response.Errors,
                    rdr =>
                    {
                        PlayerPermissionAndStatusDetail player = new PlayerPermissionAndStatusDetail();
                        ReadPlayer(rdr, player);
                        DateTime? expiry = dbHelper.getDBDateVal(rdr, "ExpiryDate");
                        // A card without an expiry date never counts as expired, and one expiring
                        // today is still valid, since the test is strictly before today.
                        player.CardExpired = expiry.HasValue && expiry.Value < DateTime.Today;
                        player.IsBanned = dbHelper.getDBBoolVal(rdr, "IsBanned");
                        player.IsSelfBanned = dbHelper.getDBBoolVal(rdr, "IsSelfBanned");
                        player.CardLostStolen = dbHelper.getDBBoolVal(rdr, "CardLostStolen");
                        player.IsInactive = dbHelper.getDBBoolVal(rdr, "IsInactive");
                        player.CardStatus = dbHelper.getDBStringVal(rdr, "CardStatus");
                        response.Player = player;
                    });
            }
            catch (Exception e)
            {
                Failed("OutletAccessByCard", e, response.Errors);
            }
            return response;
        }

        /// <summary>
        /// Reads one account's sums of rated play in the period, in the areas of the comma-separated
        /// list (none: all); an empty or unknown account adds an error and answers false.
        /// </summary>
        private bool AccountPlay(string acctNo, DateTime start, DateTime end, string areaList, ErrorList errors, Action<SqlDataReader> read)
        {
            // Splits at commas, trims each entry and drops empty ones: " A, B,,C" gives A, B and
            // C, and null gives none, which means no area filter.
            List<string> areas = (areaList ?? "").Split(',').Select(a => a.Trim()).Where(a => a != "").ToList();
            List<SqlParameter> parameters = new List<SqlParameter>
            {
                Param("@start", SqlDbType.DateTime, start),
                Param("@end", SqlDbType.DateTime, end)
            };
            // These names must match the @area placeholders PlayQuery builds from areas.Count.
            for (int i = 0; i < areas.Count; i++)
            {
                parameters.Add(Param("@area" + i, SqlDbType.NVarChar, areas[i]));
            }
            // The where text follows the casino condition and Lookup adds @casinoCode and @acctNo;
            // the extra BirthDate column serves GetPlayerVisitDetail.
            return Lookup(acctNo, "acctNo", PlayQuery("p.birth_date as BirthDate", " and " + AcctNoColumn + " = @acctNo", areas.Count), parameters, errors, read);
        }

        public GetPlayerPlayResponse GetPlayerPlayInfo(GetPlayerPlayRequest reqst)
        {
            GetPlayerPlayResponse response = new GetPlayerPlayResponse();
            try
            {
                // PluginIdentifier is used in this log line and nowhere else here.
                log.Info("GetPlayerPlayInfo for " + reqst.PluginIdentifier);
                // An account without play in the period still has its row from the left join, so
                // it answers Success with zero sums.
                response.Success = AccountPlay(reqst.AcctNo, reqst.Start, reqst.End, reqst.AreaList, response.Errors, rdr =>
                    {
                        response.SlotsPoints = dbHelper.getDBLongVal(rdr, "SlotsPoints");
                        response.TablesPoints = dbHelper.getDBLongVal(rdr, "TablesPoints");
                        response.AdjustedPoints = dbHelper.getDBLongVal(rdr, "AdjustedPoints");
                        response.BonusPoints = dbHelper.getDBLongVal(rdr, "BonusPoints");
                    });
            }
            catch (Exception e)
            {
                Failed("GetPlayerPlayInfo", e, response.Errors);
            }
            return response;
        }

        public GetActiveCardsResponse GetPlayerActiveCards(string acctNo)
        {
            GetActiveCardsResponse response = new GetActiveCardsResponse();
            try
            {
                // The left join keeps the player's row when no card qualifies, so a known account
                // without an active card answers Success. A card qualifies when it is not lost or
                // stolen and has no expiry or one of today or later; @today is today's date at
                // midnight.
                response.Success = Lookup(acctNo, "acctNo", @"select c.card_no as CardNumber
from dbo.player p
  left join dbo.card c on c.player_id = p.player_id and c.is_lost_stolen = 0 and (c.expiry_date is null or c.expiry_date >= @today)" + ByAccount,
                    new List<SqlParameter> { Param("@today", SqlDbType.DateTime, DateTime.Today) }, response.Errors,
                    rdr =>
                    {
                        string card = dbHelper.getDBStringVal(rdr, "CardNumber");
                        if (card != null)
                        {
                            response.Cards.Add(new CardNumbers() { CardNumber = card });
                        }
                    });
            }
            catch (Exception e)
            {
                Failed("GetPlayerActiveCards", e, response.Errors);
            }
            return response;
        }

        public PlayerVisitsResponse GetPlayerVisits(PlayerVisitRequest reqst)
        {
            PlayerVisitsResponse response = new PlayerVisitsResponse();
            try
            {
                // No area list, so visits in every area count, each a distinct gaming date as
                // PlayQuery counts them.
                response.Success = AccountPlay(reqst.AcctNo, reqst.Start, reqst.End, null, response.Errors, rdr =>
                    {
                        response.Visits = dbHelper.getDBIntVal(rdr, "Visits");
                        response.SlotsVisits = dbHelper.getDBIntVal(rdr, "SlotsVisits");
                        response.TablesVisits = dbHelper.getDBIntVal(rdr, "TablesVisits");
                    });
            }
            catch (Exception e)
            {
                Failed("GetPlayerVisits", e, response.Errors);
            }
            return response;
        }

        /// <summary>
        /// A PayoutDetail for the caller's period, to the second; Jackpots holds its largest
        /// NumberOfLines payouts.
        /// </summary>
        public GetJackpotPayoutResponse GetJackpotPayouts(GetJackpotPayoutRequest reqst)
        {
            GetJackpotPayoutResponse response = new GetJackpotPayoutResponse();
            try
            {
                // The period goes to PayoutDetail as the caller gave it; totals and list are
                // copied out after construction, and an exception there is reported like a query
                // failure.
                PayoutDetail detail = new PayoutDetail(reqst.Start, reqst.End, false, reqst.NumberOfLines);
                response.OutMovement = detail.OutMovement;
                response.JackpotTotal = detail.JackpotTotal;
                response.ProgressiveTotal = detail.ProgressiveTotal;
                response.MysteryTotal = detail.MysteryTotal;
                response.CelebrationTotal = detail.CelebrationTotal;
                response.Jackpots = detail.lst;
                response.Success = true;
            }
            catch (Exception e)
            {
                Failed("GetJackpotPayouts", e, response.Errors);
            }
            return response;
        }

        public PlayerSpecialDatesResponse GetPlayerSpecialDates(string acctNo)
        {
            PlayerSpecialDatesResponse response = new PlayerSpecialDatesResponse();
            try
            {
                response.Success = Lookup(acctNo, "acctNo", "select p.signup_date as SignupDate, p.birth_date as BirthDate, p.anniversary_date as AnniversaryDate\nfrom dbo.player p" + ByAccount, new List<SqlParameter>(), response.Errors,
                    rdr =>
                    {
                        response.SignupDate = dbHelper.getDBDateVal(rdr, "SignupDate");
                        response.BirthDate = dbHelper.getDBDateVal(rdr, "BirthDate");
                        response.AnniversaryDate = dbHelper.getDBDateVal(rdr, "AnniversaryDate");
                    });
            }
            catch (Exception e)
            {
                Failed("GetPlayerSpecialDates", e, response.Errors);
            }
            return response;
        }

        public GetPointsBalanceResponse GetPointsBalances(string acctNo)
        {
            GetPointsBalanceResponse response = new GetPointsBalanceResponse();
            try
            {
                // Balances are stored columns of the player row, not sums of rated play.
                response.Success = Lookup(acctNo, "acctNo", "select p.casino_points as CasinoPoints, p.leisure_points as LeisurePoints\nfrom dbo.player p" + ByAccount, new List<SqlParameter>(), response.Errors,
                    rdr =>
                    {
                        response.CasinoPoints = dbHelper.getDBLongVal(rdr, "CasinoPoints");
                        response.LeisurePoints = dbHelper.getDBLongVal(rdr, "LeisurePoints");
                    });
            }
            catch (Exception e)
            {
                Failed("GetPointsBalances", e, response.Errors);
            }
            return response;
        }

        public GetPlayerVisitResponse GetPlayerVisitDetail(PlayerVisitRequest reqst)
        {
            GetPlayerVisitResponse response = new GetPlayerVisitResponse();
            try
            {
                response.Success = AccountPlay(reqst.AcctNo, reqst.Start, reqst.End, null, response.Errors, rdr =>
                    {
                        PlayerVisitDetail detail = new PlayerVisitDetail();
                        DateTime? birth = dbHelper.getDBDateVal(rdr, "BirthDate");
                        if (birth.HasValue)
                        {
                            DateTime today = DateTime.Today;
                            // Whole years, less one while this year's birthday is still ahead:
                            // born on the 15th of June and checked on the 10th of June 30 calendar
                            // years later, the difference is 30, AddYears(-30) lands on the 10th
                            // of June of the birth year, the birth date is later, so Age is 29.
                            // Without a birth date, Age and BirthdayMonth are not set.
                            detail.Age = today.Year - birth.Value.Year - (birth.Value.Date > today.AddYears(-(today.Year - birth.Value.Year)) ? 1 : 0);
                            // The month of the birth date itself, not of the next birthday.
                            detail.BirthdayMonth = birth.Value.Month;
                        }
                        detail.Visits = dbHelper.getDBIntVal(rdr, "Visits");
                        // The sums are read as bigint and narrowed to int for the detail.
                        detail.SlotsPoints = (int)dbHelper.getDBLongVal(rdr, "SlotsPoints");
                        detail.TablesPoints = (int)dbHelper.getDBLongVal(rdr, "TablesPoints");
                        detail.TI = dbHelper.getDBDecimalVal(rdr, "TI");
                        detail.TD = dbHelper.getDBDecimalVal(rdr, "TD");
                        detail.TH = dbHelper.getDBDecimalVal(rdr, "TH");
                        response.Detail = detail;
                    });
            }
            catch (Exception e)
            {
                Failed("GetPlayerVisitDetail", e, response.Errors);
            }
            return response;
        }

        /// <summary>
        /// Counts this casino's players that meet every bound that is set (a maximum of 0 is not
        /// set); Players holds their details only when Detail is asked for.
        /// </summary>
        public GetSegmentedPlayersResponse GetPlayerSegmentDetail(GetSegmentedPlayersRequest reqst)
        {
            GetSegmentedPlayersResponse response = new GetSegmentedPlayersResponse();
            try
            {
                SegmentFilter filter = new SegmentFilter();
                // Here a maximum of 0 or below means no upper bound, unlike
                // RefreshSegmentationResult where only int.MaxValue does; minimums of 0 add
                // nothing in either.
                Func<long, long?> max = value => value > 0 ? value : (long?)null;
                filter.Ranges(PlayBounds,
                    new[] { reqst.MinPoints, reqst.MinSlotsPoints, reqst.MinTablesPoints, reqst.MinVisits, reqst.MinSlotsVisits, reqst.MinTablesVisits },
                    new[] { max(reqst.MaxPoints), max(reqst.MaxSlotsPoints), max(reqst.MaxTablesPoints), max(reqst.MaxVisits), max(reqst.MaxSlotsVisits), max(reqst.MaxTablesVisits) });
                filter.Range(Years("p.birth_date"), reqst.MinAge, max(reqst.MaxAge));
                filter.Range(Years("p.signup_date"), reqst.MinSignupAge, max(reqst.MaxSignupAge));
                // Wedding anniversary years use anniversary_date under the same whole-years rule.
                filter.Range(Years("p.anniversary_date"), reqst.MinWeddingAnniversaryAge, max(reqst.MaxWeddingAnniversaryAge));
                // Windows compare month and day only; month and week then match the next
                // anniversary, while days and today are not offered here, hence the zero and
                // false.
                filter.Window("p.birth_date", reqst.BirthdayStart, reqst.BirthdayEnd);
                filter.Window("p.signup_date", reqst.SignupStart, reqst.SignupEnd);
                filter.Window("p.anniversary_date", reqst.WeddingAnniversaryStart, reqst.WeddingAnniversaryEnd);
                filter.Anniversary("p.birth_date", 0, reqst.BirthdayMonth, reqst.BirthdayWeek, false);
                filter.Anniversary("p.signup_date", 0, reqst.SignupAnniversaryMonth, reqst.SignupAnniversaryWeek, false);
                filter.Anniversary("p.anniversary_date", 0, reqst.WeddingAnniversaryMonth, reqst.WeddingAnniversaryWeek, false);
                // Start and End arrive as yyyy-MM-dd text and go through Day; empty means no bound
                // on that side of the period.
                QueryCMP(SegmentQuery(filter, Day(reqst.Start), Day(reqst.End)), filter.Parameters, rdr =>
                {
                    // Every row is counted, whether or not details are asked for.
                    response.PlayerNum++;
                    if (!reqst.Detail)
                    {
                        return;
                    }
                    PlayerPermissionsDetail player = new PlayerPermissionsDetail();
                    ReadPlayer(rdr, player);
                    // ReadPlayer fills a PlayerPermissionsDetail whose fields are copied across;
                    // the play sums and dates are read straight from the row, with Birthday and
                    // Signup formatted yyyy-MM-dd and left null when the date is absent.
                    response.Players.Add(new PlayerDetail()
                    {
                        AcctNo = player.AcctNo,
                        Title = player.Title,
                        Initials = player.Initials,
                        FirstName = player.FirstName,
                        LastName = player.LastName,
                        Id = player.Id,
                        Passport = player.Passport,
                        Gender = player.Gender,
                        CardTier = player.CardTier,
                        CanCommunicateSMS = player.CanCommunicateSMS,
                        CanCommunicateEmail = player.CanCommunicateEmail,
                        ContactTel = player.ContactTel,
                        EmailAddress = player.EmailAddress,
                        Visits = dbHelper.getDBIntVal(rdr, "Visits"),
                        SlotsPoints = (int)dbHelper.getDBLongVal(rdr, "SlotsPoints"),
                        TablesPoints = (int)dbHelper.getDBLongVal(rdr, "TablesPoints"),
                        Age = dbHelper.getDBIntVal(rdr, "Age"),
                        Birthday = dbHelper.getDBDateVal(rdr, "Birthday")?.ToString("yyyy-MM-dd"),
                        Signup = dbHelper.getDBDateVal(rdr, "Signup")?.ToString("yyyy-MM-dd")
                    });
                });
                response.Success = true;
            }
            catch (Exception e)
            {
                Failed("GetPlayerSegmentDetail", e, response.Errors);
            }
            return response;
        }

        /// <summary>
        /// The order of PayoutDetail's sort: the largest amount first.
        /// </summary>
        public int AmountOrder(JPotDetail a, JPotDetail b)
        {
            // Comparing b with a reverses the usual order: for amounts 50 as a and 200 as b the
            // result is positive, so 200 sorts first; equal amounts give 0. The signature fits
            // Comparison<JPotDetail>, which List.Sort accepts.
            return b.Amount.CompareTo(a.Amount);
        }
    }
}

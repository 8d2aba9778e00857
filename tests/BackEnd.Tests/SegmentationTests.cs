/*
 * Exercises the two segment searches of TelmeRenVelranexInfoService against the seeded players.
 * xUnit builds a new instance for each test, so before every test the constructor reloads the
 * players, adds 1004 and a group row for 1002, and creates the database functions the searches
 * call. Segment returns sorted account numbers from a response, and Refresh returns those written
 * to the Promotions database.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TelmeRen.Velranex.contract;
using TelmeRen.Velranex.implementation;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The two segment searches over players 1001 (born 1 May 1980, Gold, much play), 1002 (born
    /// 20 December 1990, Silver, group 5, little play) and 1004 (thirty years old today, no play).
    /// </summary>
    public class SegmentationTests
    {
        readonly TelmeRenVelranexInfoService service = new TelmeRenVelranexInfoService();

        public SegmentationTests()
        {
            Players.Load();
            // Born exactly thirty years before today, 1004 is 30 in whole years and has its
            // birthday today. It has no rated play.
            Db.Insert("CMP", "dbo.player", new { player_id = 1004, sds_acct_no = "S-1004", casino_code = "TR01", card_tier = "Bronze", gender = "M", birth_date = DateTime.Today.AddYears(-30), signup_date = new DateTime(2024, 3, 3) });
            Db.Insert("CMP", "dbo.player_group", new { player_id = 1002, group_id = 5 });
            service.CreateDBFunctions();
        }

        IEnumerable<string> Segment(GetSegmentedPlayersRequest request)
        {
            request.Detail = true;
            var response = service.GetPlayerSegmentDetail(request);
            Assert.True(response.Success, string.Join(";", response.Errors.Select(e => e.ErrorMessage)));
            Assert.Equal(response.PlayerNum, response.Players.Count);
            return response.Players.Select(p => p.AcctNo).OrderBy(a => a);
        }

        string[] Refresh(SegmentationSearchRequest request)
        {
            // Every refresh writes under trigger 77, and the query reads back only that trigger's
            // rows.
            request.PromotionTriggerHeaderTxID = 77;
            Assert.True(service.RefreshSegmentationResult(request).Success);
            return Db.Column("Promotions", "select acct_no from dbo.segmentation_result where promotion_trigger_header_tx_id = 77 order by acct_no");
        }

        /// <summary>
        /// Moves the date into this year, or into the next if it has already passed, and numbers
        /// its week with weeks starting on Sunday and week 1 holding 1 January. For example,
        /// 1990-12-20 seen on 1 June gives this year's 20 December.
        /// </summary>
        static int WeekOfNextAnniversary(DateTime date)
        {
            DateTime next = date.AddYears(DateTime.Today.Year - date.Year);
            if (next < DateTime.Today) next = next.AddYears(1);
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(next, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
        }

        [Fact]
        public void CreateDBFunctionsTwiceIsHarmless()
        {
            // The functions already exist from the constructor, so this second call must not fail.
            service.CreateDBFunctions();
            Assert.Equal(new[] { "1004" }, Segment(new GetSegmentedPlayersRequest { MinAge = 30, MaxAge = 30 }));
        }

        [Fact]
        public void SearchesBeforeCreateDBFunctionsAnswerTheDatabaseMessage()
        {
            // Dropping fnWholeYears makes both searches fail. The segment search must pass on the
            // database's error, which names the function.
            Db.Exec("CMP", "drop function dbo.fnWholeYears");
            var segment = service.GetPlayerSegmentDetail(new GetSegmentedPlayersRequest());
            var refresh = service.RefreshSegmentationResult(new SegmentationSearchRequest());
            Assert.False(segment.Success || refresh.Success);
            Assert.Contains("fnwholeyears", segment.Errors.Single().ErrorMessage, StringComparison.OrdinalIgnoreCase);
            Assert.Single(refresh.Errors);
        }

        [Fact]
        public void GetPlayerSegmentDetailGivesDetailOnlyWhenAsked()
        {
            var response = service.GetPlayerSegmentDetail(new GetSegmentedPlayersRequest { Detail = true, MinAge = 40 });
            var player = response.Players.Single();
            // Only 1001 is 40 or older in casino TR01, and 1002 was born in 1990. 5, 3130 and 70
            // are its distinct play days, slot points and table points.
            Assert.Equal(new object[] { 1, "1001", "John", "1980-05-01", "2015-02-10", 5, 3130, 70 },
                new object[] { response.PlayerNum, player.AcctNo, player.FirstName, player.Birthday, player.Signup, player.Visits, player.SlotsPoints, player.TablesPoints });
            var count = service.GetPlayerSegmentDetail(new GetSegmentedPlayersRequest { Detail = false, MinAge = 40 });
            Assert.Equal(1, count.PlayerNum);
            Assert.Empty(count.Players);
        }

        [Fact]
        public void UnsetBoundsLetAllThroughAndPlayCountsInThePeriod()
        {
            // With no bounds, all three TR01 players are returned. MinPoints 1 drops 1004, which
            // has no play. 1001 played slots on four dates, so MaxSlotsVisits 1 drops it.
            Assert.Equal(new[] { "1001", "1002", "1004" }, Segment(new GetSegmentedPlayersRequest()));
            Assert.Equal(new[] { "1001", "1002" }, Segment(new GetSegmentedPlayersRequest { MinPoints = 1 }));
            Assert.Equal(new[] { "1001" }, Segment(new GetSegmentedPlayersRequest { MinPoints = 10, Start = "2025-06-01", End = "2025-06-09" }));
            Assert.Equal(new[] { "1002", "1004" }, Segment(new GetSegmentedPlayersRequest { MaxSlotsVisits = 1 }));
        }

        [Fact]
        public void DateWindowsCompareMonthAndDayAndMayCrossTheNewYear()
        {
            // The first window, 15 December to 31 January, crosses the new year and catches 1002's
            // 20 December. The bound years differ from the birth years, so only month and day
            // count. 1002's anniversary, 5 January 2012, is at least ten years back.
            Assert.Equal(new[] { "1002" }, Segment(new GetSegmentedPlayersRequest { BirthdayStart = "2000-12-15", BirthdayEnd = "2001-01-31", MaxAge = 40 }));
            Assert.Equal(new[] { "1001" }, Segment(new GetSegmentedPlayersRequest { BirthdayStart = "1999-04-01", BirthdayEnd = "1999-06-30" }));
            Assert.Equal(new[] { "1002" }, Segment(new GetSegmentedPlayersRequest { WeddingAnniversaryStart = "2000-01-01", WeddingAnniversaryEnd = "2000-01-05", MinWeddingAnniversaryAge = 10 }));
            Assert.Equal(new[] { "1002" }, Segment(new GetSegmentedPlayersRequest { BirthdayMonth = 12, BirthdayWeek = WeekOfNextAnniversary(new DateTime(1990, 12, 20)) }));
        }

        [Fact]
        public void RefreshSegmentationResultReplacesTheTriggersRows()
        {
            // Each call replaces trigger 77's rows, so a narrower search leaves fewer accounts.
            // gender 2 matches 1002, the only F. maxPoints 0 keeps 1004 from the listed accounts,
            // and aniversaryMonth 2 matches 1001's February signup.
            Assert.Equal(new[] { "1001", "1002", "1004" }, Refresh(new SegmentationSearchRequest()));
            Assert.Equal(new[] { "1002" }, Refresh(new SegmentationSearchRequest { gender = 2 }));
            Assert.Equal(new[] { "1001" }, Refresh(new SegmentationSearchRequest { TierCodes = new List<string> { "Gold", "Platinum" } }));
            Assert.Equal(new[] { "1002" }, Refresh(new SegmentationSearchRequest { GroupIds = new List<int> { 5 } }));
            Assert.Equal(new[] { "1004" }, Refresh(new SegmentationSearchRequest { maxPoints = 0, AccountList = new List<string> { "1001", "1004" } }));
            Assert.Equal(new[] { "1004" }, Refresh(new SegmentationSearchRequest { birthdayToday = true, daysUntilNextBDay = 1 }));
            Assert.Equal(new[] { "1001" }, Refresh(new SegmentationSearchRequest { UseCustomDatePeriods = true, StartDate = new DateTime(2025, 6, 1), EndDate = new DateTime(2025, 6, 9), minPoints = 10, aniversaryMonth = 2 }));
        }
    }
}

/*
 * Checks the rated points and visit counts the service reports for account 1001 between two dates.
 * The constructor loads the player fixtures, and Play builds the request that most tests share.
 * The expected figures come from those fixtures.
 */
using System;
using TelmeRen.Velranex.contract;
using TelmeRen.Velranex.implementation;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Rated play and visits between two dates.</summary>
    public class PlayTests
    {
        readonly TelmeRenVelranexInfoService service = new TelmeRenVelranexInfoService();
        static readonly DateTime June1 = new DateTime(2025, 6, 1), June9 = new DateTime(2025, 6, 9);

        public PlayTests()
        {
            // xUnit creates a new instance for each test, so the fixtures are loaded before every
            // test.
            Players.Load();
        }

        GetPlayerPlayResponse Play(string areas, DateTime start, DateTime end)
        {
            return service.GetPlayerPlayInfo(new GetPlayerPlayRequest { AcctNo = "1001", Start = start, End = end, PluginIdentifier = "tests", AreaList = areas });
        }

        [Fact]
        public void GetPlayerPlayInfoSumsThePointsOfThePeriod()
        {
            var response = Play(null, June1, June9);
            Assert.True(response.Success);
            // Over 1 to 9 June the expected figures are 130 slot, 70 table, 5 adjusted and 13
            // bonus points.
            Assert.Equal(new long[] { 130, 70, 5, 13 }, new[] { response.SlotsPoints, response.TablesPoints, response.AdjustedPoints, response.BonusPoints });
        }

        [Fact]
        public void AreaListLimitsThePlayCounted()
        {
            var onlyB = Play("B", June1, June9);
            Assert.Equal(new long[] { 0, 70 }, new[] { onlyB.SlotsPoints, onlyB.TablesPoints });
            // The area list may carry spaces around its comma-separated entries; "B" alone keeps
            // only the 70 table points.
            var both = Play(" A, B ", June1, June9);
            Assert.Equal(new long[] { 130, 70 }, new[] { both.SlotsPoints, both.TablesPoints });
        }

        [Fact]
        public void BothEndsOfThePeriodAreIncluded()
        {
            // A one-day range from 2 to 3 June still counts both days, giving 30 slot and 20 table
            // points; an empty area list applies no limit.
            var response = Play("", new DateTime(2025, 6, 2), new DateTime(2025, 6, 3));
            Assert.Equal(new long[] { 30, 20 }, new[] { response.SlotsPoints, response.TablesPoints });
        }

        [Fact]
        public void GetPlayerVisitsCountsGamingDays()
        {
            var response = service.GetPlayerVisits(new PlayerVisitRequest { AcctNo = "1001", Start = June1, End = June9 });
            Assert.True(response.Success);
            Assert.Equal(new[] { 3, 2, 2 }, new[] { response.Visits, response.SlotsVisits, response.TablesVisits });
        }

        [Fact]
        public void GetPlayerVisitDetailAddsAgeBirthMonthAndMoneyFigures()
        {
            var response = service.GetPlayerVisitDetail(new PlayerVisitRequest { AcctNo = "1001", Start = June1, End = June9 });
            Assert.True(response.Success);
            var d = response.Detail;
            DateTime today = DateTime.Today;
            // The birthday is 1 May 1980, so on 30 April 2025 the age is 44 and on 1 May 2025 it
            // is 45.
            int age = today.Year - 1980 - (today < new DateTime(today.Year, 5, 1) ? 1 : 0);
            Assert.Equal(new[] { age, 5, 3, 130, 70 }, new[] { d.Age, d.BirthdayMonth, d.Visits, d.SlotsPoints, d.TablesPoints });
            Assert.Equal(new[] { 15.5m, 26m, 1.75m }, new[] { d.TI, d.TD, d.TH });
        }

        [Fact]
        public void UnknownOrEmptyAccountAnswersAnError()
        {
            Assert.False(service.GetPlayerVisits(new PlayerVisitRequest { AcctNo = "9999", Start = June1, End = June9 }).Success);
            Assert.False(service.GetPlayerVisitDetail(new PlayerVisitRequest { AcctNo = "", Start = June1, End = June9 }).Success);
            // Account 1003 is expected to give exactly one error.
            Assert.Single(service.GetPlayerPlayInfo(new GetPlayerPlayRequest { AcctNo = "1003", Start = June1, End = June9 }).Errors);
        }
    }
}

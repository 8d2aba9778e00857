/*
 * Checks player and card lookups on the CMP database against the fixtures that the constructor
 * loads. Cards 4000100 and 4000101 belong to player 1001 (the second card has expired), and card
 * 4000200 is lost and banned. Some tests switch private static config flags by reflection and
 * reset them in finally blocks. The last test expects one error, not an exception, for unknown or
 * empty arguments.
 */
using System;
using System.Linq;
using System.Reflection;
using TelmeRen.Velranex.implementation;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Player and card lookups on the CMP database.</summary>
    public class PlayerTests
    {
        readonly TelmeRenVelranexInfoService service = new TelmeRenVelranexInfoService();

        public PlayerTests()
        {
            Players.Load();
        }

        [Fact]
        public void GetPlayerIdAnswersThePlayerIdOrTheSdsAccount()
        {
            Assert.Equal("1001", service.GetPlayerId("4000101").PlayerId);
            // With useSDSAcctNo on, the card lookup answers the SDS account "S-1001" instead of
            // 1001, and points can be read by such an account; the finally block sets the flag
            // back to false.
            FieldInfo useSds = typeof(config).GetField("useSDSAcctNo", BindingFlags.NonPublic | BindingFlags.Static);
            useSds.SetValue(null, true);
            try
            {
                var response = service.GetPlayerId("4000100");
                Assert.True(response.Success);
                Assert.Equal("S-1001", response.PlayerId);
                Assert.Equal(10, service.GetPointsBalances("S-1002").CasinoPoints);
            }
            finally
            {
                useSds.SetValue(null, false);
            }
        }

        [Fact]
        public void GetPlayerPermissionsReadsThePlayersRecord()
        {
            var player = service.GetPlayerPermissions("1001").Player;
            Assert.Equal(new object[] { "1001", "Mr", "J", "John", "Smith", "8005015800080", "P1001", "M", "Gold", "2", true, false, "0821234567", "john@example.com" },
                new object[] { player.AcctNo, player.Title, player.Initials, player.FirstName, player.LastName, player.Id, player.Passport, player.Gender, player.CardTier, player.TierLevel, player.CanCommunicateSMS, player.CanCommunicateEmail, player.ContactTel, player.EmailAddress });
        }

        [Fact]
        public void OutletAccessByCardFlagsExpiredBannedAndLostCards()
        {
            var valid = service.OutletAccessByCard("4000100");
            Assert.True(valid.Success);
            Assert.Equal("John", valid.Player.FirstName);
            Assert.False(valid.Player.CardExpired || valid.Player.IsBanned || valid.Player.CardLostStolen);
            var expired = service.OutletAccessByCard("4000101");
            Assert.True(expired.Success);
            Assert.True(expired.Player.CardExpired);
            var lost = service.OutletAccessByCard("4000200").Player;
            // A lost card is expected to count as banned but not self-banned, with card status
            // "Lost".
            Assert.True(lost.IsBanned && lost.CardLostStolen && !lost.CardExpired && !lost.IsSelfBanned);
            Assert.Equal("Lost", lost.CardStatus);
        }

        [Fact]
        public void GetPlayerActiveCardsLeavesOutExpiredAndLostCards()
        {
            var response = service.GetPlayerActiveCards("1001");
            Assert.True(response.Success);
            Assert.Equal(new[] { "4000100" }, response.Cards.Select(c => c.CardNumber));
            // A player without active cards still succeeds, with an empty list.
            var none = service.GetPlayerActiveCards("1002");
            Assert.True(none.Success);
            Assert.Empty(none.Cards);
        }

        [Fact]
        public void GetPlayerSpecialDatesAnswersNullWhereTheRecordHasNone()
        {
            var response = service.GetPlayerSpecialDates("1001");
            Assert.True(response.Success);
            Assert.Equal(new DateTime(2015, 2, 10), response.SignupDate);
            Assert.Equal(Players.Birth, response.BirthDate);
            // A missing anniversary comes back as null, not as a default date.
            Assert.Null(response.AnniversaryDate);
        }

        [Fact]
        public void GetPointsBalancesAnswersBothBalances()
        {
            var response = service.GetPointsBalances("1001");
            Assert.True(response.Success);
            Assert.Equal(1500, response.CasinoPoints);
            Assert.Equal(250, response.LeisurePoints);
        }

        [Fact]
        public void UnknownOtherCasinosAndEmptyArgumentsAnswerAnError()
        {
            // Both an unknown card and an empty card number are expected to fail with exactly one
            // error.
            foreach (var response in new[] { service.GetPlayerId("4000300"), service.GetPlayerId("") })
            {
                Assert.False(response.Success);
                Assert.Single(response.Errors);
            }
            Assert.Contains("Unknown card", service.OutletAccessByCard("999").Errors.Single().ErrorMessage);
            Assert.Contains("Unknown account", service.GetPlayerPermissions("1003").Errors.Single().ErrorMessage);
            Assert.False(service.GetPlayerActiveCards("9999").Success);
            Assert.False(service.GetPlayerSpecialDates(null).Success);
            // A blank string of spaces counts as empty.
            Assert.Contains("empty", service.GetPointsBalances(" ").Errors.Single().ErrorMessage);
        }
    }
}

/*
 * Seeds the SDS live database and its current and previous reporting archives with slips, eCash
 * transactions and meter rollups, then checks the totals and largest payouts that
 * GetJackpotPayouts builds from them. The constructor empties and reseeds the same tables in all
 * three databases before every test. The Slip, ECash and Rollup helpers write rows that point at
 * that seed data. Stored amounts come back divided by 100, so 150000 is expected as 1500.
 */
using System;
using System.Linq;
using System.Reflection;
using TelmeRen.Velranex.contract;
using TelmeRen.Velranex.implementation;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Jackpot payouts from the SDS live database and its two reporting archives.</summary>
    public class JackpotTests
    {
        const string Live = "SDS", Current = "SDSReportingCurrent", Previous = "SDSReportingPrevious";

        public JackpotTests()
        {
            foreach (var db in new[] { Live, Current, Previous })
            {
                // The databases are shared and xUnit builds a new instance for every test, so rows
                // left by an earlier test are deleted first.
                Db.Exec(db, @"delete from slip.slip_reference; delete from slip.jackpot; delete from slip.jackpot_type; delete from slip.[transaction];
delete from ecash.account_trans_type; delete from ecash.account_trans; delete from asset.asset_configuration; delete from asset.asset_configuration_option;
delete from accounting.meter_value_rollup; delete from accounting.asset_configuration; delete from accounting.period_type; delete from accounting.hourly_report");
                // The tests expect type 1 in ProgressiveTotal, type 2 in JackpotTotal, eCash type
                // 10 in CelebrationTotal and type 11 in MysteryTotal.
                Db.Insert(db, "slip.jackpot_type", new { jpty_id = 1, jpty_flag_description = "SLIP.JPTYPE.LINK.PROG" });
                Db.Insert(db, "slip.jackpot_type", new { jpty_id = 2, jpty_flag_description = "SLIP.JPTYPE.STANDARD" });
                Db.Insert(db, "ecash.account_trans_type", new { acnt_trans_type_id = 10, acnt_trans_type_desc = "ACCNT.TRANS.TYPE.CELEBRATION.LOCKUP" });
                Db.Insert(db, "ecash.account_trans_type", new { acnt_trans_type_id = 11, acnt_trans_type_desc = "ACCNT.TRANS_TYPE.CASHABLE.MYSTERY.JACKPOT" });
                Db.Insert(db, "asset.asset_configuration", new { acnf_id = 100, acnf_number = "M1", acnf_created_ts = new DateTime(2020, 1, 1) });
                Db.Insert(db, "asset.asset_configuration_option", new { acnf_id = 100, type_desc = "Reels of Gold" });
                Db.Insert(db, "accounting.asset_configuration", new { acfg_named_asset_id = 1, acfg_is_latest = 1 });
                Db.Insert(db, "accounting.period_type", new { ptyp_id = 1 });
            }
        }

        /// <summary>
        /// Writes one payout as three rows sharing the same id. Db.Insert leaves a null rounded
        /// amount out of the insert, so the payout has only its net amount.
        /// </summary>
        static void Slip(string db, int id, DateTime transactionDate, int type, long? rounded, long net, int status = 4001)
        {
            Db.Insert(db, "slip.slip_reference", new { slpr_id = id, slpx_id = id, slpt_id = 3001, is_non_slip = 0, slpr_transaction_date = transactionDate, slpr_acnf_number = "M1", slpr_slot_description = "Slot " + id, slpx_created_ts = transactionDate });
            Db.Insert(db, "slip.jackpot", new { slpr_id = id, jpty_id = type, jkpt_hpjp_amount_rounded = rounded, jkpt_net_amount = net });
            Db.Insert(db, "slip.[transaction]", new { slpr_id = id, slpx_id = id, stsf_id = status });
        }

        static void ECash(string db, int type, DateTime created, long amount)
        {
            Db.Insert(db, "ecash.account_trans", new { atrn_trans_type_id = type, atrn_created_ts = created, atrn_src_location = "M1", atrn_trans_amt = amount });
        }

        static void Rollup(string db, DateTime gamingDay, long wins)
        {
            Db.Insert(db, "accounting.meter_value_rollup", new { mvr_nast_id = 1, mvr_ptyp_id = 1, mvr_gday_date = gamingDay, mvr_wins_val = wins });
        }

        [Fact]
        public void GetJackpotPayoutsAddsLiveAndArchivedPayouts()
        {
            // Slip 1 is expected as 1500, so its rounded amount is used rather than its net 1.
            // Slip 2 has no rounded amount, so its net 250000 counts as 2500 progressive. Slip 3,
            // with status 9999, and slip 4, in April, are not counted.
            Slip(Live, 1, new DateTime(2025, 3, 10, 10, 0, 0), 2, 150000, 1);
            Slip(Live, 2, new DateTime(2025, 3, 12, 10, 0, 0), 1, null, 250000);
            Slip(Live, 3, new DateTime(2025, 3, 13, 10, 0, 0), 2, 990000, 0, status: 9999);
            Slip(Live, 4, new DateTime(2025, 4, 13, 10, 0, 0), 2, 990000, 0);
            ECash(Live, 10, new DateTime(2025, 3, 15, 8, 0, 0), 5000);
            ECash(Live, 11, new DateTime(2025, 3, 16, 8, 0, 0), 70000);
            Rollup(Live, new DateTime(2025, 3, 20), 1000000);
            Rollup(Live, new DateTime(2025, 3, 25), 5000);
            // Slip 5 comes before the earliest live payout (10 March 10:00) and adds 1000; slip 6,
            // at 11:00 that day, is left out.
            Slip(Current, 5, new DateTime(2025, 3, 5, 10, 0, 0), 2, 100000, 0);
            Slip(Current, 6, new DateTime(2025, 3, 10, 11, 0, 0), 2, 880000, 0);
            // This 3 March mystery row predates the live rows and adds 200.
            ECash(Current, 11, new DateTime(2025, 3, 3, 8, 0, 0), 20000);
            // Archived copies from the earliest live payout on are counted live already.
            ECash(Current, 10, new DateTime(2025, 3, 15, 8, 0, 0), 5000);
            ECash(Current, 11, new DateTime(2025, 3, 15, 12, 0, 0), 90000);
            Rollup(Current, new DateTime(2025, 3, 5), 200000);
            Slip(Previous, 7, new DateTime(2025, 3, 2, 10, 0, 0), 2, 30000, 0);
            Rollup(Previous, new DateTime(2025, 3, 2), 30000);

            var response = new TelmeRenVelranexInfoService().GetJackpotPayouts(new GetJackpotPayoutRequest { Start = new DateTime(2025, 3, 1), End = new DateTime(2025, 3, 31, 23, 59, 59), NumberOfLines = 3 });

            Assert.True(response.Success, string.Join(";", response.Errors.Select(e => e.ErrorMessage)));
            Assert.Equal(1500 + 1000 + 300, response.JackpotTotal);
            Assert.Equal(2500, response.ProgressiveTotal);
            Assert.Equal(50, response.CelebrationTotal);
            Assert.Equal(700 + 200, response.MysteryTotal);
            // Rollup wins: 10000 from the live 20 March row, 2000 from the current archive and 300
            // from the previous one; the live 25 March row is expected not to count.
            Assert.Equal(10000 + 2000 + 300, response.OutMovement);
            // Lines run largest first and are capped by NumberOfLines at three; slip 6's 8800 is
            // absent because it is not counted.
            Assert.Equal(new[] { 2500.0, 1500.0, 1000.0 }, response.Jackpots.Select(j => j.Amount));
            Assert.Equal("Progressive", response.Jackpots[0].JPotType);
            // The expected hit time is two hours after slip 2's stored 10:00.
            Assert.Equal(new DateTime(2025, 3, 12, 12, 0, 0), response.Jackpots[0].HitDate);

            // A range without rows must still succeed, with zero totals and no lines.
            var empty = new TelmeRenVelranexInfoService().GetJackpotPayouts(new GetJackpotPayoutRequest { Start = new DateTime(2024, 1, 1), End = new DateTime(2024, 1, 2), NumberOfLines = 3 });
            Assert.True(empty.Success);
            Assert.Equal(0, empty.JackpotTotal + empty.ProgressiveTotal + empty.MysteryTotal + empty.CelebrationTotal + empty.OutMovement);
            Assert.Empty(empty.Jackpots);
        }

        [Fact]
        public void WithoutACurrentArchiveOnlyThePreviousOneIsRead()
        {
            Slip(Live, 1, new DateTime(2025, 3, 10, 10, 0, 0), 2, 150000, 0);
            Rollup(Live, new DateTime(2025, 3, 20), 1000000);
            Slip(Current, 5, new DateTime(2025, 3, 5, 10, 0, 0), 2, 100000, 0);
            Slip(Previous, 7, new DateTime(2025, 3, 2, 10, 0, 0), 2, 30000, 0);
            Rollup(Previous, new DateTime(2025, 3, 2), 30000);
            FieldInfo current = typeof(config).GetField("sdsCurrentReportingDB", BindingFlags.NonPublic | BindingFlags.Static);
            object configured = current.GetValue(null);
            // With an empty current-archive name, slip 5's 1000 drops out, leaving 1500 live plus
            // 300 previous, and out movement is expected to be only the previous archive's 300.
            current.SetValue(null, "");
            try
            {
                // NumberOfLines 0 gives an empty list while the totals are still filled.
                var response = new TelmeRenVelranexInfoService().GetJackpotPayouts(new GetJackpotPayoutRequest { Start = new DateTime(2025, 3, 1), End = new DateTime(2025, 3, 31), NumberOfLines = 0 });
                Assert.True(response.Success, string.Join(";", response.Errors.Select(e => e.ErrorMessage)));
                Assert.Equal(1500 + 300, response.JackpotTotal);
                Assert.Equal(300, response.OutMovement);
                Assert.Empty(response.Jackpots);
            }
            finally
            {
                current.SetValue(null, configured);
            }
        }

        [Fact]
        public void WinCachesTotalTodayLastWeekAndAPastMonth()
        {
            DateTime today = DateTime.Today;
            // Sunday-based DayOfWeek steps back to this week's Sunday, then three more days,
            // landing on the previous Thursday at noon; on Wednesday 18 June 2025 that is 12 June
            // 12:00.
            DateTime lastWeek = today.AddDays(-(int)today.DayOfWeek - 3).AddHours(12);
            // The 15th, two months back, at noon: any day in June 2025 gives 15 April 2025 12:00.
            DateTime twoMonthsBack = new DateTime(today.Year, today.Month, 15).AddMonths(-2).AddHours(12);
            Slip(Live, 1, today.AddHours(3), 2, 40000, 0);
            Slip(Live, 2, lastWeek, 2, 60000, 0);
            Slip(Live, 3, twoMonthsBack, 1, 80000, 0);
            Rollup(Live, today.AddDays(-1), 0);
            Db.Insert(Current, "accounting.hourly_report", new { hr_date_time = today, hr_bets_val = 100000, hr_wins_val = 12345, hr_hp_jackpot_val = 0, hr_hp_prog_jackpot_val = 0 });
            Db.Insert(Current, "accounting.hourly_report", new { hr_date_time = today, hr_bets_val = 100000, hr_wins_val = 999999999, hr_hp_jackpot_val = 0, hr_hp_prog_jackpot_val = 0 });

            Assert.Equal(400, winDayData.Detail[0].JackpotTotal);
            Assert.Equal(123, winDayData.Detail[0].OutMovement);
            Assert.Equal(600, winWeekData.Detail[2].JackpotTotal);
            Assert.Equal(800, winMonthData.Detail[2].ProgressiveTotal);
        }
    }
}

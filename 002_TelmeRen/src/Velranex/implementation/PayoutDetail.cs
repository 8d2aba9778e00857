/*
 * Gathers jackpot payouts for a time window from a live database and, optionally, from a reporting
 * server that holds a current and a previous archive database. It then totals the payouts by type
 * and keeps a sorted top-N list. The constructor reads the live database first because that read
 * sets three cutoffs: the first slip hit time, the first ECash hit time and a game-day date. The
 * archive queries embed these cutoffs so they take only older rows. Each database read adds slip
 * jackpots and ECash celebration and mystery payouts to one list, and adds a summed wins figure
 * into OutMovement.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TelmeRen.DBHelper;


namespace TelmeRen.Velranex.implementation
{
    /// <summary>
    /// All work happens in the constructor; by the time it returns, the totals, allJackpots and lst
    /// are filled, and the getters only expose them.
    /// </summary>
    public class PayoutDetail
    {
        /// <summary>
        /// Running sum of the wins column from the live read and both archive reads, each value
        /// truncated toward zero before adding, so 1234.56 adds 1234.
        /// </summary>
        private Int64 outMovement = 0; //FDR payments

        /// <summary>
        /// Per-type totals filled from allJackpots in the constructor; each amount is truncated to
        /// a whole number first, so 99.99 contributes 99.
        /// </summary>
        private Int64 jackpotTotal = 0;
        private Int64 progressiveTotal = 0;
        private Int64 mysteryTotal = 0;
        private Int64 celebrationTotal = 0;
        /// <summary>
        /// Every row read from both sources, in read order until the constructor sorts it when
        /// lines is above zero.
        /// </summary>
        public List<JPotDetail> allJackpots;
        /// <summary>
        /// Created in every case, but holds entries only when lines is above zero, and then at most
        /// lines of them.
        /// </summary>
        public TelmeRen.Velranex.contract.JackpotList lst;

        /// <summary>
        /// Fallback cutoffs. If the live slip or ECash query returns no row, its value stays at
        /// construction time, so the archive query then admits every matching row older than that
        /// moment. maxFDRDate is overwritten with the date part of each FDR read's first column.
        /// </summary>
        private DateTime maxFDRDate = Convert.ToDateTime(DateTime.Now);
        private DateTime prodSlipHitDateTime = Convert.ToDateTime(DateTime.Now);
        private DateTime prodECashHitDateTime = Convert.ToDateTime(DateTime.Now);

        public Int64 OutMovement
        {
            get { return outMovement; }
        }

        public Int64 JackpotTotal
        {
            get { return jackpotTotal; }
        }

        public Int64 ProgressiveTotal
        {
            get { return progressiveTotal; }
        }

        public Int64 MysteryTotal
        {
            get { return mysteryTotal; }
        }

        public Int64 CelebrationTotal
        {
            get { return celebrationTotal; }
        }

        public PayoutDetail(DateTime start, DateTime end, bool staticQuery, int lines)
        {
            allJackpots = new List<JPotDetail>();

            // With staticQuery the given times are ignored and the window covers whole days, from
            // 00:00:00 on the start date to 23:59:59.999 on the end date. Otherwise the times are
            // kept to the second and milliseconds are dropped, so a start at 14:30:15.700 becomes
            // 14:30:15.
            string startString = start.ToString("yyyy-MM-dd") + (staticQuery ? " 00:00:00" : " " + start.ToString("HH:mm:ss"));
            string endString = end.ToString("yyyy-MM-dd") + (staticQuery ? " 23:59:59.999" : " " + end.ToString("HH:mm:ss"));

            // The order matters: the live read sets prodSlipHitDateTime, prodECashHitDateTime and
            // maxFDRDate, which the archive query builders embed as cutoffs.
            GetJackpotsFromSDS_DB(startString, endString);
            GetJackpotsFromReporting_DB(startString, endString);

            // A Type string outside the four cases is added to no total; the shown queries emit
            // only these four labels.
            foreach (JPotDetail jp in allJackpots)
            {
                switch (jp.Type)
                {
                    case "Jackpot":
                        jackpotTotal += (Int64)jp.Amount;
                        break;

                    case "Progressive":
                        progressiveTotal += (Int64)jp.Amount;
                        break;

                    case "Mystery":
                        mysteryTotal += (Int64)jp.Amount;
                        break;

                    case "Celebration Lockup":
                        celebrationTotal += (Int64)jp.Amount;
                        break;
                }
            }

            lst = new TelmeRen.Velranex.contract.JackpotList();

            // With lines at zero or below, no sorting happens and lst stays empty.
            if (lines > 0)
            {
                TelmeRenVelranexInfoCommonMethods cm = new TelmeRenVelranexInfoCommonMethods();
                allJackpots.Sort(cm.AmountOrder);

                for (int i = 0; i < lines && i < allJackpots.Count; ++i)
                {
                    lst.Add(new contract.JackpotDetail()
                    {
                        Amount = allJackpots[i].Amount,
                        SlotMachine = allJackpots[i].MachineNumber,
                        JPotType = allJackpots[i].Type,
                        HitDate = allJackpots[i].HitDateTime,
                        Description = allJackpots[i].Description
                    });
                }
            }
        }

        /// <summary>
        /// Runs three queries in sequence over one open connection. Each reader sits in a using
        /// block and is closed before the next command executes, since the connection string
        /// enables only one active reader at a time.
        /// </summary>
        private void GetJackpotsFromSDS_DB(string startString, string endString)
        {
            // Reset to true before each reader, so the slip reader and the ECash reader each
            // record their own first-row cutoff.
            bool getDate = true;
            // Uses integrated Windows security when config selects it, otherwise the SQL login
            // user and password from config.
            using (SqlConnection dbConn = new SqlConnection(config.UseWindowsAuthentication ? @"Integrated Security=SSPI;server=" + config.SDSServer + ";database=" + config.SDSDB + ";connection timeout=120" : @"user id=" + config.SDSUser + ";password=" + config.SDSPassword + ";server=" + config.SDSServer + ";Trusted_Connection=false;database=" + config.SDSDB + ";connection timeout=120")) // connection timeout 2 Minutes
            {
                dbConn.Open();

                // SLIPs
                using (SqlCommand cmd = new SqlCommand(SlipQueryString(startString, endString), dbConn))
                {
                    cmd.CommandTimeout = config.SQLCommandTimeout;

                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        getDate = true;

                        while (rdr.Read())
                        {
                            allJackpots.Add(new JPotDetail()
                            {
                                Amount = (double)dbHelper.getDBDecimalVal(rdr, "Amount"),
                                HitDateTime = (DateTime)dbHelper.getDBDateVal(rdr, "hitDate"),
                                MachineNumber = dbHelper.getDBStringVal(rdr, "MachineNo"),
                                Type = dbHelper.getDBStringVal(rdr, "JackpotType"),
                                Description = dbHelper.getDBStringVal(rdr, "Description")
                            });

                            // Keeps only the first row's hitDate. The slip query orders by
                            // slpx_created_ts, not hitDate, so this is the hit time of the
                            // earliest-created slip in the window. SlipQueryReportingByDBString
                            // uses it as the archive upper bound.
                            if (getDate)
                            {
                                prodSlipHitDateTime = (DateTime)dbHelper.getDBDateVal(rdr, "hitDate");
                                getDate = false;
                            }
                        }
                    }

                }

                // ECASH Jackpots - Celebration, Mystery
                using (SqlCommand cmd = new SqlCommand(ECashQueryString(startString, endString), dbConn))
                {
                    cmd.CommandTimeout = config.SQLCommandTimeout;

                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        getDate = true;

                        while (rdr.Read())
                        {
                            allJackpots.Add(new JPotDetail()
                            {
                                Amount = (double)dbHelper.getDBDecimalVal(rdr, "Amount"),
                                HitDateTime = (DateTime)dbHelper.getDBDateVal(rdr, "hitDate"),
                                MachineNumber = dbHelper.getDBStringVal(rdr, "MachineNo"),
                                Type = dbHelper.getDBStringVal(rdr, "JackpotType"),
                                Description = dbHelper.getDBStringVal(rdr, "Description")
                            });

                            // Only the first row read is kept. Because the ECash query orders by
                            // hitDate, this is the earliest live payout. It becomes the cutoff for
                            // archive ECash rows.
                            if (getDate)
                            {
                                prodECashHitDateTime = (DateTime)dbHelper.getDBDateVal(rdr, "hitDate");
                                getDate = false;
                            }
                        }
                    }
                }

                // FDR Date and OutMovement
                using (SqlCommand cmdFDR = new SqlCommand(FDROutMovementSDSQueryString(startString, endString), dbConn))
                {
                    cmdFDR.CommandTimeout = config.SQLCommandTimeout;
                    using (SqlDataReader rdr = cmdFDR.ExecuteReader())
                    {
                        // An aggregate without grouping yields exactly one row here: maxFDR falls
                        // back to the latest rolled-up game day, and sds_wins falls back to 0 when
                        // nothing matches.
                        if (rdr.Read())
                        {
                            // .Date drops the time part, so the value can be embedded as
                            // yyyy-MM-dd in the archive FDR queries.
                            maxFDRDate = ((DateTime)dbHelper.getDBDateVal(rdr, "maxFDR")).Date;
                            outMovement += (long)dbHelper.getDBDoubleVal(rdr, "sds_wins");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skips every archive read when no reporting server is set or when neither archive
        /// database is named; in that case only live data is counted.
        /// </summary>
        private void GetJackpotsFromReporting_DB(string startString, string endString)
        {
            if (config.SDSReportingServer == null || config.SDSReportingServer == "")
            {
                return;
            }

            if ((config.SDSCurrentReportingDB == null || config.SDSCurrentReportingDB == "") && (config.SDSPreviousReportingDB == null || config.SDSPreviousReportingDB == ""))
            {
                return;
            }

            // The connection opens on the current archive database if it is named, else on the
            // previous one. Table names in the queries are qualified by database, so one
            // connection reaches both. Unqualified lookups, such as the transaction-type declares
            // in the ECash batch, resolve in this initial database.
            string initDB = config.SDSCurrentReportingDB != null && config.SDSCurrentReportingDB != "" ? config.SDSCurrentReportingDB : config.SDSPreviousReportingDB;

            using (SqlConnection dbConn = new SqlConnection(config.UseWindowsAuthentication ? @"Integrated Security=SSPI;server=" + config.SDSReportingServer + ";database=" + initDB + ";connection timeout=120" : @"user id=" + config.SDSReportingUser + ";password=" + config.SDSReportingPassword + ";server=" + config.SDSReportingServer + ";Trusted_Connection=false;database=" + initDB + ";connection timeout=120")) // connection timeout 2 Minutes
            {
                dbConn.Open();

                // SLIPs
                using (SqlCommand cmd = new SqlCommand(SlipQueryReportingString(startString, endString), dbConn))
                {
                    cmd.CommandTimeout = config.SQLCommandTimeout;
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        // Archive rows are appended without setting any cutoff; only the live
                        // reads do that.
                        while (rdr.Read())
                        {
                            allJackpots.Add(new JPotDetail()
                            {
                                Amount = (double)dbHelper.getDBDecimalVal(rdr, "Amount"),
                                HitDateTime = (DateTime)dbHelper.getDBDateVal(rdr, "hitDate"),
                                MachineNumber = dbHelper.getDBStringVal(rdr, "MachineNo"),
                                Type = dbHelper.getDBStringVal(rdr, "JackpotType"),
                                Description = dbHelper.getDBStringVal(rdr, "Description")
                            });
                        }
                    }
                }

                // ECASH Jackpots - Celebration, Mystery
                using (SqlCommand cmd = new SqlCommand(ECashQueryReportingString(startString, endString), dbConn))
                {
                    cmd.CommandTimeout = config.SQLCommandTimeout;
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            allJackpots.Add(new JPotDetail()
                            {
                                Amount = (double)dbHelper.getDBDecimalVal(rdr, "Amount"),
                                HitDateTime = (DateTime)dbHelper.getDBDateVal(rdr, "hitDate"),
                                MachineNumber = dbHelper.getDBStringVal(rdr, "MachineNo"),
                                Type = dbHelper.getDBStringVal(rdr, "JackpotType"),
                                Description = dbHelper.getDBStringVal(rdr, "Description")
                            });
                        }
                    }
                }

                // FDR Date and OutMovement
                using (SqlCommand cmdFDR = new SqlCommand(FDROutMovementReportingQueryString(startString, endString, config.SDSCurrentReportingDB), dbConn))
                {
                    cmdFDR.CommandTimeout = config.SQLCommandTimeout;
                    using (SqlDataReader rdr = cmdFDR.ExecuteReader())
                    {
                        // This read replaces maxFDRDate with the current archive's result, and the
                        // previous-archive query built next embeds that updated date. When the
                        // current database is unnamed, the builder returns a constant row carrying
                        // the existing maxFDRDate and 0 wins, so nothing changes.
                        if (rdr.Read())
                        {
                            maxFDRDate = ((DateTime)dbHelper.getDBDateVal(rdr, "maxFDR")).Date;
                            outMovement += (long)dbHelper.getDBDoubleVal(rdr, "sds_wins");
                        }
                    }
                }

                // Only the wins are added here; maxFDRDate keeps the value set by the
                // current-archive read.
                using (SqlCommand cmdFDR = new SqlCommand(FDROutMovementReportingQueryString(startString, endString, config.SDSPreviousReportingDB), dbConn))
                {
                    cmdFDR.CommandTimeout = config.SQLCommandTimeout;
                    using (SqlDataReader rdr = cmdFDR.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            outMovement += (long)dbHelper.getDBDoubleVal(rdr, "sds_wins");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stored transaction times are two hours behind the reported hitDate, so the window bounds
        /// are shifted back two hours and the output forward. For example, a window starting at
        /// 00:00:00 matches stored rows from 22:00:00 on the previous day, and such a row is
        /// reported at 00:00:00. Amount uses the rounded amount, or the net amount when that is
        /// null, divided by 100, so 12345 becomes 123.45.
        /// </summary>
        string SlipQueryString(string startString, string endString)
        {
            return @"select
  dateadd(hour, 2, slpr_transaction_date) as hitDate,
  slpr_acnf_number as MachineNo,
  (cast(isnull(jkpt_hpjp_amount_rounded, jkpt_net_amount) as money) / 100) as Amount,
  case
    when slip.jackpot_type.jpty_flag_description = 'SLIP.JPTYPE.LINK.PROG' then 'Progressive' else 'Jackpot'
  end as JackpotType,
  slip.slip_reference.slpr_slot_description as Description
from slip.slip_reference (nolock)
  inner join slip.jackpot (nolock) on slip.slip_reference.slpr_id = slip.jackpot.slpr_id and slip.jackpot.jpty_id <> 7006
  inner join slip.jackpot_type (nolock) on slip.jackpot_type.jpty_id = slip.jackpot.jpty_id
  inner join slip.[transaction] trn (nolock) on
    trn.slpr_id = slip.slip_reference.slpr_id and
    trn.stsf_id in (4001, 4002, 4004, 4011, 4014) and
    slip.slip_reference.slpx_id = trn.slpx_id
where
  slip.slip_reference.is_non_slip <> 1 and
  slip.slip_reference.slpt_id = 3001 and
  slpr_transaction_date >= dateadd(hour, -2, '" + startString + "') and slpr_transaction_date <= dateadd(hour, -2, '" + endString + @"')
order by slpx_created_ts";
        }
        string SlipQueryReportingString(string startString, string endString)
        {
            // The cutoff is formatted to whole seconds, so its milliseconds are dropped.
            string prodHitDateTimeVariable = "declare @prodHitDateTime datetime = '" + prodSlipHitDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'\n\n";
            string union;
            string innerBit1 = SlipQueryReportingByDBString(config.SDSCurrentReportingDB, startString, endString);
            if ((config.SDSCurrentReportingDB != null && config.SDSCurrentReportingDB != "") && (config.SDSPreviousReportingDB != null && config.SDSPreviousReportingDB != ""))
            {
                union = "union\n";
            }
            else
            {
                union = "";
            }
            string innerBit2 = SlipQueryReportingByDBString(config.SDSPreviousReportingDB, startString, endString);
            return prodHitDateTimeVariable + innerBit1 + union + innerBit2 + "order by hitDate";
        }
        /// <summary>
        /// Returns an empty string for an unnamed database so the caller can concatenate without a
        /// dangling select. The extra condition compares stored times against the live cutoff
        /// shifted back two hours. For example, a first live hit reported at 10:00:00 admits
        /// archive rows stored before 08:00:00, which are reported before 10:00:00.
        /// </summary>
        string SlipQueryReportingByDBString(string db, string startString, string endString)
        {
            if (db == null || db == "")
            {
                return "";
            }
            return @"(select
  dateadd(hour, 2, slpr_transaction_date) as hitDate,
  slpr_acnf_number as MachineNo,
  (cast(isnull(jkpt_hpjp_amount_rounded, jkpt_net_amount) as money) / 100) as Amount,
  case
    when jackpot_type.jpty_flag_description = 'SLIP.JPTYPE.LINK.PROG' then 'Progressive' else 'Jackpot'
  end as JackpotType,
  slip_reference.slpr_slot_description as Description
from " + db + @".slip.slip_reference (nolock)
  inner join " + db + @".slip.jackpot (nolock) on slip_reference.slpr_id = jackpot.slpr_id and jackpot.jpty_id <> 7006
  inner join " + db + @".slip.jackpot_type (nolock) on jackpot_type.jpty_id = jackpot.jpty_id
  inner join " + db + @".slip.[transaction] (nolock) trn on
    trn.slpr_id = slip_reference.slpr_id and
    trn.stsf_id in (4001, 4002, 4004, 4011, 4014) and
    slip_reference.slpx_id = trn.slpx_id
where
  slip_reference.is_non_slip <> 1 and
  slip_reference.slpt_id = 3001 and
  slpr_transaction_date >= dateadd(hour, -2, '" + startString + "') and slpr_transaction_date <= dateadd(hour, -2, '" + endString + @"') and
  slpr_transaction_date < dateadd(hour, -2, @prodHitDateTime)
)
";
        }

        /// <summary>
        /// Looks up the two transaction type ids by description, then unions celebration and
        /// mystery transactions in the window under fixed labels. Each transaction joins to the
        /// options of the latest asset configuration for its location that was created before the
        /// transaction, and that row supplies Description. Transactions with no earlier
        /// configuration drop out of the inner join. hitDate and Amount use the same two-hour shift
        /// and division by 100 as the slip query.
        /// </summary>
        private string ECashQueryString(string startString, string endString)
        {
            return @"declare @celebrationTranType int = (select top 1 ACNT_TRANS_TYPE_ID from [ecash].[account_trans_type] where acnt_trans_type_desc = 'ACCNT.TRANS.TYPE.CELEBRATION.LOCKUP')
declare @mysteryTranType int = (select top 1 ACNT_TRANS_TYPE_ID from [ecash].[account_trans_type] where acnt_trans_type_desc = 'ACCNT.TRANS_TYPE.CASHABLE.MYSTERY.JACKPOT')

(
select
  dateadd(hour, 2, atrn_created_ts) as hitDate,
  atrn_src_location as MachineNo,
  cast(atrn_trans_amt as money) / 100 as Amount,
  'Celebration Lockup' as JackpotType,
  aaco.type_desc as Description
from ecash.account_trans jackpots (nolock)
  inner join asset.asset_configuration_option aaco (nolock) on (
    select top 1 ACNF_ID
    from asset.asset_configuration aac (nolock)
    where
      aac.acnf_number = jackpots.atrn_src_location and
      ACNF_CREATED_TS < ATRN_CREATED_TS
      order by ACNF_CREATED_TS desc) = aaco.acnf_id
where
  atrn_trans_type_id = @celebrationTranType and
  atrn_created_ts >= dateadd(hour, -2, '" + startString + "') and atrn_created_ts <= dateadd(hour, -2, '" + endString + @"')
)
union
(
select
  dateadd(hour, 2, atrn_created_ts) as hitDate,
  atrn_src_location as MachineNo,
  cast(atrn_trans_amt as money) / 100 as Amount,
  'Mystery' as JackpotType,
  aaco.type_desc as Description
from ecash.account_trans jackpots (nolock)
  inner join asset.asset_configuration_option aaco (nolock) on (
    select top 1 ACNF_ID
    from asset.asset_configuration aac (nolock)
    where
      aac.acnf_number = jackpots.atrn_src_location and
      ACNF_CREATED_TS < ATRN_CREATED_TS
      order by ACNF_CREATED_TS desc) = aaco.acnf_id
where
  atrn_trans_type_id = @mysteryTranType and
  atrn_created_ts >= dateadd(hour, -2, '" + startString + "') and atrn_created_ts <= dateadd(hour, -2, '" + endString + @"')
)
order by hitDate";
        }
        /// <summary>
        /// Assembled like the slip reporting batch, except that the two type-id declares sit once
        /// at the top so both per-database selects can use them.
        /// </summary>
        private string ECashQueryReportingString(string startString, string endString)
        {
            string prodHitDateTimeVariable = "declare @prodHitDateTime datetime = '" + prodECashHitDateTime.ToString("yyyy-MM-dd HH:mm:ss") + @"'

declare @celebrationTranType int = (select top 1 ACNT_TRANS_TYPE_ID from [ecash].[account_trans_type] where acnt_trans_type_desc = 'ACCNT.TRANS.TYPE.CELEBRATION.LOCKUP')
declare @mysteryTranType int = (select top 1 ACNT_TRANS_TYPE_ID from [ecash].[account_trans_type] where acnt_trans_type_desc = 'ACCNT.TRANS_TYPE.CASHABLE.MYSTERY.JACKPOT')

";
            string union;
            string innerBit1 = ECashQueryReportingByDBString(config.SDSCurrentReportingDB, startString, endString);
            if ((config.SDSCurrentReportingDB != null && config.SDSCurrentReportingDB != "") && (config.SDSPreviousReportingDB != null && config.SDSPreviousReportingDB != ""))
            {
                union = "union\n";
            }
            else
            {
                union = "";
            }
            string innerBit2 = ECashQueryReportingByDBString(config.SDSPreviousReportingDB, startString, endString);
            return prodHitDateTimeVariable + innerBit1 + union + innerBit2 + "order by hitDate";
        }
        /// <summary>
        /// Mirrors the live ECash query with every table qualified by db. An added bound keeps only
        /// transactions older than the live ECash cutoff, compared on the stored two-hour-behind
        /// scale.
        /// </summary>
        string ECashQueryReportingByDBString(string db, string startString, string endString)
        {
            if (db == null || db == "")
            {
                return "";
            }
            return @"(
select
  dateadd(hour, 2, atrn_created_ts) as hitDate,
  atrn_src_location as MachineNo,
  cast(atrn_trans_amt as money) / 100 as Amount,
  'Celebration Lockup' as JackpotType,
  aaco.type_desc as Description
from " + db + @".ecash.account_trans jackpots (nolock)
  inner join " + db + @".asset.asset_configuration_option aaco (nolock) on (
    select top 1 ACNF_ID
    from " + db + @".asset.asset_configuration aac (nolock)
    where
      aac.acnf_number = jackpots.atrn_src_location and
      ACNF_CREATED_TS < ATRN_CREATED_TS
      order by ACNF_CREATED_TS desc) = aaco.acnf_id
where
  atrn_trans_type_id = @celebrationTranType and
  atrn_created_ts >= dateadd(hour, -2, '" + startString + "') and atrn_created_ts <= dateadd(hour, -2, '" + endString + @"') and
  atrn_created_ts < dateadd(hour, -2, @prodHitDateTime)
)
union
(
select
  dateadd(hour, 2, atrn_created_ts) as hitDate,
  atrn_src_location as MachineNo,
  cast(atrn_trans_amt as money) / 100 as Amount,
  'Mystery' as JackpotType,
  aaco.type_desc as Description
from " + db + @".ecash.account_trans jackpots (nolock)
  inner join " + db + @".asset.asset_configuration_option aaco (nolock) on (
    select top 1 ACNF_ID
    from " + db + @".asset.asset_configuration aac (nolock)
    where
      aac.acnf_number = jackpots.atrn_src_location and
      ACNF_CREATED_TS < ATRN_CREATED_TS
      order by ACNF_CREATED_TS desc) = aaco.acnf_id
where
  atrn_trans_type_id = @mysteryTranType and
  atrn_created_ts >= dateadd(hour, -2, '" + startString + "') and atrn_created_ts <= dateadd(hour, -2, '" + endString + @"') and
  atrn_created_ts < dateadd(hour, -2, @prodHitDateTime)
)
";
        }
        private string FDROutMovementSDSQueryString(string startString, string endString)
        {
            return @"declare @startDateTime datetime = '" + startString + @"'
declare @endDateTime datetime = '" + endString + @"'

--set max fdr date
declare @maxFDR dateTime = (select max(mvr_gday_date) from accounting.meter_value_rollup)

--get fdr movement
select isnull(min(mvr_gday_date), @maxFDR) as maxFDR, isnull(sum(cast(mvr_wins_val as float) / 100), 0) as sds_wins
from accounting.meter_value_rollup
join accounting.asset_configuration on
  acfg_named_asset_id = mvr_nast_id and
  acfg_is_latest = 1
join accounting.period_type on mvr_ptyp_id = ptyp_id
left join accounting.view_physically_drp_slots_gameday on
  gday_nast_id = mvr_nast_id and
  gday_date = mvr_gday_date
where
  mvr_gday_date >= cast(@startDateTime as date) and
  mvr_gday_date < cast(@endDateTime as date) and
  mvr_gday_date < @maxFDR and
  ptyp_id = 1";
        }
        private string FDROutMovementReportingQueryString(string startString, string endString, string db)
        {
            if (db == null || db == "")
            {
                return "select cast('" + maxFDRDate.ToString("yyyy-MM-dd") + "' as datetime) as maxFDR, cast(0.00 as float) as sds_wins";
            }
            return @"declare @startDateTime datetime = '" + startString + @"'
declare @endDateTime datetime = '" + endString + @"'

--set max fdr date
declare @maxFDR dateTime = '" + maxFDRDate.ToString("yyyy-MM-dd") + @"'

--get fdr movement
select isnull(min(mvr_gday_date), @maxFDR) as maxFDR, isnull(sum(cast(mvr_wins_val as float) / 100), 0) as sds_wins
from " + db + @".accounting.meter_value_rollup
join " + db + @".accounting.asset_configuration on
  acfg_named_asset_id = mvr_nast_id and
  acfg_is_latest = 1
join " + db + @".accounting.period_type on mvr_ptyp_id = ptyp_id
left join " + db + @". accounting.view_physically_drp_slots_gameday on
  gday_nast_id = mvr_nast_id and
  gday_date = mvr_gday_date
where
  mvr_gday_date >= cast(@startDateTime as date) and
  mvr_gday_date < cast(@endDateTime as date) and
  mvr_gday_date < @maxFDR and
  ptyp_id = 1";
        }
    }

    /// <summary>
    /// Plain row holder filled by every reader in PayoutDetail. Amount arrives already divided by
    /// 100, and HitDateTime is on the shifted reported scale, two hours ahead of the stored times.
    /// </summary>
    public class JPotDetail
    {
        private double amount;
        private string type;
        private DateTime hitDateTime;
        private string machineNumber;
        private string description;

        public double Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public DateTime HitDateTime
        {
            get { return hitDateTime; }
            set { hitDateTime = value; }
        }

        public string MachineNumber
        {
            get { return machineNumber; }
            set { machineNumber = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }
}

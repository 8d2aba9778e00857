/*
 * Caches payout and meter-movement totals for rolling day, week and month windows so that repeated
 * reads don't hit the database each time. Static holders (winDayData, winWeekData, winMonthData)
 * lazily build arrays of detail slots, each indexed by an offset that picks its time window. Every
 * slot getter checks whether the cached values are stale, and if so calls InitValues, which guards
 * a single Populate run. Populate asks PayoutDetail for jackpot totals over the window, and the
 * day slots also read machine meter movement through MachineMeterMovements. All windows are
 * computed from the local clock at the moment of refresh.
 */
using System;
using System.Data.SqlClient;
using TelmeRen.Velranex.contract;
using System.Reflection;
using System.Runtime.CompilerServices;
using TelmeRen.DBHelper;

namespace TelmeRen.Velranex.implementation
{
	/// <summary>
	/// Runs one aggregate query over the hourly report table for a time range and exposes the four
	/// summed meter values; all work happens in the constructor.
	/// </summary>
	public class MachineMeterMovements
	{
		/// <summary>
		/// Each value is the query's sum divided by 100, counting only rows whose value is above
		/// zero and below the configured ceiling.
		/// </summary>
		public long InMovement;
		public long OutMovement;
		public long Jackpot;
		public long Progressive;

		/// <summary>
		/// Both bounds are inclusive in the query. If the reader returns no row, the fields keep
		/// their default of zero.
		/// </summary>
		public MachineMeterMovements(DateTime start, DateTime end)
		{
			OutMovement = 0;
			// Uses Windows authentication or a SQL login depending on config; both variants set a
			// 120-second connection timeout, separate from the command timeout below.
			using (SqlConnection conn = new SqlConnection(config.UseWindowsAuthentication ? "Integrated Security=SSPI;server=" + config.SDSReportingServer + ";database=" + config.SDSCurrentReportingDB + ";connection timeout=120" : "user id=" + config.SDSReportingUser + ";password=" + config.SDSReportingPassword + ";server=" + config.SDSReportingServer + ";Trusted_Connection=false;database=" + config.SDSCurrentReportingDB + ";connection timeout=120"))
			{
				conn.Open();
				using (SqlCommand cmd = new SqlCommand(MeterMovementQueryString(), conn))
				{
					cmd.CommandTimeout = config.SQLCommandTimeout;
					// The ceiling is scaled by 100 to match the raw column units before the sums
					// are divided by 100. For example, a ceiling of 500 becomes 50000, so a row
					// with 60000 contributes nothing.
					cmd.Parameters.AddWithValue("@ceiling", config.MeterMovementCeiling * 100);
					cmd.Parameters.AddWithValue("@startTime", start);
					cmd.Parameters.AddWithValue("@endTime", end);
					using (SqlDataReader rdr = cmd.ExecuteReader())
					{
						// An aggregate select without GROUP BY yields one row, so a single Read is
						// enough.
						if (rdr.Read())
						{
							InMovement = dbHelper.getDBLongVal(rdr, "inMove");
							OutMovement = dbHelper.getDBLongVal(rdr, "outMove");
							Jackpot = dbHelper.getDBLongVal(rdr, "jackpot");
							Progressive = dbHelper.getDBLongVal(rdr, "progressive");
						}
					}
				}
			}
		}

		private string MeterMovementQueryString()
		{
			return @"declare @ceilingAmount int = @ceiling
declare @start datetime = @startTime
declare @end datetime = @endTime

select
  sum(case when HR_BETS_VAL > 0 and HR_BETS_VAL < @ceilingAmount then HR_BETS_VAL else 0 end)/100 as inMove,
  sum(case when HR_WINS_VAL > 0 and HR_WINS_VAL < @ceilingAmount then HR_WINS_VAL else 0 end)/100 as outMove,
  sum(case when HR_HP_JACKPOT_VAL > 0 and HR_HP_JACKPOT_VAL < @ceilingAmount then HR_HP_JACKPOT_VAL else 0 end)/100 as jackpot,
  sum(case when HR_HP_PROG_JACKPOT_VAL > 0 and HR_HP_PROG_JACKPOT_VAL < @ceilingAmount then HR_HP_PROG_JACKPOT_VAL else 0 end)/100 as progressive
from ACCOUNTING.HOURLY_REPORT
where HR_DATE_TIME >= @start and HR_DATE_TIME <= @end";
		}
	}

	/// <summary>
	/// Holds one lazily created slot per month back from today, shared process-wide through the
	/// static array.
	/// </summary>
	public class winMonthData
	{
		/// <summary>
		/// Thirteen slots cover offsets 0 to 12; only the last, offset 12, is flagged as the final
		/// month.
		/// </summary>
		private static int months = 13;//amount of months to keep data for.
		private static winMonthDetail[] detailMonth;

		public static winMonthDetail[] Detail
		{
			get
			{
				if (detailMonth == null)
				{
					detailMonth = new winMonthDetail[months];
					for (int i = 0; i < months; i++)
					{
						detailMonth[i] = new winMonthDetail(i, (i == months - 1));
					}
				}
				return detailMonth;
			}
		}
	}

	/// <summary>
	/// Cached payout totals for one calendar month, chosen by monthOffset. Getters refresh it at
	/// most once per day, after the configured day-end time passes.
	/// </summary>
	public class winMonthDetail
	{
		/// <summary>
		/// resolved marks the cached values as usable, initInProgress guards Populate, and
		/// resolvedAt records the moment of the last successful refresh.
		/// </summary>
		private bool resolved;
		private bool initInProgress;
		private DateTime resolvedAt;

		private int monthOffset;
		private bool lastMonth;

		private long jackpotTotal;
		private long progressiveTotal;
		private long celebrationTotal;
		private long mysteryTotal;
		private long machineOutMovement;
		private JackpotList jackpots;

		/// <summary>
		/// offset is the number of months back from today; last marks the oldest slot, whose window
		/// is clipped to start exactly one year ago.
		/// </summary>
		public winMonthDetail(int offset, bool last)
		{
			resolved = false;
			initInProgress = false;
			monthOffset = offset;
			lastMonth = last;
			jackpotTotal = 0;
			progressiveTotal = 0;
			celebrationTotal = 0;
			mysteryTotal = 0;
			machineOutMovement = 0;
			jackpots = new JackpotList();
		}

		/// <summary>
		/// Computes the window into start (the later bound) and end (the earlier bound), then loads
		/// totals and up to JackpotDetailCacheLines jackpot rows. Meter movement is always set to
		/// zero here.
		/// </summary>
		private void Populate()
		{
			log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
			// For example, offset 2 on the 15th gives the 15th of two months ago; AddMonths clamps
			// to the last valid day when that month is shorter.
			DateTime start = DateTime.Today.AddMonths(-monthOffset);
			if (monthOffset == 0)
			{
				// On the 1st of the month the current month has no completed day yet, so the slot
				// is zeroed instead of queried.
				if (start.Day == 1)
				{
					jackpotTotal = 0;
					progressiveTotal = 0;
					celebrationTotal = 0;
					mysteryTotal = 0;
					machineOutMovement = 0;
					jackpots.Clear();
					log.Info("Empty month for offset 0");
					return;
				}
				else
				{
					// Offset 0 covers the current month up to yesterday only. Today on the 15th
					// gives the 1st through the 14th.
					start = start.AddDays(-1);
				}
			}
			// Steps back to day 1 of start's month; on the 14th this subtracts 13 days.
			DateTime end = start.AddDays(-(start.Day - 1));
			if (monthOffset != 0)
			{
				// Past months extend start to that month's last day, so the window is the whole
				// calendar month.
				start = start.AddDays(DateTime.DaysInMonth(start.Year, start.Month) - start.Day);
			}
			// The oldest slot starts at the same day one year ago rather than on day 1, so the
			// thirteen slots together span about a year without overlap.
			if (lastMonth)
			{
				end = DateTime.Today.AddYears(-1);
			}
			log.Info("populating Payout detail. " + end.ToString("yyyy-MM-dd") + " <-> " + start.ToString("yyyy-MM-dd"));
			// The earlier date is passed first, so PayoutDetail receives the range in ascending
			// order.
			PayoutDetail detail = new PayoutDetail(end, start, true, 10);
			jackpotTotal = detail.JackpotTotal;
			progressiveTotal = detail.ProgressiveTotal;
			celebrationTotal = detail.CelebrationTotal;
			mysteryTotal = detail.MysteryTotal;
			machineOutMovement = 0;
			jackpots.Clear();
			// The shared jackpots list is cleared and refilled in place, so callers holding its
			// reference see the new contents.
			for (int i = 0; i < config.JackpotDetailCacheLines && i < detail.lst.Count; i++)
			{
				jackpots.Add(new JackpotDetail()
				{
					Amount = detail.lst[i].Amount,
					HitDate = detail.lst[i].HitDate,
					JPotType = detail.lst[i].JPotType,
					SlotMachine = detail.lst[i].SlotMachine,
					Description = detail.lst[i].Description
				});
			}
			log.Info("detail population complete");
		}

		public long OutMovement
		{
			get
			{
				if (resolved)
				{
					// Stale if last refreshed on an earlier date, or before today's day-end time
					// while now is past it. For example, with day end at 06:00, a refresh at 05:30
					// is invalidated when the slot is read at 06:10.
					if (resolvedAt.Date != DateTime.Today ||
						((resolvedAt.TimeOfDay < config.DayEndTime.TimeOfDay) && (DateTime.Now.TimeOfDay > config.DayEndTime.TimeOfDay)))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return machineOutMovement;
			}
		}

		/// <summary>
		/// Same staleness rule and refresh as OutMovement, returning the jackpot total.
		/// </summary>
		public long JackpotTotal
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt.Date != DateTime.Today ||
						((resolvedAt.TimeOfDay < config.DayEndTime.TimeOfDay) && (DateTime.Now.TimeOfDay > config.DayEndTime.TimeOfDay)))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return jackpotTotal;
			}
		}

		public long ProgressiveTotal
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt.Date != DateTime.Today ||
						((resolvedAt.TimeOfDay < config.DayEndTime.TimeOfDay) && (DateTime.Now.TimeOfDay > config.DayEndTime.TimeOfDay)))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return progressiveTotal;
			}
		}

		public long MysteryTotal
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt.Date != DateTime.Today ||
						((resolvedAt.TimeOfDay < config.DayEndTime.TimeOfDay) && (DateTime.Now.TimeOfDay > config.DayEndTime.TimeOfDay)))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return mysteryTotal;
			}
		}

		public long CelebrationTotal
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt.Date != DateTime.Today ||
						((resolvedAt.TimeOfDay < config.DayEndTime.TimeOfDay) && (DateTime.Now.TimeOfDay > config.DayEndTime.TimeOfDay)))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return celebrationTotal;
			}
		}

		/// <summary>
		/// Returns the live list instance that Populate clears and refills.
		/// </summary>
		public JackpotList Jackpots
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt.Date != DateTime.Today ||
						((resolvedAt.TimeOfDay < config.DayEndTime.TimeOfDay) && (DateTime.Now.TimeOfDay > config.DayEndTime.TimeOfDay)))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return jackpots;
			}
		}

		// One reader at a time: the check below clears the flag, so it cannot keep a second
		// reader from populating the shared slot.
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void InitValues()
		{
			// resolvedAt is DateTime.MinValue until the first success, so this clears the flag on
			// the first call.
			if (resolvedAt < DateTime.Now.AddMinutes(config.CacheValidity))
			{
				initInProgress = false; //overwrite any unresolved state.
			}
			if (initInProgress)
			{
				throw new Exception("Initializatio in progress. Please try again");
			}
			// If Populate throws, the finally clears the flag and resolved stays false, so the
			// next getter call retries.
			initInProgress = true;
			try
			{
				Populate();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				initInProgress = false;
			}
			// Set only after a successful Populate; these two fields drive the staleness test in
			// every getter.
			resolved = true;
			resolvedAt = DateTime.Now;
		}
	}

	/// <summary>
	/// Holds three week slots, built on first access and shared through the static array.
	/// </summary>
	public class winWeekData
	{
		private static winWeekDetail[] detail;
		public static winWeekDetail[] Detail
		{
			get
			{
				if (detail == null)
				{
					detail = new winWeekDetail[3];
					for (int i = 0; i < 3; i++)
					{
						detail[i] = new winWeekDetail(i);
					}
				}
				return detail;
			}
		}
	}

	/// <summary>
	/// Cached payout totals for one week-based window, refreshed by the same day-end rule as the
	/// month slots.
	/// </summary>
	public class winWeekDetail
	{
		private bool resolved;
		private bool initInProgress;
		private DateTime resolvedAt;

		private int weekOffset;

		private long jackpotTotal;
		private long progressiveTotal;
		private long celebrationTotal;
		private long mysteryTotal;
		private long machineOutMovement;
		private JackpotList jackpots = new JackpotList();

		public winWeekDetail(int offset)
		{
			resolved = false;
			initInProgress = false;
			weekOffset = offset;
			jackpotTotal = 0;
			progressiveTotal = 0;
			celebrationTotal = 0;
			mysteryTotal = 0;
			machineOutMovement = 0;
			jackpots = new JackpotList();
		}

		/// <summary>
		/// Offsets outside 0 to 2 return without touching the fields, so they keep their zero
		/// defaults.
		/// </summary>
		private void Populate()
		{
			DateTime start;
			DateTime end;
			switch (weekOffset)
			{
				case 0: //last seven days.
					// Seven whole days ending one millisecond before today's midnight; today is
					// excluded.
					start = DateTime.Today.AddDays(-7);
					end = DateTime.Today.Date.AddMilliseconds(-1);
					break;
				case 1: //this week up to yesterday.
					// DayOfWeek counts Sunday as 0, so start is the most recent Sunday. On a
					// Sunday, start is today itself and falls after end.
					start = DateTime.Today.AddDays((int)DateTime.Today.DayOfWeek * -1);
					end = DateTime.Today.Date.AddMilliseconds(-1);
					break;
				case 2://previous week.
					// On a Wednesday (3) end becomes last Sunday; start is the Sunday before, and
					// end is pulled back 1 ms so the range stops at Saturday's end.
					end = DateTime.Today.AddDays((int)DateTime.Today.DayOfWeek * -1);
					start = end.AddDays(-7);
					end = end.AddMilliseconds(-1);
					break;
				default:
					return;
			}
			log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
			log.Info("populating Payout detail. " + start.ToString("yyyy-MM-dd HH:mm:ss") + " <-> " + end.ToString("yyyy-MM-dd HH:mm:ss") + " type: " + weekOffset.ToString());
			// Here start is the earlier bound, unlike the month slots, where the variable names
			// are swapped.
			PayoutDetail detail = new PayoutDetail(start, end, true, 10);
			jackpotTotal = detail.JackpotTotal;
			progressiveTotal = detail.ProgressiveTotal;
			celebrationTotal = detail.CelebrationTotal;
			mysteryTotal = detail.MysteryTotal;
			machineOutMovement = 0;
			jackpots.Clear();
			for (int i = 0; i < config.JackpotDetailCacheLines && i < detail.lst.Count; i++)
			{
				jackpots.Add(new JackpotDetail()
				{
					Amount = detail.lst[i].Amount,
					HitDate = detail.lst[i].HitDate,
					JPotType = detail.lst[i].JPotType,
					SlotMachine = detail.lst[i].SlotMachine,
					Description = detail.lst[i].Description
				});
			}
			log.Info("detail population complete");
		}

		public long OutMovement
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt.Date != DateTime.Today ||
						((resolvedAt.TimeOfDay < config.DayEndTime.TimeOfDay) && (DateTime.Now.TimeOfDay > config.DayEndTime.TimeOfDay)))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return machineOutMovement;
			}
		}

		public long JackpotTotal
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt.Date != DateTime.Today ||
						((resolvedAt.TimeOfDay < config.DayEndTime.TimeOfDay) && (DateTime.Now.TimeOfDay > config.DayEndTime.TimeOfDay)))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return jackpotTotal;
			}
		}

		public long ProgressiveTotal
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt.Date != DateTime.Today ||
						((resolvedAt.TimeOfDay < config.DayEndTime.TimeOfDay) && (DateTime.Now.TimeOfDay > config.DayEndTime.TimeOfDay)))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return progressiveTotal;
			}
		}

		public long MysteryTotal
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt.Date != DateTime.Today ||
						((resolvedAt.TimeOfDay < config.DayEndTime.TimeOfDay) && (DateTime.Now.TimeOfDay > config.DayEndTime.TimeOfDay)))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return mysteryTotal;
			}
		}

		public long CelebrationTotal
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt.Date != DateTime.Today ||
						((resolvedAt.TimeOfDay < config.DayEndTime.TimeOfDay) && (DateTime.Now.TimeOfDay > config.DayEndTime.TimeOfDay)))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return celebrationTotal;
			}
		}

		public JackpotList Jackpots
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt.Date != DateTime.Today ||
						((resolvedAt.TimeOfDay < config.DayEndTime.TimeOfDay) && (DateTime.Now.TimeOfDay > config.DayEndTime.TimeOfDay)))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return jackpots;
			}
		}

		/// <summary>
		/// Synchronized on an instance method locks the instance, so concurrent refreshes of the
		/// same slot run one after another.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void InitValues()
		{
			// The flag is cleared whenever the last refresh is earlier than now shifted by
			// CacheValidity minutes.
			if (resolvedAt < DateTime.Now.AddMinutes(config.CacheValidity))
			{
				initInProgress = false; //overwrite any unresolved state.
			}
			if (initInProgress)
			{
				throw new Exception("Initializatio in progress. Please try again");
			}
			initInProgress = true;
			try
			{
				Populate();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				initInProgress = false;
			}
			resolved = true;
			resolvedAt = DateTime.Now;
		}
	}

	/// <summary>
	/// Holds three intraday slots, built on first access and shared through the static array.
	/// </summary>
	public static class winDayData
	{
		private static winDayDetail[] detail;
		public static winDayDetail[] Detail
		{
			get
			{
				if (detail == null)
				{
					detail = new winDayDetail[3];
					for (int i = 0; i < 3; i++)
					{
						detail[i] = new winDayDetail(i);
					}
				}
				return detail;
			}
		}
	}
	
	/// <summary>
	/// Cached intraday payout totals plus machine meter out-movement, treated as stale after
	/// MeterValidity seconds rather than once per day.
	/// </summary>
	public class winDayDetail
	{
		private bool resolved;
		private bool initInProgress;
		private DateTime resolvedAt;

		private int dayOffset;

		private long jackpotTotal;
		private long progressiveTotal;
		private long celebrationTotal;
		private long mysteryTotal;
		private long machineOutMovement;
		private JackpotList jackpots = new JackpotList();

		public winDayDetail(int offset)
		{
			resolved = false;
			initInProgress = false;
			dayOffset = offset;
			jackpotTotal = 0;
			progressiveTotal = 0;
			celebrationTotal = 0;
			mysteryTotal = 0;
			machineOutMovement = 0;
			jackpots = new JackpotList();
		}

		/// <summary>
		/// Offsets 0 and 1 query PayoutDetail from midnight; offset 2 fills only the meter
		/// movement. All three take meter movement over their own start and end.
		/// </summary>
		private void Populate()
		{
			DateTime start;
			DateTime end;

			switch (dayOffset)
			{
				case 0: //this Day.
					start = DateTime.Today;
					end = DateTime.Now;
					break;
				case 1: //today up to the day end time.
					start = DateTime.Today;
					// The end may still lie in the future if the day-end time has not been
					// reached.
					end = DateTime.Today + config.DayEndTime.TimeOfDay;
					break;
				case 2:
					// Window since the most recent day end. With day end at 06:00 and now 03:00,
					// start moves back to yesterday 06:00.
					start = DateTime.Today + config.DayEndTime.TimeOfDay;
					end = DateTime.Now;
					if (start > end)
					{
						start = start.AddDays(-1);
					}
					break;
				default:
					return;
			}
			log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
			log.Info("populating Payout detail. " + start.ToString("yyyy-MM-dd HH:mm:ss") + " <-> " + end.ToString("yyyy-MM-dd HH:mm:ss") + " type: " + dayOffset.ToString());
			// Both branches start the payout query at today's midnight, matching start for these
			// two offsets.
			if (dayOffset == 0 || dayOffset == 1)
			{
				PayoutDetail detail = new PayoutDetail(DateTime.Today, end, true, 10);
				jackpotTotal = detail.JackpotTotal;
				progressiveTotal = detail.ProgressiveTotal;
				celebrationTotal = detail.CelebrationTotal;
				mysteryTotal = detail.MysteryTotal;
				machineOutMovement = 0;
				jackpots.Clear();
				for (int i = 0; i < config.JackpotDetailCacheLines && i < detail.lst.Count; i++)
				{
					jackpots.Add(new JackpotDetail()
					{
						Amount = detail.lst[i].Amount,
						HitDate = detail.lst[i].HitDate,
						JPotType = detail.lst[i].JPotType,
						SlotMachine = detail.lst[i].SlotMachine,
						Description = detail.lst[i].Description
					});
				} 
			}
			else
			{
				// Offset 2 reports zero payout totals; only machineOutMovement is filled below.
				jackpotTotal = 0;
				progressiveTotal = 0;
				celebrationTotal = 0;
				mysteryTotal = 0;
				machineOutMovement = 0;
				jackpots.Clear();
			}
			// Opens a database connection on every refresh of a day slot.
			machineOutMovement = new MachineMeterMovements(start, end).OutMovement;
			log.Info("detail population complete");
		}

		/// <summary>
		/// Reused for MeterValidity seconds; with a value of 30, reads within 30 s of the last
		/// refresh return cached values.
		/// </summary>
		public long OutMovement
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt < DateTime.Now.AddSeconds(config.MeterValidity * -1))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return machineOutMovement;
			}
		}

		public long JackpotTotal
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt < DateTime.Now.AddSeconds(config.MeterValidity * -1))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return jackpotTotal;
			}
		}

		public long ProgressiveTotal
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt < DateTime.Now.AddSeconds(config.MeterValidity * -1))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return progressiveTotal;
			}
		}

		public long MysteryTotal
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt < DateTime.Now.AddSeconds(config.MeterValidity * -1))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return mysteryTotal;
			}
		}

		public long CelebrationTotal
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt < DateTime.Now.AddSeconds(config.MeterValidity * -1))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return celebrationTotal;
			}
		}

		public JackpotList Jackpots
		{
			get
			{
				if (resolved)
				{
					if (resolvedAt < DateTime.Now.AddSeconds(config.MeterValidity * -1))
					{
						resolved = false;
					}
				}
				if (!resolved)
				{
					InitValues();
				}
				return jackpots;
			}
		}

		/// <summary>
		/// Unlike the other slot types, the lock covers only the flag check, so Populate runs
		/// outside it.
		/// </summary>
		private void InitValues()
		{
			lock (this)
			{
				// A second caller waits for the first caller's refresh instead of starting its
				// own.
				if (initInProgress)
				{
					DateTime tmOut = DateTime.Now;
					// Polls every 100 ms for up to 5 s while still holding the lock, so further
					// callers queue behind it. When the flag clears, it returns and reads the
					// values the first caller just stored.
					while (tmOut > DateTime.Now.AddSeconds(-5))
					{
						System.Threading.Thread.Sleep(100);
						if (!initInProgress)
						{
							return;
						}
					}
					// Reached only if the other refresh is still running after about 5 s.
					throw new Exception("Initialization in progress. Please try again");
				}
				initInProgress = true;
			}
			// If Populate throws, the flag is cleared and resolved stays false, so the next read
			// retries.
			try
			{
				Populate();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				initInProgress = false;
			}
			// Stamped after Populate completes, so the MeterValidity window counts from the end of
			// the refresh.
			resolved = true;
			resolvedAt = DateTime.Now;
		}
	}
}

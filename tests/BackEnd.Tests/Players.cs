/*
 * Seeds the CMP database with fixed players, cards and rated play for the back-end tests. Load
 * empties the four tables it fills before inserting, so each call starts from the same rows, and
 * Play writes a single rated_play row. Test classes call Load from their constructors and may add
 * rows of their own afterwards.
 */
using System;

namespace BackEnd.Tests
{
    /// <summary>
    /// Two players of this casino, one of another: 1001 holds a valid and an expired card and has
    /// rated play over several days, slots and tables, in areas A and B; 1002 is banned and holds a
    /// lost card.
    /// </summary>
    static class Players
    {
        /// <summary>
        /// Players 1001 and 1003 share this date. The tests expect only 1001, which 1003's other
        /// casino code sets apart.
        /// </summary>
        public static readonly DateTime Birth = new DateTime(1980, 5, 1);

        public static void Load()
        {
            // One batch clears all four tables, so rows a test class adds, such as a player_group
            // entry, do not outlive the next Load.
            Db.Exec("CMP", "delete from dbo.player; delete from dbo.card; delete from dbo.player_group; delete from dbo.rated_play");
            Db.Insert("CMP", "dbo.player", new
            {
                player_id = 1001, sds_acct_no = "S-1001", casino_code = "TR01", title = "Mr", initials = "J", first_name = "John", last_name = "Smith",
                id_number = "8005015800080", passport_number = "P1001", gender = "M", card_tier = "Gold", tier_level = "2", sms_consent = 1, email_consent = 0,
                contact_tel = "0821234567", email_address = "john@example.com", birth_date = Birth, signup_date = new DateTime(2015, 2, 10),
                is_banned = 0, is_self_banned = 0, is_inactive = 0, casino_points = 1500L, leisure_points = 250L
            });
            Db.Insert("CMP", "dbo.player", new
            {
                player_id = 1002, sds_acct_no = "S-1002", casino_code = "TR01", first_name = "Mary", last_name = "Jones", gender = "F", card_tier = "Silver",
                sms_consent = 0, email_consent = 1, birth_date = new DateTime(1990, 12, 20), signup_date = new DateTime(2019, 7, 1), anniversary_date = new DateTime(2012, 1, 5),
                is_banned = 1, is_self_banned = 0, is_inactive = 0, casino_points = 10L, leisure_points = 0L
            });
            Db.Insert("CMP", "dbo.player", new { player_id = 1003, sds_acct_no = "S-1003", casino_code = "XX99", first_name = "Other", gender = "M", birth_date = Birth });
            Db.Insert("CMP", "dbo.card", new { card_no = "4000100", player_id = 1001, expiry_date = new DateTime(2099, 1, 1), card_status = "Active", is_lost_stolen = 0 });
            Db.Insert("CMP", "dbo.card", new { card_no = "4000101", player_id = 1001, expiry_date = new DateTime(2020, 1, 1), card_status = "Active", is_lost_stolen = 0 });
            Db.Insert("CMP", "dbo.card", new { card_no = "4000200", player_id = 1002, card_status = "Lost", is_lost_stolen = 1 });
            Db.Insert("CMP", "dbo.card", new { card_no = "4000300", player_id = 1003, card_status = "Active", is_lost_stolen = 0 });
            // These rows give 1001 five distinct gaming dates, 1000 + 100 + 30 + 2000 = 3130 slot
            // ('S') points and 50 + 20 = 70 table ('T') points. Inside 1 to 9 June it has 200
            // points, while 1002 has only 7.
            Play(1001, "2025-05-31", "A", "S", 1000);
            Play(1001, "2025-06-01", "A", "S", 100, adjusted: 5, bonus: 10, ti: 10.5m, td: 20m, th: 1.25m);
            Play(1001, "2025-06-01", "B", "T", 50, ti: 5m, td: 6m, th: 0.5m);
            Play(1001, "2025-06-02", "A", "S", 30, bonus: 3);
            Play(1001, "2025-06-03", "B", "T", 20);
            Play(1001, "2025-06-10", "A", "S", 2000);
            Play(1002, "2025-06-02", "A", "S", 7);
        }

        /// <summary>
        /// Optional amounts default to zero. day must be a string DateTime.Parse accepts, such as
        /// "2025-06-01".
        /// </summary>
        public static void Play(int player, string day, string area, string type, int points, int adjusted = 0, int bonus = 0, decimal ti = 0, decimal td = 0, decimal th = 0)
        {
            Db.Insert("CMP", "dbo.rated_play", new { player_id = player, gaming_date = DateTime.Parse(day), area_code = area, game_type = type, points, adjusted_points = adjusted, bonus_points = bonus, ti, td, th });
        }
    }
}

/*
 * Reads typed column values by name from a SqlDataReader's current row, turning database NULL and
 * unknown column names into a default value instead of an exception. Each getter indexes the
 * reader by name and treats null or DBNull as absent. Otherwise it unboxes the value with a direct
 * cast, so the column's runtime type must match the requested type exactly; a mismatch raises
 * InvalidCastException, which no getter catches. Absent values become null for the string and
 * nullable getters and zero or false for the rest, so callers of the non-nullable getters cannot
 * tell NULL from a stored zero.
 */
using System;
using System.Data.SqlClient;

namespace TelmeRen.DBHelper
{
    static public class dbHelper
    {
        /// <summary>
        /// Returns null both for a NULL column and for a name the reader has no column for, since
        /// indexing by an unknown name throws IndexOutOfRangeException.
        /// </summary>
        public static string getDBStringVal(SqlDataReader reader, string field)
        {
            string v = null;
            try {
                if (reader[field] != null && !Convert.IsDBNull(reader[field]))
                {
                    // Unboxing cast: a non-string column such as an int throws
                    // InvalidCastException here rather than being converted to text.
                    v = (string)reader[field];
                }
            } 
            catch (IndexOutOfRangeException) { }
            return v;
        }

        public static DateTime? getDBDateVal(SqlDataReader reader, string field)
        {
            DateTime? v;
            try
            {
                if (reader[field] != null && !Convert.IsDBNull(reader[field]))
                {
                    // The boxed value must be a DateTime; a date column read as a string would
                    // fail this cast.
                    v = (DateTime?)reader[field];
                }
                else
                {
                    v = null;
                }
            }
            catch (IndexOutOfRangeException) { v = null; }
            return v;
        }

        /// <summary>
        /// SQL float columns arrive boxed as double and pass this cast; a SQL real column arrives
        /// as Single and throws here, which getDBFloatVal handles instead.
        /// </summary>
        public static double getDBDoubleVal(SqlDataReader reader, string field)
        {
            double v;
            try
            {
                if (reader[field] == null || Convert.IsDBNull(reader[field]))
                {
                    v = 0;
                }
                else
                {
                    v= (double)reader[field];
                }
            }
            catch (IndexOutOfRangeException) { v = 0; }
            return v;
        }

        public static Int32 getDBIntVal(SqlDataReader reader, string field)
        {
            Int32 v;
            try
            {
                // Example: a NULL quantity column yields 0, the same as a stored 0;
                // getDBIntNullVal keeps that difference as null.
                v = reader[field] == null || Convert.IsDBNull(reader[field]) ? 0 : (Int32)reader[field];
            }
            catch (IndexOutOfRangeException)
            { 
                v = 0; 
            }
            return v;


        }

        public static Int64 getDBLongVal(SqlDataReader reader, string field)
        {
            Int64 v;
            try
            {
                // Needs a bigint column; an int column is boxed as Int32 and cannot be unboxed to
                // Int64.
                v = reader[field] == null || Convert.IsDBNull(reader[field]) ? 0 : (Int64)reader[field];
            }
            catch (IndexOutOfRangeException)
            {
                v = 0;
            }
            return v;
        }

        public static Decimal getDBDecimalVal(SqlDataReader reader, string field)
        {
            Decimal v;
            try
            {
                v = (reader[field] == null || Convert.IsDBNull(reader[field])) ? 0 : (Decimal)reader[field];
            }
            catch (IndexOutOfRangeException)
            {
                v = 0;
            }
            return v;

        }

        public static Boolean getDBBoolVal(SqlDataReader reader, string field)
        {
            Boolean v;
            try
            {
                v = (reader[field] == null || Convert.IsDBNull(reader[field])) ? false : (Boolean)reader[field];
            }
            catch (IndexOutOfRangeException)
            {
                v = false;
            }
            return v;

        }

        /// <summary>
        /// Gives the same result as getDBDecimalVal, since SQL money and decimal columns both
        /// arrive boxed as Decimal.
        /// </summary>
        public static Decimal getDBMoneyVal(SqlDataReader reader, string field)
        {
            return getDBDecimalVal(reader, field);
        }

        public static Decimal? getDBDecimalNullVal(SqlDataReader reader, string field)
        {
            Decimal? v;
            try
            {
                // The conditional is typed Decimal?, so the null branch stays null instead of
                // becoming 0.
                v = reader[field] != null && !Convert.IsDBNull(reader[field]) ? (Decimal?)reader[field] : null;
            }
            catch (IndexOutOfRangeException)
            {
                v = null;
            }
            return v;

        }
        public static Int32? getDBIntNullVal(SqlDataReader reader, string field)
        {
            Int32? v;
            try
            {
                v = reader[field] != null && !Convert.IsDBNull(reader[field]) ? (Int32?)reader[field] : null;
            }
            catch (IndexOutOfRangeException)
            {
                v = null;
            }
            return v;


        }
        public static Single getDBFloatVal(SqlDataReader reader, string field)
        {
            Single v;
            try
            {
                // The (Single)0 gives both branches of the conditional the type Single.
                v = reader[field] == null || Convert.IsDBNull(reader[field]) ? (Single)0 : (Single)reader[field];
            }
            catch (IndexOutOfRangeException)
            {
                v = 0;
            }
            return v;


        }
    }
}

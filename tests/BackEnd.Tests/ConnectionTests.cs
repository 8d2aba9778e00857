/*
 * Checks that the service's connection test reaches the configured CMP database, and that the call
 * throws when the database name points nowhere.
 */
using System.Data.SqlClient;
using System.Reflection;
using TelmeRen.Velranex.implementation;
using Xunit;

namespace BackEnd.Tests
{
    public class ConnectionTests
    {
        readonly TelmeRenVelranexInfoService service = new TelmeRenVelranexInfoService();

        [Fact]
        public void TestConnectionReachesTheCmpDatabase()
        {
            service.TestConnection();
        }

        [Fact]
        public void TestConnectionThrowsWhenTheCmpDatabaseIsMissing()
        {
            // Swaps the private static database name by reflection; the finally block restores the
            // saved value so later tests see the configured database.
            FieldInfo cmpDB = typeof(config).GetField("cmpDB", BindingFlags.NonPublic | BindingFlags.Static);
            object configured = cmpDB.GetValue(null);
            cmpDB.SetValue(null, "NoSuchDatabase");
            try
            {
                Assert.Contains("NoSuchDatabase", Assert.Throws<SqlException>(() => service.TestConnection()).Message);
            }
            finally
            {
                cmpDB.SetValue(null, configured);
            }
        }
    }
}

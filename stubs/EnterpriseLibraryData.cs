// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data, Enterprise Library's data block, which no
// registry here serves: the two members the gateway calls, running stored procedures on MariaDB.
using System.Linq;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string strConnectionString, bool bIsConnectionString)
        {
            return new Database(strConnectionString);
        }
    }

    public class Database
    {
        private readonly string strConnectionString;

        public Database(string strpConnectionString)
        {
            strConnectionString = strpConnectionString;
        }

        /// <summary>
        /// Runs CALL procedure(@p0, @p1, …) with the values in order
        /// </summary>
        public int ExecuteNonQuery(string strProcedureName, params object[] objValues)
        {
            using (MySqlConnection connection = new MySqlConnection(strConnectionString))
            using (MySqlCommand command = new MySqlCommand("CALL " + strProcedureName + "(" + string.Join(", ", objValues.Select((objValue, i) => "@p" + i)) + ")", connection))
            {
                for (int i = 0; i < objValues.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, objValues[i]);
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }
    }
}

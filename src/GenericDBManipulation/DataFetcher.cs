using System;
using System.Data;
using MySqlConnector;

namespace GenericDBManipulation
{
    public class DataFetcher
    {
        private readonly MySqlConnection connection;

        public DataFetcher(string strConnectionString)
        {
            connection = new MySqlConnection(strConnectionString);
        }

        public bool IsConnected => connection.State == ConnectionState.Open;

        /// <summary>
        /// Runs the statement and returns its result sets; an error leaves the data set empty and its message in MessageOut
        /// </summary>
        public DataSet ExecuteDataSet(string strSQL, ref int RecordsAffected, ref string MessageOut)
        {
            DataSet dsResult = new DataSet();
            try
            {
                if (!IsConnected)
                    connection.Open();
                RecordsAffected = new MySqlDataAdapter(strSQL, connection).Fill(dsResult);
            }
            catch (Exception ex)
            {
                MessageOut = ex.Message;
            }
            return dsResult;
        }

        public void CloseConnection()
        {
            connection.Close();
        }
    }
}

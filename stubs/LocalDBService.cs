// Stand-in for the outside data access library's LocalDBService, which can't be had here: only
// the members that the library calls, running SQL on SQL Server through System.Data.SqlClient.
using System.Data;
using System.Data.SqlClient;

namespace SollaVia.DataAccess.DataService
{
    public class LocalDBService
    {
        /// <summary>
        /// The connection string; the sign-in dialog sets it from the saved settings.
        /// </summary>
        public static string m_conn;

        /// <summary>
        /// Runs a query and returns its rows in a DataSet of one table.
        /// </summary>
        public static DataSet ExecuteDataSet(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(m_conn))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                DataSet ds = new DataSet();
                new SqlDataAdapter(cmd).Fill(ds);
                return ds;
            }
        }

        /// <summary>
        /// Runs a statement and returns the number of rows it touched.
        /// </summary>
        public static int ExecuteNonQuery(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(m_conn))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }
}

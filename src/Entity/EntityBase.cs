using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using SollaVia.DataAccess.DataService;

namespace Stone.Entity
{
    /// <summary>
    /// 数据表实体的基类: reads and writes one table or view through LocalDBService. The where,
    /// set and order texts are SQL given by the callers; the values of rows go as parameters.
    /// </summary>
    public abstract class EntityBase
    {
        private readonly string tableName;
        private DataTable table;

        protected EntityBase(string tableName)
        {
            this.tableName = tableName;
        }

        /// <summary>
        /// All columns of the rows that match where.
        /// </summary>
        public DataSet GetData(string where)
        {
            return GetData("", where, "");
        }

        /// <summary>
        /// The given fields ("" for all columns) of the rows that match where, sorted by order
        /// when it is not "".
        /// </summary>
        public DataSet GetData(string fields, string where, string order)
        {
            string sql = "select " + (fields == "" ? "*" : fields) + " from [" + tableName + "] where " + where;
            if (order != "") sql += " order by " + order;
            return LocalDBService.ExecuteDataSet(sql);
        }

        /// <summary>
        /// An empty table with the columns of the table, for NewRow.
        /// </summary>
        public DataTable Table
        {
            get
            {
                if (table == null) table = GetData("1=0").Tables[0];
                return table;
            }
        }

        /// <summary>
        /// Inserts the row; its ID, where it has one, is the database's identity.
        /// </summary>
        public void Add(DataRow row)
        {
            List<string> names = new List<string>();
            List<SqlParameter> parameters = new List<SqlParameter>();
            foreach (DataColumn column in row.Table.Columns)
            {
                if (column.ColumnName == "ID") continue;
                names.Add(column.ColumnName);
                parameters.Add(new SqlParameter("@" + column.ColumnName, row[column]));
            }

            LocalDBService.ExecuteNonQuery("insert into [" + tableName + "] ([" + string.Join("],[", names) + "]) values (@"
                + string.Join(",@", names) + ")", parameters.ToArray());
        }

        /// <summary>
        /// Writes every column of the row to the row of the same ID.
        /// </summary>
        public void Edit(DataRow row)
        {
            List<string> sets = new List<string>();
            List<SqlParameter> parameters = new List<SqlParameter>();
            foreach (DataColumn column in row.Table.Columns)
            {
                if (column.ColumnName != "ID") sets.Add("[" + column.ColumnName + "]=@" + column.ColumnName);
                parameters.Add(new SqlParameter("@" + column.ColumnName, row[column]));
            }

            LocalDBService.ExecuteNonQuery("update [" + tableName + "] set " + string.Join(",", sets) + " where [ID]=@ID", parameters.ToArray());
        }

        /// <summary>
        /// Runs the given set text on the rows that match where.
        /// </summary>
        public void Edit(string set, string where)
        {
            LocalDBService.ExecuteNonQuery("update [" + tableName + "] set " + set + " where " + where);
        }

        /// <summary>
        /// Deletes the rows that match where.
        /// </summary>
        public void Del(string where)
        {
            LocalDBService.ExecuteNonQuery("delete from [" + tableName + "] where " + where);
        }
    }
}

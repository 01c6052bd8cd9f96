/*
 * Gives the program one shared SQLite connection per database and runs SQL against both under one
 * static lock, so at most one command runs at a time across the two databases. ExecuteCommand,
 * GetScalar and GetDataSet use the main database, and GetDataSetFromTmpDB uses the temporary one;
 * both table queries go through Fill.
 */
using System.Data;
using System.Data.SQLite;

namespace RenviNia.Model
{
    /// <summary>
    /// SQLite 数据库访问：Connection 用 Global.DBConnectionStr，tmpConnection 用 Global.tmpDBConnectionStr。
    /// 连接在第一次使用时打开并保持，Close 后下次使用时按当前连接字符串重新打开。
    /// </summary>
    public class SqliteDBHelper
    {
        public static object lockObj = new object();

        private static SQLiteConnection connection;
        private static SQLiteConnection tmpConn;

        /// <summary>
        /// The getter does not lock; within this class it is only reached from inside
        /// lock(lockObj).
        /// </summary>
        public static SQLiteConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    connection = new SQLiteConnection(Global.DBConnectionStr);
                    connection.Open();
                }
                return connection;
            }
        }

        public static SQLiteConnection tmpConnection
        {
            get
            {
                if (tmpConn == null)
                {
                    tmpConn = new SQLiteConnection(Global.tmpDBConnectionStr);
                    tmpConn.Open();
                }
                return tmpConn;
            }
        }

        public static void ConnectionClose()
        {
            lock (lockObj)
            {
                // Nothing happens when no connection is open.
                if (connection != null)
                {
                    connection.Close();
                    connection = null;
                }
            }
        }

        public static void tmpConnectionClose()
        {
            lock (lockObj)
            {
                if (tmpConn != null)
                {
                    tmpConn.Close();
                    tmpConn = null;
                }
            }
        }

        /// <summary>
        /// 执行SQL，返回影响的行数
        /// </summary>
        public static int ExecuteCommand(string sql)
        {
            lock (lockObj)
            {
                // Disposing the command does not close the shared connection.
                using (SQLiteCommand command = new SQLiteCommand(sql, Connection))
                {
                    return command.ExecuteNonQuery();
                }
            }
        }

        public static DataTable GetDataSet(string sql)
        {
            lock (lockObj)
            {
                return Fill(sql, Connection);
            }
        }

        public static int GetScalar(string sql)
        {
            lock (lockObj)
            {
                using (SQLiteCommand command = new SQLiteCommand(sql, Connection))
                {
                    // ExecuteScalar gives null when the query returns no row, and null converts to
                    // 0. SQLite returns integers such as COUNT(*) as long, so a count of 5
                    // converts to 5. A NULL value (DBNull) throws InvalidCastException, and a
                    // number beyond int range throws OverflowException.
                    return System.Convert.ToInt32(command.ExecuteScalar());
                }
            }
        }

        public static DataTable GetDataSetFromTmpDB(string sql)
        {
            lock (lockObj)
            {
                return Fill(sql, tmpConnection);
            }
        }

        private static DataTable Fill(string sql, SQLiteConnection conn)
        {
            DataTable table = new DataTable();
            // The connection is already open, so Fill leaves it open; a query with no rows returns
            // an empty table rather than null.
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(sql, conn))
            {
                adapter.Fill(table);
            }
            return table;
        }
    }
}

// Stand-in for MySQLDriverCS, which no package registry serves: only the members that
// DAL.SqlHelper calls, handing the work on to MySqlConnector.
using System;
using System.Data.Common;
using MySqlConnector;

namespace MySQLDriverCS
{
    public class MySQLConnection : IDisposable
    {
        internal readonly MySqlConnection Connection;

        public MySQLConnection(string connectionString)
        {
            Connection = new MySqlConnection(connectionString);
        }

        public void Open()
        {
            Connection.Open();
        }

        public void Close()
        {
            Connection.Close();
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }

    public class MySQLCommand
    {
        private readonly MySqlCommand command;

        public MySQLCommand(string sql, MySQLConnection connection)
        {
            command = new MySqlCommand(sql, connection.Connection);
        }

        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }
    }

    // DbDataAdapter brings the Fill overloads that SqlHelper calls.
    public class MySQLDataAdapter : DbDataAdapter
    {
        public MySQLDataAdapter(string sql, MySQLConnection connection)
        {
            SelectCommand = new MySqlCommand(sql, connection.Connection);
        }
    }
}

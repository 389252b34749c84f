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
        internal readonly MySqlCommand Command;

        public MySQLCommand(string sql, MySQLConnection connection)
        {
            Command = new MySqlCommand(sql, connection.Connection);
            Parameters = new MySQLParameterCollection(Command.Parameters);
        }

        public MySQLParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            return Command.ExecuteNonQuery();
        }
    }

    public class MySQLParameter
    {
        internal readonly MySqlParameter Parameter;

        public MySQLParameter(string name, object value)
        {
            Parameter = new MySqlParameter(name, value);
        }
    }

    public class MySQLParameterCollection
    {
        private readonly MySqlParameterCollection parameters;

        internal MySQLParameterCollection(MySqlParameterCollection parameters)
        {
            this.parameters = parameters;
        }

        public void Add(MySQLParameter parameter)
        {
            parameters.Add(parameter.Parameter);
        }
    }

    // DbDataAdapter brings the Fill overloads that SqlHelper calls; Fill opens and closes a
    // closed connection itself.
    public class MySQLDataAdapter : DbDataAdapter
    {
        public MySQLDataAdapter(MySQLCommand selectCommand)
        {
            SelectCommand = selectCommand.Command;
        }
    }
}

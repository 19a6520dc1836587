// Stand-in for Database of Microsoft's Enterprise Library data block (Microsoft.Practices.EnterpriseLibrary.Data),
// which no package registry here serves: written from MyAccessProvider's calls, with only the members they use,
// among them the customised GetStoredProcCommand(CommandType, ...) and GetStoredProcCommandWithSourceColumns.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public class Database
    {
        // parameters of each command, by connection string and command text, discovered once
        private static readonly Dictionary<string, DbParameter[]> parameterCache = new Dictionary<string, DbParameter[]>();

        private readonly string connectionString;
        private readonly DbProviderFactory factory;

        public Database(string connectionString, DbProviderFactory factory)
        {
            this.connectionString = connectionString;
            this.factory = factory;
        }

        public DbConnection CreateConnection()
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        public DbDataAdapter GetDataAdapter()
        {
            return factory.CreateDataAdapter();
        }

        public DbCommand GetSqlStringCommand(string sql)
        {
            return CreateCommand(CommandType.Text, sql);
        }

        public DbCommand GetStoredProcCommand(string storedProcedure)
        {
            return CreateCommand(CommandType.StoredProcedure, storedProcedure);
        }

        /// <summary>A command with its parameters (from the cache), the values set in order.</summary>
        public DbCommand GetStoredProcCommand(CommandType type, string text, object[] values)
        {
            DbCommand command = CreateCommandWithParameters(type, text);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters[i].Value = values[i];
            }
            return command;
        }

        /// <summary>A command whose parameter i takes its value from column i of the row being updated:
        /// the original value for UpdateType standard, the current one for optimistic.</summary>
        public DbCommand GetStoredProcCommandWithSourceColumns(string text, CommandType type, Enum updateType, params string[] columns)
        {
            DbCommand command = CreateCommandWithParameters(type, text);
            for (int i = 0; i < command.Parameters.Count && i < columns.Length; i++)
            {
                command.Parameters[i].SourceColumn = columns[i];
                command.Parameters[i].SourceVersion = updateType.ToString() == "optimistic" ? DataRowVersion.Current : DataRowVersion.Original;
            }
            return command;
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            using (OpenConnection(command))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>Runs the command and reads, on its connection, the identity of the row it inserted.</summary>
        public int ExecuteNonQuery(DbCommand command, out int identity)
        {
            using (DbConnection connection = OpenConnection(command))
            {
                int rows = command.ExecuteNonQuery();
                DbCommand identityCommand = connection.CreateCommand();
                identityCommand.CommandText = "SELECT @@IDENTITY";
                identity = Convert.ToInt32(identityCommand.ExecuteScalar());
                return rows;
            }
        }

        /// <summary>A reader that closes its connection when it is closed.</summary>
        public IDataReader ExecuteReader(DbCommand command)
        {
            OpenConnection(command);
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            using (OpenConnection(command))
            {
                DbDataAdapter adapter = GetDataAdapter();
                adapter.SelectCommand = command;
                DataSet ds = new DataSet();
                adapter.Fill(ds);
                return ds;
            }
        }

        private DbCommand CreateCommand(CommandType type, string text)
        {
            DbCommand command = factory.CreateCommand();
            command.CommandType = type;
            command.CommandText = text;
            return command;
        }

        private DbConnection OpenConnection(DbCommand command)
        {
            command.Connection = CreateConnection();
            command.Connection.Open();
            return command.Connection;
        }

        private DbCommand CreateCommandWithParameters(CommandType type, string text)
        {
            DbCommand command = CreateCommand(type, text);
            string key = connectionString + "|" + text;
            DbParameter[] parameters;
            lock (parameterCache)
            {
                if (!parameterCache.TryGetValue(key, out parameters))
                {
                    parameters = type == CommandType.StoredProcedure ? DiscoverParameters(command) : ParseParameters(command);
                    parameterCache[key] = parameters;
                }
            }
            foreach (DbParameter parameter in parameters)
            {
                command.Parameters.Add(((ICloneable)parameter).Clone());
            }
            return command;
        }

        // a stored procedure's parameters, as the provider's command builder derives them from the database
        private DbParameter[] DiscoverParameters(DbCommand command)
        {
            using (OpenConnection(command))
            {
                factory.CreateCommandBuilder().GetType().GetMethod("DeriveParameters").Invoke(null, new object[] { command });
            }
            command.Connection = null;
            DbParameter[] parameters = new DbParameter[command.Parameters.Count];
            command.Parameters.CopyTo(parameters, 0);
            command.Parameters.Clear();
            return parameters;
        }

        // one parameter for each placeholder of a statement: ? unnamed, @Name named
        private DbParameter[] ParseParameters(DbCommand command)
        {
            List<DbParameter> parameters = new List<DbParameter>();
            foreach (Match placeholder in Regex.Matches(command.CommandText, @"\?|@\w+"))
            {
                DbParameter parameter = command.CreateParameter();
                if (placeholder.Value != "?")
                {
                    parameter.ParameterName = placeholder.Value;
                }
                parameters.Add(parameter);
            }
            return parameters.ToArray();
        }
    }
}

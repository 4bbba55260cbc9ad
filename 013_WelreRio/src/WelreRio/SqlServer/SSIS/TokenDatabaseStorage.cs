using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// REST tokens kept in a SQL Server table (dbo.RestToken: Name nvarchar(255) primary key,
    /// Token nvarchar(max)), each under its name. The connection is opened at construction.
    /// </summary>
    internal sealed class TokenDatabaseStorage : IDisposable
    {
        private readonly SqlConnection m_connection;

        public TokenDatabaseStorage(string connectionString)
        {
            m_connection = new SqlConnection(connectionString);
            m_connection.Open();
        }

        /// <summary>The stored (encoded) token of that name; throws when there is none.</summary>
        public string LoadToken(string tokenId)
        {
            using (var command = CreateCommand("SELECT Token FROM dbo.RestToken WHERE Name = @name", tokenId, null))
            {
                var token = command.ExecuteScalar() as string;
                if (token == null)
                    throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, tokenId));
                return token;
            }
        }

        public string[] LoadTokenIds()
        {
            var ids = new List<string>();
            using (var command = CreateCommand("SELECT Name FROM dbo.RestToken ORDER BY Name", null, null))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                    ids.Add(reader.GetString(0));
            }
            return ids.ToArray();
        }

        /// <summary>Begins the transaction that the following Update/InsertToken join, and tells whether the name is stored.</summary>
        public bool CheckNameExist(string tokenId, out SqlTransaction transaction)
        {
            transaction = m_connection.BeginTransaction(IsolationLevel.Serializable);
            using (var command = CreateCommand("SELECT COUNT(*) FROM dbo.RestToken WITH (UPDLOCK) WHERE Name = @name", tokenId, transaction))
            {
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        public void UpdateToken(string tokenId, string token, SqlTransaction transaction)
        {
            using (var command = CreateCommand("UPDATE dbo.RestToken SET Token = @token WHERE Name = @name", tokenId, transaction))
            {
                command.Parameters.AddWithValue("@token", token);
                command.ExecuteNonQuery();
            }
        }

        public void InsertToken(string tokenId, string token, SqlTransaction transaction)
        {
            using (var command = CreateCommand("INSERT INTO dbo.RestToken (Name, Token) VALUES (@name, @token)", tokenId, transaction))
            {
                command.Parameters.AddWithValue("@token", token);
                command.ExecuteNonQuery();
            }
        }

        private SqlCommand CreateCommand(string sql, string tokenId, SqlTransaction transaction)
        {
            var command = new SqlCommand(sql, m_connection, transaction);
            if (tokenId != null)
                command.Parameters.AddWithValue("@name", tokenId);
            return command;
        }

        public void Dispose()
        {
            m_connection.Dispose();
        }
    }
}

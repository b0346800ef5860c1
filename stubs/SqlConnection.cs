// Stand-in for SQL Server, which can't be had off Windows: System.Data.SqlClient.SqlConnection
// handing every call on to SQLite (Mono.Data.Sqlite). It opens App_Data/<Initial Catalog>.db of the site.
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection : DbConnection
    {
        readonly SqliteConnection db;

        public SqlConnection(string connectionString)
        {
            // Only Initial Catalog is read; SqlClient instead connects to the named server with
            // the login.
            string file = new SqlConnectionStringBuilder(connectionString).InitialCatalog + ".db";
            db = new SqliteConnection("Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", file));
        }

        /// <summary>
        /// Gives the SQLite string, not the one given.
        /// </summary>
        public override string ConnectionString { get => db.ConnectionString; set => db.ConnectionString = value; }
        public override string Database => db.Database;
        public override string DataSource => db.DataSource;
        public override string ServerVersion => db.ServerVersion;
        public override ConnectionState State => db.State;
        public override void ChangeDatabase(string databaseName) => db.ChangeDatabase(databaseName);
        public override void Close() => db.Close();
        public override void Open() => db.Open();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => db.BeginTransaction(isolationLevel);
        protected override DbCommand CreateDbCommand() => db.CreateCommand();
    }
}

// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which is not served for this machine.
// SQLite does the work through Microsoft.Data.Sqlite, so an .sdf file here is a SQLite file.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : SqliteConnection
    {
        public SqlCeConnection(string connectionString) : base(connectionString)
        {
        }

        public new SqlCeCommand CreateCommand()
        {
            SqlCeCommand command = new SqlCeCommand();
            command.Connection = this;
            return command;
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }
    }

    public class SqlCeCommand : SqliteCommand
    {
        /// <summary>
        /// The one piece of SQL CE dialect in use: SELECT @@IDENTITY runs as SQLite's last_insert_rowid().
        /// </summary>
        public override string CommandText
        {
            get
            {
                return base.CommandText;
            }
            set
            {
                base.CommandText = value == null ? null : value.Replace("@@IDENTITY", "last_insert_rowid()");
            }
        }
    }
}

/*
 * Holds the process-wide SQL connection string and derives the server name from its data source.
 */
namespace Quest.ProjectLucy
{
    using System.Configuration;
    using System.Data.SqlClient;

    public class Configuration
    {
        public static string ConnectionString { get; set; }

        public static string ServerName => new SqlConnectionStringBuilder(ConnectionString).DataSource;
    }
}

using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Quest.ProjectLucy.Trace
{
    /// <summary>
    /// Creates and starts a server-side trace through the sp_trace_* procedures, on
    /// Configuration.ConnectionString.
    /// </summary>
    public class Tracing
    {
        // RPC:Completed and SQL:BatchCompleted
        static readonly int[] Events = { 10, 12 };
        // TextData, LoginName, SPID, Duration, StartTime, Reads, Writes, CPU, DatabaseName
        static readonly int[] Columns = { 1, 11, 12, 13, 14, 16, 17, 18, 35 };

        /// <summary>
        /// True only when the login holds ALTER TRACE. A connection that fails with SqlException
        /// gives false; other exceptions, such as a malformed connection string, are thrown.
        /// </summary>
        public bool CheckPermissions()
        {
            try
            {
                using (var connection = new SqlConnection(Configuration.ConnectionString))
                using (var command = new SqlCommand("SELECT HAS_PERMS_BY_NAME(NULL, NULL, 'ALTER TRACE')", connection))
                {
                    connection.Open();
                    return Convert.ToInt32(command.ExecuteScalar()) == 1;
                }
            }
            catch (SqlException)
            {
                return false;
            }
        }

        /// <summary>
        /// Sets trace, with its Path, before anything can fail; false with the server's text in
        /// errorMessage when the server refuses.
        /// </summary>
        public bool Start(TraceConfiguration configuration, out Trace trace, out string errorMessage)
        {
            string traceFile = System.IO.Path.Combine(configuration.FolderPath, "ProjectLucy_" + DateTime.Now.ToString("yyyyMMdd_HHmmss"));
            trace = new Trace { Path = traceFile + ".trc", StopTime = DateTime.Now.AddMinutes(configuration.DurationInMinutes) };
            errorMessage = null;
            try
            {
                using (var connection = new SqlConnection(Configuration.ConnectionString))
                {
                    connection.Open();
                    var create = Procedure(connection, "sp_trace_create");
                    var traceId = create.Parameters.Add("@traceid", SqlDbType.Int);
                    traceId.Direction = ParameterDirection.Output;
                    create.Parameters.AddWithValue("@options", 0);
                    create.Parameters.AddWithValue("@tracefile", traceFile);
                    create.Parameters.AddWithValue("@maxfilesize", (long)configuration.MaxSize);
                    create.Parameters.AddWithValue("@stoptime", trace.StopTime);
                    errorMessage = Run(create);
                    if (errorMessage != null)
                        return false;
                    trace.Id = (int)traceId.Value;

                    foreach (int eventId in Events)
                    {
                        foreach (int columnId in Columns)
                        {
                            var setEvent = Procedure(connection, "sp_trace_setevent");
                            setEvent.Parameters.AddWithValue("@traceid", trace.Id);
                            setEvent.Parameters.AddWithValue("@eventid", eventId);
                            setEvent.Parameters.AddWithValue("@columnid", columnId);
                            setEvent.Parameters.AddWithValue("@on", true);
                            errorMessage = Run(setEvent);
                            if (errorMessage != null)
                                return false;
                        }
                    }

                    var setStatus = Procedure(connection, "sp_trace_setstatus");
                    setStatus.Parameters.AddWithValue("@traceid", trace.Id);
                    setStatus.Parameters.AddWithValue("@status", 1);
                    errorMessage = Run(setStatus);
                    return errorMessage == null;
                }
            }
            catch (SqlException ex)
            {
                // Under Mono, SqlException.Message repeats the text, so each error's own is taken.
                errorMessage = string.Join(Environment.NewLine, ex.Errors.Cast<SqlError>().Select(e => e.Message));
                return false;
            }
        }

        static SqlCommand Procedure(SqlConnection connection, string name)
        {
            var command = new SqlCommand(name, connection) { CommandType = CommandType.StoredProcedure };
            command.Parameters.Add("@ReturnValue", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            return command;
        }

        /// <summary>
        /// Runs the procedure; null when it returns 0, else a text naming its return code.
        /// </summary>
        static string Run(SqlCommand command)
        {
            command.ExecuteNonQuery();
            int returnCode = (int)command.Parameters["@ReturnValue"].Value;
            return returnCode == 0 ? null : string.Format("{0} returned {1}.", command.CommandText, returnCode);
        }
    }
}

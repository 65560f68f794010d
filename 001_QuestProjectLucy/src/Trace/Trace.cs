using System;

namespace Quest.ProjectLucy.Trace
{
    /// <summary>
    /// A server-side trace: Path is the file as the server writes it, the name given to
    /// sp_trace_create plus ".trc".
    /// </summary>
    public class Trace
    {
        public int Id { get; set; }
        public string Path { get; set; }
        public DateTime StopTime { get; set; }
    }
}

/*
 * A plain settings object holding a trace duration in minutes, a maximum size and a folder path.
 */
namespace Quest.ProjectLucy.Trace
{
    public class TraceConfiguration
    {
        public int DurationInMinutes { get; set; }
        public int MaxSize { get; set; }
        public string FolderPath { get; set; }
    }
}

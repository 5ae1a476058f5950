/*
 * Static, process-wide log settings: one log folder path and two log file names.
 */
namespace MediaEvravelLog {
    public class csGlobalProperty {

        public static string LogPath { get; set; }
        public static string StartLogFileName { get; set; }
        public static string UpdateLogFileName { get; set; }
    }
}

/*
 * Collects log lines in memory and mirrors each one to a log file opened once by the static
 * constructor. Any file error is swallowed, so logging continues in memory only. AppendTitle
 * builds a dashed header through AppendLine, GetString returns everything collected, and Clear
 * empties the memory copy while leaving the file as written.
 */
namespace ModelTest
{
    static class Log
    {
        public static System.Text.StringBuilder sbLog = new System.Text.StringBuilder();

        public static System.IO.StreamWriter file;


        static Log()
        {
            Init();
        }



        private static void Init()
        {
            try
            {
                string filename = @"C:\Temp\";


                if (!filename.EndsWith("\\")) filename += "\\";
                filename += "log2.txt";


                // The old log is deleted first, so each run starts with a fresh file.
                System.IO.File.Delete(filename);
                file = new System.IO.StreamWriter(filename, false);
            }
            catch
            {
            }
        }


        private static void End()
        {
            try
            {
                file.Close();
            }
            catch { }
        }


        public static void AppendLine(string l)
        {
            sbLog.AppendLine(l);
            try
            {
                file.WriteLine(l);
                file.Flush();
            }
            catch { }
        }

        public static void AppendTitle(string title)
        {
            string t = "-- " + title + " ";
            // Pads to 80 characters, e.g. "-- Load " (8 characters) followed by 72 dashes.
            AppendLine( t.PadRight(80, '-') );
        }

        public static string GetString()
        {
            return sbLog.ToString();
        }

        public static void Clear()
        {
            sbLog.Clear();
        }
    }
}

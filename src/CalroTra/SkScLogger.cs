/*
 * Queues log lines from any thread and writes them from one background task to a text file. The
 * file's place is found by walking up from the executable's folder to a Data folder holding the
 * master database. InitLogger must run first: it moves the previous log to a .bak file and then
 * starts the loop that drains the queue, so before it runs Log only enqueues. doLog writes
 * directly and retries on failure. The class also reads and renames update flag files in Data, and
 * copies Data into a timestamped folder when an update flag is present. findLogPath sets
 * root_directory, which those update methods build their paths from, so it must run before them.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace CalroTra
{
    /// <summary>
    /// One queued log line: the text, and a level tag such as INFO or ERROR that is written between
    /// brackets.
    /// </summary>
    public class SkScLogEntry
    {
        public string message { get; set; }
        public string type { get; set; }


        public SkScLogEntry(string pmessage, string ptype = "INFO")
        {
            message = pmessage;
            type = ptype;
        }
    }
    // Static class with JalraLor Server logging functions
    public static class SkScLogger
    {
        // path of the log file
        public static string log_path { get; set; } = null;
        /// <summary>
        /// The folder holding Data, set by findLogPath. The update and backup methods combine paths
        /// from it, so it is null until findLogPath has run.
        /// </summary>
        public static string root_directory { get; set; } = null;
        /// <summary>
        /// Full path of the latest backup folder, set only after the copy in performBackup returns.
        /// </summary>
        public static string last_backup { get; set; } = null;

        /// <summary>
        /// Text read from update.inf or updated.inf; updateStatus sets it to empty when neither
        /// file exists.
        /// </summary>
        public static string last_backup_reason { get; set; } = null;
        /// <summary>
        /// Source of the token that the logger loop checks on each pass; cancelling it stops the
        /// loop.
        /// </summary>
        private static CancellationTokenSource ts { get; set; }
        private static Task loggerTask { get; set; }
        /// <summary>
        /// Callers of Log enqueue and the single loop started by InitLogger dequeues;
        /// ConcurrentQueue lets both work without a lock.
        /// </summary>
        private static ConcurrentQueue<SkScLogEntry> logQueue = new ConcurrentQueue<SkScLogEntry>();

        // JalraLor version/revision
        public static string SkScVersion
        {
            get
            {
                var assembly = Assembly.GetExecutingAssembly();
                var fv = FileVersionInfo.GetVersionInfo(assembly.Location);
                return fv.FileVersion.Replace(".0.0", "");
            }
        }

        public static void InitLogger()
        {
            // Moves the old log aside before the writer starts, so this run's lines begin in a new
            // Log.txt; it also resolves log_path.
            clearLog();
            ts = new CancellationTokenSource();
            CancellationToken ct = ts.Token;
            // The loop runs on a pool thread and keeps it busy until ts is cancelled.
            loggerTask = Task.Factory.StartNew(() =>
            {
                // Were we already canceled?

                while (!ct.IsCancellationRequested)
                {
                    // Anything on queue?
                    SkScLogEntry logEntry = null;
                    // Takes at most one entry per pass; TryDequeue leaves logEntry null when the
                    // queue is empty.
                    logQueue.TryDequeue(out logEntry);

                    if (logEntry != null)
                    {
                        // Found something
                        doLog(logEntry.message, logEntry.type);
                    }

                    // Sleeps 100 ms when the queue is drained and 10 ms otherwise, so a burst of
                    // 50 entries takes about half a second plus the file time.
                    if (logQueue.IsEmpty)
                    {
                        Thread.Sleep(100);
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }
            });
        }


        // Find the log path and check for running within IIS
        public static void findLogPath()
        {
            // Does nothing when log_path is already set, including when a caller assigned it
            // directly; root_directory then keeps its current value.
            if (String.IsNullOrEmpty(log_path))
            {
                // Combining with an empty string leaves the executable's folder unchanged.
                string tmp_directory = Path.Combine(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName), "");
                try
                {
                    var dbpath = Path.Combine(tmp_directory, "Data", "jalralor_master.db");
                    // Walks up from the executable's folder until one has Data/jalralor_master.db.
                    // At the drive root GetParent returns null and reading FullName throws; the
                    // catch goes back to the executable's folder, log_path stays null, and the
                    // fallback below uses that folder.
                    while (!String.IsNullOrEmpty(dbpath) && !File.Exists(dbpath))
                    {
                        tmp_directory = Directory.GetParent(tmp_directory).FullName;
                        dbpath = Path.Combine(tmp_directory, "Data", "jalralor_master.db");
                    }

                    // Reached only when the loop found the database, so the log is placed beside
                    // it in Data.
                    log_path = Path.Combine(tmp_directory, "Data", "Log.txt");
                    Console.WriteLine("Log located at: " + log_path);
                }
                catch
                {
                    tmp_directory = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                }

                // IIS location
                if (String.IsNullOrEmpty(log_path))
                {
                    // IIS location
                    log_path = Path.Combine(tmp_directory, "Log.txt");
                }

                // This is the folder holding Data, or the executable's folder on the fallback
                // path.
                root_directory = tmp_directory;
            }
        }


        // Processa a fila de log desacoplando do processamento principal
        public static void Log(string message, string type = "INFO")
        {
            // The line reaches the console and the file only when the InitLogger loop dequeues it,
            // so entries logged earlier wait in the queue.
            logQueue.Enqueue(new SkScLogEntry(message, type));
        }


        // Escreve no arquivo de log
        public static void doLog(string message, string type = "INFO")
        {
            // Do we have a log path set?
            if (String.IsNullOrEmpty(log_path))
            {
                // Resolves the path here, so a direct doLog call works before InitLogger has run.
                findLogPath();
            }

            // Log line
            var log_line = String.Format("{0:yyyy/MM/dd HH:mm:ss:ffff} [{1}]: {2}",
                DateTime.Now, type, message);

            // Up to ten tries with no pause between them. Each try prints to the console first, so
            // a line that fails three times and then succeeds appears there four times. After ten
            // failures the line is dropped.
            for (int ix = 1; ix <= 10; ix++)
            {
                try
                {
                    Console.WriteLine(log_line);
                    File.AppendAllText(log_path, log_line + Environment.NewLine);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    continue;
                }

                break;
            }
        }


        // Logs Exeptions
        public static void LogException(Exception ex, string module, string type = "ERROR")
        {
            // Queues two lines, or four when there is an inner exception, all tagged with module;
            // only the first inner exception is included.
            var logline = "[" + module + "  Exception]: " + ex.Message;
            Log(logline, type);

            logline = "[" + module + "  StackTrace]: " + ex.StackTrace;
            Log(logline, type);

            if (ex.InnerException != null)
            {
                logline = "[" + module + "  InnerException]: " + ex.InnerException.Message;
                Log(logline, type);

                logline = "[" + module + "  InnerException StackTrace]: " + ex.InnerException.StackTrace;
                Log(logline, type);
            }
        }

        // Moves the previous log to a backup file so this run starts a new one
        public static void clearLog()
        {
            // Do we have a log path set?
            if (String.IsNullOrEmpty(log_path))
            {
                findLogPath();
            }

            // With no existing log nothing moves, and the .bak from an earlier run stays.
            if (File.Exists(log_path))
            {
                // ChangeExtension turns Data/Log.txt into Data/Log.bak, so only one previous run
                // is kept.
                var log_backup = Path.ChangeExtension(log_path, ".bak");
                // File.Move throws when the target exists, so the old backup is removed first.
                if (File.Exists(log_backup))
                {
                    File.Delete(log_backup);
                }

                File.Move(log_path, log_backup);
                if (File.Exists(log_path))
                {
                    File.Delete(log_path);
                }
            }
        }

        /// <summary>
        /// Returns 1 when update.inf exists, 2 when only updated.inf exists, and 0 otherwise, and
        /// loads the matching file's text into last_backup_reason. When both files exist,
        /// update.inf wins.
        /// </summary>
        public static int updateStatus()
        {
            var path = Path.Combine(root_directory,"Data");
            var flagupdate = Path.Combine(path, "update.inf");
            var flagupdated = Path.Combine(path, "updated.inf");
            
            if (System.IO.File.Exists(flagupdate))
            {
                last_backup_reason = System.IO.File.ReadAllText(flagupdate);
                return 1;
            }
            else if (System.IO.File.Exists(flagupdated))
            {
                last_backup_reason = System.IO.File.ReadAllText(flagupdated);
                return 2;
            }
            else
            {
                last_backup_reason = String.Empty;
                return 0;
            }
        }
        
        /// <summary>
        /// Only for status 2, renames updated.inf to updated.bak, replacing any older updated.bak,
        /// so the next updateStatus returns 0. The return value is always an empty string.
        /// </summary>
        public static string updateReset()
        {
            var status = updateStatus();
            if (status == 2)
            {
                var path = Path.Combine(root_directory,"Data");
                var flagupdate = Path.Combine(path, "updated.inf");
                var flagupdated = Path.Combine(path, "updated.bak");

                if (System.IO.File.Exists(flagupdate))
                {
                    if (System.IO.File.Exists(flagupdated))
                    {
                        System.IO.File.Delete(flagupdated);
                    }

                    System.IO.File.Move(flagupdate, flagupdated);
                    SkScLogger.Log("updateReset performed", "INFO");
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Any exception, including one rethrown by performBackup, is logged here and not passed on
        /// to the caller.
        /// </summary>
        public static void checkForBackup()
        {
            try
            {
                var path = Path.Combine(root_directory,"Data");
                var flagupdate = Path.Combine(path, "update.inf");
                bool flagExists = System.IO.File.Exists(flagupdate);

                var db = Path.Combine(path, "jalralor.db");
                bool dbExists = System.IO.File.Exists(db);

                // A backup needs both the flag and jalralor.db.
                if (flagExists && dbExists)
                {
                    last_backup_reason = System.IO.File.ReadAllText(flagupdate);
                    Log("Backup flag detected. Reason: " + last_backup_reason);
                    performBackup();

                    // "rename" when completed to stop checking next time
                    var flagupdated = Path.Combine(path, "updated.inf");
                    // After this rename, later starts see status 2 and skip the backup. If the
                    // backup failed, or updated.inf already exists, the catch logs it and
                    // update.inf stays, so the backup runs again at the next check.
                    File.Move(flagupdate, flagupdated);
                }
                else
                {
                    // "rename" when completed to stop checking next time
                    if (!flagExists)
                    {
                        Log("No update flag detected.", "INFO");
                    }

                    if (!dbExists)
                    {
                        Log("No dbExists flag detected.", "INFO");
                    }

                    // Reached when either file is missing. A flag without jalralor.db is moved to
                    // updated.bak, replacing an older one, so it cannot start a backup later.
                    if (System.IO.File.Exists(flagupdate))
                    {
                        var flagupdated = Path.Combine(path, "updated.bak");
                        if (System.IO.File.Exists(flagupdated))
                        {
                            System.IO.File.Delete(flagupdated);
                        }

                        System.IO.File.Move(flagupdate, flagupdated);
                        Log("Update file moved to back due no dbExists flag detected ", "INFO");
                    }
                }
            }
            catch (Exception e)
            {
                LogException(e, "checkForBackup()", "ERROR");
            }
        }


        /// <summary>
        /// Copies Data into a new data_ folder through SkScConfig.DirectoryCopy. When Data is
        /// missing, the new folder is still created and stays empty.
        /// </summary>
        public static void performBackup()
        {
            try
            {
                var src_directory = Path.Combine(root_directory,"Data");
                // The folder is data_ plus a yyyyMMddHHmmss timestamp, beside the Data folder.
                var backup_directory = Path.Combine(root_directory, "data_" + DateTime.Now.ToString("yyyyMMddHHmmss"));
                Log("Starting backup to "+backup_directory);
                if (!Directory.Exists(backup_directory))
                {
                    Directory.CreateDirectory(backup_directory);
                }

                if (Directory.Exists(src_directory))
                {
                    SkScConfig.DirectoryCopy(src_directory, backup_directory, true);
                    last_backup = backup_directory;
                    Log("Backup done to " + backup_directory);
                }
                else
                {
                    Log(src_directory+" not found for backup.", "INFO");
                }
            }
            catch (Exception e)
            {
                LogException(e, "performBackup()", "ERROR");
                // The callers see the failure too: no flag is moved and no success is shown.
                throw;
            }
        }
    }
}

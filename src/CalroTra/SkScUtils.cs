/*
 * Static helpers for file work: cleaning a file name, copying a folder tree with date checks, and
 * reading and writing JSON files. The JSON reader drops comment lines before parsing. The writer
 * re-parses the text, indents it and replaces the file through a temporary file, retrying up to
 * ten times. The copy and JSON helpers report through SkScLogger's queue, so their lines appear
 * only once InitLogger is running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;


namespace CalroTra
{
    // SkyMap support functions
    public class SkScUtils
    {
        // Removes invalid characters from a path name
        public static string MakeValidFileName(string name)
        {
            // Each run of invalid characters becomes one underscore, and so do trailing dots
            // together with any invalid characters just before them; for example "a:b*c." becomes
            // "a_b_c_".
            string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
            string invalidReStr = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidChars);
            return Regex.Replace(name, invalidReStr, "_");
        }

        /// <summary>
        /// Copies the files first and then recurses into each subfolder, creating any missing
        /// target folders. Every file is logged as new, updated or not copied.
        /// </summary>
        public static void CopyDirectory(string sourceFolder, string destinationFolder)
{
            DirectoryInfo sourceDirectory = new DirectoryInfo(sourceFolder);
            DirectoryInfo destinationDirectory = new DirectoryInfo(destinationFolder);
            if (!destinationDirectory.Exists)
            {
                // Target directory isn't there... create it.
                destinationDirectory.Create();
            }

            // Copy all files and replace older copy.
            FileInfo[] files = sourceDirectory.GetFiles();
            foreach (FileInfo file in files)
            {
                FileInfo targetFile = new FileInfo(Path.Combine(destinationDirectory.FullName, file.Name));

                // An existing target is overwritten only when the source was written later; equal
                // times leave it as it is.
                if (targetFile.Exists)
                {
                    // Compare file dates, overwrite if changed.

                    // Backup directory contains old version
                    if (file.LastWriteTime > targetFile.LastWriteTime)
                    {
                        SkScLogger.Log("Updated " + file.FullName);
                        file.CopyTo(Path.Combine(destinationDirectory.FullName, file.Name), true);
                    }
                    else
                    {
                        SkScLogger.Log("Not copied " + file.FullName);

                    }
                }
                else
                {
                    SkScLogger.Log("New file " + file.FullName);
                    file.CopyTo(Path.Combine(destinationDirectory.FullName, file.Name), true);
                }
            }

            // Process subdirectories...
            DirectoryInfo[] directories = sourceDirectory.GetDirectories();
            foreach (DirectoryInfo directory in directories)
            {
                var destinationSubfolder = Path.Combine(destinationDirectory.FullName, directory.Name);
                // Call CopyDirectory() recursively...
                CopyDirectory(directory.FullName, destinationSubfolder);
            }
        }

        /// <summary>
        /// Returns the parsed JSON as Newtonsoft's untyped object. It returns null when the file is
        /// missing or empty, or when reading or parsing fails; those failures are logged, not
        /// thrown.
        /// </summary>
        public static object GetJsonDataFromFile(string filename)
        {
            if (File.Exists(filename))
            {
                var json = string.Empty;
                try
                {
                    SkScLogger.Log("GetJsonDataFromFile loading from: "+filename);
                    string[] lines = File.ReadAllLines(filename);
                    if (lines.Count() > 0)
                    {
                        // Lines whose first non-blank text is -- or // are dropped and the rest
                        // are joined with no separator, so a comment must sit on its own line. A
                        // trailing // after data on the same line is kept and reaches the parser.
                        json = String.Join("", lines.Where(l =>
                            !l.TrimStart().StartsWith("--") && !l.TrimStart().StartsWith("//")).ToArray());
                        return JsonConvert.DeserializeObject(json);
                    }
                }
                catch (Exception ex)
                {
                    SkScLogger.LogException(ex, "GetJsonDataFromFile " + filename);
                }
            }
            else
            {
                SkScLogger.Log("!!!GetJsonDataFromFile file do not exist: "+filename);
            }

            return null;
        }
        
        /// <summary>
        /// Returns true once the text parses, is indented and lands in filename, and false after
        /// ten failed tries. Invalid JSON fails every try, so it costs about a second before
        /// returning false.
        /// </summary>
        public static bool SaveJsonDataToFile(string filename, string dato)
        {
            System.Exception lastEx = null;
            for (int ix = 0; ix < 10; ix++)
            {
                try
                {
                    dynamic p = JsonConvert.DeserializeObject(dato);
                    string indentedJson = JsonConvert.SerializeObject(p, Formatting.Indented);
                    // Written beside the old file first, so a failing write leaves the old file
                    // as it was.
                    File.WriteAllText(filename + ".tmp", indentedJson);
                    // The overwrite argument lets the move replace an existing file.
                    File.Move(filename + ".tmp", filename, true);
                    SkScLogger.Log("SaveJsonDataToFile saved to "+filename);
                    return true;
                }
                catch (Exception ex)
                {
                    lastEx = ex;
                    
                }
                // Waits 100 ms between tries; only the last exception is logged.
                System.Threading.Thread.Sleep(100);
            }
            if (lastEx != null)   SkScLogger.LogException(lastEx,"SaveJsonDataToFile "+filename,"ERROR");
            return false;
        }
    }

    // The kinds of document folder that DataController.DocumentContent opens.
    public enum airportDocFileType
    {
        /// <summary>
        /// Starts at 1, so the enum's default value 0 matches no named member.
        /// </summary>
        FTYPE_AIRPORT = 1
    }
}

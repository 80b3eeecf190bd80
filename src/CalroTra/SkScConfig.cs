/*
 * Holds the program's shared static configuration state and the helpers that fill it from three
 * places: a key/value settings table in the database, appsettings.json (read through
 * IConfiguration and also as a dynamic object), and JSON data files for maps and profiles.
 * Start-up needs InitConfig first, because it finds the working directory before building
 * Configuration, and getString, getInt, getBool and the properties built on them read
 * Configuration. getSetting and setSetting each open their own database context, and they back the
 * installation id, selected map, demo timer and schema version. GetLicense decrypts a license file
 * using the installation id as the key, sets the version flags and queues a background
 * registration request. UpdateDatabase applies numbered schema steps and records its progress in
 * the same settings table.
 */
using CalroTra.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Globalization;

namespace CalroTra
{
    public static class SkScConfig
    {

        // LICENSING
        public static bool versionPro = false;
        /// <summary>
        /// Starts false, but GetLicense sets it true at the start of each call and no code here
        /// sets it false again; licenseType reads versionPro, not this flag.
        /// </summary>
        public static bool licenseValid = false;
        /// <summary>
        /// Text describing the outcome of the last GetLicense call, or the message of an exception
        /// caught there.
        /// </summary>
        public static string licenseReason = "";
        /// <summary>
        /// Decrypted license text from the last GetLicense call. It stays empty when there is no
        /// file, no installation key, or decryption fails, and it is the value the background
        /// registration sends.
        /// </summary>
        public static string license_dec = "";
        /// <summary>
        /// Replaced by the deserialized license when the decrypted text carries the signature;
        /// otherwise it keeps the evaluation name and contact that GetLicense sets on it.
        /// </summary>
        public static licenseDataClass licenseData = new licenseDataClass();
        // EASTER EGGS
        public static bool imLucky = false;

        // DEMO CONTROL
        public static int daemonTimeout = 5 * (int)Math.Round(10 / Math.PI);

        /// <summary>
        /// Starts null; nothing in this class assigns it.
        /// </summary>
        public static List<TabConfig> tabs_configuration { get; set; } = null;

        /// <summary>
        /// Set by GetMaps to an array holding only the enabled entries of maps.data.
        /// </summary>
        public static dynamic activeMaps { get; set; } = null;
        /// <summary>
        /// Whole appsettings.json as a dynamic object, loaded by SettingsLoad and written back by
        /// SettingsSave. It is a separate object from Configuration, which InitConfig builds from
        /// the same file.
        /// </summary>
        public static dynamic appSettings { get; set; } = null;
        public static dynamic activeProfiles { get; set; } = null;
        public static dynamic activeProfile { get; set; } = null;
        /// <summary>
        /// File name inside the profiles folder that GetProfile reads. Set it before that call,
        /// because an empty name makes the path point at the profiles folder itself.
        /// </summary>
        public static string activeProfileName { get; set; } = string.Empty;
        public static string documentFolder { get; set; } = string.Empty;

        /// <summary>
        /// Compared for exact equality with the token in a decrypted license. A match, together
        /// with license == 1, is what sets versionPro.
        /// </summary>
        public static string proToken = "F77704EC8D6941A1BE3B82B40BAE31FD";

        public static string licenseType
        {
            get
            {
                return versionPro ? "LICENSED VERSION" : "DEMO VERSION";
            }
        }
        /// <summary>
        /// Read from the settings table on every access. It is empty until GetLicense has generated
        /// and stored an id.
        /// </summary>
        public static string InstallationId
        {
            get
            {
                return getSetting("SKSC", "INSTALLATIONID");
            }
        }

        /// <summary>
        /// The colon selects the nested storeid key inside the release section. A missing key gives
        /// -1, and reading this before InitConfig throws because Configuration is still null.
        /// </summary>
        public static int storeId
        {
            get
            {
                return getInt("release:storeid", -1);
            }
        }

        public static string apiHost
        {
            get
            {
                // Host name that RegisterInstallation puts into its request URL; used when
                // server:api is absent from the configuration.
                return getString("server:api", "api-server.example");
            }
        }
        public static string avwxToken
        {
            get
            {
                return getString("avwx:token", "YOUR_AVWX_TOKEN");
            }
        }

        /// <summary>
        /// Starts as the process's current directory at type initialization, and
        /// SetWorkingDirectory replaces it once it finds a wwwroot folder.
        /// </summary>
        private static string _workingDirectory { get; set; } = Directory.GetCurrentDirectory();
        public static string musicFolder
        {
            get
            {
                // This folder sits under the logger's root directory, not the wwwroot/music folder
                // that SetWorkingDirectory empties. It is created on first access so callers get a
                // folder that exists.
                string musicPath = Path.Combine(SkScLogger.root_directory, "Data", "music");
                if (!Directory.Exists(musicPath)) Directory.CreateDirectory(musicPath);
                return musicPath;
            }
        }

        public static int randomCacheControl
        {
            get
            {
                // GENERATES A RANDOM NUMBER TO PREVENT CACHE CONTROL IN ARRAY FETCH
                return new Random().Next();
            }
        }

        /// <summary>
        /// The suffix is appended to the setting name, so sufix "2" reads MAPS/SELECTED2. A missing
        /// row gives 0, and stored text that is not a number makes getSettingInt throw.
        /// </summary>
        public static int GetSelectedMap(string sufix = "")
        {
            return getSettingInt("MAPS", "SELECTED" + sufix, 0);
        }

        /// <summary>
        /// Writes the same key that GetSelectedMap reads with the same suffix, and creates the row
        /// if it is missing.
        /// </summary>
        public static void SetSelectedMap(int value = 0, string sufix = "")
        {
            setSettingInt("MAPS", "SELECTED" + sufix, value);
        }

        /// <summary>
        /// Built by InitConfig. The getString, getInt and getBool calls dereference it, so they
        /// throw if InitConfig has not run or its build failed.
        /// </summary>
        public static IConfiguration Configuration { get; set; }


        /// <summary>
        /// File based directory
        /// </summary>
        public static string WorkingDirectory
        {
            get
            {
                return _workingDirectory;
            }
        }

        public static bool isEGPWSActive
        {
            get
            {
                // Reported active when a file named a10g exists in the elevation folder beside the
                // database; no other check is made.
                string egpws_card_pathfile = Path.Combine(SkScConfig.elevationEGPWSPath, "a10g");
                return File.Exists(egpws_card_pathfile);
            }
        }

        public static bool isSE1000Active
        {
            get
            {
                return true;
            }
        }

        public static string elevationEGPWSPath
        {
            get
            {
                // Derived from the folder holding the database: a database at D/x.db gives
                // D/elevation/all10.
                return Path.Combine(Path.GetDirectoryName(aviatorContext.database_path), "elevation", "all10");
            }
        }

        public static int GetLastDemoTimeLapse()
        {
            // With no stamp stored, the minimum date is used, so the lapse is very large and the
            // remaining demo time comes out as 0. The stamp is written and parsed as text in the
            // current culture, so it only reads back correctly while that culture's date format
            // stays the same.
            string _default = (DateTime.MinValue).ToString();
            string _lastDemo = getSetting("DEMO", "LASTTIME", _default);

            System.DateTime time = Convert.ToDateTime(_lastDemo);
            // Whole minutes since the stamp; the cast truncates toward zero, so 6.9 minutes counts
            // as 6.
            int lapse = (int)(DateTime.Now - time).TotalMinutes;

            return lapse;
        }

        public static int GetNewDemoTimeRemaining()
        {
            // daemonTimeout is 5 * round(10 / π) = 5 * round(3.18) = 15. A stamp 6 minutes ago
            // gives 15 - 6 = 9. A stamp 20 minutes ago gives -5, which is clamped to 0.
            int remaining = daemonTimeout - GetLastDemoTimeLapse();
            return Math.Max(0, remaining);
        }

        public static bool isDemoSleeping
        {
            get
            {
                // True while any demo wait remains since the last StampDemoTime.
                return (GetNewDemoTimeRemaining() > 0);
            }
        }
        public static bool isSameDemoPlane
        {
            get
            {
                // Compares the current aircraft with the one stored by the last StampDemoTime.
                // When nothing is stored, only an empty aircraft name matches.
                return SkyConnect.staticSkyInterface.currentAircraft == getSetting("DEMO", "LASTPLANE", "");
            }
        }

        // STAMPS DEMO TIME
        public static void StampDemoTime()
        {
            // Time and aircraft are saved as two separate setting writes, and each write opens its
            // own context.
            setSetting("DEMO", "LASTTIME", DateTime.Now.ToString());
            setSetting("DEMO", "LASTPLANE", SkyConnect.staticSkyInterface.currentAircraft);
            SkScLogger.Log("DEMO stamped: " + SkyConnect.staticSkyInterface.currentAircraft + " " + DateTime.Now.ToString());
        }

        // LOADS SETTINGS FROM APPSETTINGS JSON FILE
        public static void SettingsLoad()
        {
            // appSettings
            string appSettingsFile = System.IO.Path.Combine(WorkingDirectory, "appsettings.json");

            // Replaces appSettings completely with the parsed file; Configuration is not rebuilt
            // here.
            appSettings = SkScUtils.GetJsonDataFromFile(appSettingsFile);

        }

        // SAVES SETTINGS TO APPSETTINGS JSON FILE
        public static void SettingsSave()
        {
            // appSettings
            string appSettingsFile = System.IO.Path.Combine(WorkingDirectory, "appsettings.json");
            string jsonOut = string.Empty;
            // Writes only when the file already exists, so this method never creates a missing
            // appsettings.json. Serialization or write errors are logged and then swallowed.
            if (System.IO.File.Exists(appSettingsFile))
            {
                try
                {
                    jsonOut = Newtonsoft.Json.JsonConvert.SerializeObject(SkScConfig.appSettings, Newtonsoft.Json.Formatting.Indented);
                    // Overwrites the whole file with the indented form of appSettings, so changes
                    // made to the file on disk since SettingsLoad are replaced. InitConfig
                    // registered the file with reloadOnChange, so Configuration may also re-read
                    // it after this write.
                    System.IO.File.WriteAllText(appSettingsFile, jsonOut);
                }
                catch (Exception ex)
                {
                    SkScLogger.LogException(ex, "SettingsSave appsettings.json", "ERROR");
                }
            }
        }

        public static void SetWorkingDirectory()
        {
            string currentWd = System.IO.Directory.GetCurrentDirectory();
            // Folder of the running executable; the wwwroot search starts here, not at the current
            // directory.
            string assemblyWd = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

            SkScLogger.Log("Startup working directory: " + currentWd);
            SkScLogger.Log("Startup assembly location: " + assemblyWd);

            string wwwrootFolder = System.IO.Path.Combine(assemblyWd, "wwwroot");

            try
            {
                // ATTEMPT TO LEAVE THE wwwroot FOLDER, STORE "Data" folder and appsettings file
                while (!string.IsNullOrEmpty(wwwrootFolder) && !System.IO.Directory.Exists(wwwrootFolder))
                {
                    // Climbs one parent at a time until it finds a folder that contains wwwroot.
                    // For example, from A/B/bin it checks A/B/bin/wwwroot, then A/B/wwwroot, then
                    // A/wwwroot. At the filesystem root GetParent returns null, the next line
                    // throws, and the catch below logs the error.
                    assemblyWd = System.IO.Directory.GetParent(assemblyWd).FullName;
                    wwwrootFolder = System.IO.Path.Combine(assemblyWd, "wwwroot"); ;
                }   // SWITCH TO PARENT FOLDER IF NOT FOUND AT WORKING DIR
                if (System.IO.Directory.Exists(wwwrootFolder))
                {
                    // The working directory becomes the folder that holds wwwroot. The process's
                    // current directory is switched to match, so relative paths also resolve
                    // there.
                    _workingDirectory = System.IO.Path.GetDirectoryName(wwwrootFolder);
                    System.IO.Directory.SetCurrentDirectory(_workingDirectory);
                    SkScLogger.Log("Working directory set to: " + _workingDirectory);
                    SkScLogger.Log("root flag: " + System.IO.Directory.Exists(System.IO.Path.Combine(_workingDirectory, "wwwroot")));
                    // WORKING_DIR WAS FOUND ( PARENT FOLDER of REAL wwwroot )
                    // REMOVES ANY "OLD" DATA FROM MUSIC AND PHOTOS
                    string musicFolder = System.IO.Path.Combine(_workingDirectory, "wwwroot", "music");
                    // On every successful start, the music and docs folders under wwwroot are
                    // emptied by deleting and recreating them, but only when they already exist.
                    if (System.IO.Directory.Exists(musicFolder))
                    {
                        System.IO.Directory.Delete(musicFolder, recursive: true);
                        System.IO.Directory.CreateDirectory(musicFolder);
                    }   // SWEEPS THIS OUT
                    // REMOVES ANY "OLD" DATA FROM MUSIC AND PHOTOS
                    string photoFolder = System.IO.Path.Combine(_workingDirectory, "wwwroot", "docs");
                    if (System.IO.Directory.Exists(photoFolder))
                    {
                        System.IO.Directory.Delete(photoFolder, recursive: true);
                        System.IO.Directory.CreateDirectory(photoFolder);
                    }   // SWEEPS THIS OUT
                }
                else
                {
                    SkScLogger.Log("Working directory NOT FOUND and set to: " + _workingDirectory, "WARNING");
                }
            }
            catch (Exception ex)
            {
                // _workingDirectory keeps whatever value it had reached when the exception
                // occurred. That may already be the new folder if a later delete failed.
                SkScLogger.LogException(ex, "SetWorkingDirectory()", "ERROR");
                SkScLogger.Log("Working directory ERROR and set to: " + _workingDirectory, "ERROR");
            }


        }


        public static void InitConfig()
        {
            SkScLogger.Log("InitConfig() started");
            // Must run before the builder, because the builder's base path is WorkingDirectory,
            // which is only correct after the wwwroot search.
            SetWorkingDirectory();
            SkScLogger.Log("InitConfig() ConfigurationBuilder started");
            try
            {
                IConfigurationBuilder builder = new ConfigurationBuilder()
                .SetBasePath(WorkingDirectory)
                .AddJsonFile("appsettings.json", optional: true, reloadOnChange: true);

                // optional: true means a missing appsettings.json gives an empty configuration
                // instead of an error, so later lookups return their defaults. reloadOnChange
                // makes Configuration re-read the file when it changes on disk.
                Configuration = builder.Build();
            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "InitConfig() ConfigurationBuilder()", "ERROR");
            }
        }

        public static void CheckPresets()
        {
            SkScLogger.Log("Checking presets");
            // Data files live in the same folder as the log file, and their presets live in its
            // presets subfolder.
            string data_path = Path.GetDirectoryName(SkScLogger.log_path);
            string presetsDir = Path.Combine(Path.GetDirectoryName(SkScLogger.log_path), "presets");

            // Runs when music.data is missing or updateStatus() is positive. In the update case
            // the existing file is first kept as music.bak, replacing any older backup.
            if (!File.Exists(Path.Combine(data_path, "music.data")) || (SkScLogger.updateStatus() > 0))
            {
                try
                {
                    if (SkScLogger.updateStatus() > 0)
                    {
                        if (File.Exists(Path.Combine(data_path, "music.bak")))
                        {
                            File.Delete(Path.Combine(data_path, "music.bak"));
                        }
                        if (File.Exists(Path.Combine(data_path, "music.data")))
                        {
                            // Moving the file away lets the File.Copy below succeed, because that
                            // copy does not overwrite. Without an update, the copy only runs when
                            // the file is missing.
                            File.Move(Path.Combine(data_path, "music.data"), Path.Combine(data_path, "music.bak"));
                        }
                    }
                    // If the preset is missing, this throws; the exception is logged and start-up
                    // continues without music.data.
                    File.Copy(Path.Combine(presetsDir, "music.data"), Path.Combine(data_path, "music.data"));
                    SkScLogger.Log("music.data preset created.");
                }
                catch (Exception ex)
                {
                    SkScLogger.LogException(ex, "CheckPresets music.data", "ERROR");
                }
            }
            else
            {
                SkScLogger.Log("music.data preset skipped.");
            }

            // Same rule as for music.data, applied to maps.data with maps.bak as its backup.
            if (!File.Exists(Path.Combine(data_path, "maps.data")) || (SkScLogger.updateStatus() > 0))
            {
                try
                {
                    if (SkScLogger.updateStatus() > 0)
                    {
                        if (File.Exists(Path.Combine(data_path, "maps.bak")))
                        {
                            File.Delete(Path.Combine(data_path, "maps.bak"));
                        }
                        if (File.Exists(Path.Combine(data_path, "maps.data")))
                        {
                            File.Move(Path.Combine(data_path, "maps.data"), Path.Combine(data_path, "maps.bak"));
                        }
                    }
                    File.Copy(Path.Combine(presetsDir, "maps.data"), Path.Combine(data_path, "maps.data"));
                    SkScLogger.Log("maps.data preset created.");
                }
                catch (Exception ex)
                {
                    SkScLogger.LogException(ex, "CheckPresets maps.data", "ERROR");
                }
            }
            else
            {
                SkScLogger.Log("maps.data preset skipped.");
            }
            SkScLogger.Log("Presets done.");
        }

        public static void GetMaps()
        {
            SkScLogger.Log("GetMaps initialization");
            string data_path = Path.GetDirectoryName(SkScLogger.log_path);
            string activeMaps_path = Path.Combine(data_path, "maps.data");
            // Loaded from maps.data beside the log file, which CheckPresets seeds from the presets
            // folder. The result is then narrowed to entries whose enabled field is true, so each
            // entry must carry an enabled value that converts to Boolean. That filtered array
            // replaces activeMaps.
            activeMaps = SkScUtils.GetJsonDataFromFile(activeMaps_path);

            // REMOVE OBJECTS WITH enabled: false, which generally will correspond to a deactivated core maps
            activeMaps = ((IEnumerable)activeMaps).Cast<dynamic>().Where(i => (Boolean)i.enabled).ToArray();

        }

        public static void GetProfiles()
        {
            SkScLogger.Log("GetMaps initialization");
            string data_path = Path.GetDirectoryName(SkScLogger.log_path);
            // The profiles list sits in a profiles subfolder of the log file's folder.
            string activeProfiles_path = Path.Combine(data_path, "profiles", "profiles.data");

            activeProfiles = SkScUtils.GetJsonDataFromFile(activeProfiles_path);

        }

        public static void GetProfile()
        {
            SkScLogger.Log("GetMaps initialization");
            string data_path = Path.GetDirectoryName(SkScLogger.log_path);
            // DEFAULT FILE TO WORK WITH IS profiles\\default.profile
            string activeProfileData_path = Path.Combine(data_path, "profiles", activeProfileName);
            // Reads the file named by activeProfileName inside the profiles folder, so that name
            // must be set before this call.
            activeProfile = SkScUtils.GetJsonDataFromFile(activeProfileData_path);
        }

        public static void LicenseBackup(bool force = false)
        {
            // BACKUP BESIDE THE data_ BACKUPS OF SkScLogger.performBackup
            string backupFile = Path.Combine(SkScLogger.root_directory, "license.bck");
            // Copies only when forced or when no backup exists yet, so a later license change
            // reaches the backup only through force: true. When it does copy, it overwrites any
            // existing backup.
            if (force || !File.Exists(backupFile))
            {
                // The license is read from the database's folder but backed up to the logger's
                // root directory. A missing license.txt throws here, out to the caller.
                File.Copy(Path.Combine(Path.GetDirectoryName(aviatorContext.database_path), "license.txt"), backupFile, true);
            }
        }

        // CHECK FOR LICENSE
        public static void GetLicense()
        {
            // DEFAULT BECOMES DEMO
            versionPro = false;
            // Every call resets to the demo state before reading anything, so a failed read leaves
            // versionPro false.
            licenseValid = true;
            licenseData.name = "Evaluation";
            licenseData.email = "support@vendor.example";
            // The installation id also serves as the decryption key. On a first run it is still
            // empty, so the license reports empty data until a later call, after the id has been
            // created further down.
            string installationKey = getSetting("SKSC", "INSTALLATIONID", "");
            try
            {
                // ATTEMPT TO READ LICENSE
                string data_path = Path.GetDirectoryName(CalroTra.Models.aviatorContext.database_path);
                string objectLicensePath = Path.Combine(data_path, "license.txt");
                if (File.Exists(objectLicensePath))
                {
                    // WORK WITH LICENSE
                    // COULD BE PRO
                    string license_enc = File.ReadAllText(objectLicensePath);
                    license_dec = string.Empty;
                    if ((!string.IsNullOrEmpty(installationKey)) && (!string.IsNullOrEmpty(license_enc)))
                    {
                        // Any decryption error is swallowed and leaves license_dec empty. Empty
                        // text then fails the signature check and is reported as wrong or
                        // corrupted data.
                        try { license_dec = Decrypt(license_enc, installationKey); } catch { }
                        // CHECK FOR SIGNATURE IN DECRYPTED DATA
                        if (license_dec.IndexOf("JalraLor for MFS2020") >= 0)
                        {
                            // The decrypted text is expected to be JSON for licenseDataClass. Text
                            // that has the signature but is not valid JSON throws to the outer
                            // catch, whose message becomes licenseReason.
                            licenseData = JsonConvert.DeserializeObject<licenseDataClass>(license_dec);
                            licenseValid = true;
                            // Licensed mode needs both license == 1 and an exact token match. Any
                            // other signed license is reported as demo but still names its holder.
                            if (licenseData.license == 1 && licenseData.token == proToken)
                            {
                                versionPro = true;
                                licenseReason = string.Format("PRO VERSION DETECTED. LICENSED TO {0} - {1}", licenseData.name, licenseData.email);
                            }
                            else
                            {
                                licenseReason = string.Format("DEMO VERSION DETECTED. LICENSED TO {0} - {1}", licenseData.name, licenseData.email);
                            }
                        }
                        else
                        {
                            // NOT A JALRALOR FOR MFS2020 LICENSE
                            licenseReason = "LICENSE DATA IS WORNG OR CORRUPTED";
                        }
                    }
                    else
                    {
                        licenseReason = "EMPTY LICENSE DATA";
                    }

                }
                else
                {
                    // NO LICENSE = DEMO VERSION
                    licenseReason = "LICENSE FILE NOT FOUND";
                }
                SkScLogger.Log("INSTALLATIONID " + installationKey);
            }
            catch (Exception ex)
            {
                // The demo defaults set above remain, and the installation-id and registration
                // block below still runs.
                licenseReason = ex.Message;
                SkScLogger.LogException(ex, "GetLicense()", "ERROR");
            }
            try
            {
                // A missing id is created here, after the license read. Guid format N gives 32 hex
                // digits without hyphens, uppercased, and the id is stored before the registration
                // uses it.
                if (string.IsNullOrEmpty(installationKey))
                {
                    // SHOULD ALWAYS HAVE AN INSTALLATIONKEY
                    // CREATE ONE IF NOT FOUND
                    installationKey = Guid.NewGuid().ToString("N").ToUpper();
                    setSetting("SKSC", "INSTALLATIONID", installationKey);
                    SkScLogger.Log("INSTALLATIONID " + installationKey);
                }
                // ASYNC REGISTER INSTALLATION
                Task.Factory.StartNew(() =>
                {
                    string vs = SkScLogger.SkScVersion;
                    string dbv = getSetting("DATABASE", "VERSION", "NOT FOUND");
                    // license_dec and versionPro are static fields read when the task runs, not
                    // when it is queued. GetLicense does not wait for the task, and its result
                    // only reaches the log.
                    string rawLicense = license_dec;
                    // Sends 1 for licensed mode and 0 otherwise, plus the OS description from
                    // RuntimeInformation and a fixed "1.0" as the xp value.
                    bool x = RegisterInstallation(installationKey, (versionPro ? 1 : 0), rawLicense, vs, RuntimeInformation.OSDescription, "1.0", dbv);
                    SkScLogger.Log("RegisterInstallation " + x.ToString());
                });
            }
            catch (Exception ex)
            {
                licenseReason = ex.Message;
                SkScLogger.LogException(ex, "GetLicense() INSTALLATIONID", "ERROR");
            }
            if (versionPro)
            {
                // COMPLETE BACKUP ONLY WHEN USING PRO VERSION
                LicenseBackup();
            }
            SkScLogger.Log("LICENSE TYPE: " + licenseType);
        }

        public static string getString(string param, string defaultValue = "")
        {
            // Keys use colons to reach nested JSON sections. A missing key or section returns
            // defaultValue.
            return Configuration.GetValue<string>(param, defaultValue);
        }
        public static int getInt(string param, int defaultValue = 0)
        {
            // A value that cannot be converted to int, such as "abc", throws instead of returning
            // defaultValue; getBool behaves the same for non-boolean text.
            return Configuration.GetValue<int>(param, defaultValue);
        }

        public static Boolean getBool(string param, bool defaultValue = false)
        {
            return Configuration.GetValue<Boolean>(param, defaultValue);
        }

        // VALIDATES USER DATABASE AGAINST CURRENT APP DATABASE
        public static void CheckDatabase()
        {
            try
            {
                SkScLogger.Log("DATABASE VERSION: " + getSetting("DATABASE", "VERSION", "NOT FOUND"));
                // Any exception thrown during the migration is caught below, which logs it and
                // ends the process.
                UpdateDatabase();

            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "SkScConfig CheckDatabase()", "ERROR");
                SkScLogger.Log("!!!");
                SkScLogger.Log("Database may be not compatible with current JalraLor's version. Backup current jalralor.db in JalraLor\\Data Folder and then remove it so JalraLor will regenerate a new database from the master file. Contact support if any questions.", "WARNING");
                // Exits the whole process with code -106, so start-up does not continue after a
                // failed migration.
                Environment.Exit(-106);
            }
        }

        // UPDATES USER DATABASE IN CASE OF DIFFERENCES IN VERSIONS
        public static void UpdateDatabase()
        {
            // WE ASSUME BACK-COMPATIBILITY FROM ACTING DATABASE
            // INSERT SCRIPT REQUIRED TO STEP-UP DB VERSION

            SkScLogger.Log("Checking database updates");
            // The version text is parsed with en-US rules. A missing row gives 0, and a
            // non-numeric value throws, which CheckDatabase turns into a process exit.
            int dbv = Convert.ToInt32(getSetting("DATABASE", "VERSION", "0"), provider: CultureInfo.GetCultureInfo("en-US"));
            string sql = string.Empty;
            int ops = 0;
            // first time? would be 0


            // ADDING NEW TABLE FOR FAVORITES FPL
            if (dbv <= 0)
            {
                // Each step runs when the stored version is at or below the version before it,
                // then raises dbv, so the steps run in order starting from where the database
                // stands. For example, stored version 2 skips the first two steps, runs steps 3
                // and 4, and ends at 4 with ops = 2; stored version 0 runs all four.
                using (aviatorContext ctx = new aviatorContext())
                {
                    // IF NOT EXISTS lets this step run again over an existing table without an
                    // error.
                    sql = "CREATE TABLE IF NOT EXISTS 'fpl' ( 'Id' INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT UNIQUE, 'filename' TEXT, 'departure ' TEXT, 'destination ' TEXT, 'description' TEXT, 'notes' TEXT, 'version' INTEGER, 'position' INTEGER, 'location'\tINTEGER )";
                    ctx.Database.ExecuteSqlRaw(sql);
                    ctx.SaveChanges();
                    SkScLogger.Log("Database upgraded to 1");
                    dbv = 1; ops++;
                    // Saved after each step, so a later step that fails does not run this one again.
                    setSettingInt("DATABASE", "VERSION", dbv);
                }
            }

            // ADDING NEW TABLE FOR CUSTOM BUTTONS V2
            if (dbv <= 1)
            {
                using (aviatorContext ctx = new aviatorContext())
                {
                    // BUTTONS
                    sql = @"CREATE TABLE IF NOT EXISTS 'custom_buttons' ( 'butId' INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT UNIQUE, 'butName' TEXT, 'butOrder' INTEGER, 'butVisible' INTEGER, 'butCommand' TEXT, 'butValue' REAL ) ";
                    ctx.Database.ExecuteSqlRaw(sql);
                    // TABS
                    sql = @"CREATE TABLE IF NOT EXISTS 'custom_tabs' ( 'tabId' INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT UNIQUE, 'tabName' TEXT, 'tabOrder' INTEGER, 'tabVisible' INTEGER, 'tabURL' TEXT )";
                    // Both tables are created before the version is raised, so a failure on the
                    // second statement leaves the version at 1 and the step runs again next time.
                    ctx.Database.ExecuteSqlRaw(sql);
                    ctx.SaveChanges();
                    SkScLogger.Log("Database upgraded to 2");
                    dbv = 2; ops++;
                    setSettingInt("DATABASE", "VERSION", dbv);
                }
            }
            // ADDING NEW TABLE FOR FIX EGPWS
            if (dbv <= 2)
            {
                using (aviatorContext ctx = new aviatorContext())
                {
                    // WAYPOINTS
                    sql = @"CREATE TABLE 'earth_fix' ( `Id` INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT UNIQUE, `identifier` TEXT, `latitude` REAL, `longitude` REAL, `airport` TEXT, `region` TEXT,  `waypointType` INTEGER )";
                    // Unlike the earlier steps, this CREATE has no IF NOT EXISTS, so it throws
                    // when earth_fix already exists while the stored version is still 2 or lower.
                    ctx.Database.ExecuteSqlRaw(sql);
                    ctx.SaveChanges();
                    SkScLogger.Log("Database upgraded to 3");
                    dbv = 3; ops++;
                    setSettingInt("DATABASE", "VERSION", dbv);
                }
            }
            // ADDING NEW COLUMNS FOR AIRPORTS
            if (dbv <= 3)
            {
                // Adds seven columns to airports, one statement each, all defaulting to 0. If any
                // statement throws, the version stays at 3 and CheckDatabase ends the process.
                using (aviatorContext ctx = new aviatorContext())
                {

                    // ADD COLUMNS...
                    ctx.Database.ExecuteSqlRaw("ALTER TABLE 'airports' ADD 'MainRwySurface' INTEGER DEFAULT 0;");
                    ctx.Database.ExecuteSqlRaw("ALTER TABLE 'airports' ADD 'MainRwyHeading' REAL DEFAULT 0;");
                    ctx.Database.ExecuteSqlRaw("ALTER TABLE 'airports' ADD 'MainRwyLength' REAL DEFAULT 0;");
                    ctx.Database.ExecuteSqlRaw("ALTER TABLE 'airports' ADD 'HasILS' INTEGER DEFAULT 0;");
                    ctx.Database.ExecuteSqlRaw("ALTER TABLE 'airports' ADD 'HasLighting' INTEGER DEFAULT 0;");
                    ctx.Database.ExecuteSqlRaw("ALTER TABLE 'airports' ADD 'HasAvgas' INTEGER DEFAULT 0;");
                    ctx.Database.ExecuteSqlRaw("ALTER TABLE 'airports' ADD 'HasJetA' INTEGER DEFAULT 0;");

                    ctx.SaveChanges();
                    SkScLogger.Log("Database upgraded to 4");
                    dbv = 4; ops++;
                    setSettingInt("DATABASE", "VERSION", dbv);
                }
            }

            // Rewrites the current version even when no step ran, so the row keeps the final
            // number.
            setSettingInt("DATABASE", "VERSION", dbv);
            if (ops == 0)
            {
                SkScLogger.Log("Database is up to date");
            }
        }


        // HELPER. GETS A SETTING FROM DATA BASE
        public static string getSetting(string group, string setting, string defaultValue = "")
        {
            using (aviatorContext ctx = new aviatorContext())
            {
                // Each lookup opens its own context. When rows share a group and name, the first
                // one the query returns wins, and a missing row gives defaultValue.
                Datasettings item = ctx.Datasettings.Where(s => (s.SettingGroup == group && s.SettingName == setting)).FirstOrDefault();
                if (item != null)
                {
                    return item.SettingValue;
                }
                return defaultValue;
            }
        }

        // HELPER. GETS SETTING AS INTEGER FROM DATA BASE
        public static int getSettingInt(string group, string setting, int defaultValue = 0)
        {
            string val = getSetting(group, setting, defaultValue.ToString());
            // Stored text that is not an integer, such as "abc", throws FormatException. The
            // default is passed through as its string form and parsed back.
            return Convert.ToInt32(val);
        }

        // HELPER. SET A SETTING
        public static void setSettingInt(string group, string setting, int value)
        {
            setSetting(group, setting, value.ToString());
        }

        // HELPER. SET A SETTING
        public static void setSetting(string group, string setting, string value)
        {
            using (aviatorContext ctx = new aviatorContext())
            {
                // Update or insert: an existing row has its value overwritten, a missing row is
                // added with the given group and name, and the change is saved at once.
                Datasettings item = ctx.Datasettings.Where(s => (s.SettingGroup == group && s.SettingName == setting)).FirstOrDefault();
                if (item == null)
                {
                    item = new Datasettings();
                    item.SettingGroup = group;
                    item.SettingName = setting;
                    ctx.Datasettings.Add(item);
                }
                item.SettingValue = value;
                ctx.SaveChanges();
            }

        }

        /// <summary>
        /// Extension method on string. An empty key or text throws ArgumentException before any
        /// cryptography runs.
        /// </summary>
        public static string Encrypt(this string text, string key)
        {
            if (String.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Key must have valid value.", nameof(key));
            }

            if (String.IsNullOrEmpty(text))
            {
                throw new ArgumentException("The text must have valid value.", nameof(text));
            }

            var plainBytes = System.Text.Encoding.UTF8.GetBytes(text);

            SHA512CryptoServiceProvider hash = new SHA512CryptoServiceProvider();
            // Compute the SHA512 hash
            var keyBytes = new byte[24];
            // The AES key is the first 24 bytes of the SHA-512 hash of the UTF-8 key string, which
            // gives AES-192. Decrypt derives the key the same way, so both sides need the same key
            // string.
            Buffer.BlockCopy(hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key)), 0, keyBytes, 0, 24);

            using (var aes = Aes.Create())
            {
                if (aes == null)
                {
                    throw new ArgumentException("Parameter must not be null.", nameof(aes));
                }

                aes.Key = keyBytes;

                // Uses the IV that Aes.Create generated, so encrypting the same text twice gives
                // different output.
                using (var encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
                using (var outputStream = new MemoryStream())
                {
                    using (var inputStream = new MemoryStream(plainBytes))
                    using (var cryptoStream = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write))
                    {
                        inputStream.CopyTo(cryptoStream);
                    }

                    // Read only after the CryptoStream block has closed, because disposing that
                    // stream writes the final padded block.
                    var cipherBytes = outputStream.ToArray();

                    // Output is the IV followed by the ciphertext, Base64-encoded. With AES's
                    // 16-byte IV and default padding, a 5-byte text becomes 16 + 16 = 32 bytes,
                    // which is 44 Base64 characters.
                    var cipherBytesWithIv = new byte[aes.IV.Length + cipherBytes.Length];
                    Array.ConstrainedCopy(aes.IV, 0, cipherBytesWithIv, 0, aes.IV.Length);
                    Array.ConstrainedCopy(cipherBytes, 0, cipherBytesWithIv, aes.IV.Length, cipherBytes.Length);

                    return Convert.ToBase64String(cipherBytesWithIv);
                }
            }
        }

        // HELPER: DECRYPT DATA
        public static string Decrypt(this string encryptedText, string key)
        {
            if (String.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Key must have valid value.", nameof(key));
            }

            if (String.IsNullOrEmpty(encryptedText))
            {
                throw new ArgumentException("The encrypted text must have valid value.", nameof(encryptedText));
            }

            // Input that is not valid Base64 throws FormatException; GetLicense swallows any
            // exception thrown from here.
            var cipherBytesWithIv = Convert.FromBase64String(encryptedText);
            var cipherBytes = new byte[cipherBytesWithIv.Length];
            SHA512CryptoServiceProvider hash = new SHA512CryptoServiceProvider();
            // Compute the SHA512 hash
            var keyBytes = new byte[24];
            Buffer.BlockCopy(hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key)), 0, keyBytes, 0, 24);

            using (var aes = Aes.Create())
            {
                if (aes == null)
                {
                    throw new ArgumentException("Parameter must not be null.", nameof(aes));
                }

                aes.Key = keyBytes;

                var iv = new byte[aes.IV.Length];
                // Everything after the first 16 bytes is ciphertext. Input shorter than the IV
                // makes this length negative, and the allocation throws.
                var cipher = new byte[cipherBytes.Length - iv.Length];

                Array.ConstrainedCopy(cipherBytesWithIv, 0, iv, 0, iv.Length);
                Array.ConstrainedCopy(cipherBytesWithIv, iv.Length, cipher, 0, cipher.Length);

                // The IV must come from the message itself, not from Aes.Create, or the first
                // block will not decrypt correctly.
                aes.IV = iv;

                using (var decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
                using (var outputStream = new MemoryStream())
                {
                    using (var PlanePayloadStream = new MemoryStream(cipher))
                    using (var cryptoStream = new CryptoStream(outputStream, decryptor, CryptoStreamMode.Write))
                    {
                        // A wrong key usually shows up as a padding error when the CryptoStream is
                        // disposed at the end of this block.
                        PlanePayloadStream.CopyTo(cryptoStream);
                    }

                    return System.Text.Encoding.UTF8.GetString(outputStream.ToArray());
                }
            }
        }

        // REGISTERS INSTALLATION
        public static bool RegisterInstallation(string key,
                                                int licenseType,
                                                string licenseData,
                                                string version,
                                                string os,
                                                string xp,
                                                string dbv)
        {
            string API_HOST = apiHost;
            // Every text argument is URL-escaped, and null is sent as empty; licenseType is an int
            // and is inserted as it is.
            string URL = string.Format("http://{0}/JalraLorAPI/api/gate/installation/{1}?licenseType={2}&licenseData={3}&version={4}&os={5}&xp={6}&dbv={7}&apiKey=YOUR_API_KEY",
                                            API_HOST,
                                            Uri.EscapeDataString(key ?? string.Empty),
                                            licenseType,
                                            Uri.EscapeDataString(licenseData ?? string.Empty),
                                            Uri.EscapeDataString(version ?? string.Empty),
                                            Uri.EscapeDataString(os ?? string.Empty),
                                            Uri.EscapeDataString(xp ?? string.Empty),
                                            Uri.EscapeDataString(dbv ?? string.Empty));
            try
            {
                HttpWebRequest http = (HttpWebRequest)HttpWebRequest.Create(URL);
                // A null proxy sends the request directly and ignores any system proxy setting.
                http.Proxy = null;

                HttpWebResponse response = (HttpWebResponse)http.GetResponse();
                // Only status 200 counts as success. Other success codes close the response and
                // fall through to false, and error statuses throw WebException into the catch.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    response.Close();
                    return true;
                }
                response.Close();
                response.Dispose();
            }
            catch (Exception)
            {
                // NOT IMPORTANT IN ANY WAY
                // THIS COULD FAIL IF..
                // 1. NO INTERNET
                // 2. NO SERVER ACCESS
                // 3. ANY NETWORK ISSUE
                // WE DONT CARE ABOUT IT, LOG OR EVENT HANDLER, 
                // IT WILL JUST FAIL, THATS IT
                // ALSO -> A 400, 404 or 501 AFTER HTTPFWRWEB WILL THROW AN UNKOWN REMOTE ERROR
            }
            return false;
        }
        /// <summary>
        /// Keeps only printable ASCII, from space through tilde. For example, "Café\t1" becomes
        /// "Caf1", because é and the tab fall outside that range. A null input throws.
        /// </summary>
        public static string RemoveSpecialCharacters(string str)
        {
            string pattern = @"[^ -~]+";
            Regex reg_exp = new Regex(pattern);
            return reg_exp.Replace(str, "");
        }

        /// <summary>
        /// Recursive copy that overwrites existing files and skips hidden or system files, but
        /// still descends into hidden subfolders. A missing source throws
        /// DirectoryNotFoundException before anything is created.
        /// </summary>
        static public void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs = true)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            DirectoryInfo[] dirs = dir.GetDirectories();
            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles().Where(f => !(
                   f.Attributes.HasFlag(FileAttributes.Hidden) || f.Attributes.HasFlag(FileAttributes.System))).ToArray();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, true);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    // copySubDirs is passed down, so every level below also recurses.
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }

        // MULTIPLAYER CONTROL
        public static bool multiplayerEnabled { get; set; } = false;
        public static int multiplayerInterval { get; set; } = 2000;


        public static string FWL_SelectedPlane { get; set; } = string.Empty;

    }
}

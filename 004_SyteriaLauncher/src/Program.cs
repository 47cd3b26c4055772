/*
 * Launches Syteria.exe from the highest-versioned "app." folder under the Main directory beside
 * the launcher. Main lists Main's subfolders, and GetPathToVersion keeps the "app." ones and pairs
 * each with a version from ConvertStringToVersion. Main then launches the largest and exits with
 * code 0 once that process goes input-idle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Syteria.Launcher
{
    class Program
    {
        public const string PROCESS_SYTERIA_NAME = "Syteria.exe";
        public static void Main(string[] args)
        {
            // Throws if the Main folder is missing; entries come back as full paths because
            // GetMainDir starts from the absolute base directory.
            var mainDirs = Directory.GetDirectories(GetMainDir());
            List<FolderVersion> versions = GetPathToVersion(mainDirs);
            // Orders ascending, so versions[0] is the lowest; the loop below scans for the
            // highest.
            versions.Sort((f1, f2) => {
                if(f1.Version > f2.Version) {
                    return 1;
                } else if (f1.Version == f2.Version) {
                    return 0;
                } else {
                    return -1;
                }
            });
            if(versions != null && versions.Count > 0) {
                FolderVersion latest = versions[0];
                foreach(var item in versions) {
                    // The strict comparison keeps the first folder among equal versions.
                    if(latest.Version < item.Version) {
                        latest = item;
                    }
                }
                
                // latest.Path is already a full path, so Path.Combine drops the Main prefix and
                // just appends the exe name.
                string fullPath = Path.Combine(GetMainDir(), latest.Path, PROCESS_SYTERIA_NAME);
                ProcessStartInfo startInfo = new ProcessStartInfo(fullPath);
                startInfo.UseShellExecute = false;
                Process p = Process.Start(startInfo);
                // Waits up to 3000 ms for the started process to go idle; otherwise Main simply
                // returns.
                if(p.WaitForInputIdle(3000)) {
                    Environment.Exit(0);
                }
            }
        }

        public static List<FolderVersion> GetPathToVersion(string[] appDirs) {
            List<FolderVersion> dirsVersion = new List<FolderVersion>();
            if(appDirs != null && appDirs.Length > 0) {
                foreach(var item in appDirs) {
                    if(!string.IsNullOrWhiteSpace(item)) {
                        var splitted = Path.GetFileName(item);
                        if(splitted.StartsWith("app.", StringComparison.CurrentCultureIgnoreCase)) {
                            FolderVersion fv = new FolderVersion();
                            fv.Path = item;
                            fv.Version = ConvertStringToVersion(splitted);
                            dirsVersion.Add(fv);
                        }
                    }
                }
            }
            return dirsVersion;
        }

        public static Version ConvertStringToVersion(string appName) {
            if(!string.IsNullOrWhiteSpace(appName)) {
                appName = appName.Trim();
                // E.g. "app.1.2.3" becomes "1.2.3"; this prefix check is ordinal, while
                // GetPathToVersion's filter uses the current culture.
                var replaceString = appName.StartsWith("app.", StringComparison.OrdinalIgnoreCase) ? appName.Substring(4) : appName.Replace("app.", "").Replace("APP.", "");
                Version version;
                if(Version.TryParse(replaceString, out version)) {
                    return version;
                }
            }
            // Empty or unparseable names still yield a listed folder, ranked as 0.0.0.0.
            return new Version(0,0,0,0);
        }
        public static string GetRoot() {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
        /// <summary>
        /// Main sits directly under the launcher's base directory.
        /// </summary>
        public static string GetMainDir() {
            return Path.Combine(GetRoot(), @"Main");
        }
    }
}

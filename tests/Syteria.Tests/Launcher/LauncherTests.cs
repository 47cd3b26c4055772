/*
 * Checks that the launcher picks the app folder with the highest version under Main. The first
 * test builds a temporary tree of such folders, each holding a script under
 * Program.PROCESS_SYTERIA_NAME that writes its folder name to mark.txt, and runs a copy of the
 * launcher under mono; the second test calls the version parsing directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Syteria.Launcher;
using Xunit;

namespace Syteria.Tests.Launcher
{
    public class LauncherTests
    {
        [Fact]
        public void StartsSyteriaOfTheNewestAppFolder()
        {
            string root = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
            string mark = Path.Combine(root, "mark.txt");
            // Compared as versions, app.1.0.0.10 is above app.1.0.0.1 and app.0.9, and other is
            // not an app folder.
            foreach (var name in new[] { "app.1.0.0.1", "app.1.0.0.10", "app.0.9", "other" })
            {
                string dir = Path.Combine(root, "Main", name);
                Directory.CreateDirectory(dir);
                string exe = Path.Combine(dir, Program.PROCESS_SYTERIA_NAME);
                File.WriteAllText(exe, "#!/bin/sh\necho " + name + " > '" + mark + "'\n");
                Process.Start("chmod", "+x '" + exe + "'").WaitForExit();
            }
            string launcher = Path.Combine(root, "Syteria.Launcher.exe");
            // No argument or working directory points at root, so the launcher has to find Main
            // from where its own file lies.
            File.Copy(typeof(Program).Assembly.Location, launcher);

            var p = Process.Start(new ProcessStartInfo("mono", "'" + launcher + "'") { UseShellExecute = false });
            Assert.True(p.WaitForExit(30000));
            // The launcher may exit before the script it started has written, so the test polls
            // for up to 10 seconds and then waits 200 ms more.
            for (int i = 0; i < 100 && !File.Exists(mark); i++) Thread.Sleep(100);
            Thread.Sleep(200);
            Assert.Equal("app.1.0.0.10", File.ReadAllText(mark).Trim());
            Directory.Delete(root, true);
        }

        [Fact]
        public void VersionOfAppFolderNames()
        {
            Assert.Equal(new Version(1, 0, 0, 10), Program.ConvertStringToVersion(" app.1.0.0.10 "));
            Assert.Equal(new Version(2, 1), Program.ConvertStringToVersion("APP.2.1"));
            Assert.Equal(new Version(3, 0), Program.ConvertStringToVersion("App.3.0"));
            Assert.Equal(new Version(0, 0, 0, 0), Program.ConvertStringToVersion("app.beta"));
            Assert.Equal(new Version(0, 0, 0, 0), Program.ConvertStringToVersion(null));

            // Only app folders are kept, in input order; the blank entry and other are dropped,
            // and null input gives an empty result.
            var found = Program.GetPathToVersion(new[] { "/x/Main/app.1.2", "/x/Main/other", " ", "/x/Main/App.3.0" });
            Assert.Equal(new[] { "/x/Main/app.1.2", "/x/Main/App.3.0" }, found.Select(f => f.Path));
            Assert.Equal(new Version(1, 2), found[0].Version);
            Assert.Empty(Program.GetPathToVersion(null));
        }
    }
}

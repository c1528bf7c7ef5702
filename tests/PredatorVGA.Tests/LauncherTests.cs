/*
 * Each test sets or clears the helper's registry Version value, then runs the built launcher once
 * as a child process with stubs/ first on PATH and XDG_DATA_HOME under its temp root. It then
 * checks what the run left behind: the stub msiexec's log, the launcher's own log, or the file
 * written by the fake main program. The constructor builds the layout before every test, and
 * Dispose removes it along with the registry value, so a test starts with no helper version
 * recorded unless it sets one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace PredatorVGA.Tests
{
    /// <summary>
    /// Runs the built launcher under Mono from a layout made in a temp folder: the launcher with a
    /// .msi beside it, and a sibling PredatorVGA folder whose PredatorBifrost.exe is a script that
    /// records its start. msiexec is the stand-in in stubs/.
    /// </summary>
    public class LauncherTests : IDisposable
    {
        /// <summary>
        /// HKCU key that holds the helper's installed Version, which the launcher logs and compares
        /// before deciding to install; the tests write it directly.
        /// </summary>
        private const string HelperKey = @"Software\Alririo\PredatorVGAHelper";
        /// <summary>
        /// xUnit makes a new instance per test, so every test gets its own folder name.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));

        private string LauncherFolder => Path.Combine(root, "LauncherCore");
        /// <summary>
        /// Sits under root/data, the folder passed to the launcher as XDG_DATA_HOME, so the
        /// launcher's logs and the msiexec stub's logs land here.
        /// </summary>
        private string LogFolder => Path.Combine(root, "data", "Alririo", "ZentaTia", "Logs");
        private string StartedFile => Path.Combine(root, "PredatorVGA", "started.txt");
        private string CurrentVersion => typeof(PredatorVGAUWPLauncherCore.ProgramCore).Assembly.GetName().Version.ToString();

        public LauncherTests()
        {
            Directory.CreateDirectory(LauncherFolder);
            Directory.CreateDirectory(Path.GetDirectoryName(StartedFile));
            // Needs the launcher already built into out/LauncherCore at the repository root.
            foreach (string file in Directory.GetFiles(Path.Combine(RepositoryFolder, "out", "LauncherCore")))
            {
                File.Copy(file, Path.Combine(LauncherFolder, Path.GetFileName(file)));
            }
            // An empty file is enough, since only its path reaches msiexec's log.
            File.WriteAllText(Path.Combine(LauncherFolder, "PredatorVGAHelperSetup.msi"), "");
            string mainProgram = Path.Combine(root, "PredatorVGA", "PredatorBifrost.exe");
            // The fake main program writes its working directory to started.txt so a test can see
            // where it was started from.
            File.WriteAllText(mainProgram, "#!/bin/sh\npwd > \"" + StartedFile + "\"\n");
            // Waits for chmod so the script is executable before any test runs the launcher.
            Process.Start("chmod", "+x \"" + mainProgram + "\"").WaitForExit();
        }

        public void Dispose()
        {
            SetHelperVersion(null);
            Directory.Delete(root, true);
        }

        private static void SetHelperVersion(string version)
        {
            // CreateSubKey opens the key or creates it; DeleteValue with false does not throw when
            // the value is already missing.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(HelperKey))
            {
                if (version == null)
                    key.DeleteValue("Version", false);
                else
                    key.SetValue("Version", version);
            }
        }

        private static string RepositoryFolder
        {
            get
            {
                string folder = AppDomain.CurrentDomain.BaseDirectory;
                // Walks up from the test binaries' folder, so stubs/msiexec must exist in some
                // parent folder.
                while (!File.Exists(Path.Combine(folder, "stubs", "msiexec")))
                {
                    folder = Path.GetDirectoryName(folder);
                }
                return folder;
            }
        }

        private void RunLauncher()
        {
            var start = new ProcessStartInfo("mono", "LauncherCore/PredatorVGAUWPLauncherCore.exe")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                WorkingDirectory = root,
            };
            // Putting stubs/ first makes msiexec resolve to the stub; the colon separator is the
            // Unix PATH form.
            start.EnvironmentVariables["PATH"] = Path.Combine(RepositoryFolder, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH");
            start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(root, "data");
            // Makes Mono map Windows-style paths, such as backslashes and mismatched letter case,
            // onto the Unix file system.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process launcher = Process.Start(start))
            {
                // Standard error is read to the end before waiting, so a full pipe cannot stall
                // the child; the text becomes the failure message when the exit code is not zero.
                string errors = launcher.StandardError.ReadToEnd();
                Assert.True(launcher.WaitForExit(60000));
                Assert.True(launcher.ExitCode == 0, errors);
            }
        }

        [Fact]
        public void InstallsTheHelperWhenNoneIsInstalled()
        {
            SetHelperVersion(null);

            RunLauncher();

            string msiLog = Path.Combine(LogFolder, "HelperSetup-" + CurrentVersion + ".log");
            Assert.Contains(Path.Combine(LauncherFolder, "PredatorVGAHelperSetup.msi"), File.ReadAllText(msiLog));
        }

        [Fact]
        public void SkipsTheHelperWhenTheInstalledOneIsCurrent()
        {
            SetHelperVersion(CurrentVersion);

            RunLauncher();

            // No HelperSetup log means msiexec never ran, and the launcher log shows the version
            // it found.
            Assert.Empty(Directory.GetFiles(LogFolder, "HelperSetup-*.log"));
            Assert.Contains("Helper installed version: " + CurrentVersion, File.ReadAllText(Path.Combine(LogFolder, "LauncherCore.log")));
        }

        [Fact]
        public void StartsTheMainProgramFromTheSiblingPredatorVGAFolder()
        {
            SetHelperVersion(CurrentVersion);

            RunLauncher();

            // The launcher can exit before the script has written its file, so this polls up to
            // 100 times at 100 ms, about 10 seconds in all.
            for (int i = 0; i < 100 && !File.Exists(StartedFile); i++)
            {
                Thread.Sleep(100);
            }
            // pwd printed the sibling PredatorVGA folder, so the main program was started with
            // that folder as its working directory; Trim drops the newline.
            Assert.Equal(Path.Combine(root, "PredatorVGA"), File.ReadAllText(StartedFile).Trim());
        }
    }
}

/*
 * Makes sure a helper package is installed at least at the running version, then starts the main
 * program. When Util.CompareVersions ranks the installed helper version below the running one, the
 * first .msi beside the entry assembly is installed silently through msiexec and waited on.
 * Install errors are only logged, and the main program starts either way.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using PredatorVGAUtil;

namespace PredatorVGAUWPLauncherCore
{
    public class ProgramCore
    {
        public static void Main()
        {
            // 初始化日志
            PredatorVGAUtil.Logger.Init("LauncherCore");

            // 查询Helper安装情况
            string helperVersion = Util.GetHelperInstalledVersion();
            string currentVersion = Util.GetCurrentVersion();

            PredatorVGAUtil.Logger.Info("Helper installed version: " + helperVersion);
            PredatorVGAUtil.Logger.Info("Current running version: " + currentVersion);

            // 如果没有安装助手，就重新安装助手
            // 如果版本太老，就重新安装助手
            if (Util.CompareVersions(helperVersion, currentVersion) < 0)
            {
                PredatorVGAUtil.Logger.Info("Need to install PredatorVGAHelperSetup.msi...");
                var currentDirectory = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
                // Only the first match is used, and GetFiles does not guarantee an order when
                // several .msi files exist.
                FileInfo[] msiFiles = currentDirectory.GetFiles("*.msi");
                if (msiFiles.Length > 0)
                {
                    string msiPath = msiFiles[0].FullName;
                    // /i installs, /q hides the UI, and /L*V writes a verbose log into the log
                    // folder, named after the running version.
                    string arguments = string.Format("/i \"{0}\" /q  /L*V \"{1}\\HelperSetup-{2}.log\"", msiPath, AppPathUtility.LogFolder, currentVersion);

                    PredatorVGAUtil.Logger.Info("Start to run msiexec.exe {0}...", arguments);
                    try
                    {
                        Process process = new Process
                        {
                            StartInfo =
                            {
                                FileName = "msiexec", 
                                Arguments = arguments
                            }
                        };

                        process.Start();
                        // Waiting here keeps the main program from starting before the installer
                        // finishes.
                        process.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        PredatorVGAUtil.Logger.Error(ex.ToString());
                    }
                }
            }

            // 直接启动主程序
            string fullDir = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), @"..\PredatorVGA");
            string fullPath = Path.Combine(fullDir, @"PredatorBifrost.exe");
            Process.Start(new ProcessStartInfo()
            {
                FileName = fullPath,
                WorkingDirectory = fullDir,
            });
        }
    }
}

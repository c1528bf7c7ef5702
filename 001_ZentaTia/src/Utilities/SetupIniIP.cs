/*
 * Reads and writes INI values through the Win32 profile-string functions, taking the file name
 * relative to the application's base directory.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ZentaTia.Utilities
{
    public class SetupIniIP
    {

        //定义INI文件路径和名称
        public string path;
        /// <summary>
        /// These Win32 declarations handle all file access, and CharSet.Unicode selects the Unicode
        /// entry points.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// 写INI文件
        /// </summary>
        /// <param name="Section">项目名称(如[TypeName])</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        public void IniWriteValue(string Section, string Key, string Value, string inipath)
        {
            // inipath is added after a backslash to the base directory, so it must be relative.
            // The public path field is not used, and the Win32 return value is ignored.
            WritePrivateProfileString(Section, Key, Value, AppDomain.CurrentDomain.BaseDirectory + "\\" + inipath);
        }

        /// <summary>
        /// 读取INI文件
        /// </summary>
        /// <param name="Section">项目名称(如[TypeName])</param>
        /// <param name="Key">键</param>
        public string IniReadValue(string Section, string Key, string inipath)
        {
            //空的StringBuilder对象
            StringBuilder temp = new StringBuilder(255);
            // A missing section or key returns the empty default. Longer values are cut to fit the
            // 255-character buffer.
            GetPrivateProfileString(Section, Key, "", temp, 255, AppDomain.CurrentDomain.BaseDirectory + "\\" + inipath);
            return temp.ToString();
        }

    }
}

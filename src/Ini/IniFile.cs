/*
 * Wraps the Windows private-profile calls, so a file of sections and key=value lines can be read
 * and written by path. The path is set once in the constructor and passed to every call. Nothing
 * is cached, so each read or write goes straight to the file.
 */
using System.Text;
using System.Runtime.InteropServices;


namespace Ini
{
    public class IniFile
    {
        public string path; //声明一个路径字符串

        //下面两个是关键的Api函数
        [DllImport("kernel32")] //声明写入Profile字符串函数
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")] //声明读取Profile字符串函数
        private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);

        public IniFile(string INIPath)
        {
            path = INIPath;
        }
        /// <summary>
        /// 写INI文件
        /// </summary>
        /// <param name="Section">Section代表要写入的标头，用来分块的</param>
        /// <param name="Key">Key代表从属于Section标头下的参数名</param>
        public void IniWriteValue(string Section, string Key, string Value)  //声名一个方法来执行一个写ini文件功能。
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// 读出INI文件
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            System.Text.StringBuilder temp = new System.Text.StringBuilder(255);
            // A missing key or section gives the empty default. A value longer than the
            // 255-character buffer comes back cut short.
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }
    }
}

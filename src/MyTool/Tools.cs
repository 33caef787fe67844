/*
 * Small helpers for file logging: they create folders, read the startup folder and a timestamp,
 * and append timestamped lines to a CSV log that is rotated once it passes 2 MiB. ErrorLog goes
 * through Log, which calls CreateAllDirectory and GetCurrentTimeAsString.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace MyTool
{
    public class Tools
    {
        /// <summary>
        /// 创建路径下的文件夹
        /// </summary>
        /// <param name="strPath">要创建的文件路径</param>
        public void CreateAllDirectory(string strPath)
        { 
            try
            { 
                string strDirectory = ""; 
                // A path with no directory separator creates nothing.
                int intpos = strPath.LastIndexOf(Path.DirectorySeparatorChar); 
                if (intpos > -1) 
                { 
                    // A dot in the last segment marks it as a file name. Example: for
                    // "C:\data\run\log.csv", "C:\data\run" is created, and for "C:\data\run" the
                    // whole path is created. Any exception is swallowed, so a failure is silent.
                    if (strPath.Substring(intpos + 1).LastIndexOf(".") > -1) 
                    {
                        strDirectory = strPath.Substring(0, intpos); 
                    } 
                    else
                    { 
                        strDirectory = strPath; 
                    }
                    if (!Directory.Exists(strDirectory)) 
                    { 
                        Directory.CreateDirectory(strDirectory); 
                    } 
                } 
            } 
            catch (Exception)
            { 
            } 
        }

        /// <summary>
        /// 获取执行目录字符串
        /// </summary>
        /// <returns>目录字符串</returns>
        public string GetDirectory()
        {
            return Application.StartupPath;
        }

        /// <summary>
        /// 获取当前时间
        /// </summary>
        /// <returns>当前时间的字符串</returns>
        public string GetCurrentTimeAsString()
        {
            // Underscores instead of colons keep the stamp usable inside file names, which Log
            // relies on when it renames a full log.
            return DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fff");
        }
        /// <summary>
        /// 生成日志
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <param name="strText">文本内容</param>
        /// <param name="strTitle">文件头名称</param>
        public void Log(string strPath, string strText, string strTitle)
        {
            // A header line is written only when the file does not yet exist, so each new or
            // rotated file starts with one.
            if (!File.Exists(strPath))
            {
                FileInfo fileinfo = new FileInfo(strPath);
                //创建文件夹
                CreateAllDirectory(fileinfo.DirectoryName);
                StreamWriter createfile = new StreamWriter(strPath, true);
                StringBuilder createTitle = new StringBuilder();
                createTitle.Append("时间,").Append(strTitle);
                createfile.WriteLine(createTitle);
                createfile.Flush();
                createfile.Close();
            }
            StreamWriter sw = new StreamWriter(strPath, true);
            StringBuilder msg = new StringBuilder();
            msg.Append(GetCurrentTimeAsString()).Append(",").Append(strText);
            sw.WriteLine(msg);

            sw.Flush();
            sw.Close();

            FileInfo file = new FileInfo(strPath);
            if (file.Exists)
            {
                // After the append, a file larger than 2 * 1024 * 1024 = 2,097,152 bytes is
                // renamed, for example "err.csv" to "err_" plus the timestamp plus ".csv". The
                // next call then starts a fresh file with a header.
                if (file.Length > (2 * 1024 * 1024))
                {
                    string filestr;
                    int pos = strPath.LastIndexOf(".");
                    //文件末尾加上时间戳
                    filestr = strPath.Substring(0, pos) + "_" + GetCurrentTimeAsString() + strPath.Substring(pos);
                    file.MoveTo(filestr);
                }
            }
        }

        /// <summary>
        /// 错误日志
        /// </summary>
        /// <param name="str">日志内容</param>
        public void ErrorLog(string str)
        {
            // The path is built from the current working directory, which can differ from
            // GetDirectory's startup folder.
            Log(Directory.GetCurrentDirectory() + "\\Log\\LorvaraRotateErrorLog.csv", str, "描述");
        }
    }
}

/*
 * Writes timestamped text logs under a logs folder in the process working directory, with one file
 * per kind (exception, record, ID-card read, mark-number read), each name prefixed with
 * Global.CMPT_ID. It also supplies a font name list, read from font.txt or taken from a built-in
 * fallback. Every writer creates the folder and file on first use and appends afterwards, then
 * closes the writer and calls chkFileSize, which renames a file past 512000 bytes so the next
 * write starts a fresh one. The exception and error writers share one lock and one file; when they
 * fail they fall back to the record log, whose own failures reach only the console.
 */
using RenviNia.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Documents;

namespace RenviNia.Util
{
    internal class LogUtil
    {
        /// <summary>
        /// Taken only by writeExceptionLog and writeErrorLog, which both append to the same
        /// Exception.log; writeRecordLog and writeReadIdCardOrMarkNoLog write without it.
        /// </summary>
        private static object logFileLock = new object();

        /// <summary>
        /// Builds a new list of fixed font family names on every call, grouped by family with their
        /// weight variants, so a caller may change the returned list without affecting later calls.
        /// </summary>
        public static List<String> readFontList()
        {
            List<String> fontList = new List<string>();

            fontList.Add("微软雅黑");
            fontList.Add("思源宋体");
            fontList.Add("思源宋体 CN");
            fontList.Add("思源宋体 CN Bold");
            fontList.Add("思源宋体 CN ExtraLight");
            fontList.Add("思源宋体 CN Heavy");
            fontList.Add("思源宋体 CN Light");
            fontList.Add("思源宋体 CN Medium");
            fontList.Add("思源宋体 CN Regular");
            fontList.Add("思源宋体 CN SemiBold");

            fontList.Add("思源黑体");
            fontList.Add("思源黑体 CN");
            fontList.Add("思源黑体 CN Bold");
            fontList.Add("思源黑体 CN ExtraLight");
            fontList.Add("思源黑体 CN Heavy");
            fontList.Add("思源黑体 CN Light");
            fontList.Add("思源黑体 CN Medium");
            fontList.Add("思源黑体 CN Normal");
            fontList.Add("思源黑体 CN Regular");

            fontList.Add("阿里巴巴普惠体");
            fontList.Add("阿里巴巴普惠体 B");
            fontList.Add("阿里巴巴普惠体 H");
            fontList.Add("阿里巴巴普惠体 L");
            fontList.Add("阿里巴巴普惠体 M");
            fontList.Add("阿里巴巴普惠体 R");

            fontList.Add("Alibaba Sans");
            fontList.Add("Alibaba Sans Black");
            fontList.Add("Alibaba Sans Bold");
            fontList.Add("Alibaba Sans BoldItalic");
            fontList.Add("Alibaba Sans Heavy");
            fontList.Add("Alibaba Sans HeavyItalic");
            fontList.Add("Alibaba Sans Italic");
            fontList.Add("Alibaba Sans Light");
            fontList.Add("Alibaba Sans LightItalic");
            fontList.Add("Alibaba Sans Medium");
            fontList.Add("Alibaba Sans MediumItalic");
            fontList.Add("Alibaba Sans Regular");

            fontList.Add("DIN");
            fontList.Add("DIN Black");
            fontList.Add("DIN BlackAlternate");
            fontList.Add("DIN Bold");
            fontList.Add("DIN BoldAlternate");
            fontList.Add("DIN Euro");
            fontList.Add("DIN Light");
            fontList.Add("DIN LightAlternate");
            fontList.Add("DIN Medium");
            fontList.Add("DIN MediumAlternate");
            fontList.Add("DIN Regular");

            fontList.Add("OPPOSans");
            fontList.Add("OPPOSans B");
            fontList.Add("OPPOSans H");
            fontList.Add("OPPOSans L");
            fontList.Add("OPPOSans M");
            fontList.Add("OPPOSans R");

            fontList.Add("喜鹊招牌体(简+繁体)");

            return fontList;
        }

        public static List<String> readFontFile()
        {
            // Resolved against the working directory, so font.txt is found only when the program
            // runs with the folder that holds it as its current directory.
            String posPath = Environment.CurrentDirectory + "/font.txt";
            if (File.Exists(posPath))
            {
                String[] lines = File.ReadAllLines(posPath);
                // Each line becomes one entry as written, blank lines included; a file with zero
                // lines falls back to the built-in list, just as a missing file does.
                if (lines != null && lines.Count() > 0)
                {
                    return lines.ToList();
                }
            }
            return readFontList();
        }

        /**
         * 创建/更新异常日志
         */
        public static void writeExceptionLog(Exception ex)
        {
            if (null == ex) return;
            try {
                lock (logFileLock)
                {
                    StreamWriter sw = null;
                    // Entry layout: the time to the second, the message, the full ToString text,
                    // the stack trace, then a dashed separator line.
                    String time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    String fileName = Global.CMPT_ID + "-Exception.log";
                    String logDPath = Environment.CurrentDirectory + "/logs/";
                    String logPath = logDPath + "/" + fileName;
                    // The file is missing on the first write or after chkFileSize has renamed it
                    // away; CreateDirectory does nothing when the folder already exists, so this
                    // branch covers both cases.
                    if (!File.Exists(logPath))
                    {
                        // 创建目录
                        Directory.CreateDirectory(logDPath);
                        sw = File.CreateText(logPath);
                    }
                    else
                    {
                        sw = File.AppendText(logPath);
                    }
                    sw.WriteLine(time);
                    sw.WriteLine(ex.Message);
                    sw.WriteLine("异常信息：" + ex.ToString());
                    sw.WriteLine("异常堆栈：" + ex.StackTrace.ToString());
                    sw.WriteLine("------------------------------------------------------------------------------------------------");
                    sw.Flush();
                    // The writer is closed before chkFileSize so the file is not held open when it
                    // may be renamed.
                    sw.Dispose();

                    chkFileSize(logPath);
                }
            }catch
            {
                // Any failure inside, I/O errors included, goes to the Record log with a "lock : "
                // prefix and is not rethrown; the text comes from the exception being logged, not
                // from the one just caught.
                writeRecordLog("lock : " + ex.Message);
            }
        }

        /**
         * 创建/更新异常日志
         */
        public static void writeErrorLog(string msg)
        {
            try
            {
                lock (logFileLock)
                {
                    StreamWriter sw = null;
                    String time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // Same file as writeExceptionLog, so messages and exceptions are written into
                    // one log in the order the lock is taken.
                    String fileName = Global.CMPT_ID + "-Exception.log";
                    String logDPath = Environment.CurrentDirectory + "/logs/";
                    String logPath = logDPath + "/" + fileName;
                    if (!File.Exists(logPath))
                    {
                        // 创建目录
                        Directory.CreateDirectory(logDPath);
                        sw = File.CreateText(logPath);
                    }
                    else
                    {
                        sw = File.AppendText(logPath);
                    }
                    // Shorter entry than writeExceptionLog: the time, the message and the
                    // separator.
                    sw.WriteLine(time);
                    sw.WriteLine(msg);
                    sw.WriteLine("------------------------------------------------------------------------------------------------");
                    sw.Flush();
                    sw.Dispose();
                    chkFileSize(logPath);
                }
            }
            catch
            {
                writeRecordLog("lock : " + msg);
            }
        }

        /// <summary>
        /// Appends to the Record log without taking logFileLock; it is the fallback for the two
        /// locked writers, and its own failures are only printed to the console, so the record is
        /// then dropped.
        /// </summary>
        public static void writeRecordLog(string record)
        {
            try
            {
                StreamWriter sw = null;
                String time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                String fileName = Global.CMPT_ID + "-Record.log";
                String logDPath = Environment.CurrentDirectory + "/logs/";
                String logPath = logDPath + "/" + fileName;
                if (!File.Exists(logPath))
                {
                    //// 创建目录
                    Directory.CreateDirectory(logDPath);
                    sw = File.CreateText(logPath);
                }
                else
                {
                    sw = File.AppendText(logPath);
                }
                // Puts the time and "->" on one line and the record on the next; for a record "x"
                // the file gets the time followed by "->", then a line "x".
                record = time + "->\r\n" + record;
                sw.WriteLine(record);
                sw.Flush();
                sw.Dispose();

                chkFileSize(logPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// With isIdCard true the number goes only to ReadIdCard.log; with false it is also added
        /// to Global.ReadMarkNoList and written to ReadMarkNo.log.
        /// </summary>
        public static void writeReadIdCardOrMarkNoLog(string markNo,bool isIdCard)
        {
            try
            {
                StreamWriter sw = null;
                String time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                String fileName = Global.CMPT_ID + "-ReadIdCard.log";
                if (!isIdCard)
                {
                    // The in-memory list holds each mark number once, but the file gets a line on
                    // every call, repeats included; the list changes before any file work, so it
                    // is updated even if the write below fails.
                    if (Global.ReadMarkNoList.IndexOf(markNo) == -1)
                    {
                        Global.ReadMarkNoList.Add(markNo);
                    }
                    fileName = Global.CMPT_ID + "-ReadMarkNo.log";
                }

                String logDPath = Environment.CurrentDirectory + "/logs/";
                String logPath = logDPath + "/" + fileName;
                if (!File.Exists(logPath))
                {
                    //// 创建目录
                    Directory.CreateDirectory(logDPath);
                    sw = File.CreateText(logPath);
                }
                else
                {
                    sw = File.AppendText(logPath);
                }
 
                // One tab-separated line per read: the number, then the time.
                String record = markNo + "\t" + time;
                sw.WriteLine(record);
                sw.Flush();
                sw.Dispose();

                chkFileSize(logPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Renames a log once it exceeds 512000 bytes by appending "." and a 17-digit
        /// yyyyMMddHHmmssfff time to its name; the next write finds no file and creates a new one.
        /// It has no handler of its own, so a failure here lands in the calling writer's catch.
        /// </summary>
        private static void chkFileSize(String logPath)
        {
            FileInfo fileInfo = new FileInfo(logPath);
            if (fileInfo.Length > 512000)
            {
                String time = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                String moveFileName = logPath + "." + time;
                fileInfo.MoveTo(moveFileName);
            }
        }

        public static void ConsoleNowTime() {
            ConsoleNowTime("");
        }
        /// <summary>
        /// Prints msg, a label and the current time to the millisecond on the console; the
        /// parameterless overload passes an empty msg, so only the label and time appear.
        /// </summary>
        public static void ConsoleNowTime(String msg)
        {
            String time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            Console.WriteLine(msg + "时间：" + time);
        }

    }
}

/*
 * Wraps the native MPRWAPIv01.dll reader library: P/Invoke declarations for the MF_, sd_ and
 * sd_ISO15693_ command families, a static device handle, a lazily created shared instance and hex
 * helpers. OpenAPIDevice must run first, since every reader call passes the handle it stores in
 * m_hDev. getMarkNoInfo calls OpenRF, asks for a card, keeps its UID, scans pages 7 to 41 for text
 * that begins at a marker, and returns that text decoded through ConfigUtil.
 * RunHandleWorker_DoWork repeats the read in a loop while MPRW_APIRUN_FLG is set, and
 * CloseAPIDevice clears that flag and closes the handle.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions; 

namespace RenviNia.Util
{
    public class MPRW_DllImport
    {
        private static MPRW_DllImport mprwDllImport;
        /// <summary>
        /// OpenAPIDevice compares the result of OpenDevice against this value to decide whether the
        /// open failed.
        /// </summary>
        public static IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        /// <summary>
        /// Starts at INVALID_HANDLE_VALUE and is written only by OpenAPIDevice in this class; being
        /// static, it is shared by every instance and caller.
        /// </summary>
        public static IntPtr m_hDev = INVALID_HANDLE_VALUE;
        public static Int32 m_Light_Delay = 100;
        /// <summary>
        /// Gate for the polling loop: while false, the worker keeps waking and sleeping but issues
        /// no reader commands.
        /// </summary>
        public static Boolean MPRW_APIRUN_FLG = false;

        private BackgroundWorker runHandleWorker = null;//取身份信息或读数据
        /// <summary>
        /// Hex UID of the latest card found by getMarkNoInfo, set as soon as the card answers,
        /// before and regardless of the page scan.
        /// </summary>
        private string _readCardUID = "";
        /// <summary>
        /// Event of the ChangeDeviceId delegate, whose handlers receive one Boolean, isReady.
        /// </summary>
        public event ChangeDeviceId changeDeviceId;

        // MPRWAPIv01 Functions
        [DllImport("MPRWAPIv01.dll")]
        public static extern IntPtr OpenDevice();
        /// <summary>
        /// All calls below except sd_Des and sd_3Des take the device handle as their first
        /// argument; getMarkNoInfo treats only an int result of 0x9000 as success.
        /// </summary>
        [DllImport("MPRWAPIv01.dll")]
        public static extern void CloseDevice(IntPtr hDev);
        [DllImport("MPRWAPIv01.dll")]
        public static extern void sd_Beep(IntPtr hDev);
        [DllImport("MPRWAPIv01.dll")]
        public static extern void sd_Light(IntPtr hDev, int iTime);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Init(IntPtr hDev, byte mode, byte[] uid, out int len);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_InitialKey(IntPtr hDev, byte[] keyA, byte[] keyB);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Authentication(IntPtr hDev, byte mode, byte blockNo);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Read(IntPtr hDev, byte blockNo, byte[] buffer);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Write(IntPtr hDev, byte blockNo, byte[] buffer);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_InitValue(IntPtr hDev, byte blockNo, Int64 _value);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_ReadValue(IntPtr hDev, byte blockNo, out Int64 _value);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Increment(IntPtr hDev, byte blockNo, Int64 _value);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Decrement(IntPtr hDev, byte blockNo, Int64 _value);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Transfer(IntPtr hDev, byte blockNo);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Restore(IntPtr hDev, byte blockNo);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Halt(IntPtr hDev);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_ChangeBlock3(IntPtr hDev, byte blockNo, byte[] keyA, byte[] keyB, byte[] AC);
        [DllImport("MPRWAPIv01.dll")]
        public static extern void OpenRF(IntPtr hDev, byte mode);
        [DllImport("MPRWAPIv01.dll")]
        public static extern void CloseRF(IntPtr hDev);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Request(IntPtr hDev, byte mode, byte[] ATQA);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Anticoll(IntPtr hDev, byte[] Snr);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Select(IntPtr hDev, byte[] Snr, out byte SAK);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Anticoll2(IntPtr hDev, byte[] Snr);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Select2(IntPtr hDev, byte[] Snr, out byte SAK);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Anticoll3(IntPtr hDev, byte[] Snr);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_Select3(IntPtr hDev, byte[] Snr, out byte SAK);
        /// <summary>
        /// getMarkNoInfo calls this with mode 1; it fills the caller's UID buffer and reports in
        /// len how many of those bytes are used.
        /// </summary>
        [DllImport("MPRWAPIv01.dll")]
        public static extern int MF_HLRequest(IntPtr hDev, byte mode, out int len, byte[] UID);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_Generic_A(IntPtr hDev, Int32 inLength, byte[] APDU, out Int32 outLength, byte[] resp);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_Halt_A(IntPtr hDev);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_Request_B(IntPtr hDev, byte AFI, byte mode, byte slot, byte[] ATQB);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_Attrib(IntPtr hDev, byte[] PUPI, byte CID);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_Generic_B(IntPtr hDev, Int32 inLength, byte[] APDU, out Int32 outLength, byte[] resp);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_SecondIDCard(IntPtr hDev, byte[] uid);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Inventory(IntPtr hDev, byte AFI, out byte DSFID, byte[] buffer);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Stay_Quiet(IntPtr hDev, byte[] UID);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Select(IntPtr hDev, byte[] UID);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Reset_To_Ready(IntPtr hDev, byte[] UID);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Read_Single(IntPtr hDev, byte option_flag, byte blockNo, byte[] UID, byte[] buffer, out int outLen);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Read_Multiple(IntPtr hDev, byte option_flag, byte startNo, byte blockNum, byte[] UID, byte[] buffer, out int outLen);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Write_Single(IntPtr hDev, byte flags, byte blockNo, byte[] UID, int inLen, byte[] buffer);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Get_SystemInfo(IntPtr hDev, byte flags, byte[] UID, out int outLen, byte[] buffer);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Lock_Block(IntPtr hDev, byte flags, byte[] UID, byte blockNo);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Write_AFI(IntPtr hDev, byte flags, byte[] UID, byte AFI);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Lock_AFI(IntPtr hDev, byte flags, byte[] UID);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Write_DSFID(IntPtr hDev, byte flags, byte[] UID, byte DSFID);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ISO15693_Lock_DSFID(IntPtr hDev, byte flags, byte[] UID);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_ST_Generic(IntPtr hDev, int inLength, byte[] cmd, out int outLength, byte[] resp);
        /// <summary>
        /// getMarkNoInfo passes a 4-byte buffer and addresses 7 to 41 and reads each page through
        /// this call.
        /// </summary>
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_UL_Read(IntPtr hDev, byte addr, byte[] pageData);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_UL_Write(IntPtr hDev, byte addr, byte[] pageData);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_UL_Compatibility_Write(IntPtr hDev, byte addr, byte[] pageData);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_UL_Authenticate(IntPtr hDev, byte[] key);
        /// <summary>
        /// These two take only byte buffers and a mode, with no device handle.
        /// </summary>
        [DllImport("MPRWAPIv01.dll")]
        public static extern void sd_Des(byte[] p_data, byte[] p_key, byte[] p_output, Int32 mode);
        [DllImport("MPRWAPIv01.dll")]
        public static extern void sd_3Des(byte[] p_data, byte[] p_key, byte[] p_output, Int32 mode);
        [DllImport("MPRWAPIv01.dll")]
        public static extern int sd_SHC1102_Read(IntPtr hDev, byte addr, byte[] data); //SHC1102公交卡读卡
        public MPRW_DllImport()
        {

        }

        //-----------------------  Function ------------------------
        public bool OpenAPIDevice()
        {
            // Returns false when OpenDevice gives INVALID_HANDLE_VALUE; m_hDev then keeps that
            // value, so the return value is the caller's only sign that the open failed.
            m_hDev = OpenDevice();
            if (m_hDev != INVALID_HANDLE_VALUE)
            {
                return true;
            }
            return false;
        }

        public void CloseAPIDevice()
        {
            // Cleared before closing so the polling loop issues no reader commands on later
            // passes; exceptions from CloseDevice are swallowed, and m_hDev keeps its old value
            // afterwards.
            MPRW_APIRUN_FLG = false;
            try
            {
                CloseDevice(m_hDev);
            }
            catch
            {

            }
        }
        #region 后台处理
        /// <summary>
        /// Runs until cancellation is requested, checking once per pass; each pass reads a card
        /// only while MPRW_APIRUN_FLG is set and then sleeps Global.THREAD_WAITTIME milliseconds.
        /// The text returned by getMarkNoInfo is discarded here, so only its effects remain: the
        /// beep, _readCardUID and any error message. Since the check comes before the read and the
        /// sleep, a stop request can wait up to one read plus one sleep.
        /// </summary>
        void RunHandleWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;    //当前运行的backgroundWorker对象  
            while (true)
            {
                if (worker.CancellationPending)
                {
                    return;
                }
                else
                {
                    if (MPRW_APIRUN_FLG)
                        getMarkNoInfo();
                }
                System.Threading.Thread.Sleep(Global.THREAD_WAITTIME);
            }
        }
        #endregion

        /// <summary>
        /// Expects an even-length string of hex digits, each pair giving one byte with the high
        /// digit first; e.g. "1A" lowers to "1a", '1' gives 1 &lt;&lt; 4 = 16 and 'a' gives 10, so
        /// the byte is 26 (0x1A). With an odd length, the read at i + 1 runs past the end and
        /// throws; other characters are not checked.
        /// </summary>
        public static byte[] HexStringToByteArray(String str)
        {
            int length = str.Length;
            int n = length / 2;
            byte[] byteSequence = new byte[n];
            String str2 = str.ToLower();
            for (int i = 0; i < str2.Length; i += 2)
            {
                char c = str2.ToCharArray()[i];
                char c2 = str2.ToCharArray()[i + 1];
                int num = i / 2;
                if (c < 'a')
                {
                    byteSequence[num] = (byte)((c - '0') << 4);
                }
                else
                {
                    byteSequence[num] = (byte)((c - 'a' + 10) << 4);
                }
                if (c2 < 'a')
                {
                    byteSequence[num] += (byte)(c2 - '0');
                }
                else
                {
                    byteSequence[num] += (byte)((c2 - 'a' + 10));
                }
            }
            return byteSequence;
        }

        /// <summary>
        /// Returns the decoded text, or an empty string when no card answers or when an exception
        /// occurs; errors also set the view model's message to Global.MSG_CONT_READCARD_NG and are
        /// written to Exception.log via writeErrorLog.
        /// </summary>
        public string getMarkNoInfo()
        {
            ViewModel.VM_InfoSetting vm_infoSetting = ViewModel.VM_InfoSetting.GetInstance();
            try
            {
                // OpenRF is called with mode 2 before every request, and nothing in this method
                // calls CloseRF.
                OpenRF(m_hDev, 2);
                int uidLen = 0;
                byte[] uid = new byte[10];
                int status = MF_HLRequest(m_hDev, 1, out uidLen, uid);
                try
                {
                    if (status == 0x9000)
                    {

                        // toBCD gives two uppercase hex characters for each of the 10 buffer
                        // bytes, so the UID is cut to uidLen * 2 characters; uidLen 7 keeps 14
                        // characters and drops the 3 unused bytes. A uidLen above 10 makes
                        // Substring throw, which the handler below catches.
                        String uidStr = MPRW_DllImport.toBCD(uid).Substring(0, uidLen * 2);
                        sd_Beep(m_hDev);
                        _readCardUID = uidStr;
                        Console.WriteLine("----UID: " + uidStr);
                        byte i;
                        byte[] nBuffer;
                        string bcdString = string.Empty;
                        // Pages 7 through 41 are read, since end is exclusive: 35 reads of 4
                        // bytes, each giving 8 hex characters.
                        int end = 42;
                        string result = "";
                        bool isFind = false;
                        for (i = 7; i < end; i++)
                        {
                            nBuffer = new byte[4];
                            status = sd_UL_Read(m_hDev, i, nBuffer);
                            
                            // A page whose read fails is skipped without stopping the scan, so the
                            // collected text continues with the next page that reads.
                            if (status == 0x9000)
                            {
                                bcdString = MPRW_DllImport.toBCD(nBuffer);
                                // A page holding the marker starts collection from the marker to
                                // the end of the page; for "12656E34" it adds "656E34". This test
                                // runs before the FE test, so a marker page is kept from the
                                // marker on even if it also holds FE, and any later marker page
                                // appends again.
                                if (bcdString.Contains("656E"))
                                {
                                    int index = bcdString.IndexOf("656E");
                                    result += bcdString.Substring(index, bcdString.Length - index);
                                    isFind = true;
                                }
                                else if (isFind && Array.IndexOf(nBuffer, (byte)0xFE) >= 0)
                                {
                                    // Reached only after a start page. Text before the first FE
                                    // byte is kept, that byte and the rest are dropped, and the
                                    // scan stops. If no FE byte appears, every page up to 41 is
                                    // appended.
                                    int index = Array.IndexOf(nBuffer, (byte)0xFE) * 2;
                                    // With FE at byte 2 of the page, index is 4, so the first 4
                                    // hex characters (bytes 0 and 1) are kept.
                                    result += bcdString.Substring(0, index);
                                    isFind = false;
                                    break;
                                }
                                else if (isFind)
                                {
                                    result += bcdString;
                                }
                            }
                        }
                        // The collected hex text, which may be empty, is passed to
                        // ConfigUtil.HexStringToString and that result is returned.
                        return ConfigUtil.HexStringToString(result);
                    }
                    else
                    {
                        Console.WriteLine("----寻卡失败");
                    }
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine("------------" + ex.Message);
                    // Both handlers do the same three things; the outer one catches errors from
                    // OpenRF and MF_HLRequest, and the inner one catches errors from the beep, the
                    // UID handling, the page reads and the decoding.
                    vm_infoSetting.Message = Global.MSG_CONT_READCARD_NG;
                    LogUtil.writeErrorLog(ex.Message);
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("------------" + ex.Message);
                vm_infoSetting.Message = Global.MSG_CONT_READCARD_NG;
                LogUtil.writeErrorLog(ex.Message);
            }
            return "";

        }
        #region 格式转换
        /// <summary>
        /// Gives uppercase hex with no separators; for {0x1A, 0x2B}, BitConverter yields "1A-2B"
        /// and the Replace turns it into "1A2B".
        /// </summary>
        public static string toBCD(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", "");
        }
        /// <summary>
        /// True only for a non-empty string of hex digits in either case; an empty string fails
        /// because + needs at least one character, and null makes IsMatch throw
        /// ArgumentNullException.
        /// </summary>
        public static bool ValidateText(string strText)
        {            
            Regex rx = new Regex("^[A-Fa-f0-9]+$");
            if (!rx.IsMatch(strText))
                return false;
            return true;
        }

        /// <summary>
        /// Same rule with ASCII digits 0-9 only, so an empty string, a sign or a decimal point
        /// makes it fail.
        /// </summary>
        public static bool IsNumeric(string strText)
        {
            Regex rx = new Regex("^[0-9]+$");
            if (!rx.IsMatch(strText))
                return false;
            return true;
        }
        //委托
        public delegate void ChangeDeviceId(Boolean isReady);
        #endregion

        /// <summary>
        /// Creates the instance on the first call and returns that same object on later calls;
        /// because the constructor is public, other instances can still exist, and all of them
        /// share the static fields, m_hDev included.
        /// </summary>
        public static MPRW_DllImport GetInstance()
        {
            if (mprwDllImport == null)
            {
                mprwDllImport = new MPRW_DllImport();
            }
            return mprwDllImport;
        }

    }
}

/*
 * Sends a GET request to url with the default credentials and a 20-second timeout, reads the whole
 * response body in the given encoding and returns it; any failure is logged through LogUtil and
 * yields an empty string.
 */
using System.IO;
using System.Net;
using System.Text;

namespace RenviNia.Util
{
    class HttpUtil
    {
        public static string doGetHttpRequest(string url, Encoding encoding)
        {
            string result = string.Empty;
            try
            {
                WebRequest wReq = WebRequest.Create(url);
                wReq.Credentials = CredentialCache.DefaultCredentials;
                wReq.Timeout = 20000;
                using WebResponse wResp = wReq.GetResponse();
                result = new StreamReader(wResp.GetResponseStream(), encoding).ReadToEnd();
            }
            catch (System.Exception ex)
            {
                LogUtil.writeExceptionLog(ex);
            }
            return result;
        }
    }
}

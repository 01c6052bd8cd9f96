/*
 * Fetches a URL or sends a string body by POST, and returns the response decoded as UTF-8 text.
 * WebDownload is a WebClient that applies its Timeout to every request it creates, and
 * readURLContent uses it for GET downloads. The three POST helpers build an HttpWebRequest
 * directly and differ in how they handle failure. GetResponseData logs any exception and returns
 * an empty string. Post returns an empty string when the request stream cannot be opened or the
 * server answers with a WebException. HttpPost lets exceptions reach the caller.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Security;
using System.IO;


namespace RenviNia.Model
{
    /// <summary>
    /// 超时WebClient类
    /// </summary>
    public class WebDownload : WebClient
    {
        /// <summary>
        /// 超时时间(毫秒)
        /// </summary>
        private int _timeout;
        /// <summary>
        /// 超时时间(毫秒)
        /// </summary>
        public int Timeout
        {
            get
            {
                return _timeout;
            }
            set
            {
                _timeout = value;
            }
        }

        public WebDownload()
        {
            // The default is 60000 ms, which is 60 seconds.
            _timeout = 60000;
        }

        /// <param name="timeout">timeout为超时时间(毫秒)</param>
        public WebDownload(int  timeout)
        {
            _timeout = timeout;
        }

        /// <summary>
        /// WebClient calls this for each request; the cast succeeds only for http or https
        /// addresses.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            HttpWebRequest result = (HttpWebRequest)base.GetWebRequest(address);
            // Timeout bounds getting the request stream and the response, while ReadWriteTimeout
            // bounds each read or write on those streams.
            result.Timeout = this._timeout;
            result.ReadWriteTimeout = this._timeout;

            return result;
        }

    }

    public class HttpClass
    {
        /// <summary>
        /// The default outTime of 5000 ms gives 5 seconds for both the connection and each read. On
        /// failure the error is logged and the literal text "error" is returned, so callers must
        /// tell that apart from real content.
        /// </summary>
        public static string readURLContent(string url,int outTime = 5000)
        {
            WebDownload web = new WebDownload(outTime);
            web.Encoding = System.Text.Encoding.UTF8;
            string content = null;

            try
            {
                Console.WriteLine(url);
                // The whole body is buffered in memory and then decoded as UTF-8, whatever charset
                // the server declares.
                byte[] thePage = web.DownloadData(url);
                content = System.Text.Encoding.UTF8.GetString(thePage);
            }
            catch (Exception e)
            {
                RenviNia.Util.LogUtil.writeErrorLog("readURLContent : " + url + " " + e.Message);
                content = "error";
            }

            return content;
        }

        //以POST方式向服务器发送JSON数据，并返回相应数据
        public static string GetResponseData(string JSONData, string Url)
        {
            // This stays empty unless the full response is read, so any logged exception produces
            // an empty string.
            string res = string.Empty;
            try
            {
                byte[] data = System.Text.Encoding.UTF8.GetBytes(JSONData);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Url);
                req.Method = "POST";
                // ContentLength must be set before GetRequestStream and must equal the number of
                // bytes written.
                req.ContentLength = data.Length;
                req.ContentType = "application/json";
                using (Stream myStream = req.GetRequestStream())
                    myStream.Write(data, 0, data.Length);
                // This sets 90000 ms, which is 90 seconds.
                req.Timeout = 90000;
                req.Headers.Set("Pragma", "no-cache");
                using HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                using Stream streamReceive = response.GetResponseStream();
                Encoding encoding = Encoding.UTF8;
                using StreamReader streamReader = new StreamReader(streamReceive, encoding);
                res = streamReader.ReadToEnd();
            }
            catch (Exception exc)
            {
                RenviNia.Util.LogUtil.writeExceptionLog(exc);
            }
            return res;
        }

        /// <summary>
        /// The body goes out with a form-urlencoded content type; no exception is caught here.
        /// </summary>
        public static string HttpPost(string JSONData, string Url)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Url);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
            // The length is counted in UTF-8 bytes, so "é" counts as 2. The writer below uses
            // UTF8Encoding(false), which emits no byte-order mark, so the bytes written match this
            // count exactly.
            req.ContentLength = System.Text.Encoding.UTF8.GetByteCount(JSONData);

            using Stream stream = req.GetRequestStream();
            using StreamWriter swRequestWriter = new StreamWriter(stream, new System.Text.UTF8Encoding(false));
            swRequestWriter.Write(JSONData);
            swRequestWriter.Flush();

            using HttpWebResponse res = (HttpWebResponse)req.GetResponse();
            Stream receiveStream = res.GetResponseStream();
            StreamReader srReader = new StreamReader(receiveStream, Encoding.GetEncoding("utf-8"));

            string strResult = srReader.ReadToEnd();

            srReader.Close();
            receiveStream.Close();
            swRequestWriter.Close();
            return strResult;
        }

        public static string Post(string JSONData, string Url)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Url);
            req.Method = "POST";

            // This gives 10 seconds to obtain the request stream and the response.
            req.Timeout = 10000;
            req.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";

            byte[] data = System.Text.Encoding.UTF8.GetBytes(JSONData);
            req.ContentLength = data.Length;

            Stream myStream;

            try
            {
                myStream = req.GetRequestStream();
            }
            catch (Exception e)
            {
                Console.Write("连接服务器失败!");
                RenviNia.Util.LogUtil.writeExceptionLog(e);
                return "";
            }
           
            myStream.Write(data, 0, data.Length);
            myStream.Close();

            HttpWebResponse response ;
            try
            {
                response = (HttpWebResponse)req.GetResponse();
            }
            catch(WebException wex)
            {
                // For an HTTP error status, the exception carries the server's response, which is
                // disposed here. For timeouts or connection failures it is null, and the ?. call
                // skips it.
                response = wex.Response as HttpWebResponse;
                response?.Dispose();
                return "";
            }
            

            // Disposing the response releases the connection once the body has been read.
            using (response)
            using (Stream streamReceive = response.GetResponseStream())
            using (StreamReader streamReader = new StreamReader(streamReceive, System.Text.Encoding.GetEncoding("utf-8")))
            {
                string strResult = streamReader.ReadToEnd();
                return strResult;
            }
        }
    }
}

using HTTP;

namespace Teltetor.WWW
{
    public static class HttpDialogSetting
    {
        public static bool ShowWaitDialog = true;
    }

    /// <summary>
    /// 返回到结果
    /// </summary>
    public class HttpResponse
    {
        private HTTP.Response uniwebResponse;

        /// <summary>
        /// 请求超时
        /// </summary>
        public bool timeOut;
        /// <summary>
        /// 转换成字符串的值
        /// </summary>
        public string Text
        {
            get { return uniwebResponse.Text; }
        }
        /// <summary>
        /// 二进制的值
        /// </summary>
        public byte[] Bytes { get { return uniwebResponse.Bytes; } }
        /// <summary>
        /// Cookie
        /// </summary>
        public string Cookie { get { return uniwebResponse.GetHeader("SET-COOKIE"); } }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="response"></param>
        public HttpResponse(Response response)
        {
            this.timeOut = false;
            this.uniwebResponse = response;
        }

        /// <summary>
        /// 请求出错时返回
        /// </summary>
        public HttpResponse()
        {
            this.timeOut = true;
        }

        /// <summary>
        /// 清除接受到的数据
        /// </summary>
        public void Clear()
        {
            this.uniwebResponse.Close();
        }
    }
}

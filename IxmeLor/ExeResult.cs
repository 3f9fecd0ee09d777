/*
 * Wraps a success flag, a numeric code, an optional message and an optional typed value; the
 * constructors preset success as code 200, failure as 500, or failure with a caller-given code and
 * message.
 */
using System.Text.Json.Serialization;

namespace IxmeLor
{
    ///<summary>
    ///这是一个通用的结果返回模型。
    ///</summary> 
    public class ExeResult<T>
    {
        public bool Success { get; set; }
        public int Code { get; set; }
        public string? Msg { get; set; }
        public T? Val { get; set; }
        public ExeResult() { }
        /// <summary>
        /// Sets only Success and Code, so new ExeResult&lt;int&gt;(false) gives Code 500 with Msg
        /// null and Val 0.
        /// </summary>
        public ExeResult(bool success)
        {
            if (success)
            {
                Success = true;
                Code = 200;
            }
            else
            {
                Success = false;
                Code = 500;
            }
        }
        /// <summary>
        /// Always marks failure, even if ErrCode is 200.
        /// </summary>
        public ExeResult(int ErrCode, string msg)
        {
            Success = false;
            Code = ErrCode;
            Msg = msg;
        }
    }
}

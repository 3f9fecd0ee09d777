using System.Text.Json.Serialization;

namespace IxmeLor
{
    /// <summary>
    /// 通讯传输模型。
    /// </summary>
    public class Transmit<T>
    {
        ///<summary>
        ///通讯客户端ID。
        ///</summary> 
        public string? ID { get; set; }
        ///<summary>
        ///通讯密钥 。
        ///</summary> 
        public string? Pass { get; set; }

        ///<summary>
        ///通讯数据包。
        ///</summary>
        public T? Val { get; set; }

    }
}

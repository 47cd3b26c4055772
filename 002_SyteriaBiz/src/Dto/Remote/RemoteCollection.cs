using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    /// <summary>
    /// 转为接收远程集合数据的结构
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RemoteCollection<T> : List<T>, IBaseDto
    {
        /// <summary>
        /// 远程调用是否成功
        /// </summary>
        public bool Flag { get { return Code == 1000; } }

        /// <summary>
        /// 返回码
        /// </summary>
        public int Code { set; get; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Mistake { set; get; }
    }
}

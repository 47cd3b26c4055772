namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 路由参数定义
    /// </summary>
    public class ParamDataDefinition
    {
        /// <summary>
        /// 从0开始的位置
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// 请求的参数的名称
        /// </summary>
        public string FormDataName { get; set; }

        /// <summary>
        /// 请求的参数的默认值
        /// </summary>
        public object FormDefaultValue { get; set; }

        /// <summary>
        /// 请求参数的ContentType
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// 参数数据类型
        /// </summary>
        public ParamDataType ParamDataType { get; set; }
    }
}

/*
 * Marks a parameter as a plain form field, or with File as an uploaded local file.
 */
namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 参数数据类型
    /// </summary>
    public enum ParamDataType
    {
        Normal,
        File
    }
}

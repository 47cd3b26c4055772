/*
 * Request parameters as a dictionary from parameter name to value; adds no members beyond
 * construction.
 */
using System.Collections.Generic;

namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 参数组成的对象
    /// Key是参数的名称,Value是参数的值
    /// </summary>
    public class ParamHttpContent : System.Collections.Generic.Dictionary<string, object>
    {
        public ParamHttpContent()
        {
        }
    }
}

using System.Collections.Generic;

namespace Syteria.Cores
{
    /// <summary>
    /// 常量数据：结算方式、农户种植品种、净蒜/毛蒜规格（名称 -> 值，按此顺序显示）
    /// </summary>
    public class DataConstants
    {
        /// <summary>
        /// 当前登录用户，按用户保存的本地数据以此结尾
        /// </summary>
        public static string Username { get; set; }

        /// <summary>
        /// 单号前缀中的随机字母
        /// </summary>
        public const string RandomChars = "ABCDEFGHJKLMNPQRSTUVWXYZ";

        /// <summary>
        /// 结算方式
        /// </summary>
        public static readonly Dictionary<string, string> AccountTypesDictionary = new Dictionary<string, string>
        {
            { "现结", "1" },
            { "赊账", "2" }
        };

        /// <summary>
        /// 农户种植品种
        /// </summary>
        public static readonly Dictionary<string, long> FarmTypeDictionary = new Dictionary<string, long>
        {
            { "白皮蒜", 1 },
            { "紫皮蒜", 2 },
            { "杂交蒜", 3 }
        };

        /// <summary>
        /// 净蒜规格 标准版（规格组 10000）；规格Id = 10000 + 公分 × 1000，首页按此Id取饼图颜色
        /// </summary>
        public static readonly Dictionary<string, long> DefaultNetGarlicSpecDictionary = new Dictionary<string, long>
        {
            { "5.0公分", 15000 },
            { "5.5公分", 15500 },
            { "6.0公分", 16000 },
            { "6.5公分", 16500 }
        };

        /// <summary>
        /// 净蒜规格 7公分版（规格组 20000）
        /// </summary>
        public static readonly Dictionary<string, long> SevenNetGarlicSpecDictionary = new Dictionary<string, long>
        {
            { "5.0公分", 15000 },
            { "5.5公分", 15500 },
            { "6.0公分", 16000 },
            { "6.5公分", 16500 },
            { "7.0公分", 17000 }
        };

        /// <summary>
        /// 毛蒜规格
        /// </summary>
        public static readonly Dictionary<string, long> RawGarlicSpecDictionary = new Dictionary<string, long>
        {
            { "大蒜", 101 },
            { "中蒜", 102 },
            { "小蒜", 103 }
        };
    }
}

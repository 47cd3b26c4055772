using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class ListPageDto<T> : BaseDto
    {
        public List<T> Data { get; set; }

        /// <summary>
        /// 上一页
        /// </summary>
        public int PrePage { get; set; }

        /// <summary>
        /// 是否有上一页
        /// </summary>
        public bool HasPrevious { get; set; }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int NowPage { get; set; }

        /// <summary>
        /// 下一页
        /// </summary>
        public int NextPage { get; set; }

        /// <summary>
        /// 是否有下一页
        /// </summary>
        public bool HasNext { get; set; }

        /// <summary>
        /// 页面大小
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 总页码
        /// </summary>
        public int TotalPage { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalCount { get; set; }
    }
}

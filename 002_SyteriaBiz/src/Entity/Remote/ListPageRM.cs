/*
 * Carries one page of results with its paging state: current, previous and next page numbers, the
 * has-previous and has-next flags, page size and totals. Nothing here computes or checks these
 * values against each other.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class ListPageRM<T>
    {
        public List<T> Data { get; set; }

        public int PrePage { get; set; }

        public bool HasPrevious { get; set; }

        public int NowPage { get; set; }

        public int NextPage { get; set; }

        public bool HasNext { get; set; }

        public int PageSize { get; set; }

        public int TotalPage { get; set; }

        public int TotalCount { get; set; }
    }
}

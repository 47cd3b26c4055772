/*
 * Carries the membership flag and the list of opened member products. The list is never
 * initialized here, so it stays null until set.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class CheckMemberRM
    {
        //1:会员，0:未成为会员
        public int? Opened { get; set; }
        //已经开通的成员信息
        public List<SysMemberProductRM> SysMemberProductList { get; set; }

    }
}

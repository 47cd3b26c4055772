/*
 * Carries an integer Opened value and a list of SysMemberProductDto entries.
 */
using Syteria.Biz.Dto.Remote;
using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class CheckMemberDto : BaseDto
    {
        public int Opened { get; set; }

        public List<SysMemberProductDto> SysMemberProductList { get; set; }
    }
}


/*
 * Trade SMS settings: an on/off switch, a send time value and message text.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class SmsTradeConfigDto : BaseDto
    {
        public bool SwitchState { get; set; }
        public double SendTradeTime { get; set; }
        public string SmsContent { get; set; }
        public SmsTradeConfigDto()
        {
        }
    }
}

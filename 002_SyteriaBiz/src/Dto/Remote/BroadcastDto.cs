/*
 * Carries one broadcast record plus the inherited Code, Mistake and Flag, so a caller can check
 * Flag before reading Title, Content or the image fields.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class BroadcastDto : BaseDto
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Phone { get; set; }
        public double Volume { get; set; }
        public long FarmTypeId { get; set; }
        public string FarmTypeName { get; set; }
        public string Content { get; set; }
        public string Location { get; set; }
        public string Image { get; set; }
        public string ImageUrl { get; set; }
        public string AddTime { get; set; }
    }
}

/*
 * A memo entry with content and an IsAlert flag. The alert date, alert time and add time are
 * strings, AheadTime is a double and Frequency is an integer.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class MemoDto : BaseDto
    {
        public long Id { get; set; }

        public string Content { get; set; }

        public double AheadTime { get; set; }

        public int Frequency { get; set; }

        public string AlertDate { get; set; }

        public string AlertTime { get; set; }

        public bool IsAlert { get; set; }

        public string AddTime { get; set; }
    }
}

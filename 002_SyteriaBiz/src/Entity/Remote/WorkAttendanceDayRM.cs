namespace Syteria.Biz.Entity.Remote
{
    public class WorkAttendanceDayRM
    {
        /// <summary>
        ///日期
        /// <summary>
        public int? Day { get; set; }

        /// <summary>
        ///状态
        /// <summary>
        public int? Status { get; set; }
        
    }
}

namespace Syteria.Biz.Entity.Remote
{
    public class WorkShiftRM
    {
        /// <summary>
        ///班次业务ID
        /// <summary>
        public long? Id { get; set; }

        /// <summary>
        ///班次code
        /// <summary>
        public string ShitfCode { get; set; }

        /// <summary>
        ///班次名称
        /// <summary>
        public string ShiftName { get; set; }

        /// <summary>
        ///班次时间,格式：08:00:00
        /// <summary>
        public string WorkStartTime { get; set; }

        /// <summary>
        ///班次时间,格式：17:00:00
        /// <summary>
        public string WorkEndTime { get; set; }

        /// <summary>
        ///最后更新
        /// <summary>
        public string LastUpdateTime { get; set; }

        /// <summary>
        ///添加时间
        /// <summary>
        public string AddTime { get; set; }
        
    }
}

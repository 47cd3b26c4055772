namespace Syteria.Biz.Entity.Remote
{
    public class WeatherInfoRM
    {
        /// <summary>
        ///城市名称
        /// <summary>
        public string CityName { get; set; }

        /// <summary>
        ///天气类型
        /// <summary>
        public string WeatherName { get; set; }

        /// <summary>
        ///周几
        /// <summary>
        public string WeekName { get; set; }

        /// <summary>
        ///当前温度
        /// <summary>
        public string Temperature { get; set; }

        /// <summary>
        ///最高温度
        /// <summary>
        public string MaxTemperature { get; set; }

        /// <summary>
        ///温度描述
        /// <summary>
        public string Description { get; set; }
        
    }
}

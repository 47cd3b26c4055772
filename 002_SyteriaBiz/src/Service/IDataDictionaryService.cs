using Syteria.Biz.Entity;

namespace Syteria.Biz.Service
{
    public interface IDataDictionaryService
    {
        /// <summary>
        /// 根据DataName获取配置
        /// </summary>
        /// <param name="dataName">配置名称</param>
        /// <returns></returns>
        DataDictionary GetDataDictionaryByName(string dataName);

        /// <summary>
        /// 根据DataName获取DataValue，如无则返回空字符
        /// </summary>
        string GetDataDictionaryValueByName(string dataName);

        /// <summary>
        /// 添加一条配置到本地
        /// </summary>
        /// <param name="dataName">配置名称</param>
        /// <param name="dataValue">配置值</param>
        void AddDataDictionary(string dataName, string dataValue);

        /// <summary>
        /// 删除配置
        /// </summary>
        /// <param name="dataName">配置名称</param>
        void RemoveDataDictionary(string dataName);
    }
}

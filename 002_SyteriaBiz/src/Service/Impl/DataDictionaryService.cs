/*
 * Provides key/value persistence in a LiteDB collection named Lem_Data_Dictionary, where each
 * record pairs a DataName with a string DataValue. Each method opens its own database through
 * LemDBUtils.GetLemDatabase and disposes it before returning, so no connection is held between
 * calls.
 */
using Syteria.Biz.Entity;
using Syteria.Biz.Utils;
using Syteria.Framework.Service.Annotation;
using LiteDB;
using System;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IDataDictionaryService))]
    public class DataDictionaryService:IDataDictionaryService
    {
        private const String LEM_DB_COLLECTION_NAME = "Lem_Data_Dictionary";

        /// <summary>
        /// Upsert by name: it finds the first record with this name and inserts a new one when none
        /// exists, or otherwise overwrites its value. Empty strings are stored as they are.
        /// </summary>
        public void AddDataDictionary(String dataName, String dataValue)
        {
            using (LiteDatabase lemDb = LemDBUtils.GetLemDatabase())
            {
                var dataCol = lemDb.GetCollection<DataDictionary>(LEM_DB_COLLECTION_NAME);
                DataDictionary dd = dataCol.FindOne(x => x.DataName == dataName);
                if (dd == null)
                {
                    dd = new DataDictionary();
                    dd.DataName = dataName;
                    dd.DataValue = dataValue;
                    dataCol.Insert(dd);
                }
                else
                {
                    dd.DataValue = dataValue;
                    dataCol.Update(dd);
                }
            }
        }

        /// <summary>
        /// Returns the first matching record, or whatever FindOne gives when the name is absent.
        /// </summary>
        public DataDictionary GetDataDictionaryByName(String dataName)
        {
            using (LiteDatabase lemDb = LemDBUtils.GetLemDatabase())
            {
                var dataCol = lemDb.GetCollection<DataDictionary>(LEM_DB_COLLECTION_NAME);
                DataDictionary dd = dataCol.FindOne(x => x.DataName == dataName);
                return dd;
            }
        }

        /// <summary>
        /// Returns null both when the name is absent and when the stored value itself is null, so
        /// callers cannot tell the two apart.
        /// </summary>
        public String GetDataDictionaryValueByName(String dataName)
        {
            using (LiteDatabase lemDb = LemDBUtils.GetLemDatabase())
            {
                var dataCol = lemDb.GetCollection<DataDictionary>(LEM_DB_COLLECTION_NAME);
                DataDictionary dd = dataCol.FindOne(x => x.DataName == dataName);
                if (dd != null)
                {
                    return dd.DataValue;
                }
                return null;
            }
        }

        /// <summary>
        /// DeleteMany removes every record with this name, not just the first; a name with no
        /// records deletes nothing.
        /// </summary>
        public void RemoveDataDictionary(String dataName)
        {
            using (LiteDatabase lemDb = LemDBUtils.GetLemDatabase())
            {
                var dataCol = lemDb.GetCollection<DataDictionary>(LEM_DB_COLLECTION_NAME);
                dataCol.DeleteMany(x => x.DataName == dataName);
            }
        }
    }
}

/*
 * Declares the remote contract for a memo service under /api/Memo. Each method names an HTTP verb,
 * a route and the wire name of every parameter through attributes, and returns
 * ResponseEntity<RemoteModel<T>>. T is the typed payload for reads and object for writes. The
 * interface holds no logic, so the strings inside the attributes decide what reaches the server,
 * not the C# method or parameter names.
 */
using System.Collections.Generic;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/Memo")]
    public interface IMemoRemote
    {
        [GetMapping(RouteName = "getWeather")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<WeatherInfoRM>> GetWeather();

        /// <summary>
        /// sortType carries a DefaultValue of 0 on its mapping, but the C# parameter itself has no
        /// default, so every caller still passes a value explicitly.
        /// </summary>
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<MemoRM>>> GetAll([ParamMapping("alertTime")] string alertTime, [ParamMapping("sortType", DefaultValue = 0)] long sortType);

        [GetMapping(RouteName = "getAlertMemoBy")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<MemoRM>>> GetAlertMemoBy();

        [GetMapping(RouteName = "getMemo")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<MemoRM>> GetMemo([ParamMapping("id")] long id);

        /// <summary>
        /// CreateMemo and ModifyMemo take the same six memo fields, and ModifyMemo adds the id
        /// first, so the two parameter lists stay parallel when a field is added or renamed.
        /// </summary>
        [PostMapping(RouteName = "createMemo")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreateMemo([ParamMapping("content")] string content, [ParamMapping("aheadTime")] double aheadTime, [ParamMapping("frequency")] int frequency, [ParamMapping("alertDate")] string alertDate, [ParamMapping("alertTime")] string alertTime, [ParamMapping("isAlert")] bool isAlert);
        [PostMapping(RouteName = "modifyMemo")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyMemo([ParamMapping("id")] long id, [ParamMapping("content")] string content, [ParamMapping("aheadTime")] double aheadTime, [ParamMapping("frequency")] int frequency, [ParamMapping("alertDate")] string alertDate, [ParamMapping("alertTime")] string alertTime, [ParamMapping("isAlert")] bool isAlert);
        [GetMapping(RouteName = "removeMemo")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveMemo([ParamMapping("id")] long id);
        [GetMapping(RouteName = "increaseMemo")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> IncreaseMemo([ParamMapping("id")] long id);

    }
}

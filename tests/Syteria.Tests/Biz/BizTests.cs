/*
 * Exercises the business layer that needs no server: the remembered login user and the data
 * dictionary, both kept in the local database, and the way BaseDto.HandleHttpDtoByHttp turns an
 * HTTP outcome into its own Code and Mistake. Services come from ServiceFactory.GetSerivce, and
 * the constructor first points LemDBUtils.LemDbPath at a file in the test output directory.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Syteria.Biz.Dto;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Framework.Factory;
using Syteria.Framework.Remote;
using Xunit;

namespace Syteria.Tests.Biz
{
    public class BizTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so the database path is set again before each
        /// one.
        /// </summary>
        public BizTests()
        {
            // 本地数据库放在测试自己的输出目录
            LemDBUtils.LemDbPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LemDBUtils.LEM_DB_FILE_NAME);
        }

        [Fact]
        public void RememberedUserIsKeptLocallyUntilCleared()
        {
            var auth = ServiceFactory.GetSerivce<IAuthenticationService>();
            var dictionary = ServiceFactory.GetSerivce<IDataDictionaryService>();
            auth.RememberUser("13800000001");
            // A second RememberUser replaces the first, so GetRememberUser gives 13800000002; the
            // value lives in the dictionary entry data_value_remember_user.
            auth.RememberUser("13800000002");
            Assert.Equal("13800000002", auth.GetRememberUser().Username);
            Assert.NotNull(dictionary.GetDataDictionaryValueByName("data_value_remember_user"));
            auth.ClearRememberUser();
            Assert.Null(auth.GetRememberUser());
            // Clearing removes the whole dictionary entry, not only its value.
            Assert.Null(dictionary.GetDataDictionaryByName("data_value_remember_user"));
        }

        [Fact]
        public void DataDictionaryIsSharedByThreads()
        {
            var dictionary = ServiceFactory.GetSerivce<IDataDictionaryService>();
            // Sixteen parallel adds go to four names by i % 4, so test_thread_1, for example, is
            // written with v1, v5, v9 and v13 at once; whichever write wins, the value starts with
            // v.
            Parallel.For(0, 16, i => dictionary.AddDataDictionary("test_thread_" + (i % 4), "v" + i));
            for (int i = 0; i < 4; i++)
            {
                Assert.StartsWith("v", dictionary.GetDataDictionaryValueByName("test_thread_" + i));
                dictionary.RemoveDataDictionary("test_thread_" + i);
                Assert.Null(dictionary.GetDataDictionaryValueByName("test_thread_" + i));
            }
        }

        [Fact]
        public void FailedAndTimedOutResponsesBecomeCode1500ButBusinessErrorsAreLeftToTheCaller()
        {
            const string mistake = "登录失败HTTP请求失败。原因：可能是网络不稳定";
            var failed = new BaseDto();
            // A null response returns true, sets Code to 1500 and builds Mistake from the given
            // prefix followed by the fixed reason text.
            Assert.True(failed.HandleHttpDtoByHttp<string>(null, "登录失败"));
            Assert.Equal(1500, failed.Code);
            Assert.Equal(mistake, failed.Mistake);

            var timedOut = new LoginDto();
            Assert.True(timedOut.HandleHttpDtoByHttp(new ResponseEntity<RemoteModel<string>> { HttpStatusCode = HttpStatusCode.RequestTimeout }, "登录失败"));
            Assert.Equal(1500, timedOut.Code);
            Assert.Equal(mistake, timedOut.Mistake);

            var noBody = new BaseDto();
            // An OK status without a body is still treated as a failed request.
            Assert.True(noBody.HandleHttpDtoByHttp(new ResponseEntity<RemoteModel<string>> { HttpStatusCode = HttpStatusCode.OK }, ""));
            Assert.Equal(1500, noBody.Code);

            var businessError = new BaseDto();
            var response = new ResponseEntity<RemoteModel<string>> { HttpStatusCode = HttpStatusCode.OK, Body = new RemoteModel<string> { Code = 2001, Mistake = "密码错误" } };
            // A body carrying its own code (2001 here) makes the method return false and leaves
            // the DTO at Code 0 and Mistake null, so the caller has to read the body's code
            // itself.
            Assert.False(businessError.HandleHttpDtoByHttp(response, ""));
            Assert.Equal(0, businessError.Code);
            Assert.Null(businessError.Mistake);
        }
    }
}

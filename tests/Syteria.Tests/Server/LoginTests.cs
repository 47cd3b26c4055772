using System;
using System.Linq;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Framework.Remote;
using Xunit;

namespace Syteria.Tests.Server
{
    /// <summary>
    /// 登录的工作：经ServiceFactory和真实的远程客户端，连到进程内的业务服务器替身
    /// </summary>
    [Collection(StandIn.Collection)]
    public class LoginTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so these services are resolved again for
        /// every test.
        /// </summary>
        private readonly IAuthenticationService auth = ServiceFactory.GetSerivce<IAuthenticationService>();
        private readonly IPurchaserService purchaser = ServiceFactory.GetSerivce<IPurchaserService>();

        [Fact]
        public void LogInWithPassword()
        {
            string phone = StandIn.Register("pw");
            // A wrong password fails with the Mistake text rather than an exception.
            Assert.Equal("登录失败原因：用户名或密码错误", auth.Login(phone, "wrong").Mistake);
            Assert.True(auth.Login(phone, "pw").Flag);
            Assert.Equal(phone, purchaser.GetPurchasernfo().Username);
        }

        [Fact]
        public void LogInWithSmsCode()
        {
            string phone = StandIn.Register("pw");
            Assert.True(auth.GetLoginValidCode(phone).Flag);
            Assert.True(auth.LoginByCode(phone, StandIn.Server.CodeOf(phone)).Flag);
            Assert.Equal(phone, purchaser.GetPurchasernfo().Username);
        }

        [Fact]
        public void Register()
        {
            string phone = StandIn.NewPhone();
            Assert.True(purchaser.GetRegisterValidCode(phone).Flag);
            Assert.True(purchaser.Register(phone, StandIn.Server.CodeOf(phone), "pw", "pw").Flag);
            Assert.True(auth.Login(phone, "pw").Flag);
        }

        [Fact]
        public void FindPassword()
        {
            string phone = StandIn.Register("old");
            Assert.True(purchaser.GetForgetPasswordValidCode(phone).Flag);
            Assert.True(auth.FindPassword(phone, StandIn.Server.CodeOf(phone), "new", "new").Flag);
            // The old password must stop working once the reset succeeds.
            Assert.False(auth.Login(phone, "old").Flag);
            Assert.True(auth.Login(phone, "new").Flag);
        }

        [Fact]
        public void OperationLog()
        {
            StandIn.Login();
            Assert.True(ServiceFactory.GetSerivce<IFarmerService>().CreateFarmer("张三", "", "").Flag);
            Assert.True(ServiceFactory.GetSerivce<IFarmerService>().GetAllByPage("", "", "", -1, -1, 1, 30).Flag);
            var log = ServiceFactory.GetSerivce<IHandleLogService>();
            // Entries are listed newest first, so the farmer creation (管理) comes before the login;
            // the farmer listing adds no entry.
            Assert.Equal(new[] { "管理", "登录" }, log.GetAllByPage("", null, 1, 30).Data.Select(s => s.TypeName));
            // Filtering today's entries by type Login finds the single login.
            Assert.Single(log.GetAll(DateTime.Today.ToString("yyyy-MM-dd"), "Login"));
            Assert.Empty(log.GetAll(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), null));
        }

        [Fact]
        public void CallAfterTheTokenIsGoneGets400()
        {
            StandIn.Login();
            var memberCenter = ServiceFactory.GetSerivce<IMemberCenterService>();
            Assert.True(memberCenter.Check().Flag);
            // The empty token replaces the global header; later tests set it again when they log
            // in.
            RemoteHeader.AddGlobalHeader("token", "");
            // Without a token the call comes back with Code 400 instead of data.
            Assert.Equal(400, memberCenter.Check().Code);
        }
    }
}

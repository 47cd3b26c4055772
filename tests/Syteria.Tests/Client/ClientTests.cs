using System.Linq;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Framework.Factory;
using Syteria.Stubs.Server;
using Syteria.Tests.Server;
using Xunit;

namespace Syteria.Tests.Client
{
    /// <summary>
    /// 客户端的会员检测与解锁屏幕：经ServiceFactory连到业务服务器替身
    /// </summary>
    [Collection(StandIn.Collection)]
    public class ClientTests
    {
        [Fact]
        public void MembershipCheckOpensTheBuyPathUntilPaid()
        {
            StandIn.Login();
            var memberCenter = ServiceFactory.GetSerivce<IMemberCenterService>();
            try
            {
                // 客户端把 Opened == 1 读作未开通：不开票，显示开通会员(商品、下单、扫码支付)
                var check = memberCenter.Check();
                Assert.True(check.Flag);
                Assert.Equal(1, check.Opened);
                // Orders the first product the check offered; the order carries the PayUrl used
                // for payment.
                var order = memberCenter.Create(check.SysMemberProductList.First().Id);
                Assert.False(string.IsNullOrEmpty(order.PayUrl));
                Assert.NotEqual(3, memberCenter.OrderStatus(order.Id).DataValue);

                SyteriaServer.Paid = true;
                // Status 3 marks a paid order here: it appears only after Paid is set, and Check
                // then no longer reports Opened as 1.
                Assert.Equal(3, memberCenter.OrderStatus(order.Id).DataValue);
                Assert.NotEqual(1, memberCenter.Check().Opened);
            }
            finally
            {
                SyteriaServer.Paid = false;
            }
        }

        [Fact]
        public void UnlockScreenTakesOnlyTheLoginPassword()
        {
            // 锁屏对话框把输入的密码做SHA-256后解锁；错误的密码回 500400400(对话框显示服务器的提示)
            string password = CommonUtils.GenerateSha256("pw");
            string phone = StandIn.Register(password);
            Assert.True(ServiceFactory.GetSerivce<IAuthenticationService>().Login(phone, password).Flag);
            var purchaser = ServiceFactory.GetSerivce<IPurchaserService>();
            // UnLockScreen takes the hash, the same one used at login, not the plain password.
            Assert.True(purchaser.UnLockScreen(CommonUtils.GenerateSha256("pw")).Flag);
            Assert.Equal(500400400, purchaser.UnLockScreen(CommonUtils.GenerateSha256("bad")).Code);
        }
    }
}

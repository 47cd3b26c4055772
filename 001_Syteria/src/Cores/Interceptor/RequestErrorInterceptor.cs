using Syteria.Framework.Aop.DynamicProxy;
using Syteria.Framework.Aop.Logging;

namespace Syteria.Cores.Interceptor
{
    public class RequestErrorInterceptor : IInterceptor
    {
        public RequestErrorInterceptor()
        {
        }

        public void Intercept(IInvocation invocation)
        {

        }
    }
}

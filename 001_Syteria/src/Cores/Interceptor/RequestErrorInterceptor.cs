/*
 * Implements IInterceptor for the dynamic proxy framework, with an empty Intercept body.
 */
using Syteria.Framework.Aop.DynamicProxy;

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

namespace Syteria.Framework.Aop.DynamicProxy
{
    /// <summary>
    /// 拦截器
    /// </summary>
    public interface IInterceptor
    {
        void Intercept(IInvocation invocation);
    }

    /// <summary>
    /// 被拦截的调用
    /// </summary>
    public interface IInvocation
    {
    }
}

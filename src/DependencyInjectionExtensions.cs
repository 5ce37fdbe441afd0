/*
 * Registers a message service with the web console builder. The generic overload forwards to the
 * Type overload, which checks the type, adds it to the container as a scoped IMessageService and
 * records a feature entry under the message feature key. Both overloads return the same builder,
 * so calls can be chained.
 */
using System;
using Moonlit;
using Microsoft.Extensions.DependencyInjection;
using Sysato.AspNetCore.WebConsole.Message;
using Sysato.AspNetCore.WebConsole.LayoutView;

namespace Sysato.AspNetCore.WebConsole
{
    /// <summary>
    ///     配置功能
    /// </summary>
    public static class DependencyInjectionExtensions
    {
        /// <summary>
        ///     添加消息服务
        /// </summary>
        public static DependencyInjection.ISysatoWebConsoleBuilder AddMessage<TMessageServiceType>(this DependencyInjection.ISysatoWebConsoleBuilder builder) where TMessageServiceType : IMessageService
        {
            return builder.AddMessage(typeof(TMessageServiceType));
        }

        /// <summary>
        ///     添加消息服务
        /// </summary>
        public static DependencyInjection.ISysatoWebConsoleBuilder AddMessage(this DependencyInjection.ISysatoWebConsoleBuilder builder, Type messageServiceType)
        {
            if (messageServiceType == null)
            {
                throw new ArgumentNullException(nameof(messageServiceType));
            }

            //必须实现IMessageService
            if (!typeof(IMessageService).IsAssignableFrom(messageServiceType))
            {
                throw new MoonlitFaultException($"AddLayoutView: {messageServiceType.FullName} 必须实现接口 {nameof(IMessageService)}");
            }

            // Scoped: the container creates one instance per scope.
            builder.Services
                .AddScoped(typeof(IMessageService), messageServiceType)
                ;

            builder.MoonlitBuilder
                .AddFeature(MessageConstants.FeatureKey, new LayoutViewFeatureData());

            return builder;
        }
    }
}

using System;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;

namespace Brarovo.Tests.CashServer
{
    /// <summary>Builds an internal service of the cash server with a fake for each interface it takes.</summary>
    internal static class ServiceFakes
    {
        public static readonly Assembly Library = typeof(IServiceFactory).Assembly;

        public static object Create(string typeName, params object[] given)
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
            var provider = Substitute.For<IServiceProvider>();
            provider.GetService(typeof(IServiceFactory)).Returns(ServiceFactory.Instance);
            var ctor = Library.GetType(typeName, true).GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length).First();
            return ctor.Invoke(ctor.GetParameters().Select(p =>
                    p.ParameterType == typeof(IServiceProvider) ? provider
                    : given.FirstOrDefault(p.ParameterType.IsInstanceOfType) ?? Substitute.For(new[] { p.ParameterType }, null))
                .ToArray());
        }

        public static object Call(object target, string name, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}

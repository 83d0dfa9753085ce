using System;
using System.IO;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Database.Standard.Repository;
using MvvmCross;
using MvvmCross.IoC;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Landatra.Tests
{
    /// <summary>Points the app's files (HOME, where the Realm file lives) at a new folder, with a new container.</summary>
    public static class TestHome
    {
        public static string New()
        {
            var home = Path.Combine(Path.GetTempPath(), "landatra-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            Mvx.IoCProvider = new MvxIoCProvider();
            Mvx.IoCProvider.RegisterType<IAuthenticationRepository, AuthenticationRepository>();
            return home;
        }
    }
}

using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

// The tests share the one running leave API stand-in.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxmeLor.Tests
{
    /// <summary>Renders the real pages with a real ClientKore pointed at the stand-in (tests/../stubs/LeaveApi).</summary>
    public abstract class PageTest : BunitContext
    {
        protected const string AdminId = "ADM01", AdminNic = "801234567V", TeacherId = "T001", TeacherNic = "851112223V";
        private static int days = 20;
        protected readonly ClientKore Kore = new ClientKore() { IsLocalHost = true };

        protected PageTest()
        {
            Services.AddSingleton(Kore);
            JSInterop.Mode = JSRuntimeMode.Loose;
            DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        }

        /// <summary>A day no other test has used in this run.</summary>
        protected static DateTime NextDay() => DateTime.Today.AddDays(Interlocked.Increment(ref days));
        protected static string Ymd(DateTime d) => d.ToString("yyyy-MM-dd");
        protected string Uri => Services.GetRequiredService<NavigationManager>().Uri;
        /// <summary>Retries the assertion for a while: async handlers may finish without a render, e.g. by navigating.</summary>
        protected static void Eventually(Action assertion)
        {
            for (var end = DateTime.Now.AddSeconds(10); ; Thread.Sleep(50))
            {
                try { assertion(); return; }
                catch (Exception) when (DateTime.Now < end) { }
            }
        }
        protected async Task SignIn(string id = TeacherId, string nic = TeacherNic) => Assert.NotNull(await Kore.Auth(id, nic));

        protected static LeaveInfo Leave(string teacherId, LeaveInfoType type, DateTime day, bool approved = false) =>
            new LeaveInfo() { TeacherID = teacherId, TeacherName = teacherId, Type = type.ToString(), Day = Ymd(day), Reason = "test", TimeSpan = "Full Day", Approved = approved };
    }
}

/*
 * Starts the WebAssembly host with App mounted on the "app" element. It registers a scoped
 * HttpClient based at the host address, and one shared ClientKore whose IsLocalHost follows the
 * Development environment.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace IxmeLor
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("app");

            builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
            // Registered as a singleton, so every component shares one session, cache and MsgBox.
            builder.Services.AddSingleton(new ClientKore() { IsLocalHost = builder.HostEnvironment.IsDevelopment() });

            await builder.Build().RunAsync();
        }
    }
}

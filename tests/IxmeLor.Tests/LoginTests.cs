/*
 * Tests the login page, message box and router by rendering the real components against the
 * ClientKore that PageTest shares, with browser storage calls faked through bUnit's JS interop.
 * Most tests drive the form through LoginWith, then check the alert, Kore's state or the URI.
 * Tests that end by navigating poll with Eventually, since no render may follow.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using IxmeLor.Pages;
using IxmeLor.Shared;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Xunit;

namespace IxmeLor.Tests
{
    public class LoginTests : PageTest
    {
        /// <summary>
        /// Fills the username and password inputs and clicks the success link, so callers that
        /// expect a server answer must wait for it themselves.
        /// </summary>
        private async Task<IRenderedComponent<Login>> LoginWith(string id, string nic)
        {
            var cut = Render<Login>();
            await cut.Find("input[type=text]").ChangeAsync(id);
            await cut.Find("input[type=password]").ChangeAsync(nic);
            await cut.Find("a.btn-success").ClickAsync(new());
            return cut;
        }

        [Fact]
        public async Task EmptyUsernameOrPasswordIsRefused()
        {
            var cut = await LoginWith("", "x");
            Assert.Contains("Please Enter Username.", cut.Find(".alert-danger").TextContent);
            Assert.Equal("Please Enter Username.", Kore.MsgBox.Message);

            await cut.Find("input[type=text]").ChangeAsync(TeacherId);
            // A password of only a space is refused like an empty one.
            await cut.Find("input[type=password]").ChangeAsync(" ");
            await cut.Find("a.btn-success").ClickAsync(new());
            Assert.Equal("Please Enter Password.", Kore.MsgBox.Message);
        }

        [Fact]
        public async Task WrongNicIsRefused()
        {
            var cut = await LoginWith(AdminId, "wrong");
            cut.WaitForAssertion(() => Assert.Contains("Incorrect Username Or Password.", cut.Find(".alert-danger").TextContent));
            Assert.False(Kore.IsAuthed);
            Assert.DoesNotContain("/Dashboard", Uri);
        }

        [Fact]
        public async Task RightNicSavesTheSessionAndOpensTheDashboard()
        {
            var cut = await LoginWith(AdminId, AdminNic);
            Eventually(() => Assert.EndsWith("/Dashboard", Uri));

            // The last SetWebStore call carries the key "ut" and the saved session, and loading
            // that value into a fresh ClientKore shows it alone restores the signed-in teacher.
            var saved = JSInterop.Invocations["SetWebStore"].Last().Arguments;
            Assert.Equal("ut", saved[0]);
            var next = new ClientKore();
            Assert.True(next.UseSession((string)saved[1]));
            Assert.True(next.IsAuthed);
            Assert.Equal("Nimal Perera", next.Teacher.Name);
        }

        [Fact]
        public async Task StorageTheBrowserRefusesStillSignsInForThisVisit()
        {
            // SetWebStore throws as if the storage quota were full, yet sign-in must still reach
            // the dashboard and clear IsLoading.
            JSInterop.SetupVoid("SetWebStore", _ => true).SetException(new JSException("The quota has been exceeded."));
            await LoginWith(AdminId, AdminNic);
            Eventually(() => Assert.EndsWith("/Dashboard", Uri));
            Assert.False(Kore.IsLoading);
        }

        [Fact]
        public async Task SavedSessionSignsInAgain()
        {
            await SignIn();
            // Storage returns this session while the in-memory details are reset, so Login can
            // only sign in again from storage.
            JSInterop.Setup<string>("GetWebStore", "ut").SetResult(Kore.GetSessionEJSON());
            Kore.Sessiondetails = new SessionDetails();

            Render<Login>();

            Eventually(() => Assert.EndsWith("/Dashboard", Uri));
            Assert.Equal(TeacherId, Kore.Teacher.ID);
        }

        [Fact]
        public async Task MessageBoxShowsTheMessageAndItsButtonClearsItAndRunsItsAction()
        {
            var ran = false;
            var cut = Render<MessageBoxComponent>();
            Kore.MsgBox = new MessageBoxClass("Opps!", "Something happened.")
            {
                BgColor = "warning",
                Buttons = new() { { "My Requests", ("success", () => ran = true) }, { "OK", ("info", null) } }
            };
            cut.WaitForAssertion(() => Assert.Contains("Something happened.", cut.Find(".modal-content.bg-warning").TextContent));

            // The success button belongs to "My Requests", so clicking it must run that action and
            // clear MsgBox.
            await cut.Find("button.btn-success").ClickAsync(new());

            Assert.Null(Kore.MsgBox);
            Assert.True(ran);
            Assert.Empty(cut.FindAll(".modal"));
        }

        [Fact]
        public void UnknownAddressSaysThereIsNothing()
        {
            // Navigating before App renders sends the router to its not-found content.
            Services.GetRequiredService<NavigationManager>().NavigateTo("/no/such/page");
            var cut = Render<App>();
            Assert.Contains("Sorry, there's nothing at this address.", cut.Markup);
        }
    }
}

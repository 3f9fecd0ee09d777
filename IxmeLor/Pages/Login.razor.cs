/*
 * Renders the sign-in page at the root route and runs sign-in through the injected ClientKore. The
 * render tree binds two inputs to one Teacher object, shows any text in Msg as an alert, and shows
 * a LoadingView overlay while Kore.IsLoading is set. A click on the button runs LoginClick, which
 * checks both fields and calls Kore.Auth; once Kore.IsAuthed holds, it stores the session in
 * browser storage and navigates to /Dashboard. After each render, AuthKore reads any stored
 * session back through JS interop, so an earlier sign-in can skip the form.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using IxmeLor.Pages.Controls;
using IxmeLor.Shared;
using System;
using System.Globalization;
using System.Resources;
using System.Text.Json;
using System.Threading.Tasks;

namespace IxmeLor.Pages
{
    [Route("/")]
    public class Login : ComponentBase
    {
        [Inject]
        private ClientKore Kore { get; set; }
        [Inject]
        private NavigationManager NavMan { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        /// <summary>
        /// Error text shown in the red alert; when it is null, empty or whitespace, no alert is
        /// rendered.
        /// </summary>
        private string Msg;
        /// <summary>
        /// Holds the typed credentials: ID takes the username field and Nic the password field, as
        /// bound in BuildRenderTree.
        /// </summary>
        private Teacher tch;

        /// <summary>
        /// A hand-written render tree. Each sequence number marks a fixed position that Blazor uses
        /// to diff one render against the next, so a call site must keep its number and the numbers
        /// must rise through the method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-mobile");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");
            builder.AddMarkupContent(4, "<div class=\"col-lg-6\"><div class=\"card mb-20 border\"><div class=\"card-body pb-0\"><center style=\"padding-bottom:1rem;width:100%\"><div class=\"card-header border-none bg-transparent d-flex align-items-center justify-content-between p-0 mb-10\"><div class=\"widgets-card-title\" style=\"width: 100%\"><h5 class=\"card-title mb-0\">&diams; Northfield Valley College &diams;</h5>\n                                <h6 class=\"card-title mb-0\">Eastbrook</h6>\n                                <h3 class=\"breadcrumb-item active mb-0 font-13\" style=\"width:100%\">Teacher Leave\n                                    Management System</h3></div></div>\n                        <img src=\"/img/logomrc.png\" style=\"width:80%;height:80%;\"></center></div></div></div>\n        ");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-lg-6");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card mb-30 border");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card-body pb-0");
            builder.AddMarkupContent(11, "<div class=\"card-header border-none bg-transparent d-flex align-items-center justify-content-between p-0 mb-30\"><div class=\"widgets-card-title\"><h5 class=\"card-title mb-0\">&diams; Login</h5></div></div>");
            // The alert keeps sequence numbers 12 to 14 whether or not it is drawn, so the
            // elements after it keep stable positions.
            if (!string.IsNullOrWhiteSpace(Msg))
            {
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "alert alert-danger");
                builder.AddContent(14, Msg);
                builder.CloseElement();
            }

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "form-group mb-3");
            builder.AddMarkupContent(17, "<label>Username</label>\n                        ");
            builder.OpenElement(18, "input");
            builder.AddAttribute(19, "type", "text");
            builder.AddAttribute(20, "class", "form-control");
            // Two-way binding: the value attribute shows tch.ID, and the onchange binder writes
            // the browser's new text back into tch.ID.
            builder.AddAttribute(21, "value", BindConverter.FormatValue(tch.ID));
            builder.AddAttribute(22, "onchange", EventCallback.Factory.CreateBinder(this, value => tch.ID = value, tch.ID));
            // Marks value as the attribute the onchange handler updates, so the renderer keeps it
            // in step with what the browser holds.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(23, "\n                    ");

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "form-group mb-3");
            builder.AddMarkupContent(26, "<label>Password</label>\n                        ");
            builder.OpenElement(27, "input");
            builder.AddAttribute(28, "type", "password");
            builder.AddAttribute(29, "class", "form-control");
            builder.AddAttribute(30, "value", BindConverter.FormatValue(tch.Nic));
            // Same binding as the username field, but against tch.Nic.
            builder.AddAttribute(31, "onchange", EventCallback.Factory.CreateBinder(this, value => tch.Nic = value, tch.Nic));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(32, "\n                    ");

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "form-group mb-3");
            builder.OpenElement(35, "a");
            builder.AddAttribute(36, "class", "btn btn-rounded btn-success text-white");
            builder.AddAttribute(37, "style", "width:100%");
            // An anchor rather than a submit button, so a click runs LoginClick and no form is
            // posted.
            builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoginClick));
            builder.AddContent(39, "Login");
            builder.CloseElement();
            builder.CloseElement();

            // Closes, in order, the login card-body, card, column, row and outer container opened
            // above.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Added after the container closes, so the overlay sits outside the card layout while
            // a sign-in request is in flight.
            if (Kore.IsLoading)
            {
                builder.OpenComponent<LoadingView>(40);
                builder.CloseComponent();
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // OnInitialized runs before the first render, so tch exists before BuildRenderTree
            // reads tch.ID and tch.Nic.
            tch = new Teacher();
        }
        protected async override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
            // This runs after every render, not only the first one. So any re-render re-reads
            // browser storage and redirects once Kore.IsAuthed is true. Storage the browser refuses
            // is logged, and the session then lasts only for this visit.
            try { await AuthKore(); } catch (JSException ex) { Kore.LogErr(ex); }
            if (Kore.IsAuthed)
            {
                // Passing false keeps client-side navigation rather than forcing a full page load.
                NavMan.NavigateTo("/Dashboard", false);
            }
        }
        /// <summary>
        /// Checks the username first and then the password, and stops at the first blank one,
        /// setting both the inline Msg and Kore.MsgBox. Otherwise it shows the loading overlay,
        /// awaits Kore.Auth, and sorts the outcome into three cases: a MsgBox set during Auth, a
        /// failed result, or an authenticated session.
        /// </summary>
        private async void LoginClick()
        {
            // Cleared first so a message from an earlier attempt is gone once this attempt gets
            // further.
            Msg = "";
            if (string.IsNullOrWhiteSpace(tch.ID))
            {
                Msg = "Please Enter Username.";
                Kore.MsgBox = new MessageBoxClass("Error!", "Please Enter Username.")
                {
                    BgColor = "info"
                };
                StateHasChanged();
                return;
            }
            if (string.IsNullOrWhiteSpace(tch.Nic))
            {
                Msg = "Please Enter Password.";
                Kore.MsgBox = new MessageBoxClass("Error!", "Please Enter Password.")
                {
                    BgColor = "info"
                };
                StateHasChanged();
                return;
            }
            Kore.IsLoading = true;
            // Renders at this point so the overlay appears before the awaited call.
            StateHasChanged();
            var res = await Kore.Auth(tch.ID, tch.Nic);
            // A MsgBox present after Auth is treated as an error, and its text is copied into the
            // inline alert.
            if (Kore.MsgBox != null)
            {
                Msg = Kore.MsgBox.Message;
                Kore.IsLoading = false;
                StateHasChanged();
                return;
            }
            // A null result, a null ID, or the ID values "Err" or "Err Ps" all count as a failed
            // sign-in and produce the same message.
            if (res == null || res.ID == null || res.ID == "Err" || res.ID == "Err Ps")
            {
                Msg = "Incorrect Username Or Password.";
                Kore.IsLoading = false;
                Kore.MsgBox = new MessageBoxClass("Error!", "Incorrect Username Or Password. Enter Correct Details And Try Again.")
                {
                    BgColor = "danger"
                };
                StateHasChanged();
                return;
            }
            // Storage and navigation happen only when Kore reports an authenticated state.
            if (Kore.IsAuthed)
            {
                // Store the session under the key "ut" before navigating, so AuthKore can restore
                // it on a later load. If the browser refuses, the sign-in still goes on for this
                // visit.
                try { await JSRuntime.InvokeVoidAsync("SetWebStore", "ut", Kore.GetSessionEJSON()); } catch (JSException ex) { Kore.LogErr(ex); }
                Kore.IsLoading = false;
                NavMan.NavigateTo("/Dashboard", false);
            }
        }
        /// <summary>
        /// Reads the string stored under "ut" through the GetWebStore JS function and passes it to
        /// Kore.UseSession. When UseSession returns false, the value of Kore.GetSessionEJSON() is
        /// written back under the same key; when it returns true, nothing is written. OnAfterRender
        /// checks IsAuthed after this call finishes.
        /// </summary>
        private async Task AuthKore()
        {
            var ck = await JSRuntime.InvokeAsync<string>("GetWebStore", "ut");
            if (!Kore.UseSession(ck))
            {
                await JSRuntime.InvokeVoidAsync("SetWebStore", "ut", Kore.GetSessionEJSON());
            }
        }
    }
}

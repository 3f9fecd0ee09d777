/*
 * Renders the dashboard where a signed-in teacher requests general, sick or short leave through
 * three modal dialogs, above a yearly leave chart and, for admins, links to management pages.
 * After each render the page restores the session from web storage, reloads the year history, and
 * redirects to the root path when no teacher is signed in. Each modal's Check button runs GetInfo
 * for that modal's date, which fills the shared LeaveDay, quota flags and booked flags that all
 * three modals then read. Each submit handler validates the reason, fetches the day again for
 * single-day requests, sends a LeaveInfo through the injected client, stores a result marker in
 * its modal's message field and resets its form. Multi-day general and sick requests collect days
 * in a dictionary filled by a day-picker child component, which reports its check result back
 * through four small callbacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using IxmeLor.Pages.Controls;
using IxmeLor.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
namespace IxmeLor.Pages
{
    #nullable disable
    /// <summary>
    /// The page answers at two routes, so a request for the index.html path renders this same
    /// component as the Dashboard path.
    /// </summary>
    [Route("/Dashboard")]
    [Route("/index.html")]
    public class Dashboard : ComponentBase{
        /// <summary>
        /// Used only by AuthKore, which calls the page's GetWebStore and SetWebStore script
        /// functions to read and save the session token.
        /// </summary>
        [Inject] private IJSRuntime JSRuntime { get; set; }
        /// <summary>
        /// The shared client object holding the signed-in teacher, session state, loading flag,
        /// message box and per-day maximums. Every fetch and submit on this page goes through it.
        /// </summary>
        [Inject] private ClientKore Kore { get; set; }
        /// <summary>
        /// Used for the redirect when no teacher is signed in, and for the View Request and My
        /// Requests links.
        /// </summary>
        [Inject] private NavigationManager NavMan { get; set; }
        /// <summary>
        /// Starts true so the first render can draw the page. Only the signed-out branch of
        /// OnAfterRender sets it to false, and nothing in this component sets it back to true.
        /// </summary>
        private bool IsOk = true;
        /// <summary>
        /// Filled after every render and passed to the chart as Para. It is still null during the
        /// first render, because the first fetch only starts after that render.
        /// </summary>
        private TeacherYearHistory TeacherHistory { get; set; }
        /// <summary>
        /// All three dates start at today's date with no time part, matching the date inputs' day
        /// precision.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
			Gen_Day=new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day);
			Sic_Day=new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day);
			Sho_Day=new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day);
            // An empty LeaveDay is set up front, so the View Request links never read a null day
            // before the first fetch finishes.
            LeaveDay=new LeaveDay();
            // Both dictionaries are created here because the submit paths call Clear on them
            // unconditionally.
            Gen_MultiReq=new Dictionary<string, string>();
            Sic_MultiReq=new Dictionary<string, string>();
        }
        /// <summary>
        /// This runs after every render, not just the first, so each render repeats the session
        /// check and refetches the yearly history. The first render also loads the leave info for
        /// the three modal days. The non-authenticated test comes after both awaits, so a redirect
        /// only happens once those calls have finished.
        /// </summary>
        protected override async void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
            // A script failure while restoring the session is logged and swallowed, so the history
            // fetch and the signed-in test still run. That test then relies on whatever session
            // state the client already holds.
            try{await AuthKore();}catch(JSException ex){Kore.LogErr(ex);}
            // No render is requested after this assignment, so the chart shows the new history on
            // the next render that something else causes, such as a Check or a submit.
            TeacherHistory=await Kore.GetTeacherHistory();
            // A false IsAuthed and a null Teacher both count as signed out. BuildRenderTree tests
            // Teacher again before it reads the name and admin flag.
            if(!Kore.IsAuthed || Kore.Teacher==null)
            {
                NavMan.NavigateTo("/");
                // Clearing IsOk stops BuildRenderTree from drawing the page body. Because this
                // method runs after every render, each later render repeats the redirect for as
                // long as the client reports no session.
                IsOk=false;
                return;
            }
            else if(firstRender){Gen_Day_Change(false);Sic_Day_Change(false);Sho_Day_Change(true);}
        }
		#region Vars
        /// <summary>
        /// Selected date for each modal: Gen for general, Sic for sick and Sho for short leave.
        /// Each holds midnight of a day, is bound to its modal's date input, and goes back to today
        /// after that modal's submit.
        /// </summary>
        private DateTime Gen_Day;
		private DateTime Sic_Day;
		private DateTime Sho_Day;
		/// <summary>
		/// Reason text for each modal, bound to its textarea. Each submit handler refuses a blank
		/// or whitespace-only value before any server call.
		/// </summary>
		private string Gen_Res;
		private string Sic_Res;
        private string Sho_Res;
        /// <summary>
        /// Chosen time option for each modal. For general and sick leave, O1 is sent as a full day
        /// and any other option as a half day. For short leave, O1 and O2 are sent as the two fixed
        /// slots and anything else as Other. Nothing here assigns a starting value.
        /// </summary>
        private SelOption Sho_T;
        private SelOption Sic_T;
        private SelOption Gen_T;
        /// <summary>
        /// Urgent flags for general and short leave only. When set, the form and the Submit button
        /// appear even though the checked day's quota is full, and the value is sent as IsUrgent.
        /// </summary>
        private bool Gen_Ur;
        private bool Sho_Ur;
		/// <summary>
		/// Multi-day mode flags for general and sick leave. In this mode the day-picker replaces
		/// the date input, time radios and booked warning, and the submit skips the single-day
		/// fetch.
		/// </summary>
		private bool Gen_Mul;
		private bool Sic_Mul;
        /// <summary>
        /// Quota results from the last GetInfo call. Each is true when the checked day still holds
        /// fewer leaves of that type than the client's per-day maximum.
        /// </summary>
        private bool CanReqGen;
		private bool CanReqSho;
        /// <summary>
        /// Booked flags from the last GetInfo call. Each is true when the signed-in teacher already
        /// holds leave of that type on the checked day. Every modal reads all three flags, so one
        /// booking blocks all three single-day forms.
        /// </summary>
        private bool IsGenB;
		private bool IsSicB;
		private bool IsShoB;
        /// <summary>
        /// Result text for each modal. A submit sets it, and the close, Cancel and Ok buttons set
        /// it back to empty, which brings the form back.
        /// </summary>
        private string GenMsg;
		private string SicMsg;
		private string ShoMsg;
        /// <summary>
        /// Days picked for a multi-day request. The same dictionary instance is handed to the
        /// day-picker as Para and sent as MultipleReqDay. It is cleared after each submit that gets
        /// past validation.
        /// </summary>
        private Dictionary<string,string> Gen_MultiReq;
		private Dictionary<string,string> Sic_MultiReq;
        /// <summary>
        /// Last check result reported by the day-picker. The submit handlers clear the day
        /// dictionaries but not this flag, so it keeps its last reported value until the picker
        /// reports again.
        /// </summary>
        private bool Gen_MultiOK;
        private bool Sic_MultiOK;
        /// <summary>
        /// Last message reported by the day-picker. It is read only when a multi-day submit is
        /// refused because the check did not pass.
        /// </summary>
        private string Gen_MultiMSG;
        private string Sic_MultiMSG;
        #endregion
        /// <summary>
        /// Booked types are reported in a fixed order: general, then sick, then short. The result
        /// is empty when none of the flags is set, which only happens outside the booked warning.
        /// </summary>
        private string BookedLeaveName()
        {
            // When more than one flag is set, the first one in that order decides the name. For
            // example, general plus short gives the general name.
            return IsGenB ? "සාමාන්\u200Dය" : (IsSicB ? "ලෙඩ" : (IsShoB ? "කෙටි" : ""));
        }
        /// <summary>
        /// Sequence numbers in this builder must stay fixed per source position, because the
        /// diffing compares them between renders. Inserted elements need new unused numbers rather
        /// than renumbering the existing ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // IsOk becomes false once the redirect has been issued, which stops the page body from
            // rendering while navigation happens.
            if (IsOk && Kore.Teacher != null)
            {
                // The bounds use the same two-digit date form as the bound value below.
                var minDay = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                // The upper bound is the same month and day one year ahead.
                var maxDay = DateTime.Now.AddYears(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                // Outer container for the whole page body. The first five closes after the
                // teacher's name end the heading box, column and title row, which leaves this
                // container open until the last two closes at the end of the body.
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "container-mobile");
                builder.AddAttribute(2, "style", "margin-top:20px");
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "row");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "col-12");
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "page-title-box d-flex align-items-center justify-content-between");
                builder.OpenElement(9, "center");
                builder.AddAttribute(10, "style", "width:100%");
                builder.AddMarkupContent(11, "<h1 class=\"mb-0 font-18\" style=\"width:100%\">Lakeside Academy Riverton</h1>\n                        ");
                builder.AddMarkupContent(12, "<h1 class=\"mb-0 font-18\" style=\"width:100%\">Teacher Leave Management System</h1>\n                        <br>\n                        ");
                builder.OpenElement(13, "h2");
                builder.AddAttribute(14, "class", "breadcrumb-item active mb-0 font-16");
                builder.AddAttribute(15, "style", "width:100%");
                // The name is added as text content, so it is encoded instead of being parsed as
                // markup.
                builder.AddContent(16, Kore.Teacher.Name);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(17, "\n        ");
                // The chart receives only the year history and a link to this month's requests.
                // Since the history can still be null here, the chart must accept a null Para on
                // the first render.
                builder.OpenComponent<LevChart>(18);
                builder.AddAttribute(19, "Para", TeacherHistory);
                // Year and month are joined with no separator. With month 3 the segment ends in
                // "3", and with month 11 it ends in "11".
                builder.AddAttribute(20, "ClickUrl", $"/LeaveReqs/my/{DateTime.Now.Year}{DateTime.Now.Month}/true");
                builder.CloseComponent();
                builder.AddMarkupContent(21, "\n        ");
                // This row holds the three leave cards, the optional admin card and the note card.
                // It is closed just before the container at the end of the body.
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "row");

                #region General leave
                // Every leave type uses the same layout: a column holding a card, whose body opens
                // a modal by its id, followed by the modal itself with header, body and footer.
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "col-lg-12");
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "card mb-10 border");
                // The card body carries data-toggle and data-target, so client-side script
                // reacting to those attributes opens the modal. No Blazor handler is involved, and
                // opening the modal does not run a Check.
                builder.AddMarkupContent(28, "<div class=\"card-body pb-0\" data-toggle=\"modal\" data-target=\"#dayModal\"><ul class=\"suggestions-lists\"><li class=\"d-flex justify-content-between mb-30 align-items-center\"><div class=\"d-flex align-items-center\"><div><img class=\"chat-img-2 mr-3\" src=\"img/shop-img/17.jpg\" alt></div>\n                                    <div class=\"media-support-info\"><h6 class=\"mb-1 font-15\">General Leave</h6>\n                                        <p class=\"mb-0 font-13\">සාමාන්\u200Dය නිවාඩු</p></div></div>\n                                <div class=\"media-support-amount\"><button class=\"btn btn-success\">Request</button></div></li></ul></div>\n                    ");
                // The id here must match the card body's data-target, and the labelledby value
                // must match the title element's id in the header markup.
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "modal fade");
                builder.AddAttribute(31, "id", "dayModal");
                builder.AddAttribute(32, "tabindex", "-1");
                builder.AddAttribute(33, "role", "dialog");
                builder.AddAttribute(34, "aria-labelledby", "dayModalLabel");
                builder.AddAttribute(35, "aria-hidden", "true");
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "modal-dialog");
                builder.AddAttribute(38, "role", "document");
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "modal-content");
                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "modal-header");
                builder.AddMarkupContent(43, "<h5 class=\"modal-title\" id=\"dayModalLabel\">Request General Leave</h5>\n                                    ");
                // The data-dismiss attribute lets the page script close the dialog, while the
                // onclick handler clears the result on the Blazor side. Both act on the same
                // click.
                builder.OpenElement(44, "button");
                builder.AddAttribute(45, "type", "button");
                builder.AddAttribute(46, "class", "close");
                builder.AddAttribute(47, "data-dismiss", "modal");
                builder.AddAttribute(48, "aria-label", "Close");
                // Clearing the result message on close makes the modal show the form again the
                // next time it is opened.
                builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { GenMsg = ""; }));
                builder.AddMarkupContent(50, "<span aria-hidden=\"true\">&times;</span>");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(51, "\n                                ");
                builder.OpenElement(52, "div");
                builder.AddAttribute(53, "class", "modal-body");
                // A non-blank GenMsg means a submission finished, and the body then shows only the
                // result instead of the form.
                if (String.IsNullOrWhiteSpace(GenMsg))
                {
                    // In multi-day mode the date input and Check button are replaced by the
                    // day-picker, so the booked and quota flags from any earlier Check do not
                    // steer this branch.
                    if (Gen_Mul)
                    {
                        builder.OpenElement(54, "div");
                        builder.AddAttribute(55, "class", "alert alert-dark");
                        builder.AddMarkupContent(56, "\n                                                උඹට නිවාඩු ලබා ගත යුතු දින හා එම දිනයට අදාළ වේලාවන් තෝරන්න...\n                                                ");
                        builder.OpenElement(57, "a");
                        builder.AddAttribute(58, "class", "btn btn-rounded btn-danger text-white mt-20");
                        builder.AddAttribute(59, "style", "width:100%");
                        // Leaving multi-day mode keeps the days already added in Gen_MultiReq.
                        // They are only cleared when a request is submitted.
                        builder.AddAttribute(60, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Gen_Mul = false; StateHasChanged(); }));
                        builder.AddContent(61, "Cancel Requesting Multiple Days");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(62, "\n                                            ");
                        // The picker receives the live dictionary instance, so any days it adds or
                        // removes are already in Gen_MultiReq when ReqGenaral reads it.
                        builder.OpenComponent<MultiSelDays>(63);
                        builder.AddAttribute(64, "Para", Gen_MultiReq);
                        // These are plain Action delegates rather than event callbacks, so the
                        // picker calling them updates the fields without rendering this page. The
                        // values take effect when the teacher presses Submit.
                        builder.AddAttribute(65, "CheckStateChanged", new Action<bool>(GenChkChanged));
                        builder.AddAttribute(66, "MsgChanged", new Action<string>(GenMsgChanged));
                        builder.CloseComponent();
                    }
                    else
                    {
                        // The single-day branch shows the instructions, the switch into multi-day
                        // mode and the date input with its Check button.
                        builder.AddMarkupContent(67, "<div class=\"alert alert-warning\">නිවාඩු ගැනීමට ඇති හැකියාව පරික්ෂා කිරීමට නිවාඩු ලබා ගැනීමට අවශ්\u200Dය දවස තෝරා 'Check' බොත්තම ඔබන්න...</div>\n                                            ");
                        builder.OpenElement(68, "div");
                        builder.AddAttribute(69, "class", "alert alert-dark");
                        builder.AddMarkupContent(70, "\n                                                ඔබට එක දිගට දවස් කිහිපයක් නිවාඩු ඉල්ලීමට අවශ්\u200Dය නම් පහත ඇති 'Request Multiple Days' බොත්තම ඔබන්න...\n                                                ");
                        builder.OpenElement(71, "a");
                        builder.AddAttribute(72, "class", "btn btn-rounded btn-info text-white mt-20");
                        builder.AddAttribute(73, "style", "width:100%");
                        // Entering multi-day mode turns off urgency, because the multi-day path
                        // does not depend on the single-day quota.
                        builder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Gen_Mul = true; Gen_Ur = false; StateHasChanged(); }));
                        builder.AddContent(75, "Request Multiple Days");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(76, "\n                                            ");
                        // The Check button sits in an input group ahead of the date field. Until
                        // Check is pressed, the quota and booked flags still describe whichever
                        // day was loaded last.
                        builder.OpenElement(77, "div");
                        builder.AddAttribute(78, "class", "form-group mb-3");
                        builder.AddMarkupContent(79, "<label>Date (දිනය)</label>\n                                                ");
                        builder.OpenElement(80, "div");
                        builder.AddAttribute(81, "class", "input-group");
                        builder.OpenElement(82, "div");
                        builder.AddAttribute(83, "class", "input-group-prepend");
                        builder.OpenElement(84, "button");
                        builder.AddAttribute(85, "class", "btn btn-success");
                        builder.AddAttribute(86, "type", "button");
                        // Check reloads the chosen day's quota and bookings. Changing the date
                        // input alone does not refresh them.
                        builder.AddAttribute(87, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Gen_Day_Change(true)));
                        builder.AddContent(88, "Check");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(89, "\n                                                    ");
                        // The min and max attributes only limit what the browser's date picker
                        // offers. The bound field itself is not range-checked anywhere in this
                        // component.
                        builder.OpenElement(90, "input");
                        builder.AddAttribute(91, "type", "date");
                        builder.AddAttribute(92, "class", "form-control");
                        builder.AddAttribute(93, "min", minDay);
                        builder.AddAttribute(94, "max", maxDay);
                        // The value uses the two-digit date form that a date input expects,
                        // independent of the browser culture.
                        builder.AddAttribute(95, "value", BindConverter.FormatValue(Gen_Day, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                        builder.AddAttribute(96, "onchange", EventCallback.Factory.CreateBinder(this, v => Gen_Day = v, Gen_Day, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                        // This ties the onchange binder to the value attribute, so the rendered
                        // value follows the bound field after each change.
                        builder.SetUpdatesAttributeName("value");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    // The booked warning takes precedence over the quota warning. It is hidden in
                    // multi-day mode because those flags describe only the last single day
                    // checked.
                    if ((IsGenB || IsSicB || IsShoB) && !Gen_Mul)
                    {
                        // The booked warning stands in place of the quota warning and the form, so
                        // a booked teacher sees only this notice and its link.
                        builder.OpenElement(97, "div");
                        builder.AddAttribute(98, "class", "alert alert-warning");
                        builder.AddMarkupContent(99, "\n                                                ඔබ කලින් '");
                        // The date shown is this modal's selected date, while the booking flags
                        // may come from a different day if another modal's Check ran last.
                        builder.AddContent(100, Gen_Day.ToShortDateString());
                        builder.AddMarkupContent(101, "' දිනට '");
                        // With the name chosen in fixed order, a teacher holding both general and
                        // short leave on the day is shown only the general name here.
                        builder.AddContent(102, BookedLeaveName());
                        builder.AddMarkupContent(103, "' නිවාඩුවක් ඉල්ලුම් කර ඇති හෙයින් ඔබට තවත් නිවාඩු ඉල්ලුම් කර නොහැක. ඉල්ලුම් කර නිවාඩුව වෙනස් කිරීම හෝ ඉවත් කිරීම සඳහා පහත බොත්තම ක්ලික් කරන්න...\n                                                ");
                        // The link is built from LeaveDay.Day, which comes from the last GetInfo
                        // call. That day can differ from Gen_Day when the date input changed after
                        // the last Check. The data-dismiss attribute closes the dialog on the same
                        // click that navigates.
                        builder.OpenElement(104, "a");
                        builder.AddAttribute(105, "class", "btn btn-rounded btn-info text-white mt-20");
                        builder.AddAttribute(106, "data-dismiss", "modal");
                        builder.AddAttribute(107, "aria-label", "Close");
                        builder.AddAttribute(108, "style", "width:100%");
                        // The general modal links with a trailing "true", while the sick and short
                        // modals pass "false".
                        builder.AddAttribute(109, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { NavMan.NavigateTo("/LeaveReqs/my/all/" + LeaveDay.Day + "/true"); }));
                        builder.AddContent(110, "View Request");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else if (!CanReqGen && !Gen_Ur && !Gen_Mul)
                    {
                        // Reached when the checked day's general quota is full, urgency is off and
                        // single-day mode is on. The Request button below sets Gen_Ur, which moves
                        // the next render to the form branch.
                        builder.AddMarkupContent(111, "<div class=\"alert alert-danger\">\n                                                    සමාවන්න... දැනටමත් ගුරුවරුන් දහ දෙනෙක් සාමාන්\u200Dය නිවාඩු ලබාගෙන ඇති හෙයින් ඔබට සාමාන්\u200Dය නිවාඩුවක් ලබා ගත නොහැක. එමනිසා ලෙඩ නිවාඩුවක් දමන්න. ගැටළුවක් ඇත්නම් පාසල් කළමනාකාරිත්වය සම්බන්ධ කරගන්න...\n                                                    <a class=\"btn btn-rounded btn-dark\" style=\"width:100%\">My Leave Requests</a></div>\n                                                ");
                        builder.OpenElement(112, "div");
                        builder.AddAttribute(113, "class", "alert alert-warning");
                        builder.AddMarkupContent(114, "\n                                                    ඔබට වැළැක්විය නොහැකි හේතුවක් නිසා නිවාඩු ලබා ගැනීමට අත්\u200Dයවශ්\u200Dයම නම් පහත 'Request' බොත්තම ක්ලික් කරන්න..\n                                                    ");
                        builder.OpenElement(115, "a");
                        builder.AddAttribute(116, "class", "btn btn-rounded btn-info text-white mt-20");
                        builder.AddAttribute(117, "style", "width:100%");
                        // The explicit StateHasChanged matches the other mode switches. The event
                        // callback created here also renders the component after the handler
                        // returns.
                        builder.AddAttribute(118, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Gen_Ur = true; StateHasChanged(); }));
                        builder.AddContent(119, "Request");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else
                    {
                        // The urgent notice is shown above the form only in single-day mode, since
                        // entering multi-day mode clears Gen_Ur.
                        if (Gen_Ur && !Gen_Mul)
                        {
                            builder.AddMarkupContent(120, "<div class=\"alert alert-danger\">ඔබ මේ නිවාඩුව ඉල්ලන්නේ හැරිය නොහැකි අත්\u200Dයවශ්\u200Dය කාරණාවක් නිසා තමාගේ නිවාඩු ඉල්ලීම ගැන නිවාඩු ඉල්ලීම පද්ධතිය භාර ගුරුවරයාට දුරකථන මාර්ගයෙන් දැනුවත් කරනවා නම් හොඳයි...</div>");
                        }
                        // Time and reason fields are skipped in multi-day mode because the
                        // day-picker collects per-day times. The reason area is still rendered.
                        if (!Gen_Mul)
                        {
                            // Two radios cover full day and half day. Which one is sent is decided
                            // in ReqGenaral from Gen_T.
                            builder.OpenElement(121, "div");
                            builder.AddAttribute(122, "class", "form-group mb-3");
                            builder.AddMarkupContent(123, "<label>Time (වේලාව)</label>\n                                                        ");
                            builder.OpenElement(124, "div");
                            builder.AddAttribute(125, "class", "custom-control custom-radio");
                            builder.OpenElement(126, "input");
                            builder.AddAttribute(127, "type", "radio");
                            builder.AddAttribute(128, "id", "customRadio1c");
                            // Both general radios share this name, so the browser keeps only one
                            // checked at a time. The ids differ per modal, so each label's for
                            // attribute targets its own input.
                            builder.AddAttribute(129, "name", "customRadiocas");
                            builder.AddAttribute(130, "class", "custom-control-input");
                            // The checked state is computed from Gen_T on every render, and the
                            // onclick handler sets Gen_T. The event callback then renders again,
                            // which keeps the radio and the field in step.
                            builder.AddAttribute(131, "checked", Gen_T == SelOption.O1);
                            builder.AddAttribute(132, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Gen_T = SelOption.O1; }));
                            builder.CloseElement();
                            builder.AddMarkupContent(133, "\n                                                            ");
                            builder.AddMarkupContent(134, "<label class=\"custom-control-label\" for=\"customRadio1c\">Full Day</label>");
                            builder.CloseElement();
                            builder.AddMarkupContent(135, "\n                                                        ");
                            builder.OpenElement(136, "div");
                            builder.AddAttribute(137, "class", "custom-control custom-radio");
                            builder.OpenElement(138, "input");
                            builder.AddAttribute(139, "type", "radio");
                            builder.AddAttribute(140, "id", "customRadio2c");
                            builder.AddAttribute(141, "name", "customRadiocas");
                            builder.AddAttribute(142, "class", "custom-control-input");
                            builder.AddAttribute(143, "checked", Gen_T == SelOption.O2);
                            builder.AddAttribute(144, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Gen_T = SelOption.O2; }));
                            builder.CloseElement();
                            builder.AddMarkupContent(145, "\n                                                            ");
                            builder.AddMarkupContent(146, "<label class=\"custom-control-label\" for=\"customRadio2c\">Half Day</label>");
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                        builder.OpenElement(147, "div");
                        builder.AddAttribute(148, "class", "form-group mb-3");
                        builder.AddMarkupContent(149, "<label for=\"reasonTextarea\">Reason (හේතුව)</label>\n                                                    ");
                        // The same reason area is shown in single-day and multi-day mode, because
                        // ReqGenaral requires a reason in both.
                        builder.OpenElement(150, "textarea");
                        builder.AddAttribute(151, "class", "form-control");
                        builder.AddAttribute(152, "id", "reasonTextarea");
                        builder.AddAttribute(153, "rows", "4");
                        // The textarea uses the default text binder, which updates Gen_Res on the
                        // change event, so the field is updated when the textarea loses focus
                        // after an edit and not on every keystroke.
                        builder.AddAttribute(154, "value", BindConverter.FormatValue(Gen_Res));
                        builder.AddAttribute(155, "onchange", EventCallback.Factory.CreateBinder(this, v => Gen_Res = v, Gen_Res));
                        builder.SetUpdatesAttributeName("value");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                else
                {
                    // The result view replaces the whole body, including the date input and the
                    // booked warning, until one of the closing buttons empties GenMsg.
                    builder.OpenElement(156, "div");
                    // Only the exact marker "1" is shown as success. Every other message is shown
                    // as an error.
                    builder.AddAttribute(157, "class", "alert alert-" + (GenMsg == "1" ? "success" : "danger"));
                    // Any text other than the marker is added as content, so an error message from
                    // ReqGenaral is shown encoded, exactly as it was built.
                    builder.AddContent(158, GenMsg == "1" ? "ඔබගේ නිවාඩු ඉල්ලීම සාර්ථකව සටහන් විණි. පද්ධතිය භාවිතා කළ ඔබට ස්තුතියි..." : GenMsg);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(159, "\n                                ");
                // The footer always has Cancel. The second button is either Submit or Ok,
                // depending on the result, the booked flags, multi-day mode and the quota.
                builder.OpenElement(160, "div");
                builder.AddAttribute(161, "class", "modal-footer");
                // Cancel both dismisses the dialog and clears GenMsg, so the next opening shows
                // the form. The values typed into the form are kept.
                builder.OpenElement(162, "button");
                builder.AddAttribute(163, "type", "button");
                builder.AddAttribute(164, "class", "btn btn-warning");
                builder.AddAttribute(165, "data-dismiss", "modal");
                builder.AddAttribute(166, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { GenMsg = ""; }));
                builder.AddContent(167, "Cancel");
                builder.CloseElement();
                // Submit appears when there is no result yet and no booking on the checked day, or
                // whenever multi-day mode is on. In multi-day mode the single-day booking flags
                // are ignored.
                if ((String.IsNullOrWhiteSpace(GenMsg) && !IsGenB && !IsSicB && !IsShoB) || Gen_Mul)
                {
                    // With a full quota and no urgent flag, the footer offers only Ok, so the
                    // submission cannot start from here.
                    if (CanReqGen || Gen_Ur || Gen_Mul)
                    {
                        // Submit in the general modal appears when the quota has room, urgency is
                        // set, or multi-day mode is on. The handler itself repeats these checks
                        // after fetching the day again.
                        builder.OpenElement(168, "button");
                        builder.AddAttribute(169, "type", "button");
                        builder.AddAttribute(170, "class", "btn btn-danger");
                        // ReqGenaral is async void and is passed as an Action, so the callback's
                        // automatic render happens at its first await. That is why the handler
                        // requests its own renders after the send finishes.
                        builder.AddAttribute(171, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReqGenaral));
                        builder.AddContent(172, "Submit");
                        builder.CloseElement();
                    }
                    else
                    {
                        // This Ok only closes the dialog. No request can be sent while the quota
                        // is full and urgency is off.
                        builder.OpenElement(173, "button");
                        builder.AddAttribute(174, "type", "button");
                        builder.AddAttribute(175, "class", "btn btn-success");
                        builder.AddAttribute(176, "data-dismiss", "modal");
                        builder.AddAttribute(177, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { GenMsg = ""; }));
                        builder.AddContent(178, "Ok");
                        builder.CloseElement();
                    }
                }
                else
                {
                    // After a result is set, or while the checked day is booked outside multi-day
                    // mode, Ok is the only way forward apart from Cancel.
                    builder.OpenElement(179, "button");
                    builder.AddAttribute(180, "type", "button");
                    builder.AddAttribute(181, "class", "btn btn-success");
                    builder.AddAttribute(182, "data-dismiss", "modal");
                    builder.AddAttribute(183, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { GenMsg = ""; }));
                    builder.AddContent(184, "Ok");
                    builder.CloseElement();
                }
                // These six closes end the footer, modal content, dialog, modal, card and column,
                // in that order.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                #endregion

                #region Sick leave
                builder.AddMarkupContent(185, "\n            ");
                // The sick section repeats the general layout, but its body has no quota warning
                // and no urgent option.
                builder.OpenElement(186, "div");
                builder.AddAttribute(187, "class", "col-lg-12");
                builder.OpenElement(188, "div");
                builder.AddAttribute(189, "class", "card mb-10 border");
                // The card targets sickModal, and the modal element below carries that same id.
                builder.AddMarkupContent(190, "<div class=\"card-body pb-0\" data-toggle=\"modal\" data-target=\"#sickModal\"><ul class=\"suggestions-lists\"><li class=\"d-flex justify-content-between mb-30 align-items-center\"><div class=\"d-flex align-items-center\"><div><img class=\"chat-img-2 mr-3\" src=\"img/shop-img/17.jpg\" alt></div>\n                                    <div class=\"media-support-info\"><h6 class=\"mb-1 font-15\">Sick Leave</h6>\n                                        <p class=\"mb-0 font-13\">ලෙඩ නිවාඩු</p></div></div>\n                                <div class=\"media-support-amount\"><button class=\"btn btn-success\">Request</button></div></li></ul></div>\n                    ");
                builder.OpenElement(191, "div");
                builder.AddAttribute(192, "class", "modal fade");
                builder.AddAttribute(193, "id", "sickModal");
                builder.AddAttribute(194, "tabindex", "-1");
                builder.AddAttribute(195, "role", "dialog");
                builder.AddAttribute(196, "aria-labelledby", "sickModalLabel");
                builder.AddAttribute(197, "aria-hidden", "true");
                builder.OpenElement(198, "div");
                builder.AddAttribute(199, "class", "modal-dialog");
                builder.AddAttribute(200, "role", "document");
                builder.OpenElement(201, "div");
                builder.AddAttribute(202, "class", "modal-content");
                builder.OpenElement(203, "div");
                builder.AddAttribute(204, "class", "modal-header");
                builder.AddMarkupContent(205, "<h5 class=\"modal-title\" id=\"sickModalLabel\">Request Sick Leave</h5>\n                                    ");
                builder.OpenElement(206, "button");
                builder.AddAttribute(207, "type", "button");
                builder.AddAttribute(208, "class", "close");
                builder.AddAttribute(209, "data-dismiss", "modal");
                builder.AddAttribute(210, "aria-label", "Close");
                // The close button clears SicMsg, which is the only way, together with Cancel and
                // Ok, that the sick form comes back after a result.
                builder.AddAttribute(211, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { SicMsg = ""; }));
                builder.AddMarkupContent(212, "<span aria-hidden=\"true\">&times;</span>");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(213, "\n                                ");
                builder.OpenElement(214, "div");
                builder.AddAttribute(215, "class", "modal-body");
                // A blank SicMsg shows the form. Because ReqSick does not empty SicMsg when it
                // starts, an earlier result stays on screen until one of the closing buttons
                // clears it.
                if (String.IsNullOrWhiteSpace(SicMsg))
                {
                    if (Sic_Mul)
                    {
                        builder.OpenElement(216, "div");
                        builder.AddAttribute(217, "class", "alert alert-dark");
                        builder.AddMarkupContent(218, "\n                                                උඹට නිවාඩු ලබා ගත යුතු දින හා එම දිනයට අදාළ වේලාවන් තෝරන්න...\n                                                ");
                        builder.OpenElement(219, "a");
                        builder.AddAttribute(220, "class", "btn btn-rounded btn-danger text-white mt-20");
                        builder.AddAttribute(221, "style", "width:100%");
                        builder.AddAttribute(222, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Sic_Mul = false; StateHasChanged(); }));
                        builder.AddContent(223, "Cancel Requesting Multiple Days");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(224, "\n                                            ");
                        // The sick picker gets its own dictionary and callbacks, so general and
                        // sick day selections never mix.
                        builder.OpenComponent<MultiSelDays>(225);
                        builder.AddAttribute(226, "Para", Sic_MultiReq);
                        builder.AddAttribute(227, "CheckStateChanged", new Action<bool>(SicChkChanged));
                        builder.AddAttribute(228, "MsgChanged", new Action<string>(SicMsgChanged));
                        builder.CloseComponent();
                    }
                    else
                    {
                        // The sick single-day branch matches the general one, without the urgency
                        // reset when switching to multi-day mode.
                        builder.AddMarkupContent(229, "<div class=\"alert alert-warning\">නිවාඩු ගැනීමට ඇති හැකියාව පරික්ෂා කිරීමට නිවාඩු ලබා ගැනීමට අවශ්\u200Dය දවස තෝරා 'Check' බොත්තම ඔබන්න...</div>\n                                            ");
                        builder.OpenElement(230, "div");
                        builder.AddAttribute(231, "class", "alert alert-dark");
                        builder.AddMarkupContent(232, "\n                                                ඔබට එක දිගට දවස් කිහිපයක් නිවාඩු ඉල්ලීමට අවශ්\u200Dය නම් පහත ඇති 'Request Multiple Days' බොත්තම ඔබන්න...\n                                                ");
                        builder.OpenElement(233, "a");
                        builder.AddAttribute(234, "class", "btn btn-rounded btn-info text-white mt-20");
                        builder.AddAttribute(235, "style", "width:100%");
                        // Switching sick leave to multi-day mode leaves everything else unchanged,
                        // since sick leave has no urgency flag.
                        builder.AddAttribute(236, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Sic_Mul = true; StateHasChanged(); }));
                        builder.AddContent(237, "Request Multiple Days");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(238, "\n                                            ");
                        builder.OpenElement(239, "div");
                        builder.AddAttribute(240, "class", "form-group mb-3");
                        builder.AddMarkupContent(241, "<label>Date (දිනය)</label>\n                                                ");
                        builder.OpenElement(242, "div");
                        builder.AddAttribute(243, "class", "input-group");
                        builder.OpenElement(244, "div");
                        builder.AddAttribute(245, "class", "input-group-prepend");
                        builder.OpenElement(246, "button");
                        builder.AddAttribute(247, "class", "btn btn-success");
                        builder.AddAttribute(248, "type", "button");
                        // Check for sick leave loads Sic_Day into the shared LeaveDay and flags,
                        // which the other two modals also read afterwards.
                        builder.AddAttribute(249, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Sic_Day_Change(true)));
                        builder.AddContent(250, "Check");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(251, "\n                                                    ");
                        builder.OpenElement(252, "input");
                        builder.AddAttribute(253, "type", "date");
                        builder.AddAttribute(254, "class", "form-control");
                        builder.AddAttribute(255, "min", minDay);
                        builder.AddAttribute(256, "max", maxDay);
                        builder.AddAttribute(257, "value", BindConverter.FormatValue(Sic_Day, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                        builder.AddAttribute(258, "onchange", EventCallback.Factory.CreateBinder(this, v => Sic_Day = v, Sic_Day, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                        builder.SetUpdatesAttributeName("value");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    // As in the general modal, a booking of any type on the checked day blocks the
                    // sick form, and the warning is hidden in multi-day mode.
                    if ((IsGenB || IsSicB || IsShoB) && !Sic_Mul)
                    {
                        builder.OpenElement(259, "div");
                        builder.AddAttribute(260, "class", "alert alert-warning");
                        builder.AddMarkupContent(261, "\n                                                ඔබ කලින් '");
                        // The date shown is the sick modal's own selected date, formatted with the
                        // current culture's short date pattern.
                        builder.AddContent(262, Sic_Day.ToShortDateString());
                        builder.AddMarkupContent(263, "' දිනට '");
                        builder.AddContent(264, BookedLeaveName());
                        builder.AddMarkupContent(265, "' නිවාඩුවක් ඉල්ලුම් කර ඇති හෙයින් ඔබට තවත් නිවාඩු ඉල්ලුම් කර නොහැක. ඉල්ලුම් කර නිවාඩුව වෙනස් කිරීම හෝ ඉවත් කිරීම සඳහා පහත බොත්තම ක්ලික් කරන්න...\n                                                ");
                        builder.OpenElement(266, "a");
                        builder.AddAttribute(267, "class", "btn btn-rounded btn-info text-white mt-20");
                        builder.AddAttribute(268, "data-dismiss", "modal");
                        builder.AddAttribute(269, "aria-label", "Close");
                        builder.AddAttribute(270, "style", "width:100%");
                        // The link passes LeaveDay.Day from the last GetInfo call, with a trailing
                        // false, and the data-dismiss attribute closes the dialog on the same
                        // click.
                        builder.AddAttribute(271, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { NavMan.NavigateTo("/LeaveReqs/my/all/" + LeaveDay.Day + "/false"); }));
                        builder.AddContent(272, "View Request");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else
                    {
                        // With no booking on the checked day, the sick form is shown whatever
                        // either quota flag says.
                        if (!Sic_Mul)
                        {
                            builder.OpenElement(273, "div");
                            builder.AddAttribute(274, "class", "form-group mb-3");
                            builder.AddMarkupContent(275, "<label>Time (වේලාව)</label>\n                                                    ");
                            builder.OpenElement(276, "div");
                            builder.AddAttribute(277, "class", "custom-control custom-radio");
                            builder.OpenElement(278, "input");
                            builder.AddAttribute(279, "type", "radio");
                            // The sick radios use their own ids and group name, so they do not
                            // share a checked state with the general radios.
                            builder.AddAttribute(280, "id", "customRadio1s");
                            builder.AddAttribute(281, "name", "customRadioSic");
                            builder.AddAttribute(282, "class", "custom-control-input");
                            builder.AddAttribute(283, "checked", Sic_T == SelOption.O1);
                            builder.AddAttribute(284, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Sic_T = SelOption.O1; }));
                            builder.CloseElement();
                            builder.AddMarkupContent(285, "\n                                                        ");
                            builder.AddMarkupContent(286, "<label class=\"custom-control-label\" for=\"customRadio1s\">Full Day</label>");
                            builder.CloseElement();
                            builder.AddMarkupContent(287, "\n                                                    ");
                            builder.OpenElement(288, "div");
                            builder.AddAttribute(289, "class", "custom-control custom-radio");
                            builder.OpenElement(290, "input");
                            builder.AddAttribute(291, "type", "radio");
                            builder.AddAttribute(292, "id", "customRadio2s");
                            builder.AddAttribute(293, "name", "customRadioSic");
                            builder.AddAttribute(294, "class", "custom-control-input");
                            builder.AddAttribute(295, "checked", Sic_T == SelOption.O2);
                            builder.AddAttribute(296, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Sic_T = SelOption.O2; }));
                            builder.CloseElement();
                            builder.AddMarkupContent(297, "\n                                                        ");
                            builder.AddMarkupContent(298, "<label class=\"custom-control-label\" for=\"customRadio2s\">Half Day</label>");
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                        builder.OpenElement(299, "div");
                        builder.AddAttribute(300, "class", "form-group mb-3");
                        builder.AddMarkupContent(301, "<label for=\"reasonTextarea\">Reason (හේතුව)</label>\n                                                ");
                        builder.OpenElement(302, "textarea");
                        builder.AddAttribute(303, "class", "form-control");
                        builder.AddAttribute(304, "id", "reasonTextarea");
                        builder.AddAttribute(305, "rows", "4");
                        // The sick reason is bound the same way as the general one, updating
                        // Sic_Res on change.
                        builder.AddAttribute(306, "value", BindConverter.FormatValue(Sic_Res));
                        builder.AddAttribute(307, "onchange", EventCallback.Factory.CreateBinder(this, v => Sic_Res = v, Sic_Res));
                        builder.SetUpdatesAttributeName("value");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                else
                {
                    builder.OpenElement(308, "div");
                    // Only the marker "1" gets the success style. Error codes from ReqSick use the
                    // danger style.
                    builder.AddAttribute(309, "class", "alert alert-" + (SicMsg == "1" ? "success" : "danger"));
                    builder.AddContent(310, SicMsg == "1" ? "ඔබගේ නිවාඩු ඉල්ලීම සාර්ථකව සටහන් විණි. පද්ධතිය භාවිතා කළ ඔබට ස්තුතියි..." : SicMsg);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(311, "\n                                ");
                builder.OpenElement(312, "div");
                builder.AddAttribute(313, "class", "modal-footer");
                builder.OpenElement(314, "button");
                builder.AddAttribute(315, "type", "button");
                builder.AddAttribute(316, "class", "btn btn-warning");
                builder.AddAttribute(317, "data-dismiss", "modal");
                builder.AddAttribute(318, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { SicMsg = ""; }));
                builder.AddContent(319, "Cancel");
                builder.CloseElement();
                // The sick footer has no quota branch. Submit shows whenever no result is pending
                // and no booking exists, or in multi-day mode.
                if ((String.IsNullOrWhiteSpace(SicMsg) && !IsGenB && !IsSicB && !IsShoB) || Sic_Mul)
                {
                    // The sick Submit has no quota or urgent branch. ReqSick still fetches the day
                    // again and sends nothing if the teacher is already booked on it.
                    builder.OpenElement(320, "button");
                    builder.AddAttribute(321, "type", "button");
                    builder.AddAttribute(322, "class", "btn btn-danger");
                    builder.AddAttribute(323, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReqSick));
                    builder.AddContent(324, "Submit");
                    builder.CloseElement();
                }
                else
                {
                    // Ok replaces Submit once SicMsg holds a result or any booked flag is set
                    // outside multi-day mode.
                    builder.OpenElement(325, "button");
                    builder.AddAttribute(326, "type", "button");
                    builder.AddAttribute(327, "class", "btn btn-success");
                    builder.AddAttribute(328, "data-dismiss", "modal");
                    builder.AddAttribute(329, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { SicMsg = ""; }));
                    builder.AddContent(330, "Ok");
                    builder.CloseElement();
                }
                // These closes end the sick footer, modal content, dialog, modal, card and column.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                #endregion

                #region Short leave
                builder.AddMarkupContent(331, "\n            ");
                // The short section keeps the same layout. Its card uses a larger bottom margin
                // class than the two cards above it.
                builder.OpenElement(332, "div");
                builder.AddAttribute(333, "class", "col-lg-12");
                builder.OpenElement(334, "div");
                builder.AddAttribute(335, "class", "card mb-20 border");
                // The card targets shortModal, which matches the id of the modal below.
                builder.AddMarkupContent(336, "<div class=\"card-body pb-0\" data-toggle=\"modal\" data-target=\"#shortModal\"><ul class=\"suggestions-lists\"><li class=\"d-flex justify-content-between mb-30 align-items-center\"><div class=\"d-flex align-items-center\"><div><img class=\"chat-img-2 mr-3\" src=\"img/shop-img/17.jpg\" alt></div>\n                                    <div class=\"media-support-info\"><h6 class=\"mb-1 font-15\">Short Leave</h6>\n                                        <p class=\"mb-0 font-13\">කෙටි නිවාඩු</p></div></div>\n                                <div class=\"media-support-amount\"><button class=\"btn btn-success\">Request</button></div></li></ul></div>\n                    ");
                builder.OpenElement(337, "div");
                builder.AddAttribute(338, "class", "modal fade");
                builder.AddAttribute(339, "id", "shortModal");
                builder.AddAttribute(340, "tabindex", "-1");
                builder.AddAttribute(341, "role", "dialog");
                builder.AddAttribute(342, "aria-labelledby", "shortModalLabel");
                builder.AddAttribute(343, "aria-hidden", "true");
                builder.OpenElement(344, "div");
                builder.AddAttribute(345, "class", "modal-dialog");
                builder.AddAttribute(346, "role", "document");
                builder.OpenElement(347, "div");
                builder.AddAttribute(348, "class", "modal-content");
                builder.OpenElement(349, "div");
                builder.AddAttribute(350, "class", "modal-header");
                builder.AddMarkupContent(351, "<h5 class=\"modal-title\" id=\"shortModalLabel\">Reqest Short Leave</h5>\n                                    ");
                builder.OpenElement(352, "button");
                builder.AddAttribute(353, "type", "button");
                builder.AddAttribute(354, "class", "close");
                builder.AddAttribute(355, "data-dismiss", "modal");
                builder.AddAttribute(356, "aria-label", "Close");
                // Closing the short modal clears ShoMsg so the next opening shows the form again.
                builder.AddAttribute(357, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShoMsg = ""; }));
                builder.AddMarkupContent(358, "<span aria-hidden=\"true\">&times;</span>");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(359, "\n                                ");
                builder.OpenElement(360, "div");
                builder.AddAttribute(361, "class", "modal-body");
                // The short modal has no multi-day mode, so the date picker and Check are always
                // shown while no result is pending.
                if (String.IsNullOrWhiteSpace(ShoMsg))
                {
                    // Outside a result, the short body always shows the instructions and the date
                    // input. The booked, quota or form part follows after them.
                    builder.AddMarkupContent(362, "<div class=\"alert alert-warning\">නිවාඩු ගැනීමට ඇති හැකියාව පරික්ෂා කිරීමට නිවාඩු ලබා ගැනීමට අවශ්\u200Dය දවස තෝරා 'Check' බොත්තම ඔබන්න...</div>\n                                        ");
                    builder.OpenElement(363, "div");
                    builder.AddAttribute(364, "class", "form-group mb-3");
                    builder.AddMarkupContent(365, "<label>Date (දිනය)</label>\n                                            ");
                    builder.OpenElement(366, "div");
                    builder.AddAttribute(367, "class", "input-group");
                    builder.OpenElement(368, "div");
                    builder.AddAttribute(369, "class", "input-group-prepend");
                    builder.OpenElement(370, "button");
                    builder.AddAttribute(371, "class", "btn btn-success");
                    builder.AddAttribute(372, "type", "button");
                    builder.AddAttribute(373, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Sho_Day_Change(true)));
                    builder.AddContent(374, "Check");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(375, "\n                                                ");
                    builder.OpenElement(376, "input");
                    builder.AddAttribute(377, "type", "date");
                    builder.AddAttribute(378, "class", "form-control");
                    builder.AddAttribute(379, "min", minDay);
                    builder.AddAttribute(380, "max", maxDay);
                    builder.AddAttribute(381, "value", BindConverter.FormatValue(Sho_Day, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    builder.AddAttribute(382, "onchange", EventCallback.Factory.CreateBinder(this, v => Sho_Day = v, Sho_Day, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    builder.SetUpdatesAttributeName("value");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    // In the short modal there is no multi-day condition, so any booked flag shows
                    // this warning.
                    if (IsGenB || IsSicB || IsShoB)
                    {
                        builder.OpenElement(383, "div");
                        builder.AddAttribute(384, "class", "alert alert-warning");
                        builder.AddMarkupContent(385, "\n                                                ඔබ කලින් '");
                        builder.AddContent(386, Sho_Day.ToShortDateString());
                        builder.AddMarkupContent(387, "' දිනට '");
                        builder.AddContent(388, BookedLeaveName());
                        builder.AddMarkupContent(389, "' නිවාඩුවක් ඉල්ලුම් කර ඇති හෙයින් ඔබට තවත් නිවාඩු ඉල්ලුම් කර නොහැක. ඉල්ලුම් කර නිවාඩුව වෙනස් කිරීම හෝ ඉවත් කිරීම සඳහා පහත බොත්තම ක්ලික් කරන්න...\n                                                ");
                        builder.OpenElement(390, "a");
                        builder.AddAttribute(391, "class", "btn btn-rounded btn-info text-white mt-20");
                        builder.AddAttribute(392, "data-dismiss", "modal");
                        builder.AddAttribute(393, "aria-label", "Close");
                        builder.AddAttribute(394, "style", "width:100%");
                        // Like the sick link, this passes LeaveDay.Day with a trailing false.
                        builder.AddAttribute(395, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { NavMan.NavigateTo("/LeaveReqs/my/all/" + LeaveDay.Day + "/false"); }));
                        builder.AddContent(396, "View Request");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else if (!CanReqSho && !Sho_Ur)
                    {
                        // Reached when the short quota for the checked day is full and urgency is
                        // off. The button below sets Sho_Ur, which moves the next render to the
                        // form branch.
                        builder.AddMarkupContent(397, "<div class=\"alert alert-danger\">සමාවන්න... දැනටමත් ගුරුවරුන් හයදෙනෙක් නිවාඩු ඉල්ලා ඇති හෙයින් නිවාඩු ලබාදීමට නොහැකිය. ඔබට ගැටළුවක් ඇත්නම් කරුණාකර පාසල් කළමනාකාරිත්වයේ සම්බන්ධ කරගන්න...</div>\n                                                ");
                        builder.OpenElement(398, "div");
                        builder.AddAttribute(399, "class", "alert alert-warning");
                        builder.AddMarkupContent(400, "\n                                                    ඔබට වැළැක්විය නොහැකි හේතුවක් නිසා නිවාඩු ලබා ගැනීමට අත්\u200Dයවශ්\u200Dයම නම් පහත 'Request' බොත්තම ක්ලික් කරන්න..\n                                                    ");
                        builder.OpenElement(401, "a");
                        builder.AddAttribute(402, "class", "btn btn-rounded btn-info text-white mt-20");
                        builder.AddAttribute(403, "style", "width:100%");
                        // Setting Sho_Ur also lets the footer show Submit instead of Ok on the
                        // next render.
                        builder.AddAttribute(404, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Sho_Ur = true; StateHasChanged(); }));
                        builder.AddContent(405, "Request");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else
                    {
                        // The urgent notice is shown only while Sho_Ur is set, and ReqShort clears
                        // it after each attempt that gets past the reason check.
                        if (Sho_Ur)
                        {
                            builder.AddMarkupContent(406, "<div class=\"alert alert-danger\">ඔබ මේ නිවාඩුව ඉල්ලන්නේ හැරිය නොහැකි අත්\u200Dයවශ්\u200Dය කාරණාවක් නිසා තමාගේ නිවාඩු ඉල්ලීම ගැන නිවාඩු ඉල්ලීම පද්ධතිය භාර ගුරුවරයාට දුරකථන මාර්ගයෙන් දැනුවත් කරනවා නම් හොඳයි...</div>");
                        }
                        builder.OpenElement(407, "div");
                        builder.AddAttribute(408, "class", "form-group mb-3");
                        builder.AddMarkupContent(409, "<label>Time (වේලාව)</label>\n                                                    ");
                        builder.OpenElement(410, "div");
                        builder.AddAttribute(411, "class", "custom-control custom-radio");
                        // Three radios share one group name. O1 and O2 stand for the two fixed
                        // slots, and O3 is sent as Other by ReqShort.
                        builder.OpenElement(412, "input");
                        builder.AddAttribute(413, "type", "radio");
                        builder.AddAttribute(414, "id", "customRadio1");
                        builder.AddAttribute(415, "name", "customRadio");
                        builder.AddAttribute(416, "class", "custom-control-input");
                        builder.AddAttribute(417, "checked", Sho_T == SelOption.O1);
                        builder.AddAttribute(418, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Sho_T = SelOption.O1; }));
                        builder.CloseElement();
                        builder.AddMarkupContent(419, "\n                                                        ");
                        builder.AddMarkupContent(420, "<label class=\"custom-control-label\" for=\"customRadio1\">7.30 A.M - 8.30 A.M</label>");
                        builder.CloseElement();
                        builder.AddMarkupContent(421, "\n                                                    ");
                        builder.OpenElement(422, "div");
                        builder.AddAttribute(423, "class", "custom-control custom-radio");
                        builder.OpenElement(424, "input");
                        builder.AddAttribute(425, "type", "radio");
                        builder.AddAttribute(426, "id", "customRadio2");
                        builder.AddAttribute(427, "name", "customRadio");
                        builder.AddAttribute(428, "class", "custom-control-input");
                        builder.AddAttribute(429, "checked", Sho_T == SelOption.O2);
                        builder.AddAttribute(430, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Sho_T = SelOption.O2; }));
                        builder.CloseElement();
                        builder.AddMarkupContent(431, "\n                                                        ");
                        builder.AddMarkupContent(432, "<label class=\"custom-control-label\" for=\"customRadio2\">12.30 P.M - 1.30 P.M</label>");
                        builder.CloseElement();
                        builder.AddMarkupContent(433, "\n                                                    ");
                        builder.OpenElement(434, "div");
                        builder.AddAttribute(435, "class", "custom-control custom-radio");
                        builder.OpenElement(436, "input");
                        builder.AddAttribute(437, "type", "radio");
                        builder.AddAttribute(438, "id", "customRadio3");
                        builder.AddAttribute(439, "name", "customRadio");
                        builder.AddAttribute(440, "class", "custom-control-input");
                        builder.AddAttribute(441, "checked", Sho_T == SelOption.O3);
                        builder.AddAttribute(442, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Sho_T = SelOption.O3; }));
                        builder.CloseElement();
                        builder.AddMarkupContent(443, "\n                                                        ");
                        // The third option has no time field of its own. Only the word Other is
                        // sent, so any detail has to go in the reason.
                        builder.AddMarkupContent(444, "<label class=\"custom-control-label\" for=\"customRadio3\">Other Time</label>");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(445, "\n                                                ");
                        builder.OpenElement(446, "div");
                        builder.AddAttribute(447, "class", "form-group mb-3");
                        builder.AddMarkupContent(448, "<label for=\"reasonTextarea\">Reason (හේතුව)</label>\n                                                    ");
                        builder.OpenElement(449, "textarea");
                        builder.AddAttribute(450, "class", "form-control");
                        builder.AddAttribute(451, "id", "reasonTextarea");
                        builder.AddAttribute(452, "rows", "4");
                        builder.AddAttribute(453, "value", BindConverter.FormatValue(Sho_Res));
                        // The short reason updates Sho_Res on change, like the other two modals.
                        builder.AddAttribute(454, "onchange", EventCallback.Factory.CreateBinder(this, v => Sho_Res = v, Sho_Res));
                        builder.SetUpdatesAttributeName("value");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                else
                {
                    builder.OpenElement(455, "div");
                    // Code 1 rejections and other errors both use the danger style, since only the
                    // marker "1" counts as success.
                    builder.AddAttribute(456, "class", "alert alert-" + (ShoMsg == "1" ? "success" : "danger"));
                    builder.AddContent(457, ShoMsg == "1" ? "ඔබගේ නිවාඩු ඉල්ලීම සාර්ථකව සටහන් විණි. පද්ධතිය භාවිතා කළ ඔබට ස්තුතියි..." : ShoMsg);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(458, "\n                                ");
                builder.OpenElement(459, "div");
                builder.AddAttribute(460, "class", "modal-footer");
                // The Cancel attributes use a higher range of sequence numbers than the Submit and
                // Ok buttons that follow. This keeps the frames stable as long as each number
                // stays tied to its source position.
                builder.OpenElement(461, "button");
                builder.AddAttribute(482, "type", "button");
                builder.AddAttribute(483, "class", "btn btn-warning");
                builder.AddAttribute(484, "data-dismiss", "modal");
                builder.AddAttribute(485, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShoMsg = ""; }));
                builder.AddContent(486, "Cancel");
                builder.CloseElement();
                // The short footer follows the general footer without the multi-day case. Submit
                // needs no result, no booking, and either free quota or the urgent flag.
                if (String.IsNullOrWhiteSpace(ShoMsg) && !IsGenB && !IsSicB && !IsShoB)
                {
                    // A full quota without urgency gives only Ok. ReqShort repeats the quota test
                    // after fetching the day again.
                    if (CanReqSho || Sho_Ur)
                    {
                        builder.OpenElement(462, "button");
                        builder.AddAttribute(463, "type", "button");
                        builder.AddAttribute(464, "class", "btn btn-danger");
                        builder.AddAttribute(465, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReqShort));
                        builder.AddContent(466, "Submit");
                        builder.CloseElement();
                    }
                    else
                    {
                        // This Ok only closes the dialog and clears ShoMsg.
                        builder.OpenElement(467, "button");
                        builder.AddAttribute(468, "type", "button");
                        builder.AddAttribute(469, "class", "btn btn-success");
                        builder.AddAttribute(470, "data-dismiss", "modal");
                        builder.AddAttribute(471, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShoMsg = ""; }));
                        builder.AddContent(472, "Ok");
                        builder.CloseElement();
                    }
                }
                else
                {
                    builder.OpenElement(473, "button");
                    builder.AddAttribute(474, "type", "button");
                    builder.AddAttribute(475, "class", "btn btn-success");
                    builder.AddAttribute(476, "data-dismiss", "modal");
                    builder.AddAttribute(477, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShoMsg = ""; }));
                    builder.AddContent(478, "Ok");
                    builder.CloseElement();
                }
                // These closes end the short footer, modal content, dialog, modal, card and
                // column.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                #endregion

                // The admin links are only rendered for teachers flagged as admin.
                if (Kore.Teacher.Admin)
                {
                    // The admin card uses plain anchors with href, so the browser's normal link
                    // handling does the navigation. The buttons inside the anchors have no
                    // handlers of their own.
                    builder.AddMarkupContent(479, "<div class=\"col-lg-12\"><div class=\"card mb-20 border\"><div class=\"card-body pb-0\"><div class=\"card-header border-none bg-transparent d-flex align-items-center justify-content-between p-0 mb-30\"><div class=\"widgets-card-title\"><h5 class=\"card-title mb-0\">&diams; Admin</h5></div></div>\n                            <ul class=\"suggestions-lists\"><a class=\"d-flex justify-content-between mb-30 align-items-center\" href=\"/Requests\"><div class=\"d-flex align-items-center\"><div><img class=\"chat-img-2 mr-3\" src=\"img/shop-img/17.jpg\" alt></div>\n                                        <div class=\"media-support-info\"><h6 class=\"mb-1 font-15\">Manage Leave Requests</h6>\n                                            <p class=\"mb-0 font-13\">නිවාඩු ඉල්ලුම් පත්\u200Dර විශ්ලේෂණය</p></div></div>\n                                    <div class=\"media-support-amount\"><button class=\"btn btn-primary\">Go</button></div></a>\n                                <a class=\"d-flex justify-content-between mb-30 align-items-center\" href=\"/Teachers\"><div class=\"d-flex align-items-center\"><div><img class=\"chat-img-2 mr-3\" src=\"img/shop-img/17.jpg\" alt></div>\n                                        <div class=\"media-support-info\"><h6 class=\"mb-1 font-15\">Manage Teachers</h6>\n                                            <p class=\"mb-0 font-13\">ගුරුවරු කළමනාකරණය</p></div></div>\n                                    <div class=\"media-support-amount\"><button class=\"btn btn-primary\">Go</button></div></a></ul></div></div></div>");
                }
                // The note card is static markup shown to every signed-in teacher, admin or not.
                builder.AddMarkupContent(480, "<div class=\"col-lg-12\"><div class=\"card mb-20 border\"><div class=\"card-body pb-0\"><div class=\"card-header border-none bg-transparent d-flex align-items-center justify-content-between p-0 mb-30\"><div class=\"widgets-card-title\"><h5 class=\"card-title mb-0\">* Note</h5></div></div>\n                        <div class=\"alert alert-success\">එක් දවසක් සඳහා <a class=\"alert-link\">General Leave</a> දහයක් ද <a class=\"alert-link\">Short Leave</a> හයක් පමණක් පද්ධතියෙන් අනුමත කරයි.</div>\n                        <div class=\"alert alert-success\">යම්කිසි හදිසි අවශ්\u200Dයතාවයක් ඇත්නම් පාසල් කළමනාකාරීත්වය සම්බන්ධ කරගන්න.</div></div></div></div>");
                // The first close ends the row opened before the leave cards, and the second ends
                // the outer container.
                builder.CloseElement();
                builder.CloseElement();
            }
            // The loading overlay sits outside the main check, so it also shows while the page is
            // not authorised.
            if (Kore.IsLoading)
            {
                // Sequence 481 belongs only to the overlay, so its frame keeps the same number
                // whether or not the page body was drawn.
                builder.OpenComponent<LoadingView>(481);
                builder.CloseComponent();
            }
        }
        /// <summary>
        /// The stored token is offered to the client first. Only when it is not accepted is the
        /// client's current session written back to web storage under the same key, so the next
        /// load can reuse it.
        /// </summary>
        private async Task AuthKore()
        {
            // The same key is used for reading and writing, so a token saved here is the one read
            // back on the next call.
            var ck=await JSRuntime.InvokeAsync<string>("GetWebStore","ut");
            if(!Kore.UseSession(ck))
            {await JSRuntime.InvokeVoidAsync("SetWebStore","ut",Kore.GetSessionEJSON());}
        }
        /// <summary>
        /// Day data from the last GetInfo call, shared by all three modals. Its Day value builds
        /// the View Request links, and its three lists feed the quota and booking tests.
        /// </summary>
        private LeaveDay LeaveDay;
        /// <summary>
        /// Loads one day's leave data and recomputes the two quota flags and three booked flags
        /// from it. It turns the overlay on before the fetch and off at the end without rendering,
        /// so each caller decides whether to render afterwards.
        /// </summary>
        private async Task GetInfo(DateTime dte)
        {
            // The three booked flags are cleared before the fetch so a day with no bookings never
            // keeps the flags from a previously checked day. All three modals share these flags
            // and LeaveDay, so whichever day was checked last decides what every modal shows.
            IsGenB=false;IsSicB=false;IsShoB=false;
            // The loading flag is raised and a render requested before the network call, so the
            // overlay appears during the fetch.
            Kore.IsLoading=true;StateHasChanged();
            // The day is sent as year-month-day text. Only res.Val is read, and the response's
            // success flag and code are not consulted.
            var res=await Kore.GetLeave(dte.ToString("yyyy-MM-dd"));
            LeaveDay=res.Val;
            // A missing result is replaced by an empty LeaveDay, so the count and membership
            // checks below always see a day object rather than null.
            if(LeaveDay==null)
                LeaveDay=new LeaveDay();
            // Each quota flag is reset to false before its test, so room found on an earlier day
            // never carries over to this one.
            CanReqGen=false;
            // The general quota is "strictly fewer than the maximum". With a maximum of 10, a day
            // holding 9 general leaves still allows a request, and a day holding 10 does not.
            if(LeaveDay.GenaralLeaves.Count < Kore.MaxGenaralLeavesPerDay) CanReqGen=true;
            // A teacher is "booked" for a type when their ID appears in that type's list for the
            // day. Any one of the three flags blocks all three single-day forms.
            if(LeaveDay.GenaralLeaves.Select(i=>i.TeacherID).Contains(Kore.Teacher.ID))
            {IsGenB=true;}
            // Sick leave gets a booked test but no count test, which matches the sick footer
            // having no quota branch.
            if(LeaveDay.SickLeaves.Select(i=>i.TeacherID).Contains(Kore.Teacher.ID))
            {IsSicB=true;}
            CanReqSho=false;
            // The short quota uses the same strict test. With a maximum of 6, a day holding 5
            // short leaves allows a request and a day holding 6 does not.
            if(LeaveDay.ShortLeaves.Count < Kore.MaxShortLeavesPerDay) CanReqSho=true;
            if(LeaveDay.ShortLeaves.Select(i=>i.TeacherID).Contains(Kore.Teacher.ID))
            {IsShoB=true;}
            // Loading is turned off without a render. The caller's StateHasChanged, or the next
            // render, removes the overlay.
            Kore.IsLoading=false;
        }
        /// <summary>
        /// The flag lets the first-render loads skip their own render requests.
        /// </summary>
        private async void Gen_Day_Change(bool call=true){
            // The label and the date are written to standard output, which has no effect on the
            // page.
            Console.WriteLine("Gen Change");Console.WriteLine(Gen_Day);
            // The optional render comes only after the fetch finishes, so the modal shows the new
            // flags only when GetInfo has completed.
            await GetInfo(Gen_Day);
            if(call)StateHasChanged();
        }
        private async void Sic_Day_Change(bool call=true){
            // These three methods are async void, so the three first-render loads run without
            // waiting for one another. LeaveDay and the flags then end up holding whichever fetch
            // finished last, and only the short load requests a render.
            Console.WriteLine("Sic Change");Console.WriteLine(Sic_Day);
            await GetInfo(Sic_Day);
            if(call)StateHasChanged();
        }
        private async void Sho_Day_Change(bool call=true){
            Console.WriteLine("Sho Change");Console.WriteLine(Sho_Day);
            // Only this load passes true on the first render, so its render request shows whatever
            // the three fetches had completed by the time it finished.
            await GetInfo(Sho_Day);
            if(call)StateHasChanged();
        }
        /// <summary>
        /// Validates and sends a general leave request, then resets the form. The outcome is stored
        /// in GenMsg for the modal and also placed in Kore.MsgBox, so it appears both in the dialog
        /// and in the shared message box. Checks run in this order: reason, then multi-day day
        /// count and picker result, then a fresh day fetch for single-day requests.
        /// </summary>
        private async void ReqGenaral()
        {
            // Clearing GenMsg first makes the modal body show the form again instead of a previous
            // result while this submission runs.
            GenMsg="";
            // The reason is required for both single and multi-day requests. A blank or
            // whitespace-only reason stops the submission before any server call.
            if(String.IsNullOrWhiteSpace(Gen_Res))
            {Kore.MsgBox=new MessageBoxClass("Opps!","Please Enter Reason."){BgColor="warning"};return;}
            if(Gen_Mul)
            {
                // The null test comes before Count, so a missing dictionary and an empty one give
                // the same message.
                if(Gen_MultiReq==null || Gen_MultiReq.Count==0)
                {Kore.MsgBox=new MessageBoxClass("Opps!","Please Add Days."){BgColor="danger"};return;}
                // A multi-day request needs at least two days. A single selected day is pointed to
                // the single-day form instead.
                if(Gen_MultiReq.Count==1)
                {Kore.MsgBox=new MessageBoxClass("Warning!","Please Select More Than One Day Or Use Single Day Leave Request."){BgColor="warning"};return;}
                // The picker's last result is written to standard output before it is tested.
                Console.WriteLine(Gen_MultiOK);
                // Gen_MultiOK is set only through the day-picker's callback. Until its check
                // reports success, submission is refused. A message reported by the picker is
                // shown with a link to the teacher's requests, and without one the teacher is
                // asked to run the check.
                if(!Gen_MultiOK)
                {
                    // The My Requests button navigates to this month's requests using the same
                    // joined year and month link as the chart, and OK passes a null action.
                    if(!String.IsNullOrWhiteSpace(Gen_MultiMSG))
                    {Kore.MsgBox=new MessageBoxClass("Opps!",Gen_MultiMSG){BgColor="warning",Buttons=new Dictionary<string, (string Color, Action Call)>()
                        {{"My Requests",("success",()=>NavMan.NavigateTo($"/LeaveReqs/my/{DateTime.Now.Year}{DateTime.Now.Month}/true"))},
                        {"OK",("info",null)}}};
                        return;
                    }
                    else{Kore.MsgBox=new MessageBoxClass("Warning!","Please Click 'Check Added Days' Button To Check Leave Availibility."){BgColor="warning"};return;}
                }
            }
            // The day is fetched again just before submitting because other teachers may have
            // filled the quota or the teacher may have booked since the last Check. Multi-day
            // requests skip this, because their days were checked by the day-picker component.
            if(!Gen_Mul)await GetInfo(Gen_Day);
            // An empty branch means nothing is sent when the teacher already holds leave on the
            // chosen day. The form is still reset below.
            if((IsGenB || IsSicB || IsShoB) && !Gen_Mul)
            {}
            else if(CanReqGen || Gen_Ur || Gen_Mul)
            {
                // GetInfo has just turned the loading flag off, so it is raised again here and a
                // render requested so the overlay shows during the send.
                Kore.IsLoading=true;
                StateHasChanged();
                // A single-day request sends an empty day dictionary, so no days left over from an
                // abandoned multi-day selection travel with it.
                if(!Gen_Mul)Gen_MultiReq.Clear();
                // Day is always Gen_Day, even in multi-day mode, where the picked days travel in
                // MultipleReqDay. Type is the enum member's name as text, and TimeSpan maps O1 to
                // full day and any other option to half day.
                var res=await Kore.SetGenaralLeave(new LeaveInfo()
                {Day=Gen_Day.ToString("yyyy-MM-dd"),TeacherID=Kore.Teacher.ID,TeacherName=Kore.Teacher.Name
                ,Reason=Gen_Res,Type=LeaveInfoType.General.ToString(),TimeSpan=Gen_T==SelOption.O1?"Full Day":"Half Day",
                IsUrgent=Gen_Ur,IsMultiple=Gen_Mul,MultipleReqDay=Gen_MultiReq});
                // A failed send puts its message in both GenMsg and the message box, so the modal
                // switches to the result view showing the error.
                if(!res.Success)
                {
                    // Code 1 from the server is handled as its own rejection with a dedicated
                    // message in both the modal and the message box. Every other failing code is
                    // shown with its number.
                    if(res.Code==1)
                    {GenMsg="සමාවන්න... දසවන ගුරුවරයාත් නිවාඩු ලබාගෙන ඇති හෙයින් ඔබට සාමාන්‍ය නිවාඩුවක් ලබා ගත නොහැක. එමනිසා ලෙඩ නිවාඩුවක් දමන්න. ගැටළුවක් ඇත්නම් පාසල් කළමනාකාරිත්වය සම්බන්ධ කරගන්න...";
                    // The message box title and text differ slightly from the modal text set just
                    // above, and both are shown for the same code 1 rejection.
                    Kore.MsgBox=new MessageBoxClass("සමාවන්න!","දසවන ගුරුවරයාත් නිවාඩු ලබාගෙන ඇති හෙයින් ඔබට සාමාන්‍ය නිවාඩුවක් ලබා ගත නොහැක. එමනිසා ලෙඩ නිවාඩුවක් දමන්න. ගැටළුවක් ඇත්නම් පාසල් කළමනාකාරිත්වය සම්බන්ධ කරගන්න."){BgColor="warning"};}
                    else{GenMsg=$"Error occurred while requesting... Code : {res.Code}";Kore.MsgBox=new MessageBoxClass("Error!",$"Error occurred while requesting... Code : {res.Code}"){BgColor="danger"};}
                }
                else{GenMsg="1";Kore.MsgBox=new MessageBoxClass("Success!","ඔබගේ නිවාඩු ඉල්ලීම සාර්ථකව සටහන් විණි. පද්ධතිය භාවිතා කළ ඔබට ස්තුතියි."){BgColor="success"};}
            }
            // The form is reset after every path, including when nothing was sent because the day
            // was already booked. The date, reason, urgency, multi-day mode and selected days all
            // return to their defaults.
            Gen_Day=new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day);Gen_Res="";Gen_Ur=false;Gen_Mul=false;Gen_MultiReq.Clear();
            // The early returns above skip this reset. They finish before any await, so the
            // button's event callback still renders the page as soon as they return.
            Kore.IsLoading=false;
            StateHasChanged();
        }
        /// <summary>
        /// Follows the general flow without a quota test or urgent flag. A single day with no
        /// existing booking is sent as it is.
        /// </summary>
        private async void ReqSick()
        {
            if(String.IsNullOrWhiteSpace(Sic_Res))
            {Kore.MsgBox=new MessageBoxClass("Opps!","Please Enter Reason."){BgColor="warning"};return;}
            if(Sic_Mul)
            {
                // The same day-count and picker-result checks as the general path, applied to the
                // sick dictionary and the sick callbacks' fields.
                if(Sic_MultiReq==null || Sic_MultiReq.Count==0)
                {Kore.MsgBox=new MessageBoxClass("Opps!","Please Add Days."){BgColor="danger"};return;}
                if(Sic_MultiReq.Count==1)
                {Kore.MsgBox=new MessageBoxClass("Warning!","Please Select More Than One Day Or Use Single Day Leave Request."){BgColor="warning"};return;}
                Console.WriteLine(Sic_MultiOK);
                // A refused multi-day sick submit returns before the form is reset, so the picked
                // days and reason remain for another try.
                if(!Sic_MultiOK)
                {
                    if(!String.IsNullOrWhiteSpace(Sic_MultiMSG))
                    {Kore.MsgBox=new MessageBoxClass("Opps!",Sic_MultiMSG){BgColor="warning",Buttons=new Dictionary<string, (string Color, Action Call)>()
                        {{"My Requests",("success",()=>NavMan.NavigateTo($"/LeaveReqs/my/{DateTime.Now.Year}{DateTime.Now.Month}/true"))},
                        {"OK",("info",null)}}};
                        return;
                    }
                    else{Kore.MsgBox=new MessageBoxClass("Warning!","Please Click 'Check Added Days' Button To Check Leave Availibility."){BgColor="warning"};return;}
                }
            }
            // Sick leave has no daily quota and no urgent path. Apart from the reason and
            // multi-day checks, the only thing that stops a single-day sick request is an existing
            // booking on that day.
            if(!Sic_Mul)await GetInfo(Sic_Day);
            // A booked single day sends nothing, but the date, reason and day selection below are
            // still reset.
            if((IsGenB || IsSicB || IsShoB) && !Sic_Mul)
            {}
            else{
                // As in the general path, loading is raised again after GetInfo turned it off.
                Kore.IsLoading=true;
                StateHasChanged();
                // A single-day sick request is sent with an empty day dictionary, as for general
                // leave.
                if(!Sic_Mul)Sic_MultiReq.Clear();
                // IsUrgent is never set for sick leave, so it keeps the LeaveInfo default.
                // TimeSpan uses the same full-day and half-day mapping as general leave.
                var res=await Kore.SetSickLeave(new LeaveInfo()
                {Day=Sic_Day.ToString("yyyy-MM-dd"),TeacherID=Kore.Teacher.ID,TeacherName=Kore.Teacher.Name
                ,Reason=Sic_Res,Type=LeaveInfoType.Sick.ToString(),TimeSpan=Sic_T==SelOption.O1?"Full Day":"Half Day",
                IsMultiple=Sic_Mul,MultipleReqDay=Sic_MultiReq});
                // Every failure code, including 1, gets the generic message here. Only the general
                // and short paths handle code 1 separately.
                if(!res.Success)
                {
                    SicMsg=$"Error occurred while requesting... Code : {res.Code}";Kore.MsgBox=new MessageBoxClass("Error!",$"Error occurred while requesting... Code : {res.Code}"){BgColor="danger"};
                }
                else{SicMsg="1";Kore.MsgBox=new MessageBoxClass("Success!","ඔබගේ නිවාඩු ඉල්ලීම සාර්ථකව සටහන් විණි. පද්ධතිය භාවිතා කළ ඔබට ස්තුතියි."){BgColor="success"};}
            }
            // Unlike the general and short forms, SicMsg is not cleared at the start of ReqSick.
            // It is only overwritten once a request is actually sent.
            Sic_Day=new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day);Sic_Res="";Sic_MultiReq.Clear();Sic_Mul=false;
            // The sick reset clears multi-day mode and the picked days but keeps the selected time
            // option, like the short path.
            Kore.IsLoading=false;
            StateHasChanged();
        }
        /// <summary>
        /// Single-day flow for short leave. It mirrors the general path with three time options and
        /// without the multi-day fields.
        /// </summary>
        private async void ReqShort()
        {
            ShoMsg="";
            if(String.IsNullOrWhiteSpace(Sho_Res))
            {Kore.MsgBox=new MessageBoxClass("Opps!","Please Enter Reason."){BgColor="warning"};return;}
            // Short leave is always single-day, so the day is always re-fetched before the booking
            // and quota tests.
            await GetInfo(Sho_Day);
            // When the fetched day shows any existing booking for this teacher, nothing is sent,
            // and the form is reset below.
            if(IsGenB || IsSicB || IsShoB)
            {}
            else if(CanReqSho || Sho_Ur)
            {
                Kore.IsLoading=true;
                StateHasChanged();
                // O1 and O2 send the two fixed slot texts, and any other option, including O3,
                // sends Other. IsMultiple and MultipleReqDay are left unset.
                var res=await Kore.SetShortLeave(new LeaveInfo(){Day=Sho_Day.ToString("yyyy-MM-dd"),TeacherID=Kore.Teacher.ID,TeacherName=Kore.Teacher.Name,
                Reason=Sho_Res,Type=LeaveInfoType.Short.ToString(),TimeSpan=Sho_T==SelOption.O1?"7.30 A.M - 8.30 A.M":(Sho_T==SelOption.O2?"12.30 P.M - 1.30 P.M":"Other"),IsUrgent=Sho_Ur});
                if(!res.Success)
                {
                    // Code 1 is handled separately, as in the general path, with its own message
                    // in both the modal and the message box.
                    if(res.Code==1)
                    {ShoMsg="සමාවන්න... සයවන ගුරුවරයාත් නිවාඩු ලබාගෙන ඇති හෙයින් ඔබට කෙටි නිවාඩුවක් ලබා ගත නොහැක. එමනිසා ලෙඩ නිවාඩුවක් දමන්න. ගැටළුවක් ඇත්නම් පාසල් කළමනාකාරිත්වය සම්බන්ධ කරගන්න...";
                    Kore.MsgBox=new MessageBoxClass("සමාවන්න!","සයවන ගුරුවරයාත් නිවාඩු ලබාගෙන ඇති හෙයින් ඔබට කෙටි නිවාඩුවක් ලබා ගත නොහැක. එමනිසා ලෙඩ නිවාඩුවක් දමන්න. ගැටළුවක් ඇත්නම් පාසල් කළමනාකාරිත්වය සම්බන්ධ කරගන්න."){BgColor="warning"};}
                    else{ShoMsg=$"Error occurred while requesting... Code : {res.Code}";Kore.MsgBox=new MessageBoxClass("Error!",$"Error occurred while requesting... Code : {res.Code}"){BgColor="danger"};}
                }
                else{ShoMsg="1";Kore.MsgBox=new MessageBoxClass("Success!","ඔබගේ නිවාඩු ඉල්ලීම සාර්ථකව සටහන් විණි. පද්ධතිය භාවිතා කළ ඔබට ස්තුතියි."){BgColor="success"};}
            }
            // The short form resets the date, reason and urgency but keeps the selected time slot.
            Sho_Day=new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day);Sho_Res="";Sho_Ur=false;
            // As in the general path, early returns skip this, but the button's callback renders
            // after them because they end before any await.
            Kore.IsLoading=false;
            StateHasChanged();
        }
        /// <summary>
        /// These four callbacks are how the day-picker reports its check result and message back.
        /// The values stay as last reported until the picker calls again.
        /// </summary>
        private void GenChkChanged(bool v){Gen_MultiOK=v;}
        /// <summary>
        /// The message is stored exactly as given, including null or empty. Only the refusal branch
        /// of ReqGenaral reads it.
        /// </summary>
        private void GenMsgChanged(string v){Gen_MultiMSG=v;}
        /// <summary>
        /// The sick counterparts write fields that only ReqSick reads, so the general and sick
        /// picker results stay separate.
        /// </summary>
        private void SicChkChanged(bool v){Sic_MultiOK=v;}
        private void SicMsgChanged(string v){Sic_MultiMSG=v;}
    }
}

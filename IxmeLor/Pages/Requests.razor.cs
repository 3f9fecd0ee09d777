/*
 * Shows an admin page that loads the leave requests for a chosen day and lets the admin approve or
 * revoke them in batches. The View button calls GetInfo, which fetches a LeaveDay through Kore,
 * stores it, and rebuilds the Sel maps with one unticked entry per teacher for each leave type.
 * BuildRenderTree then draws an All table and three per-type tables from LeaveDay, and every row
 * checkbox writes its tick back into Sel. Accept and Decline read Sel, check each ticked leave's
 * approval state against LeaveDay, send the matching LeaveInfo list through Kore, and then reload.
 * Kore.IsLoading, held on the shared client object, drives the loading overlay during these calls.
 */
using System;
using System.Net.Http.Json;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Linq;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using IxmeLor.Pages.Controls;
using IxmeLor.Shared;

namespace IxmeLor.Pages
{
    /// <summary>
    /// Reached at /Requests; the body renders only while IsOk holds and a teacher is signed in, so
    /// non-admins see at most the loading overlay.
    /// </summary>
    [Route("/Requests")]
    public class Requests : ComponentBase
    {
        /// <summary>
        /// Shown alone in a table body when that table's count is zero; colspan 7 matches the seven
        /// header columns so the notice spans the whole table.
        /// </summary>
        private const string NoRequestsRow =
            "<tr><th colspan=\"7\"><div class=\"alert alert-info text-center\" style=\"margin-bottom:0px\">No Requests...</div></th></tr>";

        /// <summary>
        /// Header for the All tab: the seven column titles plus a search row whose input, id
        /// myInput, calls a page script named searchTable on every keyup.
        /// </summary>
        private const string AllHead =
            "<thead><tr class=\"text-center\"><th>#</th><th>ID</th><th>Name</th><th>Type</th><th>Reason</th><th>Period</th><th>Urgent</th></tr>" +
            "<tr><th colspan=\"7\"><div class=\"input-group\"><input type=\"text\" class=\"form-control\" id=\"myInput\" onkeyup=\"searchTable()\" placeholder=\"Search\" aria-label=\"Search\" aria-describedby=\"basic-addon2\">" +
            "<div class=\"input-group-append\"><button class=\"btn btn-info\" type=\"button\">Search</button></div></div></th></tr></thead>";

        /// <summary>
        /// Header for the three per-type tabs, with the same seven columns as AllHead but no search
        /// row.
        /// </summary>
        private const string TypeHead =
            "<thead><tr><th>#</th><th>ID</th><th>Name</th><th>Type</th><th>Reason</th><th>Period</th><th>Urgent</th></tr></thead>";

        /// <summary>
        /// Bootstrap tab links whose hrefs must match the pane ids passed to RenderTabPane (allr,
        /// genl, sickl, shortl); All is marked active to match the active class of its pane.
        /// </summary>
        private static readonly string[] TabLinks =
        {
            "<a href=\"#allr\" data-toggle=\"tab\" aria-expanded=\"false\" class=\"nav-link active\">All</a>",
            "<a href=\"#genl\" data-toggle=\"tab\" aria-expanded=\"true\" class=\"nav-link\">Genaral</a>",
            "<a href=\"#sickl\" data-toggle=\"tab\" aria-expanded=\"false\" class=\"nav-link\">Sick</a>",
            "<a href=\"#shortl\" data-toggle=\"tab\" aria-expanded=\"false\" class=\"nav-link\">Short</a>"
        };

        /// <summary>
        /// Builds the page by hand with fixed sequence numbers, so elements opened here must be
        /// closed in exactly the reverse order. The loading overlay is added after and outside the
        /// guarded block, so it can show even when the page body is hidden.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsOk && Kore.Teacher != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "container-mobile");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "col-lg-12");
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "card mb-30");
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "card-body pb-0");
                builder.AddAttribute(10, "style", "padding:0.5rem");

                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "card-header border-none bg-transparent d-flex align-items-center justify-content-between p-0 mb-30");
                builder.AddAttribute(13, "style", "margin-left:0.75rem");
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "widgets-card-title");
                builder.OpenElement(16, "h5");
                builder.AddAttribute(17, "class", "card-title mb-0");
                builder.AddContent(18, "♦ Leave Requests ");
                // SelDate stays at MinValue until a day has been loaded, so before the first View
                // the heading carries no date suffix.
                builder.AddContent(19, SelDate == DateTime.MinValue ? "" : $"(Year : {SelDate.Year} | Month : {SelDate.Month} | Day : {SelDate.Day})");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(20, "<div class=\"alert alert-dark\">නිවාඩු ඉල්ලීම් බැලීම සඳහා දවසක් තෝරන්න</div>");
                builder.AddMarkupContent(21, "<div class=\"alert alert-info\">ගුරුවරුන්ගේ නිවාඩු අනුමත කිරීම හෝ අනුමත නොකිරීම සඳහා නිවාඩු ඉල්ලීම් ම ඉදිරියේ ඇති කොටු ව සලකුණු කර පසු ඔබට දිස්වන මෙනුවේ ඇති 'Accept Request' බොත්තම නිවාඩුව අනුමත කිරීම සඳහා ද, අනුමත නොකිරීම සඳහා 'Decline Request' බොත්තම ද ඔබන්න.</div>");

                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "form-group mb-3");
                builder.AddMarkupContent(24, "<label>Date (දිනය)</label>");
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "input-group");
                builder.OpenElement(27, "input");
                builder.AddAttribute(28, "type", "date");
                builder.AddAttribute(29, "class", "form-control");
                // Two-way binding to Day in invariant yyyy-MM-dd form: the value attribute shows
                // Day and the onchange binder parses the picked date back into it. Changing the
                // date alone loads nothing; only the View button does.
                builder.AddAttribute(30, "value", BindConverter.FormatValue(Day, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                builder.AddAttribute(31, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime value) => Day = value, Day, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                // Tells the renderer that the browser itself changes the value attribute, so its
                // next diff compares against what the user picked rather than the stale rendered
                // value.
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "input-group-append");
                builder.OpenElement(34, "button");
                builder.AddAttribute(35, "class", "btn btn-primary");
                builder.AddAttribute(36, "type", "button");
                // Day_Change loads requests for whatever Day holds at the moment of the click.
                builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Day_Change));
                builder.AddContent(38, "View");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(39, "ul");
                builder.AddAttribute(40, "class", "nav nav-tabs nav-bordered nav-justified");
                // Every tab gets the same ClearAll click handler, so switching tabs unticks all
                // rows and a selection made in one tab never carries into an Accept or Decline
                // issued from another.
                foreach (var tab in TabLinks)
                {
                    builder.OpenElement(41, "li");
                    builder.AddAttribute(42, "class", "nav-item");
                    builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearAll));
                    builder.AddMarkupContent(44, tab);
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.OpenElement(45, "div");
                builder.AddAttribute(46, "class", "tab-content");

                // Each pane sits in its own region so RenderTabPane can number its frames from
                // zero on every call without clashing with this method's sequence numbers.
                builder.OpenRegion(47);
                // The All count sums the three lists. While LeaveDay is null the count is 0, so
                // RenderTabPane writes the empty row and never runs the rows fragment, which
                // dereferences LeaveDay.
                RenderTabPane(builder, "allr", "tab-pane active", "myTable", AllHead,
                    LeaveDay == null ? 0 : LeaveDay.GenaralLeaves.Count + LeaveDay.SickLeaves.Count + LeaveDay.ShortLeaves.Count,
                    b =>
                    {
                        // The All pane renders the same leaves as the type panes but with an empty
                        // id suffix; each of its checkboxes shares a Sel entry with the matching
                        // row in the type tab.
                        b.AddContent(0, (RenderFragment)(r => RenderLeaveRows(r, LeaveDay.GenaralLeaves, LeaveInfoType.General, "")));
                        b.AddContent(1, (RenderFragment)(r => RenderLeaveRows(r, LeaveDay.SickLeaves, LeaveInfoType.Sick, "")));
                        b.AddContent(2, (RenderFragment)(r => RenderLeaveRows(r, LeaveDay.ShortLeaves, LeaveInfoType.Short, "")));
                    });
                builder.CloseRegion();

                builder.OpenRegion(48);
                // The suffixes -g, -si and -sh keep these checkbox ids distinct from the All
                // pane's copies of the same leaves.
                RenderTabPane(builder, "genl", "tab-pane", null, TypeHead,
                    LeaveDay == null ? 0 : LeaveDay.GenaralLeaves.Count,
                    b => RenderLeaveRows(b, LeaveDay.GenaralLeaves, LeaveInfoType.General, "-g"));
                builder.CloseRegion();

                builder.OpenRegion(49);
                RenderTabPane(builder, "sickl", "tab-pane", null, TypeHead,
                    LeaveDay == null ? 0 : LeaveDay.SickLeaves.Count,
                    b => RenderLeaveRows(b, LeaveDay.SickLeaves, LeaveInfoType.Sick, "-si"));
                builder.CloseRegion();

                builder.OpenRegion(50);
                RenderTabPane(builder, "shortl", "tab-pane", null, TypeHead,
                    LeaveDay == null ? 0 : LeaveDay.ShortLeaves.Count,
                    b => RenderLeaveRows(b, LeaveDay.ShortLeaves, LeaveInfoType.Short, "-sh"));
                builder.CloseRegion();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // Bottom bar with a full-width toggle that opens a collapsed panel holding the
                // Accept and Decline buttons; the collapse is driven by Bootstrap data attributes
                // that target collapseExample.
                builder.OpenElement(51, "div");
                builder.AddAttribute(52, "class", "fixed-bottom");
                builder.OpenElement(53, "div");
                builder.AddAttribute(54, "class", "container-mobile");
                builder.OpenElement(55, "div");
                builder.AddAttribute(56, "class", "modal-content bg-dark");
                builder.AddMarkupContent(57, "<button class=\"btn btn-secondary text-center text-white\" style=\"width:100%\" type=\"button\" data-toggle=\"collapse\" data-target=\"#collapseExample\" aria-expanded=\"false\" aria-controls=\"collapseExample\">^</button>");
                builder.OpenElement(58, "div");
                builder.AddAttribute(59, "class", "collapse");
                builder.AddAttribute(60, "id", "collapseExample");
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "modal-body");
                builder.OpenElement(63, "center");
                builder.OpenElement(64, "button");
                builder.AddAttribute(65, "class", "reload btn btn-rounded btn-success mb-1 mt-1");
                builder.AddAttribute(66, "type", "button");
                builder.AddAttribute(67, "style", "width:100%");
                builder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Accept));
                builder.AddContent(69, "Accept Request");
                builder.CloseElement();
                builder.OpenElement(70, "button");
                builder.AddAttribute(71, "class", "btn btn-rounded btn-warning mb-1 mt-1");
                builder.AddAttribute(72, "type", "button");
                builder.AddAttribute(73, "style", "width:100%");
                builder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Decline));
                builder.AddContent(75, "Decline Request");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Drawn whenever Kore.IsLoading is set; GetInfo, Accept and Decline raise the flag and
            // render before their server calls so the overlay is visible while they wait.
            if (Kore.IsLoading)
            {
                builder.OpenComponent<LoadingView>(76);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Writes one tab pane with a responsive table: the given header markup, then a body
        /// holding either the no-requests row when count is 0 or the supplied rows fragment. The
        /// count comes from the caller rather than from rows, which lets a caller keep rows from
        /// running while LeaveDay is null.
        /// </summary>
        private void RenderTabPane(RenderTreeBuilder builder, string paneId, string paneClass, string tableId, string headMarkup, int count, RenderFragment rows)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", paneClass);
            builder.AddAttribute(2, "id", paneId);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "table-responsive");
            builder.AddAttribute(5, "style", "margin-bottom:1rem");
            builder.OpenElement(6, "table");
            builder.AddAttribute(7, "class", "table table-bordered table-nowrap mb-0");
            // Only the All pane passes a tableId (myTable); the type tables get no id attribute at
            // all.
            if (tableId != null) builder.AddAttribute(8, "id", tableId);
            builder.AddMarkupContent(9, headMarkup);
            builder.OpenElement(10, "tbody");
            if (count == 0) builder.AddMarkupContent(11, NoRequestsRow);
            else builder.AddContent(12, rows);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits one row per leave with seven cells in header order: checkbox, teacher ID, name,
        /// type, reason, period and urgency. Row colour marks approval state, table-success when
        /// approved and table-warning otherwise.
        /// </summary>
        private void RenderLeaveRows(RenderTreeBuilder builder, IEnumerable<LeaveInfo> leaves, LeaveInfoType type, string idSuffix)
        {
            foreach (var leave in leaves)
            {
                // The ID is the key into Sel[type]; GetInfo adds a key for every leave in the same
                // lists, so the Value lookup below finds it, but a row with no key would throw
                // KeyNotFoundException.
                string Id = leave.TeacherID;
                builder.OpenElement(0, "tr");
                builder.AddAttribute(1, "class", leave.Approved ? "table-success" : "table-warning");
                builder.OpenElement(2, "td");
                // Urgent general and short leaves get a red first cell; sick leaves never get this
                // class.
                if (type != LeaveInfoType.Sick) builder.AddAttribute(3, "class", leave.IsUrgent ? "table-danger" : "");
                builder.OpenElement(4, "center");
                builder.OpenComponent<CheckBox>(5);
                // Example: a general leave for teacher T01 whose Type prints as X gets
                // checkbox-T01-X in the All pane and checkbox-T01-X-g in the General pane.
                builder.AddAttribute(6, "ID", "checkbox-" + leave.TeacherID + "-" + leave.Type + idSuffix);
                builder.AddAttribute(7, "Value", Sel[type][Id]);
                // Ticking writes straight into Sel; both visible copies of the row read that one
                // entry, so they agree after the next render.
                builder.AddAttribute(8, "StateChanged", new Action<bool>(v => { Sel[type][Id] = v; }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(9, "th");
                builder.AddAttribute(10, "scope", "row");
                builder.AddContent(11, leave.TeacherID);
                builder.CloseElement();

                builder.OpenElement(12, "td");
                builder.AddContent(13, leave.TeacherName);
                builder.CloseElement();

                builder.OpenElement(14, "td");
                builder.AddAttribute(15, "class", "text-center");
                builder.AddContent(16, leave.Type);
                // Short leaves show only their Type; the other two kinds append (Multiple) when
                // IsMultiple is set.
                if (type != LeaveInfoType.Short)
                {
                    builder.AddContent(17, " ");
                    builder.AddContent(18, leave.IsMultiple ? "(Multiple)" : "");
                }
                builder.CloseElement();

                builder.OpenElement(19, "td");
                builder.AddContent(20, leave.Reason);
                builder.CloseElement();

                builder.OpenElement(21, "td");
                builder.AddAttribute(22, "class", "text-center");
                builder.AddContent(23, leave.TimeSpan);
                builder.CloseElement();

                // Sick leaves carry no urgency, so the last cell is a dashed placeholder that
                // keeps the row at seven columns.
                if (type == LeaveInfoType.Sick)
                {
                    builder.AddMarkupContent(24, "<td class=\"text-center\">------</td>");
                }
                else
                {
                    builder.OpenElement(25, "td");
                    builder.AddAttribute(26, "class", "text-center");
                    builder.AddContent(27, leave.IsUrgent ? "YES" : "NO");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }

        #region MyCode
        /// <summary>
        /// Starts true and is set to the teacher's Admin flag in OnInitialized, then forced false
        /// in OnAfterRender when nobody is signed in.
        /// </summary>
        bool IsOk = true;

        /// <summary>
        /// Date whose data is held in LeaveDay; MinValue means nothing has been loaded yet.
        /// </summary>
        DateTime SelDate = DateTime.MinValue;

        [Inject]
        private ClientKore Kore { get; set; }
        [Inject]
        private NavigationManager NavMan { get; set; }
        [Inject]
        private IJSRuntime js { get; set; }


        /// <summary>
        /// Text of the latest message, set just before it is wrapped into Kore.MsgBox.
        /// </summary>
        private string Msg;
        /// <summary>
        /// Date bound to the picker; starts as today with the time part dropped.
        /// </summary>
        private DateTime Day;
        /// <summary>
        /// Last result kept by GetInfo; null until the first View, then never null because GetInfo
        /// replaces a null result with an empty LeaveDay.
        /// </summary>
        private LeaveDay LeaveDay;
        
        /// <summary>
        /// Tick state per leave type, keyed by TeacherID, with one entry per leave in LeaveDay; all
        /// three inner maps exist from OnInitialized on, so indexing by type never fails.
        /// </summary>
        private Dictionary<LeaveInfoType, Dictionary<string, bool>> Sel;


        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Built from the year, month and day parts only, so Day holds midnight of the current
            // local date.
            Day = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            // With no signed-in teacher IsOk keeps true, but BuildRenderTree still checks
            // Kore.Teacher and OnAfterRender redirects away.
            if (Kore.Teacher != null) IsOk= Kore.Teacher.Admin;
            Sel = new Dictionary<LeaveInfoType, Dictionary<string, bool>>() {
                { LeaveInfoType.General , new Dictionary<string,bool>()} ,
                { LeaveInfoType.Sick , new Dictionary<string,bool>()} ,
                { LeaveInfoType.Short , new Dictionary<string,bool>()}
            };
        }



        /// <summary>
        /// Runs after every render: when the client is not authenticated or has no teacher it
        /// navigates to the root and clears IsOk so the body stays hidden.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);

            if (!Kore.IsAuthed || Kore.Teacher == null)
            {
                NavMan.NavigateTo("/", false);
                IsOk = false;
            }
        }



        /// <summary>
        /// async void so it can serve as a click handler; the render after GetInfo shows the new
        /// tables with loading cleared.
        /// </summary>
        async void Day_Change()
        {
            await GetInfo(Day);

            StateHasChanged();
        }



        /// <summary>
        /// Raises the loading flag and renders once so the overlay appears during the request, then
        /// asks Kore.GetLeave for the day formatted as yyyy-MM-dd.
        /// </summary>
        async Task GetInfo(DateTime dte)
        {
            Kore.IsLoading = true;
            StateHasChanged();
            var res = await Kore.GetLeave(dte.ToString("yyyy-MM-dd"));
            LeaveDay = res.Val;


            // A null result becomes an empty LeaveDay so the row count expressions and
            // Accept/Decline can read its lists, and the selection maps are then emptied too.
            if (LeaveDay == null) LeaveDay = new LeaveDay();
            // Each map is cleared and refilled with false for every leave of its type, so ticks
            // from the previous day cannot reach Accept or Decline; a TeacherID repeated within
            // one type's list would make Add throw ArgumentException.
            Sel[LeaveInfoType.General].Clear();
            foreach (var i in LeaveDay.GenaralLeaves) { Sel[LeaveInfoType.General].Add(i.TeacherID, false); }

            Sel[LeaveInfoType.Sick].Clear();
            foreach (var i in LeaveDay.SickLeaves) { Sel[LeaveInfoType.Sick].Add(i.TeacherID, false); }

            Sel[LeaveInfoType.Short].Clear();
            foreach (var i in LeaveDay.ShortLeaves) { Sel[LeaveInfoType.Short].Add(i.TeacherID, false); }

            // SelDate is updated only after the data arrives, so the heading names the day whose
            // leaves are shown.
            SelDate = dte;

            // The flag is cleared without a render here; every caller calls StateHasChanged after
            // awaiting this method.
            Kore.IsLoading = false;
        }

        /// <summary>
        /// Unticks every entry in all three maps but keeps the keys. The keys are copied to a list
        /// first because assigning through the indexer while enumerating Keys would invalidate the
        /// enumerator.
        /// </summary>
        private void ClearAll()
        {
            var k = Sel[LeaveInfoType.General].Keys.ToList();
            foreach (var i in k)
            {
                Sel[LeaveInfoType.General][i] = false;
            }

            var k1 = Sel[LeaveInfoType.Sick].Keys.ToList();
            foreach (var i in k1)
            {
                Sel[LeaveInfoType.Sick][i] = false;
            }

            var k2 = Sel[LeaveInfoType.Short].Keys.ToList();
            foreach (var i in k2)
            {
                Sel[LeaveInfoType.Short][i] = false;
            }

            StateHasChanged();

        }

        /// <summary>
        /// Gathers every ticked leave into Req and sends the batch for approval. A ticked leave
        /// that is already approved aborts the whole action with a warning before anything is sent.
        /// Example: ticks on T01 (unapproved, general) and T02 (approved, sick) show the warning
        /// and send nothing.
        /// </summary>
        async void Accept()
        {
            List<LeaveInfo> Req = new List<LeaveInfo>();
            Msg = "";
            foreach (var Type in Sel)
            {
                foreach (var i in Type.Value)
                {

                    if (Type.Key == LeaveInfoType.General)
                    {
                        if (i.Value)
                        {
                            if (LeaveDay.GenaralLeaves.Where(q => q.TeacherID == i.Key && q.Approved).Count() > 0)
                            {
                                Msg = "නිවාඩු අනුමත කිරීම සඳහා කලින් අනුමත නොකරන ලද නිවාඩු පමණක් තෝරන්න. එම නිවාඩුව කහ පාට තීරුවෙන් දැක්වේ.";
                                // The message goes to Kore.MsgBox and the method returns at once,
                                // so Req is dropped and IsLoading is never raised.
                                Kore.MsgBox = new MessageBoxClass("Opps!", Msg) { BgColor = "warning" };
                                return;
                            }
                            // FirstOrDefault takes the first leave of this type for the teacher;
                            // since Sel holds one entry per teacher per type, at most one leave
                            // per type per teacher is sent.
                            Req.Add(LeaveDay.GenaralLeaves.Where(q => q.TeacherID == i.Key).FirstOrDefault());
                        }
                    }

                    if (Type.Key == LeaveInfoType.Sick)
                    {
                        if (i.Value)
                        {
                            if (LeaveDay.SickLeaves.Where(q => q.TeacherID == i.Key && q.Approved).Count() > 0)
                            {
                                Msg = "නිවාඩු අනුමත කිරීම සඳහා කලින් අනුමත නොකරන ලද නිවාඩු පමණක් තෝරන්න. එම නිවාඩුව කහ පාට තීරුවෙන් දැක්වේ.";
                                Kore.MsgBox = new MessageBoxClass("Opps!", Msg) { BgColor = "warning" };
                                return;
                            }

                            Req.Add(LeaveDay.SickLeaves.Where(q => q.TeacherID == i.Key).FirstOrDefault());
                        }
                    }

                    if (Type.Key == LeaveInfoType.Short)
                    {
                        if (i.Value)
                        {
                            if (LeaveDay.ShortLeaves.Where(q => q.TeacherID == i.Key && q.Approved).Count() > 0)
                            {
                                Msg = "නිවාඩු අනුමත කිරීම සඳහා කලින් අනුමත නොකරන ලද නිවාඩු පමණක් තෝරන්න. එම නිවාඩුව කහ පාට තීරුවෙන් දැක්වේ.";
                                Kore.MsgBox = new MessageBoxClass("Opps!", Msg) { BgColor = "warning" };
                                return;
                            }

                            Req.Add(LeaveDay.ShortLeaves.Where(q => q.TeacherID == i.Key).FirstOrDefault());
                        }
                    }
                }


                // Writes each type's selection map to the console as JSON after its entries have
                // been checked.
                Console.WriteLine($"{Type.Key}  :  {Kore.ToJSON(Type.Value)}");
            }
            // Nothing ticked: warn and return before the loading flag is touched.
            if (Req.Count == 0)
            {
                Msg = "කරුණාකර ඔබට අනුමත කිරීමට අවශ්‍ය නිවාඩු තෝරන්න.";
                Kore.MsgBox = new MessageBoxClass("Warning!", Msg) { BgColor = "warning" };
                return;
            }

            Kore.IsLoading = true;
            StateHasChanged();
            // AllowLeaves reports success as a bool; either outcome sets a message and then
            // reloads the day.
            var res = await Kore.AllowLeaves(Req);
            if (res)
            {
                Msg = "ඔබ තෝරන ලද නිවාඩු සාර්ථකව අනුමත කරන ලදි.";
                Kore.MsgBox = new MessageBoxClass("Success!", Msg) { BgColor = "success" };
            }
            else
            {
                Msg = "නිවාඩු අනුමත කිරීමේදී ගැටලුවක් පැන නගින ලදී. කරුණාකර නැවත උත්සාහ කරන්න.";
                Kore.MsgBox = new MessageBoxClass("Error!", Msg) { BgColor = "danger" };
            }

            // Reloads for Day, the picker's current value, which differs from SelDate if the date
            // was changed without pressing View; the reload also unticks every row and clears
            // IsLoading.
            await GetInfo(Day);
            StateHasChanged();
        }


        /// <summary>
        /// Same flow as Accept with the approval test inverted: every ticked leave must already be
        /// approved, any unapproved one aborts with a warning, and the batch goes to
        /// Kore.DeclineLeaves.
        /// </summary>
        async void Decline()
        {
            List<LeaveInfo> Req = new List<LeaveInfo>();
            Msg = "";
            foreach (var Type in Sel)
            {
                foreach (var i in Type.Value)
                {
                    
                    if (Type.Key == LeaveInfoType.General)
                    {
                        if (i.Value)
                        {
                            // Here a ticked leave that is not yet approved blocks the whole batch,
                            // the reverse of the check in Accept.
                            if (LeaveDay.GenaralLeaves.Where(q => q.TeacherID == i.Key && !q.Approved).Count() > 0)
                            {
                                Msg = "අනුමත කරන ලද නිවාඩුව අනුමත නොකරපු නිවාඩුවක් ලෙස සටහන් කිරීම සඳහා කලින් අනුමත කරන ලද නිවාඩු පමණක් තෝරන්න. එම නිවාඩුව කොල පාට තීරුවෙන් දැක්වේ.";
                                Kore.MsgBox = new MessageBoxClass("Opps!", Msg) { BgColor = "warning" };
                                return;
                            }
                            Req.Add(LeaveDay.GenaralLeaves.Where(q => q.TeacherID == i.Key).FirstOrDefault());
                        }
                    }
                    
                    if (Type.Key == LeaveInfoType.Sick)
                    {
                        if (i.Value)
                        {
                            if (LeaveDay.SickLeaves.Where(q => q.TeacherID == i.Key && !q.Approved).Count() > 0)
                            {
                                Msg = "අනුමත කරන ලද නිවාඩුව අනුමත නොකරපු නිවාඩුවක් ලෙස සටහන් කිරීම සඳහා කලින් අනුමත කරන ලද නිවාඩු පමණක් තෝරන්න. එම නිවාඩුව කොල පාට තීරුවෙන් දැක්වේ.";
                                Kore.MsgBox = new MessageBoxClass("Opps!", Msg) { BgColor = "warning" };
                                return;
                            }

                            Req.Add(LeaveDay.SickLeaves.Where(q => q.TeacherID == i.Key).FirstOrDefault());
                        }
                    }

                    if (Type.Key == LeaveInfoType.Short)
                    {
                        if (i.Value)
                        {
                            if (LeaveDay.ShortLeaves.Where(q => q.TeacherID == i.Key && !q.Approved).Count() > 0)
                            {
                                Msg = "අනුමත කරන ලද නිවාඩුව අනුමත නොකරපු නිවාඩුවක් ලෙස සටහන් කිරීම සඳහා කලින් අනුමත කරන ලද නිවාඩු පමණක් තෝරන්න. එම නිවාඩුව කොල පාට තීරුවෙන් දැක්වේ.";
                                Kore.MsgBox = new MessageBoxClass("Opps!", Msg) { BgColor = "warning" };
                                return;
                            }

                            Req.Add(LeaveDay.ShortLeaves.Where(q => q.TeacherID == i.Key).FirstOrDefault());
                        }
                    }
                }


                Console.WriteLine($"{Type.Key}  :  {Kore.ToJSON(Type.Value)}");
            }
            // Nothing ticked: warn and return without sending or raising the loading flag.
            if (Req.Count == 0)
            {
                Msg = "කරුණාකර දැනට අනුමත කර ඇති නමුත් ඔබට අනුමත ොකෙරූ ලෙස සටහන් කිරීමට අවශ්‍ය නිවාඩු තෝරන්න.";
                Kore.MsgBox = new MessageBoxClass("Warning!", Msg) { BgColor = "warning" };
                return;
            }

            Kore.IsLoading = true;
            StateHasChanged();
            // DeclineLeaves reports success as a bool; either outcome sets a message and then
            // reloads the day.
            var res = await Kore.DeclineLeaves(Req);
            if (res)
            {
                Msg = "ඔබ තෝරන ලද කලින් අනුමත කරපු නිවාඩු අනුමත නොකරපු නිවාඩු ලෙස සටහන් කරන ලදී. නමුත් නැවත වරක් පරීක්ෂා කරන්න.";
                Kore.MsgBox = new MessageBoxClass("Success!", Msg) { BgColor = "success" };
            }
            else
            {
                Msg = "නිවාඩු අනුමත කිරීමේදී ගැටලුවක් පැන නගින ලදී. කරුණාකර නැවත උත්සාහ කරන්න.";
                Kore.MsgBox = new MessageBoxClass("Error!", Msg) { BgColor = "danger" };
            }

            // As in Accept, the reload uses Day rather than SelDate and resets every tick before
            // the final render.
            await GetInfo(Day);
            StateHasChanged();
        }

        #endregion
    }
}

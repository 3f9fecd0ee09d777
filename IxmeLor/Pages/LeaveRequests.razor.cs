/*
 * Shows one teacher's leave history for a month and lets that month's requests be deleted. On
 * initialisation it picks a date from the route, then chooses the teacher: "my" means the
 * signed-in teacher, and any other ID is accepted only for admins. It then loads that month's
 * history and that year's summary. Changing SelMonth reloads the month, and reloads the yearly
 * summary only when the year changes, tracked by LstYear. After each render the page sends
 * unauthenticated visitors back to the root.
 */
using IxmeLor.Pages.Controls;
using IxmeLor.Shared;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using System.Globalization;
using Microsoft.JSInterop;

namespace IxmeLor.Pages
{
    [Route("/LeaveReqs/{TeacherID}/{Month}")]
    [Route("/LeaveReqs/{TeacherID}/{Month}/{ShowPanel}")]
    [Route("/LeaveReqs/{TeacherID}/{Month}/{Date}/{ShowPanel}")]
    public partial class LeaveRequests
    {
        [Inject]
        private ClientKore Kore { get; set; }
        [Inject]
        private NavigationManager NavMan { get; set; }
        [Parameter]
        public string TeacherID { get; set; }
        [Parameter]
        public string Month { get; set; }
        [Parameter]
        public string Date { get; set; }
        [Parameter]
        public string ShowPanel { get; set; }
        private string Msg;
        private string DelMsg;
        private string delday;
        private string delConfirm; //Confirm Deleting
        private LeaveHistory his;
        private TeacherYearHistory yHis;
        private string tchId;
        /// <summary>
        /// Year whose summary is held in yHis, compared against the newly selected year to skip
        /// repeat yearly fetches.
        /// </summary>
        private int LstYear = 0; //Yearly History Loaded In (Last)
        /// <summary>
        /// This field shares its name with the type, yet calls such as DateTime.Now and
        /// DateTime.TryParseExact still resolve to System.DateTime.
        /// </summary>
        private DateTime DateTime; //Monthly Time
        private string month; //Monthly Time

        /// <summary>
        /// The setter stores the value and then reloads data, whereas writing the month field
        /// directly triggers no fetch.
        /// </summary>
        private string SelMonth
        {
            get { return month; }
            set
            {
                month = value;
                MonthChange();
            }
        }

        private LeaveHistoryMonth LeaveHistory;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            if (Kore.Teacher != null)
            {
                if (TeacherID == null || (Date == null && Month == null))
                {
                    Msg = "Invalid Parameters...";
                }

                // Writes the backing field so the initial month does not start a second, unawaited
                // reload through MonthChange.
                month = Month;

                DateTime dattime;
                // A full Date such as "2024-03-15" takes precedence over Month, and only the exact
                // invariant yyyy-MM-dd format is accepted.
                if (DateTime.TryParseExact(Date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dattime)) DateTime = dattime;
                else if (month != null)
                {
                    int y, m;
                    // Month is split after four characters, so "202403" or "20243" both give 2024
                    // and 3, which becomes 1 March 2024; non-numeric parts fall back to the
                    // current date.
                    if (int.TryParse(month.Substring(0, 4), out y) && int.TryParse(month.Substring(4), out m)) DateTime = new DateTime(y, m, 1);
                    else DateTime = DateTime.Now;
                }
                else DateTime = DateTime.Now;

                if (TeacherID == "my")
                {
                    tchId = Kore.Teacher.ID;

                    // The month key is not zero-padded, so March 2024 is sent as "20243", the same
                    // form MonthChange builds.
                    ExeResult<LeaveHistoryMonth> res = await Kore.GetTeacherHistory(tchId, $"{DateTime.Year}{DateTime.Month}");
                    ExeResult<TeacherYearHistory> res1 = await Kore.GetTeacherYearHistory(tchId, DateTime.Year);
                    yHis = res1.Val;
                    // A missing yearly summary is replaced with an empty one for this teacher and
                    // year, so the page always has an object to show.
                    if (yHis == null) yHis = new TeacherYearHistory() { Year = DateTime.Year, TeacherID = tchId};
                    LstYear = DateTime.Year;

                    this.LeaveHistory = res.Val;
                }
                else if (Kore.Teacher.Admin)
                {
                    tchId = TeacherID;

                    ExeResult<LeaveHistoryMonth> res = await Kore.GetTeacherHistory(tchId, $"{DateTime.Year}{DateTime.Month}");
                    ExeResult<TeacherYearHistory> res1 = await Kore.GetTeacherYearHistory(tchId, DateTime.Year);
                    this.LeaveHistory = res.Val;
                    yHis = res1.Val;
                    if (yHis == null) yHis = new TeacherYearHistory() { Year = DateTime.Year, TeacherID = tchId };
                    LstYear = DateTime.Year;
                }
                else IsOk = false;
            }
        }

        /// <summary>
        /// Runs after every render, so losing authentication at any point redirects to the root.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!Kore.IsAuthed || Kore.Teacher == null)
            {
                NavMan.NavigateTo("/", false);
                IsOk = false;
            }

            await base.OnAfterRenderAsync(firstRender);
        }
        private bool IsOk = true;

        /// <summary>
        /// Started without being awaited by the SelMonth setter; text that does not parse leaves
        /// every value unchanged.
        /// </summary>
        private async void MonthChange()
        {
            int y, m;
            if (int.TryParse(SelMonth.Substring(0, 4), out y) && int.TryParse(SelMonth.Substring(4), out m))
            {
                DateTime = new DateTime(y, m, 1);
                // The loading flag is rendered before the awaits so the indicator appears while
                // data is fetched.
                Kore.IsLoading = true;
                StateHasChanged();
                ExeResult<LeaveHistoryMonth> res = await Kore.GetTeacherHistory(tchId, $"{DateTime.Year}{DateTime.Month}");
                this.LeaveHistory = res.Val;

                // For example, 202411 to 202412 reuses yHis, while 202412 to 202501 fetches the
                // 2025 summary.
                if (LstYear != DateTime.Year)
                {
                    ExeResult<TeacherYearHistory> res1 = await Kore.GetTeacherYearHistory(tchId, DateTime.Year);
                    yHis = res1.Val;
                    if (yHis == null) yHis = new TeacherYearHistory() { Year = DateTime.Year, TeacherID = tchId };
                    LstYear = DateTime.Year;
                }
                Kore.IsLoading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Needs a selected leave with a ReqDay and delConfirm equal to "y" in any case. The delete
        /// call is chosen by matching the leave's Type string to a LeaveInfoType name, and the
        /// request carries delday rather than his.ReqDay.
        /// </summary>
        private async void Del()
        {
            Console.WriteLine("del req");
            if (his == null || string.IsNullOrWhiteSpace(his.ReqDay))
            {
                DelMsg = "Select Leave To Delete...";
                
                Kore.MsgBox = new MessageBoxClass("Warning!", "Select Leave To Delete.") { BgColor = "warning" };
                StateHasChanged();
                return;
            }
            if (delConfirm?.ToLower() == "y")
            {

                ExeResult<LeaveInfo> res = null;
                Kore.IsLoading = true;
                StateHasChanged();
                if (his.Type == LeaveInfoType.General.ToString())
                {
                    res = await Kore.DeleteGenaralLeave(new LeaveInfo()
                    {
                        TeacherID = tchId, Type = his.Type, Day = delday
                    });
                }
                else if (his.Type == LeaveInfoType.Short.ToString())
                {
                    res = await Kore.DeleteShortLeave(new LeaveInfo()
                    {
                        TeacherID = tchId, Type = his.Type, Day = delday
                    });
                }
                else if (his.Type == LeaveInfoType.Sick.ToString())
                {
                    res = await Kore.DeleteSickLeave(new LeaveInfo()
                    {
                        TeacherID = tchId, Type = his.Type, Day = delday
                    });
                }

                if (res != null && !res.Success)
                {
                    DelMsg = "Failed To Delete Leave...";
                    Kore.MsgBox = new MessageBoxClass("Error!", "Failed To Delete Leave.") { BgColor = "danger" };
                }
                else
                {
                    // "1" marks a successful delete in DelMsg, unlike the text messages set on the
                    // other paths.
                    DelMsg = "1";

                    Kore.MsgBox = new MessageBoxClass("Success!", "නිවාඩු ඉල්ලීම් සාර්ථකව පද්ධතියෙන් ඉවත් කරන ලදී.") { BgColor = "success" };
                }
                // Cleared after each confirmed attempt, so another delete needs a new day chosen.
                delday = null;
            }
            else
            {
                // Any confirmation other than "y" only shows a warning and leaves the leave
                // untouched.
                DelMsg = "සත්\u200Dයාපනය කිරීමට අසමත් විය...";

                Kore.MsgBox = new MessageBoxClass("Opps!", "සත්\u200Dයාපනය කිරීමට අසමත් විය.") { BgColor = "warning" };
            }
            // Reached on every path past the selection check, so the loading flag set before the
            // delete is always reset.
            Kore.IsLoading = false;
            StateHasChanged();
        }
    }
}

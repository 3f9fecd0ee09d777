/*
 * Approves or deletes a single short leave as soon as the page loads, then reports the outcome in
 * Msg. If no teacher is loaded yet, a value read through the JS function GetWebStore is passed to
 * Kore.UseSession before any check. The route's Time segment becomes the leave's Day, and either
 * action runs only for an admin or the teacher whose ID matches.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace IxmeLor.Pages
{
    [Route("/ShortLeave/{TeacherID}")]
    [Route("/ShortLeave/{TeacherID}/{PanelType}/{Time}")]
    public partial class ShortLeave
    {
        [Inject]
        private ClientKore Kore { get; set; }
        [Inject]
        private NavigationManager NavMan { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Parameter]
        public string TeacherID { get; set; }
        [Parameter]
        public string PanelType { get; set; }
        [Parameter]
        public string Time { get; set; }
        /// <summary>
        /// Stays null when the route carries no panel type, an unrecognised one, or an approval
        /// request from a non-admin, since then no call is made.
        /// </summary>
        private string Msg;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // A teacher already loaded is kept, so the session value is read only on a fresh load.
            if(Kore.Teacher == null)
                Kore.UseSession(await JSRuntime.InvokeAsync<string>("GetWebStore", "ut"));
            // A missing login is reported the same way as a missing teacher ID.
            if(TeacherID == null || Kore.Teacher == null)
            {
                Msg = "Invalid Parameters...";
            }
            else if(Kore.Teacher.Admin || TeacherID == Kore.Teacher.ID)
            {
                // Approval additionally needs admin rights; deletion needs only the check above.
                LeaveInfo lve = new LeaveInfo() { TeacherID = TeacherID, Type = LeaveInfoType.Short.ToString(), Day = Time };
                if(PanelType == "approv" && Kore.Teacher.Admin)
                {
                    // AllowLeaves takes a list, here holding just this one leave, and its boolean
                    // result picks the message.
                    Msg = await Kore.AllowLeaves(new() { lve }) ? "ඔබ තෝරන ලද නිවාඩු සාර්ථකව අනුමත කරන ලදි." : "Failed To Approve Leave...";
                }
                else if(PanelType == "delete")
                {
                    Msg = (await Kore.DeleteShortLeave(lve)).Success ? "නිවාඩු ඉල්ලීම් සාර්ථකව පද්ධතියෙන් ඉවත් කරන ලදී..." : "Failed To Delete Leave...";
                }
            }
        }
    }
}

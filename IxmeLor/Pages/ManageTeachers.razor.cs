/*
 * Lets an admin teacher list, add, edit and delete teachers through the shared ClientKore service.
 * OnInitializedAsync loads the teachers into Kore.TeacherCache and copies their IDs into TchIds,
 * which AddTch and DelTch keep up to date so that new IDs can be checked for duplicates. Each
 * handler checks its input, sets Kore.IsLoading around the server call, and reports the result
 * both in its own message field and in Kore.MsgBox. OnAfterRender sends the user to the root page
 * whenever Kore reports no signed-in teacher.
 */
using IxmeLor.Pages.Controls;
using IxmeLor.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;

namespace IxmeLor.Pages
{
    public partial class ManageTeachers
    {
        [Inject]
        private ClientKore Kore { get; set; }
        [Inject]
        private NavigationManager NavMan { get; set; }
        [Inject]
        private IJSRuntime js { get; set; }

        /// <summary>
        /// Starts true, so a null Kore.Teacher does not stop loading here; only a signed-in
        /// non-admin teacher turns it off during initialization.
        /// </summary>
        private bool IsOk = true;

        /// <summary>
        /// Each field holds the last result text of its handler, or "1" after a successful server
        /// call.
        /// </summary>
        private string AddMsg;
        private string EditMsg;
        private string DelMsg;

        private Teacher tch;
        private Teacher tchEdit;

        /// <summary>
        /// DelTch deletes only when the selected ID (delSeltchId) equals the typed ID (delTchId).
        /// </summary>
        private string delTchId;
        private string delSeltchId;

        private string editSeltchId;

        private List<string> TchIds;

        protected override async Task OnInitializedAsync()
        {
            if (Kore.Teacher != null) IsOk = Kore.Teacher.Admin;

            if (IsOk)
            {
                tch = new Teacher();

                // The flag is set and rendered before the await, so the loading state shows while
                // teachers are fetched.
                Kore.IsLoading = true;
                StateHasChanged();

                var res = await Kore.GetTeachers();

                Kore.TeacherCache = res.Val;

                // A null result becomes an empty list, so the Select below and later uses of the
                // cache never meet null.
                if (Kore.TeacherCache == null) Kore.TeacherCache = new List<Teacher>();

                // This snapshot of IDs is built here and kept by AddTch and DelTch, and AddTch
                // checks new IDs against it.
                TchIds = Kore.TeacherCache.Select(s => s.ID).ToList();

                Kore.IsLoading = false;
            }

            await base.OnInitializedAsync();
        }

        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);

            // This runs after every render, so losing sign-in at any point sends the user to "/".
            if (!Kore.IsAuthed || Kore.Teacher == null)
            {
                NavMan.NavigateTo("/", false);
                IsOk = false;
            }
        }

        /// <summary>
        /// Being async void, the handler isn't awaited by the framework, which is why it calls
        /// StateHasChanged itself after each change of state.
        /// </summary>
        private async void AddTch()
        {
            Console.WriteLine("add tch");

            // The duplicate ID is checked before name and NIC, so a known ID is rejected even when
            // the other fields are empty.
            if (TchIds.Contains(tch.ID))
            {
                AddMsg = "Teacher Id Alredy Exists In The System...";
                Kore.MsgBox = new MessageBoxClass("Warning!", "Teacher Id Alredy Exists In The System.") { BgColor = "warning" };
                StateHasChanged();
                return;
            }
            if (string.IsNullOrWhiteSpace(tch.Name))
            {
                AddMsg = "Enter Teacher Name...";
                Kore.MsgBox = new MessageBoxClass("Warning!", "Enter Teacher Name.") { BgColor = "warning" };
                StateHasChanged();
                return;
            }
            if (string.IsNullOrWhiteSpace(tch.Nic))
            {
                AddMsg = "Enter Teacher NIC...";
                Kore.MsgBox = new MessageBoxClass("Warning!", "Enter Teacher NIC.") { BgColor = "warning" };
                StateHasChanged();
                return;
            }

            Kore.IsLoading = true;
            StateHasChanged();

            var res = await Kore.SetTeacher(tch);

            if (!res.Success)
            {
                AddMsg = "Failed To Add Teacher...";
                Kore.MsgBox = new MessageBoxClass("Error!", "Failed To Add Teacher.") { BgColor = "danger" };
            }
            else
            {
                AddMsg = "1";
                // Recording the ID means a second click with the same tch, for example ID "T05"
                // just added, now fails the duplicate check.
                TchIds.Add(tch.ID);
                Kore.MsgBox = new MessageBoxClass("Success!", "ගුරුවරයා සාර්ථකව පද්ධතියට Add කර ගන්නා ලදී.") { BgColor = "success" };
            }

            Kore.IsLoading = false;

            StateHasChanged();
        }

        /// <summary>
        /// There is no ID duplicate check here; only name and NIC are required before saving.
        /// </summary>
        private async void EditTch()
        {
            Console.WriteLine("edit tch");

            if (string.IsNullOrWhiteSpace(tchEdit.Name))
            {
                EditMsg = "Enter Teacher Name...";
                Kore.MsgBox = new MessageBoxClass("Warning!", "Enter Teacher Name.") { BgColor = "warning" };
                StateHasChanged();
                return;
            }
            if (string.IsNullOrWhiteSpace(tchEdit.Nic))
            {
                EditMsg = "Enter Teacher NIC...";
                Kore.MsgBox = new MessageBoxClass("Warning!", "Enter Teacher NIC.") { BgColor = "warning" };
                StateHasChanged();
                return;
            }

            Kore.IsLoading = true;
            StateHasChanged();

            var res = await Kore.SetTeacher(tchEdit);

            if (!res.Success)
            {
                EditMsg = "Failed To Save Teacher...";
                Kore.MsgBox = new MessageBoxClass("Error!", "Failed To Save Teacher.") { BgColor = "danger" };
            }
            else
            {
                EditMsg = "1";
                Kore.MsgBox = new MessageBoxClass("Success!", "ගුරුවරයා සාර්ථකව පද්ධතියට Save කර ගන්නා ලදී.") { BgColor = "success" };
            }

            // The selection is cleared whether the save succeeded or failed.
            editSeltchId = null;

            Kore.IsLoading = false;

            StateHasChanged();
        }

        private async void DelTch()
        {
            Console.WriteLine("del tch");

            // For example, selected "T01" with typed "T02" skips the delete, shows the warning
            // below and keeps the selection.
            if (delSeltchId == delTchId)
            {
                // Compared with the signed-in teacher's ID, so an admin cannot remove the account
                // in use.
                if (delSeltchId == Kore.Teacher.ID)
                {
                    DelMsg = "You Can't Delete Your Own Account...";
                    Kore.MsgBox = new MessageBoxClass("Warning!", "You Can't Delete Your Own Account.") { BgColor = "warning" };
                    StateHasChanged();
                    return;
                }

                Kore.IsLoading = true;
                StateHasChanged();

                var res = await Kore.DeleteTeacher(delSeltchId);

                if (!res.Success)
                {
                    DelMsg = "Failed To Delete Teacher...";
                    Kore.MsgBox = new MessageBoxClass("Error!", "Failed To Delete Teacher.") { BgColor = "danger" };
                }
                else
                {
                    DelMsg = "1";
                    // Removing the ID lets the same ID pass AddTch's duplicate check again.
                    TchIds.Remove(delSeltchId);
                    Kore.MsgBox = new MessageBoxClass("Success!", "ගුරුවරයා සාර්ථකව පද්ධතියෙන් ඉවත් කරන ලදී.") { BgColor = "success" };
                }

                // The selection is reset only after a server attempt, not after the self-delete
                // warning or an ID mismatch.
                delSeltchId = null;
            }
            else
            {
                DelMsg = "ඔබ ඇතුල් කර ගුරු අංකය වැරදිය...";
                Kore.MsgBox = new MessageBoxClass("Warning!", "ඔබ ඇතුල් කර ගුරු අංකය වැරදිය.") { BgColor = "warning" };
            }

            Kore.IsLoading = false;

            StateHasChanged();
        }
    }
}

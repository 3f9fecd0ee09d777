/*
 * Lets a user build a list of leave days, each marked "Full Day" or "Half Day", and then checks
 * them with the server. Para maps each date key ("yyyy-MM-dd") to its duration, and CheckRes holds
 * a status style for each of the same keys. Add and Edit change both dictionaries together and
 * report an unchecked state through CheckStateChanged, so any change needs a new Check. Check
 * sends every key to Kore.CheckLeaves, marks each date, and builds a message about refused dates
 * that goes out through MsgChanged and a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using IxmeLor.Shared;

namespace IxmeLor.Pages.Controls
{
    public partial class MultiSelDays
    {
        [Parameter]
        public Dictionary<string,string> Para { get; set; }
        [Parameter]
        public Action<bool> CheckStateChanged { get; set; }
        [Parameter]
        public Action<string> MsgChanged { get; set; }
        [Inject]
        ClientKore Kore { get; set; }
        [Inject]
        NavigationManager NavMan { get; set; }

        /// <summary>
        /// Set to true only after a successful Check; Add and Edit reset it to false.
        /// </summary>
        private bool _Checked = false;
        /// <summary>
        /// Keys must stay in step with Para, because Add and Edit call Dictionary.Add on both and a
        /// key left over in either one would throw.
        /// </summary>
        private Dictionary<string, string> CheckRes;
        private string _Msg;


        private DateTime AddDay;
        private DateTime EditDay;
        /// <summary>
        /// The key of the date being edited, which may differ from EditDay when the user moves the
        /// entry to another day.
        /// </summary>
        private string EditingDay;
        private bool showADD = false;
        private bool showEdit = false;
        /// <summary>
        /// O1 means Full Day and O2 means Half Day; O3 and O4 are rejected with "Please Select
        /// Time."
        /// </summary>
        private SelOption A_T = SelOption.O1;
        private SelOption E_T = SelOption.O1;

        private void Add()
        {
            _Msg = "";
            // Keys are formatted by day only, so two DateTime values on the same day with
            // different times count as the same date.
            if (this.Para.Keys.ToList().Contains(AddDay.ToString("yyyy-MM-dd")))
            {
                Kore.MsgBox = new MessageBoxClass("Error!", "Date Already Selected.")
                {
                    BgColor = "danger"
                };
            }
            else
            {
                System.Console.WriteLine(A_T);
                if (!(A_T == SelOption.O1 || A_T == SelOption.O2))
                {
                    Kore.MsgBox = new MessageBoxClass("Warning!", "Please Select Time.")
                    {
                        BgColor = "warning"
                    };
                }
                else
                {
                    _Checked = false;
                    CheckStateChanged?.Invoke(_Checked);
                    // Para is a reference-type parameter, so this adds the entry to the same
                    // dictionary the parent passed in, if it passed one.
                    this.Para.Add(AddDay.ToString("yyyy-MM-dd"), this.A_T == SelOption.O1 ? "Full Day" : "Half Day");
                    this.CheckRes.Add(AddDay.ToString("yyyy-MM-dd"), "");
                    this.showADD = false;
                    this.StateHasChanged();
                }
            }
        }

        private void Edit()
        {
            _Msg = "";
            if (!this.Para.Keys.ToList().Contains(EditingDay))
            {
                Kore.MsgBox = new MessageBoxClass("Error!", "Selected Date For Edit Is Not Found.")
                {
                    BgColor = "danger"
                };
            }
            else if (EditingDay != EditDay.ToString("yyyy-MM-dd") && this.Para.Keys.ToList().Contains(EditDay.ToString("yyyy-MM-dd")))
            {
                // Reached only when the entry is moved to another day that is already in the list;
                // keeping the same day to change only the duration is allowed.
                Kore.MsgBox = new MessageBoxClass("Error!", "Date Already Selected.")
                {
                    BgColor = "danger"
                };
            }
            else if (!(E_T == SelOption.O1 || E_T == SelOption.O2))
            {
                Kore.MsgBox = new MessageBoxClass("Warning!", "Please Select Time.")
                {
                    BgColor = "warning"
                };
            }
            else
            {
                _Checked = false;
                CheckStateChanged?.Invoke(_Checked);
                // Remove first and then add, because the key itself may change and an unchanged
                // key would otherwise fail as a duplicate on Add.
                this.Para.Remove(EditingDay);
                this.CheckRes.Remove(EditingDay);
                this.Para.Add(EditDay.ToString("yyyy-MM-dd"), this.E_T == SelOption.O1 ? "Full Day" : "Half Day");
                this.CheckRes.Add(EditDay.ToString("yyyy-MM-dd"), "");
                this.showEdit = false;
                this.EditingDay = "";
                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Sets IsLoading and re-renders before the awaited call, then clears it afterwards; if
        /// res.Success is false, no status or message is changed.
        /// </summary>
        private async void Check()
        {
            Kore.IsLoading = true;
            this.StateHasChanged();
            var res = await Kore.CheckLeaves(Kore.Teacher.ID, this.Para.Keys.ToArray());
            System.Console.WriteLine(Kore.ToJSON(res));
            if (res.Success)
            {
                this._Msg = "";
                this.MsgChanged?.Invoke(this._Msg);
                _Checked = true;
                CheckStateChanged?.Invoke(_Checked);
                foreach (var i in res.Val.Info)
                {
                    // The indexer writes through, so a key returned by the server that is not in
                    // CheckRes is added rather than throwing.
                    this.CheckRes[i.Key] = i.Value.CanReq ? "success" : "danger";
                    if (!i.Value.CanReq)
                    {
                        // Any type other than General or Sick gets the third label, the one paired
                        // with Short.
                        this._Msg += '\'' + i.Key + "' දිනට '" + (i.Value.Type == LeaveInfoType.General.ToString() ? "සාමාන්‍ය" : i.Value.Type == LeaveInfoType.Sick.ToString() ? "ලෙඩ" : "කෙටි") + "' නිවාඩුවක්, ";
                    }
                }
                // Empty when every date was accepted; in that case the empty message was already
                // sent through MsgChanged above.
                if (!string.IsNullOrWhiteSpace(_Msg))
                {
                    _Msg += "ද ලබාගෙන ඇත. එම නිසා මෙම නිවාඩු ඉල්ලීමේදී, එම දිනවලට ඔබට නිවාඩු ඉල්ලීමට නොහැක. එම නිසා එම දින එදා දවසින් ඉවත් කිරීම හෝ මෙම නිවාඩු ඉල්ලීම් මෙන් එම දවස/දවස් ඉවත් කරන්න. ඔබ දැනටමත් නිවාඩු ඉල්ලා ඇති දවස් පිළිබඳ වැඩිපුර විස්තර දැන ගැනීම සඳහා පහත ඇති 'My Requests' බොත්තම ඔබන්න.";
                    this.MsgChanged?.Invoke(this._Msg);
                    Kore.MsgBox = new MessageBoxClass("Opps!", _Msg)
                    {
                        BgColor = "warning",
                        Buttons = new Dictionary<string, (string, Action)>() {
                                                    {"My Requests", ("success", ()=>{
                                                        // The month is not zero-padded, so months below ten
                                                        // add only one digit after the year.
                                                        NavMan.NavigateTo($"/LeaveReqs/my/{DateTime.Now.Year}{DateTime.Now.Month}/true", false);
                                                    })},
                                                    {"OK", ("info", null)}
                        }
                    };
                }
            }
            Kore.IsLoading = false;
            this.StateHasChanged();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            this.CheckRes = new Dictionary<string, string>();
            // Without a passed dictionary, the component works on its own empty one; otherwise
            // each existing date starts with an empty status.
            if(this.Para == null)
                this.Para = new Dictionary<string, string>();
            else{
                foreach(var i in this.Para)
                {
                    this.CheckRes.Add(i.Key, "");
                }
            }
            // Both pickers start at today's date with no time part.
            this.AddDay = DateTime.Now.Date;
            this.EditDay = DateTime.Now.Date;
        }
    }
    public enum SelOption
    {
        O1,
        O2,
        O3,
        O4
    }
}

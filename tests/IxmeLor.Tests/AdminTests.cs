/*
 * Drives the admin pages through bUnit: the teacher management page, the requests page, and the
 * short-leave and pie-chart controls. Each test class derives from PageTest and reaches the stored
 * data through Kore. After a page action the tests read the result back with Kore calls such as
 * GetTeacher and GetLeave, not from the markup alone. Helpers in each class open a page in a known
 * state or replay one user gesture. The tests chain these helpers and wait on Kore.IsLoading or
 * Kore.MsgBox between steps, because the page's calls finish asynchronously.
 */
using Bunit;
using IxmeLor.Pages;
using IxmeLor.Pages.Controls;
using Xunit;

namespace IxmeLor.Tests
{
    public class ManageTeachersTests : PageTest
    {
        /// <summary>
        /// Opens the teacher list as the admin and returns only once a known name is in the table
        /// body, so the asynchronously loaded list is present before any row is looked up.
        /// </summary>
        private async Task<IRenderedComponent<ManageTeachers>> Open()
        {
            await SignIn(AdminId, AdminNic);
            var cut = Render<ManageTeachers>();
            cut.WaitForAssertion(() => Assert.Contains("Kamala Silva", cut.Find("#myTable tbody").TextContent));
            return cut;
        }

        /// <summary>
        /// Types the values into a modal's editable text inputs in order, skipping read-only ones,
        /// then presses the modal's green button and waits for loading to end. For #tchModal the
        /// three values are the ID, name and NIC; in the edit modal the single value lands in the
        /// first editable field, the name.
        /// </summary>
        private async Task Fill(IRenderedComponent<ManageTeachers> cut, string modal, params string[] values)
        {
            for (int i = 0; i < values.Length; i++)
                await cut.FindAll($"{modal} .modal-body input[type=text]:not([readonly])")[i].ChangeAsync(values[i]);
            await cut.Find($"{modal} .modal-footer .btn-success").ClickAsync(new());
            cut.WaitForState(() => !Kore.IsLoading);
        }

        /// <summary>
        /// Presses the red button in the row whose header cell is exactly the ID, types a
        /// confirmation into the dialog and presses the dialog's red button. Single throws when no
        /// row, or more than one, matches the ID.
        /// </summary>
        private static async Task Delete(IRenderedComponent<ManageTeachers> cut, string id, string typed)
        {
            await cut.FindAll("#myTable tbody tr").Single(r => r.QuerySelector("th")!.TextContent == id).QuerySelector(".btn-danger")!.ClickAsync(new());
            await cut.Find("#tchdelModal .modal-footer input").ChangeAsync(typed);
            await cut.Find("#tchdelModal .modal-footer .btn-danger").ClickAsync(new());
        }

        [Fact]
        public async Task ListsAddsEditsAndDeletesTeachers()
        {
            var cut = await Open();
            // The search box must keep calling the page's script function on each key release.
            Assert.Equal("searchTable()", cut.Find("#myInput").GetAttribute("onkeyup"));
            // Each teacher row links to that teacher's requests for the current month; the key is
            // the year followed by the month with no zero padding, so month 3 is written 3, not
            // 03.
            Assert.NotNull(cut.Find($"a[href='/LeaveReqs/T001/{DateTime.Now.Year}{DateTime.Now.Month}/true']"));

            await Fill(cut, "#tchModal", "Z100", "Ruwan Jayasuriya", "951234567V");
            cut.WaitForAssertion(() => cut.Find("#tchModal .alert-success"));
            Assert.Equal("Ruwan Jayasuriya", (await Kore.GetTeacher("Z100")).Val.Name);
            await cut.Find("#tchModal .modal-footer .btn-success").ClickAsync(new());
            // A second add with the same ID must be refused and leave the stored name untouched.
            await Fill(cut, "#tchModal", "Z100", "Someone Else", "1");
            Assert.Equal("Teacher Id Alredy Exists In The System...", cut.Find("#tchModal .alert-danger").TextContent);
            Assert.Equal("Ruwan Jayasuriya", (await Kore.GetTeacher("Z100")).Val.Name);

            // A fresh render loads the list again, which must now hold Z100 so that its edit
            // button can be found.
            cut = Render<ManageTeachers>();
            cut.WaitForAssertion(() => Assert.Contains("Z100", cut.Find("#myTable tbody").TextContent));
            await cut.FindAll("#myTable tbody tr").Single(r => r.TextContent.Contains("Z100")).QuerySelector(".btn-warning")!.ClickAsync(new());
            await Fill(cut, "#tcheditModal", "Ruwan Jayasuriya Jr");
            cut.WaitForAssertion(() => cut.Find("#tcheditModal .alert-success"));
            Assert.Equal("Ruwan Jayasuriya Jr", (await Kore.GetTeacher("Z100")).Val.Name);

            // Typing the row's own ID confirms the delete, after which GetTeacher no longer finds
            // the teacher.
            await Delete(cut, "Z100", "Z100");
            cut.WaitForAssertion(() => cut.Find("#tchdelModal .alert-success"));
            Assert.Equal(404, (await Kore.GetTeacher("Z100")).Code);
        }

        [Fact]
        public async Task AddingRefusesAnExistingIdAnEmptyNameAndAnEmptyNic()
        {
            var cut = await Open();
            // Three refusals in turn: a taken ID, a name of only whitespace and an empty NIC, each
            // with its own message; Z200 is never stored.
            await Fill(cut, "#tchModal", "T001", "Someone", "1");
            Assert.Equal("Teacher Id Alredy Exists In The System...", cut.Find("#tchModal .alert-danger").TextContent);
            await Fill(cut, "#tchModal", "Z200", " ", "1");
            Assert.Equal("Enter Teacher Name...", cut.Find("#tchModal .alert-danger").TextContent);
            await Fill(cut, "#tchModal", "Z200", "Someone", "");
            Assert.Equal("Enter Teacher NIC...", cut.Find("#tchModal .alert-danger").TextContent);
            Assert.Equal(404, (await Kore.GetTeacher("Z200")).Code);
        }

        [Fact]
        public async Task DeletingRefusesAMistypedIdAndOnesOwnAccount()
        {
            var cut = await Open();
            // A confirmation that does not match row T002 is refused with the page's mismatch
            // message. The signed-in admin cannot delete their own row even when the ID is typed
            // correctly, and both teachers survive.
            await Delete(cut, "T002", "T001");
            Assert.Equal("ඔබ ඇතුල් කර ගුරු අංකය වැරදිය.", Kore.MsgBox.Message);
            await Delete(cut, AdminId, AdminId);
            Assert.Equal("You Can't Delete Your Own Account.", Kore.MsgBox.Message);
            Assert.True((await Kore.GetTeacher("T002")).Success);
            Assert.True((await Kore.GetTeacher(AdminId)).Success);
        }
    }

    public class RequestsTests : PageTest
    {
        /// <summary>
        /// The seeded day, set by Open and read back by Approved.
        /// </summary>
        private DateTime day;

        /// <summary>
        /// Seeds one day with four leaves (T001 General pending, T002 General approved, T003 Sick
        /// pending, T002 Short pending), then searches that day and waits for the four rows. The
        /// stub server's Leave/set drops every leave already stored on that day before adding
        /// these.
        /// </summary>
        private async Task<IRenderedComponent<Requests>> Open()
        {
            await SignIn(AdminId, AdminNic);
            day = NextDay();
            await Kore.SetLeave(new LeaveDay()
            {
                Day = Ymd(day),
                GenaralLeaves = { Leave("T001", LeaveInfoType.General, day), Leave("T002", LeaveInfoType.General, day, approved: true) },
                SickLeaves = { Leave("T003", LeaveInfoType.Sick, day) },
                ShortLeaves = { Leave("T002", LeaveInfoType.Short, day) }
            });
            var cut = Render<Requests>();
            await cut.Find("input[type=date]").ChangeAsync(Ymd(day));
            await cut.Find(".input-group-append button").ClickAsync(new());
            cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll("#allr tbody tr").Count));
            return cut;
        }

        /// <summary>
        /// Clears the message box first, so the wait below ends only on the message this press
        /// raises. Then it ticks the boxes named by their checkbox ID suffix and presses the bottom
        /// button whose text is exactly button.
        /// </summary>
        private async Task Press(IRenderedComponent<Requests> cut, string button, params string[] ticked)
        {
            Kore.MsgBox = null;
            foreach (var id in ticked) await cut.Find($"#checkbox-{id}").ChangeAsync(true);
            await cut.FindAll(".fixed-bottom button").Single(b => b.TextContent == button).ClickAsync(new());
            cut.WaitForState(() => Kore.MsgBox != null && !Kore.IsLoading);
        }

        /// <summary>
        /// Reads the day back and picks a list by the leave type's numeric value, used as an index
        /// into General, Sick, Short; for example LeaveInfoType.Short indexes 2 and reads
        /// ShortLeaves. A null result gives false, and Single throws unless the teacher has exactly
        /// one leave of that type on the day.
        /// </summary>
        private async Task<bool> Approved(LeaveInfoType type, string teacherId) =>
            (await Kore.GetLeave(Ymd(day))).Val is LeaveDay d && new[] { d.GenaralLeaves, d.SickLeaves, d.ShortLeaves }[(int)type].Single(l => l.TeacherID == teacherId).Approved;

        [Fact]
        public async Task ViewsADayAndAcceptsOrDeclinesTheTickedRequests()
        {
            var cut = await Open();
            // Two of the four seeded leaves are General, and the short table's single row has one
            // cell per header column.
            Assert.Equal(2, cut.FindAll("#genl tbody tr").Count);
            Assert.Equal(cut.FindAll("#shortl tbody tr > *").Count, cut.FindAll("#shortl thead th").Count);

            // Only the ticked T001 General and T002 Short requests get approved; T003's sick leave
            // stays pending and the accepted row turns green.
            await Press(cut, "Accept Request", "T001-General", "T002-Short-sh");

            Assert.Equal("Success!", Kore.MsgBox.Title);
            Assert.True(await Approved(LeaveInfoType.General, "T001"));
            Assert.True(await Approved(LeaveInfoType.Short, "T002"));
            Assert.False(await Approved(LeaveInfoType.Sick, "T003"));
            cut.WaitForAssertion(() => Assert.Equal("table-success", cut.Find("#checkbox-T001-General").Closest("tr")!.ClassName));

            // Declining withdraws the approval that T002 was seeded with.
            await Press(cut, "Decline Request", "T002-General-g");

            Assert.Equal("Success!", Kore.MsgBox.Title);
            Assert.False(await Approved(LeaveInfoType.General, "T002"));
        }

        [Fact]
        public async Task ABatchMustHoldOnlyPendingToAcceptOnlyApprovedToDeclineAndNotBeEmpty()
        {
            var cut = await Open();
            // A batch that mixes pending T001 with already approved T002 is refused as a whole, so
            // T001 stays pending.
            await Press(cut, "Accept Request", "T001-General", "T002-General");
            Assert.Equal("Opps!", Kore.MsgBox.Title);
            Assert.False(await Approved(LeaveInfoType.General, "T001"));

            // No new box is ticked here; the refusal, with T002 staying approved, shows the
            // decline ran on the ticks left from the failed accept, pending T001 among them.
            await Press(cut, "Decline Request");
            Assert.Equal("Opps!", Kore.MsgBox.Title);
            Assert.True(await Approved(LeaveInfoType.General, "T002"));

            // Switching tab clears every tick, and accepting an empty batch only warns.
            await cut.Find(".nav-tabs li").ClickAsync(new());
            Assert.Empty(cut.FindAll("input[type=checkbox][checked]"));
            await Press(cut, "Accept Request");
            Assert.Equal("Warning!", Kore.MsgBox.Title);

            // After a reload under a wrong NIC fails, both buttons only warn even though T001 was
            // ticked before the reload; the NIC is put back before pressing.
            await cut.Find("#checkbox-T001-General").ChangeAsync(true);
            Kore.Teacher.Nic = "refused";
            await cut.Find(".input-group-append button").ClickAsync(new());
            cut.WaitForState(() => !Kore.IsLoading);
            Kore.Teacher.Nic = AdminNic;
            await Press(cut, "Accept Request");
            Assert.Equal("Warning!", Kore.MsgBox.Title);
            await Press(cut, "Decline Request");
            Assert.Equal("Warning!", Kore.MsgBox.Title);
        }
    }

    public class ShortLeaveTests : PageTest
    {
        private IRenderedComponent<ShortLeave> Open(string panel, DateTime day) =>
            Render<ShortLeave>(ps => ps.Add(p => p.TeacherID, TeacherId).Add(p => p.PanelType, panel).Add(p => p.Time, Ymd(day)));

        [Fact]
        public async Task ApprovesAndDeletesATeachersShortLeaveThroughTheSavedSession()
        {
            // A second client signs in as admin on its own. Its session JSON is what the control
            // gets back from the GetWebStore script call with the argument ut.
            var admin = new ClientKore() { IsLocalHost = true };
            Assert.NotNull(await admin.Auth(AdminId, AdminNic));
            JSInterop.Setup<string>("GetWebStore", "ut").SetResult(admin.GetSessionEJSON());
            var day = NextDay();
            await admin.SetShortLeave(Leave(TeacherId, LeaveInfoType.Short, day));

            // The control must approve the single short leave stored for that day as soon as it is
            // opened with the approv panel.
            var cut = Open("approv", day);
            cut.WaitForAssertion(() => Assert.Equal("ඔබ තෝරන ලද නිවාඩු සාර්ථකව අනුමත කරන ලදි.", cut.Find(".alert").TextContent));
            Assert.True(Assert.Single((await admin.GetShortLeave(Ymd(day))).Val).Approved);

            // With Kore's session emptied, the delete has to work from the session that
            // GetWebStore hands back; it removes the day's only short leave.
            Kore.Sessiondetails = new SessionDetails();
            cut = Open("delete", day);
            cut.WaitForAssertion(() => Assert.StartsWith("නිවාඩු ඉල්ලීම් සාර්ථකව", cut.Find(".alert").TextContent));
            Assert.Empty((await admin.GetShortLeave(Ymd(day))).Val);

            // Deleting again finds nothing and reports failure.
            cut = Open("delete", day);
            cut.WaitForAssertion(() => Assert.Equal("Failed To Delete Leave...", cut.Find(".alert").TextContent));
        }

        [Fact]
        public void WithoutASignedInTeacherSaysInvalidParameters()
        {
            // With no sign-in and no GetWebStore result prepared, the control reports invalid
            // parameters.
            var cut = Open("delete", NextDay());
            cut.WaitForAssertion(() => Assert.Equal("Invalid Parameters...", cut.Find(".alert").TextContent));
        }

        [Fact]
        public void PieChartPageDrawsTheValueWithItsTextAndColour()
        {
            // A value of 40 draws a 40-of-100 dash on the ring in the given colour, labelled with
            // the percentage and the text.
            var cut = Render<PieChart>(ps => ps.Add(p => p.Value, 40).Add(p => p.Txt, "Used").Add(p => p.Clr, "red"));
            var ring = cut.Find(".circle-chart__circle");
            Assert.Equal(("40,100", "red"), (ring.GetAttribute("stroke-dasharray"), ring.GetAttribute("stroke")));
            Assert.Equal("40%Used", string.Concat(cut.FindAll("text").Select(t => t.TextContent)));

            // A negative value draws no chart at all.
            cut.Render(ps => ps.Add(p => p.Value, -1));
            Assert.Empty(cut.FindAll("svg"));
        }
    }
}

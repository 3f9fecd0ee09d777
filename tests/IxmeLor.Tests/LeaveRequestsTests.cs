/*
 * Drives the leave-requests page for the signed-in teacher, addressed as my, against requests
 * stored through Kore beforehand. Each test places its leaves on fixed days of a different month
 * ahead. Every delete goes through the confirm dialog, where the typed answer decides whether it
 * happens. Results are read back through Kore's getters.
 */
using Bunit;
using IxmeLor.Pages;
using Xunit;

namespace IxmeLor.Tests
{
    public class LeaveRequestsTests : PageTest
    {
        private const string Teacher2 = "T002", Teacher2Nic = "902223334V";

        /// <summary>
        /// Gives the given day of the month that is monthsAhead from today; for example
        /// FirstOfMonth(5, 3) is the 3rd of the month five ahead. The days used are at most 10,
        /// which every month has.
        /// </summary>
        private static DateTime FirstOfMonth(int monthsAhead, int day = 1)
        {
            var m = DateTime.Today.AddMonths(monthsAhead);
            return new DateTime(m.Year, m.Month, day);
        }

        /// <summary>
        /// Month is the year followed by the unpadded month, or all, which together with Date opens
        /// the month holding that day.
        /// </summary>
        private IRenderedComponent<LeaveRequests> Open(string month, string date = null) =>
            Render<LeaveRequests>(ps => ps.Add(p => p.TeacherID, "my").Add(p => p.Month, month).Add(p => p.Date, date).Add(p => p.ShowPanel, "true"));

        private static AngleSharp.Dom.IElement Row(IRenderedComponent<LeaveRequests> cut, DateTime day) =>
            cut.FindAll("tbody tr").Single(r => r.TextContent.Contains(Ymd(day)));

        /// <summary>
        /// Presses the row's red button, types confirm into the dialog and presses the dialog's red
        /// button; in these tests Y or y deletes and n does not.
        /// </summary>
        private async Task Delete(IRenderedComponent<LeaveRequests> cut, DateTime day, string confirm)
        {
            await Row(cut, day).QuerySelector(".btn-danger")!.ClickAsync(new());
            await cut.Find("#tchdelModal .modal-footer input").ChangeAsync(confirm);
            await cut.Find("#tchdelModal .modal-footer .btn-danger").ClickAsync(new());
            cut.WaitForState(() => !Kore.IsLoading);
        }

        [Fact]
        public async Task ShowsTheMonthsRequestsSwitchesMonthAndDeletesAfterY()
        {
            await SignIn(Teacher2, Teacher2Nic);
            // The two leaves sit in different months, so switching the month picker shows one and
            // hides the other.
            DateTime general = FirstOfMonth(3), sick = FirstOfMonth(4);
            await Kore.SetGenaralLeave(Leave(Teacher2, LeaveInfoType.General, general));
            await Kore.SetSickLeave(Leave(Teacher2, LeaveInfoType.Sick, sick));

            var cut = Open($"{general.Year}{general.Month}");
            cut.WaitForAssertion(() => Assert.Contains("General", Row(cut, general).TextContent));
            Assert.Equal(3, cut.FindAll(".circle-chart").Count);

            await cut.Find("select").ChangeAsync($"{sick.Year}{sick.Month}");
            cut.WaitForAssertion(() => Assert.Contains("Sick", Row(cut, sick).TextContent));
            Assert.DoesNotContain(Ymd(general), cut.Find("tbody").TextContent);

            await Delete(cut, sick, "n");
            Assert.Equal("Opps!", Kore.MsgBox.Title);
            Assert.Single((await Kore.GetSickLeave(Ymd(sick))).Val);

            await Delete(cut, sick, "Y");
            Assert.Equal("Success!", Kore.MsgBox.Title);
            Assert.Empty((await Kore.GetSickLeave(Ymd(sick))).Val);
        }

        [Fact]
        public async Task ADayFromViewRequestOpensItsMonthWithTheDayHighlighted()
        {
            await SignIn(Teacher2, Teacher2Nic);
            var day = FirstOfMonth(6, 10);
            await Kore.SetShortLeave(Leave(Teacher2, LeaveInfoType.Short, day));

            var cut = Open("all", Ymd(day));

            // The highlighted row and the heading show that the page opened on the month of that
            // day.
            cut.WaitForAssertion(() => Assert.Contains("table-info", Row(cut, day).ClassName));
            Assert.Contains($"Year : {day.Year} | Month : {day.Month} ", cut.Find("h5").TextContent);
        }

        [Fact]
        public async Task DeleteCallsTheDeleteOfTheLeavesType()
        {
            await SignIn(Teacher2, Teacher2Nic);
            DateTime general = FirstOfMonth(5, 1), sick = FirstOfMonth(5, 2), shortDay = FirstOfMonth(5, 3);
            await Kore.SetGenaralLeave(Leave(Teacher2, LeaveInfoType.General, general));
            await Kore.SetSickLeave(Leave(Teacher2, LeaveInfoType.Sick, sick));
            await Kore.SetShortLeave(Leave(Teacher2, LeaveInfoType.Short, shortDay));
            var cut = Open($"{general.Year}{general.Month}");
            // Row throws until the third day's row is listed, so this waits for the whole month to
            // load.
            cut.WaitForAssertion(() => Row(cut, shortDay));

            foreach (var day in new[] { general, sick, shortDay })
            {
                await Delete(cut, day, "y");
                Assert.Equal("Success!", Kore.MsgBox.Title);
                await cut.Find("#tchdelModal .modal-footer .btn-success").ClickAsync(new());
            }

            // An empty month history shows that each of the three deletes reached the store for
            // its own type.
            Assert.Empty((await Kore.GetTeacherHistory(Teacher2, $"{general.Year}{general.Month}")).Val.Histories);
        }
    }
}

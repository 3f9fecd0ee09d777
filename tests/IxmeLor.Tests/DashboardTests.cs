/*
 * Drives the dashboard through bUnit, signed in as a teacher or as the admin. The page holds three
 * request forms: #dayModal for General leave, #sickModal and #shortModal. Each form can check a
 * single day, and some can also take a list of days. The helpers replay one step in a given form,
 * and the tests then read what was stored back through Kore's per-type getters. Open waits for the
 * three yearly charts and for loading to end before any step, and Check waits again after each day
 * check.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components.Web;
using IxmeLor.Pages;
using Xunit;

namespace IxmeLor.Tests
{
    public class DashboardTests : PageTest
    {
        private IRenderedComponent<Dashboard> Open()
        {
            var cut = Render<Dashboard>();
            cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll(".circle-chart").Count));
            cut.WaitForState(() => !Kore.IsLoading);
            Thread.Sleep(200); // the first render loads the three modals' day; let all three answer
            return cut;
        }

        /// <summary>
        /// Checks one day in a form: types the date, presses the button beside it and waits for the
        /// answer.
        /// </summary>
        private async Task Check(IRenderedComponent<Dashboard> cut, string modal, DateTime day)
        {
            await cut.Find($"{modal} input[type=date]").ChangeAsync(Ymd(day));
            await cut.Find($"{modal} .input-group-prepend button").ClickAsync(new());
            cut.WaitForState(() => !Kore.IsLoading);
        }

        /// <summary>
        /// Fills in the reason and presses the form's red submit button; no wait follows, so
        /// callers wait on the alert they expect.
        /// </summary>
        private static async Task Submit(IRenderedComponent<Dashboard> cut, string modal, string reason = "Family matter")
        {
            await cut.Find($"{modal} textarea").ChangeAsync(reason);
            await cut.Find($"{modal} .modal-footer .btn-danger").ClickAsync(new());
        }

        /// <summary>
        /// Finds the row of a form's day table that shows the day; Single throws when none or
        /// several do, so this also asserts the day is listed once.
        /// </summary>
        private static IElement Row(IRenderedComponent<Dashboard> cut, string modal, DateTime day) =>
            cut.FindAll($"{modal} tbody tr").Single(r => r.TextContent.Contains(Ymd(day)));

        /// <summary>
        /// Adds a day to a form's list: the grey button in the table opens the nested dialog (the
        /// one with class show), where the date is typed and confirmed.
        /// </summary>
        private static async Task AddDay(IRenderedComponent<Dashboard> cut, string modal, DateTime day)
        {
            await cut.Find($"{modal} tbody .btn-secondary").ClickAsync(new());
            await cut.Find($"{modal} .modal.show input[type=date]").ChangeAsync(Ymd(day));
            await cut.Find($"{modal} .modal.show .btn-success").ClickAsync(new());
        }

        [Fact]
        public async Task ShowsTheTeachersNameTheYearlyChartAndTheAdminLinks()
        {
            await SignIn(AdminId, AdminNic);
            // A sick leave is stored on the first of January this year, and signing in again
            // fetches the yearly history that now counts it.
            await Kore.SetSickLeave(Leave(AdminId, LeaveInfoType.Sick, new DateTime(DateTime.Today.Year, 1, 1)));
            await SignIn(AdminId, AdminNic);

            var cut = Open();

            Assert.Equal("Nimal Perera", cut.Find("h2").TextContent);
            // The day picker's minimum is today, so past days cannot be picked.
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), cut.Find("#dayModal input[type=date]").GetAttribute("min"));
            var charts = cut.FindAll($"a[href='/LeaveReqs/my/{DateTime.Now.Year}{DateTime.Now.Month}/true'] .circle-chart");
            // Each chart links to this month's requests; the single sick day shows as 5%, and the
            // other two types as 0%.
            Assert.Equal(new[] { "0%General Leave", "5%Sick Leave", "0%Short Leave" }, charts.Select(c => string.Concat(c.QuerySelectorAll("text").Select(t => t.TextContent))));
            Assert.NotNull(cut.Find("a[href='/Requests']"));
            Assert.NotNull(cut.Find("a[href='/Teachers']"));
        }

        [Fact]
        public async Task TeacherSeesNoAdminLinks()
        {
            await SignIn();
            var cut = Open();
            Assert.Empty(cut.FindAll("a[href='/Requests'], a[href='/Teachers']"));
        }

        [Fact]
        public async Task RequestsGeneralLeaveForOneDay()
        {
            await SignIn();
            var day = NextDay();
            var cut = Open();

            await Check(cut, "#dayModal", day);
            // This radio stores the day as Half Day, as the check below shows.
            await cut.Find("#dayModal #customRadio2c").ClickAsync(new());
            await Submit(cut, "#dayModal");

            cut.WaitForAssertion(() => cut.Find("#dayModal .modal-body .alert-success"));
            Assert.Equal("Success!", Kore.MsgBox.Title);
            var stored = Assert.Single((await Kore.GetGenaralLeave(Ymd(day))).Val);
            // A new request is stored pending, with the teacher, time span and reason that were
            // given.
            Assert.Equal((TeacherId, "Half Day", "Family matter", false), (stored.TeacherID, stored.TimeSpan, stored.Reason, stored.Approved));
        }

        [Fact]
        public async Task PicksSeveralDaysChecksThemAndRequestsGeneralLeave()
        {
            await SignIn();
            DateTime d1 = NextDay(), d2 = NextDay(), booked = NextDay(), d4 = NextDay(), d5 = NextDay();
            // booked already holds a sick leave, so checking it must be flagged.
            await Kore.SetSickLeave(Leave(TeacherId, LeaveInfoType.Sick, booked));
            var cut = Open();
            // The dark alert's link switches the form to a list of days.
            await cut.Find("#dayModal .alert-dark a").ClickAsync(new());

            await AddDay(cut, "#dayModal", d1);
            await AddDay(cut, "#dayModal", d2);
            // d2's row is edited into booked with the half-day radio, then d1 is removed, leaving
            // booked and d4; rows holding a date are counted by the dash in the date.
            await Row(cut, "#dayModal", d2).QuerySelector(".btn-warning")!.ClickAsync(new());
            await cut.Find("#dayModal .modal.show input[type=date]").ChangeAsync(Ymd(booked));
            await cut.Find("#dayModal .modal.show #customRadio2ce").ClickAsync(new());
            await cut.Find("#dayModal .modal.show .btn-success").ClickAsync(new());
            await AddDay(cut, "#dayModal", d4);
            await Row(cut, "#dayModal", d1).QuerySelector(".btn-danger")!.ClickAsync(new());
            Assert.Equal(2, cut.FindAll("#dayModal tbody tr").Count(r => r.TextContent.Contains('-')));
            Assert.Contains("Half Day", Row(cut, "#dayModal", booked).TextContent);

            // Checking marks booked red, because the teacher already has leave that day, and d4
            // green; the message offers a My Requests button and is cleared afterwards.
            await cut.Find("#dayModal tbody .btn-primary").ClickAsync(new());
            cut.WaitForAssertion(() => Assert.Equal("table-danger", Row(cut, "#dayModal", booked).ClassName));
            Assert.Equal("table-success", Row(cut, "#dayModal", d4).ClassName);
            Assert.Contains("My Requests", Kore.MsgBox.Buttons.Keys);
            Kore.MsgBox = null;

            // Swapping booked for d5 and checking again must pass before submitting. d4 and d5 are
            // then each stored once as part of a multiple request, while d2, edited away, holds
            // nothing.
            await Row(cut, "#dayModal", booked).QuerySelector(".btn-danger")!.ClickAsync(new());
            await AddDay(cut, "#dayModal", d5);
            await cut.Find("#dayModal tbody .btn-primary").ClickAsync(new());
            cut.WaitForAssertion(() => Assert.Equal("table-success", Row(cut, "#dayModal", d5).ClassName));
            await Submit(cut, "#dayModal");

            cut.WaitForAssertion(() => cut.Find("#dayModal .modal-body .alert-success"));
            foreach (var day in new[] { d4, d5 })
                Assert.True(Assert.Single((await Kore.GetGenaralLeave(Ymd(day))).Val).IsMultiple);
            Assert.Empty((await Kore.GetGenaralLeave(Ymd(d2))).Val);
        }

        [Fact]
        public async Task RequestsSickLeaveForSeveralDays()
        {
            await SignIn();
            DateTime d1 = NextDay(), d2 = NextDay();
            var cut = Open();
            await cut.Find("#sickModal .alert-dark a").ClickAsync(new());
            // Both added days are checked together; waiting for the second row to turn green makes
            // sure the check has answered before submitting.
            await AddDay(cut, "#sickModal", d1);
            await AddDay(cut, "#sickModal", d2);
            await cut.Find("#sickModal tbody .btn-primary").ClickAsync(new());
            cut.WaitForAssertion(() => Assert.Equal("table-success", Row(cut, "#sickModal", d2).ClassName));

            await Submit(cut, "#sickModal");

            cut.WaitForAssertion(() => cut.Find("#sickModal .modal-body .alert-success"));
            foreach (var day in new[] { d1, d2 })
                Assert.Equal(TeacherId, Assert.Single((await Kore.GetSickLeave(Ymd(day))).Val).TeacherID);
        }

        [Fact]
        public async Task RequestsShortLeaveWithATimeSlot()
        {
            await SignIn();
            var day = NextDay();
            var cut = Open();

            await Check(cut, "#shortModal", day);
            // This radio picks the 12.30 to 1.30 P.M slot, which is stored word for word as the
            // time span.
            await cut.Find("#shortModal #customRadio2").ClickAsync(new());
            await Submit(cut, "#shortModal");

            cut.WaitForAssertion(() => cut.Find("#shortModal .modal-body .alert-success"));
            Assert.Equal("12.30 P.M - 1.30 P.M", Assert.Single((await Kore.GetShortLeave(Ymd(day))).Val).TimeSpan);
        }

        [Fact]
        public async Task QuotaAllowsFewerThanTheMaximumAndOnlyUrgentRequestsPastIt()
        {
            await SignIn(AdminId, AdminNic);
            DateTime nine = NextDay(), full = NextDay();
            // Builds n leaves of one type on one day for made-up teachers X1 to Xn.
            List<LeaveInfo> Others(LeaveInfoType type, DateTime day, int n) => Enumerable.Range(1, n).Select(i => Leave($"X{i}", type, day)).ToList();
            // The day nine stays one under the limits the stub server keeps (10 General and 6
            // Short a day), and the day full reaches them.
            await Kore.SetLeave(new LeaveDay() { Day = Ymd(nine), GenaralLeaves = Others(LeaveInfoType.General, nine, 9), ShortLeaves = Others(LeaveInfoType.Short, nine, 5) });
            await Kore.SetLeave(new LeaveDay() { Day = Ymd(full), GenaralLeaves = Others(LeaveInfoType.General, full, 10), ShortLeaves = Others(LeaveInfoType.Short, full, 6) });
            await SignIn();
            var cut = Open();

            // On nine both forms still offer submit; on full both the general and short forms show
            // a danger alert and no submit button.
            await Check(cut, "#dayModal", nine);
            Assert.NotNull(cut.Find("#dayModal .modal-footer .btn-danger"));
            Assert.NotNull(cut.Find("#shortModal .modal-footer .btn-danger"));

            await Check(cut, "#dayModal", full);
            foreach (var modal in new[] { "#dayModal", "#shortModal" })
            {
                Assert.NotNull(cut.Find($"{modal} .modal-body .alert-danger"));
                Assert.Empty(cut.FindAll($"{modal} .modal-footer .btn-danger"));
            }
            // The quota alert disappears in list mode; the stub server applies its quota only to
            // single-day requests that are not urgent. Switching back and following the warning's
            // link then lets the request through, stored as urgent.
            await cut.Find("#dayModal .alert-dark a").ClickAsync(new());
            Assert.Empty(cut.FindAll("#dayModal .modal-body .alert-danger"));
            Assert.NotNull(cut.Find("#dayModal textarea"));
            await cut.Find("#dayModal .alert-dark a").ClickAsync(new());
            await cut.Find("#dayModal .modal-body .alert-warning a").ClickAsync(new());
            await Submit(cut, "#dayModal");
            cut.WaitForAssertion(() => cut.Find("#dayModal .modal-body .alert-success"));
            Assert.True((await Kore.GetGenaralLeave(Ymd(full))).Val.Single(l => l.TeacherID == TeacherId).IsUrgent);

            // The general leave is removed first, because the stub server refuses a second leave
            // by the same teacher on one day, whatever its type.
            await Kore.DeleteGenaralLeave(Leave(TeacherId, LeaveInfoType.General, full));
            await Check(cut, "#shortModal", full);
            await cut.Find("#shortModal .modal-body .alert-warning a").ClickAsync(new());
            await Submit(cut, "#shortModal");
            cut.WaitForAssertion(() => cut.Find("#shortModal .modal-body .alert-success"));
            Assert.True((await Kore.GetShortLeave(Ymd(full))).Val.Single(l => l.TeacherID == TeacherId).IsUrgent);
        }

        [Fact]
        public async Task ABookingBlocksAllThreeSingleDayForms()
        {
            await SignIn();
            var day = NextDay();
            await Kore.SetSickLeave(Leave(TeacherId, LeaveInfoType.Sick, day));
            var cut = Open();

            // Checking the day in the short form alone makes all three forms show the booking,
            // with a View Request link and no submit button.
            await Check(cut, "#shortModal", day);

            foreach (var modal in new[] { "#dayModal", "#sickModal", "#shortModal" })
            {
                Assert.Contains("View Request", cut.Find($"{modal} .modal-body .alert-warning a").TextContent);
                Assert.Empty(cut.FindAll($"{modal} .modal-footer .btn-danger"));
            }
            await cut.Find("#dayModal .modal-body .alert-warning a").ClickAsync(new());
            // The link opens all of the teacher's requests with that day picked.
            Assert.EndsWith($"/LeaveReqs/my/all/{Ymd(day)}/true", Uri);
        }

        [Fact]
        public async Task GeneralLeaveIsRefusedWithoutAReasonOrWithoutTwoCheckedDays()
        {
            await SignIn();
            var cut = Open();
            // A reason of only whitespace is refused before anything else.
            await Submit(cut, "#dayModal", " ");
            Assert.Equal("Please Enter Reason.", Kore.MsgBox.Message);

            // In list mode the refusals come in this order: no days, one day, then two days not
            // yet checked.
            await cut.Find("#dayModal .alert-dark a").ClickAsync(new());
            await Submit(cut, "#dayModal");
            Assert.Equal("Please Add Days.", Kore.MsgBox.Message);

            await AddDay(cut, "#dayModal", NextDay());
            await Submit(cut, "#dayModal");
            Assert.StartsWith("Please Select More Than One Day", Kore.MsgBox.Message);

            await AddDay(cut, "#dayModal", NextDay());
            await Submit(cut, "#dayModal");
            Assert.StartsWith("Please Click 'Check Added Days'", Kore.MsgBox.Message);

            var day = NextDay();
            await AddDay(cut, "#dayModal", day);
            // Cleared so the next message surely comes from adding the same day twice; the
            // duplicate is not listed, leaving three date rows.
            Kore.MsgBox = null;
            await AddDay(cut, "#dayModal", day);
            Assert.Equal("Date Already Selected.", Kore.MsgBox.Message);
            Assert.Equal(3, cut.FindAll("#dayModal tbody tr").Count(r => r.TextContent.Contains('-')));
        }
    }
}

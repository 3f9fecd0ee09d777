// Stand-in for the leave API server that ClientKore posts to; that server is not part of this project.
// It keeps its data in memory, starting from teachers.json, and answers on https://localhost:6001/api.
using System.Text.Json;
using IxmeLor;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddCors();
var app = builder.Build();
app.UseCors(p => p.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod());

var json = new JsonSerializerOptions();
var teachers = JsonSerializer.Deserialize<List<Teacher>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "teachers.json")));
var leaves = new List<StoredLeave>();
var limits = new Dictionary<string, int> { ["General"] = 10, ["Short"] = 6 };
string[] types = { "General", "Sick", "Short" };

// Every call posts a JSON string holding Transmit<T>; every call but Auth needs a stored teacher's ID and NIC.
void Post<T, TR>(string path, Func<Teacher, T, ExeResult<TR>> handle) =>
    app.MapPost("/api/" + path, async (HttpRequest req) =>
    {
        var tx = JsonSerializer.Deserialize<Transmit<T>>(await JsonSerializer.DeserializeAsync<string>(req.Body), json);
        lock (leaves)
        {
            var user = teachers.FirstOrDefault(t => t.ID == tx.ID && t.Nic == tx.Pass);
            return Results.Json(user == null ? new ExeResult<TR>(401, "Incorrect ID or password") : handle(user, tx.Val), json);
        }
    });

ExeResult<TR> Ok<TR>(TR val) => new ExeResult<TR>(true) { Val = val };
DateTime DayOf(StoredLeave s) => DateTime.ParseExact(s.Info.Day, "yyyy-MM-dd", null);
List<LeaveInfo> Of(string type, string day) => leaves.Where(s => s.Info.Type == type && s.Info.Day == day).Select(s => s.Info).ToList();
TeacherYearHistory YearHistory(string id, int year) => new TeacherYearHistory
{
    TeacherID = id, Year = year,
    LeaveCounts = types.ToDictionary(t => t, t => leaves.Count(s => s.Info.TeacherID == id && s.Info.Type == t && DayOf(s).Year == year))
};
LeaveInfo Copy(LeaveInfo l, string type, string day, string time) => new LeaveInfo
{
    Type = type, Day = day, TimeSpan = time, TeacherID = l.TeacherID, TeacherName = l.TeacherName, Reason = l.Reason,
    MultipleReqDay = l.MultipleReqDay, IsUrgent = l.IsUrgent, IsMultiple = l.IsMultiple
};

Post<string, TchAuth>("Auth", (u, id) => Ok(new TchAuth { Teacher = u, History = YearHistory(u.ID, DateTime.Now.Year) }));
Post<string, Teacher>("Teacher/get", (u, id) => teachers.FirstOrDefault(t => t.ID == id) is Teacher t ? Ok(t) : new(404, "No such teacher"));
Post<Teacher, Teacher>("Teacher/set", (u, t) =>
{
    if (string.IsNullOrWhiteSpace(t.ID)) return new(400, "Teacher ID is blank");
    teachers.RemoveAll(o => o.ID == t.ID);
    teachers.Add(t);
    return Ok(t);
});
Post<string, string>("Teacher/delete", (u, id) =>
{
    if (teachers.RemoveAll(t => t.ID == id) == 0) return new(404, "No such teacher");
    leaves.RemoveAll(s => s.Info.TeacherID == id);
    return Ok(id);
});
Post<string, List<Teacher>>("Teacher/all/get", (u, v) => Ok(teachers));
Post<LeaveHistoryMonth, LeaveHistoryMonth>("Teacher/history/get", (u, m) =>
{
    m.Histories = leaves.Where(s => s.Info.TeacherID == m.TeacherID && $"{DayOf(s).Year}{DayOf(s).Month}" == m.Month)
        .Select(s => new LeaveHistory
        {
            Type = s.Info.Type, ReqDay = s.Info.Day, MultipleReqDay = s.Info.MultipleReqDay, When = s.When,
            Approved = s.Info.Approved, IsUrgent = s.Info.IsUrgent, IsMultiple = s.Info.IsMultiple
        }).ToList();
    return Ok(m);
});
Post<TeacherYearHistory, TeacherYearHistory>("Teacher/history/year/get", (u, y) => Ok(YearHistory(y.TeacherID, y.Year)));

Post<string, LeaveDay>("Leave/get", (u, day) => Ok(new LeaveDay { Day = day, GenaralLeaves = Of("General", day), SickLeaves = Of("Sick", day), ShortLeaves = Of("Short", day) }));
Post<LeaveDay, LeaveDay>("Leave/set", (u, d) =>
{
    leaves.RemoveAll(s => s.Info.Day == d.Day);
    foreach (var l in d.GenaralLeaves.Concat(d.SickLeaves).Concat(d.ShortLeaves)) leaves.Add(new StoredLeave(l, DateTime.Now));
    return Ok(d);
});
foreach (var (name, type) in new[] { ("genaralleave", "General"), ("sickleave", "Sick"), ("shortleave", "Short") })
{
    Post<string, List<LeaveInfo>>($"Leave/{name}/get", (u, day) => Ok(Of(type, day)));
    Post<LeaveInfo, LeaveInfo>($"Leave/{name}/set", (u, l) =>
    {
        var days = l.IsMultiple ? l.MultipleReqDay.Select(d => Copy(l, type, d.Key, d.Value)).ToList() : new List<LeaveInfo> { Copy(l, type, l.Day, l.TimeSpan) };
        if (days.Any(d => leaves.Any(s => s.Info.TeacherID == l.TeacherID && s.Info.Day == d.Day)))
            return new(409, "The teacher already holds a leave on that day");
        if (!l.IsMultiple && !l.IsUrgent && limits.TryGetValue(type, out int max) && Of(type, l.Day).Count >= max)
            return new(1, "The day's quota is full");
        foreach (var d in days) leaves.Add(new StoredLeave(d, DateTime.Now));
        return Ok(l);
    });
    Post<LeaveInfo, LeaveInfo>($"Leave/{name}/delete", (u, l) =>
        leaves.RemoveAll(s => s.Info.TeacherID == l.TeacherID && s.Info.Type == type && s.Info.Day == l.Day) == 0 ? new(404, "No such leave") : Ok(l));
}
foreach (var (path, approved) in new[] { ("Leave/allowleave/multi/set", true), ("Leave/declineleave/multi/set", false) })
    Post<ADLeavesTX, ADLeavesTX>(path, (u, tx) =>
    {
        foreach (var l in tx.Data)
            foreach (var s in leaves.Where(s => s.Info.TeacherID == l.TeacherID && s.Info.Type == l.Type && s.Info.Day == l.Day))
                s.Info.Approved = approved;
        return Ok(tx);
    });
Post<CheckLeaveTX, CheckLeaveRX>("Leave/check/days", (u, c) => Ok(new CheckLeaveRX
{
    Info = c.Days.ToDictionary(d => d, d => leaves.FirstOrDefault(s => s.Info.TeacherID == c.Id && s.Info.Day == d) is StoredLeave s
        ? new CheckLeaveRXInfo(false, Enum.Parse<LeaveInfoType>(s.Info.Type)) : new CheckLeaveRXInfo { CanReq = true })
}));

app.Run("https://localhost:6001");

record StoredLeave(LeaveInfo Info, DateTime When);

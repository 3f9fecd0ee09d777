/*
 * Holds the client's shared session state and wraps every server call. Each endpoint method
 * forwards to PostSvr, which wraps the value with the current teacher's ID and Nic, POSTs it to
 * ServerURL plus a path suffix, and parses the reply as an ExeResult. Auth must run first, because
 * PostSvr reads Teacher.ID and Teacher.Nic. Session state lives in Sessiondetails, which can be
 * exported as encrypted text and restored through UseSession. Failures are logged to the console,
 * and network errors also set MsgBox for the UI.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using IxmeLor.Shared;

namespace IxmeLor
{
  public partial class ClientKore
  {   
    /// <summary>
    /// Program sets this from IsDevelopment. It decides which base address ServerURL returns.
    /// </summary>
    public bool IsLocalHost = false;

    public string ServerURL { get{ return IsLocalHost ? "https://localhost:6001/api" : "https://leave-api.example/api"; } }
    
    /// <summary>
    /// Gets a fresh random 32-byte key for each instance. GetSessionEJSON uses it, and because the
    /// output is packed, UseSession can decrypt it later without this instance.
    /// </summary>
    public ShallowCrypto shallowCrypto = new ShallowCrypto(32);

    /// <summary>
    /// The indented options also serve for all parsing in FromJSON. The compact options are used
    /// only for the session export.
    /// </summary>
    public JsonSerializerOptions JsonOptions = new JsonSerializerOptions() { WriteIndented = true };
    public JsonSerializerOptions CompactJsonOptions = new JsonSerializerOptions() { WriteIndented = false };
    public string ToJSON<T>(T Obj) { return JsonSerializer.Serialize(Obj, JsonOptions); }
    public T FromJSON<T>(string JSON) { return JsonSerializer.Deserialize<T>(JSON, JsonOptions); }
    public string ToCompactJSON<T>(T Obj) { return JsonSerializer.Serialize(Obj, CompactJsonOptions); }

    public void Log(string S) { System.Console.WriteLine(" >> " + S); }
    public void LogErr(Exception ex) { System.Console.WriteLine(ErrorMsg(ex)); }
    /// <summary>
    /// Puts the outer exception, its message and stack trace, and the inner exception's text,
    /// message and stack into one block. The null-conditional operators leave the inner fields
    /// empty when there is no inner exception.
    /// </summary>
    public string ErrorMsg(Exception ex) { return string.Format(" !> {0} {1} \n Stack : \n{2} \n \n Inner [{3} {4} {5} \n]", 
      ex, ex.Message, ex.StackTrace, ex.InnerException, ex.InnerException?.Message, ex.InnerException?.StackTrace); }

    /// <summary>
    /// Reads through to Sessiondetails and returns null if that is null. The setter creates
    /// Sessiondetails first, so setting a teacher always works.
    /// </summary>
    public Teacher Teacher
    {
      get{ return Sessiondetails?.Teacher; }
      set{
        if (Sessiondetails == null) { Sessiondetails = new(); }
        Sessiondetails.Teacher = value; 
      }
    }
    TeacherYearHistory _TeacherHistory{get;set;}
    /// <summary>
    /// Caches the current year's history. It fetches only when nothing is cached and the signed-in
    /// teacher has a non-empty ID. A failed fetch returns null and caches nothing, so the next call
    /// tries again.
    /// </summary>
    public async Task<TeacherYearHistory> GetTeacherHistory()
    {
      if(_TeacherHistory == null && Teacher != null && Teacher.ID.Length > 0)
      {
        ExeResult<TeacherYearHistory> ExR = await GetTeacherYearHistory(Teacher.ID, DateTime.Now.Year);
        if(ExR.Success){
          _TeacherHistory = ExR.Val;
          return _TeacherHistory;
        }
        return null;
      }
      return _TeacherHistory;
    }
    public void SetTeacherHistory(TeacherYearHistory value) {_TeacherHistory = value; }
    public bool IsAuthed 
    { 
      get{ return Sessiondetails != null? Sessiondetails.IsAuthed : false; }
      set{
        if (Sessiondetails == null) { Sessiondetails = new(); }
        Sessiondetails.IsAuthed = value; 
      }
    }
    public SessionDetails Sessiondetails { get; set; } = new();

    public MessageBoxClass MsgBox;
    public bool IsLoading = false;


    /// <summary>
    /// Replaces the whole session only if decryption and parsing both succeed. Empty input, bad
    /// Base64 or bad JSON leaves the current session as it was and returns false. The static packed
    /// decryptor reads the key from the text itself, so this instance's key plays no part.
    /// </summary>
    public bool UseSession(string ejson)
    {
      if (string.IsNullOrEmpty(ejson)) { return false; }
      try
      {          
         string json = ShallowCrypto.DecryptPackedFromBase64AndToString(ejson);
          SessionDetails s = FromJSON<SessionDetails>(json);          
          Sessiondetails = s;
          return true;
      } catch (Exception ex) {LogErr(ex);  }
      return false;
    }
    /// <summary>
    /// Encrypts compact JSON with Pack set to true, which puts the encrypted key in the output so
    /// the static decryptor in UseSession can read it back.
    /// </summary>
    public string GetSessionEJSON() { return shallowCrypto.EncryptToBase64(ToCompactJSON(Sessiondetails),true);  }
    
    /// <summary>
    /// Any exception is turned into a failed result with Code 404 and a warning MsgBox. This covers
    /// a missing Teacher, network errors and unreadable replies alike. A new HttpClient is created
    /// for each call.
    /// </summary>
    public async Task<ExeResult<TR>> PostSvr<T,TR>(string SuffixPath, T Val)
    {
      try
        {
          HttpClient hc = new HttpClient();

          // Credentials come from the current Teacher, with Nic sent as the password.
          Transmit<T> postTx = new Transmit<T>() { ID = Teacher.ID, Pass =Teacher.Nic, Val= Val };
          string JPay = ToJSON(postTx);
          Log("POST " + SuffixPath);

          // The envelope is already JSON text, so PostAsJsonAsync sends it as a JSON string value.
          var resp =  await hc.PostAsJsonAsync(ServerURL + "/" + SuffixPath, JPay);
          ExeResult<TR> er = FromJSON<ExeResult<TR>>( (await resp.Content.ReadAsStringAsync()));
          return er;
        }
        catch (Exception ex)
        {
            string ErrMsg = "Cannot connect to the Server. Check internet Connection \n Error \n " + ErrorMsg(ex);
            MsgBox = new("Opps!" ,"No Internet. Check Your Internet Connection."){BgColor="warning"};
            Log(ErrMsg);
            return new()
            {
                Success = false,
                Code = 404,
                Msg = ErrMsg
            };
        }
    }
    /// <summary>
    /// Before the request, it installs a temporary Teacher whose Nic is the password, so PostSvr
    /// can send the credentials. On success, the server's Teacher and History replace the temporary
    /// values. On failure, Teacher and history are cleared and null is returned.
    /// </summary>
    public async Task<Teacher> Auth(string UserId , string Password)
    {
        IsAuthed = false;
        Teacher = new(UserId , "" , Password, false);

        ExeResult<TchAuth> er = await PostSvr<string , TchAuth>("Auth", UserId);

        if (er.Success) 
        { 
          Log("Login " + ToJSON( er?.Val));
          Teacher = er.Val.Teacher;
          SetTeacherHistory(er.Val.History);
          
          IsAuthed = true;

          
          return er.Val.Teacher; 
        }

        Teacher = null;
        SetTeacherHistory(null);
        Log("Login Failed " + ToJSON( er));
        return null;
    }
    // ----------------------- TEACHERS
    public async Task<ExeResult<Teacher>> GetTeacher(string id)
    {
      ExeResult<Teacher> er = await PostSvr<string , Teacher>("Teacher/get",id);
      return er;
    }
    public async Task<ExeResult<Teacher>> SetTeacher(Teacher tch)
    {
      ExeResult<Teacher> er = await PostSvr<Teacher , Teacher>("Teacher/set",tch);
      return er;
    }
    public async Task<ExeResult<string>> DeleteTeacher(string id)
    {
      ExeResult<string> er = await PostSvr<string , string>("Teacher/delete",id);
      return er;
    }
    public async Task<ExeResult<List<Teacher>>> GetTeachers()
    {
      // The endpoint ignores no value here; "1" is simply the value sent as the request payload.
      ExeResult<List<Teacher>> er = await PostSvr<string,List<Teacher>>("Teacher/all/get","1");
      return er;
    }
    public async Task<ExeResult<LeaveHistoryMonth>> GetTeacherHistory(string TeacherID , string Month)
    {
      // Only TeacherID and Month are sent. Histories is null, and the reply fills it.
      ExeResult<LeaveHistoryMonth> er = await PostSvr<LeaveHistoryMonth,LeaveHistoryMonth>("Teacher/history/get",
          new(){Month = Month, TeacherID = TeacherID, Histories=null});
      return er;
    }
    public async Task<ExeResult<TeacherYearHistory>> GetTeacherYearHistory(string TeacherID, int Year)
    {
      ExeResult<TeacherYearHistory> er = await PostSvr<TeacherYearHistory,TeacherYearHistory>("Teacher/history/year/get",
          new(){ TeacherID = TeacherID, Year=Year, LeaveCounts = null});
      return er;
    }

    // ----------------------- LEAVES
    public async Task<ExeResult<LeaveDay>> GetLeave(string day)
    {
      ExeResult<LeaveDay> er = await PostSvr<string,LeaveDay>("Leave/get",day);
      return er;
    }
    public async Task<ExeResult<LeaveDay>> SetLeave(LeaveDay day)
    {
      ExeResult<LeaveDay> er = await PostSvr<LeaveDay,LeaveDay>("Leave/set",day);
      return er;
    }
    // ----------------------- GENARAL LEAVES
    public int MaxGenaralLeavesPerDay = 10;
    public int MaxShortLeavesPerDay = 6;

    public int StandardGenaralLvePerTch = 20;
    public int StandardSickLvePerTch = 20;
    public int StandardShortLvePerTch = 20;

    public async Task<ExeResult<List<LeaveInfo>>> GetGenaralLeave(string day)
    {
      ExeResult<List<LeaveInfo>> er = await PostSvr<string,List<LeaveInfo>>("Leave/genaralleave/get",day);
      return er;
    }
    public async Task<ExeResult<LeaveInfo>> SetGenaralLeave(LeaveInfo lve)
    {
      ExeResult<LeaveInfo> er = await PostSvr<LeaveInfo,LeaveInfo>("Leave/genaralleave/set",lve);
      return er;
    }    

    public async Task<ExeResult<LeaveInfo>> DeleteGenaralLeave(LeaveInfo lve)
    {
      ExeResult<LeaveInfo> er = await PostSvr<LeaveInfo,LeaveInfo>("Leave/genaralleave/delete",lve);
      return er;
    }

    // ----------------------- SICK LEAVES
    public async Task<ExeResult<List<LeaveInfo>>> GetSickLeave(string day)
    {
      ExeResult<List<LeaveInfo>> er = await PostSvr<string,List<LeaveInfo>>("Leave/sickleave/get",day);
      return er;
    }
    public async Task<ExeResult<LeaveInfo>> SetSickLeave(LeaveInfo lve)
    {
      ExeResult<LeaveInfo> er = await PostSvr<LeaveInfo,LeaveInfo>("Leave/sickleave/set",lve);
      return er;
    }

    public async Task<ExeResult<LeaveInfo>> DeleteSickLeave(LeaveInfo lve)
    {
      ExeResult<LeaveInfo> er = await PostSvr<LeaveInfo,LeaveInfo>("Leave/sickleave/delete",lve);
      return er;
    }
    // ----------------------- SHORT LEAVES
    public async Task<ExeResult<List<LeaveInfo>>> GetShortLeave(string day)
    {
      ExeResult<List<LeaveInfo>> er = await PostSvr<string,List<LeaveInfo>>("Leave/shortleave/get",day);
      return er;
    }
    public async Task<ExeResult<LeaveInfo>> SetShortLeave(LeaveInfo lve)
    {
      ExeResult<LeaveInfo> er = await PostSvr<LeaveInfo,LeaveInfo>("Leave/shortleave/set",lve);
      return er;
    }

    public async Task<ExeResult<LeaveInfo>> DeleteShortLeave(LeaveInfo lve)
    {
      ExeResult<LeaveInfo> er = await PostSvr<LeaveInfo,LeaveInfo>("Leave/shortleave/delete",lve);
      return er;
    }
    // ----------------------- MULTIPLE LEAVES
    public async Task<bool> AllowLeaves(List<LeaveInfo> lst)
    {
      ExeResult<ADLeavesTX> er = await PostSvr<ADLeavesTX,ADLeavesTX>("Leave/allowleave/multi/set",
        new(){ Data = lst});
      return er.Success;
    }

    public async Task<bool> DeclineLeaves(List<LeaveInfo> lst)
    {
      ExeResult<ADLeavesTX> er = await PostSvr<ADLeavesTX,ADLeavesTX>("Leave/declineleave/multi/set",
        new(){ Data = lst});
      return er.Success;
    }
    // ----------------------- CHECK LEAVES
    public async Task<ExeResult<CheckLeaveRX>> CheckLeaves(string TchId, string[] Days)
    {
      ExeResult<CheckLeaveRX> er = await PostSvr<CheckLeaveTX,CheckLeaveRX>("Leave/check/days",new (){Id=TchId, Days=Days});
      return er;
    }
  }
}

/*
 * Defines the data shapes used for requests and replies between ClientKore and the server. These
 * are leave records, per-day and per-month groupings, leave-check requests and results, and
 * teacher identity and yearly counts. The classes have public get/set properties and parameterless
 * constructors, so System.Text.Json can build them. Some constructors start collections as empty
 * so a new object never has null lists.
 */
using System;
using System.Collections.Generic;

namespace IxmeLor
{
    public class ADLeavesTX   // Multiple leaves accept/ decline
    {
        /// <summary>
        /// Starts empty. AllowLeaves and DeclineLeaves replace it with the caller's list.
        /// </summary>
        public List<LeaveInfo> Data { get; set; } = new ();
    }

    public class CheckLeaveRX
    {
      public Dictionary<string, CheckLeaveRXInfo> Info { get; set; }
    }
    public class CheckLeaveRXInfo
    {
      public bool CanReq{get;set;}
      public string Type{get;set;}

      /// <summary>
      /// Parameterless so the JSON deserializer can create the object.
      /// </summary>
      public CheckLeaveRXInfo() { }
      /// <summary>
      /// Stores the enum's name as text, so Type always holds the ToString form of the
      /// LeaveInfoType value.
      /// </summary>
      public CheckLeaveRXInfo(bool cr, LeaveInfoType type) { CanReq =cr; Type  =type.ToString(); }

    }
    public class CheckLeaveTX
    {
      public string Id { get; set; }
      public string[] Days { get; set; }
    }
    
    public class LeaveDay
    {
        public string Day { get; set; }
        public List<LeaveInfo> GenaralLeaves { get; set; }
        public List<LeaveInfo> SickLeaves { get; set; }
        public List<LeaveInfo> ShortLeaves { get; set; }

        /// <summary>
        /// All three lists start empty, so a new LeaveDay can be added to without null checks.
        /// </summary>
        public LeaveDay()
        {
            GenaralLeaves = new ();
            SickLeaves = new ();
            ShortLeaves = new ();
        }
    }

    public class LeaveHistory
    {
        public string Type { get; set; }
        public string ReqDay { get; set; }
        /// <summary>
        /// Starts as an empty dictionary rather than null.
        /// </summary>
        public Dictionary<string,string> MultipleReqDay { get; set; } = new ();

        public DateTime When { get; set; }
        public bool Approved { get; set; }
        public bool IsUrgent { get; set; }
        public bool IsMultiple { get; set; }
        
    }
    public class LeaveHistoryMonth
    {
        public string TeacherID { get; set; }
        public string Month { get; set; }
        public List<LeaveHistory> Histories { get; set; }

        public LeaveHistoryMonth()
        {
            Histories = new ();
        }
    }
    public class LeaveInfo
    {
        public string Type { get; set; }
        public string Day { get; set; }
        public Dictionary<string, string> MultipleReqDay { get; set; } = new ();
        public string TeacherID { get; set; }

        public string TeacherName { get; set; }
        public string Reason { get; set; }

        public string TimeSpan { get; set; }

        public bool Approved { get; set; }

        public bool IsUrgent { get; set; }
        public bool IsMultiple { get; set; }
    }
    public class TchAuth
    {
        public  Teacher Teacher { get; set; }
        public  TeacherYearHistory History { get; set; }
    }
    public class Teacher
    {
        public string ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// During Auth this holds the password the user typed. PostSvr sends it as Pass.
        /// </summary>
        public string Nic { get; set; }
        public bool Admin { get; set; }

        public Teacher()
        {
            
        }

        public Teacher(string iD, string name, string nic, bool admin)
        {
            ID = iD;
            Name = name;
            Nic = nic;
            Admin = admin;
        }
    }
    public class TeacherYearHistory
    {
      public string TeacherID { get; set; }
      public int Year { get; set; }
      /// <summary>
      /// Counts keyed by string. GetTeacherYearHistory sends this as null, and the reply fills it.
      /// </summary>
      public Dictionary<string, int> LeaveCounts { get; set; }
    }
}

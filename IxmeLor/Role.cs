using System;
using System.Text.Json.Serialization;

namespace IxmeLor
{
    ///<summary>
    ///角色模型。
    ///用于交流沟通，任何人同一时间都只有唯一一个角色。
    ///可以根据传入的角色类型判断通讯方身份。
    ///</summary> 
    [Flags]
    public enum Role : int
    {
        #region 一级角色

        /// <summary>
        /// 无角色
        /// </summary>
        None = 0,
        /// <summary>
        /// 系统自身 
        /// </summary>
        Self = 1 << 0,

        /// <summary>
        /// 教师。
        /// </summary>
        Teacher = 1 << 1,

        #endregion

        #region 框架技术类机能
        /// <summary>
        /// 非教师发信人。
        /// 通知可以由非教研的人发出。
        /// </summary>
        NonEduStaff = 1 << 5,
        /// <summary>
        /// 公告接受者。
        /// </summary>
        AnounceReceiver = 1 << 6,

        /// <summary>
        /// 公告发布者。
        /// </summary>
        Anouncer = (1 << 1) | (1 << 2),

        /// <summary>
        /// 教师监察员.
        /// 表示一个教师对其他教师有监察权。
        /// </summary>
        TeacherMonitor = 1 << 7,

        /// <summary>
        /// 教师管理者
        /// 表示一个教师对其他教师有管理权
        /// </summary>
        TeacherManager = (1 << 0) | (1 << 1) | (1 << 2),

        /// <summary>
        /// 段长。
        /// 可以通知段内各班的所有级任老师和科任教师。
        /// </summary>
        SectionalHead = (1 << 0) | (1 << 2),

        /// <summary>
        /// 级组长。
        /// 可以通知级组内的所有老师。
        /// </summary>
        GradeHead = (1 << 1) | (1 << 3),

        /// <summary>
        /// 副校长。
        /// </summary>
        VicePrinciple = (1 << 0) | (1 << 1) | (1 << 3),

        /// <summary>
        /// 系统管理员。
        /// 可以进行各种操作。
        /// </summary>
        Mod = (1 << 1) | (1 << 3) | (1 << 4),


        /// <summary>
        /// 转赠的验证器。
        /// 用与转赠课程验证的。
        /// </summary>
        TransmitValidators = 1 << 8,
        #endregion 
    }
}

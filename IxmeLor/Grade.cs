using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace IxmeLor
{
    ///<summary>
    ///年段模型。也指示着对应该年段的角色可以访问的年级。
    ///</summary> 
    [Flags]
    public enum Grade : int
    {
        ///<summary>
        ///None。
        ///</summary> 
        None = 0,
        /// <summary>
        /// Grade6
        /// </summary>
        Grade_6 = 1 << 0,
        /// <summary>
        /// Grade 7
        /// </summary>
        Grade_7 = 1 << 1,
        /// <summary>
        /// Grade 8
        /// </summary>
        Grade_8 = 1 << 2,
        /// <summary>
        /// Grade 9
        /// </summary>
        Grade_9 = 1 << 3,
        /// <summary>
        /// Grade 10
        /// </summary>
        Grade_10 = 1 << 4,
        /// <summary>
        /// Grade 11
        /// </summary>
        Grade_11 = 1 << 5,
        /// <summary>
        /// Grade 12
        /// </summary>
        Grade_12 = 1 << 6,
        /// <summary>
        /// Grade 13
        /// </summary>
        Grade_13 = 1 << 7,

        #region SectionDeclaration
        ///<summary>
        ///初中
        ///</summary> 
        Section_6_7 = Grade_6 | Grade_7,


        ///<summary>
        ///初高
        ///</summary> 
        Section_8_9 = Grade_8 | Grade_9,


        ///<summary>
        ///高中
        ///</summary> 
        Section_10_11 = Grade_10 | Grade_11,


        ///<summary>
        ///高升本
        ///</summary> 
        Section_12_13 = Grade_12 | Grade_13,
        #endregion


    }
}

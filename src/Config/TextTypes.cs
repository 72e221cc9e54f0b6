using DownloadTool;

namespace DownloadTool
{
    /// <summary>
    /// Members run consecutively from 1, so zero, the default of any unset eParam field, names no
    /// member.
    /// </summary>
    public enum eParam : int
    {
        /// <summary>
        /// Starting at 1 puts StrVal at 2 and so on up to NumUnit at 9. Inserting a member above
        /// the end renumbers every member after it.
        /// </summary>
        ImageIndex = 1,
        StrVal,
        StrColor,
        NumVal,
        NumDec,
        NumMin,
        NumMax,
        /// <summary>
        /// Adding new members after NumUnit leaves the values of the existing ones unchanged.
        /// </summary>
        NumUnit
    }

    /// <summary>
    /// 文字簡易設定類型
    /// </summary>
    public enum eTextType : int
    {
        /// <summary>
        /// 停用
        /// </summary>
        [LDescription("pTextType0")]
        Disabled = 0,

        /// <summary>
        /// 內文單行
        /// </summary>
        [LDescription("pTextType1")]
        HR_Text = 1,

        /// <summary>
        /// 設定點顯示
        /// </summary>
        [LDescription("pTextType2")]
        Number_C_Tsoll = 2,

        /// <summary>
        /// 實際點顯示
        /// </summary>
        [LDescription("pTextType3")]
        Number_C_Tist = 3,

        /// <summary>
        /// 濕度顯示
        /// </summary>
        [LDescription("pTextType4")]
        Number_RH = 4,

        /// <summary>
        /// 實際點顯示
        /// </summary>
        [LDescription("pTextType5")]
        Number_F_Tist = 5,

        /// <summary>
        /// 自訂顯示(不帶單位)
        /// </summary>
        [LDescription("pTextType6")]
        Number = 6,

        /// <summary>
        /// 列舉顯示
        /// </summary>
        [LDescription("pTextType7")]
        Indexed_Text = 7,

        /// <summary>
        /// 系統時間顯示
        /// </summary>
        [LDescription("pTextType8")]
        Time = 8,

        /// <summary>
        /// 系統日期顯示
        /// </summary>
        [LDescription("pTextType9")]
        Date = 9,

        /// <summary>
        /// 設定點顯示
        /// </summary>
        [LDescription("pTextType10")]
        Number_F_Tsoll = 10,

        /// <summary>
        /// 帶彩色內文單行
        /// </summary>
        [LDescription("pTextType11")]
        Color_HR_Text = 11,

        /// <summary>
        /// 帶彩色設定值顯示
        /// </summary>
        [LDescription("pTextType12")]
        Color_Number_C_Tsoll = 12,

        /// <summary>
        /// 帶彩色實際值顯示
        /// </summary>
        [LDescription("pTextType13")]
        Color_Number_C_Tist = 13,

        /// <summary>
        /// 帶彩色濕度顯示
        /// </summary>
        [LDescription("pTextType14")]
        Color_Number_RH = 14,

        /// <summary>
        /// 帶彩色實際值顯示
        /// </summary>
        [LDescription("pTextType15")]
        Color_Number_F_Tist = 15,

        /// <summary>
        /// 帶彩色自訂顯示(不帶單位)
        /// </summary>
        [LDescription("pTextType16")]
        Color_Number = 16,

        /// <summary>
        /// 帶彩色列舉顯示
        /// </summary>
        [LDescription("pTextType17")]
        Color_Indexed_Text = 17,

        /// <summary>
        /// 帶彩色系統時間顯示
        /// </summary>
        [LDescription("pTextType18")]
        Color_Time = 18,

        /// <summary>
        /// 帶彩色系統日期顯示
        /// </summary>
        [LDescription("pTextType19")]
        Color_Date = 19,

        /// <summary>
        /// 帶彩色設定值顯示
        /// </summary>
        [LDescription("pTextType20")]
        Color_Number_F_Tsoll = 20,

        /// <summary>
        /// 絕對濕度顯示
        /// </summary>
        [LDescription("pTextType21")]
        Text_AH = 21,

        /// <summary>
        /// 帶彩色絕對濕度顯示
        /// </summary>
        [LDescription("pTextType22")]
        Color_Text_AH = 22,

        /// <summary>
        /// 露點(C)顯示
        /// </summary>
        [LDescription("pTextType23")]
        Text_Dewpoint_C = 23,

        /// <summary>
        /// 帶彩色露點(C)顯示
        /// </summary>
        [LDescription("pTextType24")]
        Color_Text_Dewpoint_C = 24,

        /// <summary>
        /// 帶彩色實際值顯示
        /// </summary>
        [LDescription("pTextType25")]
        Color_Text_Tist_C_Number = 25,

        /// <summary>
        /// 帶彩色RH顯示
        /// </summary>
        [LDescription("pTextType26")]
        Color_Text_RH_Number = 26,

        /// <summary>
        /// 帶彩色絕對濕度顯示
        /// </summary>
        [LDescription("pTextType27")]
        Color_Text_AH_Number = 27,

        /// <summary>
        /// 帶彩色露點(C)顯示
        /// </summary>
        [LDescription("pTextType28")]
        Color_Text_Dewpoint_C_Number = 28,

        /// <summary>
        /// 帶彩色實際值顯示
        /// </summary>
        [LDescription("pTextType29")]
        Color_Text_Tist_F_Number = 29,

        /// <summary>
        /// 帶彩色露點(F)顯示
        /// </summary>
        [LDescription("pTextType30")]
        Color_Text_Dewpoint_F_Number = 30,

        /// <summary>
        /// 帶彩色自訂固定文字
        /// </summary>
        [LDescription("pTextType31")]
        Fixed_Text_With_Color = 31,

        /// <summary>
        /// 帶彩色CO2顯示
        /// </summary>
        [LDescription("pTextType32")]
        Color_Text_CO2 = 32,

        /// <summary>
        /// 帶彩色文字顯示
        /// </summary>
        [LDescription("pTextType33")]
        Color_Number_Text_C = 33,

        /// <summary>
        /// 帶彩色實際值顯示
        /// </summary>
        [LDescription("pTextType34")]
        Color_Text_Tist_C = 34,

        /// <summary>
        /// 百分比顯示
        /// </summary>
        [LDescription("pTextType35")]
        Number_Percent = 35,

        /// <summary>
        /// 帶彩色百分比顯示
        /// </summary>
        [LDescription("pTextType36")]
        Color_Number_Percent = 36,
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace DownloadTool
{
    /// <summary>
    /// Raised with the property whose value changed.
    /// </summary>
    public delegate void DelegatePropertyValueChanged(IGenericProperty gp);

    /// <summary>
    /// None is -1 so it never matches a real element type, which start at 0.
    /// </summary>
    public enum ElemenType
    {
        None = -1,
        Icon = 0,
        String = 1,
        Number = 2,
    }

    public interface IGenericProperty
    {
        String PropertyName { get; set; }
        object DefaultValue { get; set; }
        object Value { get; set; }
        String Category { get; set; }
        string Description { get; set; }

        IGenericPropertyCollection PropertyParent { get; set; }
        void AddAttribute(Attribute a);
        Attribute[] Attributes { get; set; }
        IGenericProperty CloneProperty();
        event DelegatePropertyValueChanged PropertyValueChanged;
        void RaisePropertyValueChanged();
    }

    public interface IGenericPropertyCollection
    {
        void AddProperty(IGenericProperty gp);
        IGenericProperty this[int index]
        {
            get;
        }
        IGenericProperty GetProperty(string name, string category);
        void RemoveProperty(IGenericProperty gp);
        void ClearProperties();
        void PropertyChanged(IGenericProperty prop);
        System.Collections.IEnumerable PropertiesEnumerable { get; }
        IGenericPropertyCollection CloneProperties();
        void AddAttributeToAllProperties(Attribute a);
        PropertyDescriptorCollection PropertyDescriptorCollection { get; }
    }

    public enum eDevType
    {
        Pelterel = 2161,
        Leonis = 2621,
    }

    public static class Globals
    {
       public static string RegistrySubKeyOld = "SOFTWARE\\BuildManagementConfigurator";
       public static string RegistrySubKey = "SOFTWARE\\ValvoNex";

    }

    public enum eDownloadFormat
    {
        [EnumDisplayName("(.lfrm) ValvoNex format binary file")]
        LFRM = 0,
        [EnumDisplayName("(.m_a) High level Pelterel M08AVxU01 microcode file")]
        M_A = 1,


    }

 

    /// <summary>
    /// Values 0-6 follow the sizes 8, 10, 13, 16, 20, 24, 32, in the same order as the list in
    /// FontEditor.
    /// </summary>
    public enum eFontSize
    {
        F8 = 0,
        F10 = 1,
        F13 = 2,
        F16 = 3,
        F20 = 4,
        F24 = 5,
        F32 = 6,
    }

    /// <summary>
    /// Values are explicit and not in name order: Fixed_With_HBar (4) comes after Indexed (3).
    /// </summary>
    public enum eIconType
    {
        Disabled = 0,
        Fixed = 1,
        Fixed_With_VBar = 2,
        Indexed = 3,
        Fixed_With_HBar = 4,
    }

    public enum eButtonType
    {
        Disabled = 0,
        OnOff = 1,
        Increment = 2,
        Decrement = 3,
        Dimming = 4,
        Single_Step_Increment = 5,
        Single_Step_Decrement = 6,
        Scroll = 7,
        OnDuringPress = 8,
    }

    public enum eAssignedDI
    {
        None = 0,
        DI1 = 1,
        DI2 = 2,
    }

    public enum eCO2CalibrationMode
    {
        [EnumDisplayName("off")]
        CO2CalibrationMode_InternalAutoCalibrationOff = 0,
        [EnumDisplayName("Sensor internal")]
        CO2CalibrationMode_InternalAutoCalibrationOn = 1,
        [EnumDisplayName("EAP v1 400ppm baseline correction")]
        CO2CalibrationMode_EAPv1AutoBaseline400ppmCorrection = 2,
        [EnumDisplayName("EAP v1 400ppm baseline correction with drift compensation")]
        CO2CalibrationMode_EAPv1AutoBaseline400ppmCorrectionWithDriftCompensation = 3,
    }

    /// <summary>
    /// Values are the Modbus function codes: 1-4 read coils, discrete inputs, holding and input
    /// registers, 5 and 6 write one coil or register, 16 writes several registers.
    /// </summary>
    public enum eAccessMode
    {
        READ_COIL = 1,     //r/o by modbus
        READ_DISCRETE = 2,  //r/o by modbus
        READ_HOLDING = 3,  //r/o or r/w by modbus
        READ_INPUT = 4,    //r/o by modbus
        WRITE_COIL = 5,     //r/w by modbus
        WRITE_HOLDING = 6,  //r/o or r/w by modbus
        WRITE_MULTIPLE_HOLDING = 16 ,//r/o or r/w by modbus
    }

    public enum eBlockType
    {
        REGULATOR_DISABLED = 0,
        REGULATOR_IN = 1,
        REGULATOR_OUT = 2,
        REGULATOR_TELECTRIC_VALVE = 3,
        REGULATOR_MATH = 4,
        REGULATOR_BOOLEAN = 5,
    };

    public enum eOperationType : ushort
    {
        APLUSB = 0,   //uint16 A + uint16 B
        AMINUSB = 1,   //uint16 A - uint16 B
        AMULB = 2,   //uint16 A * uint16 B
        ADIVB = 3,   // uint16 A / uint16 B
        A_MORE_B = 4,   // uint16 A > uint16 B - may depend of skip_zero_B
        A_LESS_B = 5,   // uint16 A < uint16 B - may depend of skip_zero_B
        A_MORE_OR_EQUALS_B = 6,   // uint16 A >= uint16 B = may depend of skip_zero_B
        A_LESS_OR_EQUALS_B = 7,   // uint16 A <= uint16 B = may depend of skip_zero_B
        A_EQUALS_B = 8,   // uint16 A == uint16 B = may depend of skip_zero_B
        A_MIN_B = 9,   // MIN(A,B)
        A_MAX_B = 10,   // MAX(A,B)
        A_TO_2_POWER_B = 11,   // A ^ B = A to B power result, precision is +/- 1 count always = 65536 count mpw
    }

    /// <summary>
    /// Codes 7-13 repeat codes 0-6 with B a constant, at code + 7: A_OR_B is 1 and A_OR_CONST_B is
    /// 8. Code 14 is the only one-operand operation.
    /// </summary>
    public enum eBoolOperationType
    {
        A_AND_B = 0,       //uint16 A AND uint16 B
        A_OR_B = 1,        //uint16 A OR uint16 B
        A_XOR_B = 2,       //uint16 A XOR uint16 B
        A_LSHIFT_B = 3,    //uint16 A << uint16 B
        A_RSHIFT_B = 4,    //uint16 A >> uint16 B
        A_AND_B_BOOL = 5,   //bool A AND bool B
        A_OR_B_BOOL = 6,    //bool A OR bool B
        A_AND_CONST_B = 7,    //uint16 A AND CONST uint16 B
        A_OR_CONST_B = 8,    //uint16 A OR CONST uint16 B
        A_XOR_CONST_B = 9,    //uint16 A XOR CONST uint16 B
        A_LSHIFT_CONST_B = 10,    //uint16 A << CONST uint16 B
        A_RSHIFT_CONST_B = 11,    //uint16 A >> CONST uint16 B
        A_AND_CONST_B_BOOL = 12,   //bool A AND CONST bool B
        A_OR_CONST_B_BOOL = 13,    //bool A OR CONST bool B
        A_NOT_BOOL = 14,   //NOT bool A
    }

    public enum eFrontLevel : ushort
    {
        LEVEL_1 = 0,
        FRONT_0_1 = 1,
    }

    /// <summary>
    /// Value i is list index i and holding register i + 4: User_Var_1_HR4 is 0, User_Var_50_HR53 is
    /// 49.
    /// </summary>
    public enum eUserVarId : int
    {
        /// <summary>
        /// -1 lies outside the zero-based list, so the user variable editor shows no selection for
        /// it.
        /// </summary>
        User_Var_Not_Used =   -1,      //Not used

        User_Var_1_HR4  =    0,       //HR4
        User_Var_2_HR5  =    1,       //HR5
        User_Var_3_HR6  =    2,       //HR6
        User_Var_4_HR7  =    3,       //HR7
        User_Var_5_HR8  =    4,       //HR8
        User_Var_6_HR9  =    5,       //HR9
        User_Var_7_HR10 =    6,       //HR10
        User_Var_8_HR11 =    7,       //HR11
        User_Var_9_HR12 =    8,       //HR12
        User_Var_10_HR13 =   9,       //HR13

        User_Var_11_HR14 =  10,       //HR14
        User_Var_12_HR15 =  11,       //HR15
        User_Var_13_HR16 =  12,       //HR16
        User_Var_14_HR17 =  13,       //HR17
        User_Var_15_HR18 =  14,       //HR18
        User_Var_16_HR19 =  15,       //HR19
        User_Var_17_HR20 =  16,       //HR20
        User_Var_18_HR21 =  17,       //HR21
        User_Var_19_HR22 =  18,       //HR22
        User_Var_20_HR23 =  19,       //HR23

        User_Var_21_HR24 =  20,       //HR24
        User_Var_22_HR25 =  21,       //HR25
        User_Var_23_HR26 =  22,       //HR26
        User_Var_24_HR27 =  23,       //HR27
        User_Var_25_HR28 =  24,       //HR28
        User_Var_26_HR29 =  25,       //HR29
        User_Var_27_HR30 =  26,       //HR30
        User_Var_28_HR31 =  27,       //HR31
        User_Var_29_HR32 =  28,       //HR32
        User_Var_30_HR33 =  29,       //HR33

        User_Var_31_HR34 =  30,       //HR34
        User_Var_32_HR35 =  31,       //HR35
        User_Var_33_HR36 =  32,       //HR36
        User_Var_34_HR37 =  33,       //HR37
        User_Var_35_HR38 =  34,       //HR38
        User_Var_36_HR39 =  35,       //HR39
        User_Var_37_HR40 =  36,       //HR40
        User_Var_38_HR41 =  37,       //HR41
        User_Var_39_HR42 =  38,       //HR42
        User_Var_40_HR43 =  39,       //HR43

        User_Var_41_HR44 =  40,       //HR44
        User_Var_42_HR45 =  41,       //HR45
        User_Var_43_HR46 =  42,       //HR46
        User_Var_44_HR47 =  43,       //HR47
        User_Var_45_HR48 =  44,       //HR48
        User_Var_46_HR49 =  45,       //HR49
        User_Var_47_HR50 =  46,       //HR50
        User_Var_48_HR51 =  47,       //HR51
        User_Var_49_HR52 =  48,       //HR52
        User_Var_50_HR53 =  49        //HR53
    }


    public enum eAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    /// <summary>
    /// Modbus function codes in hex; 0x0F (15) writes several coils and 0x10 (16) several holding
    /// registers. eAccessMode uses the same numbers except 15.
    /// </summary>
    public enum Registers
    {
        ReadCoils = 0x01,
        ReadDI = 0x02,
        ReadHolding = 0x03,
        ReadInput = 0x04,
        WriteSingleCoil = 0x05,
        WriteHolding = 0x06,
        WriteMultiCoils = 0x0F,
        WriteMultiHolding = 0x10,
    }

}

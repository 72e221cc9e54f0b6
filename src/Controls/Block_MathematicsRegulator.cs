/*
 * Holds the settings of an arithmetic/comparison block. Inputs A and B each have a user-variable
 * id, multiplier, divider and bias, followed by an operation code and an output id. A D input has
 * its own scaling, a trigger mode and a delay constant. MakeWriteData packs these into eighteen
 * UInt16 words, LoadFromData reads them back in the same order, and WriteToStream writes them as
 * key=value text. The three divider setters replace 0 with 1, so a divider is never zero, whether
 * it is set by the editor, the constructor or loaded data.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DownloadTool;

namespace DownloadTool.Controls
{
    public class Block_MathematicsRegulator : BaseBlock
    {

        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID that contains A argument")]
        public eUserVarId A_UVID_IN { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Signed int multiplier for A value(for scaling)")]
        public UInt16 A_MUL { get; set; }

        /// <summary>
        /// The backing field starts at 1, and the A_DIV setter is its only writer.
        /// </summary>
        private Int16 a_div = 1;
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Signed int divider for A value(for scaling)")]
        public Int16 A_DIV
        {
            get { return a_div; }
            set
            {
                // A zero divider is turned into 1 rather than rejected, and negative values are
                // kept as given.
                if (value == 0) a_div = 1; else a_div = value;
            }
        }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Signed int for A value offset")]
        public UInt16 A_BIAS { get; set; }

        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID that contains B argument")]
        public eUserVarId B_UVID_IN { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Signed int multiplier for B value(for scaling)")]
        public UInt16 B_MUL { get; set; }

        private Int16 b_div = 1;
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Signed int divider for B value(for scaling)")]
        public Int16 B_DIV
        {
            get { return b_div; }
            set
            {
                if (value == 0) b_div = 1; else b_div = value;
            }
        }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Signed int for B value offset")]
        public UInt16 B_BIAS { get; set; }

        [Category("Element")]
        [ReadOnly(false)]
        [Description("selection for one of possible +,-,*,/, >, <, >=, <=, == math operationsbetween A and B values")]
        public eOperationType AB_Operation { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID that contains result of the calculation.")]
        public eUserVarId AB_UVID_OUT { get; set; }


        [Category("Element")]
        [ReadOnly(false)]
        [Description("Delay timer is started when this value != 0. Delay timer is reset when it's expired.")]
        public eUserVarId D_UVID_IN { get; set; }
        /// <summary>
        /// Unlike A_MUL and B_MUL, this multiplier is signed. The stored word carries the same 16
        /// bits either way, e.g. -3 goes out as 0xFFFD.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Signed int multiplier for D value(for scaling).")]
        public Int16 D_MUL { get; set; }

        private Int16 d_div = 1;
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Signed int divider for D value(for scaling)")]
        public Int16 D_DIV
        {
            get { return d_div; }
            set { if (value == 0) d_div = 1; else d_div = value; }
        }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Signed int for D value offset.")]
        public Int16 D_BIAS { get; set; }
        [Category("Element"), ReadOnly(false)]
        [Description("Unsigned int 1 - means D signal 0->1 front triggers delay, 0 - means D signal '1' level triggers delay.")]
        public eFrontLevel D_LEVEL_FRONT_MODE { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Delay in 0.1sec before action is done.")]
        public ushort DELAY_CONST_01_SEC { get; set; }



        public Block_MathematicsRegulator()
            : base()
        {
            Type = eBlockType.REGULATOR_MATH;
            BackColor = Color.Lime;
            // Multipliers start at 1 instead of 0, and the dividers already hold 1 from their
            // backing fields.
            A_DIV = 1; A_MUL = 1;
            B_DIV = 1; B_MUL = 1;
            D_DIV = 1; D_MUL = 1;
        }

        public override bool WriteToStream(System.IO.StreamWriter f)
        {
            try
            {
                f.WriteLine("***** {0} *****", Name);
                f.WriteLine("${0}", Name);
                f.WriteLine("Type=" + ((UInt16)this.Type).ToString());
                f.WriteLine("RemoteControl=" + ((UInt16)this.RemoteControl).ToString());
 
                // A_UVID_IN and B_UVID_IN are written by the enum's ToString, giving member names.
                // AB_UVID_OUT and D_UVID_IN are cast to UInt16 and written as numbers, so -1
                // prints as 65535.
                f.WriteLine("A_UVID_IN=" + this.A_UVID_IN.ToString());
                f.WriteLine("A_MUL=" + this.A_MUL.ToString());
                f.WriteLine("A_DIV=" + this.A_DIV.ToString());
                f.WriteLine("A_BIAS=" + this.A_BIAS.ToString());

                f.WriteLine("B_UVID_IN=" + this.B_UVID_IN.ToString());
                f.WriteLine("B_MUL=" + this.B_MUL.ToString());
                f.WriteLine("B_DIV=" + this.B_DIV.ToString());
                f.WriteLine("B_BIAS=" + this.B_BIAS.ToString());
                f.WriteLine("AB_Operation=" + ((UInt16)this.AB_Operation).ToString());

                f.WriteLine("AB_UVID_OUT=" + ((UInt16)this.AB_UVID_OUT).ToString());

                f.WriteLine("D_UVID_IN=" + ((UInt16)this.D_UVID_IN).ToString());
                f.WriteLine("D_MUL=" + this.D_MUL.ToString());
                f.WriteLine("D_DIV=" + this.D_DIV.ToString());
                f.WriteLine("D_BIAS=" + this.D_BIAS.ToString());

                f.WriteLine("D_LEVEL_FRONT_MODE=" + ((UInt16)this.D_LEVEL_FRONT_MODE).ToString());
                f.WriteLine("DELAY_CONST_01_SEC=" + this.DELAY_CONST_01_SEC.ToString());

                f.WriteLine("PositionX=" + this.PositionX.ToString());
                f.WriteLine("PositionY=" + this.PositionY.ToString());
                f.WriteLine("Width=" + this.Width.ToString());
                f.WriteLine("Height=" + this.Height.ToString());
                return true;
            }
            catch (System.Exception)
            {
                // Any writer exception is swallowed and reported only as false.
                return false;
            }
        }

        public override UInt16[] MakeWriteData()
        {
            // Word layout is 0 type, 1 RemoteControl, 2–5 A id/mul/div/bias, 6–9 the same for B,
            // 10 operation and 11 output id. Words 12–15 hold D id/mul/div/bias, 16 the trigger
            // mode and 17 the delay constant.
            UInt16[] data = new UInt16[18];
            data[0] = (UInt16)this.Type;
            data[1] = (UInt16)this.RemoteControl;
            data[2] = (UInt16)this.A_UVID_IN;
            data[3] = A_MUL;
            // Signed dividers are sent as their two's-complement bits, e.g. A_DIV = -2 gives
            // 0xFFFE, and the (Int16) cast in LoadFromData restores -2.
            data[4] = (UInt16)A_DIV;
            data[5] = A_BIAS;
            data[6] = (UInt16)B_UVID_IN;
            data[7] = B_MUL;
            data[8] = (UInt16)B_DIV;
            data[9] = B_BIAS;
            data[10] = (UInt16)AB_Operation;
            data[11] = (UInt16)AB_UVID_OUT;
            data[12] = (UInt16)this.D_UVID_IN;
            data[13] = (UInt16)D_MUL;
            data[14] = (UInt16)D_DIV;
            data[15] = (UInt16)D_BIAS;
            data[16] = (UInt16)D_LEVEL_FRONT_MODE;
            data[17] = DELAY_CONST_01_SEC;
            return data;
        }

        public override bool LoadFromData(UInt16[] data)
        {
            try
            {
                // LoadMode is true for the whole assignment run and is reset on both exits.
                LoadMode = true;
                Type = (eBlockType)data[0];
                RemoteControl = (eUserVarId)(short)data[1];
                A_UVID_IN = (eUserVarId)(short)data[2];
                A_MUL = data[3];
                // The value is assigned through the setter, so a 0 word loads as divider 1. B_DIV
                // and D_DIV behave the same way.
                A_DIV = (Int16)data[4];
                A_BIAS = data[5];

                B_UVID_IN = (eUserVarId)(short)data[6];
                B_MUL = data[7];
                B_DIV = (Int16)data[8];
                B_BIAS = data[9];

                AB_Operation = (eOperationType)data[10];

                AB_UVID_OUT = (eUserVarId)(short)data[11];

                D_UVID_IN = (eUserVarId)(short)data[12];
                D_MUL = (Int16)data[13];
                D_DIV = (Int16)data[14];
                D_BIAS = (Int16)data[15];

                // The word is cast directly: 0 maps to LEVEL_1 and 1 maps to FRONT_0_1.
                D_LEVEL_FRONT_MODE = (eFrontLevel)data[16];
                DELAY_CONST_01_SEC = data[17];

                LoadMode = false;
                return true;
            }
            catch
            {
                // A null array or one shorter than eighteen words ends here. Fields up to the
                // failing index already hold loaded values.
                LoadMode = false;
                return false;
            }
        }
    }
}

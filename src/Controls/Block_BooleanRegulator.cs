/*
 * Holds the settings of a bitwise/boolean block: three user-variable ids, a constant and an
 * operation code. Its three overrides move these values between the object, a key=value text
 * stream and a seven-word UInt16 array. MakeWriteData and LoadFromData share one word order, so a
 * change to one must be mirrored in the other.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DownloadTool;

namespace DownloadTool.Controls
{
    public class Block_BooleanRegulator : BaseBlock
    {
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID that contains A argument")]
        public eUserVarId A_UVID_IN { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID that contains target T in 0.01C units")]
        public eUserVarId B_UVID_IN { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Signed int multiplier for A value(for scaling)")]
        public UInt16 B_CONST { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Selection for one of possible and,or,xor,rshift,lshift boolean and &&,|| logic operations between A and B/constInsteadB values")]
        public eBoolOperationType AB_Operation { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID that contains result of the calculation.")]
        public eUserVarId AB_UVID_OUT { get; set; }


        public Block_BooleanRegulator()
            : base()
        {
            // Sets the code that MakeWriteData writes as word 0 and WriteToStream writes as the
            // Type= line.
            Type = eBlockType.REGULATOR_BOOLEAN;
            BackColor = Color.LightSteelBlue;
        }

        public override bool WriteToStream(System.IO.StreamWriter f)
        {
            try
            {
                f.WriteLine("***** {0} *****", Name);
                f.WriteLine("${0}", Name);
                f.WriteLine("Type=" + ((UInt16)this.Type).ToString());
                f.WriteLine("RemoteControl=" + ((UInt16)this.RemoteControl).ToString());
 
                // The user-variable ids here are written with the enum's own ToString, which gives
                // the member name, e.g. User_Var_1_HR4. Type, RemoteControl and AB_Operation are
                // cast to UInt16 and written as numbers.
                f.WriteLine("A_UVID_IN=" + A_UVID_IN.ToString());

                f.WriteLine("B_UVID_IN=" + B_UVID_IN.ToString());

                f.WriteLine("B_CONST=" + B_CONST.ToString());
                
                f.WriteLine("AB_Operation=" + ((UInt16)this.AB_Operation).ToString());

                f.WriteLine("AB_UVID_OUT=" + AB_UVID_OUT.ToString());


                f.WriteLine("PositionX=" + this.PositionX.ToString());
                f.WriteLine("PositionY=" + this.PositionY.ToString());
                f.WriteLine("Width=" + this.Width.ToString());
                f.WriteLine("Height=" + this.Height.ToString());
                return true;
            }
            catch (System.Exception)
            {
                // Any exception from the writer is caught and reported only as false, and lines
                // already written stay in the stream.
                return false;
            }
        }

        public override UInt16[] MakeWriteData()
        {
            // Word layout is 0 type, 1 RemoteControl, 2 A id, 3 B id, 4 B_CONST, 5 operation, 6
            // output id. Casting User_Var_Not_Used (-1) to UInt16 yields 0xFFFF.
            UInt16[] data = new UInt16[7];
            data[0] = (UInt16)Type;
            data[1] = (UInt16)RemoteControl;
            data[2] = (UInt16)A_UVID_IN;
            data[3] = (UInt16)B_UVID_IN;
            data[4] = B_CONST;
            data[5] = (UInt16)AB_Operation;
            data[6] = (UInt16)AB_UVID_OUT;
            return data;
        }

        public override bool LoadFromData(UInt16[] data)
        {
            try
            {
                // LoadMode stays true while the properties are assigned and is cleared on both the
                // success and failure paths.
                LoadMode = true;
                Type = (eBlockType)data[0];
                // The (short) cast restores the sign, so 0xFFFF becomes -1 (User_Var_Not_Used),
                // matching how MakeWriteData encoded it.
                RemoteControl = (eUserVarId)(short)data[1];
                A_UVID_IN = (eUserVarId)(short)data[2];
                B_UVID_IN = (eUserVarId)(short)data[3];
                B_CONST = data[4];
                AB_Operation = (eBoolOperationType)data[5];
                AB_UVID_OUT = (eUserVarId)(short)data[6];

                LoadMode = false;
                return true;
            }
            catch
            {
                // A null array or one shorter than seven words ends here. Properties assigned
                // before the failing index keep their new values.
                LoadMode = false;
                return false;
            }
        }
    }
}

/*
 * Holds the settings of a valve regulator block. Five user-variable ids cover target, measured and
 * deadband temperature, output voltage and regulation time. Five fixed 16-bit constants hold a
 * proportional coefficient and four voltage end points. The constructor points the five ids at the
 * first five user variables. WriteToStream writes every field as a number, and MakeWriteData and
 * LoadFromData map the same fields to and from a twelve-word UInt16 array in one shared order.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DownloadTool;

namespace DownloadTool.Controls
{
    public class Block_TelectricValveRegulator : BaseBlock
    {
        public Block_TelectricValveRegulator()
            : base()
        {
            Type = eBlockType.REGULATOR_TELECTRIC_VALVE;
            // The defaults use consecutive ids 0–4 (User_Var_1_HR4 to User_Var_5_HR8), and editing
            // or LoadFromData can point them elsewhere.
            TempTarget = eUserVarId.User_Var_1_HR4;
            TempMeasured = eUserVarId.User_Var_2_HR5;
            TempDeadband = eUserVarId.User_Var_3_HR6;
            Uoutput = eUserVarId.User_Var_4_HR7;
            // RegulationTimeS_FIX is a user-variable id like the four above, not a literal
            // constant, and it is sent in word 6.
            RegulationTimeS_FIX = eUserVarId.User_Var_5_HR8;
            BackColor = Color.LightSalmon;
        }

        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID that contains target T in 0.01C units")]
        public eUserVarId TempTarget { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID that contains measured T in 0.01C units")]
        public eUserVarId TempMeasured { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID that contains deadband T in 0.01C units")]
        public eUserVarId TempDeadband { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID that will contain output voltage for the valve in 1mV units")]
        public eUserVarId Uoutput { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID that contains regulation time value in 1s units. (const)")]
        public eUserVarId RegulationTimeS_FIX { get; set; }
        /// <summary>
        /// Stored and sent unchanged as word 7, with no scaling applied here.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Proportional coefficient as fixed point value with 0.001 units (const)")]
        public UInt16 Xp_FIX { get; set; }
        /// <summary>
        /// The four voltage values are sent unchanged as words 8–11, and nothing here relates the
        /// 0% and 100% values to each other.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Voltage of 0% heating in 1mV units (const)")]
        public UInt16 Heating_0_FIX { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Voltage of 100% heating in 1mV units (const)")]
        public UInt16 Heating_100_FIX { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Voltage of 0% cooling in 1mV units (const)")]
        public UInt16 Cooling_0_FIX { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Voltage of 100% cooling in 1mV units (const)")]
        public UInt16 Cooling_100_FIX { get; set; }

        public override bool WriteToStream(System.IO.StreamWriter f)
        {
            try
            {
                f.WriteLine("***** {0} *****", Name);
                f.WriteLine("${0}", Name);
                f.WriteLine("Type=" + ((UInt16)this.Type).ToString());
                f.WriteLine("RemoteControl=" + ((UInt16)this.RemoteControl).ToString());
 
                // Every id is cast to UInt16, so these lines hold numbers and User_Var_Not_Used
                // prints as 65535.
                f.WriteLine("TempTarget=" + ((UInt16)this.TempTarget).ToString());
                f.WriteLine("TempMeasured=" + ((UInt16)this.TempMeasured).ToString());
                f.WriteLine("TempDeadband=" + ((UInt16)this.TempDeadband).ToString());
                f.WriteLine("Uoutput=" + ((UInt16)this.Uoutput).ToString());
                f.WriteLine("RegulationTimeS_FIX=" + ((UInt16)this.RegulationTimeS_FIX).ToString());

                f.WriteLine("Xp_FIX=" + this.Xp_FIX.ToString());
                f.WriteLine("Heating_0_FIX=" + this.Heating_0_FIX.ToString());
                f.WriteLine("Heating_100_FIX=" + this.Heating_100_FIX.ToString());
                f.WriteLine("Cooling_0_FIX=" + this.Cooling_0_FIX.ToString());
                f.WriteLine("Cooling_100_FIX=" + this.Cooling_100_FIX.ToString());

                f.WriteLine("PositionX=" + this.PositionX.ToString());
                f.WriteLine("PositionY=" + this.PositionY.ToString());
                f.WriteLine("Width=" + this.Width.ToString());
                f.WriteLine("Height=" + this.Height.ToString());
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public override UInt16[] MakeWriteData()
        {
            // Words are 0 type, 1 RemoteControl, 2–6 the five user-variable ids in property order,
            // and 7 Xp_FIX. Words 8–11 hold heating 0/100 and cooling 0/100.
            UInt16[] data = new UInt16[12];
            data[0] = (UInt16)this.Type;
            data[1] = (UInt16)this.RemoteControl;
            data[2] = (UInt16)this.TempTarget;
            data[3] = (UInt16)this.TempMeasured;
            data[4] = (UInt16)this.TempDeadband;
            data[5] = (UInt16)this.Uoutput;
            data[6] = (UInt16)this.RegulationTimeS_FIX;
            data[7] = Xp_FIX;
            data[8] = Heating_0_FIX;
            data[9] = Heating_100_FIX;
            data[10] = Cooling_0_FIX;
            data[11] = Cooling_100_FIX;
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
                // The (short) cast restores -1 from 0xFFFF for any id that was User_Var_Not_Used.
                TempTarget = (eUserVarId)(short)data[2];
                TempMeasured = (eUserVarId)(short)data[3];
                TempDeadband = (eUserVarId)(short)data[4];
                Uoutput = (eUserVarId)(short)data[5];
                RegulationTimeS_FIX = (eUserVarId)(short)data[6];
                Xp_FIX = data[7];
                Heating_0_FIX = data[8];
                Heating_100_FIX = data[9];
                Cooling_0_FIX = data[10];
                Cooling_100_FIX = data[11];
                LoadMode = false;
                return true;
            }
            catch
            {
                // A null array or fewer than twelve words lands here. Properties assigned before
                // the exception keep their new values, so the block may hold a mix of old and
                // loaded settings.
                LoadMode = false;
                return false;
            }
        }
    }
}

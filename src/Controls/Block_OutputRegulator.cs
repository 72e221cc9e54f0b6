/*
 * Holds the settings of a register-output block: slave address, access mode, register address and
 * a user-variable id (InputID). WriteToStream writes these fields as key=value lines.
 * MakeWriteData packs them into a six-word UInt16 array, and LoadFromData reads that array back in
 * the same order.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DownloadTool;

namespace DownloadTool.Controls
{
    public class Block_OutputRegulator : BaseBlock
    {
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Slave bus address (0 - local, 1..247 - slaves on Modbus")]
        public byte SlaveAddr { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("ReadIR/ReadHR/ReadCoil/ReadDiscreteInput selection")]
        public eAccessMode AccessType { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Destination register address (0..65535)")]
        public UInt16 RegisterAddr { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID where the value will be placed (0..38)")]
        public eUserVarId InputID { get; set; }


        public Block_OutputRegulator()
            : base()
        {
            Type = eBlockType.REGULATOR_OUT;
            // Default mode, which LoadFromData replaces from word 3.
            AccessType = eAccessMode.READ_HOLDING;
            BackColor = Color.LightSkyBlue;
        }

        public override bool WriteToStream(System.IO.StreamWriter f)
        {
            try
            {
                f.WriteLine("***** {0} *****", Name);
                f.WriteLine("${0}", Name);
                f.WriteLine("Type=" + ((UInt16)this.Type).ToString());
                f.WriteLine("RemoteControl=" + ((UInt16)this.RemoteControl).ToString());
                f.WriteLine("SlaveAddr=" + this.SlaveAddr.ToString());
 
                f.WriteLine("AccessType=" + ((UInt16)this.AccessType).ToString());

                f.WriteLine("RegisterAddr=" + this.RegisterAddr.ToString());

                // The cast to UInt16 makes User_Var_Not_Used print as 65535.
                f.WriteLine("InputID=" + ((UInt16)this.InputID).ToString());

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
            // Words are 0 type, 1 RemoteControl, 2 slave address, 3 access mode, 4 register
            // address and 5 user-variable id.
            UInt16[] data = new UInt16[6];
            data[0] = (UInt16)this.Type;
            data[1] = (UInt16)this.RemoteControl;
            data[2] = SlaveAddr;
            data[3] = (UInt16)AccessType;
            data[4] = RegisterAddr;
            data[5] = (UInt16)InputID;
            return data;
        }

        public override bool LoadFromData(UInt16[] data)
        {
            try
            {
                LoadMode = true;
                Type = (eBlockType)data[0];
                RemoteControl = (eUserVarId)(short)data[1];
                // Only the low byte of word 2 is kept, e.g. 0x0105 loads as 5.
                SlaveAddr = (byte)data[2];
                AccessType = (eAccessMode)data[3];
                RegisterAddr = data[4];
                // The (short) cast turns 0xFFFF back into -1, which is User_Var_Not_Used.
                InputID = (eUserVarId)(short)data[5];
                LoadMode = false;
                return true;
            }
            catch
            {
                // A null array or fewer than six words ends here with false, and earlier fields
                // stay loaded.
                LoadMode = false;
                return false;
            }
        }

    }
}

/*
 * Holds the settings of a register-input block: slave address, access mode, register address, an
 * output user-variable id and a hex mask kept as text. MakeWriteData builds a seven-word array,
 * taking the mask as a number from uInputMask. LoadFromData turns word 6 back into a four-digit
 * hex string that uInputMask parses to the same value. WriteToStream emits the same fields as
 * key=value lines.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DownloadTool;

namespace DownloadTool.Controls
{
    public class Block_InputRegulator : BaseBlock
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
        [Description("Source register address (0..65535)")]
        public UInt16 RegisterAddr { get; set; }
        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID where the value will be placed (0..38)")]
        public eUserVarId OutID { get; set; }

        /// <summary>
        /// The mask is kept as text so it can be edited in hex, and it starts with all sixteen bits
        /// set.
        /// </summary>
        private string _inputMask = "0xFFFF";
        [Category("Element")]
        [ReadOnly(false)]
        [Description("This value will be AND with value of UserVariable during reading (0x0000..0xFFFF)")]
        [TypeConverter(typeof(HexNumberTypeConverter))]
        public string InputMask
        {
            get { return _inputMask; }
            set { _inputMask = value; }
        }
        /// <summary>
        /// Null or empty gives 0. An optional 0x/0X prefix is stripped and the rest is read as hex.
        /// Any parse failure, including a value above 0xFFFF or a bare "0x", falls back to 0xFFFF.
        /// For example, "0x00F0" gives 240 and "1FFFF" gives 0xFFFF.
        /// </summary>
        public UInt16 uInputMask
        {
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(_inputMask)) return 0;
                    if (_inputMask.ToUpper().StartsWith("0X")) return UInt16.Parse(_inputMask.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    return UInt16.Parse(_inputMask, System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                    return 0xFFFF;
                }
            }
        }

        public Block_InputRegulator()
            : base()
        {
            Type = eBlockType.REGULATOR_IN;
            // Default mode, which LoadFromData replaces from word 3.
            AccessType = eAccessMode.READ_HOLDING;
            BackColor = Color.LightGreen;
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
 
                f.WriteLine("AccessType=" + ((UInt16)AccessType).ToString());

                f.WriteLine("RegisterAddr=" + this.RegisterAddr.ToString());

                // The cast to UInt16 makes User_Var_Not_Used print as 65535.
                f.WriteLine("OutID=" + ((UInt16)OutID).ToString());

                // The mask is written as the raw string, not the parsed number, so text that
                // uInputMask cannot parse is saved exactly as typed.
                f.WriteLine("InputMask=" + InputMask);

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
            UInt16[] data = new UInt16[7];
            data[0] = (UInt16)Type;
            data[1] = (UInt16)RemoteControl;
            data[2] = SlaveAddr;
            data[3] = (UInt16)AccessType;
            data[4] = RegisterAddr;
            data[5] = (UInt16)OutID;
            // Word 6 always holds the parsed number, with 0xFFFF for unparsable text.
            data[6] = uInputMask;
            return data;
        }

        public override bool LoadFromData(UInt16[] data)
        {
            try
            {
                LoadMode = true;
                Type = (eBlockType)data[0];
                RemoteControl = (eUserVarId)(short)data[1];
                // Only the low byte of word 2 is kept, e.g. 0x0102 loads as 2.
                SlaveAddr = (byte)data[2];
                AccessType = (eAccessMode)data[3];
                RegisterAddr = data[4];
                OutID = (eUserVarId)(short)data[5];
                // The mask is reformatted as 0x plus four upper-case hex digits, e.g. 240 becomes
                // "0x00F0".
                InputMask = string.Format("0x{0:X4}", data[6]);
                LoadMode = false;
                return true;
            }
            catch
            {
                // A null or short array ends here with false, and earlier fields keep their loaded
                // values.
                LoadMode = false;
                return false;
            }
        }

    }
}

/*
 * Shows and edits the serial settings kept in Config.Instance. Load copies them into the controls,
 * and FormClosed writes baud rate, data bits and stop bits back, storing the baud rate as an index
 * into Speeds.
 */
using System;
using System.Windows.Forms;

namespace DownloadTool
{
    /// <summary>
    /// Serial attributes of the RTU connection, kept in Config
    /// </summary>
    public partial class SetupComForm : Form
    {
        static readonly int[] Speeds = new int[] { 230400, 115200, 57600, 38400, 19200, 9600, 4800, 2400, 1200, 600, 300, 100 };

        public SetupComForm()
        {
            InitializeComponent();
            FormClosed += new FormClosedEventHandler(SetupComForm_FormClosed);
        }

        private void SetupComForm_Load(object sender, EventArgs e)
        {
            commBaudRate.Maximum = Speeds[0];
            // The index is clamped to 0–8, and Speeds[8] is 1200, the control's minimum, so baudid
            // 10 shows 1200.
            commBaudRate.Value = Speeds[Math.Max(0, Math.Min(Config.Instance.baudid, 8))];
            commDataBits.Value = Config.Instance.databits + 5;
            // Parity is shown only in a disabled text box and is never written back.
            commParity.Text = new string[] { Properties.Resources.sNone, Properties.Resources.sOdd, Properties.Resources.sEven, Properties.Resources.sMark, Properties.Resources.sSpace }[Config.Instance.parity % 5];
            commStopBits.Maximum = 2;
            commStopBits.Value = Config.Instance.stopbits == 0 ? 1 : 2;
        }

        private void SetupComForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A typed rate that is not in Speeds, e.g. 14400, gives -1 and leaves baudid
            // unchanged.
            int baud = Array.IndexOf(Speeds, (int)commBaudRate.Value);
            if (baud >= 0)
                Config.Instance.baudid = baud;
            Config.Instance.databits = (int)commDataBits.Value - 5;
            // One stop bit stores 0 and any other value stores 2.
            Config.Instance.stopbits = commStopBits.Value == 1 ? 0 : 2;
        }
    }
}

/*
 * Runs one of three Modbus jobs from a small progress form: writing the designed configuration and
 * then a binary image to a device, erasing its EEPROM, or reading configuration and image back
 * into MainDevice, the screens and iconList. The constructor picks the job from binFile. Load
 * starts timerStart, whose single tick runs the job on the UI thread and then closes the form.
 * Long steps pump Application.DoEvents so a Cancel click can set the shared terminate flag. Block
 * transfers run on a worker thread that updates transfered and errorCnt while the UI thread polls
 * them, and each job opens mb itself and closes it at the end.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace DownloadTool
{
    public partial class Write2DeviceF : Form
    {
        /// <summary>
        /// Chooses a register base by device type: 0x117A for eDevType.Leonis, otherwise 0x2B15.
        /// The eDevType.Leonis value is the same address that WriteUserVars and _localReadUserVars
        /// use for the read-only flag words.
        /// </summary>
        private ushort REGULATION_START_REG
        {
            get { return MainVar.DevType == eDevType.Leonis ? (ushort)0x117A : (ushort)0x2B15; }
        }

        #region Device Regasters Address Config
        
        /// <summary>
        /// Application firmware exposes hardware, firmware and software version as three
        /// consecutive input registers from HR_APP_HW_VERSION. When that read gets no reply,
        /// SetBootloaderMode falls back to the holding registers from HR_RO_SF_VERSION, which are
        /// read in the order software, hardware, firmware.
        /// </summary>
        private const ushort HR_APP_HW_VERSION = 0x3E8;
        const ushort HR_APP_FW_VERSION = 0x3E9;
        const ushort HR_APP_SF_VERSION = 0x3EA;
        const ushort HR_RO_SF_VERSION = 0xFFFD;
        const ushort HR_RO_HW_VERSION = 0xFFFE;
        const ushort HR_RO_FW_VERSION = 0xFFFF;
        const ushort dx = 0x0000;
        /// <summary>
        /// WR_PASSWORD is written to register 0 before the configuration block, and it is the last
        /// register of every command frame.
        /// </summary>
        const ushort WR_PASSWORD = 0x10ad;
        /// <summary>
        /// Every erase, write, verify, clear and read command frame is written as a
        /// multiple-register write starting at this address, and read answers are fetched back from
        /// here.
        /// </summary>
        const ushort HR_MSG_CMD = 0xff72;
        #endregion

        /// <summary>
        /// A button's first register packs ButtonType in bits 0–4 and AssignedDI in bits 5–7.
        /// Example: type 3 with input 2 gives 3 | 2 &lt;&lt; 5 = 0x43; reading back, 0x43 &amp;
        /// ButtonTypeMask = 3 and 0x43 &gt;&gt; 5 = 2.
        /// </summary>
        const int AssignedDIInButtonOffset = 5;
        const int AssignedDIMask = 0xE0;
        const int ButtonTypeMask = ~0xE0;

        /// <summary>
        /// Connection shared by every step. Each job opens it itself, over TCP or serial, and
        /// closes it on its failure path or in finally.
        /// </summary>
        modbus mb = null;

        /// <summary>
        /// terminate is the cancel flag shared by the UI thread and the worker threads: the Cancel
        /// button sets it, a failing worker sets it, and each loop checks it between steps.
        /// broadcast makes the erase and write jobs address slave 0 and skip their version reads.
        /// </summary>
        bool terminate = false, broadcast = false;
        byte slaveAdr = 1;

        /// <summary>
        /// InternalMemory selects the target memory in every command frame's fourth register (0
        /// internal, 1 external). isTcp picks OpenTcp over the serial Open.
        /// </summary>
        bool InternalMemory = false;
        bool isTcp = false;
        /// <summary>
        /// Bootloader registers and the reboot password. RegCheckBootloadMode and
        /// RegPwdUpdateReboot both hold 0xffff, so the reboot write and the later mode poll address
        /// one register.
        /// </summary>
        ushort RegCheckBootloadMode = 0xffff, RegPwdUpdateReboot = 0xffff, RegProlongate15 = 0xff7a, RebootPwd = 0xb11d;

        /// <summary>
        /// BinFile is either the image path or one of the MainVar command strings that the
        /// constructor compares against.
        /// </summary>
        string BinFile = "";
        /// <summary>
        /// MainDevice supplies the values that are written and receives the values that are read.
        /// DevHw keeps the last identified "software/hardware/firmware" version text.
        /// </summary>
        Device2 MainDevice = null;
        string DevHw = "";

        /// <summary>
        /// Job flags, derived once from BinFile. timerStart_Tick checks isEEPROM_Clear, then
        /// isRead_Conf, and otherwise writes. isNoNeedWiteFS makes the write job stop after the
        /// configuration registers and a reboot into the bootloader.
        /// </summary>
        bool isEEPROM_Clear = false;
        bool isRead_Conf = false;
        bool isNoNeedWiteFS = false;
        IconList iconList = null;

        #region Progress variables

        /// <summary>
        /// Progress state read by UpdateLabels. allblocks and transfered count blocks, errorCnt
        /// sums the counts returned by every Modbus write, currentstate selects the label texts,
        /// and eraseTime counts 50 ms erase ticks.
        /// </summary>
        int allblocks = 0, transfered = 0, errorCnt = 0, currentstate = -3, eraseTime = 0;
        /// <summary>
        /// Bytes carried by one data block. GetDataCommand packs a block as maxdatalen / 2 = 100
        /// registers, and block counts are computed as length / 200 + 1.
        /// </summary>
        int maxdatalen = 200;
        /// <summary>
        /// Seconds shown at the start of the erase countdown. Each job overwrites this value before
        /// using it.
        /// </summary>
        double AllEraseTime = Config.Instance.EraseInternalTimeout;

        /// <summary>
        /// Worker threads for the block write and the block read. The UI thread polls IsAlive
        /// instead of joining them, so it keeps pumping messages.
        /// </summary>
        Thread BootThread = null;
        Thread ReadThread = null;

        #endregion

        /// <summary>
        /// Builds the controls and localized texts only; no connection, file or device is attached.
        /// </summary>
        public Write2DeviceF()
        {
            InitializeComponent();
            SetLang();
        }

        /// <summary>
        /// Stores the connection, target and data for one job. binFile must be non-null, because
        /// Equals is called on it. It is compared with MainVar.Eeprom_Clear_Cmd, Read_Conf_Cmd and
        /// NoNeedWriteFS_Cmd to set the job flags, and any other value is taken as an image path by
        /// WriteFStoDevice.
        /// </summary>
        public Write2DeviceF(modbus _mb, byte _slave, bool _broadcast, bool _internalMemory, bool _isTcp, string binFile, Device2 _mainDevice, IconList _iconList)
        {
            InitializeComponent();

            mb = _mb;
            slaveAdr = _slave;
            broadcast = _broadcast;
            InternalMemory = _internalMemory;
            isTcp = _isTcp;
            BinFile = binFile;
            MainDevice = _mainDevice;

            iconList = _iconList;

            isEEPROM_Clear = BinFile.Equals(MainVar.Eeprom_Clear_Cmd);
            isRead_Conf = BinFile.Equals(MainVar.Read_Conf_Cmd);
            isNoNeedWiteFS = BinFile.Equals(MainVar.NoNeedWriteFS_Cmd);

            SetLang();
        }

        /// <summary>
        /// Replaces the designer's default captions with localized resource strings. It must run
        /// after InitializeComponent so that the controls exist.
        /// </summary>
        private void SetLang()
        {
            this.Text = Properties.Resources.wWriteF;
            labErrCnt.Text = Properties.Resources.lStage;
            lRetries.Text = Properties.Resources.lRetries;
            btStopUpdate.Text = Properties.Resources.btStopUpdate;
        }

        #region Data Transfer procedures

        /// <summary>
        /// Maps currentstate to the stage caption and the second label pair. States set by the
        /// jobs: -6 image read, -5 configuration read, -4 EEPROM erase, -3 connecting, -1 finished
        /// with the block count, 0 erase countdown, 1 block write, 2 verify, 3 done.
        /// </summary>
        private void UpdateLabels(bool fromThread)
        {
            switch (currentstate)
            {
                case -6:
                    {
                        lStage.Text = Properties.Resources.msgFSRead;

                        lStage2Lab.Visible = true;
                        lStage2.Visible = true;
                        lStage2Lab.Text = Properties.Resources.labAllReaded;
                        // Shows total blocks first and finished blocks second, e.g. "3/1" after
                        // the first block of a three-block read.
                        lStage2.Text = string.Format("{0}/{1}", allblocks, transfered);

                        break;
                    }
                case -5:
                    {
                        lStage.Text = Properties.Resources.btReadDevConf;
                        lStage2Lab.Text = "";
                        lStage2.Text = "";
                        break;
                    }
                case -4:
                    {
                        lStage.Text = Properties.Resources.btEEPROMErase;
                        lStage2Lab.Text = "";
                        lStage2.Text = "";
                        break;
                    }
                case -3:
                    {
                        lStage.Text = Properties.Resources.lStage_3;
                        lStage2Lab.Text = "";
                        lStage2.Text = "";
                        break;
                    }
                case -2:
                    {
                        lStage.Text = Properties.Resources.lStage_2;
                        lStage2Lab.Text = "";
                        lStage2.Text = "";
                        break;
                    }
                case -1:
                    {
                        lStage.Text = Properties.Resources.lStage_1;

                        lStage2Lab.Text = Properties.Resources.lStage2_2;
                        lStage2.Text = string.Format("{0}", allblocks);
                        break;
                    }
                case 0:
                    {
                        lStage.Text = Properties.Resources.lStage0;

                        lStage2Lab.Text = Properties.Resources.lStage2_0;
                        // Countdown of the erase wait: each tick adds one to eraseTime after
                        // sleeping 50 ms. Example: with AllEraseTime 0.5 (ten pages), the label
                        // reads 0.5 sec, and after two ticks 0.4 sec.
                        lStage2.Text = string.Format("{0:0.0} sec", (AllEraseTime - eraseTime * 0.05));
                        break;
                    }
                case 1:
                    {
                        lStage.Text = Properties.Resources.lStage1;

                        lStage2Lab.Text = Properties.Resources.lStage2_1;
                        lStage2.Text = string.Format("{0}/{1}", allblocks, transfered);
                        break;
                    }
                case 2:
                    {
                        lStage.Text = Properties.Resources.lStage2;
                        lStage2Lab.Text = "";
                        lStage2.Text = "";
                        break;
                    }
                case 3:
                    {
                        lStage.Text = Properties.Resources.lStage3;
                        lStage2Lab.Text = "";
                        lStage2.Text = "";
                        break;
                    }
            }

            // The retry total is shown in every state.
            lError.Text = errorCnt.ToString();
            // The polling loops pass true and let their Application.DoEvents repaint. Other calls
            // repaint the labels at once with Refresh, because the UI thread often sleeps or waits
            // on Modbus right afterwards.
            if (!fromThread)
            {
                lStage2.Refresh();
                lStage.Refresh();
                lStage2Lab.Refresh();
                lStage2.Refresh();
                lError.Refresh();
            }
        }

        /// <summary>
        /// WRITE_STATE_COMMAND * 3 = 6 is the header length in registers shared by the data, erase,
        /// verify and read frames. The header holds opcode, frame length, hardware id, memory
        /// selector and a 32-bit offset or length, low word first. These frames end with
        /// WR_PASSWORD.
        /// </summary>
        const ushort WRITE_STATE_COMMAND = 0x0002;
        const ushort ERASE_CMD_OPCODE = 0x0001;
        const ushort WRITE_CMD_OPCODE = 0x0002;
        const ushort VERIFY_CMD_OPCODE = 0x0000;

        /// <summary>
        /// Builds the write frame for block blockNum. The block's bytes start at blockNum *
        /// maxdatalen and are packed two per register, low byte first. Example with a 451-byte
        /// image: block 0 carries 100 registers in a 107-register frame. Block 2 starts at 400 with
        /// 51 bytes left, so len = 25, plus one for the odd length, and its last register holds
        /// only byte 450.
        /// </summary>
        private ushort[] GetDataCommand(byte[] data, int blockNum)
        {
            int offset = blockNum * maxdatalen;

            int len = maxdatalen / 2;

            if ((data.Length - offset) < maxdatalen)
            {
                len = (data.Length - offset) / 2;
                if ((data.Length % 2) == 1) len++;
            }

            // Frame size is the payload plus six header registers plus the closing password.
            ushort[] cmd = new ushort[len + WRITE_STATE_COMMAND * 3 + 1];
            cmd[0] = WRITE_CMD_OPCODE;
            // Frame length in registers. DoReadProcess reads the same position of its answer to
            // size the payload.
            cmd[1] = (ushort)cmd.Length;
            cmd[2] = Config.Instance.HardwareId;
            cmd[3] = (ushort)(InternalMemory ? 0 : 1); // Where 0=Internal, 1=External

            // 32-bit byte offset, split over two registers with the low word first.
            cmd[4] = (ushort)offset;
            cmd[5] = (ushort)(offset >> 16);

            for (int i = 0; i < len; i++)
            {
                // When only one byte remains, the register gets that lone byte, because ToUInt16
                // would need a byte past the end.
                if ((offset + 1) < data.Length)
                    cmd[i + WRITE_STATE_COMMAND * 3] = BitConverter.ToUInt16(data, offset);
                else
                    cmd[i + WRITE_STATE_COMMAND * 3] = data[offset];

                offset += 2;
            }

            cmd[WRITE_STATE_COMMAND * 3 + len] = WR_PASSWORD;
            return cmd;
        }

        /// <summary>
        /// Builds the closing verify frame: total image length as two registers, a checksum over
        /// the image from modbus.GetCRC, then the password. The two checksum bytes are packed with
        /// count[0] as the low byte, giving an 8-register frame.
        /// </summary>
        private ushort[] GetVerifyCommand(byte[] data)
        {
            ushort[] cmd = new ushort[8];
            cmd[0] = VERIFY_CMD_OPCODE;
            cmd[1] = (ushort)cmd.Length;
            cmd[2] = Config.Instance.HardwareId;
            cmd[3] = (ushort)(InternalMemory ? 0 : 1); // Where 0=Internal, 1=External

            cmd[4] = (ushort)data.Length;
            cmd[5] = (ushort)(data.Length >> 16);

            var count = new byte[2];
            modbus.GetCRC(data, data.Length + 2, ref count);
            cmd[6] = (ushort)((count[1] << 8) + count[0]);

            cmd[7] = WR_PASSWORD;
            return cmd;
        }

        /// <summary>
        /// Worker-thread loop that sends blocks 0..allblocks-1 in order to HR_MSG_CMD. Each write's
        /// returned count is added to errorCnt, and a count above RepeatCntOnError aborts the loop.
        /// transfered counts sent blocks for the UI poll. On a failure that is not a cancel, the
        /// wrapped error goes out through exception and terminate is set so the UI loop stops; on
        /// cancel, exception stays null.
        /// </summary>
        private void DoBootProcess(byte addr, byte[] tmp, out Exception exception)
        {
            exception = null;
            int pr = 0;
            try
            {
                while (!terminate)
                {
                    ushort[] buff = GetDataCommand(tmp, pr); 
                    int res = mb.WriteMultipleRegisters(addr, HR_MSG_CMD, (ushort)(buff.Length), buff, 8);
                    errorCnt = errorCnt + res;
                    if (res > Config.Instance.RepeatCntOnError)
                        throw new Exception(Properties.Resources.exTransf + " " + pr);
                    transfered++;
                    pr++;


                    // allblocks must be set before the thread starts; the loop ends after the
                    // block with index allblocks - 1.
                    if (pr >= allblocks)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                if (!terminate)
                {
                    // The resource format string receives pr, so the message names the block index
                    // at which the transfer failed.
                    exception = new Exception(string.Format(Properties.Resources.eErroWriteBlock + " : " + ex.Message, pr));
                    terminate = true;
                }
            }
        }

        /// <summary>
        /// Worker-thread loop that reads the device's stored image into a temporary file. Each
        /// round writes a read frame for the current byte offset and requires an answer within
        /// RepeatCntOnError. It then reads the answer frame back from HR_MSG_CMD, trying a second
        /// time if it is empty. The first payload also carries the total size, which fixes
        /// allblocks and the progress maximum. fsFile is set only once all size bytes have arrived.
        /// </summary>
        private void DoReadProcess(byte addr, out string fsFile, out Exception exception)
        {
            exception = null;
            fsFile = "";
            try
            {
                int offset = 0;
                int size = 0;

                ushort itemnum = 0;
                byte param = 0;

                int read = 0;

                bool isFirstTrip = true, isReaded = false;

                string filename = Path.GetTempFileName();
                // The file from Path.GetTempFileName is rewritten from the start and is not
                // deleted here. ReadDeviceConfig passes its path on to Img2Bin.
                using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
                {
                    while ((!isReaded) && !terminate)
                    {
                        // Asks for 100 registers (200 bytes) from offset. The frame is 107
                        // registers long, and the same count is read back as the answer.
                        ushort[] cmd = GetDataReadCommand(offset, 100);
                        byte[] res1 = null;
                        int error = mb.WriteMultipleRegistersWithAnswer(addr, HR_MSG_CMD, (ushort)cmd.Length, cmd, 8, ref res1);

                        // The request must succeed within RepeatCntOnError and return a non-empty
                        // answer; otherwise the read aborts with exErrorReadFS.
                        if (!((error <= Config.Instance.RepeatCntOnError) && (res1 != null) && (res1.Length > 0))) throw new Exception(Properties.Resources.exErrorReadFS);

                        byte[] res2 = mb.ReadRegisters(Registers.ReadHolding, addr, HR_MSG_CMD, (ushort)cmd.Length);
                        if ((res2 == null) || (res2.Length == 0))
                        {
                            res2 = mb.ReadRegisters(Registers.ReadHolding, addr, HR_MSG_CMD, (ushort)cmd.Length);
                            if ((res2 == null) || (res2.Length == 0)) throw new Exception(Properties.Resources.exErrorReadFS);
                        }

                        // The first round sets transfered to 1 below, once size is known. Each
                        // later round adds one here.
                        if (!isFirstTrip) transfered++;

                        // Answer layout: cpcode, cplen, cpaddr, cpid and the 32-bit fslen occupy
                        // bytes 0–11, and the payload starts at byte 12.
                        byte[] res = modbus.Arr2Bytes(res2, mb.OverTcp);

                        ushort cpcode = BitConverter.ToUInt16(res, 0);
                        ushort cplen = BitConverter.ToUInt16(res, 2);
                        ushort cpaddr = BitConverter.ToUInt16(res, 4);
                        ushort cpid = BitConverter.ToUInt16(res, 6);
                        UInt32 fslen = BitConverter.ToUInt32(res, 8);

                        // Payload bytes = (frame length - 7) * 2, e.g. a 107-register answer
                        // carries 200 bytes.
                        int blocklen = (cplen - WRITE_STATE_COMMAND * 3 - 1) * 2;
                            
                        // Trims the last block so that exactly size bytes reach the file. Example
                        // with size 450: the first two rounds write 200 bytes each. Then 400 + 200
                        // exceeds 450 by 150, so the third round writes 50 and read reaches 450.
                        if ((read + blocklen > size) && !isFirstTrip)
                        {
                            blocklen -= ((read + blocklen) - size);
                        }

                        fs.Write(res, 12, blocklen);

                        if (isFirstTrip)
                        {
                            // The first payload begins with the total size, an item count and a
                            // parameter byte; only size drives the loop.
                            size = BitConverter.ToInt32(res, 12);
                            itemnum = BitConverter.ToUInt16(res, 16);
                            param = res[18];

                            // Example: size 450 gives 450 / 200 + 1 = 3 blocks.
                            allblocks = size / maxdatalen + 1;
                            transfered = 1;

                            // The progress bar belongs to the UI thread, so it is reset through
                            // Invoke. Invoke blocks until the UI thread's polling loop pumps
                            // messages with Application.DoEvents.
                            this.Invoke(new MethodInvoker(() =>
                            {
                                prBar.Value = 0;
                                prBar.Maximum = allblocks;
                            }));

                            isFirstTrip = false;
                        }

                        read += blocklen;
                        offset += blocklen;

                        // The loop ends when read reaches size or terminate is set. After a
                        // cancel, the file stays behind and fsFile stays empty.
                        if (read >= size) isReaded = true;
                    }
                }


                if (isReaded)
                {
                    fsFile = filename;
                }
            }
            catch (Exception ex)
            {
                if (!terminate)
                {
                    exception = ex;
                    terminate = true;
                }
            }
        }
        #endregion

        #region init form & utils

        /// <summary>
        /// Fills the serial setting lists, and their order matters. SetParams selects entries by
        /// stored index, and int2Parity and int2StopBits map list indexes back to enum values. So
        /// parity must stay None, Odd, Even, Mark, Space, and stop bits must stay 1, 1.5, 2.
        /// </summary>
        private void LoadListboxes()
        {
            string[] ports = SerialPort.GetPortNames();

            foreach (string port in ports)
            {
                lstPorts.Items.Add(port);
            }

            string[] speeds = new string[] {"230400", "115200", "57600", "38400", "19200", "9600", "4800", "2400", "1200", "600", "300", "100"};
            foreach (string sp in speeds)
            {
                lstBaudrate.Items.Add(sp);
            }

            string[] dataBits = new string[] {"5", "6", "7", "8"};
            foreach (string db in dataBits)
            {
                lstDataBits.Items.Add(db);
            }

            string[] pars = new string[] { Properties.Resources.sNone, Properties.Resources.sOdd, Properties.Resources.sEven, Properties.Resources.sMark, Properties.Resources.sSpace };
            foreach (string p in pars)
            {
                lstParity.Items.Add(p);
            }

            string[] stopBits = new string[] { "1", "1.5", "2" };
            foreach (string b in stopBits)
            {
                lstStopBits.Items.Add(b);
            }
        }

        /// <summary>
        /// Applies the saved serial settings. Each assignment has its own try, so one bad index or
        /// port name leaves that list as it was while the others still apply. A non-positive
        /// ReadWriteTimeout is replaced by 500 in the shared Config.
        /// </summary>
        private void SetParams()
        {
            try { lstPorts.Text = Config.Instance.ComName; }
            catch { }

            try { lstBaudrate.SelectedIndex = Config.Instance.baudid; }
            catch { }

            try { lstDataBits.SelectedIndex = Config.Instance.databits; }
            catch { }

            try { lstParity.SelectedIndex = Config.Instance.parity; }
            catch { }

            try { lstStopBits.SelectedIndex = Config.Instance.stopbits; }
            catch { }
            if (!(Config.Instance.ReadWriteTimeout > 0)) Config.Instance.ReadWriteTimeout = 500;
        }

        /// <summary>
        /// Index 0–4 maps to None, Odd, Even, Mark, Space. Any other index, including -1 for no
        /// selection, gives None.
        /// </summary>
        private static Parity int2Parity(int idx)
        {
            switch (idx)
            {
                case 0: return Parity.None;
                case 1: return Parity.Odd;
                case 2: return Parity.Even;
                case 3: return Parity.Mark;
                case 4: return Parity.Space;
            }

            return Parity.None;
        }

        /// <summary>
        /// Index 0–2 maps to One, OnePointFive, Two; any other index returns StopBits.None.
        /// </summary>
        private static StopBits int2StopBits(int idx)
        {
            switch (idx)
            {
                case 0: return StopBits.One;
                case 1: return StopBits.OnePointFive;
                case 2: return StopBits.Two;
            }

            return StopBits.None;
        }
        #endregion

        #region Writing Device Configuration


        /// <summary>
        /// Writes the device-wide settings: first WR_PASSWORD to register 0, then one block at
        /// Device2.WR_StartReg. The value order is the register layout and must match
        /// _localReadDevice. Colours go through Color_to_RGB565, and negative temperature offsets
        /// keep their bits in the ushort cast. Returns false when a write's count exceeds
        /// RepeatCntOnError or anything throws, e.g. when WR_RegsCnt is below the 19 values filled
        /// here.
        /// </summary>
        private bool WriteDevice(Device2 dev, byte slaveId)
        {
            try
            {
                int err = mb.WriteSingleRegister(slaveId, 0, WR_PASSWORD);
                errorCnt = errorCnt + err;
                if (err > Config.Instance.RepeatCntOnError) return false;

                ushort[] data = new ushort[Device2.WR_RegsCnt];

                int idx = 0;
                data[idx++] = dev.AutoIncrementTime;
                data[idx++] = dev.AutoIncrementStage2Time;
                data[idx++] = dev.AutoIncrementSpeed;
                data[idx++] = MainVar.Color_to_RGB565(dev.DayBackColor);
                data[idx++] = MainVar.Color_to_RGB565(dev.FilledBarGraphColor);
                data[idx++] = MainVar.Color_to_RGB565(dev.DayTextColor);
                data[idx++] = MainVar.Color_to_RGB565(dev.EmptyBarGraphColor);
                data[idx++] = (ushort)dev.OffsetTemperature;
                data[idx++] = dev.KeysMonoflopTime;
                data[idx++] = dev.StartupPictureTime;
                data[idx++] = dev.StartupPictureID;
                data[idx++] = dev.StandbyPictureTime;
                data[idx++] = dev.StandbyPictureID;
                data[idx++] = dev.DayActiveBrightness;
                data[idx++] = dev.PassProtectedUserVarsAccessTimeout;
                data[idx++] = dev.DayStandbyBrightness;
                data[idx++] = dev.EngineeringMenuPassword;
                data[idx++] = dev.StandbyTime;
                // The last slot holds the number of extra screens; the write job then sends
                // screens 0..AuxScreenCount.
                data[idx++] = dev.AuxScreenCount;

                err = mb.WriteMultipleRegisters(slaveId, Device2.WR_StartReg, (ushort)data.Length, data, 8);
                errorCnt = errorCnt + err;

                return err <= Config.Instance.RepeatCntOnError;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one screen in a fixed order: each key, the slider if there is one, every icon
        /// slot, every text slot, then the 20 configured strings. Icon and text slots without an
        /// element are written as zero blocks, so no old values remain in unused slots. Stops at
        /// the first failed write and returns false.
        /// </summary>
        private bool WriteScreen(DisplayPanel screen, byte slaveId)
        {
            for (int i = 0; i < screen.ListKeys.Count; i++)
            {
                // Sleep(1) plus DoEvents between writes keeps the form painting and lets a Cancel
                // click be processed.
                Thread.Sleep(1);
                Application.DoEvents();
                if (!WriteUserKey(screen.ListKeys[i], screen, slaveId)) return false;
            }
            
            if (screen.Slider != null)
                if (!WriteSlider(screen.Slider, screen, slaveId)) return false;

            int cnt = 0;
            // Walks slots 0..MAX_ICON_CNT-1 against ListIcon in step. An icon's slot comes from
            // its name after the five-character prefix, so "Icon_3" is slot 2. ListIcon must be in
            // ascending slot order, because cnt only advances when the next icon matches the
            // current slot.
            for (int i = 0; i < DisplayPanel.MAX_ICON_CNT; i++)
            {
                int idx = -1;
                if (cnt < screen.ListIcon.Count)
                {
                    idx = int.Parse(screen.ListIcon[cnt].Name.Substring(5)) - 1;
                }

                if (idx == i)
                {
                    Thread.Sleep(1);
                    Application.DoEvents();
                    if (!WriteIcon(screen.ListIcon[cnt], i, screen, slaveId)) return false;
                    cnt++;
                }
                else
                {
                    Thread.Sleep(1);
                    Application.DoEvents();
                    if (!WriteIcon(null, i, screen, slaveId)) return false;
                }
            }

            cnt = 0;
            // Same pairing for text slots; a name such as "Text_4" gives slot 3.
            for (int i = 0; i < DisplayPanel.MAX_TEXT_CNT; i++)
            {
                int idx = -1;
                if (cnt < screen.ListText.Count)
                {
                    idx = int.Parse(screen.ListText[cnt].Name.Substring(5)) - 1;
                }

                if (idx == i)
                {
                    Thread.Sleep(1);
                    Application.DoEvents();
                    if (!WriteText(screen.ListText[cnt], i, screen, slaveId)) return false;
                    cnt++;
                }
                else
                {
                    Thread.Sleep(1);
                    Application.DoEvents();
                    if (!WriteText(null, i, screen, slaveId)) return false;
                }
            }

            // The configured strings go last, after all element slots.
            if (!WriteConfiguredText(screen, slaveId)) return false;
            Thread.Sleep(1);
            Application.DoEvents();

            return true;
        }

        /// <summary>
        /// Sends five registers at the key's own address. Its Tag holds a register number within
        /// the screen, which is offset by ScreenNumber * ScreenRegsCnt. Example: Tag "12" on screen
        /// 2 writes at 12 + 2 * ScreenRegsCnt. A Tag that is not a number throws, and the method
        /// returns false. _localReadUserKey reverses the packing.
        /// </summary>
        private bool WriteUserKey(ViewButton bt, DisplayPanel screen, byte slaveId)
        {
            try
            {
                ushort[] data = new ushort[5];
                data[0] = (ushort)((int)bt.ButtonType | (int)bt.AssignedDI << AssignedDIInButtonOffset);
                data[1] = (ushort)bt.MinValue;
                data[2] = (ushort)bt.MaxValue;
                data[3] = bt.StepSize;
                data[4] = (ushort)bt.UserVariableID;

                ushort addr = (ushort)(int.Parse(bt.Tag.ToString()) + screen.ScreenNumber * MainVar.ScreenRegsCnt);
                int err = mb.WriteMultipleRegisters(slaveId, addr, (ushort)data.Length, data, 8);
                errorCnt = errorCnt + err;

                return err <= Config.Instance.RepeatCntOnError;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Same five-register layout as a key, but the first register holds ButtonType alone,
        /// without an assigned input.
        /// </summary>
        private bool WriteSlider(ViewSlider el, DisplayPanel screen, byte slaveId)
        {
            try
            {
                ushort[] data = new ushort[5];
                data[0] = (ushort)el.ButtonType;
                data[1] = (ushort)el.MinValue;
                data[2] = (ushort)el.MaxValue;
                data[3] = el.StepSize;
                data[4] = (ushort)el.UserVariableID;

                ushort addr = (ushort)(int.Parse(el.Tag.ToString()) + screen.ScreenNumber * MainVar.ScreenRegsCnt);
                int err = mb.WriteMultipleRegisters(slaveId, addr, (ushort)data.Length, data, 8);
                errorCnt = errorCnt + err;

                return err <= Config.Instance.RepeatCntOnError;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one icon slot of MainVar.IconRegsCnt registers at IconsStartReg + idx *
        /// IconRegsCnt plus the screen offset. A null icon leaves the array all zero, which clears
        /// the slot. Otherwise type, position, variable and ten picture ids fill the first 14
        /// registers.
        /// </summary>
        private bool WriteIcon(ViewIcon icon, int idx, DisplayPanel screen, byte slaveId)
        {
            try
            {
                ushort[] data = new ushort[MainVar.IconRegsCnt];
                if (icon != null)
                {
                    data[0] = (ushort)icon.IconType;
                    data[1] = (ushort)icon.Location.X;
                    data[2] = (ushort)icon.Location.Y;
                    data[3] = (ushort)icon.UserVariableID;
                    data[4] = icon.Picture_Id_1;
                    data[5] = icon.Picture_Id_2;
                    data[6] = icon.Picture_Id_3;
                    data[7] = icon.Picture_Id_4;
                    data[8] = icon.Picture_Id_5;
                    data[9] = icon.Picture_Id_6;
                    data[10] = icon.Picture_Id_7;
                    data[11] = icon.Picture_Id_8;
                    data[12] = icon.Picture_Id_9;
                    data[13] = icon.Picture_Id_10;
                }

                ushort addr = (ushort)(MainVar.IconsStartReg + idx * data.Length + screen.ScreenNumber * MainVar.ScreenRegsCnt);
                int err = mb.WriteMultipleRegisters(slaveId, addr, (ushort)data.Length, data, 8);
                errorCnt = errorCnt + err;

                return err <= Config.Instance.RepeatCntOnError;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one text slot of TextRegsCnt registers at TextsStartReg + idx * TextRegsCnt plus
        /// the screen offset; null clears the slot with zeros. The colour part differs by device
        /// type, so the fields after it sit two registers earlier for eDevType.Leonis.
        /// _localReadText mirrors both layouts.
        /// </summary>
        private bool WriteText(ViewText txt, int idx, DisplayPanel screen, byte slaveId)
        {
            try
            {
                ushort[] data = new ushort[MainVar.TextRegsCnt];
                if (txt != null)
                {
                    int offset = 0;
                    data[offset++] = (ushort)txt.TextType;
                    data[offset++] = (ushort)txt.Units;
                    data[offset++] = (ushort)txt.FontSize;
                    data[offset++] = (ushort)txt.Location.X;
                    data[offset++] = (ushort)txt.Location.Y;
                    data[offset++] = (ushort)txt.Width;
                    // eDevType.Leonis packs both colours and the alignment into one register: text
                    // colour as RGB232 from bit 9, back colour as RGB232 from bit 2, alignment in
                    // bits 0–1. Transparent is the value 4 in a colour field (0x800 >> 9 and 0x10
                    // >> 2). Example: both colours transparent with alignment 1 gives 0x800 + 0x10
                    // + 1 = 0x811.
                    if (MainVar.DevType == eDevType.Leonis)
                    {
                        int TextColorTemp = 0x800;
                        if (txt.TextColor != Color.Transparent)
                            TextColorTemp = MainVar.Color_to_RGB232(txt.TextColor) << 9;

                        int BackColorTemp = 0x10;
                        if (txt.BackTextColor != Color.Transparent)
                            BackColorTemp = MainVar.Color_to_RGB232(txt.BackTextColor) << 2;

                        data[offset++] = (ushort)(TextColorTemp + BackColorTemp + (int)txt.Alignment);
                    }
                    else
                    {
                        // Other devices take back colour, text colour and alignment as three
                        // separate registers, with colours in RGB565.
                        data[offset++] = MainVar.Color_to_RGB565(txt.BackTextColor);
                        data[offset++] = MainVar.Color_to_RGB565(txt.TextColor);
                        data[offset++] = (ushort)txt.Alignment;
                    }

                    data[offset++] = txt.Active;
                    data[offset++] = (ushort)txt.UserVariableID;
                    data[offset++] = txt.Predefined_1;
                    data[offset++] = txt.Predefined_2;
                    data[offset++] = txt.Predefined_3;
                    data[offset++] = txt.Predefined_4;
                    data[offset++] = txt.Predefined_5;
                    data[offset++] = txt.Predefined_6;
                    data[offset++] = txt.Predefined_7;
                    data[offset++] = txt.Predefined_8;
                    data[offset++] = txt.Predefined_9;
                    data[offset++] = txt.Predefined_10;
                }

                ushort addr = (ushort)(MainVar.TextsStartReg + idx * data.Length + screen.ScreenNumber * MainVar.ScreenRegsCnt);
                int err = mb.WriteMultipleRegisters(slaveId, addr, (ushort)data.Length, data, 8);
                errorCnt = errorCnt + err;

                return err <= Config.Instance.RepeatCntOnError;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Packs up to 24 characters into the 12 registers from start, two per register, with the
        /// first character in the low byte. Each char keeps only its low byte, and shorter strings
        /// are zero-padded; null counts as empty. Example: "AB" gives data[start] = 0x4241 and 0 in
        /// the other 11 registers.
        /// </summary>
        private void makeRegTxt(ushort[] data, int start, string txt)
        {
            byte[] x = new byte[24];
            if (txt == null) txt = "";
            for (int i = 0; i < txt.Length; i++)
            {
                x[i] = (byte)txt[i];
                // Stops after the 24th character, so longer strings are cut instead of running
                // past x.
                if (i == 23) { break; }
            }

            int j = 0;
            for (int i = start; i < (start + 12); i++)
            {
                data[i] = (ushort)((x[j + 1] << 8) + x[j]);
                j += 2;
            }
        }

        /// <summary>
        /// Writes the screen's Text_1..Text_10 and Text_11..Text_20 as two transfers of ten strings
        /// each. The first goes to HR_Text1Reg plus the screen offset, and the second follows
        /// directly at HR_Text1Reg + 10 * HR_TextRegsCnt.
        /// </summary>
        private bool WriteConfiguredText(DisplayPanel p, byte slaveId)
        {
            try
            {
                Thread.Sleep(1);
                Application.DoEvents();

                ushort[] data = new ushort[10 * MainVar.HR_TextRegsCnt];
                int start = 0;
                makeRegTxt(data, start, p.Text_1); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_2); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_3); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_4); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_5); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_6); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_7); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_8); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_9); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_10);

                ushort addr = (ushort)(MainVar.HR_Text1Reg + p.ScreenNumber * MainVar.ScreenRegsCnt);

                int err = mb.WriteMultipleRegisters(slaveId, addr, (ushort)data.Length, data, 8);
                errorCnt = errorCnt + err;
                if (err > Config.Instance.RepeatCntOnError) return false;

                start = 0;
                makeRegTxt(data, start, p.Text_11); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_12); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_13); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_14); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_15); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_16); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_17); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_18); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_19); start += MainVar.HR_TextRegsCnt;
                makeRegTxt(data, start, p.Text_20);

                addr = (ushort)(MainVar.HR_Text1Reg + MainVar.HR_TextRegsCnt * 10 + p.ScreenNumber * MainVar.ScreenRegsCnt);
                err = mb.WriteMultipleRegisters(slaveId, addr, (ushort)data.Length, data, 8);
                errorCnt = errorCnt + err;

                return err <= Config.Instance.RepeatCntOnError;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Holding register of the first user variable; writes and reads of UserVar1..N start here.
        /// </summary>
        const ushort MAIN_UV_ADDR = 4434;

        /// <summary>
        /// Sends every UserVarN property in one block at MAIN_UV_ADDR, for N from 1 to
        /// MainVar.UserVarCnt. Each value is read by reflection as short, so -1 is sent as 0xFFFF.
        /// For eDevType.Leonis it then sends two bit sets of three registers each: read-only flags
        /// at 0x117A and password-protection flags at 0x117D. A missing UserVarN property or a
        /// value that is not short throws, and the method returns false.
        /// </summary>
        private bool WriteUserVars(Device2 dev, byte slaveId)
        {
            try
            {
                Thread.Sleep(1);
                Application.DoEvents();

                ushort[] data = new ushort[MainVar.UserVarCnt];

                for (int i = 0; i < data.Length; i++)
                    data[i] = (ushort)((short)dev.GetType().GetProperty("UserVar" + (i + 1).ToString()).GetValue(dev, null));

                ushort addr = MAIN_UV_ADDR;
                int err = mb.WriteMultipleRegisters(slaveId, addr, (ushort)data.Length, data, 8);
                errorCnt = errorCnt + err;
                if (err > Config.Instance.RepeatCntOnError) return false;

                if (MainVar.DevType == eDevType.Leonis)
                {
                    //UserVar ReadOnly
                    ushort[] rdonly = new ushort[3];
                    int idx = 0;
                    // Flag i goes to register i / 16, bit i % 16; e.g. flag 17 is register 1, bit
                    // 1. Read-only variables get UnSetBit and writable ones SetBit, the opposite
                    // of the protection words below; _localReadUserVars reads a bit of 1 back as
                    // writable.
                    for (int i = 0; i < dev.UVReadOnly.Length; i++)
                    {
                        idx = i / 16;
                        if (dev.UVReadOnly[i]) rdonly[idx] = MainVar.UnSetBit(rdonly[idx], i % 16);
                        else rdonly[idx] = MainVar.SetBit(rdonly[idx], i % 16);
                    }

                    err = mb.WriteMultipleRegisters(slaveId, 0x117A, (ushort)rdonly.Length, rdonly, 8);
                    errorCnt = errorCnt + err;
                    if (err > Config.Instance.RepeatCntOnError) return false;

                    //UserVar Password Protection
                    ushort[] transp = new ushort[3];
                    for (int i = 0; i < dev.UVPasswordProtection.Length; i++)
                    {
                        idx = i / 16;
                        if (dev.UVPasswordProtection[i]) transp[idx] = MainVar.SetBit(transp[idx], i % 16);
                        else transp[idx] = MainVar.UnSetBit(transp[idx], i % 16);
                    }

                    err = mb.WriteMultipleRegisters(slaveId, 0x117D, (ushort)transp.Length, transp, 8);
                    errorCnt = errorCnt + err;
                    if (err > Config.Instance.RepeatCntOnError) return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes dev.CO2CalibrationMode to register 0x1180. WriteFStoDevice calls it only for
        /// MainVar._hardwareIdLeonisTouchScreen with application version 0x3C or later.
        /// </summary>
        private bool WriteAdditionalSettings(Device2 dev, byte slaveId)
        {
            try
            {
                Thread.Sleep(1);
                Application.DoEvents();

                ushort[] data = new ushort[1];
                data[0] = (ushort)dev.CO2CalibrationMode;

                ushort addr = 0x1180; //(4480d) Leonis TouchScreen - CO2 Auto Calibration type
                int err = mb.WriteMultipleRegisters(slaveId, addr, (ushort)data.Length, data, 8);
                errorCnt = errorCnt + err;
                if (err > Config.Instance.RepeatCntOnError) return false;

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #region Work Procedures

        /// <summary>
        /// Opens the connection and switches the device at addr into its bootloader. Without
        /// broadcast, it reads the versions into DevHw and the log, writes RebootPwd to
        /// RegPwdUpdateReboot, then polls RegCheckBootloadMode until it sees 32767 or more or
        /// BootloaderTimeoutSec passes. A hit is followed by a write to RegProlongate15. With
        /// broadcast, it writes RegProlongate15 at once and then sends broadcast reads for the
        /// whole timeout. Failures show a message box and return false; a cancel returns false
        /// silently.
        /// </summary>
        private bool SetBootloaderMode(byte addr)
        {
            // Closes any open session before reopening it with this job's transport.
            if (mb.IsOpen()) mb.Close();

            mb.OverTcp = isTcp;
            bool status = false;

            if (isTcp)
            {
                mb.Close();
                status = mb.OpenTcp(Config.Instance.IpAddr, Config.Instance.IpPort);
            }
            else
                status = mb.Open(Config.Instance.ComName, Int32.Parse(lstBaudrate.Text), Int32.Parse(lstDataBits.Text), int2Parity(lstParity.SelectedIndex), int2StopBits(lstStopBits.SelectedIndex));

            if (!status)
            {
                timBar.Stop();
                Logger.toLog(Properties.Resources.msgModbusOpenErr + " - " + mb.modbusStatus);
                MsgBox.Show(this, Properties.Resources.msgModbusOpenErr + " - " + mb.modbusStatus, Properties.Resources.msgOpenError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            Logger.toLog(mb.modbusStatus);
            if (!broadcast)
            {
                short hwVer = 0, fwVer = 0;

                // Application firmware answers on input registers in the order hardware, firmware,
                // software version. If that read fails, the holding block at HR_RO_SF_VERSION is
                // tried instead, ordered software, hardware, firmware.
                byte[] dat = mb.ReadRegisters(Registers.ReadInput, addr, HR_APP_HW_VERSION, 3);
                if ((dat != null) && (dat.Length > 0))
                {
                    hwVer = (short)modbus.Arr2Short(dat, 0);
                    fwVer = (short)modbus.Arr2Short(dat, 2);
                    short sfwVer = (short)modbus.Arr2Short(dat, 4);

                    Logger.toLog(Properties.Resources.msgFindDev, addr, sfwVer, hwVer, fwVer);
                    DevHw = sfwVer + "/" + hwVer + "/" + fwVer;
                }
                else
                {
                    dat = mb.ReadRegisters(Registers.ReadHolding, addr, HR_RO_SF_VERSION, 3);
                    if ((dat == null) || (dat.Length == 0))
                    {
                        string res = mb.modbusStatus; mb.Close();
                        timBar.Stop();
                        MsgBox.Show(this, string.Format(Properties.Resources.msgHWReadErr, addr) + "\r\n" + res, Properties.Resources.msgReadError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }


                    short hwsfVer = (short)modbus.Arr2Short(dat, 0);
                    hwVer = (short)modbus.Arr2Short(dat, 2);
                    fwVer = (short)modbus.Arr2Short(dat, 4);

                    Logger.toLog(Properties.Resources.msgFindDev, addr, hwsfVer, hwVer, fwVer);
                    DevHw = hwsfVer + "/" + hwVer + "/" + fwVer;
                }
            }

            Logger.toLog(Properties.Resources.msgRebootDev, addr);
            // The result of this write is not checked; the outcome is judged only by the poll
            // below.
            mb.WriteSingleRegister(addr, RegPwdUpdateReboot, RebootPwd);


            // A cancel during the reboot write stops here, before any polling.
            if (terminate) return false;
            if (!broadcast)
            {
                bool enterBootloader = false;

                DateTime dtstart = DateTime.Now;

                // Initial pause before the first poll: 1000 ms over TCP, 100 ms on serial.
                Thread.Sleep(isTcp ? 1000 : 100);
                while ((DateTime.Now - dtstart).TotalSeconds < Config.Instance.BootloaderTimeoutSec)
                {
                    Logger.toLog(Properties.Resources.msgCheckMode, addr);

                    status = true;
                    // Over TCP the socket is reopened on each poll with 500 ms timeouts; a failed
                    // reopen just skips this round.
                    if (mb.OverTcp)
                    {
                        mb.Close();
                        status = mb.OpenTcp(Config.Instance.IpAddr, Config.Instance.IpPort);
                        if (status)
                        {
                            mb.tcp.ReceiveTimeout = 500;
                            mb.tcp.SendTimeout = 500;
                        }
                    }

                    if (status)
                    {
                        byte[] data = mb.ReadRegisters(Registers.ReadHolding, addr, RegCheckBootloadMode, 1);
                        if (terminate) return false;

                        if ((data != null) && (data.Length > 0))
                        {
                            ushort mode = modbus.Arr2Short(data, 0);
                            // A mode value of 32767 or more counts as bootloader mode, and it is
                            // answered at once with the write to RegProlongate15.
                            if (mode >= 32767)
                            {
                                Logger.toLog("Prolongate bootloader mode addr={0}", addr);
                                int res = mb.WriteSingleRegister(addr, RegProlongate15, 0);
                                if (terminate) return false;
                                enterBootloader = true;
                                break;
                            }
                        }
                        Logger.toLog(mb.modbusStatus);
                    }

                    // Gap between polls: 200 ms over TCP, 100 ms on serial, with DoEvents so that
                    // Cancel stays responsive.
                    Thread.Sleep(isTcp ? 200 : 100);
                    Application.DoEvents();
                }

                if (!enterBootloader)
                {
                    Logger.toLog(Properties.Resources.msgBootloaderErr);
                    timBar.Stop();
                    MsgBox.Show(this, Properties.Resources.msgBootloaderErr, Properties.Resources.msgDownloadErr, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }
            else
            {
                // Broadcast gets no replies, so nothing ends the wait early except a cancel. The
                // loop runs for the full BootloaderTimeoutSec, checks terminate every 100 ms and
                // sends a broadcast mode read about every 500 ms.
                Logger.toLog(Properties.Resources.msgProlongate1);
                mb.WriteSingleRegister(addr, RegProlongate15, 0);
                if (terminate) return false;
                DateTime dtstart = DateTime.Now;
                do
                {
                    if (terminate) return false; Thread.Sleep(100);
                    if (terminate) return false; Application.DoEvents();
                    Thread.Sleep(100);
                    if (terminate) return false; Application.DoEvents();
                    Thread.Sleep(100);
                    if (terminate) return false; Application.DoEvents();
                    Thread.Sleep(100);
                    if (terminate) return false; Application.DoEvents();
                    Thread.Sleep(100);
                    if (terminate) return false; Application.DoEvents();                    
                    mb.ReadRegistersBroadcast(Registers.ReadHolding, addr, RegCheckBootloadMode, 1);
                }
                while ((DateTime.Now - dtstart).TotalSeconds < Config.Instance.BootloaderTimeoutSec);
            }
            
            return true;            
        }

        /// <summary>
        /// Erases the EEPROM of the target, using address 0 on broadcast. It shows the erase stage,
        /// animates prBar through timBar, enters bootloader mode, reopens TCP with the configured
        /// timeouts, then sends one clear frame (opcode 3) to HR_MSG_CMD. Every failure, including
        /// no bootloader mode, ends in the catch with a log entry, a message box and false. The
        /// caller ignores the result and closes the form.
        /// </summary>
        private bool DoEEPROM_Erase()
        {
            Logger.toLog(Properties.Resources.logEraseStart);
            try
            {
                this.Text = Properties.Resources.btEEPROMErase;
                lRetries.Visible = false;
                lError.Visible = false;
                timBar.Start();
                terminate = false;
                btStopUpdate.Enabled = true;
                btStopUpdate.Invalidate();
                gb1.Refresh();

                errorCnt = 0;

                transfered = 0;
                allblocks = 0;
                AllEraseTime = Config.Instance.EraseExternalTimeout;
                currentstate = -4;

                // Maximum 15 gives timBar_Tick a short cycle: the bar climbs one step per 300 ms
                // tick and wraps to 0 after reaching 15.
                prBar.Maximum = 0x0f;

                UpdateLabels(false);
                byte addr = (broadcast ? (byte)0x00 : slaveAdr);
                if (!SetBootloaderMode(addr))
                {
                    throw new Exception(Properties.Resources.exNoBotloaderMode);
                }
                timBar.Stop();
                // The TCP socket is reopened with Config.Instance.ReadWriteTimeout in both
                // directions, replacing any 500 ms values set by the bootloader poll.
                if (mb.OverTcp)
                {
                    mb.Close();
                    if (mb.OpenTcp(Config.Instance.IpAddr, Config.Instance.IpPort))
                    {
                        mb.tcp.ReceiveTimeout = Config.Instance.ReadWriteTimeout;
                        mb.tcp.SendTimeout = Config.Instance.ReadWriteTimeout;
                    }
                    else throw new Exception(mb.modbusStatus);
                }

                currentstate = -4;
                eraseTime = 0;
                UpdateLabels(false);
                Application.DoEvents();

                ushort[] cmd = GetEEPROMClearCommand();
                // The last argument is 0 for the clear, erase and verify frames, while data blocks
                // and register writes pass 8.
                int err = mb.WriteMultipleRegisters(addr, HR_MSG_CMD, (ushort)cmd.Length, cmd, 0);
                errorCnt = errorCnt + err;

                if (err > Config.Instance.RepeatCntOnError)
                    throw new Exception(Properties.Resources.exEraseErr);

                Application.DoEvents();
                // Short pause with DoEvents, so that a Cancel pressed during the write is seen
                // before success is announced.
                Thread.Sleep(100); Application.DoEvents();
                if (terminate) return false;

                Logger.toLog(Properties.Resources.logEraseOk);
                MsgBox.Show(null, Properties.Resources.logEraseOk, Properties.Resources.btEEPROMErase, MessageBoxButtons.OK, MessageBoxIcon.Information);

                return true;
            }
            catch (Exception ex)
            {
                timBar.Stop();
                Logger.toLog(Properties.Resources.logEraseExcept, ex.Message);
                MsgBox.Show(null, string.Format(Properties.Resources.logEraseExcept, ex.Message), Properties.Resources.btEEPROMErase, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Turns a raw register answer into ushort values. The count is half the byte at index
        /// modbus.dx - 1 of the answer, and register i is decoded by modbus.Arr2Short at byte
        /// offset i * 2. Any exception returns null; callers then fail on their first index and
        /// return false through their own catch.
        /// </summary>
        private ushort[] byteArr2Ushort(byte[] arr)
        {
            try
            {
                ushort[] res = new ushort[arr[modbus.dx - 1] / 2];
                for (int i = 0; i < res.Length; i++)
                {
                    res[i] = modbus.Arr2Short(arr, i * 2);
                }
                return res;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the device-wide block at WR_StartReg in the same order that WriteDevice writes it.
        /// RGB565 registers become colours again, and OffsetTemperature becomes a signed value. The
        /// last register is returned as screenCnt, the number of extra screens, instead of being
        /// stored in dev.
        /// </summary>
        private bool _localReadDevice(Device2 dev, byte addr, out ushort screenCnt)
        {
            screenCnt = 0;
            try
            {
                byte[] data = mb.ReadRegisters(Registers.ReadHolding, addr, Device2.WR_StartReg, Device2.WR_RegsCnt);
                if ((data == null) || (data.Length == 0)) return false;
                ushort[] rdData = byteArr2Ushort(data);

                int idx = 0;
                dev.AutoIncrementTime = rdData[idx++];
                dev.AutoIncrementStage2Time = rdData[idx++];
                dev.AutoIncrementSpeed = rdData[idx++];
                dev.DayBackColor = MainVar.RGB565_to_Color(rdData[idx++]);
                dev.FilledBarGraphColor = MainVar.RGB565_to_Color(rdData[idx++]);
                dev.DayTextColor = MainVar.RGB565_to_Color(rdData[idx++]);
                dev.EmptyBarGraphColor = MainVar.RGB565_to_Color(rdData[idx++]);
                dev.OffsetTemperature = (short)rdData[idx++];
                dev.KeysMonoflopTime = rdData[idx++];
                dev.StartupPictureTime = rdData[idx++];
                dev.StartupPictureID = rdData[idx++];
                dev.StandbyPictureTime = rdData[idx++];
                dev.StandbyPictureID = rdData[idx++];
                dev.DayActiveBrightness = rdData[idx++];
                dev.PassProtectedUserVarsAccessTimeout = rdData[idx++];
                dev.DayStandbyBrightness = rdData[idx++];
                dev.EngineeringMenuPassword = rdData[idx++];
                dev.StandbyTime = rdData[idx++];
                screenCnt = rdData[idx++];

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reverse of WriteSlider: reads five registers at the slider's Tag address plus the screen
        /// offset, with min and max read back as signed.
        /// </summary>
        private bool _localReadSlider(ViewSlider bt, DisplayPanel screen, byte slaveId)
        {
            try
            {
                ushort addr = (ushort)(int.Parse(bt.Tag.ToString()) + screen.ScreenNumber * MainVar.ScreenRegsCnt);
                byte[] data = mb.ReadRegisters(Registers.ReadHolding, slaveId, addr, 5);
                if ((data == null) || (data.Length == 0)) return false;

                ushort[] rdData = byteArr2Ushort(data);

                bt.ButtonType = (ViewSlider.eButtonType)rdData[0];
                bt.MinValue = (short)rdData[1];
                bt.MaxValue = (short)rdData[2];
                bt.StepSize = rdData[3];
                bt.UserVariableID = (eUserVarId)rdData[4];

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reverse of WriteUserKey: ButtonType comes from the bits outside 0xE0, and AssignedDI
        /// from bit 5 upward.
        /// </summary>
        private bool _localReadUserKey(ViewButton bt, DisplayPanel screen, byte slaveId)
        {
            try
            {
                ushort addr = (ushort)(int.Parse(bt.Tag.ToString()) + screen.ScreenNumber * MainVar.ScreenRegsCnt);
                byte[] data = mb.ReadRegisters(Registers.ReadHolding, slaveId, addr, 5);
                if ((data == null) || (data.Length == 0)) return false;

                ushort[] rdData = byteArr2Ushort(data);

                bt.ButtonType = (eButtonType)(rdData[0] & ButtonTypeMask);
                bt.AssignedDI = (eAssignedDI)(rdData[0] >> AssignedDIInButtonOffset);
                bt.MinValue = (short)rdData[1];
                bt.MaxValue = (short)rdData[2];
                bt.StepSize = rdData[3];
                bt.UserVariableID = (eUserVarId)rdData[4];

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads icon slot idx and adds it to the screen as a new element named Icon_&lt;idx+1&gt;,
        /// the name that WriteScreen later parses for the slot. A slot of type eIconType.Disabled
        /// returns true without adding anything. LoadMode is set before the properties are filled,
        /// and ReadDeviceConfig clears it after the icon images are loaded. The new icon's events
        /// are wired to MainForm.MainF handlers.
        /// </summary>
        private bool _localReadIcon(ViewIcon icon, int idx, DisplayPanel screen, byte slaveId)
        {
            try
            {
                ushort addr = (ushort)(MainVar.IconsStartReg + idx * MainVar.IconRegsCnt + screen.ScreenNumber * MainVar.ScreenRegsCnt);
                byte[] data = mb.ReadRegisters(Registers.ReadHolding, slaveId, addr, MainVar.IconRegsCnt);
                if ((data == null) || (data.Length == 0)) return false;
                ushort[] rdData = byteArr2Ushort(data);

                if (icon == null) icon = new ViewIcon(); 
                icon.LoadMode = true;
                icon.IconType = (eIconType)rdData[0];
                if (icon.IconType == eIconType.Disabled) return true;

                icon.Location = new Point(rdData[1], rdData[2]);
                icon.UserVariableID = (eUserVarId)rdData[3];
                icon.Picture_Id_1 = rdData[4];
                icon.Picture_Id_2 = rdData[5];
                icon.Picture_Id_3 = rdData[6];
                icon.Picture_Id_4 = rdData[7];
                icon.Picture_Id_5 = rdData[8];
                icon.Picture_Id_6 = rdData[9];
                icon.Picture_Id_7 = rdData[10];
                icon.Picture_Id_8 = rdData[11];
                icon.Picture_Id_9 = rdData[12];
                icon.Picture_Id_10 = rdData[13];

                icon.Click += new EventHandler(MainForm.MainF.viewElement_Click);
                icon.DoubleClick += new EventHandler(MainForm.MainF.viewElement_DoubleClicked);
                icon.ElementClicked += new EventHandler(MainForm.MainF.viewElement_ElementClicked);
                icon.Name = "Icon_" + (idx + 1);

                screen.AddElement(icon);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads text slot idx in the same way as _localReadIcon, undoing WriteText's layout for
        /// the current device type.
        /// </summary>
        private bool _localReadText(ViewText txt, int idx, DisplayPanel screen, byte slaveId)
        {
            try
            {
                ushort addr = (ushort)(MainVar.TextsStartReg + idx * MainVar.TextRegsCnt + screen.ScreenNumber * MainVar.ScreenRegsCnt);
                byte[] data = mb.ReadRegisters(Registers.ReadHolding, slaveId, addr, MainVar.TextRegsCnt);
                if ((data == null) || (data.Length == 0)) return false;
                ushort[] rdData = byteArr2Ushort(data);

                if (txt == null) txt = new ViewText();
                txt.LoadMode = true;
                int offset = 0;
                txt.TextType = (eTextType)rdData[offset++];
                if (txt.TextType == eTextType.Disabled) return true;

                txt.Units = rdData[offset++];
                txt.FontSize = (eFontSize)rdData[offset++];
                txt.Location = new Point(rdData[offset++], rdData[offset++]);
                txt.Width = rdData[offset++];

                if (MainVar.DevType == eDevType.Leonis)
                {
                    // Decodes the packed eDevType.Leonis register: bits 9 and up hold the text
                    // colour, bits 2–8 the back colour, and bits 0–1 the alignment; the value 4 in
                    // a colour field means transparent. Example: 0x811 gives 4, 4 and 1, so both
                    // colours are transparent with alignment 1.
                    if ((byte)(rdData[offset] >> 9) == 0x04) txt.TextColor = Color.Transparent;
                    else txt.TextColor = MainVar.RGB232_to_Color((byte)(rdData[offset] >> 9));

                    if ((byte)((rdData[offset] & 0x01fc) >> 2) == 0x04) txt.BackTextColor = Color.Transparent;
                    else txt.BackTextColor = MainVar.RGB232_to_Color((byte)((rdData[offset] & 0x01fc) >> 2));

                    // Only this line advances offset, so this layout uses one register where the
                    // other layout uses three.
                    txt.Alignment = (eAlignment)(rdData[offset++] & 0x03);
                }
                else
                {
                    txt.BackTextColor = MainVar.RGB565_to_Color(rdData[offset++]);
                    txt.TextColor = MainVar.RGB565_to_Color(rdData[offset++]);
                    txt.Alignment = (eAlignment)rdData[offset++];
                }

                txt.Active = rdData[offset++];
                txt.UserVariableID = (eUserVarId)rdData[offset++];
                txt.Predefined_1 = rdData[offset++];
                txt.Predefined_2 = rdData[offset++];
                txt.Predefined_3 = rdData[offset++];
                txt.Predefined_4 = rdData[offset++];
                txt.Predefined_5 = rdData[offset++];
                txt.Predefined_6 = rdData[offset++];
                txt.Predefined_7 = rdData[offset++];
                txt.Predefined_8 = rdData[offset++];
                txt.Predefined_9 = rdData[offset++];
                txt.Predefined_10 = rdData[offset++];

                txt.Click += new EventHandler(MainForm.MainF.viewElement_Click);
                txt.DoubleClick += new EventHandler(MainForm.MainF.viewElement_DoubleClicked);
                txt.ElementClicked += new EventHandler(MainForm.MainF.viewElement_ElementClicked);
                txt.Name = "Text_" + (idx + 1);

                screen.AddElement(txt);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Inverse of makeRegTxt: unpacks the 12 registers from start into 24 bytes, low byte
        /// first, and stops at the first zero byte. Example: 0x4241 followed by zeros reads back as
        /// "AB". A full 24 bytes without a zero gives a 24-character string.
        /// </summary>
        private string readRegTxt(ushort[] data, int start)
        {
            byte[] x = new byte[24];
            for (int i = 0; i < 12; i++)
            {
                x[i * 2] = (byte)data[start + i];
                x[i * 2 + 1] = (byte)(data[start + i] >> 8);
            }

            string res = "";
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] == 0) { break; }
                res += ((char)x[i]).ToString();
            }
            return res;
        }

        /// <summary>
        /// Reads Text_1..Text_10 and then Text_11..Text_20 of one screen from the same two blocks
        /// that WriteConfiguredText writes.
        /// </summary>
        private bool _localReadConfiguredText(DisplayPanel p, byte slaveId)
        {
            try
            {
                ushort addr = (ushort)(MainVar.HR_Text1Reg + p.ScreenNumber * MainVar.ScreenRegsCnt);
                byte[] data = mb.ReadRegisters(Registers.ReadHolding, slaveId, addr, (ushort)(10 * MainVar.HR_TextRegsCnt));
                if ((data == null) || (data.Length == 0)) return false;
                ushort[] rdData = byteArr2Ushort(data);

                Thread.Sleep(1);
                Application.DoEvents();

                int ptr = 0;
                p.Text_1 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_2 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_3 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_4 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_5 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_6 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_7 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_8 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_9 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_10 = readRegTxt(rdData, ptr);

                addr = (ushort)(MainVar.HR_Text1Reg + MainVar.HR_TextRegsCnt * 10 + p.ScreenNumber * MainVar.ScreenRegsCnt);
                data = mb.ReadRegisters(Registers.ReadHolding, slaveId, addr, (ushort)(10 * MainVar.HR_TextRegsCnt));
                if ((data == null) || (data.Length == 0)) return false;

                Thread.Sleep(1);
                Application.DoEvents();

                rdData = byteArr2Ushort(data);
                ptr = 0;
                p.Text_11 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_12 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_13 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_14 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_15 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_16 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_17 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_18 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_19 = readRegTxt(rdData, ptr); ptr += MainVar.HR_TextRegsCnt;
                p.Text_20 = readRegTxt(rdData, ptr);

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads one screen in WriteScreen's order. Keys and slider must already exist on the panel
        /// and are filled in place. Icons and texts are created for each slot that is not disabled
        /// and are added to the panel.
        /// </summary>
        private bool _localReadScreen(DisplayPanel screen, byte addr)
        {
            for (int i = 0; i < screen.ListKeys.Count; i++)
            {
                Thread.Sleep(1);
                Application.DoEvents();
                if (!_localReadUserKey(screen.ListKeys[i], screen, addr)) return false;
            }

            if (screen.Slider != null)
                if (!_localReadSlider(screen.Slider, screen, addr)) return false;

            for (int i = 0; i < DisplayPanel.MAX_ICON_CNT; i++)
            {
                Thread.Sleep(1); Application.DoEvents();
                if (!_localReadIcon(null, i, screen, addr)) return false;
            }

            for (int i = 0; i < DisplayPanel.MAX_TEXT_CNT; i++)
            {
                Thread.Sleep(1);
                Application.DoEvents();
                if (!_localReadText(null, i, screen, addr)) return false;
            }

            if (!_localReadConfiguredText(screen, addr)) return false;
            Thread.Sleep(1);
            Application.DoEvents();
            return true;
        }

        /// <summary>
        /// Reads UserVar1..N from MAIN_UV_ADDR and sets them by reflection as short, then reads
        /// both three-register flag sets whatever the device type. A bit of 1 in the 0x117A words
        /// means writable; a bit of 1 in the 0x117D words means password protected. Each UserVarN
        /// property descriptor is then marked read-only from MainDevice's flags. ReadDeviceConfig
        /// passes MainDevice as dev, so these are the flags just read.
        /// </summary>
        private bool _localReadUserVars(Device2 dev, byte slaveId)
        {
            try
            {
                Thread.Sleep(1);
                Application.DoEvents();

                ushort addr = MAIN_UV_ADDR;
                byte[] data = mb.ReadRegisters(Registers.ReadHolding, slaveId, addr, (ushort)MainVar.UserVarCnt);
                if ((data == null) || (data.Length == 0)) return false;
                ushort[] rdData = byteArr2Ushort(data);

                for (int i = 0; i < rdData.Length; i++)
                    dev.GetType().GetProperty("UserVar" + (i + 1).ToString()).SetValue(dev, (short)rdData[i], null);

                //UserVar ReadOnly
                data = mb.ReadRegisters(Registers.ReadHolding, slaveId, 0x117A, 3);
                if ((data == null) || (data.Length == 0)) return false;

                rdData = byteArr2Ushort(data);
                int idx = 0;
                for (int i = 0; i < dev.UVReadOnly.Length; i++)
                {
                    idx = i / 16;
                    if (MainVar.GetBit(rdData[idx], i % 16) == 1) dev.UVReadOnly[i] = false;
                    else dev.UVReadOnly[i] = true;
                }
                for (int i = 1; i <= MainDevice.UVReadOnly.Length; i++)
                {
                    System.ComponentModel.PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(dev.GetType())["UserVar" + i.ToString()];
                    MainVar.SetReadOnly(descriptor, MainDevice.UVReadOnly[i - 1]);
                }

                //UserVar Password Protection
                data = mb.ReadRegisters(Registers.ReadHolding, slaveId, 0x117D, 3);
                if ((data == null) || (data.Length == 0)) return false;

                rdData = byteArr2Ushort(data);
                for (int i = 0; i < dev.UVPasswordProtection.Length; i++)
                {
                    idx = i / 16;
                    if (MainVar.GetBit(rdData[idx], i % 16) == 1) dev.UVPasswordProtection[i] = true;
                    else dev.UVPasswordProtection[i] = false;
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        /// <summary>
        /// Reads register 0x1180 back into dev.CO2CalibrationMode; ReadDeviceConfig calls it for
        /// every hardware id.
        /// </summary>
        private bool _localReadAdditionalSettings(Device2 dev, byte slaveId)
        {
            try
            {
                Thread.Sleep(1);
                Application.DoEvents();

                ushort addr = 0x1180; //(4480d) Leonis TouchScreen - CO2 Auto Calibration type
                byte[] data = mb.ReadRegisters(Registers.ReadHolding, slaveId, addr, 1);
                if ((data == null) || (data.Length == 0)) return false;
                ushort[] rdData = byteArr2Ushort(data);

                dev.CO2CalibrationMode = (eCO2CalibrationMode)rdData[0];

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the whole configuration back from slaveAdr. It opens the connection and identifies
        /// the device, aborting if the version read fails, and adopts a known hardware id into
        /// Config. It then reads the global block, the screens, the user variables and the extra
        /// setting. Next it enters bootloader mode and reads the stored image on ReadThread into a
        /// temporary file, which Img2Bin.Bin2IconList turns into iconList. Errors end in a message
        /// box and false, and finally always closes the connection.
        /// </summary>
        private bool ReadDeviceConfig()
        {
            Logger.toLog(Properties.Resources.logStartReadConf);
            try
            {
                this.Text = Properties.Resources.btReadDevConf;
                lRetries.Visible = false;
                lError.Visible = false;
                timBar.Start();
                terminate = false;
                btStopUpdate.Enabled = true;
                btStopUpdate.Invalidate();
                gb1.Refresh();
                errorCnt = 0;

                transfered = 0;
                allblocks = 0;
                AllEraseTime = Config.Instance.EraseExternalTimeout;
                currentstate = -5;

                prBar.Maximum = 50;

                btStopUpdate.Text = Properties.Resources.btCancelReadConf;
                UpdateLabels(false);
                // Reads from slaveAdr even when broadcast is set.
                byte addr = slaveAdr;

                if (mb.IsOpen()) { mb.Close(); }
                
                mb.OverTcp = isTcp; bool status = false;

                if (isTcp)
                {
                    mb.Close();
                    status = mb.OpenTcp(Config.Instance.IpAddr, Config.Instance.IpPort);
                }
                else
                    status = mb.Open(Config.Instance.ComName, Int32.Parse(lstBaudrate.Text), Int32.Parse(lstDataBits.Text), int2Parity(lstParity.SelectedIndex), int2StopBits(lstStopBits.SelectedIndex));

                if (!status)
                {
                    timBar.Stop();
                    Logger.toLog(Properties.Resources.msgModbusOpenErr + " - " + mb.modbusStatus);
                    MsgBox.Show(this, Properties.Resources.msgModbusOpenErr + " - " + mb.modbusStatus, Properties.Resources.msgOpenError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                Logger.toLog(mb.modbusStatus);

                if (!broadcast)
                {
                    ushort hwVer = 0;
                    short fwVer = 0;

                    byte[] dat = mb.ReadRegisters(Registers.ReadInput, addr, HR_APP_HW_VERSION, 3);
                    if ((dat != null) && (dat.Length > 0))
                    {
                        hwVer = modbus.Arr2Short(dat, 0);
                        fwVer = (short)modbus.Arr2Short(dat, 2);
                        short sfwVer = (short)modbus.Arr2Short(dat, 4);

                        Logger.toLog(Properties.Resources.msgFindDev, addr, sfwVer, hwVer, fwVer);
                        DevHw = sfwVer + "/" + hwVer + "/" + fwVer;
                    }
                    else
                    {
                        throw new Exception(string.Format(Properties.Resources.msgHWReadErr, addr) + "\r\n" + mb.modbusStatus);
                    }

                    // Only the two known hardware ids replace Config.Instance.HardwareId, which
                    // every command frame carries in its third register.
                    if ((hwVer == MainVar._hardwareIdLeonis) ||
                        (hwVer == MainVar._hardwareIdLeonisTouchScreen)) Config.Instance.HardwareId = hwVer;
                }

                ushort screensCnt;
                if (!_localReadDevice(MainDevice, addr, out screensCnt)) throw new Exception(Properties.Resources.exReadConfData);

                Application.DoEvents();
                // Screen 0 belongs to the main device. For each of the screensCnt extra screens, a
                // new Device2 is built on the scheme panel and added first, so that
                // Device2.Screens[i] exists before it is read. Example: screensCnt 2 reads screens
                // 0, 1 and 2 and adds two new Device2.
                for (int i = 0; i <= screensCnt; i++)
                {
                    if (i > 0)
                    {
                        Device2 d2 = new Device2();
                        d2.Init(MainDevice.schemePanel);
                        MainDevice.AddScreen(d2);
                    }
                    Thread.Sleep(1);
                    Application.DoEvents();
                    if (!_localReadScreen(Device2.Screens[i].DisplayPanel, addr)) throw new Exception(Properties.Resources.exReadConfData);
                }

                if (!_localReadUserVars(MainDevice, addr)) throw new Exception(Properties.Resources.exReadConfData);

                if (!_localReadAdditionalSettings(MainDevice, addr)) throw new Exception(Properties.Resources.exReadConfData);

                // All register reads happen while the application firmware runs; only after them
                // is the device switched to the bootloader for the image read.
                if (!SetBootloaderMode(addr))
                {
                    throw new Exception(Properties.Resources.exNoBotloaderMode);
                }

                timBar.Stop();

                // Reopens TCP with ReadWriteTimeout before the image read, as DoEEPROM_Erase does.
                if (mb.OverTcp)
                {
                    mb.Close();
                    if (mb.OpenTcp(Config.Instance.IpAddr, Config.Instance.IpPort))
                    {
                        mb.tcp.ReceiveTimeout = Config.Instance.ReadWriteTimeout;
                        mb.tcp.SendTimeout = Config.Instance.ReadWriteTimeout;
                    }
                    else throw new Exception(mb.modbusStatus);
                }

                // State -6 shows "total/done" blocks; the worker sets allblocks after the first
                // answer.
                currentstate = -6;
                eraseTime = 0;
                UpdateLabels(false);

                Exception bootEx = null;
                string fsFileName = "";
                // fsFileName and bootEx are captured locals passed as out arguments, so the
                // worker's assignments show up here through the closure.
                ReadThread = new Thread(() => DoReadProcess(addr, out fsFileName, out bootEx));
                ReadThread.Start();

                // Polling loop on the UI thread. It copies transfered into prBar every 10 ms and
                // pumps messages, which also serves the worker's Invoke. On terminate, a worker
                // error is rethrown, and a plain cancel returns false.
                while (ReadThread.IsAlive)
                {
                    Thread.Sleep(10);
                    if (prBar.Value != transfered)
                    {
                        prBar.Value = transfered;
                        UpdateLabels(true);
                    }

                    Application.DoEvents();

                    if (terminate)
                    {
                        if (bootEx != null) throw bootEx;
                        return false;
                    }
                }

                if (bootEx != null) throw bootEx;

                // An empty name means the read did not finish, and nothing is loaded.
                if (fsFileName != "")
                {
                    if (iconList != null)
                    {
                        ushort idNumber;
                        string iconerr;
                        // Fills iconList from the image file; a parse error aborts the read with
                        // its message.
                        if (!Img2Bin.Bin2IconList(fsFileName, iconList, out iconerr, out idNumber))
                            throw new Exception(string.Format(Properties.Resources.msgFSLoadErr, iconerr));

                        // With the images loaded, every icon and text leaves LoadMode.
                        // Picture_Id_1 is assigned its own value again after LoadMode is cleared,
                        // so its setter runs once outside load mode.
                        foreach (Device2 d in Device2.Screens)
                        {
                            foreach (ViewIcon ic in d.DisplayPanel.ListIcon)
                            {
                                ushort picNum = ic.Picture_Id_1;
                                ic.LoadMode = false;
                                ic.Picture_Id_1 = picNum;
                            }
                            foreach (ViewText lb in d.DisplayPanel.ListText)
                            {
                                lb.LoadMode = false;
                            }
                        }
                    }
                }

                Application.DoEvents();
                Thread.Sleep(100);
                Application.DoEvents();
                if (terminate) return false;
                return true;
            }
            catch (Exception ex)
            {
                timBar.Stop();
                Logger.toLog(Properties.Resources.logReadDevEx, ex.Message);
                MsgBox.Show(null, string.Format(Properties.Resources.logReadDevEx, ex.Message), Properties.Resources.btReadDevConf, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            finally
            {
                mb.Close();
            }
        }

        /// <summary>
        /// Write job. It opens the connection with timeouts for the transport and, unless
        /// broadcasting, identifies the device. It asks before continuing on a hardware-id mismatch
        /// or an application version below the configured minimum. It then writes the configuration
        /// registers and enters bootloader mode. Unless isNoNeedWiteFS is set, it erases, sends the
        /// image block by block on BootThread and sends the verify frame. Every exit closes mb in
        /// finally, and only full success returns true.
        /// </summary>
        private bool WriteFStoDevice()
        {
            timBar.Start();
            terminate = false;
            btStopUpdate.Enabled = true;
            btStopUpdate.Invalidate();
            gb1.Refresh();

            errorCnt = 0;

            transfered = 0;
            allblocks = 0;
            AllEraseTime = Config.Instance.EraseInternalTimeout;
            currentstate = -3;

            UpdateLabels(false);

            try
            {
                prBar.Visible = true;
                prBar.Minimum = 0;
                // Range for timBar's cycling during connection and configuration writing: 0..14
                // for a configuration-only write, 0..20 otherwise.
                prBar.Maximum = isNoNeedWiteFS ? 14 : 20;
                prBar.Value = 0;
                prBar.Step = 1;
                prBar.Refresh();

                Thread.Sleep(1);
                Application.DoEvents();

                if (mb.IsOpen()) mb.Close();
                Thread.Sleep(1);
                Application.DoEvents();

                bool status = false;
                mb.OverTcp = isTcp;

                if (isTcp)
                {
                    mb.Close();
                    status = mb.OpenTcp(Config.Instance.IpAddr, Config.Instance.IpPort);
                }
                else
                    status = mb.Open(lstPorts.Text, Int32.Parse(lstBaudrate.Text), Int32.Parse(lstDataBits.Text), MainVar.int2Parity(lstParity.SelectedIndex), MainVar.int2StopBits(lstStopBits.SelectedIndex));

                if (!status)
                {
                    timBar.Stop();
                    MsgBox.Show(this, Properties.Resources.msgModbusOpenErr + " - " + mb.modbusStatus, Properties.Resources.msgOpenError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                Logger.toLog(mb.modbusStatus);
                Thread.Sleep(1);
                Application.DoEvents();

                if (mb.OverTcp)
                {
                    mb.tcp.ReceiveTimeout = Config.Instance.ReadWriteTimeout;
                    if (!broadcast)
                    {
                        // Non-broadcast TCP sends may wait twice ReadWriteTimeout.
                        mb.tcp.SendTimeout = Config.Instance.ReadWriteTimeout * 2;
                    }
                    else
                    {
                        // The broadcast send timeout falls as Config.Instance.baudIP rises but
                        // never drops below ReadWriteTimeout. Example: baudIP 9600 gives 2750000 /
                        // 9600 = 286 ms, so a ReadWriteTimeout of 500 wins; baudIP 1200 gives 2291
                        // ms.
                        int tms = (int)(2750000L / Config.Instance.baudIP);
                        mb.tcp.SendTimeout = (tms > Config.Instance.ReadWriteTimeout) ? tms : Config.Instance.ReadWriteTimeout;
                    }
                }
                else
                {
                    // Serial reads wait twice ReadWriteTimeout; writes get a fixed 1000 ms.
                    mb.sp.ReadTimeout = Config.Instance.ReadWriteTimeout * 2;
                    mb.sp.WriteTimeout = 1000;
                }

                byte addr = (broadcast ? (byte)0x00 : slaveAdr);
                ushort HardId = 0;
                short appVer = 0;

                if (!broadcast)
                {
                    byte[] dat = mb.ReadRegisters(Registers.ReadInput, addr, HR_APP_HW_VERSION, 3);
                    if ((dat != null) && (dat.Length > 0))
                    {
                        HardId = modbus.Arr2Short(dat, 0);
                        appVer = (short)modbus.Arr2Short(dat, 2);
                        short sfVer = (short)modbus.Arr2Short(dat, 4);

                        Logger.toLog(Properties.Resources.msgFindDev, addr, sfVer, HardId, appVer);
                        DevHw = sfVer + "/" + HardId + "/" + appVer;
                    }
                    else
                    {
                        throw new Exception(string.Format(Properties.Resources.msgHWReadErr, addr) + "\r\n" + mb.modbusStatus);
                    }

                    // A device that reports one of the two known ids overrides the configured id,
                    // so the mismatch prompt below only appears for other ids.
                    if ((HardId == MainVar._hardwareIdLeonis) || (HardId == MainVar._hardwareIdLeonisTouchScreen)) Config.Instance.HardwareId = HardId;

                    if (HardId != Config.Instance.HardwareId)
                    {
                        // Both prompts default to No, and any answer other than Yes ends the job
                        // with false.
                        if (MsgBox.Show(this, string.Format(Properties.Resources.msgHWIdentical, Config.Instance.HardwareId, HardId), Properties.Resources.msgMismatchHW, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                        {
                            return false;
                        }
                    }

                    // Minimum application version per known id. Other ids get 0, so for them only
                    // a negative version would prompt.
                    ushort NSV = 0;
                    if (HardId == MainVar._hardwareIdLeonis) NSV = Config.Instance.NeededSoftwareIdLeonis;
                    else if (HardId == MainVar._hardwareIdLeonisTouchScreen) NSV = Config.Instance.NeededSoftwareIdLeonisTouchScreen;

                    if (appVer < NSV)
                    {
                        if (MsgBox.Show(this, string.Format(Properties.Resources.msgDevFWIsNotOk, appVer, NSV), Properties.Resources.msgOldFW, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                        {
                            return false;
                        }
                    }
                }

                Thread.Sleep(1);
                Application.DoEvents();

                // The configuration registers are written while the application firmware runs,
                // before the reboot into the bootloader.
                if (!WriteDevice(MainDevice, addr)) throw new Exception(Properties.Resources.eErrorWriteDevHR + ": " + mb.modbusStatus);

                // Sends screens 0..AuxScreenCount, the main screen plus the extra ones;
                // Device2.Screens must hold at least that many entries.
                for (int i = 0; i <= MainDevice.AuxScreenCount; i++)
                {
                    Thread.Sleep(1);
                    Application.DoEvents();

                    if (!WriteScreen(Device2.Screens[i].DisplayPanel, addr)) throw new Exception(Properties.Resources.eErrorWriteScreenHR + ": " + mb.modbusStatus);
                }

                if (!WriteUserVars(MainDevice, addr)) throw new Exception(Properties.Resources.eErrorWriteUVar + ": " + mb.modbusStatus);

                // For this hardware id, application versions below 0x3C get only an information
                // box, and the extra setting is skipped.
                if (HardId == MainVar._hardwareIdLeonisTouchScreen)
                {
                    //Check software version
                    if (appVer < 0x3C)
                    {
                        MsgBox.Show(this, Properties.Resources.msgDevFWIsNotSupportCO2SensorAutoCalibration, Properties.Resources.msgOldFW,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        if (!WriteAdditionalSettings(MainDevice, addr))
                            throw new Exception(Properties.Resources.eErrorWriteUVar + ": " + mb.modbusStatus);
                    }
                }

                // Configuration-only write: reboot into the bootloader, stop the bar animation,
                // and wait one second before the success path below.
                if (isNoNeedWiteFS)
                {
                    if (!SetBootloaderMode(addr))
                    {
                        throw new Exception(Properties.Resources.exNoBotloaderMode);
                    }
                    timBar.Stop();

                    Thread.Sleep(1000);
                }
                else
                {

                    // A blank or missing image path ends the job with false and no message.
                    if ((BinFile.Trim().Length <= 0) || (!File.Exists(BinFile)))
                    {
                        return false;
                    }
                    Logger.toLog(Properties.Resources.msgStartDownload + " " + BinFile + " " + (broadcast ? Properties.Resources.msgBroadcast : Properties.Resources.msgNormalMode + ")"));

                    byte[] tmp = File.ReadAllBytes(BinFile);

                    if (!SetBootloaderMode(addr))
                    {
                        throw new Exception(Properties.Resources.exNoBotloaderMode);
                    }
                    timBar.Stop();

                    // For the image transfer, TCP is reopened with replies waiting twice
                    // ReadWriteTimeout and sends waiting ReadWriteTimeout. Serial keeps the same
                    // timeouts as before.
                    if (mb.OverTcp)
                    {
                        mb.Close();
                        if (mb.OpenTcp(Config.Instance.IpAddr, Config.Instance.IpPort))
                        {
                            mb.tcp.ReceiveTimeout = Config.Instance.ReadWriteTimeout * 2;
                            mb.tcp.SendTimeout = Config.Instance.ReadWriteTimeout;
                        }
                        else throw new Exception(mb.modbusStatus);
                    }
                    else
                    {
                        mb.sp.ReadTimeout = Config.Instance.ReadWriteTimeout * 2;
                        mb.sp.WriteTimeout = 1000;
                    }

                    currentstate = 0;
                    eraseTime = 0;
                    // Erase estimate: one page per started 4096 bytes, 50 ms each. Example: a
                    // 10000-byte image gives 10000 / 4096 + 1 = 3 pages, so the wait starts at
                    // 0.15 seconds and the loop below runs three ticks.
                    int pageCount = ((tmp.Length / 0x1000) + 1);
                    AllEraseTime = pageCount * 0.05;

                    UpdateLabels(false);
                    Application.DoEvents();

                    ushort[] cmd = GetEraseCommand(tmp.Length);
                    // One erase frame covers the whole image length. The loop below only waits
                    // with progress and sends no further commands apart from the periodic reads.
                    int err = mb.WriteMultipleRegisters(addr, HR_MSG_CMD, (ushort)cmd.Length, cmd, 0);
                    errorCnt = errorCnt + err;

                    if (err > Config.Instance.RepeatCntOnError)
                        throw new Exception(Properties.Resources.exEraseErr);

                    prBar.Visible = true;
                    prBar.Minimum = 0;
                    prBar.Maximum = pageCount;
                    prBar.Value = 0;
                    prBar.Step = 1;
                    prBar.Refresh();

                    DateTime erstart = DateTime.Now;

                    for (int i = 1; i <= pageCount; i++)
                    {
                        // Setting the value one above i and then to i is a common way to make the
                        // WinForms progress bar show i at once rather than animate toward it. At
                        // the last page, Maximum is raised by one first so that i + 1 stays in
                        // range, then restored.
                        if (i < prBar.Maximum)
                        {
                            prBar.Value = i + 1;
                            prBar.Value = i;
                        }
                        else
                        {
                            prBar.Maximum = prBar.Maximum + 1;
                            prBar.Value = prBar.Maximum;
                            prBar.Value = i;
                            prBar.Maximum = prBar.Maximum - 1;
                        }
                        prBar.Refresh();
                        if (terminate) return false;
                        Thread.Sleep(50);
                        // About once a second, a single-register read of HR_RO_SF_VERSION is sent,
                        // as a broadcast when broadcasting; its result is discarded.
                        if ((DateTime.Now - erstart).TotalSeconds >= 1)
                        {
                            if (!broadcast)
                                mb.ReadRegisters(Registers.ReadHolding, addr, HR_RO_SF_VERSION, 1);
                            else
                                mb.ReadRegistersBroadcast(Registers.ReadHolding, addr, HR_RO_SF_VERSION, 1);
                            erstart = DateTime.Now;
                        }
                        eraseTime++;
                        if (terminate) return false;
                        UpdateLabels(false);
                        Application.DoEvents();
                    }

                    Application.DoEvents();
                    if (terminate) return false;

                    // Fixed 500 ms pause after the erase wait, before the first data block.
                    Thread.Sleep(500);


                    prBar.Visible = true;
                    prBar.Minimum = 0;
                    // Block count for the image. It must be set before BootThread starts, because
                    // DoBootProcess stops at allblocks. Example: 450 bytes gives 450 / 200 + 1 = 3
                    // blocks.
                    allblocks = tmp.Length / maxdatalen + 1;
                    prBar.Maximum = allblocks;
                    prBar.Value = 0;
                    prBar.Invalidate();

                    currentstate = 1;
                    transfered = 0;

                    UpdateLabels(false);

                    Exception bootEx = null;
                    // tmp and bootEx are captured. bootEx is an out argument, so an error set by
                    // the worker becomes visible to this loop.
                    BootThread = new Thread(() => DoBootProcess(addr, tmp, out bootEx));
                    BootThread.Start();

                    // Same polling as in the read job: prBar follows transfered every 10 ms.
                    // terminate ends the loop, and the worker's exception is rethrown if it set
                    // one.
                    while (BootThread.IsAlive)
                    {
                        Thread.Sleep(10);
                        if (prBar.Value != transfered)
                        {
                            prBar.Value = transfered;
                            UpdateLabels(true);
                        }

                        Application.DoEvents();

                        if (terminate)
                        {
                            if (bootEx != null) throw bootEx;
                            return false;
                        }
                    }

                    // A worker error that was set as the thread finished is raised here, after the
                    // loop.
                    if (bootEx != null) throw bootEx;
                    Thread.Sleep(200);
                    Application.DoEvents();
                    if (terminate) return false;

                    currentstate = 2;
                    UpdateLabels(false);

                    // Verify frame with total length and checksum; a count above RepeatCntOnError
                    // aborts with the verify error.
                    cmd = GetVerifyCommand(tmp);
                    err = mb.WriteMultipleRegisters(addr, HR_MSG_CMD, (ushort)cmd.Length, cmd, 0);
                    errorCnt = errorCnt + err;

                    if (err > Config.Instance.RepeatCntOnError)
                        throw new Exception(Properties.Resources.exVerifyErr);
                }

                Thread.Sleep(200);
                Application.DoEvents();
                if (terminate) return false;

                currentstate = 3;
                UpdateLabels(false);

                MsgBox.Show(this, Properties.Resources.mesWriteOk, Properties.Resources.msgSuccess, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);

                prBar.Value = 0;
                // After the success box, the form shows state -1 with allblocks until
                // timerStart_Tick closes it.
                currentstate = -1;
                UpdateLabels(false);

                return true;
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is logged and shown here; control then passes
                // through finally and returns false.
                Logger.toLog(ex.Message);
                MsgBox.Show(this, ex.Message, Properties.Resources.msgUpdateErr, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                // Runs for every exit from the try, including the early returns: closes the
                // connection, resets the bar, logs the end and disables Cancel.
                mb.Close();
                prBar.Value = 0;
                Logger.toLog(Properties.Resources.msgStopDownload);
                btStopUpdate.Enabled = false;
                gb1.Enabled = true;
            }
            return false;
        }

        #region Command constructors

        /// <summary>
        /// Erase frame of 7 registers: opcode 1, the header with the 32-bit image length split low
        /// word first, then the password.
        /// </summary>
        private ushort[] GetEraseCommand(int fw_len)
        {
            ushort[] cmd = new ushort[7];
            cmd[0] = ERASE_CMD_OPCODE;
            cmd[1] = (ushort)cmd.Length;
            cmd[2] = Config.Instance.HardwareId;
            cmd[3] = (ushort)(InternalMemory ? 0 : 1); // Where 0=Internal, 1=External
            cmd[4] = (ushort)(fw_len);
            cmd[5] = (ushort)(fw_len >> 16);
            cmd[6] = WR_PASSWORD;
            return cmd;
        }

        /// <summary>
        /// EEPROM clear frame of 5 registers: opcode 3, length, hardware id, memory selector and
        /// password.
        /// </summary>
        private ushort[] GetEEPROMClearCommand()
        {
            ushort[] cmd = new ushort[5];
            cmd[0] = 0x03;
            cmd[1] = (ushort)cmd.Length;
            cmd[2] = Config.Instance.HardwareId;
            cmd[3] = (ushort)(InternalMemory ? 0 : 1); // Where 0=Internal, 1=External
            cmd[4] = WR_PASSWORD;
            return cmd;
        }

        /// <summary>
        /// Read frame of datalen + 7 registers: opcode 4, the header with the 32-bit byte offset,
        /// datalen zero registers, then the password. DoReadProcess passes 100, which gives a
        /// 107-register frame.
        /// </summary>
        private ushort[] GetDataReadCommand(int offset, int datalen)
        {
            ushort[] cmd = new ushort[datalen + 7];

            cmd[0] = 0x04;
            cmd[1] = (ushort)cmd.Length;
            cmd[2] = Config.Instance.HardwareId;
            cmd[3] = (ushort)(InternalMemory ? 0 : 1); // Where 0=Internal, 1=External
            cmd[4] = (ushort)(offset);
            cmd[5] = (ushort)(offset >> 16);
            cmd[datalen + 6] = WR_PASSWORD;

            return cmd;
        }
        #endregion

        #region Form and Events

        /// <summary>
        /// Fills the lists and restores the saved settings before any job uses them. It then hooks
        /// timBar and starts timerStart, so the job begins about 300 ms after the form loads.
        /// </summary>
        private void Write2DeviceF_Load(object sender, EventArgs e)
        {
            LoadListboxes();
            SetParams();

            timBar.Tick += new EventHandler(timBar_Tick);
            timerStart.Start();
        }

        /// <summary>
        /// Only disables the button and sets terminate. The running job stops at its next check,
        /// and a worker thread at its next loop round.
        /// </summary>
        private void btStopUpdate_Click(object sender, EventArgs e)
        {
            btStopUpdate.Enabled = false;
            terminate = true;

            Logger.toLog(Properties.Resources.msgCanceledByUser);
        }

        /// <summary>
        /// Runs the chosen job once on the UI thread. The timer is stopped first so that it cannot
        /// tick again while the job pumps messages with DoEvents. The form is closed whatever the
        /// result.
        /// </summary>
        private void timerStart_Tick(object sender, EventArgs e)
        {
            timerStart.Stop();
            if (isEEPROM_Clear) DoEEPROM_Erase();
            else if (isRead_Conf) ReadDeviceConfig();
            else WriteFStoDevice();
            timBar.Stop();
            Close();
        }

        /// <summary>
        /// Animates prBar while a job keeps the UI thread busy: one step per tick, holding at
        /// Maximum for one tick, then wrapping to 0. Example with Maximum 15: 13, 14, 15, 0, 1. The
        /// timer is stopped during the update and restarted only while the form is open, and
        /// exceptions from the update are ignored.
        /// </summary>
        private void timBar_Tick(object sender, EventArgs e)
        {
            timBar.Stop();
            try
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    if (prBar.Value + 1 > prBar.Maximum)
                    {
                        prBar.Value = 0;
                    }
                    else if (prBar.Value + 1 == prBar.Maximum)
                    {
                        prBar.Value = prBar.Maximum;
                    }
                    else prBar.Value++;
                    prBar.Refresh();
                }));
            }
            catch { }
            if (!_closed) 
                timBar.Start();
        }


        /// <summary>
        /// Set by FormClosed so that timBar_Tick no longer restarts the timer.
        /// </summary>
        bool _closed = false;

        private void Write2DeviceF_FormClosed(object sender, FormClosedEventArgs e)
        {
            _closed = true;
            timBar.Stop();
        }

        #endregion
    }
}

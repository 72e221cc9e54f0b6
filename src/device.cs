/*
 * Drives a Modbus master over either a serial line, using RTU frames that end in a CRC-16, or a
 * TCP socket, using frames that start with a 7-byte MBAP header. Each request method builds a
 * frame with BuildMessage, sends it through Write, gathers the reply through waitSlaveAnswer or
 * GetResponse on top of Read, and then checks the CRC or the transaction id. The outcome is
 * reported as text in modbusStatus. Write and Read choose the transport by whichever of tcp or sp
 * is non-null, while framing, reply offsets and IsOpen follow the OverTcp flag, so OverTcp must
 * match the Open or OpenTcp call made before any request. ReadRegisters, ReadRegistersBroadcast,
 * WriteSingleRegister and WriteCoil serialize on mb_Lock; the other request methods take no lock.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;

using System.Net.Sockets;
using System.IO.Ports;

using System.Windows.Forms;

using System.Drawing.Imaging;

namespace DownloadTool
{
    /// <summary>
    /// Keeps one transport at a time: Open drops the TCP client and OpenTcp closes and drops the
    /// serial port.
    /// </summary>
    public class modbus_hw
    {
        public SerialPort sp = null;
        /// <summary>
        /// Backing field for OverTcp; WriteMultipleRegisters and SmartSleep read it directly rather
        /// than through the property.
        /// </summary>
        private bool overTcp = false;
        /// <summary>
        /// Held for a whole request and reply exchange, so two callers using the locking methods
        /// cannot mix their frames on the line.
        /// </summary>
        private object mb_Lock = new object();
        public System.Net.Sockets.TcpClient tcp = null;
        /// <summary>
        /// Set only by a successful OpenTcp and cleared by Close; IsOpen reports this flag in TCP
        /// mode without probing the socket.
        /// </summary>
        bool tcpConnect = false;
        /// <summary>
        /// Offset of the first register byte in a read reply: 3 for RTU (address, function, byte
        /// count) and 9 for TCP (7-byte header, function, byte count). It is static, so setting
        /// OverTcp on any instance changes it for every instance and for Arr2Short.
        /// </summary>
        static int dx = 3;
        /// <summary>
        /// Last MBAP transaction id issued; CreateTcpHeader advances it once per frame built.
        /// </summary>
        ushort tr_id = 0;
        /// <summary>
        /// Every request method overwrites this, and callers read it after a call to learn why a
        /// result was empty, null or an error count.
        /// </summary>
        public string modbusStatus;  // modbus device status
        public bool waitResponse;
        public bool terminated;
        public bool isData;
        public byte data1;
        
        public bool OverTcp
        {
            get { return overTcp; }
            set
            {
                // Switching mode also switches dx, so SendFc3 and Arr2Short decode register bytes
                // at the offset for the new framing.
                overTcp = value;
                if (value)
                    dx = 9;
                else
                    dx = 3;
            }
        }

        public bool Open(string portName, int baudRate, int databits, Parity parity, StopBits stopBits)
        {
            // Write and Read prefer tcp whenever it is non-null, so the client must be dropped for
            // serial traffic to reach the port.
            if (tcp != null)
            {
                Close();
                tcp = null;
            }

            if (sp == null)
                sp = new SerialPort();

            // A port that is already open is left as it is: the requested name, baud rate and
            // framing are not applied, the status is cleared and true is returned.
            if (!sp.IsOpen)
            {
                sp.PortName = portName;
                sp.BaudRate = baudRate;
                sp.DataBits = databits;
                sp.Parity = parity;
                sp.StopBits = stopBits;
                // When this timeout is exceeded, a serial read throws, and that exception is what
                // ends byte-by-byte reception in readEx and waitSlaveAnswer.
                sp.ReadTimeout = Config.Instance.ReadWriteTimeout;
                sp.WriteTimeout = Config.Instance.ReadWriteTimeout;
                //Open our serial port
                try
                {
                    sp.Open();
                    Logger.toLog(sp.PortName + " port is open");
                }
                catch (Exception err)
                {
                    modbusStatus = "Error opening " + portName + ": " + err.Message;
                    return false;
                }
                modbusStatus = portName + " opened successfully";
                return true;
            }
            else
            {
                modbusStatus = "";
                return true;
            }
        }

        public bool OpenTcp(string Addr, int port)
        {
            // Opening TCP closes and discards any serial port.
            if (sp != null)
            {
                sp.Close();
                sp = null;
            }

            if (tcp == null)
            {
                tcp = new System.Net.Sockets.TcpClient();
                // ReceiveTimeout also bounds Read's own polling loop, which compares the elapsed
                // milliseconds with it.
                tcp.ReceiveTimeout = Config.Instance.ReadWriteTimeout;
                tcp.SendTimeout = Config.Instance.ReadWriteTimeout;
            }
            // Once connected, later calls return true at once, even for a different address or
            // port; Close has to run first to connect elsewhere.
            if (!tcpConnect)
            {
                try
                {
                    // The connect attempt is bounded to 2 seconds by waiting on the async handle.
                    // On timeout, the thrown exception reaches the catch below, which disposes the
                    // client so the next call creates a fresh one.
                    var result = tcp.BeginConnect(Addr, port, null, null);
                    var success = result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2));
                    if(!success)
                    {
                        throw new Exception("Failed to connect.");
                    }
                    tcpConnect = tcp.Connected;
                    if(tcpConnect)
                        Logger.toLog(Addr + ":" + port + " is open");
                }
                catch (Exception err)
                {
                    modbusStatus = "Error opening " + Addr + ":" + port + " " + err.Message;
                    tcp.Close();
                    tcp = null;
                    return false;
                }

                if (tcpConnect)
                    modbusStatus = Addr + ":" + port + " opened successfully";
                else
                    modbusStatus = Addr + ":" + port + " open error";
                return tcpConnect;
            }
            else return true;
        }

        public bool Close()
        {
            // The serial port is checked first; the TCP client is closed only when no SerialPort
            // object exists.
            if (sp != null)
            {
                if (sp.IsOpen)
                {
                    //Close our serial port
                    try
                    {
                        sp.Close();
                        Logger.toLog("COM port is close");
                    }
                    catch (Exception err)
                    {
                        modbusStatus = "Error closing " + sp.PortName + ": " + err.Message;
                        return false;
                    }
                    modbusStatus = sp.PortName + " closed successfully";
                    return true;
                }
                else
                {
                    // A port object that exists but is closed counts as a failure here.
                    modbusStatus = sp.PortName + " is not open";
                    return false;
                }
            }
            else
            {
                if (tcp != null)
                {
                    if (tcp != null)
                    {
                        try
                        {
                            // Errors during closing are ignored; the client is dropped and the
                            // connected flag is reset either way.
                            tcp.GetStream().Close();
                            tcp.Close();
                        }
                        catch { }
                        tcpConnect = false;
                        tcp = null;
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsOpen()
        {
            // In TCP mode this is the flag set by OpenTcp, not a live test; IsTcpConnected is the
            // live probe, and Read uses it.
            if(OverTcp)
                return tcpConnect;
            else if (sp != null)
                return sp.IsOpen;
            else
                return false;
        }

        /// <summary>
        /// Computes the Modbus CRC-16 (start value 0xFFFF, reflected polynomial 0xA001) over the
        /// first len - 2 bytes, because the last two positions are where the CRC is written or
        /// already sits. For an 8-byte read request, only bytes 0 to 5 are covered. The low byte
        /// goes to CRC[0] and the high byte to CRC[1], which is the low-byte-first order used on
        /// the wire.
        /// </summary>
        public void GetCRC(byte[] message, int len, ref byte[] CRC)
        {
            //Function expects a modbus message of any length as well as a 2 byte CRC array in which to 
            //return the CRC values:

            ushort CRCFull = 0xFFFF;
            byte CRCHigh = 0xFF, CRCLow = 0xFF;

            char CRCLSB;

            for (int i = 0; i < (len) - 2; i++)
            {
                // Each byte is XORed into the low end of the register and then shifted out one bit
                // at a time; whenever a 1 bit drops off, the polynomial is folded back in.
                CRCFull = (ushort)(CRCFull ^ message[i]);

                for (int j = 0; j < 8; j++)
                {
                    CRCLSB = (char)(CRCFull & 0x0001);
                    CRCFull = (ushort)((CRCFull >> 1) & 0x7FFF);

                    if (CRCLSB == 1)
                        CRCFull = (ushort)(CRCFull ^ 0xA001);
                }
            }
            CRC[1] = CRCHigh = (byte)((CRCFull >> 8) & 0xFF);
            CRC[0] = CRCLow = (byte)(CRCFull & 0xFF);
        }

        /// <summary>
        /// Fills the 7-byte MBAP header: transaction id big-endian at 0-1, protocol id 0 at 2-3,
        /// length at 4-5 and unit id at 6, so the PDU starts at index 7.
        /// </summary>
        void CreateTcpHeader(ref byte[] message, byte addr, ushort len)
        {
            // Ids run from 1 to 65534: reaching 65535 wraps back to 1, so neither 0 nor 65535 is
            // ever sent.
            tr_id++;
            if (!(tr_id < ushort.MaxValue))
                tr_id = 1;
            message[0] = (byte)(tr_id >> 8); // Transaction ID
            message[1] = (byte)tr_id;
            message[2] = 0; // Protocol ID
            message[3] = 0;
            // The length counts the unit id plus the PDU bytes after the 6-byte prefix;
            // waitSlaveAnswer reads byte 5 of a reply as this same count.
            message[4] = (byte)(len >> 8); // Message Length
            message[5] = (byte)len;
            message[6] = addr;           // Slave Address
        }

        /// <summary>
        /// Writes the function code, a 16-bit start address and a second 16-bit field big-endian;
        /// that field is the register count for reads and the value for single writes. In TCP mode,
        /// 7 header bytes and 5 PDU bytes fill a 12-byte array with length 6. In RTU mode, 6 bytes
        /// are followed by the CRC in the array's last two positions. Only these leading bytes are
        /// written, so bytes a caller placed after them survive and are covered by the RTU CRC.
        /// </summary>
        private void BuildMessage(byte address, byte type, ushort start, ushort registers, ref byte[] message)
        {
            if (OverTcp)
            {
                CreateTcpHeader(ref message, address, 6);

                message[7] = type;
                message[8] = (byte)(start >> 8);
                message[9] = (byte)start;
                message[10] = (byte)(registers >> 8);
                message[11] = (byte)registers;
            }
            else
            {
                byte[] CRC = new byte[2];

                message[0] = address;
                message[1] = type;
                message[2] = (byte)(start >> 8);
                message[3] = (byte)start;
                message[4] = (byte)(registers >> 8);
                message[5] = (byte)registers;

                // The CRC spans the whole array minus its last two bytes, so the caller's array
                // length decides what is protected.
                GetCRC(message, message.Length, ref CRC);
                message[message.Length - 2] = CRC[0];
                message[message.Length - 1] = CRC[1];
            }
        }

        /// <summary>
        /// Same layout as BuildMessage, with register values appended big-endian right after the
        /// count field and no byte-count byte. The caller sizes the array as 12 + 2 * registers for
        /// TCP or 8 + 2 * registers for RTU, and data must hold at least registers entries.
        /// </summary>
        private void BuildMessage2(byte address, byte type, ushort start, ushort registers, ushort[] data, ref byte[] message)
        {
            if (OverTcp)
            {
                // The length covers unit id, function, start and count (6 bytes) plus 2 bytes per
                // register value.
                CreateTcpHeader(ref message, address, (ushort)(6 + registers * 2));
                message[7] = type;
                message[8] = (byte)(start >> 8);
                message[9] = (byte)start;
                message[10] = (byte)(registers >> 8);
                message[11] = (byte)registers;
                //Add registers values
                for (int i = 0; i < registers; i++)
                {
                    message[12 + i * 2] = (byte)(data[i] >> 8);
                    message[13 + i * 2] = (byte)(data[i]);
                }
            }
            else
            {
                byte[] CRC = new byte[2];

                message[0] = address;
                message[1] = type;
                message[2] = (byte)(start >> 8);
                message[3] = (byte)start;
                message[4] = (byte)(registers >> 8);
                message[5] = (byte)registers;

                //Add registers values
                for (int i = 0; i < registers; i++)
                {
                    message[6 + i * 2] = (byte)(data[i] >> 8);
                    message[7 + i * 2] = (byte)(data[i]);
                }

                GetCRC(message, message.Length, ref CRC);
                message[message.Length - 2] = CRC[0];
                message[message.Length - 1] = CRC[1];
            }
        }

        /// <summary>
        /// TCP frames carry no CRC and are accepted as they are. For RTU, fewer than 3 bytes fails;
        /// otherwise the CRC of the first len - 2 bytes must equal the last two bytes, low byte
        /// first.
        /// </summary>
        public bool CheckResponse(byte[] response, int len)
        {
            //Perform a basic CRC check:
            if (OverTcp) return true;

            if (len < 3) return false;

            byte[] CRC = new byte[2];
            GetCRC(response, len, ref CRC);

            if (CRC[0] == response[len - 2] && CRC[1] == response[len - 1])
                return true;
            else
                return false;
        }

        /// <summary>
        /// Collects bytes one at a time until readEx returns null, which happens on a read timeout
        /// or error, or until 256 bytes have arrived. A reply therefore ends only after a full read
        /// timeout passes with no more data. resp must hold at least 256 bytes, and len stays 0
        /// when not even the first byte arrives.
        /// </summary>
        private void GetResponse(ref byte[] resp, out int len)
        {
            byte[] data = readEx();

            len = 0;
            if (data != null)
            {
                resp[0] = data[0];
                len++;
                while (true)
                {
                    data = readEx();
                    if (data == null)
                        break;
                    resp[len] = data[0];
                    len++;

                    // Stops at 256 bytes so resp, sized 256 by SendFc3, is never overrun.
                    if (len >= 256)
                        break;
                }

                var log = "";
                for (int i = 0; i < len; i++)
                    log += resp[i].ToString("X2") + " ";
                Logger.toLog("<- " + log);
            }
            else
                Logger.toLog("No response...");
        }

        /// <summary>
        /// Reads holding registers with function 3 in a single attempt. It uses GetResponse rather
        /// than waitSlaveAnswer, so the reply is taken as received, with no sync on address and
        /// function.
        /// </summary>
        public bool SendFc3(byte address, ushort start, ushort registers, ref short[] values)
        {
            if (IsOpen()) //Ensure Port is open:
            {
                if (sp != null)
                {
                    // Stale bytes waiting on the serial line are dropped so they are not read as
                    // the start of this reply.
                    sp.DiscardOutBuffer();
                    sp.DiscardInBuffer();

                }

                // 8 bytes for RTU (6 plus CRC); 12 for TCP (7-byte header plus 5-byte PDU).
                byte[] message = new byte[8 + (OverTcp ? 4 : 0)];
                byte[] response = new byte[256];

                //Build outgoing modbus message:
                BuildMessage(address, 0x03, start, registers, ref message);

                int rLen;
                //Send Modbus message to Serial Port:
                try
                {
                    Write(message, 0, message.Length);
                    string log = "-> ";
                    for (int i = 0; i < message.Length; i++)
                        log += message[i].ToString("X2") + " ";
                    Logger.toLog(log);
                    GetResponse(ref response, out rLen);
                }
                catch (Exception err)
                {
                    modbusStatus = "Error in read event: " + err.Message;
                    return false;
                }

                if (CheckResponse(response, rLen))
                {
                    // The number of values comes from the reply length, not from registers. RTU
                    // replies are 3 header bytes, 2n data bytes and 2 CRC bytes (5 + 2n), and TCP
                    // replies are 9 + 2n, so subtracting 5, plus 4 for TCP, leaves 2n. Example: a
                    // 9-byte RTU reply yields 2 values, taken from bytes 3-4 and 5-6. values must
                    // have room for that many.
                    for (int i = 0; i < (rLen - 5 - (OverTcp ? 4 : 0)) / 2; i++)
                    {
                        // High byte first; values is short[], so register contents above 0x7FFF
                        // come out negative.
                        values[i] = response[2 * i + dx];
                        values[i] <<= 8;
                        values[i] += response[2 * i + dx + 1];
                    }
                    modbusStatus = "Read successful";
                    return true;
                }
                else
                {
                    modbusStatus = "CRC error";
                    return false;
                }
            }
            else
            {
                modbusStatus = "Serial port not open";
                return false;
            }
        }
        /// <summary>
        /// Returns a 1-byte array, or null when nothing was read or Read threw; this turns a
        /// timeout into the end-of-data signal GetResponse waits for.
        /// </summary>
        public byte[] readEx()
        {
            try
            {
                byte[] data = new byte[1];
                if (Read(data, 0, 1) == 1)
                    return data;
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Drains pending input by reading until Read returns 0 or throws. For serial, the read
        /// timeout is cut to 100 ms while draining and then restored, so draining stops 100 ms
        /// after the line goes quiet. Over TCP no timeout is changed, so draining ends only after
        /// tcp.ReceiveTimeout passes with no data.
        /// </summary>
        public void ClearInBuffer()
        {
            byte[] data = new byte[1];
            int SavedTimeout = 1000;
            if (sp != null)
            {
                SavedTimeout = sp.ReadTimeout;
                sp.ReadTimeout = 100;

            }
            try
            {
                while (Read(data, 0, 1) > 0)
                {
                }
            }
            catch { }
            if (sp != null)
                sp.ReadTimeout = SavedTimeout;
        }

        /// <summary>
        /// Logs a frame as hex bytes, prefixed "-&gt;" when sent to the slave and "&lt;-" when
        /// received from it.
        /// </summary>
        private void BufToLog(byte[] message, bool toSlave)
        {
            string log = !toSlave ? "<- " : "-> ";
            for (int i = 0; i < message.Length; i++)
                log += message[i].ToString("X2") + " ";
            Logger.toLog(log);
        }

        /// <summary>
        /// Same format as BufToLog, tagged as garbage; waitSlaveAnswer uses it for bytes skipped
        /// before a reply header.
        /// </summary>
        private void GarbageToLog(byte[] message, bool toSlave)
        {
            string log = !toSlave ? "<- " : "-> ";
            for (int i = 0; i < message.Length; i++)
                log += message[i].ToString("X2") + " ";
            Logger.toLog(log + " (garbage)");
        }

        /// <summary>
        /// Sends on TCP when a client exists, otherwise on the serial port; with neither, nothing
        /// is sent and no error is raised. Failures set modbusStatus and are rethrown, so the
        /// callers' catch blocks receive them.
        /// </summary>
        void Write(byte[] buf, int offset, int len)
        {
            try
            {
                if(tcp != null)
                {
                    tcp.Client.Send(buf, offset, len, System.Net.Sockets.SocketFlags.None);
                }
                else if (sp != null)
                {
                    sp.Write(buf, offset, len);
                }
            }
            catch (Exception ex)
            {
                modbusStatus = "write error: " + ex.Message;
                throw;
            }
        }

        /// <summary>
        /// Live connection test: a socket that polls as readable but yields 0 bytes on a peek has
        /// been closed by the peer. Peek leaves any real data in place for Read, and any exception
        /// counts as disconnected.
        /// </summary>
        bool IsTcpConnected
        {
            get
            {
                try
                {
                    if (tcp != null && tcp.Client != null && tcp.Client.Connected)
                    {
                        /* pear to the documentation on Poll:
                         * When passing SelectMode.SelectRead as a parameter to the Poll method it will return 
                         * -either- true if Socket.Listen(Int32) has been called and a connection is pending;
                         * -or- true if data is available for reading; 
                         * -or- true if the connection has been closed, reset, or terminated; 
                         * otherwise, returns false.
                         */

                        // Detect if client disconnected
                        if (tcp.Client.Poll(0, SelectMode.SelectRead))
                        {
                            byte[] buff = new byte[1];
                            if (tcp.Client.Receive(buff, SocketFlags.Peek) == 0)
                            {
                                // Client disconnected
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// TCP: returns 0 if the peer has gone. Otherwise it polls DataAvailable every 10 ms and
        /// throws "Read timeout" once ReceiveTimeout milliseconds pass, and the stream may return
        /// fewer than len bytes. Serial: blocks in SerialPort.Read, which throws after ReadTimeout.
        /// With no transport it returns 0.
        /// </summary>
        int Read(byte[] buf, int offset, int len)
        {
            if (tcp != null)
            {
                if (!IsTcpConnected)
                    return 0;
                var stream = tcp.GetStream();
                DateTime start = DateTime.Now;
                // The do-while checks for data at least once, even when ReceiveTimeout is 0.
                do
                {
                    if (stream.DataAvailable)
                        return stream.Read(buf, offset, len);
                    Thread.Sleep(10);
                }
                while ((DateTime.Now - start).TotalMilliseconds < tcp.ReceiveTimeout);
                throw new Exception("Read timeout");
            }
            else if (sp != null)
            {
                return sp.Read(buf, offset, len);
            }
            else
                return 0;
        }

        /// <summary>
        /// Maps the standard Modbus function codes to short labels; any other code becomes "Unknown
        /// func=" plus its hex value.
        /// </summary>
        private string funcToName(byte func)
        {
            switch(func)
            {
                case 0x01: return "Read Coils";
                case 0x02: return "Read DI";
                case 0x03: return "Read Holding";
                case 0x04: return "Read Input";
                case 0x05: return "Write Single Coil";
                case 0x06: return "Write Holding";
                case 0x0f: return "Write Multi Coils";
                case 0x10: return "Write Multi Holding";
            }
            return "Unknown func=" + func.ToString("X2");
        }

        /// <summary>
        /// Sends one read request with the function code from func and waits for a single reply. It
        /// returns the raw reply frame on success, an empty array for no answer, a CRC error or a
        /// slave exception, and null when sending throws; modbusStatus tells which.
        /// </summary>
        public byte[] ReadRegisters(Registers func, byte slaveId, ushort register, ushort count)
        {
            lock (mb_Lock)
            {
                byte[] message = new byte[8 + (OverTcp ? 4 : 0)];
                // A count of 0 is sent as 1.
                if (count == 0) count = 1;
                BuildMessage(slaveId, (byte)func, register, count, ref message);
                try
                {
                    BufToLog(message, true);
                    modbusStatus = "";
                    Write(message, 0, message.Length);
                    Thread.Sleep(10);
                    byte[] response = null;
                    do
                    {
                        // With needcnt 0 in RTU mode, waitSlaveAnswer keeps reading until a read
                        // times out, so everything that arrived, echo included, comes back as one
                        // array.
                        response = waitSlaveAnswer(0, message);
                        if (response != null)
                        {
                            BufToLog(response, false);
                            if (!OverTcp)
                            {
                                // check if this is our multiple answer.
                                if (response.Length >= 8 + 4) // must contain at least 2 packets
                                {
                                    // When the first 8 bytes received repeat the request exactly,
                                    // they are the request heard back on the line. They are cut
                                    // off, and the remaining bytes are checked as the reply.
                                    // waitSlaveAnswer syncs on address and function, and the
                                    // echoed request matches both, which is why it can appear
                                    // here. The 12-byte minimum ensures something follows the 8
                                    // echoed bytes.
                                    bool thisIsMultipleAnswers = true;
                                    for (int i = 0; i < 8; i++)
                                    {
                                        if (response[i] != message[i])
                                        {
                                            thisIsMultipleAnswers = false;
                                            break;
                                        }
                                    }
                                    // if so, remove first packet and process the rest
                                    if (thisIsMultipleAnswers)
                                    {
                                        int restOfBytes = response.Length - 8;
                                        byte[] response2 = new byte[restOfBytes];
                                        for (int i = 0; i < restOfBytes; i++)
                                            response2[i] = response[i + 8];
                                        response = response2;
                                    }
                                }

                                if (!CheckResponse(response, response.Length))
                                {
                                    modbusStatus = "CRC Error";
                                    return new byte[] { };
                                }
                                // An RTU exception reply is 5 bytes: address, function with 0x80
                                // set (0x83 for function 3), the exception code and 2 CRC bytes.
                                if (response.Length == 5 && response[1] == ((byte)func | 0x80))
                                {
                                    modbusStatus = "Slave device send error " + response[2].ToString("x2");
                                    return new byte[] { };
                                }
                            }
                            else
                            {
                                // A frame whose transaction id differs from the request's is
                                // skipped. continue re-tests the always-true condition, so the
                                // loop reads the next frame.
                                if (!CheckTCPPacketNumber(message, response))
                                {
                                    continue;
                                }
                            }

                            modbusStatus = "Response is OK";
                            return response;
                        }
                        // A null reply from waitSlaveAnswer ends the loop and reports "No answer".
                        break;
                    } while (true);
                    modbusStatus = "No answer";
                    return new byte[] { };
                }
                catch (Exception err)
                {
                    // Only an exception escaping the exchange yields null; every other failure
                    // yields an empty array.
                    modbusStatus = err.Message;
                    return null;
                }
            }
        }

        /// <summary>
        /// Sends the read request and reads nothing back; true means only that Write did not throw.
        /// </summary>
        public bool ReadRegistersBroadcast(Registers func, byte slaveId, ushort register, ushort count)
        {
            lock (mb_Lock)
            {
                byte[] message = new byte[8 + (OverTcp ? 4 : 0)];
                if (count == 0) count = 1;
                BuildMessage(slaveId, (byte)func, register, count, ref message);
                try
                {
                    BufToLog(message, true);
                    modbusStatus = "";
                    Write(message, 0, message.Length);
                    Thread.Sleep(10);
                    return true;
                }
                catch (Exception err)
                {
                    modbusStatus = err.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Compares the first two bytes, the MBAP transaction id; a null or shorter array never
        /// matches.
        /// </summary>
        bool CheckTCPPacketNumber(byte[] request, byte[] answer)
        {
            if (request == null || answer == null || request.Length < 2 || answer.Length < 2)
                return false;
            return request[0] == answer[0] && request[1] == answer[1];
        }

        /// <summary>
        /// Sleeps CommandTimeout between attempts but skips it once err exceeds RepeatCntOnError,
        /// which is where the retry loops stop, so the final failure returns without the extra
        /// delay. Example with RepeatCntOnError 2: it sleeps after errors 1 and 2, not after 3.
        /// </summary>
        void WaitCommandTimeout(int err)
        {
            if (!(err > Config.Instance.RepeatCntOnError))
                Thread.Sleep(Config.Instance.CommandTimeout);
        }

        /// <summary>
        /// Writes one holding register with function 6, retrying until a valid reply arrives or
        /// errCount exceeds RepeatCntOnError. The return is the number of failed attempts: 0 is a
        /// first-try success, any value up to RepeatCntOnError is a success after retries, and
        /// RepeatCntOnError + 1 means it gave up. slaveId 0 is a broadcast, and no reply is awaited
        /// for it.
        /// </summary>
        public int WriteSingleRegister(byte slaveId, ushort register, ushort data)
        {
            lock (mb_Lock)
            {
                int errCount = 0;
                byte[] message = new byte[8 + (OverTcp ? 4 : 0)];
                // Function 6 carries the value where a read carries the register count, so data
                // goes into that slot. The frame is built once, so TCP retries reuse the same
                // transaction id.
                BuildMessage(slaveId, 0x06, register, data, ref message);
                do
                {
                    try
                    {
                        BufToLog(message, true);
                        modbusStatus = "";
                        Write(message, 0, message.Length);

                        // Write sets modbusStatus only on failure, so a non-empty status here
                        // means the send failed.
                        if (modbusStatus != "")
                        {
                            // A broadcast does not retry a failed send and returns 1.
                            if (slaveId == 0)
                                return 1;
                            errCount++;
                            // continue in a do-while jumps to its condition, so retries stop as
                            // soon as errCount exceeds RepeatCntOnError.
                            continue;
                        }

                        if (slaveId > 0)
                        {
                            bool retry = false;
                            do
                            {
                                byte[] response = waitSlaveAnswer(0, message);
                                if (response != null)
                                {
                                    BufToLog(response, false);
                                    if (!OverTcp)
                                    {
                                        if (!CheckResponse(response, response.Length))
                                        {
                                            modbusStatus = "CRC Error";
                                            errCount++;
                                            WaitCommandTimeout(errCount);
                                            retry = true;
                                            break;
                                        }
                                        // RTU exception reply: 5 bytes with bit 0x80 set in the
                                        // function byte and the exception code in byte 2.
                                        if (response.Length == 5 && (response[1] & 0x80) == 0x80)
                                        {
                                            modbusStatus = "Write error " + response[2].ToString("X2");
                                            errCount++;
                                            WaitCommandTimeout(errCount);
                                            retry = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // A mismatched transaction id means this frame belongs to
                                        // another request; the inner loop reads again without
                                        // counting an error. A 9-byte reply with bit 0x80 in byte
                                        // 7 is the TCP form of an exception reply, with the code
                                        // in byte 8.
                                        if (!CheckTCPPacketNumber(message, response))
                                        {
                                            continue;
                                        }
                                        else if (response.Length == 9 && (response[7] & 0x80) == 0x80)
                                        {
                                            modbusStatus = "Write error " + response[8].ToString("X2");
                                            errCount++;
                                            WaitCommandTimeout(errCount);
                                            retry = true;
                                            break;
                                        }

                                    }
                                    modbusStatus = "Write is OK";
                                    return errCount;
                                }
                                break;
                            } while (true);
                            // CRC and exception failures have already counted the error and
                            // waited, so the outer loop resends straight away.
                            if (retry)
                                continue;
                            // No frame at all also counts as a failed attempt, followed by the
                            // usual wait before resending.
                            modbusStatus = "No answer";
                            errCount++;
                            WaitCommandTimeout(errCount);
                            continue;
                        }
                        else  // broadcast
                        {
                            // A broadcast gets no reply; the call waits CommandTimeout and reports
                            // success.
                            Thread.Sleep(Config.Instance.CommandTimeout);
                            modbusStatus = "Broadcast write is OK";
                            return errCount;
                        }
                    }
                    catch (Exception err)
                    {
                        modbusStatus = err.Message;
                        errCount++;
                        // After an exception, addressed writes wait and retry, while a broadcast
                        // returns the count at once.
                        if (slaveId > 0)
                        {
                            WaitCommandTimeout(errCount);
                            continue;
                        }
                        else
                            return errCount;
                    }
                } while (errCount <= Config.Instance.RepeatCntOnError);
                return errCount;
            }
        }

        /// <summary>
        /// Writes regCnt holding registers with function 16, using the same retry loop and return
        /// convention as WriteSingleRegister. It takes no lock and checks IsOpen first, returning 1
        /// if the port is closed. answerLen is handed to waitSlaveAnswer so an RTU read stops after
        /// that many bytes instead of waiting for a timeout; TCP ignores it.
        /// </summary>
        public int WriteMultipleRegisters(byte address, ushort start, ushort regCnt, ushort[] values, int answerLen)
        {
            int errCount = 0;
            if (IsOpen())
            {
                if (sp != null)
                {
                    sp.DiscardOutBuffer();
                    sp.DiscardInBuffer();
                }
                // Shifts the byte-count and value positions by 6 in TCP mode: the byte count sits
                // at 12 instead of 6.
                int extPck = overTcp ? 6 : 0;
                // RTU: 6 fixed bytes, the byte count, 2 bytes per register and 2 CRC bytes, so 9 +
                // 2n. TCP adds 4 and has no CRC, giving 13 + 2n. Example for regCnt 2: 13 bytes
                // for RTU, 17 for TCP.
                byte[] message = new byte[(overTcp ? 4 : 0) + 9 + 2 * regCnt];
                int nWritten = 0;
                byte[] response = new byte[256];
                //Build outgoing modbus message:
                message[6 + extPck] = (byte)(regCnt * 2);
                //Add registers values
                for (int i = 0; i < regCnt; i++)
                {
                    message[extPck + 7 + 2 * i] = (byte)(values[i] >> 8);
                    message[extPck + 8 + 2 * i] = (byte)(values[i]);
                }
                // The byte count and values are placed before this call because BuildMessage only
                // writes the leading bytes and computes the RTU CRC over the whole array,
                // including them.
                BuildMessage(address, 0x10, start, regCnt, ref message);

                // BuildMessage wrote length 6; function 16 adds a byte count and 2 bytes per
                // register, making it 7 + 2n. For two registers that is 11, the 17-byte frame
                // minus its 6-byte prefix.
                if (overTcp)
                {
                    ushort temp = (ushort)(7 + regCnt * 2);
                    message[4] = (byte)(temp >> 8);
                    message[5] = (byte)temp;
                }

                do
                {
                    try
                    {
                        BufToLog(message, true);
                        modbusStatus = "";
                        Write(message, 0, message.Length);
                        if (modbusStatus != "")
                        {
                            errCount++;
                            continue;
                        }
                        if (address > 0)
                        {
                            bool retry = false;
                            do
                            {
                                // Waits about as long as the request takes on the wire before
                                // reading. It is inside the inner loop, so it runs again after
                                // every skipped TCP frame.
                                SmartSleep(message.Length);
                                byte[] data = waitSlaveAnswer(answerLen, message);
                                if (data != null)
                                {
                                    BufToLog(data, false);
                                    if (!OverTcp)
                                    {
                                        if (!CheckResponse(data, data.Length))
                                        {
                                            modbusStatus = "CRC Error";
                                            errCount++;
                                            WaitCommandTimeout(errCount);
                                            retry = true;
                                            break;
                                        }
                                        // Same RTU exception test as in WriteSingleRegister: 5
                                        // bytes with bit 0x80 set in the function byte.
                                        if (data.Length == 5 && (data[1] & 0x80) == 0x80)
                                        {
                                            modbusStatus = "Write error " + data[2].ToString("X2");
                                            errCount++;
                                            WaitCommandTimeout(errCount);
                                            retry = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // A frame with another transaction id is skipped and
                                        // another is read; a 9-byte reply with bit 0x80 in byte 7
                                        // is a TCP exception reply with the code in byte 8.
                                        if (!CheckTCPPacketNumber(message, data))
                                        {
                                            continue;
                                        }
                                        else if (data.Length == 9 && (data[7] & 0x80) == 0x80)
                                        {
                                            modbusStatus = "Write error " + data[8].ToString("X2");
                                            errCount++;
                                            WaitCommandTimeout(errCount);
                                            retry = true;
                                            break;
                                        }
                                    }

                                    modbusStatus = "MultiWrite is OK";
                                    return errCount;
                                }
                                break;
                            } while (true);
                            if (retry)
                                continue;
                            modbusStatus = "No answer";
                            errCount++;
                            WaitCommandTimeout(errCount);
                            continue;
                        }
                        else  // broadcast
                        {
                            Thread.Sleep(Config.Instance.CommandTimeout);
                            modbusStatus = "Broadcast multiwrite is OK";
                            return errCount;
                        }
                    }
                    catch (Exception err)
                    {
                        modbusStatus = "Error in write event: " + err.Message;
                        errCount++;
                        if (address > 0)
                        {
                            WaitCommandTimeout(errCount);
                            continue;
                        }
                        else
                            return errCount;

                    }
                } while (errCount <= Config.Instance.RepeatCntOnError);
                return errCount;
            }
            else
            {
                modbusStatus = "Serial port not open";
                return ++errCount;
            }
        }
        /// <summary>
        /// Estimates transmission time at 11 bits per byte: ms = 11000 * bytes / baud, using
        /// integer division. Example: 13 bytes at 9600 baud gives 143000 / 9600 = 14 ms. TCP uses a
        /// fixed divisor of 460800, so short frames round down to 0 ms. In serial mode sp must be
        /// non-null.
        /// </summary>
        void SmartSleep(int bytesCount)
        {
            int BaudRateDiv = overTcp ? 460800 : sp.BaudRate;
            long ms = (11000) * bytesCount / BaudRateDiv; // по 11 бит на байт
            PreciseSleep(ms);
        }

        /// <summary>
        /// Spins on a Stopwatch instead of giving up the thread, so it keeps a CPU core busy for
        /// the whole interval; values of 0 or less end at once.
        /// </summary>
        public static void PreciseSleep(long ms)
        {
            if (ms == 0) return;
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            do
            {
            } while (stopwatch.ElapsedMilliseconds < ms);
            stopwatch.Stop();
        }

        /// <summary>
        /// Execute modbus function (Write Coil) 
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="register">ID register</param>
        /// <param name="isON">Flag On/Off</param>
        /// <returns>Modbus response</returns>
        public byte[] WriteCoil(byte slaveId, ushort register, bool isON)
        {
            // One attempt, with no retry, under the lock. It returns the reply, an empty array on
            // no answer or a CRC error, or null when sending throws.
            lock (mb_Lock)
            {
                byte[] message = new byte[8 + (OverTcp ? 4 : 0)];
                ushort data;
                // Modbus coil encoding: 0xFF00 switches the coil on and 0x0000 switches it off.
                if (isON) data = 0xFF00; else data = 0x0000;
                BuildMessage(slaveId, 0x05, register, data, ref message);
                try
                {
                    BufToLog(message, true);
                    modbusStatus = "";
                    Write(message, 0, message.Length);
                    Thread.Sleep(10);
                    byte[] response = waitSlaveAnswer(0, message);

                    if (response != null)
                    {
                        BufToLog(response, false);
                        // Over TCP, CheckResponse always passes, so the TCP reply is returned as
                        // soon as it arrives.
                        if (!CheckResponse(response, response.Length))
                        {
                            modbusStatus = "CRC Error";
                            return new byte[] { };
                        }
                        modbusStatus = "Write is OK";
                        return response;
                    }
                    modbusStatus = "No answer";
                    return new byte[] { };
                }
                catch (Exception err)
                {
                    modbusStatus = err.Message;
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads one reply frame and returns only the bytes received, or null when the port is
        /// closed or nothing arrived. Exceptions, including read timeouts, end reading silently and
        /// keep what was collected, so when needcnt is 0 a timeout is the normal end of an RTU
        /// frame.
        /// </summary>
        private byte[] waitSlaveAnswer(int needcnt, byte[] req)
        {
            if (!IsOpen())
            {
                modbusStatus = "Port is not open";
                return null;
            }

            // 262 bytes bounds both the frame size and the number of skipped bytes in RTU mode.
            byte[] response = new byte[262];
            byte[] data = new byte[1];
            int n = 0;
            try
            {
                if (OverTcp)
                {
                    // TCP: the 6-byte prefix is read first; byte 5, the low byte of the length
                    // field, then gives how many bytes follow (unit id plus PDU). Example: a reply
                    // to a 2-register read has length 7, so 13 bytes in all.
                    n += Read(response, 0, 6);
                    n += Read(response, 6, response[5]);
                }
                else
                {
                    // скипаем все байты, пока не встретим ид устройства и его команду ответа
                    List<byte> garbage = new List<byte>();
                    // RTU sync: bytes are discarded until the request's address is followed by a
                    // function byte whose low 7 bits equal the request's function, so exception
                    // replies (function | 0x80) are accepted as well.
                    while (garbage.Count < response.Length)
                    {
                        Read(data, 0, 1); //Get the address byte
                        if (data[0] == req[0])
                        {
                            Read(data, 0, 1); //Get the command
                            if ((byte)(data[0] & 0x7F) == req[1])
                            {
                                n += 2;
                                response[0] = req[0];
                                response[1] = data[0];
                                break;
                            }
                            else
                                garbage.Add(req[0]);
                        }
                        // Bytes that are not the request address are collected here. After an
                        // address followed by the wrong function, both bytes end up in the garbage
                        // log.
                        garbage.Add(data[0]);
                    }

                    if (garbage.Count > 0)
                        GarbageToLog(garbage.ToArray(), false);

                    // needcnt counts the whole frame including the two sync bytes; a standard
                    // function 16 RTU reply, for example, is 8 bytes.
                    if (needcnt > 0)
                    {
                        while (n < needcnt)
                        {
                            n += Read(data, 0, 1); //Get the rest of the bytes:
                            // n was just incremented, so n - 1 is the next free index.
                            response[n - 1] = data[0];
                        }
                    }
                    else
                    {
                        // Without a count, reading runs until the buffer is full or a read throws;
                        // for a normal reply, that is the timeout after its last byte.
                        while (n < response.Length)
                        {
                            n += Read(data, 0, 1); //Get the rest of the bytes:
                            response[n - 1] = data[0];
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            if (!(n > 0))
                return null;

            // Trims the result to the bytes actually received.
            byte[] resp = new byte[n];
            for (int i = 0; i < n; i++) resp[i] = response[i];
            return resp;
        }


        /// <summary>
        /// Single-attempt read taken without the lock: function 4 when rType is 4, otherwise
        /// function 3. It follows ReadRegisters' return convention, but strips no echo and checks
        /// no transaction id.
        /// </summary>
        public byte[] sendRequest(byte slaveId, ushort register, ushort count, int rType)
        {
            byte[] message = new byte[8 + (OverTcp ? 4 : 0)];
            byte func = 0x03;
            if (rType == 4) func = 0x04;
            if (count == 0) count = 1;
            BuildMessage(slaveId, func, register, count, ref message);
            try
            {
                BufToLog(message, true);
                modbusStatus = "";
                Write(message, 0, message.Length);
                Thread.Sleep(10);
                byte[] response = waitSlaveAnswer(0, message);
                if (response != null)
                {
                    BufToLog(response, false);
                    if (!CheckResponse(response, response.Length))
                    {
                        modbusStatus = "CRC Error";
                        return new byte[] { };
                    }
                    if (!OverTcp)
                    {
                        // An RTU exception reply is 5 bytes carrying the function code with 0x80
                        // set.
                        if (response.Length == 5 && response[1] == (func | 0x80))
                        {
                            modbusStatus = "Slave device send error " + response[2].ToString("x2");
                            return new byte[] { };
                        }
                    }

                    modbusStatus = "Response is OK";
                    return response;
                }
                modbusStatus = "No answer";
                return new byte[] { };
            }
            catch (Exception err)
            {
                modbusStatus = err.Message;
                return null;
            }
        }

        /// <summary>
        /// Single-attempt function 6 write with no retry and no lock; the reply is returned on
        /// success, an empty array on failure and null when sending throws.
        /// </summary>
        public byte[] writeRequest6(byte slaveId, ushort register, ushort data)
        {
            byte[] message = new byte[8 + (OverTcp ? 4 : 0)];
            BuildMessage(slaveId, 0x06, register, data, ref message);
            try
            {
                BufToLog(message, true);
                modbusStatus = "";
                Write(message, 0, message.Length);
                Thread.Sleep(10);
                byte[] response = waitSlaveAnswer(0, message);
                if (response != null)
                {
                    BufToLog(response, false);
                    if (!CheckResponse(response, response.Length))
                    {
                        modbusStatus = "CRC Error";
                        return new byte[] { };
                    }
                    if (!OverTcp)
                    {
                        // 0x86 is function 6 with the exception bit set.
                        if (response.Length == 5 && response[1] == 0x86)
                        {
                            modbusStatus = "Slave device send error " + response[2].ToString("x2");
                            return new byte[] { };
                        }
                    }
                    modbusStatus = "Write is OK";
                    return response;
                }
                modbusStatus = "No answer";
                return new byte[] { };
            }
            catch (Exception err)
            {
                modbusStatus = err.Message;
                return null;
            }
        }

        /// <summary>
        /// Reads a big-endian 16-bit value from a read reply, where start is the byte offset within
        /// the register data and dx skips the header for the current mode. Example in RTU (dx 3):
        /// for 01 03 04 12 34 56 78 plus CRC, start 0 gives 0x1234 and start 2 gives 0x5678. An
        /// array too short to hold both bytes yields 0.
        /// </summary>
        public static ushort Arr2Short(byte[] arr, int start)
        {
            if (!(arr.Length > start + dx + 1))
                return 0;
            return (ushort)((arr[start + dx] << 8) + arr[start + dx + 1]);
        }

    }
}

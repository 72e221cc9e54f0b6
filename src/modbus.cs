/*
 * Implements a Modbus master that sends RTU frames over a serial port or MBAP-framed requests over
 * a TCP socket, and parses the replies. Open and OpenTcp choose the transport and drop the other
 * one, while the OverTcp property separately chooses the frame layout and sets the static data
 * offset dx used by the static decoding helpers. A request goes through BuildMessage into Write,
 * which also waits out the estimated wire time via SmartSleep2; it then comes back through
 * waitSlaveAnswer or GetResponse, which call Read. RTU replies are then scanned byte by byte for
 * the slave id, function code and a matching CRC. The write methods retry up to
 * Config.Instance.RepeatCntOnError times, and the instance stopwatch sw, which waitSlaveAnswer
 * restarts, spaces consecutive blocks by a minimum gap.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO.Ports;
using Microsoft.VisualBasic.FileIO;
using System.Diagnostics;
using System.Net.Sockets;

//------------------------------------------------------------------------
// address function start  regs crc-16 
// 01      03     00 00    00 03 05 CB 
//------------------------------------------------------------------------
// Answer
//--------------
// address function #bytes   value1 value2 value3 crc-16 
// 01      03        06      00 0F  00 0F  00 0F  B1 49
//------------------------------------------------------------------------
namespace DownloadTool
{
	/// <summary>
	/// Owns at most one live transport at a time, either sp or tcp. Reads and writes pick the
	/// transport by which object is non-null, while frame building and reply checks follow OverTcp,
	/// so both must agree. Several methods report their outcome as text in modbusStatus as well as
	/// through their return value.
	/// </summary>
	public class modbus
	{
        /// <summary>
        /// Text outcome of the last operation. Callers set it to "" right before Write, and Write
        /// only sets it when sending throws, so a non-empty value after Write is how the write
        /// methods detect a failed send.
        /// </summary>
        public string modbusStatus;
        public bool waitResponse;
        public bool terminated;
        public bool isData;
		/// <summary>
		/// Serial transport; OpenTcp closes it and sets it to null, so it is non-null only while
		/// serial is the chosen link.
		/// </summary>
		public SerialPort sp = null;
        /// <summary>
        /// Backing field for OverTcp; WriteMultipleRegisters and WriteMultipleRegistersWithAnswer
        /// read it directly instead of through the property.
        /// </summary>
        bool overTcp = false;
        /// <summary>
        /// Selecting TCP also sets the static dx to 9, which is the 7-byte MBAP header plus the
        /// function and byte-count bytes. Selecting RTU sets it to 3, which is address, function
        /// and byte count. dx is therefore the index of the first data byte in a read reply.
        /// Because dx is static, the last assignment on any instance decides how Arr2Short and
        /// Arr2Bytes parse.
        /// </summary>
        public bool OverTcp
        {
            get { return overTcp; }
            set { overTcp = value; 
				if (value == true) 
					dx = 9; else dx = 3; 
			}
        }

        /// <summary>
        /// Taken by ReadRegisters, ReadRegistersBroadcast, WriteSingleRegister and WriteCoil for
        /// the whole request/reply exchange, so those four cannot interleave frames with each other
        /// on the shared link.
        /// </summary>
        private Object mb_Lock = new Object();
        //Для тайминга  получения ответа - важно для модбас PROG
        Stopwatch sw = new Stopwatch();
		/// <summary>
		/// Opens or reuses the serial port. An existing TCP client is closed first. If the port is
		/// already open, its settings are left untouched and the method returns true with an empty
		/// status. OverTcp is not changed here.
		/// </summary>
		public bool Open(string portName, int baudRate, int databits, Parity parity, StopBits stopBits)
        {

            // Close() tests sp before tcp, so here, with sp not yet created, it closes the socket.
            // The reference is then dropped so that Read and Write fall through to the serial
            // branch.
            if (tcp != null)
            {
                Close();
                tcp = null;
            }
			if (sp==null)  sp = new SerialPort();
			// Set the port's settings

			if (sp.IsOpen == false)
			{
				sp.PortName = portName;
				sp.BaudRate = baudRate;
				sp.DataBits = databits;
				sp.Parity = parity;
				sp.StopBits = stopBits;
				// This timeout bounds every blocking SerialPort.Read. waitSlaveAnswer and
				// GetResponse detect the end of a reply only by the timeout exception this
				// produces.
				sp.ReadTimeout = Config.Instance.ReadWriteTimeout;
                sp.WriteTimeout = 1000;
                try
				{
					// On failure the port object is kept but stays closed, so a later call retries
					// Open with the new settings.
					sp.Open();
                    Logger.toLog(sp.PortName + " port is open");
                }
				catch (Exception ex)
				{
					modbusStatus = "Error opening " + portName + ": " + ex.Message;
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
        /// <summary>
        /// Cached connect result that IsOpen reports for TCP. It is set only by OpenTcp and cleared
        /// only by Close, so it does not track a peer that drops the link later.
        /// </summary>
        bool tcpConnect = false;
        public TcpClient tcp = null;
        /// <summary>
        /// Connects a TCP client with a 2-second limit. Any existing serial port is closed first.
        /// Once tcpConnect is true, further calls return true without touching the socket. On any
        /// failure the client is closed and set to null, so the next call starts with a fresh
        /// TcpClient.
        /// </summary>
        public bool OpenTcp(string Addr, int port)
        {
            if (sp != null)
            {
                sp.Close();
                sp = null;
            }
            if (tcp == null)
            {
                tcp = new TcpClient();
                // ReceiveTimeout also serves as the polling limit in Read's TCP branch, which
                // throws "Read timeout" once it has elapsed without data.
                tcp.ReceiveTimeout = Config.Instance.ReadWriteTimeout;
                tcp.SendTimeout = Config.Instance.ReadWriteTimeout;
            }
            if (tcpConnect == false)
            {
                try
                {
                    IAsyncResult result = tcp.BeginConnect(Addr, port, null, null);

                    // Waits at most 2 seconds for BeginConnect. A timeout is turned into an
                    // exception so that it takes the same cleanup path as a refused connection.
                    bool succes = result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2));

                    if (!succes)
                    {
                        throw new Exception("Failed to connect.");
                    }
                    // Connected can still be false after the wait handle fires, and then the
                    // method returns false with the "open error" status instead of throwing.
                    tcpConnect = tcp.Connected;
                    if (tcpConnect) Logger.toLog(Addr + ":"+port.ToString()+" is open");
                }
                catch(Exception ex)
                {
                    modbusStatus = "Error opening " + Addr + ":" + port.ToString() + " " + ex.Message;
                    tcp.Close();
                    tcp = null;
                    return false;
                }

                if (tcpConnect)
                    modbusStatus = Addr + ":" + port.ToString() + " opened successfully";
                else
                    modbusStatus = Addr + ":"+port.ToString()+" open error";
                return tcpConnect;
            }
            else
                return true;
        }
        /// <summary>
        /// Shuts down whichever transport exists, with serial checked first; if sp is non-null, tcp
        /// is not examined. Serial returns false if the port was not open or Close threw. TCP
        /// ignores errors, clears tcpConnect and the client, and returns true. With neither object
        /// present it returns false.
        /// </summary>
        public bool Close()
		{
			if (sp != null)
			{
				if (sp.IsOpen)
				{
					try
					{
						sp.Close();
                        Logger.toLog("COM port is close");
                    }
					catch (Exception ex)
					{
						modbusStatus = "Error closing " + sp.PortName + ": " + ex.Message;
						return false;
					}

					modbusStatus = sp.PortName + " closed successfully";
					return true;
				}
				else
				{
					modbusStatus = sp.PortName + " is not open";
					return false;
				}
			}
            if (tcp!=null)
            {
                if (tcp != null)
                {
                    try
                    {
                        this.tcp.GetStream().Close();
                        this.tcp.Close();
                    }
                    catch
                    {
                    }
                    tcpConnect = false;
                    tcp = null;
                    return true;
                }
            }
			return false;
		}
        /// <summary>
        /// The answer depends on OverTcp, not on which object exists. For TCP it is the cached
        /// tcpConnect flag rather than a live check like IsTcpConnected.
        /// </summary>
        public bool IsOpen()
        {
            if (OverTcp) return tcpConnect;
            else
            if (sp != null)
                return sp.IsOpen;
            return false;
        }
        /// <summary>
        /// CRC-16 in the Modbus form: start value 0xFFFF, reflected polynomial 0xA001, processed
        /// one bit at a time. len is the full frame length including the two CRC slots, so only
        /// bytes 0..len-3 are hashed, and len below 3 hashes nothing and yields FF FF. For the
        /// request 01 03 00 00 00 03 in the example at the top, CRC[0]=0x05 and CRC[1]=0xCB, and
        /// the low byte is sent first.
        /// </summary>
        public static void GetCRC(byte[] message, int len, ref byte[] CRC)
		{
			//Function		: GetCRC
			//Purpose		: Performs 16 bit CRC calculation on buffer.  Remebmer to
			//				: clear response buffer before use
			//Parameters	: message = message bytes to build GetCRC from
			//				: len = length of response buffer
			//Produces		: CRC bytes
			//------------------------------------------------------------------------

			ushort l_16CRC = 0xFFFF;	//preload l_16CRC to FFFF initially
			// These two copies are written at the end but never read back; CRC is the only output.
			byte l_CRCHI = 0xFF;		// high order byte of CRC initialized
			byte l_CRCLO = 0xFF;		// low order byte of CRC initialized
			char l_CarryFlag;				// calculation temp
			int l_Loop;					// calculation look

			for (int l_Idx = 0; l_Idx < len - 2; l_Idx++)
			{
				l_16CRC ^= message[l_Idx];
				for (l_Loop = 0; l_Loop < 8; l_Loop++)
				{
					// Each of the 8 steps shifts right once; when the bit shifted out was 1, the
					// polynomial is XORed in.
					l_CarryFlag = (char)(l_16CRC & 0x0001);
					l_16CRC >>= 1;
					if (l_CarryFlag == 1)
						l_16CRC ^= 0xA001;
				}
			}

			// high byte
			CRC[1] = l_CRCHI = (byte)((l_16CRC >> 8) & 0xFF);
			// low byte
			CRC[0] = l_CRCLO = (byte)(l_16CRC & 0xFF);
		}
        /// <summary>
        /// Transaction id for MBAP headers. It is incremented before use, so the first frame
        /// carries 1. When it reaches 65535 it restarts at 1, so 0 and 65535 are never sent.
        /// </summary>
        ushort tr_id = 0;
        /// <summary>
        /// Writes the 7-byte MBAP header into bytes 0..6, with the function code expected at index
        /// 7. len counts the bytes after the length field, meaning the unit id plus the PDU. A read
        /// request is 1 unit + 1 function + 2 start + 2 count = 6.
        /// </summary>
        private void CreateTcpHeader(ref byte[] message, byte addr, ushort len)
        {
            tr_id++;
            if (tr_id == 65535) tr_id = 1;
            // A new id per frame is what lets CheckTCPPacketNumber discard replies to earlier
            // requests.
            message[0] = (byte)(tr_id >> 8); message[1] = (byte) tr_id;   //Transaction Identifier — It is used for transaction pairing, the field is echoed by the server in responses.
            message[2] = (byte)0; message[3] = (byte)0;                 // Protocol Identifier — It is used for intra-system multiplexing. The value zero is used to indicate the Modbus protocol. 
            message[4] = (byte)(len >> 8); message[5] = (byte) len;     //Length — number of following bytes
            message[6] = (byte) addr;                                          //Unit Identifier — Used for intra system routing 
        }

        //BuildMessage
        private void BuildMessage(byte address, byte type, ushort start, ushort registers, ref byte[] message)
        {
            // Fills a function code plus two big-endian 16-bit fields. The second field is a
            // register count for reads and the value itself for function 05/06. The caller sizes
            // message: 12 bytes for TCP and 8 for RTU, or larger when payload bytes are already
            // placed after index 5.
            if (OverTcp)
            {
                CreateTcpHeader(ref message, address, 6);
                message[7] = (byte) type;
                message[8] = (byte) (start >> 8);
                message[9] = (byte) start;
                message[10] = (byte) (registers >> 8);
                message[11] = (byte) registers;
            }
            else
            {
                // The CRC covers all of message except its last two bytes. Any payload a caller
                // wrote beyond index 5 before this call is therefore included, which is why the
                // FC16 writers fill their data first.
                byte[] CRC = new byte[2];

                message[0] = address;
                message[1] = (byte)type;
                message[2] = (byte)(start >> 8);
                message[3] = (byte)start;
                message[4] = (byte)(registers >> 8);
                message[5] = (byte)registers;
                GetCRC(message, message.Length, ref CRC);
                message[message.Length - 2] = CRC[0];
                message[message.Length - 1] = CRC[1];
            }
        }
        /// <summary>
        /// Same layout as BuildMessage, followed by data[0..registers-1] big-endian, starting at
        /// index 12 for TCP or 6 for RTU. No byte-count byte is inserted. The MBAP length is 6 +
        /// 2*registers, for example 10 for two registers. message must already be sized for header,
        /// data and CRC.
        /// </summary>
        private void BuildMessage2(byte address, byte type, ushort start, ushort registers, ushort[] data, ref byte[] message)
        {
            if (OverTcp)
            {
                CreateTcpHeader(ref message, address, (ushort)(6 + registers * 2));
                message[7] = (byte)type;
                message[8] = (byte)(start >> 8);
                message[9] = (byte)start;
                message[10] = (byte)(registers >> 8);
                message[11] = (byte)registers;
                for (int i = 0; i < registers; i++)
                {
                    message[12 + i * 2] = (byte)(data[i] >> 8);
                    message[13 + i * 2] = (byte)data[i];
                }
            }
            else
            {
                byte[] CRC = new byte[2];

                message[0] = address;
                message[1] = (byte)type;
                message[2] = (byte)(start >> 8);
                message[3] = (byte)start;
                message[4] = (byte)(registers >> 8);
                message[5] = (byte)registers;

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
        /// A Modbus TCP frame carries no CRC, so with OverTcp the check passes for any input. For
        /// RTU, the first len-2 bytes are hashed and compared with bytes len-2 and len-1. For the
        /// 11-byte reply at the top, 9 bytes are hashed and compared with B1 49.
        /// </summary>
        public bool CheckResponse(byte[] response, int len)
		{
			byte[] CRC = new byte[2];

            if (OverTcp) return true;
            
            if (len < 3)
                return false;
			//Perform a basic CRC check:
			GetCRC(response, len, ref CRC);
			if ((CRC[0] == response[len - 2])&&(CRC[1] == response[len - 1]))
				return true; 
            else
				return false;
		}
        /// <summary>
        /// Reads one byte per readEx call until a read fails or times out, or until 256 bytes are
        /// stored. The end of a reply is therefore known only after a full read timeout. resp must
        /// hold at least 256 bytes. len is 0 when not even the first byte arrives.
        /// </summary>
        private void GetResponse(ref byte[] resp,out int len)
        {
            byte[] tmp = readEx();
            len = 0;
            
            if (tmp != null)
            {
                resp[0] = tmp[0];
                len++;
                while (true)
                {
                    tmp = readEx();
                    if (tmp == null)  break;
                    
                    resp[len] = tmp[0];
                    len++;
                    if (len >= 256)  break;
                }
                string msg = "";
                for (int i = 0; i < len; i++)
                    msg += resp[i].ToString("X2") + " ";
                Logger.toLog("<- " + msg);
            }
            else
                Logger.toLog("No response...");
        }

        //SendFc3
        public bool SendFc3(byte address, ushort start, ushort registers, ref short[] values)
		{

			// 8-byte RTU request, or 12 bytes for the MBAP header plus the same PDU.
			byte[] message = new byte[8+(this.OverTcp?4:0)];
			byte[] Response = new byte[256];
			
			if (IsOpen())
			{
                
                // Discards stale bytes in both serial buffers so that leftovers of an earlier
                // exchange are not read as this reply.
                if (sp != null)
                {
                    sp.DiscardOutBuffer();
                    sp.DiscardInBuffer();
                }
                BuildMessage(address, 0x03, start, registers, ref message);

                int tmp_len;
				try
				{
                    Write(message, 0, message.Length);

                    string msg = "-> ";
                    for (int i = 0; i < message.Length; i++)
                        msg += message[i].ToString("X2") + " ";
                    Logger.toLog(msg);
                    GetResponse(ref Response, out tmp_len);
                }
				catch (Exception err)
				{
					modbusStatus = "Error in read event: " + err.Message;
                    
					return false;
				}

				// For TCP this passes for any reply, so register values are taken from whatever
				// was received.
				if (CheckResponse(Response, tmp_len))
				{
					// The upper bound comes from the 256-byte buffer, not from tmp_len:
					// (256-3-2)/2 = 125 registers for RTU and (256-9-2)/2 = 122 for TCP. Register
					// i is read from Response[dx+2i] high and Response[dx+2i+1] low. values must
					// hold at least registers entries.
					for (int i = 0; i < registers && i < (Response.Length - dx - 2)/2; i++)
					{
						// Stored in a short, so raw values above 0x7FFF wrap negative; for example
						// 0xFFFF becomes -1.
						values[i] = Response[2 * i + dx];
						values[i] <<= 8; // shift the first byte from the start
						values[i] += Response[2 * i + dx + 1]; // add the low byte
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
        /// Single-byte read that returns null both when nothing was read and on any exception,
        /// including the read timeout. GetResponse uses that null as its end-of-reply signal.
        /// </summary>
        public byte[] readEx()
        {
            try
            {
                byte[] buf = new byte[1];

                if (Read(buf, 0, 1) == 1) return buf;
                return null;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Drains pending input one byte at a time. For serial, the read timeout is lowered to 100
        /// ms during the drain and restored afterwards. The loop stops when Read returns 0 or
        /// throws. For TCP, that happens after the client's ReceiveTimeout with no data.
        /// </summary>
        public void ClearInBuffer()
        {
            byte[] buf = new byte[1];
            // Default used only when there is no serial port, in which case it is never written
            // back.
            int tm = 1000;
            if (sp != null)
            {
                tm = sp.ReadTimeout;
                sp.ReadTimeout = 100;
            }
            try
            {
                while (Read(buf, 0, 1) > 0) ;
            }
            catch { };
            if (sp != null)
                sp.ReadTimeout = tm;
        }
        /// <summary>
        /// Hex dump with "-&gt;" for outgoing and "&lt;-" for incoming frames. It logs only when
        /// Config.Instance.useLog is set, unlike GetResponse and SendFc3, which log every frame.
        /// </summary>
        private void BufToLog(byte[] message,bool toSlave)
        {
            if (!Config.Instance.useLog) return;
            string msg = "";
            if (toSlave == false)   msg = "<- ";
            else    msg = "-> ";
            for (int i = 0; i < message.Length; i++)
                msg = string.Format("{0} {1:X2}", msg, message[i]);
            Logger.toLog( msg);
        }

        /// <summary>
        /// Sends on the socket when tcp exists, otherwise on the serial port. It then sleeps for
        /// the remaining estimated transmission time. Exceptions are not rethrown: they are logged
        /// and put into modbusStatus, which is the only way callers learn that the send failed.
        /// </summary>
        private void Write(byte[] buf, int offset, int len)
        {
            try
            {
                DateTime t1 = DateTime.Now;
                if (tcp != null)
                {
                    tcp.Client.Send(buf, offset, len,SocketFlags.None);
                }
                else
                if (sp != null)
                {
                    sp.Write(buf, offset, len);
                }
                // The measured duration of the send call is passed in so that SmartSleep2 only
                // waits the part of the wire time not already spent. The comparison skips pacing
                // if the clock moved backwards.
                DateTime t2 = DateTime.Now; if (t2 >= t1) SmartSleep2(len, (long)(t2 - t1).TotalMilliseconds);
            }
            catch (Exception err)
            {
                Logger.toLog("Write exception: {0}", err.Message);
                modbusStatus = "write error: " + err.Message;
            }
        }
        /// <summary>
        /// Live check of the socket. Poll with SelectRead returns true either when data is waiting
        /// or when the connection has ended. A 1-byte Peek that returns 0 separates the closed
        /// case. Any exception counts as disconnected.
        /// </summary>
        bool IsTcpConnected
        {
            get
            {
                // Detect if client disconnected
                try
                {
                    if (tcp != null && tcp.Client != null && tcp.Client.Connected)
                    {
                        /* pear to the documentation on Poll:
                         * When passing SelectMode.SelectRead as a parameter to the Poll method it will return 
                         * -either- true if Socket.Listen(Int32) has been called and a connection is pending;
                         * -or- true if data is available for reading; 
                         * -or- true if the connection has been closed, reset, or terminated; 
                         * otherwise, returns false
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

        public byte data1 = 0;
        /// <summary>
        /// Returns the number of bytes actually read, which may be less than len. For TCP it
        /// returns 0 if the peer is gone. Otherwise it checks DataAvailable every 10 ms and throws
        /// "Read timeout" once ReceiveTimeout milliseconds pass without data. For serial,
        /// SerialPort.Read blocks up to ReadTimeout and then throws. With no transport it returns
        /// 0.
        /// </summary>
        int Read(byte[] buf, int offset, int len)
        {
            if (tcp != null)
            {
                if (IsTcpConnected == false) return 0;
                NetworkStream NS = tcp.GetStream();
                DateTime t1 = DateTime.Now;
                while (true)
                {
                    if (NS.DataAvailable == true)
                        return NS.Read(buf, offset, len);
                    Thread.Sleep(10);
                    TimeSpan dt = DateTime.Now - t1;
                    if (dt.TotalMilliseconds >= tcp.ReceiveTimeout)
                    {
                        throw new Exception("Read timeout");
                    }
                }
            }
            else if (sp != null)
            {
                return sp.Read(buf, offset, len);
            }
            return 0;
        }
        /// <summary>
        /// Maps Modbus function codes 01-06, 0F and 10 to short labels; any other code gives
        /// "Unknown func=" with the code in hex.
        /// </summary>
        string funcToName(byte func)
        {
            switch (func)
            {
                case 0x01: return "Read Coils";
                case 0x02: return "Read DI";
                case 0x03: return "Read Holding";
                case 0x04: return "Read Input";
                case 0x05: return "Write Single Coil";
                case 0x06: return "Write Holding";
                case 0x0F: return "Write Multi Coils";
                case 0x10: return "Write Multi Holding";
                default: return "Unknown func=" + func.ToString("X2");
            }
       }
        //функция read 01 02 03 04
        public byte[] ReadRegisters(Registers func, byte slaveId, ushort register, ushort count)
        {
            // Reads coils, discrete inputs or registers and returns the raw reply. For RTU the
            // reply is cut to exactly dataBytes+5 bytes, or to 5 bytes for an exception that is
            // then reported as an empty array. It returns an empty array on no answer or no valid
            // frame, and null when an exception escapes. A TCP reply is returned whole once its
            // transaction id matches.
            lock (mb_Lock)
            {
                byte[] message = new byte[8 + (this.OverTcp ? 4 : 0)];

                // A count of 0 is sent as 1, so the request always asks for at least one item.
                if (count == 0) count = 1;
                // Coils and discrete inputs are packed 8 per byte, so 10 coils need (10+7)/8 = 2
                // bytes; registers take 2 bytes each, so 3 registers need 6.
                int dataBytes = (func == Registers.ReadCoils || func == Registers.ReadDI) ? (count + 7) / 8 : count * 2;

                BuildMessage(slaveId, (byte)func, register, count, ref message);

                try
                {
                    BufToLog(message, true);
                    modbusStatus = "";
                    Write(message, 0, message.Length);
                    while (true)
                    {
                        // An RTU reply is address + function + byte count + data + 2 CRC bytes =
                        // dataBytes+5; for 3 registers that is 11 bytes, as in the example at the
                        // top. For TCP the argument only affects pacing, because the length comes
                        // from the MBAP header.
                        byte[] buf = waitSlaveAnswer(dataBytes + 5);
                        if (buf != null)
                        {
                            BufToLog(buf, false);

                            if (OverTcp == false)
                            {
                                bool b = false;

                                // When at least 12 bytes arrived and the first 8 equal the request
                                // just sent, the port returned a copy of the request ahead of the
                                // reply, and those 8 bytes are removed.
                                if (buf.Length >= 8 + 4)
                                {
                                    bool ok = true;
                                    for (int k = 0; k < 8; k++)
                                        if (buf[k] != message[k]) ok = false;
                                    if (ok == true)
                                    {
                                        //bust 8 первых
                                        int cnt = buf.Length - 8;
                                        byte[] buf2 = new byte[cnt];
                                        for (int k = 0; k < cnt; k++)
                                            buf2[k] = buf[k + 8];
                                        buf = buf2;
                                    }
                                }

                                // Scans for a valid frame. At each position it first tries a
                                // normal reply: matching id and function, a CRC valid over rsz
                                // bytes, and a byte count equal to dataBytes. It then tries an
                                // exception reply: function|0x80, a CRC valid over 5 bytes, and an
                                // exception code of 1 to 4. If neither matches, the first byte is
                                // dropped and the scan repeats. For example, a stray 00 before 01
                                // 03 06 ... fails the id test once and then matches after one
                                // shift.
                                int rsz = dataBytes + 5;
                                while (true)
                                {
                                    if (buf[0] == slaveId)
                                    {
                                        if (buf[1] == (byte)func)
                                        {
                                            // If fewer than rsz bytes are present, b stays false
                                            // and only the exception-frame test can still succeed.
                                            if (buf.Length >= rsz)
                                                b = CheckResponse(buf, rsz);
                                        }

                                        if (b == true)
                                        {
                                            if (buf[2] == dataBytes)
                                            {
                                                // Trailing bytes after the frame are cut off so the
                                                // caller gets exactly rsz bytes.
                                                if (buf.Length > rsz)
                                                {
                                                    byte[] buf2 = new byte[rsz];
                                                    for (int k = 0; k < rsz; k++)
                                                        buf2[k] = buf[k];
                                                    buf = buf2;
                                                }
                                                break;
                                            }
                                            b = false;
                                        }
                                        // An exception reply is 5 bytes: id, function|0x80,
                                        // exception code and CRC, for example 01 83 02 followed by
                                        // 2 CRC bytes.
                                        if (buf[1] == ((byte)func | 0x80))
                                        {
                                            if (buf.Length >= 5)
                                                b = CheckResponse(buf, 5);
                                        }
                                        if (b == true)
                                        {
                                            if (buf[2] == 0x1 || buf[2] == 0x2 || buf[2] == 0x3 || buf[2] == 0x04)
                                            {
                                                if (buf.Length > 5)
                                                {
                                                    byte[] buf2 = new byte[5];
                                                    for (int k = 0; k < 5; k++)
                                                        buf2[k] = buf[k];
                                                    buf = buf2;
                                                }
                                                break;
                                            }
                                            b = false;
                                        }
                                    }
                                    // Shifting stops once 5 or fewer bytes are left, because no
                                    // valid frame can still start there; that case is reported as
                                    // a CRC error.
                                    if (buf.Length > 5)
                                    {
                                        int cnt = buf.Length - 1;
                                        byte[] buf2 = new byte[cnt];
                                        for (int k = 0; k < cnt; k++)
                                            buf2[k] = buf[k + 1];
                                        buf = buf2;
                                    }
                                    else
                                    {
                                        modbusStatus = "CRC Error";
                                        return new byte[0];
                                    }
                                }

                                // Only a trimmed exception frame is exactly 5 bytes with the high
                                // bit set, so this turns it into an empty result with the code in
                                // the status, for example "Slave device send error 02".
                                if (buf.Length == 5 && buf[1] == ((byte)func | 0x80))
                                {
                                    modbusStatus = "Slave device send error " + buf[2].ToString("x2");
                                    return new byte[0];
                                }
                            }
                            else
                            if (!CheckTCPPacketNumber(message, buf))
                            { //Answer from another query is bypassed.
                                continue;
                            }

                            modbusStatus = "Response is OK";
                            return buf;
                        }
                        // Reached only when waitSlaveAnswer returned null, meaning nothing at all
                        // was received.
                        break;
                    }
                    modbusStatus = "No answer";
                    return new byte[0];
                }
                catch (Exception err)
                {
                    modbusStatus = err.Message;
                    // null rather than an empty array lets callers tell a thrown exception apart
                    // from a missing or invalid reply.
                    return null;
                }
            }
         }
        /// <summary>
        /// Sends a read request without waiting for any reply. Write catches its own exceptions, so
        /// a failed send is visible in modbusStatus, while the returned flag only reflects
        /// exceptions from logging or framing.
        /// </summary>
        public bool ReadRegistersBroadcast(Registers func, byte slaveId, ushort register, ushort count)
        {
            lock (mb_Lock)
            {
                byte[] message = new byte[8 + (this.OverTcp ? 4 : 0)];

                if (count == 0) count = 1;

                BuildMessage(slaveId, (byte)func, register, count, ref message);

                try
                {
                    BufToLog(message, true);
                    modbusStatus = "";
                    Write(message, 0, message.Length);
                    return true;
                }
                catch (Exception err)
                {
                    modbusStatus = err.Message;
                    return false;
                }
            }
        }

        // Checks for TCP response packet is from the current query
        bool CheckTCPPacketNumber(byte[] request, byte[] answer)
        {
            // The first two bytes are the MBAP transaction id, which the server copies into its
            // reply.
            if (request == null || answer == null) return false;
            if (request.Length < 2 || answer.Length < 2) return false;

            return (request[0] == answer[0]) && (request[1] == answer[1]);
        }
        /// <summary>
        /// Waits CommandTimeout before another attempt, or 4 ms when that setting is 0 or less. The
        /// condition matches the retry loops' own condition, so no wait happens after the final
        /// failed attempt.
        /// </summary>
        void WaitCommandTimeout(int err)
        {
            if (err <= Config.Instance.RepeatCntOnError)
            {
                PreciseSleep(Config.Instance.CommandTimeout <= 0 ? 4 : Config.Instance.CommandTimeout);
            }
        }
        //fc $06 
        public int WriteSingleRegister(byte slaveId, ushort register,ushort data)
        {
            //---------------------
            long t = sw.ElapsedMilliseconds;
            // Pacing: t is the time since sw was restarted by waitSlaveAnswer after the last
            // reset, meaning since a reply was last received. The gap must reach
            // MinBlockTimeoutMs, plus 60 ms when the target is broadcast id 0. TCP waits twice the
            // gap minus t. For example, with 20 ms and t = 5, RTU waits 15 ms, TCP waits 35 ms and
            // RTU broadcast waits 75 ms.
            sw.Stop();
            sw.Reset();
            int minT = (slaveId > 0 ? Config.Instance.MinBlockTimeoutMs : Config.Instance.MinBlockTimeoutMs + 60);

            if (t < minT)
            {
                if (OverTcp) PreciseSleep((minT * 2) - t);
                else PreciseSleep(minT- t);
            }
            //----------------------

            lock (mb_Lock)
            {
                // Counts failed attempts, and it is also the return value. 0 means success on the
                // first try. A value above RepeatCntOnError means every attempt failed, because
                // that is when the loop stops.
                int err = 0;
                byte[] message = new byte[8 + (this.OverTcp ? 4 : 0)];

                // The value takes the count slot, which gives the FC06 frame id 06 reg-hi reg-lo
                // val-hi val-lo and then the CRC.
                BuildMessage(slaveId, (byte)0x06, register, data, ref message);
                do
                {
                    try
                    {
                        BufToLog(message, true);
                        modbusStatus = "";
                        Write(message, 0, message.Length);

                        // A send failure is counted and retried without the command timeout. For
                        // broadcast it ends at once with 1.
                        if (modbusStatus != "")
                        {
                            if (slaveId == 0) return 1;
                            err++;
                            continue;
                        }
                        // Slave id 0 is broadcast, which devices do not answer, so success is
                        // reported right after sending.
                        if (slaveId > 0)
                        { //no answer on broadcast mode
                            bool retry = false;
                            while (true)
                            {
                                // A normal FC06 reply echoes the 8-byte request, so 8 bytes are
                                // read before scanning.
                                byte[] buf = waitSlaveAnswer(8);
                                if (buf != null)
                                {
                                    BufToLog(buf, false);

                                    if (OverTcp == false)
                                    {
                                        bool b = false;
                                        while (true)
                                        {
                                            if (buf[0] == slaveId)
                                            {
                                                if (buf[1] == 0x06)
                                                {
                                                    if (buf.Length >= 8)
                                                        b = CheckResponse(buf, 8);
                                                }
                                                if (b == true)
                                                {
                                                    // The echoed register and value in bytes 2..5 must
                                                    // equal the request; otherwise this position is not
                                                    // accepted as the reply.
                                                    if (buf[2] == message[2] && buf[3] == message[3] &&
                                                        buf[4] == message[4] && buf[5] == message[5])
                                                    {
                                                        if (buf.Length > 8)
                                                        {
                                                            byte[] buf2 = new byte[8];
                                                            for (int k = 0; k < 8; k++)
                                                                buf2[k] = buf[k];
                                                            buf = buf2;
                                                        }
                                                        break;
                                                    }
                                                    b = false;
                                                }
                                                // 0x86 is function 06 with the exception bit 0x80
                                                // set.
                                                if (buf[1] == 0x86)
                                                {
                                                    if (buf.Length >= 5)
                                                        b = CheckResponse(buf, 5);
                                                }
                                                if (b == true)
                                                {
                                                    if (buf[2] == 0x1 || buf[2] == 0x2 || buf[2] == 0x3 ||
                                                        buf[2] == 0x04)
                                                    {
                                                        if (buf.Length > 5)
                                                        {
                                                            byte[] buf2 = new byte[5];
                                                            for (int k = 0; k < 5; k++)
                                                                buf2[k] = buf[k];
                                                            buf = buf2;
                                                        }
                                                        break;
                                                    }
                                                    b = false;
                                                }
                                            }
                                            // Same byte-shifting scan as in ReadRegisters. Here,
                                            // running out of bytes leaves b false, which leads to
                                            // a counted retry instead of an immediate return.
                                            if (buf.Length > 5)
                                            {
                                                int cnt = buf.Length - 1;
                                                byte[] buf2 = new byte[cnt];
                                                for (int k = 0; k < cnt; k++)
                                                    buf2[k] = buf[k + 1];
                                                buf = buf2;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        if (b == false)
                                        {
                                            modbusStatus = "CRC Error";
                                            err++;
                                            WaitCommandTimeout(err);
                                            retry = true;
                                            break;
                                        }
                                        // After the scan, a 5-byte frame with the high bit set in
                                        // its function code is an exception reply. It counts as a
                                        // failed attempt and triggers a retry.
                                        if (buf.Length == 5 && (buf[1] & 0x80) == 0x80)
                                        {
                                            modbusStatus = "Write error " + buf[2].ToString("X2");
                                            err++;
                                            WaitCommandTimeout(err);
                                            retry = true;
                                            break;
                                        }
                                    }
                                    else
                                    { //TCP
                                        // continue restarts the inner reading loop, not the retry
                                        // loop, so a stale reply costs no attempt.
                                        if (!CheckTCPPacketNumber(message, buf))
                                        { //Answer from another query is bypassed.
                                            continue;
                                        }
                                        // A TCP exception reply is 7 header bytes + function|0x80
                                        // + code = 9 bytes, with the code at index 8.
                                        if (buf.Length == 9 && (buf[7] & 0x80) == 0x80)
                                        {
                                            modbusStatus = "Write error " + buf[8].ToString("X2");
                                            err++;
                                            WaitCommandTimeout(err);
                                            retry = true;
                                            break;
                                        }
                                    }

                                    modbusStatus = "Write is OK";
                                    return err;
                                }
                                // waitSlaveAnswer returned null: nothing arrived.
                                break;
                            }
                            // retry is set when a failure was already counted inside the loop,
                            // which prevents counting the same attempt twice.
                            if (!retry)
                            {
                                modbusStatus = "No answer";
                                err++;
                                WaitCommandTimeout(err);
                            }
                        }
                        else
                        { //Broadcast write mode
                            modbusStatus = "Broadcast write is OK";
                            return err;
                        }
                    }
                    catch (Exception err_)
                    {
                        modbusStatus = err_.Message;
                        err++;
                        
                        if (slaveId > 0)
                        {
                            WaitCommandTimeout(err);
                        }
                        else
                        { //Broadcast write mode - NOT TRY AGAIN
                            // A broadcast is never repeated after an exception; the single failure
                            // is returned.
                            return err;
                        }
                    }
                } while (err <= Config.Instance.RepeatCntOnError);

                return err;
            }
        }
        //FC $16 Предавать всего регистров для записи; в Ответ предов сколько записали
        public int WriteMultipleRegisters(byte address, ushort start, ushort regCnt, ushort[] values, int answerLen)
        {
            //---------------------
            long t = sw.ElapsedMilliseconds;
            // Same pacing as WriteSingleRegister: a minimum gap since the last received reply, 60
            // ms longer for broadcast, and twice as long over TCP.
            sw.Stop();
            sw.Reset();
            int minT = (address > 0 ? Config.Instance.MinBlockTimeoutMs : Config.Instance.MinBlockTimeoutMs+60);

            if (t < minT)
            {
                if (OverTcp) PreciseSleep((minT*2) - t);
                else PreciseSleep(minT - t);
            }
            //----------------------
            int err = 0;
            // Writes regCnt registers with function 0x10 and returns the number of failed
            // attempts, using the same retry rules as WriteSingleRegister. When the link is not
            // open, nothing is sent and 1 is returned.
            if (IsOpen())
            {
                if (sp != null)
                {
                    sp.DiscardOutBuffer();
                    sp.DiscardInBuffer();
                }
                
                // TCP places the PDU 6 bytes later than RTU does: the function code is at index 7
                // instead of 1. Adding pos therefore moves every RTU index to its TCP position.
                int pos = overTcp ? 6 : 0;
                // RTU size is address 1 + function 1 + start 2 + count 2 + byte count 1 + data 2n
                // + CRC 2 = 9+2n. TCP replaces address and CRC with the 7-byte header, giving
                // 13+2n. Two registers give 13 or 17 bytes.
                byte[] message = new byte[(this.OverTcp ? 4 : 0) + 9 + 2 * regCnt];

                int tmp_len = 0;

                byte[] Response = new byte[256];
                // The byte count and data are written before BuildMessage so that its RTU CRC,
                // computed over the whole array, covers them. The byte count is cast to a byte, so
                // it only fits for up to 127 registers.
                message[6 + pos] = (byte)(regCnt * 2); //byte count
                for (int i=0; i < regCnt; i++)
                {
                    message[pos + 7 + 2 * i] = (byte)(values[i] >> 8);
                    message[pos + 8 + 2 * i] = (byte)(values[i]);
                }
                BuildMessage(address, 0x10, start, regCnt, ref message);
                // BuildMessage wrote the MBAP length 6 for a plain request. FC16 also carries the
                // byte count and data, so the length becomes 7+2n, for example 11 for two
                // registers.
                if (overTcp)
                {
                    ushort tl = (ushort)(7 + regCnt * 2);
                    message[4] = (byte)(tl >> 8);
                    message[5] = (byte) tl;
                }
              

                do
                { //Send message and wait for answer
                    try
                    {
                        BufToLog(message, true);
                        modbusStatus = "";
                        Write(message, 0, message.Length);

                        // Unlike WriteSingleRegister, a failed send is retried here even for
                        // broadcast.
                        if (modbusStatus != "") { err++; continue; }
                        if (address > 0)
                        {
                            bool retry = false;
                            while (true)
                            {
                                // answerLen is how many bytes to read before scanning; a normal
                                // RTU reply to FC16 is 8 bytes: id, 0x10, start, count and CRC.
                                byte[] buf = waitSlaveAnswer(answerLen);
                                if (buf != null)
                                {
                                    BufToLog(buf, false);

                                    if (OverTcp == false)
                                    {
                                        bool b = false;
                                        while (true)
                                        {
                                            if (buf[0] == address)
                                            {
                                                if (buf[1] == (byte)0x10)
                                                {
                                                    if (buf.Length >= 8)
                                                        b = CheckResponse(buf, 8);
                                                }
                                                if (b == true)
                                                {
                                                    // The reply must repeat the start address and
                                                    // register count from request bytes 2..5.
                                                    if (buf[2] == message[2] && buf[3] == message[3] &&
                                                        buf[4] == message[4] && buf[5] == message[5])
                                                    {
                                                        //bust 8 первых
                                                        if (buf.Length > 8)
                                                        {
                                                            byte[] buf2 = new byte[8];
                                                            for (int k = 0; k < 8; k++)
                                                                buf2[k] = buf[k];
                                                            buf = buf2;
                                                        }
                                                        break;
                                                    }
                                                    b = false;
                                                }
                                                // 0x90 is function 0x10 with the exception bit 0x80
                                                // set.
                                                if (buf[1] == 0x90)
                                                {
                                                    if (buf.Length >= 5)
                                                        b = CheckResponse(buf, 5);
                                                }
                                                if (b == true)
                                                {
                                                    if (buf[2] == 0x1 || buf[2] == 0x2 || buf[2] == 0x3 ||
                                                        buf[2] == 0x04)
                                                    {
                                                        if (buf.Length > 5)
                                                        {
                                                            byte[] buf2 = new byte[5];
                                                            for (int k = 0; k < 5; k++)
                                                                buf2[k] = buf[k];
                                                            buf = buf2;
                                                        }
                                                        break;
                                                    }
                                                    b = false;
                                                }
                                            }
                                            if (buf.Length > 5)
                                            {
                                                int cnt = buf.Length - 1;
                                                byte[] buf2 = new byte[cnt];
                                                for (int k = 0; k < cnt; k++)
                                                    buf2[k] = buf[k + 1];
                                                buf = buf2;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        if (b == false)
                                        {
                                            modbusStatus = "CRC Error";
                                            err++;
                                            WaitCommandTimeout(err);
                                            retry = true;
                                            break;
                                        }
                                        if (buf.Length == 5 && (buf[1] & 0x80) == 0x80)
                                        {
                                            modbusStatus = "Write error " + buf[2].ToString("X2");
                                            err++;
                                            WaitCommandTimeout(err);
                                            retry = true;
                                            break;
                                        }
                                    }
                                    else
                                    {//TCP
                                        if (!CheckTCPPacketNumber(message, buf))
                                        { //Answer from another query is bypassed.
                                            continue;
                                        }
                                        if (buf.Length == 9 && (buf[7] & 0x80) == 0x80)
                                        {
                                            modbusStatus = "Write error " + buf[8].ToString("X2");
                                            err++;
                                            WaitCommandTimeout(err);
                                            retry = true;
                                            break;
                                        }
                                    }

                                    modbusStatus = "MultiWrite is OK";
                                    return err;
                                }
                                break;
                            }

                            if (!retry)
                            {
                                modbusStatus = "No answer";
                                err++;
                                WaitCommandTimeout(err);
                            }
                        }
                        else
                        { //Broadcast write mode
                            modbusStatus = "Broadcast multiwrite is OK";
                            return err;
                        }
                    }
                    catch (Exception err_)
                    {
                        modbusStatus = "Error in write event: " + err_.Message;
                        err++;
                        if (address > 0)
                        {
                            WaitCommandTimeout(err);
                        }
                        else
                        { //Broadcast write mode
                            return err;
                        }
                    }

                } while (err <= Config.Instance.RepeatCntOnError);
                return err;
            }
            else
            {
                // The status text says serial port even when TCP is selected. The return value is
                // 1, because no attempt was made.
                modbusStatus = "Serial port not open";
                
                return err+1;
            }
        }

        //FC $16 Предавать всего регистров для записи; в Ответ предов сколько записали
        public int WriteMultipleRegistersWithAnswer(byte address, ushort start, ushort regCnt, ushort[] values, int answerLen,ref byte[] answer)
        {
            //---------------------
            long t = sw.ElapsedMilliseconds;
            // Pacing as in WriteMultipleRegisters, but without the extra 60 ms for broadcast.
            sw.Stop();
            sw.Reset();
            if (t < Config.Instance.MinBlockTimeoutMs)
            {
                if (OverTcp) PreciseSleep((Config.Instance.MinBlockTimeoutMs * 2) - t);
                else PreciseSleep(Config.Instance.MinBlockTimeoutMs - t);
            }
            //----------------------
            int err = 0;
            // Same exchange as WriteMultipleRegisters, with the reply also handed back through
            // answer. On success answer holds the reply trimmed to 8 bytes, or 5 for an exception
            // frame. After the final failed attempt it holds the last frame read, or null when
            // nothing arrived.
            if (IsOpen())
            {
                if (sp != null)
                {
                    sp.DiscardOutBuffer();
                    sp.DiscardInBuffer();
                }

                int pos = overTcp ? 6 : 0;
                byte[] message = new byte[(this.OverTcp ? 4 : 0) + 9 + 2 * regCnt];

                int tmp_len = 0;

                byte[] Response = new byte[256];
                message[6 + pos] = (byte)(regCnt * 2); //byte count
                for (int i = 0; i < regCnt; i++)
                {
                    message[pos + 7 + 2 * i] = (byte)(values[i] >> 8);
                    message[pos + 8 + 2 * i] = (byte)(values[i]);
                }
                BuildMessage(address, 0x10, start, regCnt, ref message);
                if (overTcp)
                {
                    ushort tl = (ushort)(7 + regCnt * 2);
                    message[4] = (byte)(tl >> 8);
                    message[5] = (byte)tl;
                }


                do
                { //Send message and wait for answer
                    try
                    {
                        BufToLog(message, true);
                        modbusStatus = "";
                        Write(message, 0, message.Length);
                        if (modbusStatus != "") { err++; continue; }
                        if (address > 0)
                        {
                            bool retry = false;
                            while (true)
                            {
                                // answer is overwritten by every read, including stale TCP replies
                                // that are then skipped.
                                answer = waitSlaveAnswer(answerLen);

                                if (answer != null)
                                {
                                    BufToLog(answer, false);
                                    if (OverTcp == false)
                                    {
                                        bool b = false;
                                        while (true)
                                        {
                                            if (answer[0] == address)
                                            {
                                                if (answer[1] == (byte)0x10)
                                                {
                                                    if (answer.Length >= 8)
                                                        b = CheckResponse(answer, 8);
                                                }
                                                if (b == true)
                                                {
                                                    if (answer[2] == message[2] && answer[3] == message[3] &&
                                                        answer[4] == message[4] && answer[5] == message[5])
                                                    {
                                                        //bust 8 первых
                                                        if (answer.Length > 8)
                                                        {
                                                            byte[] buf2 = new byte[8];
                                                            for (int k = 0; k < 8; k++)
                                                                buf2[k] = answer[k];
                                                            answer = buf2;
                                                        }
                                                        break;
                                                    }
                                                    b = false;
                                                }
                                                if (answer[1] == 0x90)
                                                {
                                                    if (answer.Length >= 5)
                                                        b = CheckResponse(answer, 5);
                                                }
                                                if (b == true)
                                                {
                                                    if (answer[2] == 0x1 || answer[2] == 0x2 || answer[2] == 0x3 ||
                                                        answer[2] == 0x04)
                                                    {
                                                        if (answer.Length > 5)
                                                        {
                                                            byte[] buf2 = new byte[5];
                                                            for (int k = 0; k < 5; k++)
                                                                buf2[k] = answer[k];
                                                            answer = buf2;
                                                        }
                                                        break;
                                                    }
                                                    b = false;
                                                }
                                            }
                                            // The byte-by-byte shift replaces answer with shorter
                                            // arrays, so the caller sees the shifted copy and not
                                            // the received bytes.
                                            if (answer.Length > 5)
                                            {
                                                int cnt = answer.Length - 1;
                                                byte[] buf2 = new byte[cnt];
                                                for (int k = 0; k < cnt; k++)
                                                    buf2[k] = answer[k + 1];
                                                answer = buf2;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        if (b == false)
                                        {
                                            modbusStatus = "CRC Error";
                                            err++;
                                            WaitCommandTimeout(err);
                                            retry = true;
                                            break;
                                        }
                                        if (answer.Length == 5 && (answer[1] & 0x80) == 0x80)
                                        {
                                            modbusStatus = "Write error " + answer[2].ToString("X2");
                                            err++;
                                            WaitCommandTimeout(err);
                                            retry = true;
                                            break;
                                        }
                                    }
                                    else
                                    {//TCP
                                        if (!CheckTCPPacketNumber(message, answer))
                                        { //Answer from another query is bypassed.
                                            continue;
                                        }
                                        if (answer.Length == 9 && (answer[7] & 0x80) == 0x80)
                                        {
                                            modbusStatus = "Write error " + answer[8].ToString("X2");
                                            err++;
                                            WaitCommandTimeout(err);
                                            retry = true;
                                            break;
                                        }
                                    }

                                    modbusStatus = "MultiWrite is OK";
                                    return err;
                                }
                                break;
                            }

                            if (!retry)
                            {
                                modbusStatus = "No answer";
                                err++;
                                WaitCommandTimeout(err);
                            }
                        }
                        else
                        { //Broadcast write mode
                            modbusStatus = "Broadcast multiwrite is OK";
                            return err;
                        }
                    }
                    catch (Exception err_)
                    {
                        modbusStatus = "Error in write event: " + err_.Message;
                        err++;
                        if (address > 0)
                        {
                            WaitCommandTimeout(err);
                        }
                        else
                        { //Broadcast write mode
                            return err;
                        }
                    }

                } while (err <= Config.Instance.RepeatCntOnError);
                return err;
            }
            else
            {
                modbusStatus = "Serial port not open";

                return err + 1;
            }
        }

        void SmartSleep(int bytesCount)
        {
        }
        /// <summary>
        /// Estimates the wire time as 11 bits per byte: t = 11000*bytes/baud ms, for example
        /// 11000*8/9600 = 9 ms for an 8-byte frame. The time the send already took is subtracted.
        /// If a multi-byte block would still end before MinBlockTimeoutMs, the sleep becomes the
        /// whole MinBlockTimeoutMs rather than the difference. With 20 ms, 1 ms passed and 8 ms
        /// remaining, that gives a 20 ms sleep. Any exception, such as a zero baud rate, is logged
        /// and no sleep happens.
        /// </summary>
        void SmartSleep2(int bytesCount,long timePassed)
        {
            try
            {
                // TCP uses a configured rate from Config.Instance.baudIP, because a socket has no
                // baud rate of its own.
                int baud = OverTcp ? Config.Instance.baudIP : sp.BaudRate;
                long t = 11000L * bytesCount / baud;
       
                long dt = 0;
                if (t > timePassed) dt = t - timePassed; else dt = 0;
                if (bytesCount > 1 && timePassed + dt < Config.Instance.MinBlockTimeoutMs) dt = Config.Instance.MinBlockTimeoutMs;
                PreciseSleep(dt);
            }
            catch (Exception ex)
            {
                Logger.toLog("SmartSleep exception: "+ex.Message);
            }
        }
        
        /// <summary>
        /// Shared by every instance and thread through PreciseSleep.
        /// </summary>
        static Stopwatch _sw = null;
        /// <summary>
        /// Busy-waits on the stopwatch for ms milliseconds, keeping the calling thread running for
        /// the whole wait. 0 returns immediately, and a negative value ends at once because the
        /// loop condition fails at the start.
        /// </summary>
        public static void PreciseSleep(long ms)
        {
            if (ms==0) return;
            if (_sw == null)
                _sw = new System.Diagnostics.Stopwatch();
            else
                _sw.Stop();
            _sw.Start();
            while (_sw.ElapsedMilliseconds < ms)
            {
            }
            _sw.Stop();
            _sw.Reset();
        }  
        /// <summary>
        /// Sends function 05 and returns the raw reply: an empty array on no answer or CRC
        /// mismatch, null on an exception. Over TCP the CRC test passes for any reply, and the
        /// reply is returned without a transaction id check.
        /// </summary>
        public byte[] WriteCoil(byte slaveId, ushort register,bool isON)
        {
            lock (mb_Lock)
            {
                byte[] message = new byte[8 + (this.OverTcp ? 4 : 0)];
                ushort state;
                // Function 05 encodes on as 0xFF00 and off as 0x0000 in the value field.
                if (isON)   state = 0xFF00;
                else        state = 0;
                BuildMessage(slaveId, (byte)0x05, register, state, ref message);

                try
                {
                    BufToLog(message, true);
                    modbusStatus = "";
                    Write(message, 0, message.Length);
                    // Gives the device 10 ms before reading starts. waitSlaveAnswer(0) then reads
                    // until a timeout, so the call lasts at least one read timeout.
                    Thread.Sleep(10);
                    byte[] buf = waitSlaveAnswer(0);
                    if (buf != null)
                    {
                        BufToLog(buf, false);
                        // The CRC is checked against the last two of all bytes received, so
                        // trailing noise makes the check fail.
                        if (CheckResponse(buf, buf.Length) == false)
                        {
                            modbusStatus = "CRC Error";
                            return new byte[0];
                        }
                        modbusStatus = "Write is OK";
                        return buf;
                    }
                    modbusStatus = "No answer";
                    return new byte[0];
                }
                catch (Exception err)
                {
                    modbusStatus = err.Message;
                    return null;
                }
            }
        }

        //Wait until port has data then get it
        private byte[] waitSlaveAnswer(int needcnt)
        {
            // Collects one reply into a new array and returns null when nothing was read or the
            // link is not open. For RTU with needcnt > 0, it reads until needcnt bytes have
            // arrived. With needcnt = 0 it reads one byte at a time until the buffer is full or a
            // read throws. Every exception is swallowed, so a timeout just ends the reply with the
            // bytes read so far.
            if (IsOpen() == false)
            {
                modbusStatus = "Port is not open";
                return null;
            }
            int bcnt = 0;
            byte[] readBuffer = new byte[4096];
            byte[] rd1 = new byte[1];
            try
            {
                if (OverTcp == true)
                {
                    // TCP first waits for the pacing time. It then reads the 6 bytes up to the
                    // length field, and then as many bytes as the length's low byte says. A
                    // 3-register FC03 reply has length 9 (unit + function + count + 6 data bytes),
                    // so 15 bytes in total.
                    SmartSleep2(needcnt, 0);
                    bcnt += Read(readBuffer, 0, 6);
                    bcnt += Read(readBuffer, 6, readBuffer[5]);
                }
                else
                {
                    if (needcnt > 0)
                    {
                        bcnt += Read(readBuffer, 0, needcnt);
                        // The first Read may return fewer bytes than requested, so the rest is
                        // fetched one byte at a time, each stored at the next free index.
                        while (bcnt < needcnt)
                        {
                            bcnt += Read(rd1, 0, 1);
                            readBuffer[bcnt - 1] = rd1[0];
                        }
                    }
                    else
                    {
                        while (bcnt < readBuffer.Length)
                        {
                            if (sp.BytesToRead < 0)
                            {
                                SmartSleep2(1, 0);
                                if (sp.BytesToRead < 0)
                                {
                                    break;
                                }
                            } 
                            bcnt += Read(rd1, 0, 1);
                            readBuffer[bcnt - 1] = rd1[0];
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Stop followed by Start resumes the stopwatch without zeroing it; only the write
            // methods' Reset zeroes it. Their pacing is therefore measured from the first reply
            // received after the previous write began.
            sw.Stop();sw.Start();
            if (bcnt <= 0) return null;
            byte[] dbytes = new byte[bcnt];

            Array.Copy(readBuffer, dbytes, bcnt);

            return dbytes;
        }

        /// <summary>
        /// Unlocked read of holding registers (0x03) or, when rType is 4, input registers (0x04). A
        /// count of 0 is sent as 1. It reads until timeout and returns the raw reply: an empty
        /// array on no answer, bad CRC or RTU exception, and null on an exception.
        /// </summary>
        public byte[] sendRequest(byte slaveId, ushort register, ushort count, int rType)
        {
            byte[] message = new byte[8 + (this.OverTcp ? 4 : 0)];
            byte regType = 0x03;
            if (rType == 4) regType = 0x4;
            if (count == 0) count = 1;
            BuildMessage(slaveId, regType, register, count, ref message);

            try
            {
                BufToLog(message, true);
                modbusStatus = "";
                Write(message, 0, message.Length);
                Thread.Sleep(10);
                byte[] buf = waitSlaveAnswer(0);
                if (buf != null)
                {
                    BufToLog(buf, false);
                    if (CheckResponse(buf, buf.Length) == false)
                    {
                        modbusStatus = "CRC Error";
                        return new byte[0];
                    }

                    if (OverTcp == false)
                    {
                        // An RTU exception reply is 5 bytes with function|0x80, for example 0x84
                        // for rType 4. It has already passed the CRC check above.
                        if (buf.Length == 5 && buf[1] == (regType | 0x80))
                        {
                            modbusStatus = "Slave device send error " + buf[2].ToString("x2");
                            return new byte[0];
                        }
                    }

                    modbusStatus = "Response is OK";
                    return buf;
                }
                modbusStatus = "No answer";
                return new byte[0];
            }
            catch (Exception err)
            {
                modbusStatus = err.Message;
                return null;
            }
        }
        /// <summary>
        /// Single unlocked function 06 attempt with no pacing or retries. It returns the raw reply
        /// or an empty array, with the same CRC and exception checks as sendRequest.
        /// </summary>
        public byte[] writeRequest6(byte slaveId, ushort register, ushort data)
        {
            byte[] message = new byte[8 + (this.OverTcp ? 4 : 0)];
            BuildMessage(slaveId, 0x06, register, data, ref message);

            try
            {
                BufToLog(message, true);
                modbusStatus = "";
                Write(message, 0, message.Length);
                Thread.Sleep(10);
                byte[] buf = waitSlaveAnswer(0);
                if (buf != null)
                {
                    BufToLog(buf, false);
                    if (CheckResponse(buf, buf.Length) == false)
                    {
                        modbusStatus = "CRC Error";
                        return new byte[0];
                    }
                    if (OverTcp == false)
                    {
                        if (buf.Length == 5 && buf[1] == (0x06 | 0x80))
                        {
                            modbusStatus = "Slave device send error " + buf[2].ToString("x2");
                            return new byte[0];
                        }
                    }

                    modbusStatus = "Write is OK";
                    return buf;
                }
                modbusStatus = "No answer";
                return new byte[0];
            }
            catch (Exception err)
            {
                modbusStatus = err.Message;
                return null;
            }
        }


        /// <summary>
        /// Reads a big-endian 16-bit value at byte offset start within the data area of a read
        /// reply, counted from dx. For RTU, with reply 01 03 06 00 0F ..., start 0 gives 0x000F,
        /// and start 2 gives the next register. It returns 0 when the array ends before both bytes.
        /// </summary>
        static public ushort Arr2Short(byte[] arr, int start)
        {
            if (arr.Length <=(start + dx + 1)) return 0;
            return (ushort)((arr[start + dx] << 8) + arr[start + dx + 1]);
        }
        /// <summary>
        /// Starts at the RTU offset 3; the OverTcp setter switches it to 9 and back.
        /// </summary>
        static internal int dx = 3;
        /// <summary>
        /// Copies a read reply's data area, starting at dx, and swaps each pair of bytes. The 2 CRC
        /// bytes are left out for RTU. For example, RTU 01 03 04 12 34 56 78 followed by 2 CRC
        /// bytes gives 34 12 78 56. An array of dx+1 bytes or fewer gives an empty result.
        /// </summary>
        static public byte[] Arr2Bytes(byte[] arr,bool isTcp)
        {
            if (arr.Length <= (dx + 1)) return new byte[0];
            byte[] ret = new byte[arr.Length-dx- (isTcp?0:2)];
            
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i+1] = arr[i + dx]; 
                ret[i] = arr[i + dx+1];
                // Together with the loop increment, this advances i by 2 per pass, one register at
                // a time.
                i++;
            }
            return ret;
        }
        /// <summary>
        /// Big-endian 16-bit value at an absolute offset; unlike Arr2Short, dx is not added.
        /// </summary>
        static public UInt16 ToUShort(byte[] arr, int start)
        {
            return (UInt16)((arr[start] << 8) + arr[start + 1]);
        }
        /// <summary>
        /// Reverses 4 big-endian bytes so that BitConverter, on a little-endian machine, yields the
        /// big-endian value: 00 01 02 03 gives 0x00010203.
        /// </summary>
        static public UInt32 ToUInt(byte[] arr, int start)
        {
            byte[] bytes = new byte[4];
            bytes[0] = arr[start + 3];
            bytes[1] = arr[start + 2];
            bytes[2] = arr[start + 1];
            bytes[3] = arr[start];
            return BitConverter.ToUInt32(bytes, 0);
        }
    }
}

// Stand-in for a Leonis room display device (the device itself is not rebuilt): a Modbus TCP slave on
// 127.0.0.1 that lets the configurator write, read and erase a configuration and an icon set.
// It stores what it is sent and returns what it stored.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DeviceStandIn
{
    public class LeonisStandIn
    {
        public const ushort HardwareId = 2621;
        public const ushort FirmwareVersion = 47;
        public const ushort SoftwareVersion = 1;
        const ushort Password = 0x10AD;
        const ushort Mailbox = 0xFF72;
        const ushort BootloaderReg = 0xFFFF;
        const ushort RebootPassword = 0xB11D;

        public readonly ushort[] Holding = new ushort[65536];
        public byte[] Image = new byte[0];
        public bool BootloaderMode;
        public readonly byte UnitId;

        readonly TcpListener listener;
        readonly object sync = new object();

        public LeonisStandIn(int port, byte unitId)
        {
            UnitId = unitId;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream s = client.GetStream())
            {
                byte[] head = new byte[7];
                while (ReadAll(s, head, 7))
                {
                    byte[] pdu = new byte[((head[4] << 8) | head[5]) - 1];
                    if (!ReadAll(s, pdu, pdu.Length))
                        return;
                    if (head[6] != UnitId && head[6] != 0)
                        continue;
                    byte[] answer;
                    lock (sync)
                        answer = Handle(pdu);
                    if (head[6] == 0)
                        continue;
                    byte[] reply = new byte[7 + answer.Length];
                    Array.Copy(head, reply, 4);
                    reply[4] = (byte)((answer.Length + 1) >> 8);
                    reply[5] = (byte)(answer.Length + 1);
                    reply[6] = head[6];
                    Array.Copy(answer, 0, reply, 7, answer.Length);
                    s.Write(reply, 0, reply.Length);
                }
            }
        }

        static bool ReadAll(NetworkStream s, byte[] buf, int len)
        {
            int got = 0;
            try
            {
                while (got < len)
                {
                    int n = s.Read(buf, got, len - got);
                    if (n <= 0)
                        return false;
                    got += n;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        static ushort Word(byte[] b, int i)
        {
            return (ushort)((b[i] << 8) | b[i + 1]);
        }

        byte[] Handle(byte[] pdu)
        {
            byte fc = pdu[0];
            ushort start = Word(pdu, 1);
            ushort count = Word(pdu, 3);
            switch (fc)
            {
                case 3:
                case 4:
                    // Any quantity is read here; a Modbus slave answers exception code 3 to a read
                    // of fewer than 1 or more than 125 registers, and here a count above 127
                    // overflows the byte count.
                    byte[] answer = new byte[2 + count * 2];
                    answer[0] = fc;
                    answer[1] = (byte)(count * 2);
                    for (int i = 0; i < count; i++)
                    {
                        ushort v = fc == 4 ? Input((ushort)(start + i)) : Read((ushort)(start + i));
                        answer[2 + i * 2] = (byte)(v >> 8);
                        answer[3 + i * 2] = (byte)v;
                    }
                    return answer;
                case 6:
                    if (start == BootloaderReg && count == RebootPassword)
                        BootloaderMode = true;
                    else
                        Holding[start] = count;
                    return (byte[])pdu.Clone();
                case 16:
                    // The byte count in pdu[5] is not checked; a Modbus slave answers exception
                    // code 3 when it differs from twice the quantity.
                    ushort[] values = new ushort[count];
                    for (int i = 0; i < count; i++)
                        values[i] = Word(pdu, 6 + i * 2);
                    Array.Copy(values, 0, Holding, start, count);
                    if (start == Mailbox && !Command(values))
                        return new byte[] { 0x90, 4 };
                    return new byte[] { 16, pdu[1], pdu[2], pdu[3], pdu[4] };
                default:
                    return new byte[] { (byte)(fc | 0x80), 1 };
            }
        }

        ushort Input(ushort reg)
        {
            switch (reg)
            {
                case 1000: return HardwareId;
                case 1001: return FirmwareVersion;
                case 1002: return SoftwareVersion;
                default: return 0;
            }
        }

        ushort Read(ushort reg)
        {
            if (reg == BootloaderReg)
                return BootloaderMode ? (ushort)0x7FFF : (ushort)0;
            return Holding[reg];
        }

        /// <summary>Bootloader mailbox: [op, len, hwid, mem, offLo, offHi, data..., password]</summary>
        bool Command(ushort[] cmd)
        {
            if (cmd.Length < 5 || cmd[cmd.Length - 1] != Password || cmd[2] != HardwareId)
                return false;
            int offset = cmd.Length > 6 ? cmd[4] | (cmd[5] << 16) : 0;
            switch (cmd[0])
            {
                case 1:
                    Image = new byte[offset];
                    return true;
                case 2:
                    for (int i = 6; i < cmd.Length - 1; i++, offset += 2)
                    {
                        if (offset + 2 > Image.Length)
                            Array.Resize(ref Image, offset + 2);
                        Image[offset] = (byte)cmd[i];
                        Image[offset + 1] = (byte)(cmd[i] >> 8);
                    }
                    return true;
                case 0:
                    return offset <= Image.Length && cmd[6] == Crc16(Image, offset);
                case 3:
                    Array.Clear(Holding, 300, 4480 - 300 + 1);
                    return true;
                case 4:
                    for (int i = 6; i < cmd.Length - 1; i++, offset += 2)
                    {
                        byte lo = offset < Image.Length ? Image[offset] : (byte)0;
                        byte hi = offset + 1 < Image.Length ? Image[offset + 1] : (byte)0;
                        Holding[Mailbox + i] = (ushort)(lo | (hi << 8));
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Modbus CRC16 of the first len bytes</summary>
        public static ushort Crc16(byte[] data, int len)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc ^= data[i];
                for (int b = 0; b < 8; b++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        /// <summary>DeviceStandIn PORT [UNIT]: serves until Enter is pressed</summary>
        static void Main(string[] args)
        {
            LeonisStandIn device = new LeonisStandIn(args.Length > 0 ? int.Parse(args[0]) : 502, args.Length > 1 ? byte.Parse(args[1]) : (byte)1);
            device.Start();
            Console.WriteLine("Leonis stand-in on 127.0.0.1:{0}, unit {1}; Enter stops it", device.Port, device.UnitId);
            Console.ReadLine();
            device.Stop();
        }
    }
}

/*
 * Holds program settings as public instance fields with defaults; Instance creates and loads them
 * on first access. Load reads the file line by line, splits each line at the first '=', and
 * assigns the value to the public field of that name through its TypeConverter using invariant
 * culture. Save writes every public instance field back the same way, so a new public field
 * becomes a stored setting without further code.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace DownloadTool
{
    /// <summary>
    /// Program settings, kept between runs in a plain "name=value" file
    /// </summary>
    public class Config
    {
        public static readonly string FileName = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LeonisConfigurator", "DownloadTool.ini");

        private static Config _instance = null;

        public static Config Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Config();
                    // Load runs after the field initializers, so any setting missing from the file
                    // keeps its default.
                    _instance.Load();
                }
                return _instance;
            }
        }

        // connection
        public bool isTcp = false;
        public bool broadcast = false;
        public string ComName = "COM1";
        public int baudid = 5;
        public int databits = 3;
        public int parity = 0;
        public int stopbits = 0;
        public int baudIP = 115200;
        public string IpAddr = "127.0.0.1";
        public int IpPort = 502;
        public byte slaveId = 1;

        // protocol timing
        public int ReadWriteTimeout = 500;
        public int CommandTimeout = 4;
        public int MinBlockTimeoutMs = 10;
        public int RepeatCntOnError = 3;
        public int BootloaderTimeoutSec = 10;
        public double EraseInternalTimeout = 3;
        public double EraseExternalTimeout = 10;

        // device
        public ushort HardwareId = MainVar._hardwareIdLeonis;
        public ushort NeededSoftwareIdLeonis = MainVar._neededSoftwareIdLeonis;
        public ushort NeededSoftwareIdLeonisTouchScreen = MainVar._neededSoftwareIdLeonisTouchScreen;
        public ushort FileSystemVers = 1;
        public int DeviceTheme = 0;
        public bool StoreSlaveAddressInDeviceConfig = true;
        public bool StoreThemeInDeviceConfig = true;

        // program
        public bool useLog = false;
        public string ActiveLanguage = "en";
        public string ImgDir = "";
        public string BinDir = "";
        public float FontCoeff = 1f;
        public Size wSizeSF = Size.Empty;
        public Point wPointSF = new Point(-1, -1);

        public void Load()
        {
            if (!File.Exists(FileName))
                return;
            foreach (string line in File.ReadAllLines(FileName))
            {
                int eq = line.IndexOf('=');
                // eq > 0 skips lines without '=' and lines that start with it. Unknown names give
                // null and are skipped: "IpPort=502" sets IpPort, while "Foo=1" is ignored.
                FieldInfo fi = eq > 0 ? GetType().GetField(line.Substring(0, eq)) : null;
                if (fi == null)
                    continue;
                try
                {
                    // A value the converter cannot parse is logged, and the field keeps its
                    // earlier value. Logger.toLog reads Config.Instance, which is already assigned
                    // during this first Load, so useLog holds whatever has been read so far.
                    fi.SetValue(this, TypeDescriptor.GetConverter(fi.FieldType).ConvertFromInvariantString(line.Substring(eq + 1)));
                }
                catch (Exception ex)
                {
                    Logger.toLog("Setting {0}: {1}", fi.Name, ex.Message);
                }
            }
        }

        public void Save()
        {
            // The folder under ApplicationData may not exist on the first save; CreateDirectory
            // does nothing if it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            using (StreamWriter f = new StreamWriter(FileName, false))
            {
                // Values are written with the same invariant conversion that Load parses them
                // with, so a save followed by a load gives back the same values.
                foreach (FieldInfo fi in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    f.WriteLine(fi.Name + "=" + TypeDescriptor.GetConverter(fi.FieldType).ConvertToInvariantString(fi.GetValue(this)));
            }
        }
    }
}

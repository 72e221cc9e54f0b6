/*
 * Models an emulated display device as a WinForms control: each instance is one screen with a
 * display panel, ten keys and a slider, and a static list shared by all instances holds the main
 * device first and auxiliary screens after it. WriteToFile saves device settings, user variables,
 * screens, suffixes and scheme as $-headed sections of name=value lines closed by a CRC line,
 * which CheckConfigProtection verifies before LoadFromFile rebuilds everything by reflection. In
 * emulation mode the mouse handlers and a timer turn key presses, holds and slider drags into
 * changes of MainVar.USER_VAR and refresh the bound elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Reflection;
using StdWinColorDlg;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Imaging;
using DownloadTool.Controls;

namespace DownloadTool
{
    [TypeConverter(typeof(PropNameTypeConverter))]
    public partial class Device2 : UserControl
    {
        /// <summary>
        /// Copied from MainVar once, when the type is first used; later changes to the MainVar
        /// values are not seen through these fields.
        /// </summary>
        public static ushort WR_StartReg = MainVar.DeviceRegStart;
        public static ushort WR_RegsCnt = MainVar.DeviceRegsCnt;
        static readonly object lockFlag = new object();
        /// <summary>
        /// Shared by every instance and exposed through Screens: index 0 is the main device and
        /// indices 1 and up are auxiliary screens, numbered by AddScreen and RemoveScreen.
        /// Device-wide actions such as UpdateAllScreens and SetTheme walk this list, whichever
        /// instance calls them.
        /// </summary>
        static readonly List<Device2> _screens = new List<Device2>();

        /// <summary>
        /// Key remembered on MouseDown so that MouseUp and the timer ticks, which carry no button
        /// of their own, can finish or repeat the action on the same key.
        /// </summary>
        private ViewButton EmulateMode_ViewButton;
        /// <summary>
        /// Plain wrapper over _selectedElement: the element click handler sets it to the clicked
        /// icon or text, and the panel, key and device handlers reset it to null.
        /// </summary>
        public ViewElement SelectedElement
        {
            get
            {
                return _selectedElement;
            }
            set
            {
                _selectedElement = value;
            }
        }
        /// <summary>
        /// Grid that MainDevice_Enter points at the main device; propertyGrid below shows whatever
        /// was last clicked or entered on this screen.
        /// </summary>
        public PropertyGrid propertyDev = null;
        public PropertyGrid propertyGrid = null;
        public bool IsMain = false;
        private ViewElement _selectedElement = null;
        public SchemePanel schemePanel = null;
        private bool _dayOrNight = true;
        private int _currentScreenIdx = 0;
        private Color _dayDisplayColor = Color.FromArgb(255, 255, 255);
        private Color _dayTextColor = Color.FromArgb(0, 0, 0);
        private Color _filledBarGraphColor = Color.FromArgb(0, 0, 0);
        private Color _emptyBarGraphColor = Color.FromArgb(255, 255, 255);
        private ushort _dayActiveBrightness = 80;
        private ushort _dayStandbyBrightness = 80;
        /// <summary>
        /// Per-variable flags and notes, where index 0 belongs to UserVar1. The constructor makes
        /// every variable read-only and unprotected; WriteToFile and LoadFromFile carry them as
        /// UserVarN.ReadOnly, UserVarN.Note and UserVarN.PassProtected lines.
        /// </summary>
        public bool[] UVReadOnly = new bool[MainVar.UserVarCnt];
        public string[] UVNotes = new string[MainVar.UserVarCnt];
        public bool[] UVPasswordProtection = new bool[MainVar.UserVarCnt];
        /// <summary>
        /// Whether the previous dimming call ran during auto-repeat, so that only the first repeat
        /// of a new hold reverses the dimming direction.
        /// </summary>
        bool oldAutoIncrState = false;

        /// <summary>
        /// The arrays are already sized by their initialisers; the loop only sets defaults, with
        /// the 1-based counter i writing index i - 1.
        /// </summary>
        public Device2()
        {
            InitializeComponent();
            for (int i = 1; i <= UVReadOnly.Length; i++)
            {
                UVReadOnly[i-1] = true;
                UVPasswordProtection[i - 1] = false;
            }
        }

        /// <summary>
        /// Replaces the captions set in InitializeComponent with localized resource strings; both
        /// context menus share the copy and paste captions.
        /// </summary>
        public void SetLang()
        {
            mnAddIcon.Text = Properties.Resources.mnAddIcon;
            mnAddText.Text = Properties.Resources.mnAddText;
            mnCopyScreen.Text = Properties.Resources.mnCopyScreen;
            mnPasteScreen.Text = Properties.Resources.mnPasteScreen;
            mnCopyScreen2.Text = Properties.Resources.mnCopyScreen;
            mnPasteScreen2.Text = Properties.Resources.mnPasteScreen;
        }

        /// <summary>
        /// Does nothing in design mode. Otherwise it tags each key and the slider from one of two
        /// fixed tables chosen by MainVar.DevType, registers the keys and slider with the display
        /// panel, takes day/night from the main device when one exists, and resets the device
        /// settings through SetDefault. A null pan leaves any schemePanel set by an earlier Init in
        /// place, as when the Load handler calls Init(null).
        /// </summary>
        public void Init(SchemePanel pan)
        {
            if (!MainForm.IsDesignMode)
            {
                SetLang();
                // Within each table the tags rise by a fixed step per key.
                // EmulateMode_ManageButton turns a tag back into a key index with (Tag -
                // MainVar.KeysStartReg) / MainVar.KeyRegsCnt, so each table has to agree with
                // those two values for its device type.
                if (MainVar.DevType == eDevType.Leonis)
                {
                    UserKey1L.Tag = 319;
                    UserKey2L.Tag = 324;
                    UserKey3L.Tag = 329;
                    UserKey4L.Tag = 334;
                    UserKey1R.Tag = 339;
                    UserKey2R.Tag = 344;
                    UserKey3R.Tag = 349;
                    UserKey4R.Tag = 354;
                    UserKeyPlus.Tag = 359;
                    UserKeyMinus.Tag = 364;
                    Slider.Tag = 369;
                }
                else
                {
                    UserKey1L.Tag = 522;
                    UserKey2L.Tag = 531;
                    UserKey3L.Tag = 540;
                    UserKey4L.Tag = 549;
                    UserKey1R.Tag = 558;
                    UserKey2R.Tag = 567;
                    UserKey3R.Tag = 576;
                    UserKey4R.Tag = 585;
                    UserKeyPlus.Tag = 594;
                    UserKeyMinus.Tag = 603;
                    Slider.Tag = 612;
                }
                // Order matters: LoadFromFile hands each $UserKey section to the next entry of
                // ListKeys, so key sections map to 1L to 4L, then 1R to 4R, then Plus and Minus.
                // Clearing first keeps a repeated Init from adding the keys twice.
                DisplayPanel.ListKeys.Clear();
                DisplayPanel.ListKeys.Add(UserKey1L);
                DisplayPanel.ListKeys.Add(UserKey2L);
                DisplayPanel.ListKeys.Add(UserKey3L);
                DisplayPanel.ListKeys.Add(UserKey4L);
                DisplayPanel.ListKeys.Add(UserKey1R);
                DisplayPanel.ListKeys.Add(UserKey2R);
                DisplayPanel.ListKeys.Add(UserKey3R);
                DisplayPanel.ListKeys.Add(UserKey4R);
                DisplayPanel.ListKeys.Add(UserKeyPlus);
                DisplayPanel.ListKeys.Add(UserKeyMinus);
                DisplayPanel.Slider = Slider;
                // A new screen takes over the day/night state of the main device; setting it also
                // repaints every screen through UpdateAllScreens.
                if (Screens.Count > 0)
                    DayOrNigth = Screens[0].DayOrNigth;
                if (pan != null)
                    schemePanel = pan;
                SetDefault();
            }
        }

        /// <summary>
        /// Runs Init without a scheme panel when the control loads, which also resets the device
        /// settings through SetDefault.
        /// </summary>
        private void Device2_Load(object sender, EventArgs e)
        {
            Init(null);
        }

        /// <summary>
        /// Applies the frame to every screen in the shared list, not just this one. Theme 1 selects
        /// the alternate frame with a bordered display panel and repaints both; any other value
        /// restores the default frame and a borderless panel without an explicit repaint.
        /// </summary>
        public void SetTheme(int theme)
        {
            foreach (Device2 d in Screens)
            {
                switch (theme)
                {
                    case 1:
                        if(d.BackgroundImage != Properties.Resources.MainFrameW)
                            d.BackgroundImage = Properties.Resources.MainFrameW;
                        d.DisplayPanel.BorderStyle = BorderStyle.FixedSingle;
                        d.Refresh();
                        d.DisplayPanel.Refresh();
                        break;
                    default:
                        if (d.BackgroundImage != Properties.Resources.MainFrame)
                            d.BackgroundImage = Properties.Resources.MainFrame;
                        d.DisplayPanel.BorderStyle = BorderStyle.None;
                        break;
                }
            }
        }
        /// <summary>
        /// Factory values for the device-wide settings. AutoIncrementTime and
        /// AutoIncrementStage2Time are milliseconds, as emulateModeTimer_Tick compares them with
        /// elapsed milliseconds: a held key starts repeating after 1.5 s and switches to tenfold
        /// steps after 6 s. The colors pass through the quantizing setters below.
        /// </summary>
        public void SetDefault()
        {
            AutoIncrementTime = 1500;
            AutoIncrementStage2Time = 6000;
            AutoIncrementSpeed = 1;
            DayBackColor = Color.FromArgb(255, 255, 255);
            DayTextColor = Color.FromArgb(0, 0, 0);
            DayActiveBrightness = 80;
            DayStandbyBrightness = 20;
            OffsetTemperature = 0;
            KeysMonoflopTime = 100;
            StartupPictureTime = 0;
            StandbyPictureTime = 0;
            StandbyTime = 5000;
            PassProtectedUserVarsAccessTimeout = 120;
            CO2CalibrationMode = eCO2CalibrationMode.CO2CalibrationMode_EAPv1AutoBaseline400ppmCorrectionWithDriftCompensation;
        }
        /// <summary>
        /// The setter repaints all screens even when the value does not change; UpdateAllScreens
        /// applies only the day colors.
        /// </summary>
        public bool DayOrNigth
        {
            get
            {
                return _dayOrNight;
            }
            set
            {
                _dayOrNight = value;
                UpdateAllScreens();
            }
        }
        /// <summary>
        /// Setting the index makes only that entry of the shared list visible and hides all others;
        /// an index outside the list hides every screen. The index itself is stored on this
        /// instance only.
        /// </summary>
        public int CurrentScreenIdx
        {
            get
            {
                return _currentScreenIdx;
            }
            set
            {
                _currentScreenIdx = value;
                if (!MainForm.IsDesignMode)
                {
                    for (int i = 0; i < _screens.Count; i++)
                    {
                        _screens[i].Visible = (i == _currentScreenIdx);
                    }
                }
            }
        }
        public DisplayPanel CurrentScreen
        {
            get
            {
                return DisplayPanel;
            }
        }

        /// <summary>
        /// Opens the element menu at the display panel's top-left corner, converting the panel
        /// location from its parent's coordinates to screen coordinates.
        /// </summary>
        public void ShowContexMenu()
        {
            Point p = DisplayPanel.Parent.PointToScreen(DisplayPanel.Location);
            contextMenu.Show(p);
        }
        public static List<Device2> Screens
        {
            get
            {
                return _screens;
            }
        }
        #region "Main device properties"

        /// <summary>
        /// Milliseconds a key must be held in emulation before auto-repeat starts. This and the
        /// other settings are saved and loaded under their property names, so renaming one makes
        /// existing files skip that value.
        /// </summary>
        [Category("Element")]
        [LDisplayName("pAutoIncrementTime")]
        [ReadOnly(false)]
        [LDescription("pDescrAutoIncrementTime")]
        public ushort AutoIncrementTime
        {
            get
            ;
            set;
        }
        /// <summary>
        /// Milliseconds of holding after which repeats switch to the fast stage, where Increment
        /// and Decrement keys move ten steps at a time; measured from the press, like
        /// AutoIncrementTime, not from the first repeat.
        /// </summary>
        public ushort AutoIncrementStage2Time
        {
            get
            ;
            set;
        }
        /// <summary>
        /// Minimum milliseconds between two repeats; the timer acts only on its own ticks, so a
        /// value shorter than the tick interval gives one repeat per tick.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pAutoIncrementPeriod")]
        [LDescription("pDescrAutoIncrementPeriod")]
        public ushort AutoIncrementSpeed
        {
            get
            ;
            set;
        }
        /// <summary>
        /// Stores colors reduced to what RGB565 can hold by clearing the low 3 bits of red and blue
        /// and the low 2 of green, so the grid shows what Color_to_RGB565 will save: (255, 129, 7)
        /// becomes (248, 128, 0). Pure white is kept exactly, since masking would turn it into
        /// (248, 252, 248). Alpha is dropped. Every screen is then repainted.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pBackColor")]
        [LDescription("pDescrBackColor")]
        [Editor(typeof(MyColorEditorStdWinColorDlg), typeof(UITypeEditor))]
        [TypeConverter(typeof(MyTypeConverterStdWinColorDlg))]
        public Color DayBackColor
        {
            get
            {
                return _dayDisplayColor;
            }
            set
            {
                if (value.R == 255 && value.G == 255 && value.B == 255)
                    _dayDisplayColor = value;
                else
                    _dayDisplayColor = Color.FromArgb(value.R & 0xf8, value.G & 0xfc, value.B & 0xf8);
                UpdateAllScreens();
            }
        }
        /// <summary>
        /// Same quantizing as DayBackColor; UpdateAllScreens pushes the result to every display
        /// panel and every text element on it.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pTextColor")]
        [LDescription("pDescrTextColor2")]
        [Editor(typeof(MyColorEditorStdWinColorDlg), typeof(UITypeEditor))]
        [TypeConverter(typeof(MyTypeConverterStdWinColorDlg))]
        public Color DayTextColor
        {
            get
            {
                return _dayTextColor;
            }
            set
            {
                if (value.R == 255 && value.G == 255 && value.B == 255)
                    _dayTextColor = value;
                else
                    _dayTextColor = Color.FromArgb(value.R & 0xf8, value.G & 0xfc, value.B & 0xf8);
                UpdateAllScreens();
            }
        }
        /// <summary>
        /// Same quantizing as DayBackColor; the setter repaints screens, but UpdateAllScreens does
        /// not itself apply this color anywhere.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pFilledBarGraphColor")]
        [LDescription("pDescrFilledBarGraphColor")]
        [Editor(typeof(MyColorEditorStdWinColorDlg), typeof(UITypeEditor))]
        [TypeConverter(typeof(MyTypeConverterStdWinColorDlg))]
        public Color FilledBarGraphColor
        {
            get
            {
                return _filledBarGraphColor;
            }
            set
            {
                if (value.R == 255 && value.G == 255 && value.B == 255)
                    _filledBarGraphColor = value;
                else
                    _filledBarGraphColor = Color.FromArgb(value.R & 0xf8, value.G & 0xfc, value.B & 0xf8);
                UpdateAllScreens();
            }
        }
        /// <summary>
        /// Same quantizing and repaint as FilledBarGraphColor; WriteToFile stores it through
        /// Color_to_RGB565 like the other colors.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pEmptyBarGraphColor")]
        [LDescription("pDescrEmptyBarGraphColor")]
        [Editor(typeof(MyColorEditorStdWinColorDlg), typeof(UITypeEditor))]
        [TypeConverter(typeof(MyTypeConverterStdWinColorDlg))]
        public Color EmptyBarGraphColor
        {
            get
            {
                return _emptyBarGraphColor;
            }
            set
            {
                if (value.R == 255 && value.G == 255 && value.B == 255)
                    _emptyBarGraphColor = value;
                else
                    _emptyBarGraphColor = Color.FromArgb(value.R & 0xf8, value.G & 0xfc, value.B & 0xf8);
                UpdateAllScreens();
            }
        }
        /// <summary>
        /// Clamped to 1..100: 0 is stored as 1 and 150 as 100.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDescription("pDescrActiveBrightness")]
        [LDisplayName("pActiveBrightness")]
        [DefaultValue(80)]
        public ushort DayActiveBrightness
        {
            get
            {
                return _dayActiveBrightness;
            }
            set
            {
                if (value > 100)
                    value = 100;
                if (value < 1)
                    value = 1;
                _dayActiveBrightness = value;
            }
        }
        public ushort NightActiveBrightness
        {
        get
        ;
        set;
        }
        /// <summary>
        /// Capped at 20 with no lower bound beyond 0, so 35 is stored as 20; SetDefault sets
        /// exactly the cap.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDescription("pDescrStandbyBrightness")]
        [LDisplayName("pStandbyBrightness")]
        [DefaultValue(20)]
        public ushort DayStandbyBrightness
        {
            get
            {
                return _dayStandbyBrightness;
            }
            set
            {
                if (value > 20)
                    value = 20;
                _dayStandbyBrightness = value;
            }
        }
        /// <summary>
        /// Written to the file as a decimal number and read back through Convert.ChangeType like
        /// the other numeric settings.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDescription("pDescrEngMenuPwd")]
        [LDisplayName("pEngMenuPwd")]
        public ushort EngineeringMenuPassword
        {
            get
            ;
            set;
        }
        public ushort NightStandbyBrightness
        {
        get
        ;
        set;
        }
        /// <summary>
        /// Signed, unlike the other settings, so a negative offset survives the decimal round trip
        /// through WriteToFile and Convert.ChangeType.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pOffsetTemp")]
        [LDescription("pDescrOffsetTemp")]
        public short OffsetTemperature
        {
            get
            ;
            set;
        }
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pKeysMonoflopTime")]
        [LDescription("pDescrKeysMonoflopTime")]
        public ushort KeysMonoflopTime
        {
        get
        ;
        set;
        }
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pStartupPictureTime")]
        [LDescription("pDescrStartupPictureTime")]
        public ushort StartupPictureTime
        {
            get
            ;
            set;
        }
        /// <summary>
        /// Picked in the grid through IconComboEditor but stored and saved as a plain number.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pStartupPictureID")]
        [Editor(typeof(IconComboEditor), typeof(UITypeEditor))]
        [LDescription("pDescrStartupPictureID")]
        public ushort StartupPictureID
        {
        get
        ;
        set;
        }
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pStandbyPictureTime")]
        [LDescription("pDescrStandbyPictureTime")]
        public ushort StandbyPictureTime
        {
        get
        ;
        set;
        }
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pStandbyPictureID")]
        [Editor(typeof(IconComboEditor), typeof(UITypeEditor))]
        [LDescription("pDescrStandbyPictureID")]
        public ushort StandbyPictureID
        {
        get
        ;
        set;
        }
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pStandbyTime")]
        [LDescription("pDescrStandbyTime")]
        public ushort StandbyTime
        {
            get
            ;
            set;
        }
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pPassProtectedUserVarsAccessTimeout")]
        [LDescription("pDescrPassProtectedUserVarsAccessTimeout")]
        public ushort PassProtectedUserVarsAccessTimeout
        {
        get
        ;
        set;
        }
        /// <summary>
        /// Written with the enum's ToString, i.e. the member name, and read back with Enum.Parse,
        /// which accepts that name.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pCO2CalibrationMode")]
        [LDescription("pCO2CalibrationModeDescr")]
        [TypeConverter(typeof(EnumTypeConverter))]
        public eCO2CalibrationMode CO2CalibrationMode
        {
        get
        ;
        set;
        }
        /// <summary>
        /// Derived from the shared list rather than stored: its count minus the main device, or 0
        /// when the list is empty. WriteToFile writes it and uses it as the last aux index;
        /// LoadFromFile finds no setter and skips that line, counting aux screens from their
        /// sections instead.
        /// </summary>
        [Category("Element")]
        [LDisplayName("pAuxScreenCount")]
        [LDescription("pDescrAuxScreenCount")]
        public ushort AuxScreenCount
        {
            get
            {
                if(_screens.Count==0)
                    return 0;
                else
                    return (ushort)(_screens.Count-1);
            }
        }
        
        /// <summary>
        /// UserVar1 to UserVar40 are reached by name through reflection: WriteToFile builds
        /// "UserVar" plus the index, and LoadFromFile parses the index back out of the name, so the
        /// names must follow that pattern for every index written.
        /// </summary>
        [Category("UserVar")]
        [ReadOnly(false)]
        [LDisplayName("pUserVar", " 1 (HR4)", "UserVar1")]
        [LDescription("pDescrUserVar", " 1")]
        public short UserVar1
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
        [LDisplayName("pUserVar", " 2 (HR5)", "UserVar2")]
        [LDescription("pDescrUserVar", " 2")]
        public short UserVar2
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
        [LDisplayName("pUserVar", " 3 (HR6)", "UserVar3")]
        [LDescription("pDescrUserVar", " 3")]
        public short UserVar3
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
        [LDisplayName("pUserVar", " 4 (HR7)", "UserVar4")]
        [LDescription("pDescrUserVar", " 4")]
        public short UserVar4
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
        [LDisplayName("pUserVar", " 5 (HR8)", "UserVar5")]
        [LDescription("pDescrUserVar", " 5")]
        public short UserVar5
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 6 (HR9)", "UserVar6")]
        [LDescription("pDescrUserVar", " 6")]
        public short UserVar6
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 7 (HR10)", "UserVar7")]
        [LDescription("pDescrUserVar", " 7")]
        public short UserVar7
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 8 (HR11)", "UserVar8")]
        [LDescription("pDescrUserVar", " 8")]
        public short UserVar8
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 9 (HR12)", "UserVar9")]
        [LDescription("pDescrUserVar", " 9")]
        public short UserVar9
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 10 (HR13)", "UserVar10")]
        [LDescription("pDescrUserVar", " 10")]
        public short UserVar10
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 11 (HR14)", "UserVar11")]
        [LDescription("pDescrUserVar", " 11")]
        public short UserVar11
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 12 (HR15)", "UserVar12")]
        [LDescription("pDescrUserVar", " 12")]
        public short UserVar12
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 13 (HR16)", "UserVar13")]
        [LDescription("pDescrUserVar", " 13")]
        public short UserVar13
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 14 (HR17)", "UserVar14")]
        [LDescription("pDescrUserVar", " 14")]
        public short UserVar14
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 15 (HR18)", "UserVar15")]
        [LDescription("pDescrUserVar", " 15")]
        public short UserVar15
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 16 (HR19)", "UserVar16")]
        [LDescription("pDescrUserVar", " 16")]
        public short UserVar16
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 17 (HR20)", "UserVar17")]
        [LDescription("pDescrUserVar", " 17")]
        public short UserVar17
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 18 (HR21)", "UserVar18")]
        [LDescription("pDescrUserVar", " 18")]
        public short UserVar18
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 19 (HR22)", "UserVar19")]
        [LDescription("pDescrUserVar", " 19")]
        public short UserVar19
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 20 (HR23)", "UserVar20")]
        [LDescription("pDescrUserVar", " 20")]
        public short UserVar20
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 21 (HR24)", "UserVar21")]
        [LDescription("pDescrUserVar", " 21")]
        public short UserVar21
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 22 (HR25)", "UserVar22")]
        [LDescription("pDescrUserVar", " 22")]
        public short UserVar22
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 23 (HR26)", "UserVar23")]
        [LDescription("pDescrUserVar", " 23")]
        public short UserVar23
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 24 (HR27)", "UserVar24")]
        [LDescription("pDescrUserVar", " 24")]
        public short UserVar24
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 25 (HR28)", "UserVar25")]
        [LDescription("pDescrUserVar", " 25")]
        public short UserVar25
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 26 (HR29)", "UserVar26")]
        [LDescription("pDescrUserVar", " 26")]
        public short UserVar26
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 27 (HR30)", "UserVar27")]
        [LDescription("pDescrUserVar", " 27")]
        public short UserVar27
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 28 (HR31)", "UserVar28")]
        [LDescription("pDescrUserVar", " 28")]
        public short UserVar28
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 29 (HR32)", "UserVar29")]
        [LDescription("pDescrUserVar", " 29")]
        public short UserVar29
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 30 (HR33)", "UserVar30")]
        [LDescription("pDescrUserVar", " 30")]
        public short UserVar30
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 31 (HR34)", "UserVar31")]
        [LDescription("pDescrUserVar", " 31")]
        public short UserVar31
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 32 (HR35)", "UserVar32")]
        [LDescription("pDescrUserVar", " 32")]
        public short UserVar32
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 33 (HR36)", "UserVar33")]
        [LDescription("pDescrUserVar", " 33")]
        public short UserVar33
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 34 (HR37)", "UserVar34")]
        [LDescription("pDescrUserVar", " 34")]
        public short UserVar34
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 35 (HR38)", "UserVar35")]
        [LDescription("pDescrUserVar", " 35")]
        public short UserVar35
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 36 (HR39)", "UserVar36")]
        [LDescription("pDescrUserVar", " 36")]
        public short UserVar36
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 37 (HR40)", "UserVar37")]
        [LDescription("pDescrUserVar", " 37")]
        public short UserVar37
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 38 (HR41)", "UserVar38")]
        [LDescription("pDescrUserVar", " 38")]
        public short UserVar38
        {
            get
            ;
            set;
        }
        [Category("UserVar")]
        [ReadOnly(false)]
[LDisplayName("pUserVar", " 39 (HR42)", "UserVar39")]
        [LDescription("pDescrUserVar", " 39")]
        public short UserVar39
        {
            get
            ;
            set;
        }
        /// <summary>
        /// Shown read-only in the grid, unlike 1 to 39, and described by its own resource keys;
        /// WriteToFile and LoadFromFile still save and restore it like the others.
        /// </summary>
        [Category("UserVar")]
        [ReadOnly(true)]
        [LDisplayName("pUserVar40")]
        [LDescription("pDescrUserVar40")]
        public short UserVar40
        {
            get
            ;
            set;
        }
        #endregion "Main device properties"
        /// <summary>
        /// Pushes this instance's day text and background colors to every screen's display panel
        /// and to every text element on it, and sets the border from Config.Instance.DeviceTheme,
        /// where 0 means no border. Night and bar graph colors are not applied here; in design mode
        /// nothing happens.
        /// </summary>
        public void UpdateAllScreens()
        {
            if (MainForm.IsDesignMode)
                return;
            foreach (Device2 d in _screens)
            {
                d.DisplayPanel.ForeColor = _dayTextColor;
                d.DisplayPanel.BackColor = _dayDisplayColor;
                d.DisplayPanel.BorderStyle = Config.Instance.DeviceTheme == 0 ? BorderStyle.None : BorderStyle.FixedSingle;

                foreach (ViewText vt in d.DisplayPanel.ListText)
                {
                    vt.ForeColor = _dayTextColor;
                    vt.BackColor = _dayDisplayColor;
                    vt.Invalidate();
                }
            }
        }
        /// <summary>
        /// Empties the shared list without touching the controls; the next AddScreen call then
        /// makes its screen the main device.
        /// </summary>
        public void ClearScreens()
        {
            _screens.Clear();
        }

        /// <summary>
        /// The first screen added becomes the main device: it gets the main names and screen number
        /// 0. Each later screen is numbered by its list position, so with the main device and two
        /// aux screens present the next one gets ScreenNumber 3 and a name ending in 3. All screens
        /// are then repainted with this instance's colors.
        /// </summary>
        public void AddScreen(Device2 screen)
        {
            _screens.Add(screen);
            if (_screens.Count == 1)
            {
                screen.Name = Properties.Resources.lMainDevice;
                screen.DisplayPanel.Name = Properties.Resources.tsMainScreen;
                screen.DisplayPanel.ScreenNumber = 0;
            }
            else
            {
                screen.DisplayPanel.Name = Properties.Resources.lAuxScreen + (_screens.Count - 1).ToString();
                screen.DisplayPanel.ScreenNumber = (ushort)(_screens.Count - 1);
            }
            UpdateAllScreens();
        }

        /// <summary>
        /// After removal, aux screens are renumbered from 1 so their numbers equal their list
        /// positions: removing A from [main, A, B] makes B screen 1. Index 0 is never renamed, so
        /// removing the main device leaves the next screen at index 0 with its aux name.
        /// </summary>
        public void RemoveScreen(Device2 screen)
        {
            if (_screens.Contains(screen))
                if (_screens.Remove(screen))
                {
                    for (int i = 1; i < _screens.Count; i++)
                    {
                        _screens[i].DisplayPanel.Name = Properties.Resources.lAuxScreen + i.ToString();
                        _screens[i].DisplayPanel.ScreenNumber = (ushort)i;
                    }
                }
        }

        static void UpdateVersion(ref string vers)
        {
            if (vers.Split(new char[] { '.' }).Length == 2)
                vers += ".0.0";
            else
                if (vers.Split(new char[] { '.' }).Length == 3)
                    vers += ".0";
        }

        // returns  0 if versions are equal
        // returns -1 if vMin > vProg
        // returns  1 if vProg > vMin
        static int CompareVersion(string vProg, string vMin)
        {
            // Both strings are padded before parsing; an unparsable string throws, which the catch
            // in CheckConfigProtection turns into a failed check.
            UpdateVersion(ref vProg);
            UpdateVersion(ref vMin);
            Version vm = new Version(vProg);
            Version vvm = new Version(vMin);
            return vm.CompareTo(vvm);
        }



        /// <summary>
        /// Writes the $Suffixes header, one key=value line per suffix whose value is not blank, and
        /// the *** line at which LoadSuffixes stops. A write error returns false instead of
        /// throwing.
        /// </summary>
        static bool WriteSuffixes(StreamWriter f)
        {
            try
            {
                f.WriteLine("$Suffixes");
                foreach (DictionaryEntry de in MainVar.UserSuffixs)
                {
                    if (de.Value.ToString().Trim() != "")
                        f.WriteLine("{0}={1}", de.Key, de.Value);
                }
                f.WriteLine("***");
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Called just after the $Suffixes header has been read. It clears MainVar.UserSuffixs and
        /// reads until *** or the end of the stream, so those lines never reach the caller's loop.
        /// Lines split at the first '=' only, so a value may contain '='; a line without '=' is
        /// skipped.
        /// </summary>
        static bool LoadSuffixes(StreamReader f)
        {
            try
            {
                MainVar.UserSuffixs.Clear();
                string cmd = "";
                do
                {
                    cmd = f.ReadLine();
                    if (cmd == "***" || cmd == null)
                        return true;
                    string[] ps = cmd.Split(new char[] { '=' }, 2);
                    if (ps.Length == 2)
                    {
                        MainVar.SetUserSuffix(ps[0], ps[1]);
                    }
                } while (cmd != "***");
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// With no scheme panel it returns true at once without reading, leaving the scheme lines
        /// to the caller's loop. Otherwise it clears the panel and reads blocks until *** or the
        /// end of the stream: a $ line names a block, the line after it picks one of five block
        /// classes by the value after '=', and the name=value lines that follow set that block's
        /// properties by reflection.
        /// </summary>
        static bool LoadScheme(StreamReader f, SchemePanel schemePanel)
        {
            if (schemePanel == null)
                return true;
            try
            {
                schemePanel.Clear();
                string cmd = "";
                BaseBlock lastBlock = null;
                do
                {
                    cmd = f.ReadLine();
                    if(cmd == "***" || cmd == null)
                        return true;
                    // Any $ line starts a block, the $Unit_ form included. The name is the rest of
                    // the line, and the next line is consumed for the kind without looking at its
                    // own name. An unknown kind leaves lastBlock null, so the block's property
                    // lines are ignored until the next $ line.
                    if (cmd.StartsWith("$Unit_") ||cmd.StartsWith("$"))
                    {
                        string name = cmd.Substring(1).Trim();
                        cmd = f.ReadLine();
                        string[] ps = cmd.Split(new char[] { '=' });
                        switch (ps[1])
                        {
                            case "1" :
                                lastBlock = new Block_InputRegulator();
                                lastBlock.Name = name; 
                                break;
                            case "2" :
                                lastBlock = new Block_OutputRegulator();
                                lastBlock.Name = name;
                                break;
                            case "3" :
                                lastBlock = new Block_TelectricValveRegulator();
                                lastBlock.Name = name;
                                break;
                            case "4" :
                                lastBlock = new Block_MathematicsRegulator();
                                lastBlock.Name = name;
                                break;
                            case "5" :
                                lastBlock = new Block_BooleanRegulator();
                                lastBlock.Name = name; 
                                break;
                            default :
                                lastBlock = null;
                                break;
                        }
                        if (lastBlock != null)
                        {
                            schemePanel.AddElement(lastBlock, false);
                        }
                    }
                    else
                    {
                        // Property lines split on every '=', so a value that contains '=' yields
                        // more than two parts and the line is dropped. Names missing from the
                        // block's type or without a setter are skipped.
                        string[] ps = cmd.Split(new char[] { '=' });
                        if (ps.Length == 2 && lastBlock != null)
                        {
                            string propName = ps[0].Trim();
                            string propVal = ps[1].Trim();
                            Type t = lastBlock.GetType();
                            PropertyInfo pi = t.GetProperty(propName);
                            if (pi != null && pi.CanWrite)
                            {
                                try
                                {
                                    // A user-variable value written as the unsigned 16-bit number
                                    // of User_Var_Not_Used maps straight to that member; FontSize
                                    // falls back to F8 when it does not parse; TextColor and
                                    // BackTextColor come from an 8-bit RGB232 value and other
                                    // colors from a 16-bit RGB565 value; the rest go through
                                    // Convert.ChangeType. A value that fails to convert is ignored
                                    // and loading goes on.
                                    if (pi.PropertyType == typeof(eUserVarId) && propVal == unchecked((UInt16)eUserVarId.User_Var_Not_Used).ToString())
                                        pi.SetValue(lastBlock, eUserVarId.User_Var_Not_Used, null);
                                    else if (pi.PropertyType.IsEnum)
                                    {
                                if (propName.Equals("FontSize"))
                                {
                                    try
                                    {
                                        pi.SetValue(lastBlock, Enum.Parse(pi.PropertyType, propVal), null);
                                    }
                                    catch
                                    {
                                        pi.SetValue(lastBlock, eFontSize.F8, null);
                                    }
                                }
                                else
                                    pi.SetValue(lastBlock, Enum.Parse(pi.PropertyType, propVal), null);
                                    }
                                    else
                                        if (pi.PropertyType == typeof(Color))
                                        {
                                            if (propName.Equals("TextColor") || propName.Equals("BackTextColor"))
                                                pi.SetValue(lastBlock, MainVar.RGB232_to_Color(byte.Parse(propVal)), null);
                                            else
                                                pi.SetValue(lastBlock, MainVar.RGB565_to_Color(ushort.Parse(propVal)), null);
                                        }
                                        else
                                            pi.SetValue(lastBlock, Convert.ChangeType(propVal, pi.PropertyType), null);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                    }
                } while (cmd != "***");
                return true;
            }
            catch
            {
                return false;
            }
        }

        //calculate CRC16 and save to yourFile.cfg
        static bool WriteConfigProtection(string fName)
        {
            try
            {
                // Reads back the finished file and appends one $CRC=decimal line computed over it,
                // so it must run only after the writer that produced the file has been closed. The
                // length argument is the file length plus two, the same form CheckConfigProtection
                // uses with the position of $CRC=, which equals this file length.
                byte[] fileContent = File.ReadAllBytes(fName);
                byte[] crc = new byte[2];
                modbus.GetCRC(fileContent, fileContent.Length + 2, ref crc);
                // The two CRC bytes are joined high byte first: crc[0] = 0x12 and crc[1] = 0x34
                // give 0x1234, written as 4660.
                ushort cs = (ushort)((crc[0] << 8) + crc[1]);

                using (StreamWriter writer = new StreamWriter(fName, true))
                {
                    // The explicit CRLF provides the \r that CheckConfigProtection looks for to
                    // find the end of the number.
                    writer.NewLine = "\r\n";
                    writer.WriteLine("$CRC={0}", cs);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the version from the "(ver x.y.z)" text of the first line. Files older than 1.0.14
        /// pass unchecked. Newer files pass when $NOCRC appears; otherwise the last $CRC= line
        /// supplies the stored value, which has to match a CRC recomputed over the bytes before it.
        /// A missing version or CRC line, or any exception such as an unreadable number, fails the
        /// check.
        /// </summary>
        static bool CheckConfigProtection(string fName)
        {
            try
            {
                using (StreamReader reader = new StreamReader(fName))
                {
                    // check version
                    string cmd = reader.ReadLine();
                    // s must be greater than 0, so "(ver " at the very start of the line is not
                    // accepted; in files from WriteToFile it follows the leading *** text.
                    int s = cmd.IndexOf("(ver ");
                    if (s > 0)
                    {
                        int e = cmd.IndexOf(')', s);
                        if (e > s)
                        {
                            // Keeps the text between "(ver " and ')': "*** ... (ver 1.2.3)" yields
                            // "1.2.3".
                            cmd = cmd.Substring(s + 5, e - s - 5);
                            if (CompareVersion(cmd, "1.0.14") >= 0)
                            {
                                // read file as binary data
                                byte[] binContent = File.ReadAllBytes(fName);
                                // direct search for $NOCRC
                                for (int i = binContent.Length - 5; i > 0; i--)
                                {
                                    if (binContent[i + 0] == '$' &&
                                        binContent[i + 1] == 'N' &&
                                        binContent[i + 2] == 'O' &&
                                        binContent[i + 3] == 'C' &&
                                        binContent[i + 4] == 'R' &&
                                        binContent[i + 5] == 'C')
                                    {
                                        //File has not CRC
                                        return true;
                                    }
                                }
                                // search reverse '$CRC=' string
                                string s_CRC = "";
                                int index=-1;
                                // Scans backwards, so the last $CRC= in the file is the one used;
                                // the loop stops above 0, so a match at the first byte is not
                                // found.
                                index = binContent.Length - 4;
                                for (; index > 0; index--)
                                {
                                    if (binContent[index + 0] == '$' && binContent[index + 1] == 'C' && binContent[index + 2] == 'R' && binContent[index + 3] == 'C' && binContent[index + 4] == '=')
                                    {
                                        s_CRC = Encoding.UTF8.GetString(binContent, index, binContent.Length - index);
                                        break;
                                    }
                                }
                                // Searching the decoded tail again puts s at 0. The number runs to
                                // the next \r, so a $CRC line with no \r after it leaves e at -1
                                // and the check fails; with no $CRC= at all s_CRC is empty and it
                                // fails too.
                                s = s_CRC.IndexOf("$CRC=");
                                if (s >= 0)
                                {
                                    e = s_CRC.IndexOf("\r", s);
                                    if (e > s)
                                    {
                                        // Substring from s + 1 gives "CRC=4660", and splitting at
                                        // '=' leaves the decimal number.
                                        string cs = s_CRC.Substring(s + 1, e - s - 1);
                                        string[] ps = cs.Split(new char[] { '=' });
                                        ushort value = ushort.Parse(ps[1]);
                                        #region "crc calc"
                                        byte[] crc = new byte[2];
                                        // First try: index + 2 as the length, the same argument
                                        // WriteConfigProtection passed with the file length, since
                                        // index is where the appended line begins.
                                        modbus.GetCRC(binContent, index + 2, ref crc);
                                        ushort calcValue = (ushort)((crc[0]<<8)+crc[1]);
                                        #endregion
                                        if (value != calcValue)
                                        {
                                            
                                            // Second try when the first does not match: the text
                                            // is re-read, encoded as ASCII and checked with the
                                            // position of the first $CRC= as the length. The third
                                            // try uses the raw bytes with index as the length,
                                            // without the +2. The file passes when the last
                                            // computed value matches the stored one.
                                            string text = File.ReadAllText(fName);
                                            s = text.IndexOf("$CRC=");
                                            if (s >= 0)
                                            {
                                                Byte[] bb = Encoding.ASCII.GetBytes(text);
                                                modbus.GetCRC(bb, s, ref crc);
                                                calcValue = (ushort)((crc[0] << 8) + crc[1]);
                                            }
                                            if (value != calcValue)
                                            {
                                                modbus.GetCRC(binContent, index, ref crc);
                                                calcValue = (ushort)((crc[0] << 8) + crc[1]);
                                            }
                                        }
                                        return (value == calcValue);
                                    }
                                }
                            }
                            else
                                return true;       // earlier versions have no CRC protection
                        }
                    }
                }
                // Reached when the first line carries no usable version text or the $CRC line
                // cannot be read: the check fails.
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Overwrites fName with the whole configuration: a header whose first line carries the
        /// version CheckConfigProtection reads, the $Main Device section, the user variables, each
        /// screen through DisplayPanel.WriteToStream, the suffixes and the scheme, then the CRC
        /// line. Settings come from this instance while screens come from the shared list. A
        /// failing part returns false and can leave a partial file behind.
        /// </summary>
        public bool WriteToFile(string fName, SchemePanel schemePanel)
        {
            try
            {
                using (StreamWriter f = new StreamWriter(fName, false))
                {
                    f.NewLine = "\r\n";
                    // ToString(3) gives three version parts such as 1.0.14, which UpdateVersion
                    // pads before comparing.
                    f.WriteLine("*** Leonis Configurator (ver " +
                        System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3) + ")");
                    // Lines starting with * are skipped by LoadFromFile, so the header and the
                    // section banners are read as comments.
                    f.WriteLine("*** Date Time :" + DateTime.Now.ToString());
                    f.WriteLine();
                    f.WriteLine("*****  Main Device  *****");
                    f.WriteLine("$Main Device");
                    f.WriteLine("AutoIncrementTime=" + AutoIncrementTime.ToString());
                    f.WriteLine("AutoIncrementStage2Time=" + AutoIncrementStage2Time.ToString());
                    f.WriteLine("AutoIncrementSpeed=" + AutoIncrementSpeed.ToString());
                    // Colors are saved as RGB565 numbers; because the setters quantize beforehand,
                    // the color read back equals the one shown in the grid.
                    f.WriteLine("DayBackColor=" + MainVar.Color_to_RGB565(DayBackColor).ToString());
                    f.WriteLine("FilledBarGraphColor=" + MainVar.Color_to_RGB565(FilledBarGraphColor).ToString());
                    f.WriteLine("DayTextColor=" + MainVar.Color_to_RGB565(DayTextColor).ToString());
                    f.WriteLine("EngineeringMenuPassword=" + EngineeringMenuPassword.ToString());
                    f.WriteLine("EmptyBarGraphColor=" + MainVar.Color_to_RGB565(EmptyBarGraphColor).ToString());
                    f.WriteLine("OffsetTemperature=" + OffsetTemperature.ToString());
                    f.WriteLine("KeysMonoflopTime=" + KeysMonoflopTime.ToString());
                    f.WriteLine("StartupPictureTime=" + StartupPictureTime.ToString());
                    f.WriteLine("StartupPictureID=" + StartupPictureID.ToString());
                    f.WriteLine("StandbyPictureTime=" + StandbyPictureTime.ToString());
                    f.WriteLine("StandbyPictureID=" + StandbyPictureID.ToString());
                    f.WriteLine("DayActiveBrightness=" + DayActiveBrightness.ToString());
                    f.WriteLine("DayStandbyBrightness=" + DayStandbyBrightness.ToString());
                    f.WriteLine("StandbyTime=" + StandbyTime.ToString());
                    f.WriteLine("AuxScreenCount=" + AuxScreenCount.ToString());
                    f.WriteLine("PassProtectedUserVarsAccessTimeout=" + PassProtectedUserVarsAccessTimeout.ToString());
                    // SlaveID and DeviceTheme go to the global Config, not to this device, and are
                    // written only when the matching Config switch is on; LoadFromFile applies
                    // them only under the same switches.
                    if (Config.Instance.StoreSlaveAddressInDeviceConfig)
                        f.WriteLine("SlaveID=" + Config.Instance.slaveId.ToString());
                    if (Config.Instance.StoreThemeInDeviceConfig)
                        f.WriteLine("DeviceTheme=" + Config.Instance.DeviceTheme.ToString());
                    // Written by member name, unlike the numeric settings above.
                    f.WriteLine("CO2CalibrationMode=" + CO2CalibrationMode.ToString());

                    // Each user variable gives a value line, a ReadOnly line, a Note line when a
                    // note is set, and a PassProtected line. The value is fetched from the
                    // UserVarN property by reflection; when that throws because no such property
                    // exists, an index above 40 ends the loop while one at 40 or below is skipped.
                    int i = 1;
                    while (i <= MainVar.UserVarCnt)
                    {
                        try
                        {
                            f.WriteLine("UserVar" + i.ToString() + "=" + ((short)GetType().GetProperty("UserVar" + i.ToString()).GetValue(this, null)).ToString());
                            f.WriteLine("UserVar" + i.ToString() + ".ReadOnly=" + UVReadOnly[i-1].ToString());
                            if (UVNotes[i - 1] != null)
                                f.WriteLine("UserVar" + i.ToString() + ".Note=" + UVNotes[i - 1]);
                            f.WriteLine("UserVar" + i.ToString() + ".PassProtected=" + UVPasswordProtection[i - 1].ToString());
                        }
                        catch
                        {
                            if (i > 40)
                            {
                                break;
                            }
                        }
                        i++;
                    }
                    {
                        // Screens go out in list order, the main screen first and then aux screens
                        // 1 to AuxScreenCount; LoadFromFile rebuilds aux screens in the order
                        // their sections appear. An empty list makes Screens[0] throw, and the
                        // method returns false.
                        if (Screens[0] != null)
                            if (!Screens[0].DisplayPanel.WriteToStream(f, "Main Screen"))
                                return false;
                        for (int j = 1; j <= AuxScreenCount; j++)
                        {
                            if (!Screens[j].DisplayPanel.WriteToStream(f, "Aux Screen #" + j.ToString()))
                                return false;
                        }
                        // LoadSuffixes and LoadScheme read until a *** line or the end of the
                        // file, so each of these blocks is consumed by its own loader.
                        if (!WriteSuffixes(f))
                            return false;
                        if (schemePanel != null)
                            if (!schemePanel.WriteToStream(f, "Scheme"))
                                return false;
                    }
                }
                // The CRC is appended only after the using block has closed the writer, so the
                // file on disk is complete when it is read back.
                if (!WriteConfigProtection(fName))
                    return false;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps old point sizes to enum indexes: "8" gives "0", "16" gives "3", and both "12" and
        /// "13" give "2"; any unlisted size falls back to "0".
        /// </summary>
        private string FontOldValToEnum(string fontSize)
        {
            switch (fontSize)
            {
                case "8": return "0";
                case "10": return "1";
                case "12": 
                case "13": return "2";
                case "16": return "3";
                case "20": return "4";
                case "24": return "5";
                case "32": return "6";
                default: return "0";
            }
        }

        /// <summary>
        /// Loads into the existing main device, Screens[0], and returns it, or returns null when
        /// the protection check fails or the read throws. Blank lines and lines starting with * are
        /// skipped, a $ line selects the object that the following name=value lines apply to, and
        /// those lines set properties by reflection. Aux screens are created anew for each section,
        /// so the shared list should hold only the main device when loading starts, or
        /// auxScreensCounter points at the wrong entry.
        /// </summary>
        public Device2 LoadFromFile(string fName, SchemePanel schemePanel)
        {
            Device2 loadDev=null;
            try
            {
                if (!CheckConfigProtection(fName))
                {
                    MsgBox.Show(this, Properties.Resources.mesErrorLoadCfg, Properties.Resources.wCfgProtErr, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
                using (StreamReader f = new StreamReader(fName))
                {
                    loadDev = Screens[0];
                    string cmd = "";
                    object currentObject=null;
                    int keyConter = 0;
                    int auxScreensCounter = 1;
                    DisplayPanel currentScreen=null;
                    do
                    {
                        cmd = f.ReadLine();
                        if (String.IsNullOrEmpty(cmd) || cmd.StartsWith("*"))
                            continue;
                        if (cmd.StartsWith("$"))
                        {
                            cmd = cmd.Substring(1);
                            // Both spellings of the main section are accepted; WriteToFile writes
                            // "Main Device".
                            if (cmd == "MainDevice" || cmd == "Main Device")
                            {
                                currentObject = loadDev;
                            }
                            else if (cmd.Contains("Screen") && cmd != "ScreenParams")
                            {
                                // Any section name containing "Screen" other than ScreenParams
                                // starts a screen: "Main Screen" reuses the main panel, and every
                                // other name, such as "Aux Screen #1", adds a new Device2 sharing
                                // the scheme panel and property grid, with the current theme
                                // applied. keyConter restarts so the next $UserKey sections map to
                                // this screen's keys in ListKeys order.
                                if (cmd == "Main Screen")
                                {
                                    currentScreen = Screens[0].DisplayPanel;
                                }
                                else
                                {
                                    Device2 auxDev = new Device2();
                                    auxDev.Init(schemePanel);
                                    auxDev.propertyGrid = propertyGrid;
                                    loadDev.AddScreen(auxDev);
                                    loadDev.SetTheme(Config.Instance.DeviceTheme);
                                    currentScreen = Screens[auxScreensCounter++].DisplayPanel;
                                }
                                keyConter = 0;
                            }
                            else if (cmd.StartsWith("UserKey") && currentScreen != null)
                                currentObject = currentScreen.ListKeys[keyConter++];
                            else if (cmd.StartsWith("Slider") && currentScreen != null)
                                currentObject = currentScreen.Slider;
                            else if (cmd.StartsWith("Icon_") && currentScreen != null)
                            {
                                // Icons and texts are built through CreateIcon and CreateText so
                                // they get the same click handlers as menu-added ones; LoadMode is
                                // set before their properties arrive, and the section name becomes
                                // the element name.
                                ViewIcon icon = CreateIcon();
                                icon.LoadMode = true;
                                icon.Name = cmd;
                                currentScreen.AddElement(icon);
                                currentObject = icon;
                            }
                            else if (cmd.StartsWith("Text_") && currentScreen != null)
                            {
                                ViewText viewText = CreateText();
                                viewText.LoadMode = true;
                                viewText.Name = cmd;
                                currentScreen.AddElement(viewText);
                                currentObject = viewText;
                            }
                            else if (cmd == "ScreenParams" && currentScreen != null)
                                currentObject = currentScreen;
                            else if (cmd == "Suffixes")
                            {
                                // Both loaders read from the same reader up to ***, consuming
                                // their lines before this loop resumes.
                                LoadSuffixes(f);
                            }
                            else if (cmd == "Scheme")
                            {
                                LoadScheme(f, schemePanel);
                            }
                                
                        }
                        else if (currentObject != null)
                        {
                            // Splits at the first '=' only, so values may contain '='.
                            string[] ps = cmd.Split(new char[] { '=' }, 2);
                            if (ps.Length != 2)
                                continue;
                            string propName = ps[0].Trim();
                            // The suffix is stripped so the base name, UserVar3 from
                            // UserVar3.ReadOnly, finds the property; the flag then sends the value
                            // to UVReadOnly, UVNotes or UVPasswordProtection instead of the
                            // property itself.
                            bool isRO = false;
                            if (propName.EndsWith(".ReadOnly"))
                            {
                                isRO = true;
                                propName = propName.Substring(0, propName.Length - 9);
                            }
                            bool isNote = false;
                            if (propName.EndsWith(".Note"))
                            {
                                isNote = true;
                                propName = propName.Substring(0, propName.Length - 5);
                            }
                            bool passProt = false;
                            if (propName.EndsWith(".PassProtected"))
                            {
                                passProt = true;
                                propName = propName.Substring(0, propName.Length - 14);
                            }
                            string propVal = ps[1].Trim();
                            // EndsWith matches these names in any section. The value goes to the
                            // global Config only when its store switch is on, and the main form is
                            // refreshed. These parses sit outside the per-line try, so an
                            // unparsable value ends up in the outer catch and the load returns
                            // null.
                            if (propName.EndsWith("SlaveID"))
                            {
                                if (Config.Instance.StoreSlaveAddressInDeviceConfig)
                                {
                                    Config.Instance.slaveId = (byte)Int32.Parse(propVal);
                                    MainForm.MainF.UpdateForm();
                                }
                            }
                            else
                                if (propName.EndsWith("DeviceTheme"))
                                {
                                    if (Config.Instance.StoreThemeInDeviceConfig)
                                    {
                                        Config.Instance.DeviceTheme = Int32.Parse(propVal);
                                        MainForm.MainF.UpdateForm();
                                    }
                                }
                                else
                                {
                                    // A name the current object's type does not have, or one
                                    // without a setter, is skipped; a name beginning with
                                    // Predefided_ is retried with the Predefined_ prefix in front
                                    // of the part after its 11 characters.
                                    PropertyInfo pi = currentObject.GetType().GetProperty(propName);
                                    if (pi == null && propName.StartsWith("Predefided_"))
                                        pi = currentObject.GetType().GetProperty("Predefined_" + propName.Substring(11));
                                    if (pi != null && pi.CanWrite)
                                    {
                                        try
                                        {
                                            // For flag lines the index comes from the digits after
                                            // "UserVar", so UserVar12.ReadOnly writes
                                            // UVReadOnly[11]; the read-only flag is also pushed
                                            // into the property's descriptor so the grid shows it.
                                            // These branches cast to Device2, so outside the Main
                                            // Device section the cast gives null and the inner
                                            // catch drops the line.
                                            if (isRO)
                                            {
                                                int ind = Int32.Parse(propName.Substring("UserVar".Length));
                                                (currentObject as Device2).UVReadOnly[ind - 1] = bool.Parse(propVal);
                                                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(currentObject.GetType())[propName];
                                                MainVar.SetReadOnly(descriptor, bool.Parse(propVal));
                                            }
                                            else
                                                if (passProt)
                                                {
                                                    int ind = Int32.Parse(propName.Substring("UserVar".Length));
                                                    (currentObject as Device2).UVPasswordProtection[ind - 1] = bool.Parse(propVal);
                                                }
                                                else
                                                    if (isNote)
                                                    {
                                                        int ind = Int32.Parse(propName.Substring("UserVar".Length));
                                                        (currentObject as Device2).UVNotes[ind - 1] = propVal;
                                                    }
                                                    else
                                                        if (pi.PropertyType.IsEnum)
                                                        {
                                                            // FontSize values above 6 are old point sizes and go
                                                            // through FontOldValToEnum, so 16 becomes index 3; 0
                                                            // to 6 are parsed directly as indexes, and anything
                                                            // unparsable becomes F8.
                                                            if (propName.Equals("FontSize"))
                                                            {
                                                                try
                                                                {
                                                                    if (Int32.Parse(propVal) > 6)
                                                                    {
                                                                        propVal = FontOldValToEnum(propVal);
                                                                    }
                                                                    pi.SetValue(currentObject, Enum.Parse(pi.PropertyType, propVal), null);
                                                                }
                                                               catch
                                                                {
                                                                    pi.SetValue(currentObject, eFontSize.F8, null);
                                                                }
                                                            }
                                                            else
                                                                pi.SetValue(currentObject, Enum.Parse(pi.PropertyType, propVal), null);
                                                        }
                                                        else
                                                            if (pi.PropertyType == typeof(Color))
                                                            {
                                                                // TextColor and BackTextColor use one byte, where 4
                                                                // means transparent and other values are decoded as
                                                                // RGB232; every other color is a 16-bit RGB565
                                                                // number. Conversion errors are swallowed per line,
                                                                // so a bad value leaves that property as it was.
                                                                if (propName.Equals("TextColor") || propName.Equals("BackTextColor"))
                                                                {
                                                                    byte f1 = byte.Parse(propVal);
                                                                    if (f1 == 4)
                                                                        pi.SetValue(currentObject, Color.Transparent, null);
                                                                    else
                                                                        pi.SetValue(currentObject, MainVar.RGB232_to_Color(f1), null);
                                                                }
                                                                else
                                                                {
                                                                    pi.SetValue(currentObject, MainVar.RGB565_to_Color(ushort.Parse(propVal)), null);
                                                                }
                                                            }
                                                            else
                                                                pi.SetValue(currentObject, Convert.ChangeType(propVal, pi.PropertyType), null);
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }
                                }
                        }
                    } while (!f.EndOfStream);
                }
            }
            catch (Exception ex)
            {
                    return null;
            }
            return loadDev;
        }

        /// <summary>
        /// Maps an enum index back to a point-size string; index 2 gives "13", so of the two old
        /// sizes FontOldValToEnum folds into index 2 only "13" comes back.
        /// </summary>
        private string Short2FontSize(ushort dev_fs)
        {
            switch (dev_fs)
            {
                case 0:
                    return "8";
                case 1:
                    return "10";
                case 2:
                    return "13";
                case 3:
                    return "16";
                case 4:
                    return "20";
                case 5:
                    return "24";
                case 6:
                    return "32";
                default:
                    return "8";
            }
        }

        /// <summary>
        /// Shows the control's Name, which AddScreen sets for the main device.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// After a user variable changes, resizes every numeric, percent, temperature and indexed
        /// text bound to it on every screen, and repaints indexed and bar icons bound to it; other
        /// text and icon types are left alone.
        /// </summary>
        private void FindAndUpdateElement(int UserVariableID)
        {
            foreach (Device2 d in Screens)
            {
                foreach (ViewText vt in d.DisplayPanel.ListText)
                {
                    if (vt.TextType == eTextType.Number_C_Tsoll ||
                        vt.TextType == eTextType.Color_Number_C_Tsoll ||
                        vt.TextType == eTextType.Number_F_Tsoll ||
                        vt.TextType == eTextType.Color_Number_F_Tsoll ||
                        vt.TextType == eTextType.Number ||
                        vt.TextType == eTextType.Color_Number ||
                        vt.TextType == eTextType.Number_Percent ||
                        vt.TextType == eTextType.Color_Number_Percent ||
                        vt.TextType == eTextType.Indexed_Text ||
                        vt.TextType == eTextType.Color_Indexed_Text ||
                        vt.TextType == eTextType.Color_Number_Text_C)
                    {
                        if ((int)vt.UserVariableID == UserVariableID)
                        {
                            vt.UpdateSize();
                        }
                    }
                }
                foreach (ViewIcon vi in d.DisplayPanel.ListIcon)
                {
                    if ((int)vi.UserVariableID == UserVariableID)
                    {
                        if (vi.IconType == eIconType.Indexed ||
                            vi.IconType == eIconType.Fixed_With_HBar ||
                            vi.IconType == eIconType.Fixed_With_VBar)
                        {
                            vi.Refresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies one key action to the button's user variable in MainVar.USER_VAR. It runs on
        /// press, on release and on each auto-repeat tick, and tells these apart through
        /// EmulateMode_UserButtonPressed, UI_autoincrementFlag and UI_fastAutoincrementFlag. The
        /// result is clamped, stored as short and pushed to the grid and the bound elements.
        /// </summary>
        private void EmulateMode_ManageButton(ViewButton button)
        {
            int varIdx = (int)button.UserVariableID;
            int value = MainVar.USER_VAR[varIdx];
            // keyIdx locates this key in the dimmers table and has to stay below its 10 columns;
            // it is derived from the tag Init assigned.
            int keyIdx = ((int)button.Tag - MainVar.KeysStartReg) / MainVar.KeyRegsCnt;
            switch (button.ButtonType)
            {
                case eButtonType.Disabled:
                    return;
                // OnOff toggles bit 0 once per press: 6 becomes 1 and 1 becomes 0. Repeats and the
                // release call are ignored, so holding the key does not toggle it again.
                case eButtonType.OnOff:
                    if (UI_fastAutoincrementFlag || UI_autoincrementFlag)
                        return;
                    if (!EmulateMode_UserButtonPressed)
                        return;
                    value &= 1;
                    value ^= 1;
                    break;
                // Increment and Decrement act on the press and on every repeat; in the fast stage
                // they move ten steps, so StepSize 2 adds 20. The release call does nothing
                // because the pressed flag is already cleared.
                case eButtonType.Increment:
                    if (!EmulateMode_UserButtonPressed)
                        return;
                    if (UI_fastAutoincrementFlag)
                        value += button.StepSize * 10;
                    else
                        value += button.StepSize;
                    break;
                case eButtonType.Decrement:
                    if (!EmulateMode_UserButtonPressed)
                        return;
                    if (UI_fastAutoincrementFlag)
                        value -= button.StepSize * 10;
                    else
                        value -= button.StepSize;
                    break;
                // Single-step and Scroll keys act only on the press. Scroll wraps to MinValue in
                // the clamp below once it passes MaxValue, so with range 0..3 and step 1 the
                // values cycle 0, 1, 2, 3, 0.
                case eButtonType.Single_Step_Increment:
                    if (UI_fastAutoincrementFlag || UI_autoincrementFlag)
                        return;
                    if (!EmulateMode_UserButtonPressed)
                        return;
                    value += button.StepSize;
                    break;
                case eButtonType.Single_Step_Decrement:
                    if (UI_fastAutoincrementFlag || UI_autoincrementFlag)
                        return;
                    if (!EmulateMode_UserButtonPressed)
                        return;
                    value -= button.StepSize;
                    break;
                case eButtonType.Scroll:
                    if (UI_fastAutoincrementFlag || UI_autoincrementFlag)
                        return;
                    if (!EmulateMode_UserButtonPressed)
                        return;
                    value += button.StepSize;
                    break;
                // Dimming keeps state per screen and key in dimmers, indexed by the active screen
                // taken from the last user variable, which has to stay below
                // MainVar.MAX_SCREEN_CNT. A short press acts on release: it sets the direction to
                // down and switches to MinValue when the value is nonzero; when it is zero it
                // restores the level saved by the last hold, or MaxValue if none was saved.
                case eButtonType.Dimming:
                    int screenIdx = MainVar.USER_VAR[MainVar.UserVarCnt - 1];
                    if (!UI_autoincrementFlag)
                    {
                        if (!EmulateMode_UserButtonPressed)
                        {
                            dimmers[screenIdx, keyIdx].stepAndDirection = -button.StepSize;
                            if (value != 0)
                                value = button.MinValue;
                            else if (dimmers[screenIdx, keyIdx].value != 0)
                                value = dimmers[screenIdx, keyIdx].value;
                            else
                                value = button.MaxValue;
                        }
                    }
                    else if (EmulateMode_UserButtonPressed)
                    {
                        // oldAutoIncrState is false only on the first repeat of a hold, because
                        // the MouseDown call resets it; that repeat reverses the stored direction.
                        // A short press leaves the direction down, so the next hold brightens;
                        // each further hold reverses again. Before any short press the direction
                        // is 0, so the first hold dims.
                        if (!oldAutoIncrState)
                        {
                            if (dimmers[screenIdx, keyIdx].stepAndDirection < 0)
                                dimmers[screenIdx, keyIdx].stepAndDirection = button.StepSize;
                            else
                                dimmers[screenIdx, keyIdx].stepAndDirection = -button.StepSize;
                        }
                        value += dimmers[screenIdx, keyIdx].stepAndDirection;
                        if (value > button.MaxValue)
                            value = button.MaxValue;
                        if (value < button.MinValue)
                            value = button.MinValue;
                        // Only holds save a level, and that saved level is what a later short
                        // press restores.
                        dimmers[screenIdx, keyIdx].value = (ushort)value;
                    }
                    oldAutoIncrState = UI_fastAutoincrementFlag | UI_autoincrementFlag;
                    break;
                // Mirrors the button state: 1 while held and 0 after the release call.
                case eButtonType.OnDuringPress:
                    value = EmulateMode_UserButtonPressed ? 1 : 0;
                    break;
            }
            // Out-of-range results are clamped; only Scroll wraps past the top, back to MinValue.
            if (value > button.MaxValue)
            {
                if (button.ButtonType == eButtonType.Scroll)
                    value = button.MinValue;
                else
                    value = button.MaxValue;
            }
            if (value < button.MinValue)
                value = button.MinValue;
            MainVar.USER_VAR[varIdx] = (short)value;
            // The last user variable holds the active screen, so writing it makes the main form
            // switch screens.
            if (varIdx == MainVar.UserVarCnt - 1)
            {
                MainForm.MainF.EmulateMode_ChangeActiveScreen(value);
            }
            MainForm.MainF.RefreshUserVarGridValue(varIdx, value);
            FindAndUpdateElement(varIdx);
        }

        /// <summary>
        /// Only Dimming sliders react. The pointer X is scaled by the slider's 252-pixel width,
        /// truncated, rounded down to a multiple of StepSize, offset by MinValue and clamped: with
        /// range 0..100 and step 5, X = 130 gives 51.58, then 51, then 50. Unlike a key, the slider
        /// never switches screens.
        /// </summary>
        private void EmulateMode_ManageSlider(ViewSlider slider, int X)
        {
            if (slider.ButtonType == ViewSlider.eButtonType.Dimming)
            {
                int varIdx = (int)slider.UserVariableID;
                int value = (int)((slider.MaxValue - slider.MinValue) / 252.0 * X);
                value /= slider.StepSize;
                value *= slider.StepSize;
                value += slider.MinValue;
                if (value > slider.MaxValue)
                    value = slider.MaxValue;
                if (value < slider.MinValue)
                    value = slider.MinValue;
                MainVar.USER_VAR[varIdx] = (short)value;
                FindAndUpdateElement(varIdx);
                MainForm.MainF.RefreshUserVarGridValue(varIdx, value);
            }
        }

        private void UserKey_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Tracks the clicked icon or text as the selection; any other sender clears it.
        /// </summary>
        private void viewElement_Click(object sender, EventArgs e)
        {
            if (sender is ViewElement)
                SelectedElement = sender as ViewElement;
            else
                SelectedElement = null;
        }

        private void viewElement_DoubleClicked(object sender, EventArgs e)
        {
            SelectedElement = SelectedElement;
        }

        /// <summary>
        /// Shows the clicked element in the property grid; propertyGrid has to be set, as this
        /// handler does not check for null.
        /// </summary>
        private void viewElement_ElementClicked(object sender, EventArgs e)
        {
            propertyGrid.SelectedObject = sender;
        }

        /// <summary>
        /// Builds an icon at LastLocation, the point of the last right-click on the display panel,
        /// so a menu-added icon appears where the menu was opened. LoadFromFile and CopyFrom also
        /// build icons here, so loaded and copied icons get the same selection and grid handlers.
        /// </summary>
        private ViewIcon CreateIcon()
        {
            ViewIcon icon = new ViewIcon();
            icon.Type = ElemenType.Icon;
            icon.Location = LastLocation;
            icon.Click += new EventHandler(viewElement_Click);
            icon.DoubleClick += new EventHandler(viewElement_DoubleClicked);
            icon.ElementClicked += new EventHandler(viewElement_ElementClicked);
            return icon;
        }

        /// <summary>
        /// Selects the new icon, adds it to this screen and shows it in the grid; propertyGrid has
        /// to be set.
        /// </summary>
        private void mnAddIcon_Click(object sender, EventArgs e)
        {
            ViewIcon icon = CreateIcon();
            SelectedElement = icon;
            icon.Selected = true;
            DisplayPanel.AddElement(icon);
            propertyGrid.SelectedObject = icon;
        }

        /// <summary>
        /// Like CreateIcon, plus text defaults: font F8, width 60 and the device's current day
        /// colors.
        /// </summary>
        private ViewText CreateText()
        {
            ViewText viewText = new ViewText();
            viewText.Type = ElemenType.String;
            viewText.Location = LastLocation;
            viewText.Click += new EventHandler(viewElement_Click);
            viewText.DoubleClick += new EventHandler(viewElement_DoubleClicked);
            viewText.ElementClicked += new EventHandler(viewElement_ElementClicked);
            viewText.FontSize = eFontSize.F8;
            viewText.Width = 60;
            viewText.TextColor = DayTextColor;
            viewText.BackColor = DayBackColor;
            return viewText;
        }

        private void mnAddText_Click(object sender, EventArgs e)
        {
            ViewText viewText = CreateText();
            SelectedElement = viewText;
            viewText.Selected = true;
            DisplayPanel.AddElement(viewText);
            propertyGrid.SelectedObject = viewText;
        }

        /// <summary>
        /// propertyDev always shows the main device, whose settings are device-wide, while
        /// propertyGrid shows the screen that was entered; the selection is cleared.
        /// </summary>
        private void MainDevice_Enter(object sender, EventArgs e)
        {
            if (propertyDev != null)
            {
                propertyDev.SelectedObject = Screens[0];
            }
            if (propertyGrid != null)
            {
                propertyGrid.SelectedObject = this;
            }
            SelectedElement = null;
        }

        /// <summary>
        /// In emulation mode, focus moving to a key leaves the grid and the selection untouched.
        /// </summary>
        private void UserKey_Enter(object sender, EventArgs e)
        {
            if (EmulateMode)
                return;
            if (propertyGrid != null)
                propertyGrid.SelectedObject = sender;
            SelectedElement = null;
        }

        /// <summary>
        /// Clears the Selected flag of the element shown in the grid before showing the panel
        /// itself, so no element stays highlighted.
        /// </summary>
        private void displayPanel_MouseClick(object sender, MouseEventArgs e)
        {
            if (propertyGrid != null)
            {
                if (propertyGrid.SelectedObject is ViewElement)
                    (propertyGrid.SelectedObject as ViewElement).Selected = false;
                propertyGrid.SelectedObject = sender;
            }
            SelectedElement = null;
        }

        /// <summary>
        /// A click on the device frame acts like entering the device.
        /// </summary>
        private void Device2_Click(object sender, EventArgs e)
        {
            MainDevice_Enter(sender, e);
        }

        /// <summary>
        /// Remembers where a right-click landed so Add Icon and Add Text place the new element
        /// there; left clicks leave it unchanged.
        /// </summary>
        private void displayPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                LastLocation = e.Location;
        }

        /// <summary>
        /// These set the lowercase emulateMode field only; the mouse handlers and the timer look at
        /// the EmulateMode property instead.
        /// </summary>
        public void EmulateStart()
        {
            emulateMode = true;
        }

        public void EmulateStop()
        {
            emulateMode = false;
        }

        public void Emulate()
        {
            emulateMode = true;
            try
            {
            }
            finally
            {
                emulateMode = false;
            }
        }

        /// <summary>
        /// Turning it on starts emulateModeTimer, which drives hold-to-repeat, and makes the mouse
        /// handlers act on keys and slider; turning it off stops the timer. Either way the control
        /// repaints.
        /// </summary>
        public bool EmulateMode
        {
            get
            {
                return _EmulateMode;
            }
            set
            {
                _EmulateMode = value;
                if (_EmulateMode)
                {
                    emulateModeTimer.Enabled = true;
                    Refresh();
                }
                else
                {
                    emulateModeTimer.Enabled = false;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Returns the first child of the display panel whose Selected flag is set, or null; every
        /// child is read as a ViewElement.
        /// </summary>
        public ViewElement GetSelected()
        {
            foreach (ViewElement ve in DisplayPanel.Controls)
            {
                if (ve.Selected)
                    return ve;
            }
            return null;
        }

        private void DisplayPanel_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Turns this screen into a copy of fromDevice: key and slider settings, the twenty screen
        /// texts, and new icon and text elements built through CreateIcon and CreateText so they
        /// carry this device's handlers. The element lists are cleared first.
        /// </summary>
        public void CopyFrom(Device2 fromDevice)
        {
            DisplayPanel.ListIcon.Clear();
            DisplayPanel.ListText.Clear();
            UserKey1L.CopyFrom(fromDevice.UserKey1L);
            UserKey2L.CopyFrom(fromDevice.UserKey2L);
            UserKey3L.CopyFrom(fromDevice.UserKey3L);
            UserKey4L.CopyFrom(fromDevice.UserKey4L);
            UserKey1R.CopyFrom(fromDevice.UserKey1R);
            UserKey2R.CopyFrom(fromDevice.UserKey2R);
            UserKey3R.CopyFrom(fromDevice.UserKey3R);
            UserKey4R.CopyFrom(fromDevice.UserKey4R);
            UserKeyPlus.CopyFrom(fromDevice.UserKeyPlus);
            UserKeyMinus.CopyFrom(fromDevice.UserKeyMinus);
            Slider.CopyFrom(fromDevice.Slider);
            DisplayPanel.Text_1 = fromDevice.DisplayPanel.Text_1;
            DisplayPanel.Text_2 = fromDevice.DisplayPanel.Text_2;
            DisplayPanel.Text_3 = fromDevice.DisplayPanel.Text_3;
            DisplayPanel.Text_4 = fromDevice.DisplayPanel.Text_4;
            DisplayPanel.Text_5 = fromDevice.DisplayPanel.Text_5;
            DisplayPanel.Text_6 = fromDevice.DisplayPanel.Text_6;
            DisplayPanel.Text_7 = fromDevice.DisplayPanel.Text_7;
            DisplayPanel.Text_8 = fromDevice.DisplayPanel.Text_8;
            DisplayPanel.Text_9 = fromDevice.DisplayPanel.Text_9;
            DisplayPanel.Text_10 = fromDevice.DisplayPanel.Text_10;
            DisplayPanel.Text_11 = fromDevice.DisplayPanel.Text_11;
            DisplayPanel.Text_12 = fromDevice.DisplayPanel.Text_12;
            DisplayPanel.Text_13 = fromDevice.DisplayPanel.Text_13;
            DisplayPanel.Text_14 = fromDevice.DisplayPanel.Text_14;
            DisplayPanel.Text_15 = fromDevice.DisplayPanel.Text_15;
            DisplayPanel.Text_16 = fromDevice.DisplayPanel.Text_16;
            DisplayPanel.Text_17 = fromDevice.DisplayPanel.Text_17;
            DisplayPanel.Text_18 = fromDevice.DisplayPanel.Text_18;
            DisplayPanel.Text_19 = fromDevice.DisplayPanel.Text_19;
            DisplayPanel.Text_20 = fromDevice.DisplayPanel.Text_20;
            foreach (ViewIcon srcIcon in fromDevice.DisplayPanel.ListIcon)
            {
                ViewIcon icon = CreateIcon();
                icon.CopyFrom(srcIcon);
                DisplayPanel.AddElement(icon);
            }
            foreach (ViewText srcText in fromDevice.DisplayPanel.ListText)
            {
                ViewText viewText = CreateText();
                viewText.CopyFrom(srcText);
                DisplayPanel.AddElement(viewText);
            }
        }

        /// <summary>
        /// Stores a reference, not a snapshot, so a later paste copies the source as it is at paste
        /// time; Dispose clears the reference when the source goes away.
        /// </summary>
        private void mnCopyScreen_Click(object sender, EventArgs e)
        {
            MainVar.CopyDevice = this;
        }

        /// <summary>
        /// The menu enablement makes sure a source exists and differs from this device;
        /// propertyGrid has to be set for the refresh.
        /// </summary>
        private void mnPasteScreen_Click(object sender, EventArgs e)
        {
            CopyFrom(MainVar.CopyDevice);
            propertyGrid.Refresh();
        }

        /// <summary>
        /// Copy needs at least one icon or text; paste needs a copied device other than this one
        /// and a screen with no icons or texts, so a paste never merges into existing content. The
        /// element menu below uses the same rules.
        /// </summary>
        private void contextDevMenu_Opening(object sender, CancelEventArgs e)
        {
            mnCopyScreen.Enabled = DisplayPanel.ListIcon.Count > 0 || DisplayPanel.ListText.Count > 0;
            mnPasteScreen.Enabled = MainVar.CopyDevice != null && MainVar.CopyDevice != this && DisplayPanel.ListIcon.Count == 0 && DisplayPanel.ListText.Count == 0;
        }

        private void contextMenu_Opening(object sender, CancelEventArgs e)
        {
            mnCopyScreen2.Enabled = DisplayPanel.ListIcon.Count > 0 || DisplayPanel.ListText.Count > 0;
            mnPasteScreen2.Enabled = MainVar.CopyDevice != null && MainVar.CopyDevice != this && DisplayPanel.ListIcon.Count == 0 && DisplayPanel.ListText.Count == 0;
        }

        /// <summary>
        /// Ignored outside emulation. A key press resets both repeat flags, timestamps the press
        /// for the timer, remembers the key, shows it red and applies the press at once; a slider
        /// press marks the drag and applies the pointer position.
        /// </summary>
        private void UserKey_MouseDown(object sender, MouseEventArgs e)
        {
            if (!EmulateMode)
                return;
            if (sender is ViewButton)
            {
                EmulateMode_UserButtonPressed = true;
                UI_fastAutoincrementFlag = false;
                UI_autoincrementFlag = false;
                // Milliseconds since DateTime.MinValue, the same clock emulateModeTimer_Tick uses,
                // so only differences between the two readings matter.
                EmulateMode_UserButtonPressStartTime = (DateTime.Now - DateTime.MinValue).TotalMilliseconds;
                ViewButton button = sender as ViewButton;
                EmulateMode_ViewButton = button;
                button.BackColor = Color.Red;
                EmulateMode_ManageButton(button);
            }
            else if (sender is ViewSlider)
            {
                ViewSlider slider = sender as ViewSlider;
                slider.BackColor = Color.Red;
                EmulateMode_UserSliderPressed = true;
                EmulateMode_ManageSlider(slider, e.X);
            }
        }

        /// <summary>
        /// Slider drags are applied only after the pointer moves more than 3 pixels from the last
        /// applied X.
        /// </summary>
        private void UserKey_MouseMove(object sender, MouseEventArgs e)
        {
            if (!EmulateMode)
                return;
            if (sender is ViewSlider)
            {
                if (EmulateMode_UserSliderPressed)
                {
                    ViewSlider slider = sender as ViewSlider;
                    slider.BackColor = Color.Red;
                    if (Math.Abs(oldX - e.X) > 3)
                    {
                        EmulateMode_ManageSlider(slider, e.X);
                        oldX = e.X;
                    }
                }
            }
        }

        /// <summary>
        /// The pressed flag is cleared before the release call and the repeat flags only after it,
        /// so EmulateMode_ManageButton can tell a release that ends a hold from one that ends a
        /// short press; OnDuringPress writes 0 and Dimming toggles only for a short press.
        /// </summary>
        private void UserKey_MouseUp(object sender, MouseEventArgs e)
        {
            if (!EmulateMode)
                return;
            if (sender is ViewButton)
            {
                EmulateMode_UserButtonPressed = false;
                EmulateMode_ManageButton(EmulateMode_ViewButton);
                UI_fastAutoincrementFlag = false;
                UI_autoincrementFlag = false;
                ViewButton button = sender as ViewButton;
                button.BackColor = Color.Transparent;
            }
            else if (sender is ViewSlider)
            {
                EmulateMode_UserSliderPressed = false;
                ViewSlider slider = sender as ViewSlider;
                slider.BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// While a key is held, repeating starts once the hold exceeds AutoIncrementTime and the
        /// fast stage once it exceeds AutoIncrementStage2Time, both measured from the press: with
        /// the defaults 1500 and 6000 ms, a key held 2 s repeats normally and one held 7 s repeats
        /// in tenfold steps. Each repeat waits until the stored timestamp has passed and then
        /// schedules the next one AutoIncrementSpeed ms later.
        /// </summary>
        private void emulateModeTimer_Tick(object sender, EventArgs e)
        {
            double nowMS = (DateTime.Now - DateTime.MinValue).TotalMilliseconds;
            if (EmulateMode_UserButtonPressed)
            {
                if (nowMS - EmulateMode_UserButtonPressStartTime > AutoIncrementTime)
                {
                    UI_autoincrementFlag = true;
                    if (nowMS - EmulateMode_UserButtonPressStartTime > AutoIncrementStage2Time)
                    {
                        UI_fastAutoincrementFlag = true;
                    }
                }
                if (UI_autoincrementFlag)
                {
                    if (autoincrementTimeStampMS < nowMS)
                    {
                        EmulateMode_ManageButton(EmulateMode_ViewButton);
                        autoincrementTimeStampMS = nowMS + AutoIncrementSpeed;
                    }
                }
                else
                {
                    // Until repeating starts the timestamp is held at 0, so the first repeat fires
                    // on the first tick past the threshold.
                    autoincrementTimeStampMS = 0;
                }
            }
        }

    }
}

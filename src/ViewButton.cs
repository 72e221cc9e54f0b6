/*
 * Holds the settings of one button element: its type, a short value range, a step size, a user
 * variable and an assigned digital input. Changing ButtonType adjusts dependent values and,
 * outside design mode, marks each setting read-only or editable in the property grid depending on
 * whether the current type uses it. WriteToStream saves the settings as name-headed key=value
 * lines, and CopyFrom transfers them from another button.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;

namespace DownloadTool
{
    [TypeConverter(typeof(PropNameTypeConverter))]
    public class ViewButton : UserControl
    {
        private eButtonType _buttonType = eButtonType.Disabled;
        private short _min = 0;
        private short _max = 100;
        private ushort _step = 1;
        private eAssignedDI _assignedDI = eAssignedDI.None;

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ViewButton()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Each list names the types for which the property stays editable. For example,
        /// Single_Step_Increment leaves all four editable, OnOff and OnDuringPress only
        /// UserVariableID, and Disabled none.
        /// </summary>
        protected virtual void UpdateReadOnly()
        {
            SetReadOnly("MinValue", new eButtonType[] { eButtonType.Dimming, eButtonType.Increment, eButtonType.Decrement, eButtonType.Single_Step_Decrement, eButtonType.Single_Step_Increment, eButtonType.Scroll });
            SetReadOnly("MaxValue", new eButtonType[] { eButtonType.Dimming, eButtonType.Increment, eButtonType.Decrement, eButtonType.Single_Step_Decrement, eButtonType.Single_Step_Increment, eButtonType.Scroll });
            SetReadOnly("StepSize", new eButtonType[] { eButtonType.Dimming, eButtonType.Increment, eButtonType.Decrement, eButtonType.Single_Step_Decrement, eButtonType.Single_Step_Increment, eButtonType.Scroll });
            SetReadOnly("UserVariableID", new eButtonType[] { eButtonType.OnOff, eButtonType.Dimming, eButtonType.Increment, eButtonType.Decrement, eButtonType.Single_Step_Decrement, eButtonType.Single_Step_Increment, eButtonType.Scroll, eButtonType.OnDuringPress });
        }
        /// <summary>
        /// This property can only be written: assigning any value just reapplies the read-only
        /// states, and the attribute asks the property grid to refresh everything.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public bool DoRefresh { set { UpdateReadOnly(); } }
        [Category("Element"), ReadOnly(false), RefreshProperties(RefreshProperties.All)]
        [LDisplayName("pButtonType"), LDescription("pButtonTypeDescr")]
        public eButtonType ButtonType
        {
            get { return _buttonType; }
            // Leaving another type for Disabled resets UserVariableID to User_Var_1_HR4; setting
            // Disabled again keeps the current variable.
            set
            {
                if (value == eButtonType.Disabled && _buttonType != value)
                {
                    UserVariableID = eUserVarId.User_Var_1_HR4;
                }
                _buttonType = value;
                switch (_buttonType)
                {
                    // Increment and Decrement need a range, so a MaxValue of 0 is replaced by 100;
                    // other types keep their values.
                    case eButtonType.Increment:
                        if (_max == 0)
                            _max = 100;
                        break;
                    case eButtonType.Decrement:
                        if (_max == 0)
                            _max = 100;
                        break;
                    case eButtonType.OnOff:
                        break;
                }
                // In design mode neither the read-only states nor a repaint are updated.
                if (!MainForm.IsDesignMode)
                {
                    UpdateReadOnly();
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Looks up the named property's descriptor on the runtime type and passes true to
        /// MainVar.SetReadOnly when the current ButtonType is not in btnTypes.
        /// </summary>
        private void SetReadOnly(string propName, eButtonType[] btnTypes)
        {
            if (MainForm.IsDesignMode)
                return;

            PropertyDescriptor prop = TypeDescriptor.GetProperties(this.GetType())[propName];
            MainVar.SetReadOnly(prop, !Array.Exists(btnTypes, x => x == _buttonType));
        }
        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pMinValue"), LDescription("pMinValueDescr")]
        public short MinValue
        {
            get { return _min; }
            // Stores any value without checking it against MaxValue, and repaints outside design
            // mode.
            set
            {
                _min = value;
                if (!MainForm.IsDesignMode)
                    this.Invalidate();
            }
        }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pMaxValue"), LDescription("pMaxValueDescr")]
        public short MaxValue
        {
            get { return _max; }
            set
            {
                _max = value;
                if (!MainForm.IsDesignMode)
                    this.Invalidate();
            }
        }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pStepSize"), LDescription("pStepSizeDescr")]
        public ushort StepSize
        {
            get { return _step; }
            set { _step = value; }
        }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pUserVarID"), LDescription("pUserVarIDDescr")]
        [Editor(typeof(UserVarIDEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(UserVarIDConverter))]
        public eUserVarId UserVariableID { get; set; }

        [Category("Element")]
        [LDisplayName("pAssignedDI"), LDescription("pAssignedDIDescr")]
        public eAssignedDI AssignedDI
        {
            get { return _assignedDI; }
            set { _assignedDI = value; }
        }

        /// <summary>
        /// Taken from MainVar when the class is first used and not changed elsewhere in this class.
        /// </summary>
        public static ushort WR_StartReg = MainVar.KeysStartReg;
        public static ushort WR_RegsCnt = MainVar.KeyRegsCnt;

        /// <summary>
        /// Writes a '*****' header line and a '$'-prefixed name line, then one key=value line per
        /// setting, with enums written as their ushort numbers; a new button writes, for example,
        /// MinValue=0 and MaxValue=100. Any exception from the writer yields false, and lines
        /// already written stay in the stream.
        /// </summary>
        public bool WriteToStream(System.IO.StreamWriter f)
        {
            try
            {
                f.WriteLine("***** {0} *****", Name);
                f.WriteLine("${0}", Name);
                f.WriteLine("ButtonType=" + ((ushort)ButtonType).ToString());
                f.WriteLine("MinValue=" + MinValue.ToString());
                f.WriteLine("MaxValue=" + MaxValue.ToString());
                f.WriteLine("StepSize=" + StepSize.ToString());
                f.WriteLine("UserVariableID=" + ((ushort)UserVariableID).ToString());
                f.WriteLine("AssignedDI=" + ((ushort)AssignedDI).ToString());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// ButtonType is copied first because its setter can overwrite UserVariableID and MaxValue;
        /// the later assignments then restore the source's values. fromBt must not be null.
        /// </summary>
        public void CopyFrom(ViewButton fromBt)
        {
            ButtonType = fromBt.ButtonType;
            MaxValue = fromBt.MaxValue;
            MinValue = fromBt.MinValue;
            StepSize = fromBt.StepSize;
            UserVariableID = fromBt.UserVariableID;
            AssignedDI = fromBt.AssignedDI;
        }

        #region Bereinigung

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ViewButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "ViewButton";
            this.Size = new System.Drawing.Size(62, 57);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

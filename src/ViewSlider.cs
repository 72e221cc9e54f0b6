/*
 * Holds the settings of one slider element, whose own nested eButtonType allows only Disabled and
 * Dimming. Outside design mode, choosing Dimming makes the range, step size and user variable
 * editable in the property grid, and Disabled makes them read-only. WriteToStream saves the values
 * as key=value lines, and CopyFrom copies them from another slider.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Drawing.Design;
using System.Reflection;
namespace DownloadTool
{
    [TypeConverter(typeof(PropNameTypeConverter))]
    public class ViewSlider : UserControl
    {
        /// <summary>
        /// The numeric values 0 and 4 are what WriteToStream writes for ButtonType.
        /// </summary>
        public enum eButtonType
        {
            Disabled = 0,
            Dimming = 4,
        }
        private eButtonType _buttonType = eButtonType.Disabled;
        private short _minValue = 0;
        private short _maxValue = 100;
        private ushort _stepSize = 1;

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ViewSlider()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Dimming is the only type listed, so all four properties are editable exactly when
        /// ButtonType is Dimming.
        /// </summary>
        protected virtual void UpdateReadOnly()
        {
            SetReadOnly("MinValue", new eButtonType[] { eButtonType.Dimming });
            SetReadOnly("MaxValue", new eButtonType[] { eButtonType.Dimming });
            SetReadOnly("StepSize", new eButtonType[] { eButtonType.Dimming });
            SetReadOnly("UserVariableID", new eButtonType[] { eButtonType.Dimming });
        }
        /// <summary>
        /// A property becomes read-only when the current ButtonType is not among btnTypes; in
        /// design mode nothing changes.
        /// </summary>
        private void SetReadOnly(string propName, eButtonType[] btnTypes)
        {
            if (MainForm.IsDesignMode)
                return;

            PropertyDescriptor prop = TypeDescriptor.GetProperties(this.GetType())[propName];
            MainVar.SetReadOnly(prop, !Array.Exists(btnTypes, x => x == _buttonType));
        }
        /// <summary>
        /// Assigning any value only reapplies the read-only states.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public bool DoRefresh { set { UpdateReadOnly(); } }
        [Category("Element"), ReadOnly(false), RefreshProperties(RefreshProperties.All)]
        [LDisplayName("pSliderType"), LDescription("pSliderTypeDescr")]
        public eButtonType ButtonType
        {
            get { return _buttonType; }
            set
            {
                // Switching to Disabled from another type resets UserVariableID to User_Var_1_HR4.
                if (value == eButtonType.Disabled && _buttonType != value)
                {
                    UserVariableID = eUserVarId.User_Var_1_HR4;
                }
                _buttonType = value;
                // No range value is adjusted here, unlike in ViewButton; outside design mode the
                // read-only states are reapplied and the control repaints.
                if (!MainForm.IsDesignMode)
                {
                    UpdateReadOnly();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// No relation between MinValue and MaxValue is enforced, so a minimum above the maximum is
        /// stored as given.
        /// </summary>
        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pMinValue2"), LDescription("pMinValueDescr2")]
        public short MinValue
        {
            get { return _minValue; }
            set
            {
                if (value > 32767)
                    value = 0;
                _minValue = value;
            }
        }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pMaxValue2"), LDescription("pMaxValueDescr2")]
        public short MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (value > 32767)
                    value = 32767;
                _maxValue = value;
            }
        }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pStepSize2"), LDescription("pStepSizeDescr2")]
        public ushort StepSize
        {
            get { return _stepSize; }
            set { _stepSize = value; }
        }
        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pUserVarID"), LDescription("pUserVarIDDescr3")]
        [Editor(typeof(UserVarIDEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(UserVarIDConverter))]
        public eUserVarId UserVariableID { get; set; }

        /// <summary>
        /// Writes the same layout as ViewButton.WriteToStream but without an AssignedDI line, for
        /// example ButtonType=4 for Dimming; returns false if the writer throws.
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
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// ButtonType goes first because its setter may reset UserVariableID, which is then
        /// overwritten with the source's value. fromBt must not be null.
        /// </summary>
        public void CopyFrom(ViewSlider fromBt)
        {
            ButtonType = fromBt.ButtonType;
            MaxValue = fromBt.MaxValue;
            MinValue = fromBt.MinValue;
            StepSize = fromBt.StepSize;
            UserVariableID = fromBt.UserVariableID;
        }

        #region Bereinigung

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components only when called from Dispose rather than from a
            // finalizer, then lets the base class release the control.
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
            // ViewSlider
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "ViewSlider";
            this.Size = new System.Drawing.Size(213, 26);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

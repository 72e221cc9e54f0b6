using System.ComponentModel;
using System.Windows.Forms;

namespace DownloadTool.Controls
{
    /// <summary>
    /// Adds only a designer component container to Device2.
    /// </summary>
    public class Device2Master : Device2
    {
        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose call, not from a finalizer. The
            // base is then disposed in both cases.
            if(disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Код созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
           
        }

        #endregion

        /// <summary>
        /// This stays null until InitializeComponent runs. Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Device2Master()
        {
            InitializeComponent();
        }
    }
}

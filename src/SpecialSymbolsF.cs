/*
 * Read-only reference grid of byte codes 160–255 showing decimal, hex, description and character.
 * The constructor builds the controls, applies localized headers and parses the embedded text
 * table into rows. Load centres headers and restores a window size and position that the
 * FormClosed handler saved in Config.Instance, so the two handlers share that state across
 * openings. The character column is produced by decoding each code with ISO-8859-1, not taken from
 * the table text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

namespace DownloadTool {
    /// <summary>
    /// Форма ввода специальных символов
    /// </summary>
    public class SpecSymbolsF : System.Windows.Forms.Form {
        private System.Windows.Forms.Button btOk;

        /// <summary>
        /// One entry per line, separated by "\r\n": a decimal code, space-separated description
        /// words, then one final token. LoadGrid keeps only the code and the description and
        /// discards that final token.
        /// </summary>
        string tab =
          "160 non-breaking space  \r\n" +
          "161 inverted exclamation °\r\n" +
          "162 cent sign ¢\r\n" +
          "163 pound sterling £\r\n" +
          "164 general currency sign §\r\n" +
          "165 yen sign •\r\n" +
          "166 broken vertical bar ¶\r\n" +
          "167 section sign ß\r\n" +
          "168 umlaut (dieresis) ®\r\n" +
          "169 copyright ©\r\n" +
          "170 feminine ordinal ™\r\n" +
          "171 left angle quote, guillemotleft ´\r\n" +
          "172 not sign ¨\r\n" +
          "173 soft hyphen \r\n" +
          "174 registered trademark Æ\r\n" +
          "175 macron accent Ø\r\n" +
          "176 degree sign °\r\n" +
          "177 plus or minus ±\r\n" +
          "178 superscript two ²\r\n" +
          "179 superscript three ³\r\n" +
          "180 acute accent ¥\r\n" +
          "181 micro sign µ\r\n" +
          "182 paragraph sign ¶\r\n" +
          "183 middle dot ·\r\n" +
          "184 cedilla ¸\r\n" +
          "185 superscript one ¹\r\n" +
          "186 masculine ordinal º\r\n" +
          "187 right angle quote,guillemot right ª\r\n" +
          "188 fraction one-fourth º\r\n" +
          "189 fraction one-half ½\r\n" +
          "190 fraction three-fourth æ\r\n" +
          "191 inverted question mark ø\r\n" +
          "192 capital A, grave accent ¿\r\n" +
          "193 capital A, acute accent £\r\n" +
          "194 capital A, circumflex accent ¬\r\n" +
          "195 capital A, tilde Ã\r\n" +
          "196 capital A, dieresis or umlaut mark ƒ\r\n" +
          "197 capital A, ring Å\r\n" +
          "198 capital A, diphthong (ligature) Æ\r\n" +
          "199 capital C, cedilla «\r\n" +
          "200 capital E, grave accent »\r\n" +
          "201 capital E, acute accent …\r\n" +
          "202 capital E, circumflex accent  \r\n" +
          "203 capital E, dieresis or umlaut mark À\r\n" +
          "204 capital I, grave accent Ã\r\n" +
          "205 capital I, acute accent Õ\r\n" +
          "206 capital I, circumflex accent Œ\r\n" +
          "207 capital I, dieresisor umlaut mark œ\r\n" +
          "208 Eth, Icelandic –\r\n" +
          "209 N, tilde — \r\n" +
          "210 capital O, grave accent “ \r\n" +
          "211 capital O, acute accent ” \r\n" +
          "212 capital O, circumflex accent ‘\r\n" +
          "213 capital O, tilde ’\r\n" +
          "214 capital O, dieresis or umlaut mark ÷\r\n" +
          "215 multiply sign ×\r\n" +
          "216 capital O, slash ÿ\r\n" +
          "217 capital U, grave accent Ÿ\r\n" +
          "218 capital U, acute accent ⁄ \r\n" +
          "219 capital U, circumflex accent ¤ \r\n" +
          "220 capital U, dieresis or umlaut mark ‹ \r\n" +
          "221 capital Y, acute accent ›\r\n" +
          "222 THORN, Icelandic fi\r\n" +
          "223 sharp s, German (s-z ligature) fl\r\n" +
          "224 small a, grave accent ‡\r\n" +
          "225 small a, acute accent ·\r\n" +
          "226 small a, circumflex accent ‚\r\n" +
          "227 small a, tilde „\r\n" +
          "228 small a, dieresis or umlaut mark ‰\r\n" +
          "229 small a, ring Â\r\n" +
          "230 small ae diphthong (ligature) Ê\r\n" +
          "231 cedilla Á\r\n" +
          "232 small e, grave accent Ë\r\n" +
          "233 small e, acute accent È\r\n" +
          "234 small e, circumflex accent Í\r\n" +
          "235 small e, dieresis or umlaut mark Î\r\n" +
          "236 small i, grave accent Ï\r\n" +
          "237 small i, acute accent Ì\r\n" +
          "238 small i, circumflex accent Ó\r\n" +
          "239 small i, dieresis or umlaut mark Ô\r\n" +
          "240 small eth, Icelandic ð\r\n" +
          "241 small n, tilde Ò\r\n" +
          "242 small o, grave accent Ú\r\n" +
          "243 small o, acute accent Û\r\n" +
          "244 small o, circumflex accent ı\r\n" +
          "245 small o, tilde ı\r\n" +
          "246 small o, dieresis or umlaut mark ˆ\r\n" +
          "247 division sign ˜\r\n" +
          "248 small o, slash ¯\r\n" +
          "249 small u, grave accent ˘\r\n" +
          "250 small u, acute accent ˙\r\n" +
          "251 small u, circumflex accent ˚\r\n" +
          "252 small u, dieresis or umlaut mark ¸\r\n" +
          "253 small y, acute accent ˝\r\n" +
          "254 small thorn, Icelandic ˛\r\n" +
          "255 small y, dieresis or umlaut mark ˇ";

        /// <summary>
        /// Columns are added to gr in the order code, hex, description, char; SetLang and
        /// SpecSymbolsF_Load address them by index 0–3, so reordering them changes which header
        /// gets which text.
        /// </summary>
        private System.Windows.Forms.DataGridView gr;
        private System.Windows.Forms.DataGridViewTextBoxColumn fCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn cHex;
        private System.Windows.Forms.DataGridViewTextBoxColumn fDescr;
        private System.Windows.Forms.DataGridViewTextBoxColumn fChar;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// InitializeComponent must come first because SetLang and LoadGrid use gr and its columns,
        /// which it creates.
        /// </summary>
        public SpecSymbolsF() {
            InitializeComponent();
            SetLang();
            LoadGrid();
        }
        void SetLang() {
            this.Text = Properties.Resources.wSpecSymb;
            gr.Columns[0].HeaderText = Properties.Resources.fCodeSpec;
            gr.Columns[1].HeaderText = Properties.Resources.fHexSpec;
            gr.Columns[2].HeaderText = Properties.Resources.fDecrSpec;
            gr.Columns[3].HeaderText = Properties.Resources.fCharSpec;
            btOk.Text = Properties.Resources.btOkSpecF;
        }
        void LoadGrid() {
            // ISO-8859-1 maps each byte to the Unicode code point of the same number, so each code
            // in the table decodes to exactly one character.
            Encoding enc = Encoding.GetEncoding("ISO-8859-1");
            // Clearing first makes a repeated call rebuild the rows rather than append duplicates.
            gr.Rows.Clear();
            // Splitting on '\n' alone leaves '\r' at the end of every line but the last; it stays
            // on the final token, which is discarded.
            string[] lines = tab.Split('\n');
            foreach (string l in lines) {
                try {
                    string[] parts = l.Split(' ');
                    // parts[1] throws for a line without a space, and byte.Parse throws for a code
                    // outside 0–255; either way the empty catch drops just that line.
                    string descr = parts[1];
                    int i = 2;
                    byte bt = byte.Parse(parts[0]);
                    // Stops before the last index. Example: "173 soft hyphen \r" splits into
                    // ["173", "soft", "hyphen", "\r"], giving descr "soft hyphen".
                    while (i < parts.Length - 1)
                        descr += " " + parts[i++];
                    // Hex is two upper-case digits, e.g. 173 gives "AD"; the char cell is a
                    // one-character string decoded from the byte.
                    gr.Rows.Add(new object[] { bt, bt.ToString("X2"), descr, enc.GetString(new byte[] { bt }) });
                }
                catch { }
            }
        }
        private void SpecSymbolsF_Load(object sender, EventArgs e) {
            // Only the first three header cells are centred; the char column keeps the default
            // header alignment.
            gr.Columns[0].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            gr.Columns[1].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            gr.Columns[2].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // A saved size is applied only if both sides exceed 50 px, so an unset or collapsed
            // value keeps the designer size.
            if (Config.Instance.wSizeSF.Height > 50 && Config.Instance.wSizeSF.Width > 50)
                Size = Config.Instance.wSizeSF;
            // A saved position is used only if both coordinates lie in 0–1999; otherwise the form
            // keeps CenterParent, e.g. a stored (-8, 100) is ignored.
            if (Config.Instance.wPointSF.X >= 0 && Config.Instance.wPointSF.Y >= 0 && Config.Instance.wPointSF.X < 2000 && Config.Instance.wPointSF.Y < 2000)
            {
                // StartPosition must be Manual, or the Location set next is overridden when the
                // form is shown.
                StartPosition = FormStartPosition.Manual;
                Location = Config.Instance.wPointSF;
            }
        }

        /// <summary>
        /// Stores the final size and location in Config.Instance, where the next SpecSymbolsF_Load
        /// reads them back through the range checks.
        /// </summary>
        private void SpecSymbolsF_FormClosed(object sender, FormClosedEventArgs e) {
            Config.Instance.wSizeSF = Size;
            Config.Instance.wPointSF = Location;
        }

        /// <summary>
        /// Resources cleanup
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The designer container is disposed only on explicit disposal, before the base form
            // releases its controls.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gr = new System.Windows.Forms.DataGridView();
            this.fCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cHex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fDescr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fChar = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btOk = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gr)).BeginInit();
            this.SuspendLayout();
            // 
            // gr
            // 
            this.gr.AllowUserToAddRows = false;
            this.gr.AllowUserToDeleteRows = false;
            this.gr.AllowUserToResizeRows = false;
            this.gr.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gr.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gr.BackgroundColor = System.Drawing.SystemColors.Control;
            this.gr.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gr.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.fCode,
            this.cHex,
            this.fDescr,
            this.fChar});
            this.gr.Location = new System.Drawing.Point(12, 12);
            this.gr.Name = "gr";
            this.gr.ReadOnly = true;
            this.gr.RowHeadersVisible = false;
            this.gr.Size = new System.Drawing.Size(442, 536);
            this.gr.TabIndex = 0;
            // 
            // fCode
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.fCode.DefaultCellStyle = dataGridViewCellStyle1;
            this.fCode.FillWeight = 50F;
            this.fCode.HeaderText = "Code";
            this.fCode.Name = "fCode";
            this.fCode.ReadOnly = true;
            // 
            // cHex
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.cHex.DefaultCellStyle = dataGridViewCellStyle2;
            this.cHex.FillWeight = 50F;
            this.cHex.HeaderText = "Hex";
            this.cHex.Name = "cHex";
            this.cHex.ReadOnly = true;
            // 
            // fDescr
            // 
            this.fDescr.FillWeight = 150F;
            this.fDescr.HeaderText = "Description";
            this.fDescr.Name = "fDescr";
            this.fDescr.ReadOnly = true;
            // 
            // fChar
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.fChar.DefaultCellStyle = dataGridViewCellStyle3;
            this.fChar.FillWeight = 50F;
            this.fChar.HeaderText = "Char";
            this.fChar.Name = "fChar";
            this.fChar.ReadOnly = true;
            // 
            // btOk
            // 
            this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Image = global::DownloadTool.Properties.Resources.check16;
            this.btOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btOk.Location = new System.Drawing.Point(352, 559);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(100, 24);
            this.btOk.TabIndex = 1;
            this.btOk.Text = "Ok";
            this.btOk.UseVisualStyleBackColor = true;
            // 
            // SpecSymbolsF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(466, 593);
            this.Controls.Add(this.gr);
            this.Controls.Add(this.btOk);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(288, 438);
            this.Name = "SpecSymbolsF";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Spec Symbols (ISO-8859-1)";
            this.Load += new System.EventHandler(this.SpecSymbolsF_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SpecSymbolsF_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.gr)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

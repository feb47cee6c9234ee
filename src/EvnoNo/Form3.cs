/*
 * Shows the bytes of Program.datos as two-digit hex in a 16 by 16 grid each time the window
 * becomes visible. Aceptar copies the edited values back only if every cell parses as a byte.
 * Cancelar closes the window without touching Program.datos.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace EvnoNo
{
    /// <summary>
    /// Editor de la memoria EEPROM: muestra en hexadecimal los 256 bytes de Program.datos, los que
    /// enviara la proxima grabacion, y guarda en ellos lo editado al Aceptar.
    /// </summary>
    public class Form3 : System.Windows.Forms.Form
    {
        #region Variables de clase

        private Form2 ventanaMensaje = new Form2();     //Ventana emergente de informacion

        #endregion
        #region Componentes del formulario

        private System.Windows.Forms.DataGridView tablaEEPROM;
        private System.Windows.Forms.Button botonAceptar;
        private System.Windows.Forms.Button botonCancelar;

        private void InitializeComponent()
        {
            this.tablaEEPROM = new System.Windows.Forms.DataGridView();
            this.botonAceptar = new System.Windows.Forms.Button();
            this.botonCancelar = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.tablaEEPROM)).BeginInit();
            this.SuspendLayout();
            // 
            // tablaEEPROM
            // 
            this.tablaEEPROM.AllowUserToAddRows = false;
            this.tablaEEPROM.AllowUserToDeleteRows = false;
            this.tablaEEPROM.AllowUserToResizeColumns = false;
            this.tablaEEPROM.AllowUserToResizeRows = false;
            this.tablaEEPROM.ColumnHeadersHeight = 22;
            this.tablaEEPROM.DefaultCellStyle.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9F);
            this.tablaEEPROM.Location = new System.Drawing.Point(12, 12);
            this.tablaEEPROM.Name = "tablaEEPROM";
            this.tablaEEPROM.RowHeadersWidth = 56;
            this.tablaEEPROM.RowTemplate.Height = 20;
            this.tablaEEPROM.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tablaEEPROM.Size = new System.Drawing.Size(539, 345);
            for (int x = 0; x < 16; x++)
            {
                DataGridViewTextBoxColumn columna = new DataGridViewTextBoxColumn();
                columna.HeaderText = String.Format("{0:X}", x);
                columna.MaxInputLength = 2;
                columna.SortMode = DataGridViewColumnSortMode.NotSortable;
                columna.Width = 30;
                this.tablaEEPROM.Columns.Add(columna);
            }
            this.tablaEEPROM.Rows.Add(16);
            for (int i = 0; i < 16; i++)
                this.tablaEEPROM.Rows[i].HeaderCell.Value = String.Format("0x{0:X2}", i * 16);
            // 
            // botonAceptar
            // 
            this.botonAceptar.Location = new System.Drawing.Point(367, 367);
            this.botonAceptar.Name = "botonAceptar";
            this.botonAceptar.Size = new System.Drawing.Size(88, 26);
            this.botonAceptar.Text = "Aceptar";
            this.botonAceptar.UseVisualStyleBackColor = true;
            this.botonAceptar.Click += new System.EventHandler(this.botonAceptar_Click);
            // 
            // botonCancelar
            // 
            this.botonCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.botonCancelar.Location = new System.Drawing.Point(463, 367);
            this.botonCancelar.Name = "botonCancelar";
            this.botonCancelar.Size = new System.Drawing.Size(88, 26);
            this.botonCancelar.Text = "Cancelar";
            this.botonCancelar.UseVisualStyleBackColor = true;
            // 
            // Form3
            // 
            this.CancelButton = this.botonCancelar;
            this.ClientSize = new System.Drawing.Size(563, 405);
            this.Controls.Add(this.tablaEEPROM);
            this.Controls.Add(this.botonAceptar);
            this.Controls.Add(this.botonCancelar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form3";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Editar memoria EEPROM";
            this.VisibleChanged += new System.EventHandler(this.Form3_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.tablaEEPROM)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        public Form3()
        {
            InitializeComponent();
        }

        //Cada vez que se abre muestra lo que hay en Program.datos
        private void Form3_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged also fires when the window hides, so only showing reloads the grid,
            // which discards edits left from an earlier opening.
            if (!this.Visible) return;
            // Byte i goes to column i % 16 and row i / 16, so address 0x35 (53) lands in column 5
            // of the row headed 0x30.
            for (int i = 0; i < Program.BYTES_EEPROM; i++)
                tablaEEPROM[i % 16, i / 16].Value = String.Format("{0:X2}", Program.datos[i]);
        }

        //Guarda los 256 bytes solo si todos son bytes hexadecimales
        private void botonAceptar_Click(object sender, EventArgs e)
        {
            byte[] nuevos = new byte[Program.BYTES_EEPROM];
            // Commits a cell that is still being edited, so its typed text is in Value.
            tablaEEPROM.EndEdit();
            for (int i = 0; i < Program.BYTES_EEPROM; i++)
            {
                object valor = tablaEEPROM[i % 16, i / 16].Value;
                // Trim is needed because AllowHexSpecifier alone rejects spaces around the digits.
                // A cleared or empty cell fails the check, and so does a 0x prefix.
                if (valor == null || !byte.TryParse(valor.ToString().Trim(), NumberStyles.AllowHexSpecifier, null, out nuevos[i]))
                {
                    ventanaMensaje.mostrar("ERROR", String.Format("Valor no válido en la dirección 0x{0:X2}.", i),
                                           "Cada dato debe ser un byte hexadecimal (00 a FF).");
                    return;
                }
            }
            // Nothing is copied until every cell has passed, so a bad cell never leaves
            // Program.datos half updated.
            nuevos.CopyTo(Program.datos, 0);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}

/*
 * Shows a fixed, centered dialog with a moving progress bar and, once loaded, runs the update
 * through UpdaterService, which writes each step into the status label. On success the whole
 * application exits; on failure the label shows an error and the bar stops animating.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DoctorHubUpdater
{
    public class UpdateStatus : Form
    {
        private IContainer components;
        private Label lblTitulo;
        private Label lblEstado;
        private ProgressBar progressBar1;

        public UpdateStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Awaiting the service keeps the UI thread free, so the label text the service sets while
        /// it works is repainted.
        /// </summary>
        private async void UpdateStatus_Load(object sender, EventArgs e)
        {
            var service = new UpdaterService();
            bool ok = await service.AplicarActualizacionAsync(lblEstado);

            if (ok)
            {
                // Cuando termine, cerrar este form
                Application.Exit();
            }
            else
            {
                lblEstado.Text = "Ocurrió un error durante la actualización.";
                // Switching from Marquee to Blocks stops the animation, so the bar no longer
                // suggests work in progress.
                progressBar1.Style = ProgressBarStyle.Blocks;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblTitulo = new Label();
            this.lblEstado = new Label();
            this.progressBar1 = new ProgressBar();
            this.SuspendLayout();
            // 
            // lblTitulo
            // 
            this.lblTitulo.AutoSize = true;
            this.lblTitulo.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitulo.Location = new Point(36, 9);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new Size(268, 25);
            this.lblTitulo.TabIndex = 0;
            this.lblTitulo.Text = "Actualizacion  de DoctorHub";
            // 
            // lblEstado
            // 
            this.lblEstado.AutoSize = true;
            this.lblEstado.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblEstado.Location = new Point(38, 45);
            this.lblEstado.Name = "lblEstado";
            this.lblEstado.Size = new Size(258, 17);
            this.lblEstado.TabIndex = 1;
            this.lblEstado.Text = "Aplicando actualización... Por favor espere.";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(21, 76);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(300, 20);
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 2;
            // 
            // UpdateStatus
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(344, 121);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblEstado);
            this.Controls.Add(this.lblTitulo);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateStatus";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.UpdateStatus_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Shows a borderless PIN-entry dialog. The constructor builds the controls and asks HSPA for
 * remaining trial counts to label the prompt. The OK picture stores the typed text in the shared
 * static HSPA.PinCode and closes with DialogResult.OK, while Cancel closes without touching
 * HSPA.PinCode, so callers should check the result first.
 */
using System;
using System.Windows.Forms;

namespace Jalvatec
{
    public class EnterPinCode : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel_Lock_Pin;
        private System.Windows.Forms.PictureBox button_pincode_cancel;
        private System.Windows.Forms.PictureBox button_pincode_OK;
        private System.Windows.Forms.PictureBox pic_Pin;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBox_PinCode;

        public EnterPinCode()
        {
            ushort uRemainingTrialST = 0;
            ushort uRemainingTrialPIN = 0;
            ushort uRemainingTrialPUK = 0;
            ushort uRemainingTrialPUK2 = 0;

            // InitializeComponent must run first because label4 is null until it creates the
            // controls; the later text replaces the designer's "PinCode", e.g. a count of 3 gives
            // "PinCode(3) :".
            InitializeComponent();
            HSPA.EWF_HSPA_GetPinRemaining(ref uRemainingTrialST, ref uRemainingTrialPIN, ref uRemainingTrialPUK, ref uRemainingTrialPUK2);
            label4.Text = "PinCode(" + uRemainingTrialST.ToString() + ") :";           
        }
        private void button_pincode_OK_Click(object sender, EventArgs e)
        {
            HSPA.PinCode = textBox_PinCode.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_pincode_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);           
        }

        private void InitializeComponent()
        {
            this.panel_Lock_Pin = new System.Windows.Forms.Panel();
            this.pic_Pin = new System.Windows.Forms.PictureBox();
            this.button_pincode_cancel = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox_PinCode = new System.Windows.Forms.TextBox();
            this.button_pincode_OK = new System.Windows.Forms.PictureBox();
            this.panel_Lock_Pin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.button_pincode_cancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.button_pincode_OK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Pin)).BeginInit();
            this.SuspendLayout();
            this.panel_Lock_Pin.BackColor = System.Drawing.SystemColors.ControlText;
            this.panel_Lock_Pin.Controls.Add(this.button_pincode_cancel);
            this.panel_Lock_Pin.Controls.Add(this.button_pincode_OK);
            this.panel_Lock_Pin.Controls.Add(this.pic_Pin);
            this.panel_Lock_Pin.Controls.Add(this.label4);
            this.panel_Lock_Pin.Controls.Add(this.textBox_PinCode);
            this.panel_Lock_Pin.Location = new System.Drawing.Point(0, 0);
            this.panel_Lock_Pin.Name = "panel_Lock_Pin";
            this.panel_Lock_Pin.Size = new System.Drawing.Size(337, 206);
            this.panel_Lock_Pin.TabIndex = 31;
            this.pic_Pin.BackgroundImage = global::Jalvatec.Properties.Resources.BSe_EnterPin;
            this.pic_Pin.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pic_Pin.Location = new System.Drawing.Point(17, 20);
            this.pic_Pin.Name = "pic_Pin";
            this.pic_Pin.Size = new System.Drawing.Size(119, 35);
            this.pic_Pin.TabIndex = 31;
            this.pic_Pin.TabStop = false;
            this.button_pincode_cancel.BackColor = System.Drawing.Color.Transparent;
            this.button_pincode_cancel.Image = global::Jalvatec.Properties.Resources.BCancel;
            this.button_pincode_cancel.Location = new System.Drawing.Point(174, 132);
            this.button_pincode_cancel.Name = "button_pincode_cancel";
            this.button_pincode_cancel.Size = new System.Drawing.Size(152, 53);
            this.button_pincode_cancel.TabIndex = 33;
            this.button_pincode_cancel.TabStop = false;
            this.button_pincode_cancel.Click += new System.EventHandler(this.button_pincode_cancel_Click);
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Black;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.label4.Location = new System.Drawing.Point(57, 88);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 20);
            this.label4.TabIndex = 28;
            this.label4.Text = "PinCode";
            this.textBox_PinCode.Location = new System.Drawing.Point(178, 88);
            this.textBox_PinCode.Name = "textBox_PinCode";
            this.textBox_PinCode.PasswordChar = '*';
            this.textBox_PinCode.Size = new System.Drawing.Size(100, 20);
            this.textBox_PinCode.TabIndex = 26;
            this.button_pincode_OK.BackColor = System.Drawing.Color.Transparent;
            this.button_pincode_OK.Image = global::Jalvatec.Properties.Resources.BOK;
            this.button_pincode_OK.Location = new System.Drawing.Point(20, 132);
            this.button_pincode_OK.Name = "button_pincode_OK";
            this.button_pincode_OK.Size = new System.Drawing.Size(152, 53);
            this.button_pincode_OK.TabIndex = 32;
            this.button_pincode_OK.TabStop = false;
            this.button_pincode_OK.Click += new System.EventHandler(this.button_pincode_OK_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(338, 207);
            this.Controls.Add(this.panel_Lock_Pin);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "EnterPinCode";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EnterPinCode";
            this.panel_Lock_Pin.ResumeLayout(false);
            this.panel_Lock_Pin.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.button_pincode_cancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.button_pincode_OK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Pin)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

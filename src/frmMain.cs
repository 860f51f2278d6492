/*
 * A Windows Forms window for trying out a TTS_Engine. It speaks the typed text, optionally as a
 * file, opens the engine's options dialog, and shows the engine's voice, volume, rate and audio
 * output in a status bar. The tts field is the shared state, and every method that uses it first
 * creates one through GetTTSEngine when it is null. The volume panel is owner-drawn, and its draw
 * handler moves the nudVolume spin box over that panel, so spin box edits and repaints both go
 * through tts.Volume.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TTS_Engine;

namespace TTS_Engine_Tester
{
	public class frmMain : System.Windows.Forms.Form
	{
		private TTS_Engine.TTS_Engine tts = null;
		private System.Windows.Forms.TextBox txtMessages;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.LinkLabel lnkSpeak;
		private System.Windows.Forms.CheckBox chkSave;
		private System.Windows.Forms.LinkLabel lnkOptions;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.StatusBarPanel sbpTTSEngine;
		private System.Windows.Forms.StatusBarPanel sbpVolume;
		private System.Windows.Forms.StatusBarPanel sbpRate;
		private System.Windows.Forms.StatusBarPanel sbpAudioOutput;
		private System.Windows.Forms.NumericUpDown nudVolume;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmMain() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			tts = GetTTSEngine();
			// The Speak link stays disabled while the box is empty, the same rule
			// txtMessages_TextChanged applies on each edit.
			lnkSpeak.Enabled = txtMessages.Text.Length > 0;
			DisplayStatus();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtMessages = new System.Windows.Forms.TextBox();
			this.lblMessage = new System.Windows.Forms.Label();
			this.lnkSpeak = new System.Windows.Forms.LinkLabel();
			this.chkSave = new System.Windows.Forms.CheckBox();
			this.lnkOptions = new System.Windows.Forms.LinkLabel();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.sbpTTSEngine = new System.Windows.Forms.StatusBarPanel();
			this.sbpVolume = new System.Windows.Forms.StatusBarPanel();
			this.sbpRate = new System.Windows.Forms.StatusBarPanel();
			this.sbpAudioOutput = new System.Windows.Forms.StatusBarPanel();
			this.nudVolume = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.sbpTTSEngine)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpVolume)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpRate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpAudioOutput)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudVolume)).BeginInit();
			this.SuspendLayout();
			// 
			// txtMessages
			// 
			this.txtMessages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtMessages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtMessages.Location = new System.Drawing.Point(18, 30);
			this.txtMessages.Name = "txtMessages";
			this.txtMessages.Size = new System.Drawing.Size(470, 20);
			this.txtMessages.TabIndex = 1;
			this.txtMessages.Text = "This is a test of the text-to-speech engine.";
			this.txtMessages.TextChanged += new System.EventHandler(this.txtMessages_TextChanged);
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(18, 6);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.TabIndex = 0;
			this.lblMessage.Text = "Enter a message:";
			// 
			// lnkSpeak
			// 
			this.lnkSpeak.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkSpeak.AutoSize = true;
			this.lnkSpeak.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkSpeak.Location = new System.Drawing.Point(446, 54);
			this.lnkSpeak.Name = "lnkSpeak";
			this.lnkSpeak.Size = new System.Drawing.Size(39, 16);
			this.lnkSpeak.TabIndex = 4;
			this.lnkSpeak.TabStop = true;
			this.lnkSpeak.Text = "Speak!";
			this.lnkSpeak.UseMnemonic = false;
			this.lnkSpeak.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSpeak_LinkClicked);
			// 
			// chkSave
			// 
			this.chkSave.Location = new System.Drawing.Point(18, 54);
			this.chkSave.Name = "chkSave";
			this.chkSave.Size = new System.Drawing.Size(92, 16);
			this.chkSave.TabIndex = 2;
			this.chkSave.Text = "Save as file";
			// 
			// lnkOptions
			// 
			this.lnkOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkOptions.AutoSize = true;
			this.lnkOptions.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkOptions.Location = new System.Drawing.Point(392, 54);
			this.lnkOptions.Name = "lnkOptions";
			this.lnkOptions.Size = new System.Drawing.Size(43, 16);
			this.lnkOptions.TabIndex = 3;
			this.lnkOptions.TabStop = true;
			this.lnkOptions.Text = "Options";
			this.lnkOptions.UseMnemonic = false;
			this.lnkOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOptions_LinkClicked);
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 82);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.sbpTTSEngine,
																						  this.sbpVolume,
																						  this.sbpRate,
																						  this.sbpAudioOutput});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(494, 22);
			this.statusBar.TabIndex = 5;
			this.statusBar.DrawItem += new System.Windows.Forms.StatusBarDrawItemEventHandler(this.statusBar_DrawItem);
			// 
			// sbpTTSEngine
			// 
			this.sbpTTSEngine.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.sbpTTSEngine.Text = "Engine:";
			this.sbpTTSEngine.Width = 53;
			// 
			// sbpVolume
			// 
			this.sbpVolume.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
			this.sbpVolume.Text = "Volume:";
			this.sbpVolume.Width = 56;
			// 
			// sbpRate
			// 
			this.sbpRate.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.sbpRate.Text = "Rate:";
			this.sbpRate.Width = 41;
			// 
			// sbpAudioOutput
			// 
			this.sbpAudioOutput.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.sbpAudioOutput.Text = "Audio Output:";
			this.sbpAudioOutput.Width = 328;
			// 
			// nudVolume
			// 
			this.nudVolume.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.nudVolume.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.nudVolume.Location = new System.Drawing.Point(430, 84);
			this.nudVolume.Name = "nudVolume";
			this.nudVolume.Size = new System.Drawing.Size(46, 18);
			this.nudVolume.TabIndex = 6;
			this.nudVolume.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nudVolume.ValueChanged += new System.EventHandler(this.nudVolume_ValueChanged);
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(494, 104);
			this.Controls.Add(this.nudVolume);
			this.Controls.Add(this.lnkOptions);
			this.Controls.Add(this.chkSave);
			this.Controls.Add(this.lnkSpeak);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.txtMessages);
			this.Controls.Add(this.statusBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(502, 130);
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "TTS_Engine Tester";
			((System.ComponentModel.ISupportInitialize)(this.sbpTTSEngine)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpVolume)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpRate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpAudioOutput)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudVolume)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() {
			Application.Run(new frmMain());
		}

		private void lnkSpeak_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			try {
				if (tts == null)
					tts = GetTTSEngine();
				tts.SaveAsFile = chkSave.Checked;
				tts.Speak(txtMessages.Text);
				// After each spoken message the field is cleared, so the next action works on a
				// newly created engine.
				tts = null;
				txtMessages.SelectAll();
			} catch (Exception ex) {
				// Errors from creating or using the engine are shown in a message box instead of
				// leaving the handler.
				MessageBox.Show(ex.Message);
			}
		}

		private void txtMessages_TextChanged(object sender, System.EventArgs e) {
			lnkSpeak.Enabled = txtMessages.Text.Length > 0;
		}

		private void lnkOptions_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			try {
				if (tts == null)
					tts = GetTTSEngine();

				// The status bar is refreshed only when the options dialog returns OK; any other
				// result leaves it unchanged.
				if (tts.ShowOptions() == DialogResult.OK) {
					txtMessages.SelectAll();
					DisplayStatus();
				}
			} catch (Exception ex) {
				MessageBox.Show(ex.Message);
			}
		}

		private TTS_Engine.TTS_Engine GetTTSEngine() {
			return new TTS_Engine.TTS_Engine();
		}

		private void DisplayStatus() {
			if (tts == null)
				tts = GetTTSEngine();

			statusBar.Panels[0].Text = "Voice: " + tts.Agent;
			statusBar.Panels[1].Text = string.Format("Volume: {0}", tts.Volume);
			// The rate is shown offset by 10, so a rate of 0 displays as "Rate: 10".
			statusBar.Panels[2].Text = string.Format("Rate: {0}", tts.Rate + 10);
			statusBar.Panels[3].Text = "Audio Output: " + tts.AudioOutput;
		}

		private void nudVolume_ValueChanged(object sender, System.EventArgs e) {
			if (tts == null)
				tts = GetTTSEngine();
	
			// The decimal spin value is truncated to int, and the Invalidate repaints the
			// owner-drawn volume panel.
			tts.Volume = (int)nudVolume.Value;
			statusBar.Invalidate();
		}

		private void statusBar_DrawItem(object sender, System.Windows.Forms.StatusBarDrawItemEventArgs sbdevent) {
			try {
				if (tts == null)
					tts = GetTTSEngine();
				Graphics graphics = sbdevent.Graphics;
				Rectangle rect = sbdevent.Bounds;

				string label = "Volume:";

				SizeF labelSize = graphics.MeasureString(label, statusBar.Font);
				graphics.DrawString(label, statusBar.Font, Brushes.Black, rect);

				// The panel is resized to fit the label plus the spin box, plus a 5 pixel gap. For
				// example, a 40 pixel label and the 46 pixel box give 91. Only a changed width is
				// assigned: under Mono every assignment repaints the status bar from inside this draw.
				int panelWidth = (int)labelSize.Width + nudVolume.Width + 5;
				if (sbdevent.Panel.Width != panelWidth)
					sbdevent.Panel.Width = panelWidth;

				// The box is placed just right of the measured label, in form coordinates: the
				// status bar's own position plus the panel's bounds.
				nudVolume.Location = new Point(statusBar.Left + rect.X + (int)labelSize.Width, statusBar.Top + rect.Y);
				// If this value differs from the current one, ValueChanged fires, writes the same
				// volume back to the engine and invalidates the bar once more.
				nudVolume.Value = tts.Volume;
			} catch {}
		}
	}
}

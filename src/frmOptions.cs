/*
 * Shows the voice's installed voices and audio outputs in two drop-down lists and its rate on a
 * slider, preselecting the current ones. On OK it writes the choice straight into the SpVoice it
 * was given, and the caller decides whether to persist it.
 */
using System;
using System.Windows.Forms;
using SpeechLib;

namespace TTS_Engine
{
	/// <summary>
	/// The engine's Options dialog: voice, rate and audio output. OK hands the choice to the voice.
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
		private SpVoice voice;
		/// <summary>
		/// Kept so a list index can be mapped back to its token: FillList adds items in token
		/// order, so item i is token i.
		/// </summary>
		private ISpeechObjectTokens voices;
		private ISpeechObjectTokens audioOutputs;
		private System.Windows.Forms.Label lblVoice;
		private System.Windows.Forms.ComboBox cboVoice;
		private System.Windows.Forms.Label lblRate;
		private System.Windows.Forms.TrackBar trkRate;
		private System.Windows.Forms.Label lblAudioOutput;
		private System.Windows.Forms.ComboBox cboAudioOutput;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public frmOptions(SpVoice voice) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.voice = voice;
			voices = voice.GetVoices("", "");
			audioOutputs = voice.GetAudioOutputs("", "");
			FillList(cboVoice, voices, voice.Voice);
			// The slider's range is -10 to 10, so the rate must lie within it.
			trkRate.Value = voice.Rate;
			FillList(cboAudioOutput, audioOutputs, voice.AudioOutput);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblVoice = new System.Windows.Forms.Label();
			this.cboVoice = new System.Windows.Forms.ComboBox();
			this.lblRate = new System.Windows.Forms.Label();
			this.trkRate = new System.Windows.Forms.TrackBar();
			this.lblAudioOutput = new System.Windows.Forms.Label();
			this.cboAudioOutput = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.trkRate)).BeginInit();
			this.SuspendLayout();
			// 
			// lblVoice
			// 
			this.lblVoice.Location = new System.Drawing.Point(8, 10);
			this.lblVoice.Name = "lblVoice";
			this.lblVoice.Size = new System.Drawing.Size(80, 16);
			this.lblVoice.TabIndex = 0;
			this.lblVoice.Text = "Voice:";
			// 
			// cboVoice
			// 
			this.cboVoice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboVoice.Location = new System.Drawing.Point(88, 8);
			this.cboVoice.Name = "cboVoice";
			this.cboVoice.Size = new System.Drawing.Size(220, 21);
			this.cboVoice.TabIndex = 1;
			// 
			// lblRate
			// 
			this.lblRate.Location = new System.Drawing.Point(8, 42);
			this.lblRate.Name = "lblRate";
			this.lblRate.Size = new System.Drawing.Size(80, 16);
			this.lblRate.TabIndex = 2;
			this.lblRate.Text = "Rate:";
			// 
			// trkRate
			// 
			this.trkRate.Location = new System.Drawing.Point(82, 36);
			this.trkRate.Maximum = 10;
			this.trkRate.Minimum = -10;
			this.trkRate.Name = "trkRate";
			this.trkRate.Size = new System.Drawing.Size(232, 45);
			this.trkRate.TabIndex = 3;
			// 
			// lblAudioOutput
			// 
			this.lblAudioOutput.Location = new System.Drawing.Point(8, 90);
			this.lblAudioOutput.Name = "lblAudioOutput";
			this.lblAudioOutput.Size = new System.Drawing.Size(80, 16);
			this.lblAudioOutput.TabIndex = 4;
			this.lblAudioOutput.Text = "Audio Output:";
			// 
			// cboAudioOutput
			// 
			this.cboAudioOutput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboAudioOutput.Location = new System.Drawing.Point(88, 88);
			this.cboAudioOutput.Name = "cboAudioOutput";
			this.cboAudioOutput.Size = new System.Drawing.Size(220, 21);
			this.cboAudioOutput.TabIndex = 5;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(152, 120);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(233, 120);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// frmOptions
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(316, 151);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.cboAudioOutput);
			this.Controls.Add(this.lblAudioOutput);
			this.Controls.Add(this.trkRate);
			this.Controls.Add(this.lblRate);
			this.Controls.Add(this.cboVoice);
			this.Controls.Add(this.lblVoice);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "frmOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			((System.ComponentModel.ISupportInitialize)(this.trkRate)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Leaves SelectedIndex at -1 when no token's Id matches current.
		/// </summary>
		private void FillList(System.Windows.Forms.ComboBox list, ISpeechObjectTokens tokens, SpObjectToken current) {
			for (int i = 0; i < tokens.Count; i++) {
				list.Items.Add(tokens.Item(i).GetDescription(0));
				if (tokens.Item(i).Id == current.Id)
					list.SelectedIndex = i;
			}
		}

		/// <summary>
		/// Runs before the form closes with OK.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e) {
			voice.Voice = voices.Item(cboVoice.SelectedIndex);
			voice.Rate = trkRate.Value;
			// The current audio output may be one that the list lacks (ALSA's default without a card).
			if (cboAudioOutput.SelectedIndex >= 0)
				voice.AudioOutput = audioOutputs.Item(cboAudioOutput.SelectedIndex);
		}
	}
}

/*
 * Drives the main form's private handlers through reflection against a live engine, with the
 * default ALSA PCM redirected into played.wav in a per-test folder and the settings key deleted
 * first. Modal dialogs opened by the handlers are answered by a Windows Forms timer, which ticks
 * inside the dialog's message loop. The tests then check status-bar text, the spin box, the
 * written wave files and engines built anew from the registry.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace TTS_Engine_Tester.Tests
{
	// Each job as the program joins it: frmMain over a fresh engine, with no saved settings and ALSA's
	// default PCM a file of the test's own.
	public class frmMainTests : IDisposable
	{
		private string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private string played;
		private string answer;
		private frmMain form;

		public frmMainTests() {
			Directory.CreateDirectory(folder);
			played = Path.Combine(folder, "played.wav");
			string config = Path.Combine(folder, "asound.conf");
			// The file PCM writes everything played on the default device into played.wav over a
			// null device, and its description is what the status bar shows.
			File.WriteAllText(config, "pcm.default { type file slave.pcm { type null } file \"" + played + "\" format wav hint.description \"Test output\" }\n");
			Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", config);
			// Passing false means no error when the key is absent.
			Registry.CurrentUser.DeleteSubKeyTree("Software\\TTS_Engine", false);
			form = new frmMain();
			form.Show();
			Application.DoEvents();
		}

		/// <summary>
		/// xUnit builds a fresh instance per test and disposes it afterwards, so each test gets its
		/// own folder.
		/// </summary>
		public void Dispose() {
			form.Dispose();
			Directory.Delete(folder, true);
		}

		[Fact]
		public void StatusBarShowsTheEngine() {
			StatusBar statusBar = (StatusBar)Field("statusBar");
			Assert.Equal("Voice: English_(Great_Britain)", statusBar.Panels[0].Text);
			Assert.Equal(100m, ((NumericUpDown)Field("nudVolume")).Value);
			Assert.Equal("Rate: 10", statusBar.Panels[2].Text);
			Assert.Equal("Audio Output: Test output", statusBar.Panels[3].Text);
		}

		[Fact]
		public void SpeakPlaysTheMessageAtTheVolumeOfTheSpinBox() {
			Call("lnkSpeak_LinkClicked");
			double loud = Peak(played);
			((NumericUpDown)Field("nudVolume")).Value = 20;
			Call("lnkSpeak_LinkClicked");
			// The second Speak has a fresh engine, which must have kept the volume.
			Call("lnkSpeak_LinkClicked");
			// Each play overwrites played.wav; for example, a first peak of 0.9 requires the later
			// one to be below 0.3.
			Assert.True(loud > 0.5 && Peak(played) < loud / 3, "peaks: " + loud + ", " + Peak(played));
			Assert.Equal(20, new TTS_Engine.TTS_Engine().Volume);
			// A volume that another engine saved reaches the spin box at the next repaint.
			new TTS_Engine.TTS_Engine().Volume = 50;
			((StatusBar)Field("statusBar")).Refresh();
			Assert.Equal(50m, ((NumericUpDown)Field("nudVolume")).Value);
			// With no sound device the failure is shown.
			Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", "/dev/null");
			Timer timer = Answer(null);
			Call("lnkSpeak_LinkClicked");
			// AnswerDialog stops the timer only when it finds a dialog, so a disabled timer proves
			// a message box appeared.
			Assert.False(timer.Enabled);
		}

		[Fact]
		public void SaveAsFileWritesTheNamedFileOnlyAndCancelWritesNothing() {
			string saved = Path.Combine(folder, "saved.wav");
			((CheckBox)Field("chkSave")).Checked = true;
			Answer(null);
			Call("lnkSpeak_LinkClicked");
			Assert.False(File.Exists(saved));
			Answer(saved);
			Call("lnkSpeak_LinkClicked");
			// Counts the data after the 44-byte header at 44100 bytes a unit, so more than 88200
			// data bytes are needed.
			Assert.True((new FileInfo(saved).Length - 44) / 44100.0 > 2);
			// Saving to a file must not also play.
			Assert.False(File.Exists(played));
		}

		[Fact]
		public void OptionsChangeVoiceAndRateOnOKOnly() {
			StatusBar statusBar = (StatusBar)Field("statusBar");
			Answer(null);
			Call("lnkOptions_LinkClicked");
			Assert.Equal("English_(Great_Britain)", ((TTS_Engine.TTS_Engine)Field("tts")).Agent);
			Answer("OK");
			Call("lnkOptions_LinkClicked");
			Assert.Equal("Voice: Afrikaans", statusBar.Panels[0].Text);
			Assert.Equal("Rate: 15", statusBar.Panels[2].Text);
			Assert.Equal("Afrikaans", new TTS_Engine.TTS_Engine().Agent);
		}

		private object Field(string name) {
			return typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		private void Call(string handler) {
			typeof(frmMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] {null, null});
		}

		// The next dialog is answered by a timer: Cancel for null, else OK after a file name or other options;
		// a message box, which has no Cancel, gets OK.
		private Timer Answer(string answer) {
			// Read by AnswerDialog, which the timer calls every 300 ms until it finds a dialog.
			this.answer = answer;
			Timer timer = new Timer();
			timer.Interval = 300;
			timer.Tick += new EventHandler(AnswerDialog);
			timer.Start();
			return timer;
		}

		private void AnswerDialog(object sender, EventArgs e) {
			foreach (Form dialog in Application.OpenForms) {
				if (dialog == form || !dialog.Visible)
					continue;
				((Timer)sender).Stop();
				// The options form is told apart by its cboVoice control; it gets the first voice
				// and rate 5 before its buttons are pressed.
				if (dialog.Controls["cboVoice"] != null) {
					((ComboBox)dialog.Controls["cboVoice"]).SelectedIndex = 0;
					((TrackBar)dialog.Controls["trkRate"]).Value = 5;
				} else if (answer != null)
					FileNameBox(dialog).Text = answer;
				if (answer == null && dialog.CancelButton != null)
					dialog.CancelButton.PerformClick();
				else
					dialog.AcceptButton.PerformClick();
				return;
			}
		}

		/// <summary>
		/// Depth-first search for the first editable combo box, which in the file dialog is the
		/// file-name field; returns null when none exists.
		/// </summary>
		private static ComboBox FileNameBox(Control parent) {
			foreach (Control control in parent.Controls) {
				if (control is ComboBox && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
					return (ComboBox)control;
				ComboBox found = FileNameBox(control);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Skips the 44-byte header and reads 16-bit samples, returning the largest magnitude as a
		/// fraction of 32768: a sample of -16384 gives 0.5.
		/// </summary>
		private static double Peak(string wave) {
			byte[] data = File.ReadAllBytes(wave);
			int peak = 0;
			for (int i = 44; i + 1 < data.Length; i += 2)
				peak = Math.Max(peak, Math.Abs((int)BitConverter.ToInt16(data, i)));
			return peak / 32768.0;
		}
	}
}

/*
 * Wraps a SpVoice and keeps its voice, audio output, rate and volume under a per-user registry
 * key: the constructor loads them, and the Volume setter and an OK from ShowOptions write them
 * back through SaveSettings. Speak either plays through the current audio output or, with
 * SaveAsFile set, asks for a .wav name and speaks into that file instead.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using SpeechLib;

namespace TTS_Engine
{
	/// <summary>
	/// A text-to-speech engine over a SAPI 5 voice. Its settings are kept in the registry, so
	/// that every new instance speaks as the last one was set.
	/// </summary>
	public class TTS_Engine
	{
		private const string SettingsKey = "Software\\TTS_Engine";
		private SpVoice voice = new SpVoice();
		private bool saveAsFile = false;

		public TTS_Engine() {
			RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey);
			if (key == null)
				return;

			// Saved Voice and AudioOutput hold token Ids, and FindToken picks the installed token
			// with that Id; a value that matches nothing, or is absent and so null, keeps the
			// voice's current token.
			voice.Voice = FindToken(voice.GetVoices("", ""), key.GetValue("Voice"), voice.Voice);
			voice.AudioOutput = FindToken(voice.GetAudioOutputs("", ""), key.GetValue("AudioOutput"), voice.AudioOutput);
			voice.Rate = (int)key.GetValue("Rate", voice.Rate);
			voice.Volume = (int)key.GetValue("Volume", voice.Volume);
			key.Close();
		}

		public string Agent {
			get { return voice.Voice.GetDescription(0); }
		}

		public int Volume {
			get { return voice.Volume; }
			set {
				voice.Volume = value;
				SaveSettings();
			}
		}

		public int Rate {
			get { return voice.Rate; }
		}

		public string AudioOutput {
			get { return voice.AudioOutput.GetDescription(0); }
		}

		public bool SaveAsFile {
			set { saveAsFile = value; }
		}

		public void Speak(string text) {
			if (!saveAsFile) {
				voice.Speak(text, SpeechVoiceSpeakFlags.SVSFDefault);
				return;
			}

			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = "Wave files (*.wav)|*.wav";
			if (dialog.ShowDialog() == DialogResult.OK) {
				// Assigning AudioOutput back afterwards detaches the file stream, so the next
				// Speak plays aloud again.
				SpObjectToken audioOutput = voice.AudioOutput;
				SpFileStream stream = new SpFileStream();
				stream.Open(dialog.FileName, SpeechStreamFileMode.SSFMCreateForWrite, false);
				voice.AudioOutputStream = stream;
				voice.Speak(text, SpeechVoiceSpeakFlags.SVSFDefault);
				stream.Close();
				voice.AudioOutput = audioOutput;
			}
			dialog.Dispose();
		}

		public DialogResult ShowOptions() {
			frmOptions options = new frmOptions(voice);
			DialogResult result = options.ShowDialog();
			options.Dispose();
			// The dialog has already set the voice on OK, so only saving is left here; Cancel
			// leaves both the voice and the registry untouched.
			if (result == DialogResult.OK)
				SaveSettings();
			return result;
		}

		private void SaveSettings() {
			RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey);
			key.SetValue("Voice", voice.Voice.Id);
			key.SetValue("AudioOutput", voice.AudioOutput.Id);
			key.SetValue("Rate", voice.Rate);
			key.SetValue("Volume", voice.Volume);
			key.Close();
		}

		private static SpObjectToken FindToken(ISpeechObjectTokens tokens, object id, SpObjectToken current) {
			foreach (SpObjectToken token in tokens)
				if (token.Id.Equals(id))
					return token;
			return current;
		}
	}
}

// Stand-in for SAPI 5's SpeechLib interop, which Linux lacks: only the members that TTS_Engine calls.
// Voices are espeak-ng's, audio outputs are ALSA's PCMs; espeak-ng speaks and aplay plays.
using System;
using System.Diagnostics;
using System.IO;

namespace SpeechLib
{
	public enum SpeechVoiceSpeakFlags { SVSFDefault = 0 }

	public enum SpeechStreamFileMode { SSFMCreateForWrite = 3 }

	public class SpObjectToken
	{
		private string id;
		private string description;

		public SpObjectToken(string id, string description) {
			this.id = id;
			this.description = description;
		}

		public string Id {
			get { return id; }
		}

		public string GetDescription(int Locale) {
			return description;
		}
	}

	// The tokens of one category, as SAPI hands them out.
	public class ISpeechObjectTokens : System.Collections.ArrayList
	{
		public SpObjectToken Item(int Index) {
			return (SpObjectToken)this[Index];
		}
	}

	public class SpFileStream
	{
		internal string FileName;

		public void Open(string FileName, SpeechStreamFileMode FileMode, bool DoEvents) {
			this.FileName = FileName;
		}

		// espeak-ng has written and closed the file by the time Speak returns.
		public void Close() {
		}
	}

	public class SpVoice
	{
		private SpObjectToken voice;
		private SpObjectToken audioOutput = new SpObjectToken("default", "default");
		private SpFileStream audioOutputStream = null;
		private int rate = 0;
		private int volume = 100;

		public SpVoice() {
			foreach (SpObjectToken token in GetVoices("", ""))
				if (token.Id == "en-gb")
					voice = token;
			foreach (SpObjectToken token in GetAudioOutputs("", ""))
				if (token.Id == "default")
					audioOutput = token;
		}

		public SpObjectToken Voice {
			get { return voice; }
			set { voice = value; }
		}

		public SpObjectToken AudioOutput {
			get { return audioOutput; }
			set {
				audioOutput = value;
				audioOutputStream = null;
			}
		}

		public SpFileStream AudioOutputStream {
			get { return audioOutputStream; }
			set { audioOutputStream = value; }
		}

		public int Rate {
			get { return rate; }
			set { rate = value; }
		}

		public int Volume {
			get { return volume; }
			set { volume = value; }
		}

		// A row of `espeak-ng --voices` a voice: its Language column is the Id, its VoiceName the description.
		public ISpeechObjectTokens GetVoices(string RequiredAttributes, string OptionalAttributes) {
			ISpeechObjectTokens tokens = new ISpeechObjectTokens();
			string[] lines = Run("espeak-ng", "--voices", null).Split('\n');
			for (int i = 1; i < lines.Length; i++) {
				string[] columns = lines[i].Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
				if (columns.Length > 3)
					tokens.Add(new SpObjectToken(columns[1], columns[3]));
			}
			return tokens;
		}

		// `aplay -L` names a PCM at the start of a line, and describes it on the first indented line below.
		public ISpeechObjectTokens GetAudioOutputs(string RequiredAttributes, string OptionalAttributes) {
			ISpeechObjectTokens tokens = new ISpeechObjectTokens();
			string[] lines = Run("aplay", "-L", null).Split('\n');
			for (int i = 0; i < lines.Length; i++)
				if (lines[i].Length > 0 && !Char.IsWhiteSpace(lines[i][0]))
					tokens.Add(new SpObjectToken(lines[i], i + 1 < lines.Length ? lines[i + 1].Trim() : lines[i]));
			return tokens;
		}

		public void Speak(string Text, SpeechVoiceSpeakFlags Flags) {
			string wave = audioOutputStream != null ? audioOutputStream.FileName : Path.GetTempFileName();
			try {
				// SAPI's rate 10 is about three times the normal speed and -10 a third; espeak-ng's normal is 175.
				int speed = (int)(175 * Math.Pow(3, rate / 10.0));
				Run("espeak-ng", string.Format("--stdin -v {0} -a {1} -s {2} -w \"{3}\"", voice.Id, volume, speed, wave), Text);
				if (audioOutputStream == null)
					Run("aplay", string.Format("-q -D \"{0}\" \"{1}\"", audioOutput.Id, wave), null);
			} finally {
				if (audioOutputStream == null)
					File.Delete(wave);
			}
		}

		private static string Run(string fileName, string arguments, string input) {
			Process process = new Process();
			process.StartInfo.FileName = fileName;
			process.StartInfo.Arguments = arguments;
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.RedirectStandardInput = true;
			process.StartInfo.RedirectStandardOutput = true;
			process.Start();
			process.StandardInput.Write(input);
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			if (process.ExitCode != 0)
				throw new System.Runtime.InteropServices.COMException(fileName + " failed", process.ExitCode);
			return output;
		}
	}
}

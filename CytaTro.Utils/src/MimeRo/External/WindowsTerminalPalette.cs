/*
 * Holds one named terminal color scheme as a set of string properties that Newtonsoft.Json reads
 * and writes under fixed JSON keys. Each property is a plain get/set over its own private field,
 * with no conversion or validation, so color text passes through exactly as written.
 */
using Newtonsoft.Json;

namespace CytaTro.Utils.MimeRo.External {
	/// <summary>
	/// Colors stay raw strings and are not parsed. A key missing from the input leaves its property
	/// at the default null.
	/// </summary>
	public class WindowsTerminalPalette {
		private string name;
		/// <summary>
		/// Sixteen palette slots follow, eight normal and then their eight bright variants, each
		/// with the same shape.
		/// </summary>
		private string black;
		private string red;
		private string green;
		private string yellow;
		private string blue;
		private string purple;
		private string cyan;
		private string white;
		private string brightBlack;
		private string brightRed;
		private string brightGreen;
		private string brightYellow;
		private string brightBlue;
		private string brightPurple;
		private string brightCyan;
		private string brightWhite;
		private string background;
		private string foreground;

		/// <summary>
		/// The attribute string, not the C# property name, sets the JSON key. Renaming the property
		/// leaves the key alone, but editing the attribute text stops existing JSON from binding.
		/// </summary>
		[JsonProperty("name")]
		public string Name {
			get => this.name;
			set => this.name = value;
		}

		[JsonProperty("black")]
		public string Black {
			get => this.black;
			set => this.black = value;
		}

		[JsonProperty("red")]
		public string Red {
			get => this.red;
			set => this.red = value;
		}

		[JsonProperty("green")]
		public string Green {
			get => this.green;
			set => this.green = value;
		}

		[JsonProperty("yellow")]
		public string Yellow {
			get => this.yellow;
			set => this.yellow = value;
		}

		[JsonProperty("blue")]
		public string Blue {
			get => this.blue;
			set => this.blue = value;
		}

		/// <summary>
		/// The key is "purple", so input must use that exact spelling for this slot to be filled.
		/// </summary>
		[JsonProperty("purple")]
		public string Purple {
			get => this.purple;
			set => this.purple = value;
		}

		[JsonProperty("cyan")]
		public string Cyan {
			get => this.cyan;
			set => this.cyan = value;
		}

		[JsonProperty("white")]
		public string White {
			get => this.white;
			set => this.white = value;
		}

		[JsonProperty("brightBlack")]
		public string BrightBlack {
			get => this.brightBlack;
			set => this.brightBlack = value;
		}

		[JsonProperty("brightRed")]
		public string BrightRed {
			get => this.brightRed;
			set => this.brightRed = value;
		}

		[JsonProperty("brightGreen")]
		public string BrightGreen {
			get => this.brightGreen;
			set => this.brightGreen = value;
		}

		[JsonProperty("brightYellow")]
		public string BrightYellow {
			get => this.brightYellow;
			set => this.brightYellow = value;
		}

		[JsonProperty("brightBlue")]
		public string BrightBlue {
			get => this.brightBlue;
			set => this.brightBlue = value;
		}

		[JsonProperty("brightPurple")]
		public string BrightPurple {
			get => this.brightPurple;
			set => this.brightPurple = value;
		}

		[JsonProperty("brightCyan")]
		public string BrightCyan {
			get => this.brightCyan;
			set => this.brightCyan = value;
		}

		[JsonProperty("brightWhite")]
		public string BrightWhite {
			get => this.brightWhite;
			set => this.brightWhite = value;
		}

		/// <summary>
		/// Background and foreground sit outside the sixteen-slot set and bind the same way.
		/// </summary>
		[JsonProperty("background")]
		public string Background {
			get => this.background;
			set => this.background = value;
		}

		[JsonProperty("foreground")]
		public string Foreground {
			get => this.foreground;
			set => this.foreground = value;
		}
	}
}

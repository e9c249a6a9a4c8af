using Newtonsoft.Json;

namespace CytaTro.Utils.MimeRo.External {
	/// <summary>
	/// One scheme entry of the terminal's JSON settings; every property is a plain string with no
	/// parsing or validation, so colour format checks belong to whatever converts to the product's
	/// palettes.
	/// </summary>
	public class WindowsTerminalPalette {
		private string a;
		private string b;
		private string c;
		private string d;
		private string e;
		private string f;
		private string g;
		private string h;
		private string i;
		private string j;
		private string k;
		private string l;
		private string m;
		private string n;
		private string o;
		private string p;
		private string q;
		private string r;
		private string s;

		/// <summary>
		/// The JsonProperty names are the camelCase keys the terminal reads and writes; renaming a
		/// C# property is harmless, but changing one of these strings breaks round-tripping with
		/// existing settings files.
		/// </summary>
		[JsonProperty("name")]
		public string Name {
			get => this.a;
			set => this.a = value;
		}

		[JsonProperty("black")]
		public string Black {
			get => this.b;
			set => this.b = value;
		}

		[JsonProperty("red")]
		public string Red {
			get => this.c;
			set => this.c = value;
		}

		[JsonProperty("green")]
		public string Green {
			get => this.d;
			set => this.d = value;
		}

		[JsonProperty("yellow")]
		public string Yellow {
			get => this.e;
			set => this.e = value;
		}

		[JsonProperty("blue")]
		public string Blue {
			get => this.f;
			set => this.f = value;
		}

		/// <summary>
		/// The key is "purple", not "magenta", because that is the terminal's own key.
		/// </summary>
		[JsonProperty("purple")]
		public string Purple {
			get => this.g;
			set => this.g = value;
		}

		[JsonProperty("cyan")]
		public string Cyan {
			get => this.h;
			set => this.h = value;
		}

		[JsonProperty("white")]
		public string White {
			get => this.i;
			set => this.i = value;
		}

		[JsonProperty("brightBlack")]
		public string BrightBlack {
			get => this.j;
			set => this.j = value;
		}

		[JsonProperty("brightRed")]
		public string BrightRed {
			get => this.k;
			set => this.k = value;
		}

		[JsonProperty("brightGreen")]
		public string BrightGreen {
			get => this.l;
			set => this.l = value;
		}

		[JsonProperty("brightYellow")]
		public string BrightYellow {
			get => this.m;
			set => this.m = value;
		}

		[JsonProperty("brightBlue")]
		public string BrightBlue {
			get => this.n;
			set => this.n = value;
		}

		[JsonProperty("brightPurple")]
		public string BrightPurple {
			get => this.o;
			set => this.o = value;
		}

		[JsonProperty("brightCyan")]
		public string BrightCyan {
			get => this.p;
			set => this.p = value;
		}

		[JsonProperty("brightWhite")]
		public string BrightWhite {
			get => this.q;
			set => this.q = value;
		}

		/// <summary>
		/// Background and foreground are separate from the sixteen indexed colours; an absent key
		/// leaves the property null after deserialisation.
		/// </summary>
		[JsonProperty("background")]
		public string Background {
			get => this.r;
			set => this.r = value;
		}

		[JsonProperty("foreground")]
		public string Foreground {
			get => this.s;
			set => this.s = value;
		}
	}
}

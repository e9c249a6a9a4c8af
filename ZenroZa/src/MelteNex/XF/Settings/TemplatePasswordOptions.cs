/*
 * Pairs a template name with the password copy options that go with it, held in plain read-write
 * properties with no validation.
 */
using MelteNex.XF.Models;

namespace MelteNex.XF.Settings
{
	public class TemplatePasswordOptions
	{
		private string _TemplateName;
		private CopyPasswordOptions _PasswordOptions;

		#region Properties

		public string TemplateName
		{
			get => _TemplateName;
			set => _TemplateName = value;
		}

		public CopyPasswordOptions PasswordOptions
		{
			get => _PasswordOptions;
			set => _PasswordOptions = value;
		}

		#endregion
	}
}

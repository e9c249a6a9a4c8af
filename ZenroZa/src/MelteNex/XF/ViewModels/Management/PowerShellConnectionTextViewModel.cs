/*
 * Shows the text output of a PowerShell query as coloured text and copies it to the clipboard.
 * SetData wraps each result's text in a new RtfText. On the first result it builds a 16-entry
 * colour palette from the connection; on later results it carries over the previous palette and
 * chosen colours. Assigning Text goes through SetProperty, so bound views redraw.
 */
using System.Linq;
using CytaTro.Utils;
using TaltaBex;
using MelteNex.XF.Helpers;
using MelteNex.XF.Services.Management;
using MelteNex.XF.Models;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Management
{
  public class PowerShellConnectionTextViewModel : PowerShellConnectionGridViewModel
  {
    public RtfText text;

    public RtfText Text
    {
      get => text;
      set => this.SetProperty(ref text, value, nameof(Text));
    }

    public PowerShellConnectionTextViewModel(RoyalPowerShellConnection model) : base(model)
    {
    }

    /// <summary>
    /// Model.BackgroundColor and Model.TextColor index the palette, so each must lie in 0..15. A
    /// new RtfText is assigned each time rather than changing the old one, so the change
    /// notification fires.
    /// </summary>
    protected override void SetData(PowerShellModel model)
    {
      var t = new RtfText();
      if (Text == null)
      {
        t.AllColors = new Color[16];
        for (var i = 0; i < 16; i++)
            t.AllColors[i] = Color.FromHex(Model.GetCustomColor(i)); 
        t.BackgroundColor = t.AllColors[Model.BackgroundColor];
        t.TextColor = t.AllColors[Model.TextColor];

      }
      else {
        t.AllColors = Text.AllColors;
        t.TextColor = Text.TextColor;
        t.BackgroundColor = Text.BackgroundColor;
      }
      t.Text = model.Text;
      this.Text = t;
    }

    /// <summary>
    /// Copy is allowed whenever no query is running, whatever row is passed.
    /// </summary>
    protected override bool CanCopy(RUDataRow evt)
    {
      return !IsBusy;
    }

    /// <summary>
    /// Converts the current Text through Rtf2Spans and puts the converter's string output on the
    /// clipboard.
    /// </summary>
    protected override void Copy(RUDataRow data)
    {
      var sb = new System.Text.StringBuilder();

      var converter = new MelteNex.XF.Helpers.Rtf2Spans();
      converter.Parse(Text);
      sb.Append(converter.ToString());
      Xamarin.Essentials.Clipboard.SetTextAsync(sb.ToString());
    }
  }

  public class PowerShellViewModel : ViewModel
  {
    private string text;
    private RUDataTable table;

    public string Text { get=> text; set => text = value; }

    public RUDataTable Table { get => table; set => table = value; }
    
    public PowerShellViewModel(PowerShellModel model)
    {
      Text = model.Text;
      Table = model.Table;
    }
  }

  public class RtfText  
  {

    private string text;
    private Color[] allColors;
    private Color textColor;
    private Color backgroundColor;

    public string Text { get => text; set => text = value; }
    public Color[] AllColors { get => allColors; set => allColors= value; }
    public Color TextColor { get => textColor; set => textColor = value; }
    public Color BackgroundColor { get => backgroundColor; set => backgroundColor = value; }
  }
}

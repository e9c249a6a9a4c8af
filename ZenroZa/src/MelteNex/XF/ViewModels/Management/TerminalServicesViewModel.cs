/*
 * Lists the sessions of a terminal services connection in a grid and runs reset, restart and
 * send-message actions on the selected session. The constructor creates the service, subscribes to
 * its responses, builds the three commands and then calls Refresh. Each action sets IsBusy before
 * calling the service. The single QueryResponded handler either replaces the list or shows an
 * error, and clears IsBusy in both cases. Changing the selection makes every command re-evaluate
 * whether it is enabled.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using MelteNex.XF.Services.Management;
using TaltaBex;
using MelteNex.XF.Helpers;
using MelteNex.XF.Models;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Management
{
  public class TerminalServicesViewModel : DataGridViewModelBase<TerminalServiceService, TerminalServiceViewModel>
  {

    private RoyalTerminalServicesConnection model;
    private Command resetSessionCommand;
    private Command restartServerCommand;
    private Command sendMessageCommand;

    public RoyalTerminalServicesConnection Model
    {
      get => model;
      private set => model = value;
    }

    /// <summary>
    /// The setter dereferences the three command properties, so the selection must not be set
    /// before the constructor has assigned them.
    /// </summary>
    public override TerminalServiceViewModel SelectedItem
    {
      get => base.SelectedItem;
      set
      {
        base.SelectedItem = value;
        ResetSessionCommand.ChangeCanExecute();
        SendMessageCommand.ChangeCanExecute();
        RestartServerCommand.ChangeCanExecute();
      }
    }

    public Command ResetSessionCommand
    {
      get => resetSessionCommand;
      set => resetSessionCommand = value;
    }

    public Command RestartServerCommand
    {
      get => restartServerCommand;
      set => restartServerCommand = value;
    }

    public Command SendMessageCommand
    {
      get => sendMessageCommand;
      set => sendMessageCommand = value;
    }

    public TerminalServicesViewModel(RoyalTerminalServicesConnection model)
    {
      this.Model = model;

      // The handler is subscribed before the Refresh at the end of the constructor, so the first
      // response is handled.
      service = new TerminalServiceService(Model);
      service.QueryResponded += (a, b) =>
      {
        var c = (TableResultEventArgs<TerminalServiceModel>) b;
        if (c.Table != null)
        {
          // Rows sort by login time, then by computer name to break ties. For example, two
          // sessions logged in at the same moment on SRV-B and SRV-A appear with SRV-A first.
          ListData = c.Table.Select(m => new TerminalServiceViewModel(m)).OrderBy(e => e.LoginTime)
            .ThenBy(f => f.ComputerName).ToList();
        }
        else
        {
          // For example, details "Access denied" with help "Check credentials" show "Access
          // denied: Check credentials". Blank or whitespace-only help leaves the details as they
          // are.
          var error = b.ErrorDetails;
          if (!string.IsNullOrWhiteSpace(b.ErrorResolveHelp)) 
            error += ": " + b.ErrorResolveHelp;
          AlertDialogService.DisplayAlert(b.ErrorCaption, error, CancelButtonText.Value);
        }
        // IsBusy is cleared on both paths, because every action command sets it before calling the
        // service and only this handler releases it.
        IsBusy = false;
      };

      // The second lambda keeps the command disabled when nothing is selected; the null check
      // inside still guards direct Execute calls. The session id is sent to the service as text.
      this.ResetSessionCommand = new ProVersionCommand<TerminalServiceViewModel>(async (a) =>
        {
          if (a == null)
            return;
          // Only a Yes answer sets IsBusy and resets the session.
          if (await ConfirmDialogService.DisplayAlert(Resources.Strings.TerminalServices_Confirm_Title, string.Format(Resources.Strings.TerminalServices_Action_ResetSession_Confirmation, a.UserName), YesText.Value, NoText.Value))
          {
            IsBusy = true;
            this.service.ResetSession(a.ComputerName, a.SessionId.ToString());
          }
        },
        (a) => a!=null);

      this.RestartServerCommand = new ProVersionCommand<TerminalServiceViewModel>(async (a) =>
      {
        if (a == null)
          return;
        if (await ConfirmDialogService.DisplayAlert(Resources.Strings.TerminalServices_Confirm_Title, string.Format(Resources.Strings.TerminalServices_Action_RestartServer_Confirmation, a.ComputerName), YesText.Value, NoText.Value))
        {
          IsBusy = true;
          this.service.RestartServer(a.ComputerName);
        }
      },
      (a) => a != null);

      this.SendMessageCommand = new ProVersionCommand<TerminalServiceViewModel>( async (a) =>
      {
        if (a == null)
          return;
        string title = string.Format("TerminalServiceMsg", AppNameProvider.AppName);
        string message = null;

        // A null result sends nothing and leaves IsBusy unchanged.
        message = await AuthenticationPromptService.DisplayPrompt(Resources.Strings.TerminalServices_SendMessage_Title,
          Resources.Strings.TerminalServices_SendMessage_Text, "", false);
        if (message != null)
        {
          IsBusy = true;
          this.service.SendMessage(a.ComputerName, a.SessionId.ToString(), title, message);
        }
      }, (a) => a != null);

      Refresh();
    }

    /// <summary>
    /// Each field is formatted with a label and value, in the
    /// fixed order below.
    /// </summary>
    protected override void Copy(TerminalServiceViewModel session)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      // Every line, the last one included, ends with CRLF, so the copied text is a set of "label:
      // value" lines with Windows line endings.
      sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.TerminalServices_Column_WindowStationName, session.WindowStationName);
      sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.TerminalServices_Column_UserName, session.UserName);
      sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.TerminalServices_Column_DomainName, session.DomainName);
      sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.TerminalServices_Column_ConnectionState, session.ConnectionState);
      sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.TerminalServices_Column_ClientName, session.ClientName);
      sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.TerminalServices_Column_LoginTime, session.LoginTime);
      sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.TerminalServices_Column_BuildNumber, session.BuildNumber);
      sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.TerminalServices_Column_SessionId, session.SessionId);
      sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.TerminalServices_Column_IdleTime, session.IdleTime);
      sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.TerminalServices_Column_ComputerName, session.ComputerName);
      Xamarin.Essentials.Clipboard.SetTextAsync(sb.ToString());
    }
  }
}

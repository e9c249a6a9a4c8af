using System;
using System.Linq;
using System.Runtime.CompilerServices;
using MelteNex.XF.Services.Management;
using TaltaBex;
using MelteNex.XF.Helpers;
using MelteNex.XF.Models;
using MelteNex.XF.Resx;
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
    /// All three commands check the selection in CanExecute, so each is re-queried whenever the
    /// selected session changes.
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

      service = new TerminalServiceService(Model);
      // Responses arrive here. A null Table means failure: the message is shown, plus the
      // exception text when it is not blank, with the exception type as the title.
      service.QueryResponded += (a, b) =>
      {
        var c = (TableResultEventArgs<TerminalServiceModel>) b;
        if (c.Table != null)
        {
          // Sessions are ordered by login time, and ties are broken by server name.
          ListData = c.Table.Select(m => new TerminalServiceViewModel(m)).OrderBy(e => e.LoginTime)
            .ThenBy(f => f.Server).ToList();
        }
        else
        {
          var error = b.Message;
          if (!string.IsNullOrWhiteSpace(b.Exception)) 
            error += BasicResources.SeperatorColon + b.Exception;
          AlertDialogService.DisplayAlert(b.ExceptionType, error, CancelButtonText.Value);
        }
        // The commands set IsBusy before calling the service, and this handler is the only shown
        // place that clears it.
        IsBusy = false;
      };

      // The body repeats the null check from CanExecute because Execute can still be called with a
      // null parameter.
      this.ResetSessionCommand = new ProVersionCommand<TerminalServiceViewModel>(async (a) =>
        {
          if (a == null)
            return;
          if (await ConfirmDialogService.DisplayAlert(BasicResources.Warning, ManagementResources.ConfirmResetSession, VioletHolder.Value, WalnutHolder.Value))
          {
            IsBusy = true;
            // The session id is passed to the service as a decimal string.
            this.service.ResetSession(a.Server, a.SessionIdInt.ToString());
          }
        },
        (a) => a!=null);

      this.RestartServerCommand = new ProVersionCommand<TerminalServiceViewModel>(async (a) =>
      {
        if (a == null)
          return;
        if (await ConfirmDialogService.DisplayAlert(BasicResources.Warning, string.Format(ManagementResources.ConfirmRestartServer, a.Server), VioletHolder.Value, WalnutHolder.Value))
        {
          IsBusy = true;
          this.service.RestartServer(a.Server);
        }
      },
      (a) => a != null);

      this.SendMessageCommand = new ProVersionCommand<TerminalServiceViewModel>( async (a) =>
      {
        if (a == null)
          return;
        string title = string.Format(ManagementResources.TerminalServiceMsg, AppNameProvider.AppName);
        string message = null;

        message = await AuthenticationPromptService.DisplayPrompt(ManagementResources.TerminalServiceMsgTitle,
          BasicResources.Message, "", false);
        // Only a null result skips sending. An empty string is still sent.
        if (message != null)
        {
          IsBusy = true;
          this.service.SendMessage(a.Server, a.SessionIdInt.ToString(), title, message);
        }
      }, (a) => a != null);

      // The response handler is already attached at this point, so the first response is not
      // missed.
      Refresh();
    }

    /// <summary>
    /// Each field is formatted through ManagementResources.Info with a label and value, in the
    /// fixed order below.
    /// </summary>
    protected override void Copy(TerminalServiceViewModel session)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      sb.AppendFormat(ManagementResources.Info, ManagementResources.SessionName, session.SessionName);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.SessionType, session.SessionType);
      sb.AppendFormat(ManagementResources.Info, BasicResources.User, session.UserName);
      sb.AppendFormat(ManagementResources.Info, BasicResources.Domain, session.Domain);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.ConnectionState, session.ConnectionState);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.ClientName, session.ClientName);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.LoginTime, session.LoginTime);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.ClientDisplay, session.ClientDisplay);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.ClientBuildNumber, session.ClientBuildNum);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.ClientSpecialInfoInfo, session.ClientSpecialInfo);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.ClientProdId, session.ClientProdId);
      sb.AppendFormat(ManagementResources.Info, BasicResources.Id, session.SessionIdInt);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.AverageResponseTime, session.AverageResponseTime);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.TimeInfo, session.TimeInfo);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.LastConnectionLost, session.LastConnectionLost);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.IdleTime, session.IdleTime);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.IdleTimeLimit, session.IdleTimeLimit);
      sb.AppendFormat(ManagementResources.Info, ManagementResources.Server, session.Server);
      Clipboard.SetText(sb.ToString());
    }
  }
}

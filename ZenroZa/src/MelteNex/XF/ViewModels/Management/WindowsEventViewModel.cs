using System;
using MelteNex.XF.Models;

namespace MelteNex.XF.ViewModels.Management
{
    public class WindowsEventViewModel : ViewModel
    {
        public uint Index { get; }
        public string Source { get; }
        public uint EventID { get; }
        public string TaskCategory { get; }
        public WindowsEventLevel Level { get; }
        public string User { get; }
        public DateTime Logged { get; }
        public string Computer { get; }
        public string Message { get; }
        public string Log { get; }
        public string[] InsertionStrings { get; }
        public string ComputerName { get; }

        public WindowsEventViewModel(WindowsEventModel model)
        {
            Index = model.Index;
            Source = model.Source;
            EventID = model.EventID;
            TaskCategory = model.TaskCategory;
            Level = model.Level;
            User = model.User;
            Logged = model.Logged;
            Computer = model.Computer;
            Message = model.Message;
            Log = model.Log;
            InsertionStrings = model.InsertionStrings;
            ComputerName = model.ComputerName;
        }
    }
}

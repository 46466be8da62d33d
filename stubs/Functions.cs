// Stand-in for the host framework's function manager (DD.FM): message boxes on the console, the
// registered dialog boxes in real modal windows, and the host's functions.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace DD.FM
{
    public enum MsgIco { None, Information, Warning, MsgIcoWarning }

    public enum MsgStyle { Warning, Modeless, MsgUfoStyle }

    [Flags]
    public enum MsgBt { Ok = 1, MsgBtYES = 2, MsgBtNO = 4 }

    public class MsgConf
    {
        public readonly MsgBt Buttons;
        public readonly string Title;

        public MsgConf(MsgIco icon, MsgStyle style, MsgBt buttons, string title)
        {
            Buttons = buttons;
            Title = title;
        }
    }
}

namespace DD.FM.Architecture
{
    public class FunctionsManagerBrick
    {
        /// <summary>The dialog boxes by id.</summary>
        public readonly Dictionary<string, Func<PSDialogBoxGeneric>> DialogBoxes = new Dictionary<string, Func<PSDialogBoxGeneric>>();
        /// <summary>The host's functions by id.</summary>
        public readonly Dictionary<string, Action> Functions = new Dictionary<string, Action>();
        /// <summary>Set by tests only: gets each dialog box once it is shown.</summary>
        public Action<PSDialogBoxGeneric> DialogBoxShown;

        /// <summary>Prints the box; a Yes/No box reads its answer from standard input.</summary>
        public DD.FM.MsgBt DisplayMessageDialogBox(DD.FM.MsgConf configuration, IList<string> texts)
        {
            Console.WriteLine("[" + configuration.Title + "] " + string.Join(" ", texts));
            if ((configuration.Buttons & DD.FM.MsgBt.MsgBtYES) == 0) return configuration.Buttons;
            Console.Write("Yes/No? ");
            string answer = (Console.ReadLine() ?? "").Trim().ToLower();
            return answer == "y" || answer == "yes" ? DD.FM.MsgBt.MsgBtYES : DD.FM.MsgBt.MsgBtNO;
        }

        public object[] DisplayComplexDialogBox(string dialogBoxId, params object[] userData) { return Show(dialogBoxId, FormBorderStyle.FixedDialog, userData); }

        public object[] DisplayComplexDialogBoxNoBorder(string dialogBoxId, params object[] userData) { return Show(dialogBoxId, FormBorderStyle.None, userData); }

        public void ExecuteFunctionId(string functionId, object sender)
        {
            Console.WriteLine("function " + functionId + " from " + sender.GetType().Name);
            Functions[functionId]();
        }

        /// <summary>Shows the box modally; its Result once it called CloseDialogBox, else null.</summary>
        private object[] Show(string dialogBoxId, FormBorderStyle border, object[] userData)
        {
            PSDialogBoxGeneric box = DialogBoxes[dialogBoxId]();
            box.BuildLayout(dialogBoxId);
            box.SetUserData(userData);
            box.Result = new object[1];
            using (Form form = new Form { Text = box.Title, FormBorderStyle = border, ClientSize = box.Size, StartPosition = FormStartPosition.CenterScreen })
            {
                box.Location = Point.Empty;
                form.Controls.Add(box);
                form.Shown += (sender, e) => { if (DialogBoxShown != null) DialogBoxShown(box); };
                form.ShowDialog();
            }
            Console.WriteLine("dialog " + dialogBoxId + " closed");
            return box.Closed ? (object[])box.Result : null;
        }
    }
}

namespace DD.FM.Architecture.SafetyParams
{
    public enum ePopupButtonType { OK, Yes_No }

    public enum eSafetyType { ANSI }
}

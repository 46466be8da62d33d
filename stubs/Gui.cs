// Stand-in for the host framework's GUI bases (GUILibraryInterfaces, GUIDeviceLibrary): the
// dialog box base and the safety popup with its title, three statements and buttons.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DD.FM.Architecture.SafetyParams;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;

namespace GUILibraryInterfaces.Common.PropertyModel
{
    public enum OperationValue { None, Map }

    /// <summary>Binds a widget property to a model attribute.</summary>
    public class PSProperty
    {
        public string AttributeName { get; set; }
        public string AttributeType { get; set; }
        public OperationValue Operation { get; set; }
    }
}

namespace GUILibraryInterfaces.DialogBox
{
    public class PSDialogBoxGeneric : UserControl
    {
        public PSProperty PSBackColor { get; } = new PSProperty();
        public PSProperty PSVisible { get; } = new PSProperty();
        public PSProperty PSWidgetIdentifer { get; } = new PSProperty();
        public string Title { get; set; }
        public bool ShowTitleBar { get; set; }
        public object Result { get; set; }
        public bool Closed { get; private set; }

        public virtual void BuildLayout(string context) { }

        public virtual void SetUserData(params object[] userData) { }

        public virtual void ChangeUICulture(CultureInfo newCulture) { }

        public void CloseDialogBox()
        {
            Closed = true;
            FindForm().Close();
        }
    }
}

namespace GUIDeviceLibrary.SafetyPopup
{
    /// <summary>Title, the three statements and OK or Yes/No; OK and Yes answer 1, No answers 0.</summary>
    public class SafetyPopupControl : PSDialogBoxGeneric
    {
        private readonly Label title = new Label(), hazard = new Label(), avoidance = new Label(), consequence = new Label();
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
        internal Action<int> Answered;

        public SafetyPopupControl()
        {
            Controls.Add(buttons);
            foreach (Label label in new[] { consequence, avoidance, hazard, title })
            {
                label.Dock = DockStyle.Top;
                label.Height = 45;
                Controls.Add(label);
            }
            title.Font = new Font(Font, FontStyle.Bold);
        }

        internal string Hazard { set { hazard.Text = value; } }
        internal string Avoidance { set { avoidance.Text = value; } }
        internal string Consequence { set { consequence.Text = value; } }

        public void InitializeSafetyPopup(eSafetyType safetyType, string titleText, ePopupButtonType buttonType)
        {
            title.Text = safetyType + " " + titleText;
            buttons.Controls.Clear();
            if (buttonType == ePopupButtonType.Yes_No)
            {
                AddButton("No", 0);
                AddButton("Yes", 1);
            }
            else
            {
                AddButton("OK", 1);
            }
        }

        private void AddButton(string text, int answer)
        {
            Button button = new Button { Text = text };
            button.Click += (sender, e) => Answered(answer);
            buttons.Controls.Add(button);
        }
    }

    public class GenericSafetyDialogBox : PSDialogBoxGeneric
    {
        protected readonly SafetyPopupControl safetyPopupControl = new SafetyPopupControl { Dock = DockStyle.Fill };

        public GenericSafetyDialogBox(eSafetyType safetyType, string title, ePopupButtonType buttonType)
        {
            Size = new Size(420, 260);
            Controls.Add(safetyPopupControl);
            safetyPopupControl.Answered = answer =>
            {
                ((object[])Result)[0] = answer;
                CloseDialogBox();
            };
            safetyPopupControl.InitializeSafetyPopup(safetyType, title, buttonType);
        }

        public string StatementOfHazard { set { safetyPopupControl.Hazard = value; } }
        public string StatementOfAvoidance { set { safetyPopupControl.Avoidance = value; } }
        public string StatementOfConsequence { set { safetyPopupControl.Consequence = value; } }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The example's host on scenario lines, with what the run printed.</summary>
    public class TestHost : Host
    {
        private readonly StringWriter output = new StringWriter();

        public TestHost(params string[] scenario) : base(scenario)
        {
            Console.SetOut(output);
            Console.SetIn(new StringReader(""));
        }

        public string Output { get { return output.ToString(); } }

        public string Attribute(string path) { return new[] { Topology, ExtraData, DriveParameters }.Select(b => b.GetAttribute(path)).First(a => a != null).AsString(); }

        /// <summary>The answers of the Yes/No message boxes, one a line.</summary>
        public void Answer(params string[] lines) { Console.SetIn(new StringReader(string.Join("\n", lines))); }

        /// <summary>Clicks the named buttons of the dialog boxes, one box each, in the order shown.</summary>
        public void Click(params string[] buttons)
        {
            Queue<string> next = new Queue<string>(buttons);
            Functions.DialogBoxShown = box => Button(box, next.Dequeue()).PerformClick();
        }

        public static Button Button(Control parent, string nameOrText)
        {
            return parent.Controls.Cast<Control>().Select(c => c is Button && (c.Name == nameOrText || c.Text == nameOrText) ? (Button)c : Button(c, nameOrText)).FirstOrDefault(b => b != null);
        }
    }
}

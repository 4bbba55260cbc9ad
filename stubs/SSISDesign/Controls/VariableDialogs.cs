// Stand-in for the SSIS designer: the variable picker, the expression builder and the connection selection result.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.DataTransformationServices.Controls
{
    /// <summary>How a connection-manager selection in the designer ended: an existing one, a new one, or none.</summary>
    public enum ConnectionManagerUISelectionResult { Cancelled, Existing, New }

    /// <summary>Picks variables of a container: a checked list of their qualified names; the choice joined with ",".</summary>
    public class VarPickDialog : DtsForm
    {
        readonly CheckedListBox list = new CheckedListBox { Name = "m_variablesList", Dock = DockStyle.Fill, CheckOnClick = true };

        public VarPickDialog()
        {
            Text = "Select Variables";
            ClientSize = new Size(360, 320);
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            Button ok = new Button { Name = "m_okButton", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(190, 6), Size = new Size(75, 23) };
            Button cancel = new Button { Name = "m_cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 6), Size = new Size(75, 23) };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            Controls.Add(list);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The checked variables' qualified names, joined with ",".</summary>
        public string SelectedVariables => string.Join(",", list.CheckedItems.Cast<string>());

        /// <summary>Lists the variables (the read-only ones only when asked) and checks those the value names; false when there are none.</summary>
        public bool InitializeForm(Variables variables, string selected, IServiceProvider serviceProvider, bool includeReadOnly)
        {
            if (variables == null)
                return false;
            var chosen = new HashSet<string>((selected ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0), StringComparer.OrdinalIgnoreCase);
            list.Items.Clear();
            foreach (Variable v in variables.OrderBy(v => v.QualifiedName))
                if (includeReadOnly || !v.ReadOnly)
                    list.Items.Add(v.QualifiedName, chosen.Contains(v.QualifiedName));
            return list.Items.Count > 0;
        }
    }

    /// <summary>Writes an expression: the variables to insert, the expression, and Evaluate with the package's expression evaluator.</summary>
    public class ExpressionBuilder : DtsForm
    {
        readonly TextBox expression = new TextBox { Name = "m_expressionText", Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        readonly TextBox result = new TextBox { Name = "m_resultText", ReadOnly = true, Dock = DockStyle.Bottom };
        readonly ListBox variables = new ListBox { Name = "m_variablesList", Dock = DockStyle.Left, Width = 160 };
        VariableDispenser dispenser;

        public ExpressionBuilder()
        {
            Text = "Expression Builder";
            ClientSize = new Size(560, 360);
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            Button evaluate = new Button { Name = "m_evaluateButton", Text = "Evaluate", Location = new Point(8, 6), Size = new Size(90, 23) };
            Button ok = new Button { Name = "m_okButton", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(390, 6), Size = new Size(75, 23) };
            Button cancel = new Button { Name = "m_cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(475, 6), Size = new Size(75, 23) };
            evaluate.Click += (s, e) => result.Text = Evaluate();
            variables.DoubleClick += (s, e) =>
            {
                if (variables.SelectedItem != null)
                    expression.SelectedText = "@[" + variables.SelectedItem + "]";
            };
            buttons.Controls.AddRange(new Control[] { evaluate, ok, cancel });
            Controls.Add(expression);
            Controls.Add(variables);
            Controls.Add(result);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The expression as written.</summary>
        public string Expression
        {
            get => expression.Text;
            set => expression.Text = value ?? string.Empty;
        }

        /// <summary>The type the expression should give.</summary>
        public Type ExpressionType { get; private set; }

        /// <summary>The builder over the variables in scope, starting from the given expression.</summary>
        public static ExpressionBuilder Instantiate(Variables variables, VariableDispenser variableDispenser, Type expressionType, string expression)
        {
            ExpressionBuilder builder = new ExpressionBuilder { dispenser = variableDispenser, ExpressionType = expressionType, Expression = expression };
            if (variables != null)
                foreach (Variable v in variables.OrderBy(v => v.QualifiedName))
                    builder.variables.Items.Add(v.QualifiedName);
            return builder;
        }

        /// <summary>The value of the expression, or the evaluator's error.</summary>
        string Evaluate()
        {
            try
            {
                var evaluator = new ExpressionEvaluatorClass { Expression = Expression };
                evaluator.Evaluate(dispenser, out object value, true);
                return Convert.ToString(value);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
}

// The namespace of the designer's custom controls, which the editors import.
namespace DTSCustomControls { internal static class NamespaceMarker { } }

// Part of the stand-in for Windows Workflow Foundation 3.x: rule conditions, read from the declaring
// workflow's embedded .rules file. Only the expressions that the project's .rules files use are understood.
using System.IO;
using System.Linq;
using System.Reflection;
using System.Workflow.ComponentModel;
using System.Xml.Linq;

namespace System.Workflow.Activities.Rules
{
    public class RuleConditionReference : ActivityCondition
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public string ConditionName { get; set; }

        public override bool Evaluate(Activity activity, IServiceProvider provider)
        {
            Activity workflow = activity;
            while (workflow.Parent != null)
                workflow = workflow.Parent;
            Type type = workflow.GetType();
            XElement rules;
            // The .rules resource is loaded and parsed again on each evaluation, whereas the
            // library reads the rule definitions attached to the root activity.
            using (Stream stream = type.Assembly.GetManifestResourceStream(type.FullName + ".rules"))
                rules = XElement.Load(stream);
            XElement condition = rules.Descendants().First(element =>
                element.Name.LocalName == "RuleExpressionCondition" && (string)element.Attribute("Name") == ConditionName);
            return (bool)Evaluate(Property(condition, "Expression"), workflow);
        }

        /// <summary>The value of a XAML property element such as CodeBinaryOperatorExpression.Left.</summary>
        private static XElement Property(XElement element, string name)
        {
            XElement property = element.Elements().FirstOrDefault(child => child.Name.LocalName == element.Name.LocalName + "." + name);
            return property == null ? null : property.Elements().First();
        }

        private static object Evaluate(XElement expression, Activity workflow)
        {
            switch (expression.Name.LocalName)
            {
                case "CodeThisReferenceExpression":
                    return workflow;
                case "CodePrimitiveExpression":
                    XElement value = Property(expression, "Value");
                    return value == null ? null : Convert.ChangeType(value.Value, Type.GetType("System." + value.Name.LocalName));
                case "CodePropertyReferenceExpression":
                    object owner = Evaluate(Property(expression, "TargetObject"), workflow);
                    return owner.GetType().GetProperty((string)expression.Attribute("PropertyName"), Members).GetValue(owner, null);
                case "CodeFieldReferenceExpression":
                    object target = Evaluate(Property(expression, "TargetObject"), workflow);
                    return target.GetType().GetField((string)expression.Attribute("FieldName"), Members).GetValue(target);
                case "CodeBinaryOperatorExpression":
                    object left = Evaluate(Property(expression, "Left"), workflow);
                    object right = Evaluate(Property(expression, "Right"), workflow);
                    if ((string)expression.Attribute("Operator") == "ValueEquality")
                        return Equals(left, right);
                    if ((string)expression.Attribute("Operator") == "IdentityInequality")
                        return !ReferenceEquals(left, right);
                    break;
            }
            throw new NotSupportedException(expression.Name.LocalName + " is not understood by this stand-in.");
        }
    }
}

/*
 * Declares a sequential workflow whose one child, a compound credit check, takes its order amount
 * from this workflow's OrderAmount property through an activity binding set up in
 * InitializeComponent. The host fills OrderAmount from the "OrderAmount" creation argument, so the
 * registered name must match both that key and the binding path.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;
using CustomBasicActivities;

namespace CustomActivityTester
{
    public sealed partial class CompoundActivityWorkflow : SequentialWorkflowActivity
    {
        public CompoundActivityWorkflow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Registered as "OrderAmount", the same path that the child's order-amount binding names.
        /// </summary>
        public static DependencyProperty OrderAmountProperty = DependencyProperty.Register("OrderAmount", typeof(System.Double), typeof(CustomActivityTester.CompoundActivityWorkflow));

        [Description("OrderAmount")]
        [Category("OrderAmount Category")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public double OrderAmount
        {
            get
            {
                return ((double)(base.GetValue(CustomActivityTester.CompoundActivityWorkflow.OrderAmountProperty)));
            }
            set
            {
                base.SetValue(CustomActivityTester.CompoundActivityWorkflow.OrderAmountProperty, value);
            }
        }
    }
}

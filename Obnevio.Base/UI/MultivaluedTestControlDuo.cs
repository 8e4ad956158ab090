namespace Obnevio.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Sample values on one side and what a test makes of them on the other: the owner does the
    /// test (<see cref="PerformTest"/>) with the samples and gives back the results.
    /// </summary>
    public class MultivaluedTestControlDuo : RtlUserControl
    {
        private readonly Label inputLabel = new Label(), outputLabel = new Label();
        private readonly MultivaluedControl input = new MultivaluedControl();
        private readonly ListBox output = new ListBox();
        private readonly Button test = new Button();

        public MultivaluedTestControlDuo()
        {
            inputLabel.Text = UIStrings.Test_Values;
            outputLabel.Text = UIStrings.Test_Results;
            inputLabel.AutoSize = outputLabel.AutoSize = true;
            input.BorderStyle = BorderStyle.FixedSingle;
            output.IntegralHeight = false;
            test.Text = UIStrings.Test_Button;
            test.AutoSize = true;
            test.Click += delegate { PerformTestWithCurrentValues(); };
            input.ItemValueChanged += delegate { PerformTestWithCurrentValues(); };
            Controls.AddRange(new Control[] { inputLabel, outputLabel, input, output, test });
            Size = new Size(400, 150);
        }

        /// <summary>
        /// Occurs when the samples are to be tested: <see cref="RequestEventArgs{T, TUserData}.UserData"/>
        /// holds them, the handler sets the results as the value.
        /// </summary>
        public event EventHandler<RequestEventArgs<string[], string[]>> PerformTest;

        /// <summary>
        /// Tests the samples shown and shows the results.
        /// </summary>
        public void PerformTestWithCurrentValues()
        {
            RequestEventArgs<string[], string[]> args = new RequestEventArgs<string[], string[]>(null, input.Values);
            if (PerformTest != null)
            {
                PerformTest(this, args);
            }
            output.BeginUpdate();
            output.Items.Clear();
            if (args.Value != null)
            {
                foreach (string result in args.Value)
                {
                    output.Items.Add(result ?? string.Empty);
                }
            }
            output.EndUpdate();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int half = (ClientSize.Width - 6) / 2;
            int top = inputLabel.PreferredHeight + 3;
            int bottom = ClientSize.Height - test.Height - 3;
            bool rtl = RightToLeft == RightToLeft.Yes;
            int left = rtl ? half + 6 : 0, right = rtl ? 0 : half + 6;
            inputLabel.Location = new Point(left, 0);
            outputLabel.Location = new Point(right, 0);
            input.SetBounds(left, top, half, Math.Max(0, bottom - top - 3));
            output.SetBounds(right, top, half, Math.Max(0, bottom - top - 3));
            test.Location = new Point(rtl ? 0 : ClientSize.Width - test.Width, bottom);
        }
    }
}

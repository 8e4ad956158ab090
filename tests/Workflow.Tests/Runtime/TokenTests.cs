using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Workflow.Activities;
using Obnevio.Workflow.Activities;
using Xunit;

namespace Workflow.Tests.Runtime
{
    public class TokenTests
    {
        private static WorkflowTokenManager CreateTokens(out SequenceActivity step)
        {
            var root = new SequentialWorkflowActivity { Name = "Invoices" };
            step = new SequenceActivity { Name = "Lookup" };
            root.Activities.Add(step);
            var tokens = new WorkflowTokenManager();
            tokens.SetRootActivity(root);
            tokens.SetTokenValue("Amount", 1234.5m);
            tokens.SetTokenValue("Received", new DateTime(2024, 3, 5));
            tokens.SetTokenValue("Names", new List<object> { "ann", "bob", "ann" });
            // This value is bound to the Lookup activity and is referred to as Lookup_Title.
            tokens.SetTokenValue("Title", "Lookup", "Invoice 7 from ACME");
            return tokens;
        }

        [Fact]
        public void WorkflowTokenManagerResolvesTokens()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // With the invariant culture, 1234.5 formatted as "0.00" reads "1234.50" and not with
            // a comma; the finally block restores the caller's culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                SequenceActivity step;
                WorkflowTokenManager tokens = CreateTokens(out step);

                Assert.Equal("Invoice 7 from ACME on 2024-03-05: 1234.50",
                    tokens.ResolveTokens(step, "%(Lookup_Title) on %(Received#\"yyyy-MM-dd\"#): %(Amount#\"0.00\"#)"));
                // Names holds ann twice: [2] gives "bob", so indexes start at 1; COUNT gives 3 and
                // DISTINCT().COUNT() gives 2.
                Assert.Equal("ann, bob, ann|bob|3|2",
                    tokens.ResolveTokens(step, "%(Names#[*, ]#)|%(Names#[2]#)|%(Names#(COUNT())#)|%(Names#(DISTINCT().COUNT())#)"));
                // The pattern in angle brackets takes the first match, the 7 in the title.
                Assert.Equal("7|INVOICE 7 FROM ACME",
                    tokens.ResolveTokens(step, "%(Lookup_Title#<\\d+>#)|%(Lookup_Title#(UPPER())#)"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UnknownAndEscapedTokensFollowTheirRules()
        {
            SequenceActivity step;
            WorkflowTokenManager tokens = CreateTokens(out step);

            // An unknown token becomes empty by default; passing false keeps it as written.
            Assert.Equal("[]", tokens.ResolveTokens(step, "[%(Missing)]"));
            Assert.Equal("[%(Missing)]", tokens.ResolveTokens(step, null, "[%(Missing)]", false));
            // bound to an activity that has not run yet: the token is kept like any unknown one
            Assert.Equal("[%(Lookup_Name#{Lookup.Name}#)]", tokens.ResolveTokens(step, null, "[%(Lookup_Name#{Lookup.Name}#)]", false));
            // One slash escapes a token; two slashes leave one slash and resolve the token, which
            // gives its first value.
            Assert.Equal("%(Names)", tokens.ResolveTokens(step, "/%(Names)"));
            Assert.Equal("/ann", tokens.ResolveTokens(step, "//%(Names)"));
        }
    }
}

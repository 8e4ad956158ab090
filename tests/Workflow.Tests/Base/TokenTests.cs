using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Obnevio;
using Obnevio.Logging;
using Xunit;

namespace Workflow.Tests.Base
{
    public class TokenTests
    {
        [Fact]
        public void CreatedTokenParsesBackIntoItsParts()
        {
            // The arguments hold a comma, quotes, ")#" and token-like text, so delimiting has to
            // keep them from ending the function or becoming tokens.
            string function = TokenParser.JoinTokenFunctions(new[]
            {
                TokenParser.DelimitFunction("REPLACE", new[] { "a, \"b\")#", "%(Other)" }),
                TokenParser.DelimitFunction("UPPER", new string[0]),
            });
            string token = TokenParser.CreateToken("Name (x)#)\\", @"(\d+)", "-2", "N2", "Entry.Path", true, null, true, function, true);
            // The single slash stops "/%(" from being a token, while "//" before the created token
            // does not, so exactly one match is found.
            string text = "Before //" + token + " /%(not a token) after";

            TokenParserMatch match = TokenParser.RetrieveTokens(text).Single();

            Assert.Equal("Name (x)#)\\", match.TokenName);
            Assert.Equal(token, match.DelimitedFullTokenName);
            // "Before //" is 9 characters, so the token starts at index 9.
            Assert.Equal(9, match.StartIndex);
            // EndIndex is inclusive: 9 + token.Length - 1.
            Assert.Equal(8 + token.Length, match.EndIndex);
            Assert.Equal(@"(\d+)", match.RegExpText);
            Assert.Equal(-2, match.IndexAsInterger);
            Assert.True(match.IsFormatted);
            // FormatEndIndex is inclusive too, hence the +1 on the length.
            Assert.Equal("N2", text.Substring(match.FormatStartIndex, match.FormatEndIndex - match.FormatStartIndex + 1));
            Assert.Equal("Entry.Path", match.BindingText);
            Assert.Equal(function, match.FunctionText);
            Assert.Equal(new[] { "REPLACE", "UPPER" }, match.TokenFunctions.Select(f => f.FunctionName));
            Assert.Equal(new[] { "a, \"b\")#", "%(Other)" }, match.TokenFunctions[0].Arguments.Select(a => a.ParameterString));
            Assert.False(match.TokenFunctions[1].HasArguments);
            Assert.False(match.IsWholeString);

            // With false, a token that already has a binding keeps "Old" instead of taking "New".
            TokenParserMatch bound = TokenParser.RetrieveTokens(TokenParser.AppendBindingToToken(TokenParser.RetrieveTokens("%(A#{Old}#)")[0], "New", false)).Single();
            Assert.Equal("Old", bound.BindingText);
        }

        [Fact]
        public void MalformedTokensAreErrorsOrWarnings()
        {
            // An unclosed token doesn't count for HasTokens, but with errors asked for it comes
            // back as a match with HasError.
            Assert.False(TokenParser.HasTokens("50%( off"));
            TokenParserMatch open = TokenParser.RetrieveTokens("50%( off", true).Single();
            Assert.True(open.HasError);
            // With errors, both the unclosed A and B are returned; without them, only B.
            Assert.Equal(2, TokenParser.RetrieveTokens("%(A %(B)", true).Count);
            Assert.Equal("B", TokenParser.RetrieveTokens("%(A %(B)").Single().TokenName);
            Assert.True(TokenParser.RetrieveTokens("%()", true).Single().HasError);
            Assert.True(TokenParser.RetrieveTokens("%(A#[1]", true).Single().HasError);

            // A literal index that isn't a number is only a warning and gives one parse error.
            TokenParserMatch badIndex = TokenParser.RetrieveTokens("%(A#[first]#)").Single();
            Assert.True(badIndex.HasWarning);
            Assert.Single(TokenParserMatch.CreateParseErrors(badIndex));

            // An index made of a token can't be judged until it is resolved, so there is no
            // warning yet.
            TokenParserMatch indexed = TokenParser.RetrieveTokens("%(A#[%(I)]#)").Single();
            Assert.True(indexed.HasIndexTokens);
            Assert.False(indexed.HasWarning);
            indexed.SetIndexTextAfterTokenResolve("x");
            Assert.True(indexed.HasNumericIndexError);
            // "*" means every value, joined by the text after it, here "; ".
            indexed.SetIndexTextAfterTokenResolve("*; ");
            Assert.True(indexed.IsAllIndex);
            Assert.Equal("; ", indexed.IsAllIndexJoinChar);
            Assert.False(indexed.HasNumericIndexError);
        }

        [Fact]
        public void FunctionsAndFormatsWorkOnTokenValues()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The invariant culture fixes the "," and "." in "1,234.50"; the finally block gives
            // the thread back its culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var values = new List<object> { "b", "a", "b", "10" };
                TokenParserMatch count = TokenParser.RetrieveTokens("%(X#(DISTINCT().COUNT())#)").Single();
                Assert.True(TokenFunctionator.IsMultiToSingle(count));
                // "b", "a", "b", "10" has 3 distinct values.
                Assert.Equal(3, new TokenFunctionator().TryRunFunction(count, values).Result);

                TokenParserMatch chain = TokenParser.RetrieveTokens("%(X#(UPPER().LEFT(\"1\").NOSUCH())#)").Single();
                // The unknown NOSUCH is reported as one error while the functions before it still
                // apply: LEFT("1") turns "10" into "1".
                TokenFunctionResult result = new TokenFunctionator().TryRunFunction(chain, values);
                Assert.Equal(new object[] { "B", "A", "B", "1" }, (IEnumerable<object>)result.Result);
                Assert.Single(result.Errors);
                Assert.Equal("3", new TokenFunctionator().TryRunFunction(TokenParser.RetrieveTokens("%(X#(MAX())#)").Single(), new object[] { "3", "20x" }).Result);

                string formatted;
                Assert.True(TokenFormatter.DefaultFormatter.TryFormatValue(null, "1234.5", "N2", out formatted));
                Assert.Equal("1,234.50", formatted);
                Assert.True(TokenFormatter.DefaultFormatter.TryFormatValue(null, "x", "[{0}]", out formatted));
                Assert.Equal("[x]", formatted);
                // A numeric format fails on a value that isn't a number, but a composite format
                // like "[{0}]" takes any text.
                Assert.False(TokenFormatter.DefaultFormatter.TryFormatValue(null, "x", "N2", out formatted));

                using (TokenResolver resolver = new TokenResolver())
                {
                    resolver.AddToken("Files", new[] { "b.txt", "a.pdf", "b.txt" });
                    resolver.AddToken("I", 2);
                    // Token names match regardless of case: "files" finds "Files".
                    Assert.Equal(new[] { "2" }, resolver.ResolveTokensToArray("%(files#(DISTINCT().COUNT())#)"));
                    // Indexes count from 1: %(I) is 2, giving "a.pdf", and the regex then keeps
                    // its group "a".
                    Assert.Equal(new[] { "a" }, resolver.ResolveTokensToArray(@"%(Files#[%(I)]##<(\w+)\.>#)"));
                    // A negative index counts from the end, so -1 is the last value.
                    Assert.Equal(new[] { "b.txt" }, resolver.ResolveTokensToArray("%(Files#[-1]#)"));
                    // An unknown token is left in the text unchanged.
                    Assert.Equal(new[] { "x b.txt; a.pdf; b.txt %(Unknown)" }, resolver.ResolveTokensToArray("x %(Files#[*; ]#) %(Unknown)"));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}

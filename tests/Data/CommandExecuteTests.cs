using System.Collections.Generic;
using Brarovo.Data;
using Xunit;

#pragma warning disable 618 // CommandExecute is kept for API V8

namespace Brarovo.Tests.Data
{
    public class CommandExecuteTests
    {
        [Fact]
        public void CommandWithoutParametersReadsAsItsNameAlone()
        {
            Assert.Equal("Pay", new CommandExecute("Pay").ToString());
            Assert.Equal("Pay", new CommandExecute("Pay") { Parameters = new List<ParameterExecute>() }.ToString());
        }

        [Fact]
        public void CommandParametersFollowTheNameInBracketsCommaSeparated()
        {
            var first = new ParameterExecute("sum", "100");
            var second = new ParameterExecute("card", "1234");
            var command = new CommandExecute("Pay") { Parameters = new List<ParameterExecute> { first, second } };

            Assert.Equal("Pay (" + first + ", " + second + ")", command.ToString());
        }
    }
}

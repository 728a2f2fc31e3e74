/*
 * Runs two large example programs in process through Mcs.Output and compares all of their output
 * with one expected string, built from lines joined together. Any change in a single printed value
 * fails the test. Mcs.Output also asserts that the file compiles with no errors or warnings, so a
 * new warning fails these tests too.
 */
using Xunit;

namespace MiniCSharp.Tests
{
    /// <summary>
    /// L1 classes and L2 statements: example programs whose output is what C# prints for them.
    /// </summary>
    public class LanguageClassesStatementsTests
    {
        [Fact]
        public void ClassesRunAsInCSharp()
        {
            // Each expected line ends with \n because Mcs.Run turns CRLF into LF. The text must
            // match up to the last newline, so an extra or missing trailing line fails.
            Assert.Equal(
                "count 1 created 100\n" +
                "1 rect area 6 corners 4 size 5\n" +
                "2 square area 16 corners 4 size 8\n" +
                "3 round shape7 area 6.75 corners 0 size 1\n" +
                "4 box#4:square area 18 corners 4 size 6\n" +
                "40 12 4\n" +
                "count 5 created 10 02\n" +
                "renamed square Blue 6\n" +
                "15 Blue 7\n" +
                "-1 0 5 Top\n" +
                "True False 6\n" +
                "Top\n" +
                "10 12 7 counter\n" +
                "False True True\n" +
                "15 4 changed\n" +
                "3 6 a+b\n" +
                "object string string\n" +
                "True False box#4:square area 18\n",
                Mcs.Output("Classes.mcs"));
        }

        [Fact]
        public void StatementsRunAsInCSharp()
        {
            // No input is passed, so the program runs against an empty standard input. The line
            // order is the order in which the program prints.
            Assert.Equal(
                "while 5 23\n" +
                "do 6 16\n" +
                "for 0:10,1:9,2:8,3:7,4:6,\n" +
                "forever 4 3\n" +
                "nested 12 13 21 31 \n" +
                "foreach 51 3.75 4 -1\n" +
                "grid 123456_ab_\n" +
                "str x\n" +
                "other 1\n" +
                "null\n" +
                "one=1\n" +
                "two=2\n" +
                "three=0\n" +
                "null=-1\n" +
                "-1 minus one\n" +
                "0 zero\n" +
                "1 small\n" +
                "2 small\n" +
                "3 small\n" +
                "4 big\n" +
                "big 212\n" +
                "b big\n" +
                "9 3 18 2 0\n" +
                "huge positive zero negative\n" +
                "printed\n" +
                "flow 1 none\n" +
                "always after\n" +
                "constants True\n",
                Mcs.Output("Statements.mcs"));
        }
    }
}

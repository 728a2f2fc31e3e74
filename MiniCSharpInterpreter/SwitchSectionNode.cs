/*
 * Holds one switch section: its label expressions, where a null entry stands for the default
 * label, and its statement list. SwitchStatementNode analyzes and compiles both parts.
 */
namespace MiniCSharpInterpreter
{
    class SwitchSectionNode : ProgramNode
    {
        ListNode sectionExpressions;
        ListNode statementList;

        public SwitchSectionNode(ListNode sectionExpressions, ListNode statementList)
        {
            this.sectionExpressions = sectionExpressions;
            this.statementList = statementList;
        }

        public ListNode SectionExpressions
        {
            get { return sectionExpressions; }
        }

        public ListNode Statements
        {
            get { return statementList; }
        }
    }
}

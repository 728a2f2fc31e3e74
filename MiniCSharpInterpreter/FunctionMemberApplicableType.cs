/*
 * Outcomes of an applicability check: not applicable, or applicable in normal or expanded form.
 */
namespace MiniCSharpInterpreter
{
    internal enum FunctionMemberApplicableType
    {
        NotApplicable,
        ApplicableInNormalForm,
        ApplicableInExpandedForm
    }
}

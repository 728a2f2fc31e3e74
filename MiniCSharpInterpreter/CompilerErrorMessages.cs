/*
 * Keeps one table that maps each CompilerErrorCode value to the text of its message, and hands
 * that text out through GetMessage. The static constructor creates the table and then fills it
 * through FillIn, which calls Add once per code, so the table is complete before any caller can
 * read it. The texts are templates: numbered placeholders stand for names from the error site and
 * stay in the string until the caller substitutes them. The entries cover lexical, syntactic and
 * semantic errors, command-line and source-file problems, and a final group starting with hidden
 * members and unused variables.
 */
using System;
using System.Collections;

namespace MiniCSharpInterpreter
{
    /// <summary>
    /// Maps each compiler error code to its message format; placeholders {0}, {1}, {2} are filled
    /// by the caller with names from the error site.
    /// </summary>
    static class CompilerErrorMessages
    {

        /// <summary>
        /// Filled once in the static constructor and only read afterwards.
        /// </summary>
        static Hashtable items;

        /// <summary>
        /// The runtime runs this once, before the first call to GetMessage, so no caller ever sees
        /// a half-built table. If it throws, for instance because FillIn adds the same code twice,
        /// the type fails to initialize and every later use of the class throws
        /// TypeInitializationException.
        /// </summary>
        static CompilerErrorMessages()
        {
            // The table has to exist before FillIn runs, because each Add writes into items;
            // swapping these two lines would make the first Add dereference null.
            items = new Hashtable();
            // Once this returns, nothing writes to items again, so every later call only reads the
            // table.
            FillIn();
        }

        /// <summary>
        /// Returns null for a code that was never added, since Hashtable indexing gives null for a
        /// missing key.
        /// </summary>
        public static string GetMessage(CompilerErrorCode code)
        {
            // The enum value is boxed for the lookup, and boxed enums compare by value, so any
            // CompilerErrorCode holding the same value finds the entry. The cast succeeds for each
            // stored entry because Add accepts only strings, and a null from a missing key casts
            // to a null string. The text comes back with its placeholders still unfilled.
            return (string) items[code];
        }

        /// <summary>
        /// Hashtable.Add throws on a duplicate key, so each code may be registered only once or the
        /// static constructor fails.
        /// </summary>
        static void Add(CompilerErrorCode code, string message)
        {
            // The key is stored boxed as object and the template string is stored unchanged.
            items.Add(code, message);
        }

        /// <summary>
        /// Every code that may be reported needs an entry here, otherwise GetMessage returns null
        /// for it.
        /// </summary>
        static void FillIn()
        {
            // {0} receives the offending character; filled with #, the message reads Unexpected
            // character '#'.
            Add(CompilerErrorCode.UnexpectedCharacter,"Unexpected character '{0}'");
            // Takes no arguments, so the message does not include the digits of the constant.
            Add(CompilerErrorCode.IntegerConstantTooLong, "Integer constant too long");
            Add(CompilerErrorCode.EndOfInputExpected, "End of input expected");
            Add(CompilerErrorCode.InvalidNumber, "Invalid number");
            Add(CompilerErrorCode.SyntacticErrorOccured, "Syntactic error occured");
            // {0} is the name of the floating-point type whose range the literal exceeds.
            Add(CompilerErrorCode.FloatingPointConstantOutsideRange, "Floating-point costant is outside the range of type '{0}'");
            Add(CompilerErrorCode.NewLineInCostant, "New line in costant");
            Add(CompilerErrorCode.EmptyCharacterLiteral, "Empty character literal");
            Add(CompilerErrorCode.StringExpectedAfterVerbatimSpecifier, "String expected after verbatim specifier: @");
            Add(CompilerErrorCode.UnrecognizedEscapeSequence, "Unrecognized escape sequence");
            Add(CompilerErrorCode.TooManyCharactersInCharacterLiteral, "Too many characters in character literal");
            // {0} is the name that is already defined at program level.
            Add(CompilerErrorCode.ProgramAlreadyConstainsSameDefinition, "Program already contains a definition for '{0}'");
            Add(CompilerErrorCode.AGetOrSetAccessorExpected, "A get or set accessor expected");
            Add(CompilerErrorCode.SemicilonExpected, "; exprected");
            // {0} is the type name as written in the source.
            Add(CompilerErrorCode.TheTypeCouldNotBeFound, "The type name '{0}' could not found");
            Add(CompilerErrorCode.JaggedArraysNotSupported, "Jagged arrays (array of arrays) are not supported");
            // Two placeholders: {0} is the containing type and {1} the duplicate member name, so a
            // second field x in class A reads The type 'A' already contains a definition for 'x'.
            Add(CompilerErrorCode.TheTypeAlreadyContainsSameDefinition, "The type '{0}' already contains a definition for '{1}'");
            // {0} is the modifier keyword that was written twice.
            Add(CompilerErrorCode.DupliciteModifier, "Duplicite '{0}' modifier");
            Add(CompilerErrorCode.MoreThanOneProtectionModifier, "More than one protection modifier");
            // {0} is the source type and {1} the target type; filled with int and string, the
            // message reads Cannot implicitly convert type 'int' to type 'string'.
            Add(CompilerErrorCode.CannotImplicitlyConvertTypes, "Cannot implicitly convert type '{0}' to type '{1}'");
            // {0} is the symbol the parser needed at this point.
            Add(CompilerErrorCode.SymbolExpected, "Symbol '{0}' expected");
            Add(CompilerErrorCode.LeftHandSideOfAnAssignmentMustBeAVariablePropertyOrElementAccess, "Left-hand side of an  assignment must be a variable property or array element access");
            // {0} and {1} are the types of the two branches of the conditional expression.
            Add(CompilerErrorCode.TypeOfConditionalExpressionCannotBeDetermined, "Type of conditional expression cannot be determined because there is no implicit conversion between types '{0}' and  '{1}'");
            // Three placeholders, in the order operator, left type, right type: filled with +,
            // bool and int, the text reads Operator '+' cannot be applied to operands of type
            // 'bool' and 'int'.
            Add(CompilerErrorCode.BinaryOperatorCannotBeApplied, "Operator '{0}' cannot be applied to operands of type '{1}' and '{2}'");
            // {0} is the type and {1} the member name whose parameter types match an existing
            // member.
            Add(CompilerErrorCode.TypeAlreadyConstainsAMemberWithSameSignature, "Type '{0}' already defines a member called '{1}' with the same parameters types");
            // {0} names the static constructor that declares parameters.
            Add(CompilerErrorCode.AStaticConstructorMustBeParameterless, "'{0}': a static constructor must be parameterless");
            Add(CompilerErrorCode.AConstructorMustHaveSameNameAsClass, "A constructor must have same name as its enclosed class");
            Add(CompilerErrorCode.MemberNamesCannotBeTheSameAsTheirContainingType, "'{0}':  member names cannot be the same as their contining type");
            // The same {0} appears twice, so a single argument fills both places.
            Add(CompilerErrorCode.ALocalVariableCannotBeDeclared, "A local variable named '{0}' cannot be declared in this scope because it would give a different meaning to '{0}', which is already used in a '{1}' scope to denote something else");
            Add(CompilerErrorCode.MethodReferencedWithoutParentheses, "Method '{0}' referenced without parentheses");
            // {0} is the name, {1} what it actually denotes, and {2} what the context expected.
            Add(CompilerErrorCode.NameDenotesSomethingWhereSomethingElseWasExpected, "'{0}' denotes a '{1}' where '{2}' was expected");
            // The unary counterpart of the binary message: {0} is the operator and {1} the type of
            // the single operand.
            Add(CompilerErrorCode.UnaryOperatorCannotBeApplied, "Operator '{0}' cannot be applied to operand of type '{1}'");
            Add(CompilerErrorCode.CannotExplicitlyConvertTypes, "Cannot convert type '{0}' to '{1}'");
            // {0} is the missing name and {1} the class that was searched.
            Add(CompilerErrorCode.TheNameDoesNotExistInTheClass, "The name '{0}' does not exist in the class '{1}'");
            Add(CompilerErrorCode.AnObjectReferenceIsRequiredForNonstaticMember, "An object reference is required for nonstatic field, method or property '{0}'");
            Add(CompilerErrorCode.TypeDoesNotContainADefitionForName, "'{0}' does not contain a definition for '{1}'");
            Add(CompilerErrorCode.NameIsSomethingWhichIsNotValidInCurrentContext, "'{0}' is a '{1}', which is not valid in current context");
            Add(CompilerErrorCode.KeywordThisIsNotValidInAStaticMember, "Keyword this is not valid in a static property, static method, or static field initializer");
            Add(CompilerErrorCode.KeywordThisIsNotAvailableInTheCurrentContext, "Keyword this is not available in the current context");
            Add(CompilerErrorCode.KeywordBaseIsNotValidInAStaticMember, "Keyword base is not valid in a static property, static method, or static field initializer");
            Add(CompilerErrorCode.KeywordBaseIsNotAvailableInTheCurrentContext, "Keyword base is not available in the current context");
            // {0} is the name for which no overload matched the given argument list.
            Add(CompilerErrorCode.NoOverloadApplicable, "No overload for '{0}' applicable on specified arguments");
            Add(CompilerErrorCode.StaticMemberCannotBeAccessedWithInstance, "Static member '{0}' cannot be accessed with an instance reference");
            Add(CompilerErrorCode.APropertyMayNotBePassedAsRefOrOutParameter, "A property may not be passed as an ref or out parameter");
            Add(CompilerErrorCode.AStaticReadonlyFieldCannotBePassed, "A static readonly field cannot be passed out or ref (except in static a constructor)");
            Add(CompilerErrorCode.AReadonlyFieldCannotBePassed, "A readonly field cannot be passed out or ref (except in a constructor)");
            Add(CompilerErrorCode.ARefOrOutParameterMustBeAnLValue, "A ref or out parameter must be an lvalue");
            Add(CompilerErrorCode.CannotApplyIndexing, "Cannot apply indexing with [] to an expression of type '{0}'");
            // {0} is the expected number of indices inside the brackets.
            Add(CompilerErrorCode.WrongNumberOfIndices, "Wrong number of indices inside [], expected '{0}'");
            Add(CompilerErrorCode.PropertyCannotBeAssignedTo, "Property '{0}' cannot be assigned to - it is read only ");
            Add(CompilerErrorCode.PropertyLacksGetAccessor, "The property '{0}' cannot be used in this context because it lacks the get accessor");
            Add(CompilerErrorCode.TheParameterNameIsDuplicate, "The parameter name '{0}' is duplicate");
            // Takes no arguments, so it carries no detail about what went wrong.
            Add(CompilerErrorCode.InternalCompilerError, "Internal compiler error");
            Add(CompilerErrorCode.TheTypeHasNoConstructorsDefined, "The type '{0}' has no constructors defined");
            Add(CompilerErrorCode.CannotCreateInstanceOfAbstractClass, "Cannot create instance of abstract class '{0}'");
            Add(CompilerErrorCode.CannotUseArrayInitializerToInitializeNonArrayType, "Cannot use array initializer to init non-array type");
            Add(CompilerErrorCode.AValueOfAnIntegralTypeOrStringExpected, "A value of an integral type or string expected");
            Add(CompilerErrorCode.AConstantValueIsExpected, "A constant value is expected");
            // {0} is the case label that appears a second time in the same switch.
            Add(CompilerErrorCode.TheLabelAlreadyOccursInSameSwitchSatement, "The label '{0}' already occurs in this switch statement");
            // {0} is the case label from which control would fall through.
            Add(CompilerErrorCode.ControlCannotFallThroughFromOneCaseToAnother, "Control cannot fall through from one case label ('{0}') to another");
            // Three placeholders: {0} is the type of the collection variable, {1} the type
            // searched for the member, and {2} the name of the missing member.
            Add(CompilerErrorCode.ForeachStatementCannotOperateOnCollection, "foreach statement cannot operate on variables of type '{0}' because '{1}' does not contain a definition for '{2}', or it is inaccessible");
            Add(CompilerErrorCode.UseOfUnassignedLocalVariable, "Use of unassigned local variable '{0}'");
            Add(CompilerErrorCode.NoEnclosingLoopOutOfWhichToBreakOrContinue, "No enclosing loop out of which to break or continue");
            Add(CompilerErrorCode.ReturnKeywordMustNotBeFollowedByAnExpression, "Since '{0}' returns void, a return keyword must not be followed by an object expression");
            Add(CompilerErrorCode.AnObjectOfATypeConvertibleToTypeIsRequired, "An object of type convertible to '{0}' is required");
            // {0} is the out parameter that is still unassigned when control can leave the method.
            Add(CompilerErrorCode.TheOutParameterMustBeAssignedTo, "The out parameter '{0}' must be assigned before control leaves current method");
            Add(CompilerErrorCode.LocalVariableCannotBeUsedBeforeItIsDeclared, "Local variable or constant '{0}' cannot be used before it is declared");
            // {0} names the member that has a path ending without a return.
            Add(CompilerErrorCode.NotAllCodePathsReturnAValue, "'{0}': Not all code paths return a value");
            Add(CompilerErrorCode.VirtualOrAbstractMemberCannotBePrivate, "'{0}': virtual or abstract members cannot be private");
            // {0} is the abstract member and {1} the nonabstract class that declares it.
            Add(CompilerErrorCode.MemberIsAbstractButItsClassNot, "'{0}': is abstract but it is contained in nonabstract class '{1}'");
            Add(CompilerErrorCode.TheConstantCannotBeMarkedStatic, "The constant '{0}' cannot be marked static");
            Add(CompilerErrorCode.SpecifiedModifierIsNotValidForThisItem, "The modifier '{0}' is not valid for this item");
            Add(CompilerErrorCode.AStaticMemberCannotBeMarkedAsOverrideVirtualOrAbstract, "A static member '{0}' cannot be marked as override, virtual, or abstract");
            Add(CompilerErrorCode.AMemberMarkedAsOverrideCannotBeMarkedAsVirtual, "A member '{0}' marked as override cannot be marked as virtual");
            Add(CompilerErrorCode.TheAbstractMemberCannotBeMarkedVirtual, "The abstract member '{0}' cannot be marked virtual");
            Add(CompilerErrorCode.MemberCannotDeclareBodyBecauseIsMarkedAbstract, "'{0}' cannot declare a body because it is marked abstract");
            Add(CompilerErrorCode.TheParamsParameterMustBeASingleDimensionalArray, "The params parameter must be a single dimensional array");
            Add(CompilerErrorCode.NonabstractMemberMustDeclareBody, "'{0}' must declare a body because it is not marked abstract");
            Add(CompilerErrorCode.CannotCallAnAbstractBaseMember, "Cannot call an abstract base member: '{0}'");
            Add(CompilerErrorCode.AccessModifiersNotAllowedOnStaticConstructors, "'{0}': access modifiers are not allowed on static constructors");
            // {0} and {1} are the two classes whose base-class chains lead back to each other.
            Add(CompilerErrorCode.CircularBaseClassDefinitionBetweenClasses, "Circular base class definition between '{0}' and '{1}'");
            Add(CompilerErrorCode.CannotInheritFromValueType, "'{0}': cannot inherit from value type '{1}'");
            Add(CompilerErrorCode.CannotInheritFromArray, "'{0}': cannot inherit from array type '{1}'");
            Add(CompilerErrorCode.CannotInheritFromSpecialClass, "'{0}': cannot inherit from special class '{1}'");
            Add(CompilerErrorCode.NoSuitableMemberFoundToOverride, "'{0}': no suitable member found to override");
            Add(CompilerErrorCode.OverrideBaseMemberIsNotAbstractVirtualOrOverride, "'{0}': cannot override inherited member '{1}' because it is not marked virtual, abstract, or override");
            // Three placeholders: {0} is the overriding member, {1} the access modifier of the
            // inherited member, and {2} that inherited member.
            Add(CompilerErrorCode.CannotChangeAccessModifierWhenOverriding, "'{0}': cannot change access modifier when overriding '{1}' inherited member '{2}'");
            Add(CompilerErrorCode.CannotChangeReturnTypeWhenOverriding, "'{0}': cannot change return type when overriding inherited member '{1}'");
            Add(CompilerErrorCode.CannotOverrideBecauseBasePropertyDoesNotHaveGetAccessor, "'{0}': cannot override because '{1}' does not have get accessor");
            Add(CompilerErrorCode.CannotOverrideBecauseBasePropertyDoesNotHaveSetAccessor, "'{0}': cannot override because '{1}' does not have set accessor");
            // {0} is the concrete type and {1} the abstract member it leaves without an
            // implementation.
            Add(CompilerErrorCode.TypeDoesNotImplementInheritedAbstractMember, "'{0}' does not implement inherited abstract member '{1}'");
            // Neither entry-point message takes arguments, so no method names appear in them.
            Add(CompilerErrorCode.ProgramHasMoreThanOneEntryPointDefined, "Program has more than one entry point defined");
            Add(CompilerErrorCode.ProgramHasNoEntryPointDefined, "Program has no entry point defined");
            Add(CompilerErrorCode.TheEvaluationOfTheConstantValueInvolvesCircularDefinition, "The evaluation of the constant value for '{0}' involves circular definition.");
            Add(CompilerErrorCode.TheExpressionAssignedToConstantMustBeConstant, "The expression being assigned to '{0}' must be constant");
            // {0} is the constructor whose initializer calls itself.
            Add(CompilerErrorCode.ConstructorCannotCallItself, "Constructor '{0}' cannot call itself");
            Add(CompilerErrorCode.TheOperationOverflowsAtCompileTime, "The operation overflows at  compile time");
            Add(CompilerErrorCode.DivisionByConstantZero, "Division by constant zero");
            // {0} is the constant value as text and {1} the target type it cannot be converted to.
            Add(CompilerErrorCode.ConstantValueCannotBeConverted, "Constant value '{0}' cannot be converted to a '{1}'");
            Add(CompilerErrorCode.MemberHidesInheritedAbstractMember, "'{0}' hides inherited abstract member '{1}'");
            Add(CompilerErrorCode.StaticConstructorCannotHaveInitializer, "'{0}' static constructor cannot have an explicit this or base constructor call");
            // {0} is the enumeration member and {1} the underlying type its value does not fit
            // into.
            Add(CompilerErrorCode.TheEnumerationValueIsTooLarge, "'{0}': the enumeration is too large to fit in type '{1}'");
            Add(CompilerErrorCode.IncorrectlyStructuredArrayInitializer, "Incorrectly structured array initializer");
            Add(CompilerErrorCode.CannotCreateAnArrayWithANegativeSize, "Cannot create an array with a negative size");
            // {0} is the instance member referenced from the field initializer.
            Add(CompilerErrorCode.AFieldInitializerCannotReferenceInstanceMember, "A field initializer cannot reference nonstatic field, method or property '{0}'");
            Add(CompilerErrorCode.AReadonlyFieldCannotBeAssignedTo, "A read olny field cannot be assigned to (except in constructor or a field initializer)");
            Add(CompilerErrorCode.AStaticReadonlyFieldCannotBeAssignedTo, "A static read olny field cannot be assigned to (except in static constructor or a field initializer)");
            Add(CompilerErrorCode.TheAsOperatorMustBeUsedWithAReferenceType, "The as operator must be used with a reference type ('{0}' is a value type)");
            Add(CompilerErrorCode.KeywordVoidCannotBeUsedInThisContext, "Keyword 'void' cannot be used in this context");
            Add(CompilerErrorCode.OnlySomeExpressionCanBeUsedAsAStatement, "Only assignment, call, increment, decrement, and new object expressions can be used as a statement");
            // {0} names the property that is declared with neither a get nor a set accessor.
            Add(CompilerErrorCode.PropertyMustHaveAtLeastOneAccessor, "'{0}': property must have at least one accessor");
            // These codes have their code text as the message and take no arguments.
            Add(CompilerErrorCode.MCS0113, "MCS0113");
            Add(CompilerErrorCode.MCS0114, "MCS0114");
            Add(CompilerErrorCode.MCS0115, "MCS0115");
            // The following codes concern command-line options and source files rather than
            // program text.
            Add(CompilerErrorCode.AllParametersMustBeSpecifiedBeforeSourceFiles, "All parameters must be specified before source files ('{0}')");
            // {0} is the file path as it was given on the command line.
            Add(CompilerErrorCode.SourceFileCannotBeFound, "Source file '{0}' cannot be found");
            Add(CompilerErrorCode.SourceFileCannotBeOpened, "Source file '{0}' cannot be opened");
            Add(CompilerErrorCode.SourceFileAlreadySpecified, "Source file '{0}' already specified");
            // {0} is the option text that was not recognized.
            Add(CompilerErrorCode.UnrecognizedOption, "Unrecognized option '{0}'");
            Add(CompilerErrorCode.MCS0505, "MCS0505");
            Add(CompilerErrorCode.MCS0506, "MCS0506");
            Add(CompilerErrorCode.MCS0507, "MCS0507");
            Add(CompilerErrorCode.MCS0508, "MCS0508");
            Add(CompilerErrorCode.MCS0509, "MCS0509");


            // The codes from here on report conditions such as hidden members, unused variables
            // and unreachable code.
            Add(CompilerErrorCode.ClassMemberHidesInheritedMember, "'{0}' hides inherited member '{1}'. Rename it or override");
            // {0} is the variable that is written to but never read afterwards.
            Add(CompilerErrorCode.TheVariableIsAssignedButItsValieIsNeverUsed, "The variable '{0}' is assigned but its value is never used");
            // {0} is the variable that is declared but never used.
            Add(CompilerErrorCode.TheVariableIsDeclaredButNeverUsed, "The variable '{0}' is declared but never used");
            // {0} is the library file that failed to load.
            Add(CompilerErrorCode.LibraryFileCouldNotBeLoaded, "Library file '{0}' could not be loaded");
            // Takes no arguments, so the message does not say which statement is unreachable.
            Add(CompilerErrorCode.UnreachableCodeDetected, "Unreachable code detected");
            Add(CompilerErrorCode.MCS1006, "MCS1006");
            Add(CompilerErrorCode.MCS1007, "MCS1007");
            Add(CompilerErrorCode.MCS1008, "MCS1008");
            Add(CompilerErrorCode.MCS1009, "MCS1009");
            // The order of the calls has no effect on lookup, because the Hashtable finds entries
            // by key and not by position.
            Add(CompilerErrorCode.MCS1010, "MCS1010");
            



        }

    }
}

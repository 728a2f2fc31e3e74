using System;
using System.Collections;

namespace MiniCSharpInterpreter {
    
    /// <summary>
    /// Table-driven LALR(1) parser that builds the syntax tree with semantic actions, and recovers
    /// from errors by inserting a token or by panic-mode skipping.
    /// </summary>
    internal class MiniCSharpLALR1Parser
    {
        /// <summary>
        /// Table value that means "accept". It sits just past the most negative reduce entry, so it
        /// can never be mistaken for a reduce by a real rule.
        /// </summary>
        private const int acceptNumber = -290;
        /// <summary>
        /// Column where the goto part of the table begins. A nonterminal with left-hand-side index
        /// k is looked up in column k + 99, after all the terminal columns. For example, LHS index
        /// 5 reads column 104.
        /// </summary>
        private const int nonTermsBaseIndex = 99;
        
        private MiniCSharpScanner scanner;
        public MiniCSharpScanner Scanner
        {
            get
            {
                return scanner;
            }
            set
            {
                // The mapping is built from the incoming scanner before that scanner is stored, so
                // the parser never holds a scanner whose numbers are unmapped.
                MakeCompatibleWithScanner(value);
                scanner = value;
            }
        }
        
        private Stack syntacticStack;
        private Stack semanticStack;
        private int[] tokensMapping;
        private Token token;
        private int tokenNumber;
        private Token backupToken;

        /// <summary>
        /// Parser token names, indexed by parser token number minus one. A scanner token is matched
        /// to an entry here by exact name.
        /// </summary>
        private string[] tokenNames = {
            "IDENTIFIER",
            "INTLITERAL",
            "LONGLITERAL",
            "FLOATLITERAL",
            "CHARLITERAL",
            "STRINGLITERAL",
            "VERBATIM_STRINGLITERAL",
            "TRUE",
            "FALSE",
            "NULL",
            ";",
            "{",
            "}",
            "private",
            "protected",
            "public",
            "const",
            "catch",
            "try",
            "finally",
            "delegate",
            "namespace",
            ".",
            "interface",
            "using",
            "void",
            "enum",
            ":",
            "Address_of",
            "Definition_of",
            "typeof",
            "sizeof",
            "bool",
            "byte",
            "char",
            "decimal",
            "double",
            "float",
            "int",
            "long",
            "object",
            "short",
            "string",
            "=",
            "?",
            "??",
            "||",
            "&&",
            "|",
            "^",
            "==",
            "!=",
            "<",
            ">",
            "<=",
            ">=",
            "<<",
            "+",
            "-",
            "*",
            "/",
            "%",
            "+=",
            "-=",
            "*=",
            "/=",
            "%=",
            "&=",
            "|=",
            "^=",
            "<<=",
            ">>=",
            "&",
            "!",
            "++",
            "--",
            "(",
            ")",
            "->",
            "[",
            "]",
            "as",
            "is",
            ">>",
            "param",
            "ref",
            "out",
            "abstract",
            "checked",
            "class",
            "event",
            "explicit",
            "extern",
            "implicit",
            "operator",
            "params",
            "override",
            "readonly",
            "sealed",
            "static",
            "unchecked",
            "unsafe",
            "virtual",
            "volatile",
            "null",
            "new",
            "this",
            "base",
            "bool",
            "break",
            "byte",
            "case",
            "char",
            "continue",
            "decimal",
            "default",
            "do",
            "double",
            "else",
            "float",
            "for",
            "foreach",
            "in",
            "if",
            "int",
            "long",
            "object",
            "return",
            "short",
            "string",
            "switch",
            "while",
            "true",
            "false",
        };
 
        /// <summary>
        /// Left-hand-side nonterminal index for each rule, indexed from 0. It is added to the goto
        /// base column when a reduce is done.
        /// </summary>
        private readonly int[] rulesLHSIndices = {0, 0, 1, 1, 2, 2, 2, 3, 3, 4, 4,
            5, 5, 5, 5, 5, 6, 6, 7, 7, 8, 8, 8, 8, 8, 8, 8,
            6, 9, 9, 10, 10, 10, 10, 11, 11, 11, 11, 11, 11,
            11, 35, 35, 36, 37, 37, 37, 38, 38, 38, 12, 12,
            12, 13, 13, 33, 33, 32, 32, 41, 41, 41, 41, 41,
            41, 41, 41, 41, 41, 41, 41, 41, 41, 41, 41, 41,
            41, 41, 41, 41, 41, 41, 42, 42, 44, 44, 45, 45,
            43, 43, 14, 14, 46, 46, 49, 50, 50, 15, 15, 15,
            15, 52, 51, 51, 53, 54, 54, 54, 54, 17, 17, 47,
            47, 47, 18, 18, 55, 56, 56, 16, 19, 19, 20, 20,
            20, 20, 20, 20, 21, 22, 22, 22, 22, 23, 23, 23,
            23, 23, 23, 23, 23, 23, 23, 23, 24, 24, 24, 24,
            25, 25, 25, 25, 25, 25, 25, 25, 25, 25, 26, 26,
            26, 26, 26, 26, 26, 27, 27, 27, 27, 27, 27, 27,
            27, 28, 28, 28, 28, 28, 28, 29, 29, 29, 29, 29,
            29, 29, 29, 29, 29, 29, 30, 30, 30, 30, 30, 30,
            31, 31, 31, 30, 59, 59, 30, 30, 30, 30, 30, 30,
            30, 30, 60, 61, 61, 62, 63, 63, 64, 64, 64, 64,
            64, 64, 65, 65, 65, 65, 65, 65, 65, 57, 57, 57,
            58, 58, 66, 67, 68, 69, 70, 71, 12, 12, 48, 48,
            72, 72, 72, 73, 73, 73, 34, 34, 34, 39, 40, 40,
            9, 10, 10, 11, 11, 12, 12, 12, 12, 12, 12, 13,
            13, 14, 14, 15, 15, 16, 16, 17, 17, 18, 18, 19,
            19, 20, 20, 21, 21, 22, 22, 23, 23, 23, 23, 23,
            23, 24, 24, 25, 25, 25, 26, 26, 27, 27, 28, 28,
            29, 29, 29, 30, 30, 30, 30, 30, 31, 31, 31, 31,
            31, 31, 31, 32, 32, 32, 32, 32, 32, 32, 32, 32,
            32, 32, 32, 32, 32, 32, 33, 33, 33, 33, 33, 33,
            33, 33, 33, 33, 35, 35, 36, 36, 36, 36, 36, 36,
            36, 36, 37, 37, 38, 39, 39, 40, 40, 34, 34, 34,
            41, 41, 42, 42, 43, 44, 44, 45, 45, 45, 45, 46,
            46, 47, 47, 48, 48, 48, 48, 48, 49, 49, 49, 49,
            50, 50, 51, 52, 53, 54, 55};
        /// <summary>
        /// Number of right-hand-side symbols for each rule, indexed from 0. This is how many
        /// entries each reduce pops from both stacks; a length of 0 means an empty rule.
        /// </summary>
        private readonly int[] rulesLengths = {1, 2, 1, 2, 1, 1, 3, 1, 1, 1, 2,
            3, 3, 3, 4, 4, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 7,
            4, 3, 1, 2, 3, 5, 1, 2, 2, 2, 1, 1, 2, 0, 3, 1, 2,
            3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 3, 2, 2, 6, 6, 6, 5,
            2, 4, 2, 5, 1, 1, 1, 1, 1, 3, 1, 2, 4, 0, 1, 1, 3,
            1, 1, 3, 2, 4, 0, 1, 2, 1, 3, 2, 1, 2, 1, 1, 1, 1,
            1, 1, 1, 1, 1, 1, 1, 1, 3, 1, 4, 4, 5, 5, 3, 1, 1,
            1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 7, 5, 5, 1, 1, 1,
            1, 1, 1, 1, 1, 1, 4, 2, 1, 1, 1, 1, 3, 4, 5, 4, 2,
            2, 2, 2, 2, 1, 1, 3, 2, 5, 7, 9, 5, 9, 6, 1, 1, 3,
            1, 1, 6, 1, 1, 1, 5, 5, 6, 4, 3, 3, 4, 1, 1, 1, 1,
            1, 1, 1, 1, 1, 1, 1, 4, 3, 2, 2, 1, 3, 3, 3, 1, 3,
            3, 3, 3, 2, 2, 3, 1, 3, 1, 1, 2, 3, 1, 2, 1, 3, 4,
            1, 6, 1, 1, 1, 5, 4, 5, 7, 1, 1, 2, 1, 2, 1, 1, 2,
            1, 1, 2, 3, 1, 1, 5, 6, 8, 1, 2, 1, 1, 3, 3, 1, 2,
            1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 2, 3, 1, 2, 3, 1,
            1, 1, 2, 2, 3, 3, 6, 5, 7, 1, 1, 1, 1, 1, 2, 3, 2,
            2, 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
            1};
        private readonly int[,] table;
        
        private int[] importantTokens =
            {23, 11, 27, 29, 30, 56, 55, 33, 37, 21, 22, 89, 42, 118, 1, 95, 50, 40, 53, 41,
             97, 98, 99, 100, 47, 96, 2, 3, 4, 5, 106, 104, 60, 61, 59, 24, 26, 12, 13};
        
        /// <summary>
        /// Tokens that recovery may insert. They are tried in this order, and the first one that
        /// works is used.
        /// </summary>
        private int[] insertableTokens =
            {10, 26, 24, 23, 11, 12, 13, 25, 106, 107, 118, 82, 83, 84, 85, 87, 81, 
             1, 89, 95, 40, 47, 96, 2, 3, 4, 5, 98, 99, 100, 103, 105, 14, 6, 7, 16, 18, 49};

        // Map the scanner's token numbers onto the parser's token numbers (by token name)
        private void MakeCompatibleWithScanner(MiniCSharpScanner sc)
        {
            // Scanner token names and keywords are placed into one array, in that order. Scanner
            // token number i+1 corresponds to entry i of this array.
            string[] scannerTokenNames = new string[sc.TokenNames.Length + sc.Keywords.Length];
            sc.TokenNames.CopyTo(scannerTokenNames, 0);
            sc.Keywords.CopyTo(scannerTokenNames, sc.TokenNames.Length);

            // Index 0 stays mapped to 0. The array is two longer than the name list so that the
            // 1-based numbers and the end-of-input number fit.
            tokensMapping = new int[scannerTokenNames.Length + 2];
            tokensMapping[sc.EOITokenNumber] = sc.EOITokenNumber;
            tokensMapping[0] = 0;

            for(int i = 0; i < scannerTokenNames.Length; i++)
            {
                bool found = false;
                // The search stops at the first match. Where the parser's name list holds the same
                // name twice (for example "bool"), the earlier parser number is always the one
                // chosen.
                for(int j = 0; j < tokenNames.Length; j++)
                    if(scannerTokenNames[i] == tokenNames[j])
                    {
                        tokensMapping[i + 1] = j + 1;
                        found = true;
                        break;
                    }
                // Tokens unknown to the parser are skipped
                if(!found)
                    tokensMapping[i + 1] = 0;
            }
        }

        // Read tokens until one known to the parser is found
        private void GetNextValidToken()
        {
            // Any token held back by error recovery is returned before the scanner is asked for a
            // new one, so no token is ever lost.
            do
            {
                if(backupToken != null)
                {
                    token = backupToken;
                    backupToken = null;
                }
                else
                    token = scanner.GetToken();
                tokenNumber = tokensMapping[token.Number];
            }
            while(tokenNumber == 0);
        }

        public ProgramNode Parse()
        {
            // Initialize stacks and read first token
            syntacticStack.Clear();
            semanticStack.Clear();
            syntacticStack.Push(1);
            // The null placeholder keeps the semantic stack the same height as the state stack,
            // which the paired pops during reduce and recovery depend on.
            semanticStack.Push(null);
            GetNextValidToken();

            while(true)
            {
                // Determine what to do for the next token by looking in the parsing table
                int state = (int)syntacticStack.Peek();
                // States and token numbers are both 1-based, so each is reduced by one to index
                // the zero-based table; the bottom state pushed in Parse is 1, which lands on row
                // 0.
                int tableValue = table[state - 1, tokenNumber - 1];


                if(tableValue > 0)           // SHIFT
                {
                    // Push new state onto stack
                    syntacticStack.Push(tableValue);

                    // Push semantic value onto stack
                    ProgramNode attr = GetAttributeForToken(token);
                    // Every token node records where its token begins. GetAttributeForToken never
                    // returns null, but the check keeps this step safe if that changes.
                    if (attr != null)
                        attr.Position = token.StartPosition; // set the Position attribute
                    semanticStack.Push(attr);

                    // Get next token
                    GetNextValidToken();
                }
                else if(tableValue == acceptNumber)
                {
                    // Accept counts as success only at end of input. If tokens remain, one error
                    // is reported and parsing still stops.
                    if(tokenNumber == scanner.EOITokenNumber)
                        break;
                    else
                    {
                        // This overload takes its position from the scanner's current line and
                        // column, which lie after the lookahead token rather than at its start.
                        AddError(CompilerErrorCode.EndOfInputExpected);
                        break;
                    }
                }
                else if (tableValue < 0)    // Reduce by rule
                {
                    // Reduce entries are stored as the negated rule number, offset by one: a value
                    // of -1 means rule index 0 and -289 means rule index 288. The accept value
                    // -290 is tested before this branch, so it is never read as a reduce.
                    int ruleNumber = -tableValue - 1;

                    // Pop stack rulesLengths[ruleNumber] times
                    int tokenCount = rulesLengths[ruleNumber];
                    int rulesLHSIndex = rulesLHSIndices[ruleNumber];
                    ProgramNode[] attributes = new ProgramNode[tokenCount];
                    // Popping from the last symbol down to the first fills the attributes array in
                    // source order, so attributes[0] is always the leftmost symbol of the rule.
                    // Every case in GetAttributeForRule relies on that ordering.
                    for(int i = tokenCount - 1; i >= 0; i--)
                    {
                        syntacticStack.Pop();
                        attributes[i] = (ProgramNode)semanticStack.Pop();
                    }
                    
                    // Rule numbers passed to GetAttributeForRule are 1-based, while the length and
                    // left-hand-side tables are indexed from 0.
                    ProgramNode attr = GetAttributeForRule(ruleNumber + 1, attributes);
                    // Set the Position attribute
                    if(attr != null && attributes.Length > 0)
                    {
                        // The reduced node takes the position of its first child whose line is set
                        // (line greater than zero). Children that are null or have no position are
                        // skipped. A rule of length zero leaves the node's own position unchanged.
                        foreach(ProgramNode node in attributes)
                        {
                            if(node != null && node.Position.Line > 0)
                            {
                                attr.Position = node.Position;
                                break;
                            }
                        }
                    }
 
                    // Read state on the top of the stack, as it has been modified
                    state = (int)syntacticStack.Peek();

                    // Find out new state 
                    syntacticStack.Push(table[state - 1,  rulesLHSIndex + nonTermsBaseIndex]);

                    // Push semantic value onto stack
                    semanticStack.Push(attr);
                }
                else                        // Error recovery
                {
                    bool found = false;
                    bool done = false;
                    Position position = token.StartPosition;
                    
                    // Find out if there exist a Number token which can be inserted to get
                    // on a state to the right transit on the following token
                    // e.g. source code contains:       var;
                    //      MiniCSharp grammar expects: var Identifier;

                    foreach(int tn in insertableTokens)
                        if(table[state - 1, tn - 1] < 0)
                        {
                            AddError(position, CompilerErrorCode.SyntaxError, tokenNames[tn-1]);
                            // The real lookahead is kept aside as the backup token, so the loop
                            // resumes with the inserted token and then reads the original token
                            // again next.
                            FakeToken(tn);
                            done = true;
                            break;
                        }

                    // If there is no need to insert a token to perform recovery from that error,
                    // do the following (Panic mode - error recovery)

                    if(!done)
                    {
                        // Get tokens until a follow token or synchronizing token is found
                        GetNextValidToken();
                        while(true)
                        {
                            // Stop if EOI token is read
                            if(tokenNumber == scanner.EOITokenNumber)
                                break;

                            // Check if read token appears in follower set
                            foreach(int tn in importantTokens)
                                if(tokenNumber == tn)
                                {
                                    found = true;
                                    break;
                                }
                            // If token is not found, read new token
                            if(found)
                                break;
                            GetNextValidToken();
                        }

                        // Follower (or synchronizing) token is found or EOI is reached

                        AddError(position, CompilerErrorCode.SyntaxError, tokenNames[tokenNumber - 1]);

                        // Pop stack until state and token from input are compatible 
                        // (that is, until a state which has a transition over the read token is found)

                        while(syntacticStack.Count > 1)
                        {
                            if(table[state - 1, tokenNumber - 1] != 0)
                            {
                                done = true;
                                break;
                            }
                            state = (int)syntacticStack.Pop();
                            semanticStack.Pop();
                        }

                        // If there is no state on the stack which allows continuing the parse process,
                        // terminates parsing process
                        if(!done)
                            break;  // Exit with syntax error
                    }
                }
            }

            // Return program representation
            return (ProgramNode)semanticStack.Pop();
        }

        // Make new token (used for error recovery purposes)
        private void FakeToken(int tokenNumber)
        {
            backupToken = token;
            // The inserted token has no value and reuses the span of the real lookahead, so errors
            // and nodes created from it point at the place where recovery happened.
            token = new Token(tokenNumber, tokenNames[tokenNumber - 1], null,
                token.StartPosition, token.EndPosition, false);
            this.tokenNumber = tokensMapping[token.Number];
        }

        // Add error to the global error list
        private void AddError(CompilerErrorCode code, params object[] args)
        {
            // Errors go to the compiler-wide list that belongs to the current compiler instance.
            MiniCSharpCompiler.CurrentCompiler.ErrorList.Add(new Position(scanner.Line, scanner.Column), code, args);
        }
        private void AddError(Position pos, CompilerErrorCode code, params object[] args)
        {
            MiniCSharpCompiler.CurrentCompiler.ErrorList.Add(pos, code, args);
        }

        // Generates ProgramNode for the given token
        private ProgramNode GetAttributeForToken(Token token)
        {
            // This switch uses the scanner's token number rather than the mapped parser number, so
            // the case labels follow the scanner's numbering.
            switch(token.Number)
            {
                case 1:  return new IdentifierNode((string)token.Value); 
                // Integer literals become an int or a long node according to the runtime type of
                // the scanned value. Any value that is not an int is cast to long.
                case 2: case 3: // Differ them considering the size
                    if(token.Value is int)
                        return new IntLiteralNode((int)token.Value); 
                    else
                        return new LongLiteralNode((long)token.Value); 
                
                case 4: 
                    // Real literals are told apart by the runtime type the scanner produced.
                    // Anything that is neither float nor double is cast to decimal.
                    if(token.Value is float)
                        return new FloatLiteralNode((float)token.Value);
                    else if(token.Value is double)
                        return new DoubleLiteralNode((double)token.Value); 
                    else
                        return new DecimalLiteralNode((decimal)token.Value); 
                
                case 5: return new CharLiteralNode((char)token.Value);
                case 6: case 7: // Verbatim (with @) string and string
                    return new StringLiteralNode((string)token.Value); 
                
                // Take those tokens into account which are required for semantic actions or code generation
                case 96: return new BoolLiteralNode(true); 
                case 97: return new BoolLiteralNode(false); 
                case 98: return new NullLiteralNode(); 
                // Tokens that carry no value still get a node, so each stack slot holds a position
                // for the reduce step to copy.
                default: return new NoTokenValueNode(); 
            }
        }

        // Generates ProgramNode for the given rule (based on rule number)
        private ProgramNode GetAttributeForRule(int ruleNumber, ProgramNode[] attributes)
        {
            // Each case builds the node for one rule and reads attributes by the position of the
            // symbol in that rule. The rule order must match the numbering the table was generated
            // with.
            switch(ruleNumber)
            {
                case 1: //  compilationUnit : namespaceOptUsingOpt 
                        // The file name comes from the error list, so each compilation unit is
                        // tied to the file currently being parsed.
                        return new CompilationUnitNode(
                            (ListNode)attributes[0],
                            MiniCSharpCompiler.CurrentCompiler.ErrorList.CurrentFileName); 
                
                case 2: //  compilationUnit :/* empty */
                        return new CompilationUnitNode(
                            null,
                            MiniCSharpCompiler.CurrentCompiler.ErrorList.CurrentFileName);
                    
                case 3: //  namespaceOptUsingOpt : namespaceMemberDeclaration 
                        return new ListNode(attributes[0]);
                        
                case 4: //  namespaceOptUsingOpt : namespaceOptUsingOpt namespaceMemberDeclaration
                        ((ListNode)attributes[0]).Add(attributes[1]);
                        return attributes[0]; 
                        
                case 5: //  namespaceMemberDeclaration : typeDeclaration 
                        // Variables declared inside this switch share one scope across all cases,
                        // which is why later cases assign t, listNode, tr, snen and tReferenceNode
                        // without declaring them again.
                        TypeDeclarationNode t = (TypeDeclarationNode)attributes[0];
                        // Register type name in the Type Table; if the type name already
                        // exists in that table, report semantic error
                        if(!MiniCSharpCompiler.CurrentCompiler.TypeTable.Insert(t))
                            AddError(t.Position, CompilerErrorCode.RedefinitionOfIdentifier, t.Name);
                        return attributes[0];

                case 6: //  namespaceMemberDeclaration : namespaceDeclaration 
                        return attributes[0];
                
                case 7: //  namespaceMemberDeclaration : usingDirective 
                        // Note: There is no need for adding using directive in the Type Table; that
                        // table is implemented as one-dimensional list (no nested scopes), so using
                        // directive does not require anything to be done to it
                        return attributes[0]; 
                
                case 8: //  namespaceDeclaration : namespace Identifier namespaceBody 
                        return new EnumDeclarationNode(
                            ((IdentifierNode)attributes[1]).Symbol,
                            attributes[2]);
                
                case 9: //  namespaceDeclaration : namespace QualifiedIdentifier namespaceBody 
                        return new EnumDeclarationNode(
                            ((IdentifierNode)attributes[1]).Symbol,
                            attributes[2]);

                case 10: // typeDeclarations : /* empty */ 
                        return new ListNode();
                
                case 11: // typeDeclarations : typeDeclarations typeDeclaration 
                        return attributes[1];
                    
                case 12: // typeDeclarations : typeDeclarations usingDirective 
                        return attributes[1];
                
                case 13: //  usingDirectives : usingDirective 
                        return new ListNode(attributes[0]);
                
                case 14: //  usingDirectives : usingDirectives usingDirective 
                        ((ListNode)attributes[0]).Add(attributes[2]); 
                        return attributes[0];
                
                case 15: //  enumDeclarator : Identifier 
                        return new EnumMemberNode(((IdentifierNode)attributes[0]).Symbol);
                
                case 16: //  enumDeclarator : Identifier Eql enumMemberInitializer 
                        return new EnumMemberNode(
                            ((IdentifierNode)attributes[0]).Symbol,
                            attributes[2]);
                
                case 17: //  classDeclaration : classModifiers class Identifier classBody 
                        return new ClassDeclarationNode(
                            ((ClassModifierNode)attributes[0]).ClassModifier,
                            ((IdentifierNode)attributes[2]).Symbol,
                            attributes[3],
                            attributes[4]);
                
                case 18: //  classDeclaration : class Identifier classBody 
                        return new ClassDeclarationNode(
                            ((ClassModifierNode)attributes[0]).ClassModifier,
                            ((IdentifierNode)attributes[2]).Symbol,
                            attributes[3],
                            attributes[4]);
                
                case 19: //  classModifiers : abstract 
                        return new ClassModifierNode(ClassModifier.Abstract);
                
                case 20: //  classModifiers : /* empty */ 
                        return new ClassModifierNode(ClassModifier.None);
                
                case 21: //  classBody : '{' classMemberDeclarationsList '}' 
                        return attributes[1];
                
                case 22: //  classBody : ';' 
                        // A class body of just ";" yields null rather than an empty list.
                        return null;  // Ignore this rule (just one semicolon is valid MiniCSharp source
                                      // and such file is actually an empty file - there are no members
                                      // inside of it). Simply return null, as that has no effects anyway

                case 23: //  classMemberDeclarationsList : /* empty */ 
                        return new ListNode();
                    
                case 24: //  classMemberDeclarationsList : '{' classMemberDeclarationsList '}' 
                        return attributes[1];
                        
                case 25: //  classMemberDeclarations : classMemberDeclaration 
                        ListNode listNode = new ListNode();
                        // A member declaration may arrive as a list, because one declaration with
                        // several declarators yields one node per name. Such lists are flattened
                        // so that the class body stays a flat list of members.
                        if(attributes[0] is ListNode)
                            listNode.AddRange((ListNode)attributes[0]);
                        else listNode.Add(attributes[0]);
                        return listNode;
                
                case 26: //  classMemberDeclarations : classMemberDeclarations classMemberDeclaration 
                        // Flattens in the same way as the rule above, keeping the list order equal
                        // to the source order.
                        if(attributes[1] is ListNode)
                            ((ListNode)attributes[0]).AddRange((ListNode)attributes[1]);
                        else ((ListNode)attributes[0]).Add(attributes[1]);
                        return attributes[0];
                
                case 27: //  memberModifier : public 
                        return new TypeMemberModifierNode(TypeMemberModifier.Public); 
                
                case 28: //  memberModifier : protected 
                        return new TypeMemberModifierNode(TypeMemberModifier.Protected); 
                
                case 29: //  memberModifier : private 
                        return new TypeMemberModifierNode(TypeMemberModifier.Private); 
                
                case 30: //  memberModifier : static 
                        return new TypeMemberModifierNode(TypeMemberModifier.Static); 
                
                case 31: //  memberModifier : readonly 
                        return new TypeMemberModifierNode(TypeMemberModifier.ReadOnly); 
                
                case 32: //  memberModifier : virtual 
                        return new TypeMemberModifierNode(TypeMemberModifier.Virtual); 

                case  33: //  memberModifier : override 
                        return new TypeMemberModifierNode(TypeMemberModifier.Override); 

                case 34: //  memberModifier : abstract 
                        return new TypeMemberModifierNode(TypeMemberModifier.Abstract); 
                    
                case 35: //  memberModifiers : memberModifier 
                        return new ListNode((TypeMemberModifierNode)attributes[0]);

                case 36: //  memberModifiers : memberModifiers memberModifier 
                        ((ListNode)attributes[0]).Add(attributes[1]);
                        return attributes[0];
                
                case 37: //  classMemberDeclaration : constantDeclaration 
                    return attributes[0];
                
                case 38: //  classMemberDeclaration : fieldDeclaration 
                    return attributes[0];

                case 39: //  classMemberDeclaration : methodDeclaration 
                    return attributes[0];
                
                case 40: //  classMemberDeclaration : propertyDeclaration 
                    return attributes[0];
                
                case 41: //  classMemberDeclaration : constructorDeclaration 
                    return attributes[0];

                case 42: //  constantDeclaration : constantModifiers constType constantDeclarators ';' 

                    // Set previously collected modifiers for all constants in this constant declaration
                    foreach(ConstantDeclarationNode cdn in (ListNode)attributes[1])
                       cdn.SetModifiers((ListNode)attributes[0]);
                    return attributes[1];

                case 43: //  fieldDeclaration : fieldModifiers Type constantDeclarators ';' 
                    
                    // Set previously collected modifiers for all fields in this field declaration
                    foreach(FieldDeclarationNode fdn in (ListNode)attributes[1])
                        fdn.SetModifiers((ListNode)attributes[0]);
                    return attributes[1];
                
                case 44: //  methodDeclaration : methodModifiers Type methodHeader methodBody 
                    ((ClassMemberDeclarationNode)attributes[1]).SetModifiers((ListNode)attributes[0]);
                    return attributes[1];
                
                case 45: //  propertyDeclaration : propertyModifiers Type propertyHeader '{' accessorDeclarations '}' 
                    ((ClassMemberDeclarationNode)attributes[1]).SetModifiers((ListNode)attributes[0]);
                    return attributes[1];
                
                case 46: //  constructorDeclaration : constructorModifiers constructorDeclarator constructorsBody 
                    ((ClassMemberDeclarationNode)attributes[1]).SetModifiers((ListNode)attributes[0]);
                    return attributes[1];
                
                case 47: //  constantDeclaration : const constType constantDeclarators ';' 
                    ListNode constListNode = new ListNode();
                    // One node is created per declarator. All of them share the same type
                    // reference and keep each declarator's own position.
                    foreach(ConstantOrVariableDeclaratorNode covdn in (ListNode)attributes[2])
                    {
                        ConstantDeclarationNode constDeclNode = new ConstantDeclarationNode(covdn.Name,
                            (TypeReferenceNode)attributes[1], covdn.Initializer.Expression);
                        constDeclNode.Position = covdn.Position;
                        constListNode.Add(constDeclNode);
                    }
                    return constListNode;

                case 48: //  constantDeclarators : constantDeclarator 
                    return new ListNode(attributes[0]);
                    
                case 49: //  constantDeclarators : constantDeclarators ',' constantDeclarator 
                    ((ListNode)attributes[0]).Add(attributes[2]);
                    return attributes[0];
                
                case 50: //  constantDeclarator : Identifier Eql constantExpression 
                    return new ConstantOrVariableDeclaratorNode(((IdentifierNode)attributes[0]).Symbol,
                        new VariableInitializerNode((ExpressionNode)attributes[2]));

                case 51: //  fieldDeclaration : Type fieldDeclarators ';' 
                    ListNode fieldListNode = new ListNode();
                    // Expands "T a, b = x;" into one field node per name, each keeping its
                    // declarator's position and initializer, which may be null.
                    foreach(ConstantOrVariableDeclaratorNode covdn in (ListNode)attributes[1])
                    {
                        FieldDeclarationNode fieldDeclNode = new FieldDeclarationNode(covdn.Name,
                            (TypeReferenceNode)attributes[0], covdn.Initializer);
                        fieldDeclNode.Position = covdn.Position;
                        fieldListNode.Add(fieldDeclNode);
                    }
                    return fieldListNode;
                
                case 52: //  fieldDeclarators : fieldDeclarator 
                    return new ListNode(attributes[0]);
                
                case 53: //  fieldDeclarators : fieldDeclarators ',' fieldDeclarator 
                    ((ListNode)attributes[0]).Add(attributes[2]);
                    return attributes[0];
                
                case 54: //  fieldDeclarator : Identifier 
                    return new ConstantOrVariableDeclaratorNode(((IdentifierNode)attributes[0]).Symbol, null);
                
                case 55: //  fieldDeclarator : Identifier Eql fieldInitializer 
                    // A field initializer is either an array initializer list or a single
                    // expression, and the initializer node is built from whichever one arrived.
                    if(attributes[2] is ListNode)
                        return new ConstantOrVariableDeclaratorNode(((IdentifierNode)attributes[0]).Symbol,
                            new VariableInitializerNode((ListNode)attributes[2]));
                    else
                        return new ConstantOrVariableDeclaratorNode(((IdentifierNode)attributes[0]).Symbol,
                            new VariableInitializerNode((ExpressionNode)attributes[2]));


                case 56: //  methodBody : methodBlock 
                    return attributes[0];
                
                case 57:
                    return attributes[0];

                case 58: //  methodDeclaration : methodHeader methodBlock 
                    return new MethodDeclarationNode((MethodHeaderNode)attributes[0],
                        (BlockStatementNode)attributes[1]);

                case 59: //  methodHeader : type methodDeclarator '(' formalParameterList ')' 
                    return new MethodHeaderNode(attributes[0],
                        ((IdentifierNode)attributes[1]).Symbol, (ListNode)attributes[3]);

                case 60: //  methodHeader : type methodDeclarator '(' ')' 
                    return new MethodHeaderNode(attributes[0],
                        ((IdentifierNode)attributes[1]).Symbol, null);

                case 61: //  methodHeader : void methodDeclarator '(' formalParameterList ')' 
                    // void is parsed as a keyword token, so the type reference is created here and
                    // takes its position from that token.
                    TypeReferenceNode tReferenceNode = new TypeReferenceNode("void");
                    tReferenceNode.Position = attributes[0].Position;
                    return new MethodHeaderNode(tReferenceNode,
                        ((IdentifierNode)attributes[1]).Symbol, (ListNode)attributes[3]);

                case 62: //  methodHeader : void methodDeclarator '(' ')' 
                    tReferenceNode = new TypeReferenceNode("void");
                    tReferenceNode.Position = attributes[0].Position;
                    return new MethodHeaderNode(tReferenceNode,
                        ((IdentifierNode)attributes[1]).Symbol, null);
                
                case 63: //  methodBlock : block 
                    return attributes[0];
                
                case 64: //  methodBlock : ';' 
                    return null;

                case 65: //  formalParameterList : fixedParameters 
                    return attributes[0];
                
                case 66: //  fixedParameters : fixedParameters ',' fixedParameter 
                   ((ListNode)attributes[0]).Add(attributes[2]);
                   return attributes[0];

                case 67: //  fixedParameters : fixedParameter 
                   return new ListNode(attributes[0]);

                case 68: //  formalParameterList : parameterArray 
                    return new ListNode(attributes[0]);
                
                case 69: //  formalParameterList : fixedParameters ',' parameterArray 
                    ((ListNode)attributes[0]).Add(attributes[2]);
                    return attributes[0];

                case 70: //  fixedParameter : parameterModifierOpt Type Identifier 
                    return new FormalParameterNode(
                        ((ParameterModifierNode)attributes[0]).Modifier,
                        attributes[1], ((IdentifierNode)attributes[2]).Symbol);
                
                case 71: //  parameterModifierOpt : ref 
                    return new ParameterModifierNode(ParameterModifier.Ref);
                
                case 72: //  parameterModifierOpt : out
                    return new ParameterModifierNode(ParameterModifier.Out);
                
                case 73: //  parameterModifierOpt : /* empty */ 
                    return new ParameterModifierNode(ParameterModifier.None);
                
                case 74: //  parameterArray : params Type Identifier 
                    return new FormalParameterNode(ParameterModifier.None, attributes[1],
                        ((IdentifierNode)attributes[2]).Symbol,
                        FormalParameterType.ParameterArray);

                case 75: //  propertyDeclaration : propertyModifiers Type propertyHeader '{' accessorDeclarations '}' 
                    return new PropertyDeclarationNode((TypeReferenceNode)attributes[0],
                        ((IdentifierNode)attributes[1]).Symbol,
                        ((AccessorDeclsNode)attributes[3]).GetAccessor,
                        ((AccessorDeclsNode)attributes[3]).SetAccessor);
                
                case 76: //  accessorDeclarations : getAccessorDeclaration 
                    return new AccessorDeclsNode(attributes[0], null);
                
                case 77: //  accessorDeclarations : getAccessorDeclaration setAccessorDeclaration 
                    return new AccessorDeclsNode(attributes[0], attributes[1]);
                
                case 78: //  accessorDeclarations : /* empty */ 
                    return new AccessorDeclsNode(null, null);

                case 79: //  accessorDeclaration : Identifier methodBlock 
                    // Accessors are parsed as a plain identifier, and only the exact names "get"
                    // and "set" are accepted. Any other name is reported, and null is returned in
                    // place of the accessor.
                    if(((IdentifierNode)attributes[0]).Symbol == "get")
                        return new PropertyAccessorDeclarationNode(
                            PropertyAccessorType.Get, attributes[1]);
                    if(((IdentifierNode)attributes[0]).Symbol == "set")
                        return new PropertyAccessorDeclarationNode(
                            PropertyAccessorType.Set, attributes[1]);
                    
                    AddError(attributes[0].Position, CompilerErrorCode.AGetOrSetAccessorExpected);
                    return null;

                case 80: //  getAccessorDeclaration : accessorModifiersOpt accessorDeclaration 
                    return attributes[0];

                case 81: //  setAccessorDeclaration : accessorModifiersOpt accessorDeclaration 
                    // The set accessor's node is dropped, so a property only ever keeps its getter
                    // from this rule.
                    return null; // Ignore "set" accessor (not legal MiniCSharp)

                case 82: //  constructorDeclaration : constructorDeclarator constructorsBody 
                    return new ConstructorDeclarationNode(
                        (ConstructorDeclaratorNode)attributes[0],
                        (BlockStatementNode)attributes[1]);
                
                case 83: //  constructorDeclarator : Identifier '(' ')' constructorInitializerOpt 
                    return new ConstructorDeclaratorNode(((IdentifierNode)attributes[0]).Symbol, null, (ConstructorInitializerNode)attributes[3]);
                
                case 84: //  constructorDeclarator : Identifier '(' formalParameterList ')' constructorInitializerOpt 
                    return new ConstructorDeclaratorNode(((IdentifierNode)attributes[0]).Symbol, (ListNode)attributes[2],
                        (ConstructorInitializerNode)attributes[4]);

                case 85: //  constructorInitializerOpt : ':' base '(' argumentList ')' 
                    return new ConstructorInitializerNode(ConstructorInitializerType.Base, (ListNode)attributes[3]); 
                  
                case 86: //  constructorInitializerOpt : ':' base '(' ')' 
                    return new ConstructorInitializerNode(ConstructorInitializerType.Base, null);

                case 87: //  constructorInitializerOpt : ':' this '(' argumentList ')' 
                    return new ConstructorInitializerNode(ConstructorInitializerType.This, (ListNode)attributes[3]);

                case 88: //  constructorInitializerOpt : ':' this '(' ')' 
                    return new ConstructorInitializerNode(ConstructorInitializerType.This, null);

                case 89: //  constructorInitializerOpt : /* empty */ 
                    return null;

                case 90: //  constructorInitializerOpt : constructorInitializer 
                    return attributes[0];
                
                case 91: //  constructorsBody : ';' 
                    return null; // Ignore ';' - constructor declaration is not legal MiniCSharp
                
                case 92: //  constructorsBody : block 
                    return attributes[0]; 
                
                // TYPE   ///////////////////////////////////////////////////////////////////////////
                case 93: //  constType : primitiveType 
                    return attributes[0];
                
                case 94: //  constType : type rankSpecifiers 
                    return attributes[0];
                
                case 95: //  type : Identifier 
                    return new TypeReferenceNode(((IdentifierNode)attributes[0]).Symbol); 
                
                case 96: //  type : constType rankSpecifiers 
                    return new TypeReferenceNode((TypeReferenceNode)attributes[0],
                        ((RankSpecifierNode)attributes[1]).RankCount); 
                
                case 97: //  type : typeName rankSpecifiers 
                    TypeReferenceNode tr = new TypeReferenceNode(((IdentifierNode)attributes[0]).Symbol);
                    tr.Position = attributes[0].Position;
                    return new TypeReferenceNode(tr, ((RankSpecifierNode)attributes[1]).RankCount); 

                // primitiveType : objectTypeAN
                case 98: return new TypeReferenceNode("object"); 
                // primitiveType : stringTypeAN
                case 99: return new TypeReferenceNode("string"); 
                // primitiveType : integralTypeSN
                case 100: return new TypeReferenceNode(((IdentifierNode)attributes[0]).Symbol); 

                case 101: // integralTypeSN : numericType 
                        return attributes[0];
                
                case 102: // rankSpecifiers : rankSpecifiers rankSpecifier 
                        ((RankSpecifierNode)attributes[1]).RankCount++;
                        return attributes[1];
                
                case 103: // rankSpecifiers : rankSpecifier 
                        return new RankSpecifierNode(1);

                case 104: // rankSpecifier : '[' rankSeparators ']' 
                    return new RankSpecifierNode(1);
                
                case 105: // rankSeparators : rankSeparators ',' 
                    ((RankSpecifierNode)attributes[0]).RankCount++;
                    return attributes[0];
                
                case 106: // argumentListOpt : /* empty */ 
                    return new ListNode();
                
                case 107:
                    return attributes[1];
                
                case 108:
                    return attributes[1];
                
                case 109: // argumentList : argumentList ',' argument 
                    return new ListNode(attributes[0]);

                case 110: // argumentList : argumentList ',' argument 
                    ((ListNode)attributes[0]).Add(attributes[2]);
                    return attributes[0];
                
                case 111:
                    return attributes[0];

                case 112:
                    return attributes[0];
                
                case 113: // assignment : unaryExpression assignmentOperator expression 
                    return new AssignmentNode(((AssignmentOperatorNode)attributes[1]).Operator,
                        (ExpressionNode)attributes[0], (ExpressionNode)attributes[2]);
                
                case 114: // assignmentOperator : miEql 
                    return new AssignmentOperatorNode(AssignmentOperator.Minus);
                
                case 115: // assignmentOperator : plEql 
                    return new AssignmentOperatorNode(AssignmentOperator.Plus);
                
                case 116: // assignmentOperator : Eql 
                    return new AssignmentOperatorNode(AssignmentOperator.Simple);
                
                case 117: // assignmentOperator : mlEql 
                    return new AssignmentOperatorNode(AssignmentOperator.Multiply);
                
                case 118: // assignmentOperator : dvEql 
                    return new AssignmentOperatorNode(AssignmentOperator.Devide);
                
                case 119: // assignmentOperator : rmEql 
                    return new AssignmentOperatorNode(AssignmentOperator.Remainder);
                
                case 120: // assignmentOperator : anEql 
                    return new AssignmentOperatorNode(AssignmentOperator.And);
                
                case 121: // assignmentOperator : orEql 
                    return new AssignmentOperatorNode(AssignmentOperator.Or);
                
                case 122: // assignmentOperator : erEql 
                    return new AssignmentOperatorNode(AssignmentOperator.Xor);
                
                case 123: // assignmentOperator : lsEql 
                    return new AssignmentOperatorNode(AssignmentOperator.ShiftLeft);
                
                case 124: // assignmentOperator : rsEql 
                    return new AssignmentOperatorNode(AssignmentOperator.ShiftRight);
                
                case 125: // conditionalExpression : conditionalOrExpression 
                    return attributes[0];
                
                case 126: // conditionalExpression : conditionalOrExpression questionMark expression ':' expression 
                    return new ConditionalExpressionNode((ExpressionNode)attributes[0],
                        (ExpressionNode)attributes[2], (ExpressionNode)attributes[4]);
                    
                case 127: // conditionalOrExpression : conditionalAndExpression 
                    return attributes[0];
                
                case 128: // conditionalOrExpression : conditionalOrExpression scOr conditionalAndExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.ConditionalOr,
                        attributes[0], attributes[2]);

                case 129: // conditionalAndExpression : orExpression 
                    return attributes[0];
                
                case 130: // conditionalAndExpression : conditionalAndExpression scAnd orExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.ConditionalAnd,
                        attributes[0], attributes[2]);

                case 131: // orExpression : exclusiveOrExpression 
                    return attributes[0];
                
                case 132: // orExpression : orExpression '|' exclusiveOrExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.BitwiseOr,
                        attributes[0], attributes[2]);

                case 133: // exclusiveOrExpression : andExpression 
                    return attributes[0];
                case 134: // exclusiveOrExpression : exclusiveOrExpression '^' andExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.Xor,
                        attributes[0], attributes[2]);

                case 135: // andExpression : equalityExpression 
                    return attributes[0];
                
                case 136: // andExpression : andExpression '&' equalityExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.BitwiseAnd,
                        attributes[0], attributes[2]);

                case 137: // equalityExpression : relationalExpression 
                    return attributes[0];
                
                case 138: // equalityExpression : equalityExpression eqOp relationalExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.Equality,
                        attributes[0], attributes[2]);

                case 139: // equalityExpression : equalityExpression inEqOp relationalExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.NonEquality,
                        attributes[0], attributes[2]);

                case 140: // relationalExpression : shiftExpression 
                    return attributes[0];
                
                case 141: // relationalExpression : relationalExpression '<' shiftExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.LessThan,
                        attributes[0], attributes[2]);

                case 142: // relationalExpression : relationalExpression '>' shiftExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.GreaterThan,
                        attributes[0], attributes[2]);

                case 143: // relationalExpression : relationalExpression leEql shiftExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.LessOrEqualThan,
                        attributes[0], attributes[2]);

                case 144: // relationalExpression : relationalExpression geEq shiftExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.GreaterOrEqualThan,
                        attributes[0], attributes[2]);

                case 145: // relationalExpression : relationalExpression is type 
                    return new RightOuterOperatorExpressionNode(RightOuterExpressionOperator.Is,
                        (ExpressionNode)attributes[0], (TypeReferenceNode)attributes[2]);


                case 146: // relationalExpression : relationalExpression as type 
                    return new RightOuterOperatorExpressionNode(RightOuterExpressionOperator.As,
                        (ExpressionNode)attributes[0], (TypeReferenceNode)attributes[2]);


                case 147: // shiftExpression : additiveExpression 
                    return attributes[0];
                
                case 148: // shiftExpression : shiftExpression lsEq additiveExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.ShiftLeft,
                        attributes[0], attributes[2]);

                case 149: // shiftExpression : shiftExpression rsEq additiveExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.ShiftRight,
                        attributes[0], attributes[2]);

                case 150: // additiveExpression : multiplicativeExpression 
                    return attributes[0];
                
                case 151: // additiveExpression : additiveExpression '+' multiplicativeExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.Plus,
                        attributes[0], attributes[2]);

                case 152: // additiveExpression : additiveExpression '-' multiplicativeExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.Minus,
                        attributes[0], attributes[2]);

                case 153: // multiplicativeExpression : unaryExpression 
                    return attributes[0];
                
                case 154: // multiplicativeExpression : multiplicativeExpression '*' unaryExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.Multiply,
                        attributes[0], attributes[2]);

                case 155: // multiplicativeExpression : multiplicativeExpression '/' unaryExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.Devide,
                        attributes[0], attributes[2]);

                case 156: // multiplicativeExpression : multiplicativeExpression '%' unaryExpression 
                    return new BinaryOperatorExpressionNode(BinaryExpressionOperator.Remainder,
                        attributes[0], attributes[2]);

                case 157: // unaryExpression : '+' unaryExpression 
                    return new PrefixOperatorExpressionNode(UnaryExpressionOperator.UnaryPlus, 
                        attributes[1]);

                case 158: // unaryExpression : '-' unaryExpression 
                    return new PrefixOperatorExpressionNode(UnaryExpressionOperator.UnaryMinus, 
                        attributes[1]);

                case 159: // unaryExpression : castExpression 
                    return attributes[0];
                
                case 160: // unaryExpression : postfixExpression 
                    return attributes[0];
                
                case 161:
                    return attributes[0];

                case 162: // prefixExpression : plPlAN 
                    return new PrefixOperatorExpressionNode(UnaryExpressionOperator.Increment, 
                        attributes[1]);
                
                case 163: // prefixExpression : mlMlAN 
                    return new PrefixOperatorExpressionNode(UnaryExpressionOperator.Decrement, 
                        attributes[1]);
                
                case 164: // unaryExpressionNotPlusMinus : '!' unaryExpression 
                    return new PrefixOperatorExpressionNode(UnaryExpressionOperator.Not, 
                        attributes[1]);

                case 165: // unaryExpressionNotPlusMinus : '~' unaryExpression 
                    return new PrefixOperatorExpressionNode(UnaryExpressionOperator.BitwiseComplement, 
                        attributes[1]);

                case 166: // unaryExpressionNotPlusMinus : prefixExpression 
                    return attributes[0];
                
                case 167: // unaryExpressionNotPlusMinus : postfixExpression 
                    return attributes[0];
                
                case 168: // castExpression : '(' primitiveType ')' unaryExpression 
                    return new CastExpressionNode((TypeReferenceNode)attributes[1],
                        (ExpressionNode)attributes[3]);
                
                case 169: // castExpression : '(' rankSpecifiers primitiveType ')' unaryExpression 
                    return new CastExpressionNode(
                        new TypeReferenceNode((TypeReferenceNode)attributes[1],
                            ((RankSpecifierNode)attributes[2]).RankCount),
                        (ExpressionNode)attributes[4]);

                case 170: // castExpression : '(' unaryExpressionNotPlusMinus ')' unaryExpression 
                    // Only a simple name between parentheses is treated as a cast type. Otherwise
                    // an error is reported, and the break below makes the method return null.
                    if(!(attributes[1] is SimpleNameExpressionNode))
                        AddError(attributes[3].Position, CompilerErrorCode.SemicilonExpected);
                    else
                    {
                        // The name expression is turned into a type reference and keeps the name's
                        // position.
                        TypeReferenceNode tref = new TypeReferenceNode(((SimpleNameExpressionNode)attributes[1]).Name);
                        tref.Position = attributes[1].Position;
                        return new CastExpressionNode(tref,
                            (ExpressionNode)attributes[3]);
                    }
                    break;

                case 171: // castExpression : '(' typeName rankSpecifiers ')' unaryExpression 
                    // The inner type reference takes the name's position, and the array type built
                    // around it gets the same position.
                    tr = new TypeReferenceNode(((IdentifierNode)attributes[1]).Symbol);
                    tr.Position = attributes[1].Position;
                    tr = new TypeReferenceNode(tr, ((RankSpecifierNode)attributes[2]).RankCount); 
                    tr.Position = attributes[1].Position;
                    return new CastExpressionNode(tr, (ExpressionNode)attributes[4]);
                
                case 172: // constantExpression : conditionalExpression 
                    return attributes[0];
                
                case 173: // postfixExpression : primaryExpression 
                    return attributes[0];
                
                case 174: // primaryExpression : Identifier 
                    return new SimpleNameExpressionNode(((IdentifierNode)attributes[0]).Symbol);
                
                case 175: // primaryExpression : assignment 
                    return attributes[0];
                
                case 176: // primaryExpression : literal 
                    return attributes[0];
                
                case 177: // primaryExpression : '(' expression ')' 
                    return new ParenthesizedExpressionNode((ExpressionNode)attributes[1]);
                
                case 178: // primaryExpression : arrayCreationExpression 
                    return attributes[0];
                
                case 179: // primaryExpression : objectCreationExpression 
                    return attributes[0];
                
                case 180: // primaryExpression : thisAccess 
                    return attributes[0];
                
                case 181: // primaryExpression : arrayElementAccess 
                    return attributes[0];
                
                case 182: // primaryExpression : methodInvocation 
                    return attributes[0];
                
                case 183: // postfixExpression : nameAccess 
                    return attributes[0];

                case 184: // suffixExpression : plPlAN 
                    return new PostfixOperatorExpressionNode(UnaryExpressionOperator.Increment, 
                        attributes[0]);
                
                case 185: // suffixExpression : mlMlAN 
                    return new PostfixOperatorExpressionNode(UnaryExpressionOperator.Decrement, 
                        attributes[0]);
                
                case 186: // nameAccess : postfixExpression '.' Identifier 
                    return new NameAccessNode((ExpressionNode)attributes[0],
                        ((IdentifierNode)attributes[2]).Symbol);
                
                case 187: // nameAccess : typeName '.' Identifier 
                    SimpleNameExpressionNode snen = new SimpleNameExpressionNode(
                        ((TypeReferenceNode)attributes[0]).Name);
                    snen.Position = attributes[0].Position;
                    return new NameAccessNode(snen, ((IdentifierNode)attributes[2]).Symbol);
                
                case 188: // nameAccess : baseAccess '.' Identifier 
                    BaseAccessExpressionNode baen = new BaseAccessExpressionNode();
                    baen.Position = attributes[0].Position;
                    return new NameAccessNode(baen, ((IdentifierNode)attributes[2]).Symbol);

                // objectTypeAN : "bool" 
                case 189: return new TypeReferenceNode("bool"); 
                // objectTypeAN : "byte" 
                case 190: return new TypeReferenceNode("byte"); 
                // objectTypeAN : "char" 
                case 191: return new TypeReferenceNode("char"); 
                // objectTypeAN : "decimal" 
                case 192: return new TypeReferenceNode("decimal"); 
                // objectTypeAN : "double" 
                case 193: return new TypeReferenceNode("double"); 
                // objectTypeAN : "float" 
                case 194: return new TypeReferenceNode("float"); 
                // objectTypeAN : "int" 
                case 195: return new TypeReferenceNode("int"); 
                // objectTypeAN : "long" 
                case 196: return new TypeReferenceNode("long"); 
                // objectTypeAN : "object" 
                case 197: return new TypeReferenceNode("object"); 
                // objectTypeAN : "short" 
                case 198: return new TypeReferenceNode("short"); 
                // objectTypeAN : "string" 
                case 199: return new TypeReferenceNode("string");

                case 200: // methodInvocation : nameAccess '(' argumentList ')' 
                    return new InvocationExpressionNode((NameAccessNode)attributes[0],
                        (ListNode)attributes[2]);

                case 201: // methodInvocation : nameAccess '(' ')' 
                   return new InvocationExpressionNode((NameAccessNode)attributes[0], null);

                case 202: // methodInvocation : Identifier '(' argumentList ')' 
                    // Calls to a bare identifier get a simple name node carrying the identifier's
                    // position, so the call target has a location for errors.
                    snen = new SimpleNameExpressionNode(((IdentifierNode)attributes[0]).Symbol);
                    snen.Position = attributes[0].Position;
                    return new InvocationExpressionNode(snen,
                        (ListNode)attributes[2]);

                case 203: // methodInvocation : Identifier '(' ')' 
                    snen = new SimpleNameExpressionNode(((IdentifierNode)attributes[0]).Symbol);
                    snen.Position = attributes[0].Position;
                    return new InvocationExpressionNode(snen, null);
                
                case 204: // argument : expression 
                    return new ListNode(attributes[0]);
                
                case 205: // argument : argument ',' expression 
                    ((ListNode)attributes[0]).Add(attributes[2]);
                    return attributes[0];
                
                case 206: // argument : expression 
                    return new ArgumentNode(ParameterModifier.None, attributes[0]);
                
                case 207: // argument : ref variableExpression 
                    return new ArgumentNode(ParameterModifier.Ref, attributes[1]);
                
                case 208: // argument : out variableExpression 
                    return new ArgumentNode(ParameterModifier.Out, attributes[1]);

                case 209: // variableExpression : expression 
                    return attributes[0];
                
                case 210: // arrayElementAccess : postfixExpression '[' expressions ']' 
                    return new ArrayElementAccessNode(attributes[0], (ListNode)attributes[2]);

                case 211: // arrayElementAccess : Identifier '[' expressions ']' 
                    // Works the same way as the call rules: the bare identifier becomes a
                    // positioned simple name before indexing.
                    snen = new SimpleNameExpressionNode(((IdentifierNode)attributes[0]).Symbol);
                    snen.Position = attributes[0].Position;
                    return new ArrayElementAccessNode(snen, (ListNode)attributes[2]);


                case 212: // expressions : expression 
                    return new ListNode(attributes[0]);
                
                case 213: // expressions : expressions ',' '(' expression ')' 
                    ((ListNode)attributes[0]).Add(attributes[2]);
                    return attributes[0];

                case 214: // thisAccess : this 
                    return new ThisAccessExpressionNode();

                case 215: // objectCreationExpression : new type '(' ')' 
                    return new ObjectCreationExpressionNode(attributes[1], null);


                case 216: // objectCreationExpression : new type '(' argumentList ')' 
                    return new ObjectCreationExpressionNode(attributes[1], (ListNode)attributes[3]);


                case 217: // arrayCreationExpression : new type '[' expressions ']' rankSpecifiers arrayInitializer 
                    return new ArrayCreationNode(attributes[1], 
                        (ListNode)attributes[3], (ListNode)attributes[5]);
                
                case 218: // arrayCreationExpression : new type '[' expressions ']' arrayInitializer 
                    return new ArrayCreationNode(attributes[1],
                        (ListNode)attributes[3], null);

                case 219: // arrayCreationExpression : new type rankSpecifiers arrayInitializer 
                    return new ArrayCreationNode(attributes[1],
                        ((RankSpecifierNode)attributes[2]).RankCount,
                        (ListNode)attributes[3]);
                                
                case 220: // blockStatements : blockStatement 
                    return attributes[0];
                
                case 221:
                    return attributes[0];

                // statement : statementWithoutTrailingSubstatement
                case 222: return attributes[0];
                    
                // statement : labeledStatement
                case 223: return attributes[0]; 

                // statement : ifThenStatement
                case 224: return attributes[0]; 

                case 225: // statementWithoutTrailingSubstatement : ';' 
                    return new EmptyStatementNode();

                // statementWithoutTrailingSubstatement : block
                case 226: return attributes[0];
                
                // statementWithoutTrailingSubstatement : expressionStatement
                case 227: return attributes[0];

                // statementWithoutTrailingSubstatement : selectionStatement
                case 228: return attributes[0];

                // statementWithoutTrailingSubstatement : iterationStatement
                case 229: return attributes[0];

                case 230: // blockStatementsOpt : blockStatements 
                    return new BlockStatementNode((ListNode)attributes[1]);

                case 231: // blockStatementsOpt : /* empty */ 
                    return new BlockStatementNode(new ListNode());
                
                case 232: // blockStatementList : blockStatement 
                     ListNode bListNode = new ListNode();
                     // Local declarations produce lists, one entry per declared variable. These
                     // are flattened so that a block is a flat list of statements.
                     if(attributes[0] is ListNode)
                         bListNode.AddRange((ListNode)attributes[0]);
                     else bListNode.Add(attributes[0]);
                     return bListNode;
                
                case 233: // blockStatementList : blockStatementList blockStatement 
                     if(attributes[1] is ListNode)
                        ((ListNode)attributes[0]).AddRange((ListNode)attributes[1]);
                     else ((ListNode)attributes[0]).Add(attributes[1]);
                     return attributes[0];

                // blockStatement : statement
                case 234: return attributes[0];
                
                // blockStatement : localVariableDeclaration
                case 235: return attributes[0];
                
                case 236: // localVariableDeclaration : localModifiersOpt type localVariableDeclarators ';' 
                    listNode = new ListNode();
                    // One local variable node is created per declarator, all sharing the same type
                    // reference and each keeping its own position.
                    foreach(ConstantOrVariableDeclaratorNode covdn in (ListNode)attributes[1])
                    {
                        LocalVariableDeclarationNode lvdn =
                            new LocalVariableDeclarationNode(covdn.Name, (TypeReferenceNode)attributes[0],
                                covdn.Initializer);
                        lvdn.Position = covdn.Position;
                        listNode.Add(lvdn);
                    }
                    return listNode;                    

                case 237: // localVariableDeclaration : identifier localVariableDeclarators ';' 
                    listNode = new ListNode();
                    foreach(ConstantOrVariableDeclaratorNode covdn in (ListNode)attributes[1])
                    {
                        // A fresh type reference is built for each variable, so the variables
                        // never share one node. Each copy carries the identifier's position.
                        TypeReferenceNode tn = new TypeReferenceNode(((IdentifierNode)attributes[0]).Symbol);
                        tn.Position = attributes[0].Position;
                        LocalVariableDeclarationNode lvdn =
                            new LocalVariableDeclarationNode(covdn.Name, tn,
                                covdn.Initializer);
                        lvdn.Position = covdn.Position;
                        listNode.Add(lvdn);
                    }
                    return listNode;                    

                case 238: // localVariableDeclaration : localModifiers type localVariableDeclarators ';' 
                    listNode = new ListNode();
                    foreach(ConstantOrVariableDeclaratorNode covdn in (ListNode)attributes[1])
                    {
                        LocalVariableDeclarationNode lvdn =
                            new LocalVariableDeclarationNode(covdn.Name, (TypeReferenceNode)attributes[0],
                                covdn.Initializer);
                        lvdn.Position = covdn.Position;
                        listNode.Add(lvdn);
                    }
                    return listNode;                    

                case 239: // localConstantDeclaration : const constType constantDeclarators ';' 
                    listNode = new ListNode();
                    foreach(ConstantOrVariableDeclaratorNode covdn in (ListNode)attributes[2])
                    {
                        // Local constants are expanded per name in the same way as local
                        // variables.
                        LocalConstantDeclarationNode lcdn = new LocalConstantDeclarationNode(
                            covdn.Name, (TypeReferenceNode)attributes[1], covdn.Initializer);
                        lcdn.Position = covdn.Position;
                        listNode.Add(lcdn);
                    }
                    return listNode;                    
                
                // expressionStatement : assignment ';'
                case 240: return new ExpressionStatementNode((ExpressionNode)attributes[0]);
                
                // expressionStatement : methodInvocation ';'
                case 241: return attributes[0];
                
                // expressionStatement : suffixExpression ';'
                case 242: return attributes[0];

                // expressionStatement : prefixExpression ';'
                case 243: return attributes[0];
                
                // selectionStatement : ifThenStatement
                case 244:
                return new IfElseStatementNode(attributes[2], attributes[4], null);
                
                // selectionStatement : if '(' expression ')' statementWithoutTrailingSubstatement else statement
                case 245:
                return new IfElseStatementNode(attributes[2], attributes[4], attributes[6]);

                // selectionStatement : switch '(' expression ')' switchBlockStatementGroups
                case 246:
                return new SwitchStatementNode(attributes[2], (ListNode)attributes[4]);

                // switchBlockStatementGroups : switchBlockStatementGroup
                case 247:
                return attributes[1];
                
                // switchBlockStatementGroups : /* empty */
                case 248:
                return null;

                // switchBlockStatementGroup : SwitchLabels blockStatementList
                case 249:
                return new ListNode(attributes[0]);

                // switchBlockStatementGroup : blockStatementList SwitchLabels
                case 250:
                ((ListNode)attributes[1]).Add(attributes[0]);
                return attributes[1];

                case 251: // switchBlockStatementGroup : SwitchLabels blockStatementList 
                    return new SwitchSectionNode((ListNode)attributes[0],
                        (ListNode)attributes[1]);
                
                case 252: // SwitchLabels : SwitchLabel 
                    return new ListNode(attributes[0]);

                case 253: // SwitchLabels : SwitchLabels SwitchLabel 
                    ((ListNode)attributes[0]).Add(attributes[1]);
                    return attributes[0];
                
                // SwitchLabel : case constantExpression ':'
                case 254:
                return attributes[1];

                case 255: // SwitchLabel : default ':' 
                    return null;

                // iterationStatement : whileStatement
                case 256:
                return attributes[0];
                
                // iterationStatement : doStatement ';'
                case 257:
                return attributes[0];

                // iterationStatement : forStatement
                case 258:
                return attributes[0];
                
                // iterationStatement : foreachStatement
                case 259:
                return attributes[0];

                // whileStatement : while '(' expression ')' statement
                case 260:
                    return new WhileStatementNode(attributes[2], attributes[4]);

                // doStatement : do statement while '(' expression ')' 
                case 261:
                    // The do-while node takes the condition first and the body second, which is
                    // the reverse of their order in the source.
                    return new DoWhileStatementNode(attributes[4], attributes[1]);
 
                // forStatement : for '(' localVariableDeclarationOpt ';' expressionOpt ';' expressionOpt ')' statement
                case 262:
                    // The for node is given the init list, the condition, the update list and the
                    // body, in that order. Any of the first three may be null when it was left
                    // empty.
                    return new ForStatementNode((ListNode)attributes[2], (ExpressionNode)attributes[4], (ListNode)attributes[6],
                        (StatementNode)attributes[8]);

                case 263: // forInit : statementExpressionList 
                    listNode = new ListNode();
                    // A for initializer may be a single node or a list, and it is always
                    // normalized into a new list.
                    if(attributes[0] is ListNode)
                        listNode.AddRange((ListNode)attributes[0]);
                    else listNode.Add(attributes[0]);
                    return listNode; 
                
                // forInit : localVariableDeclaration
                case 264: 
                return attributes[0];
                
                // forInit : /* empty */ 
                case 265: 
                    return null;
                    
                // forUpdate : statementExpressionList 
                case 266: 
                    return attributes[0];
                
                case 267: // forUpdate : /* empty */ 
                    return null;

                // statementExpressionList : statementExpression 
                case 268:
                    return attributes[0];

                case 269: // statementExpressionList : /* empty */ 
                    return null;
                
                case 270: // statementExpressionList : statementExpression 
                    // Each statement expression is wrapped as an expression statement, so the
                    // update list holds statements rather than bare expressions.
                    return new ListNode((ProgramNode)new ExpressionStatementNode((ExpressionNode)attributes[0]));
                
                case 271: // statementExpressionList : statementExpressionList ',' statementExpression 
                    ((ListNode)attributes[0]).Add(new ExpressionStatementNode((ExpressionNode)attributes[2]));
                    return attributes[0];

                case 272: // foreachStatement : foreach '(' type Identifier in expression ')' embeddedStatement 
                    return new ForeachStatementNode((TypeReferenceNode)attributes[2],
                        ((IdentifierNode)attributes[3]).Symbol, (ExpressionNode)attributes[5],
                        (StatementNode)attributes[7]);
                
                case 273: // jumpStatement : break ';' 
                    return new JumpStatementNode(SimpleJumpStatementType.Break); 
                
                case 274: // jumpStatement : continue ';' 
                    return new JumpStatementNode(SimpleJumpStatementType.Continue); 
                
                case 275: // jumpStatement : return ';' 
                    return new ReturnStatementNode(null); 
                
                case 276: // jumpStatement : return expression ';' 
                    return new ReturnStatementNode((ExpressionNode)attributes[1]);

                // jumpStatement : deleteStatement
                case 277: return attributes[0]; 
                
                // deleteStatement : return delete expression ';' 
                case 278: return attributes[0];

                // expressionStatement : assignment
                case 279: return attributes[0];

                // forInit : assignment
                case 280: return attributes[0];
                
                // expressionStatement : suffixExpression
                case 281: return attributes[0]; 

                // expressionStatement : prefixExpression
                case 282: return attributes[0];

                // forUpdate : assignment
                case 283: return attributes[0];

                // statementExpressionList : assignment
                case 284: return attributes[0];

                // statementExpressionList : suffixExpression
                case 285: return attributes[0];

                // statementExpressionList : prefixExpression
                case 286: return attributes[0];
                
                // jumpStatement : throw expression ';'
                case 287: return attributes[0];

                // postfixExpression : nameAccess questionMark
                case 288: return attributes[0];

                // postfixExpression : nameAccess doubleQuestionMark
                case 289: return attributes[0];
            }
            // Rules with no case, and the non-simple cast above, give a null attribute. The reduce
            // step then skips setting a position for them.
            return null;
        }
    }
}

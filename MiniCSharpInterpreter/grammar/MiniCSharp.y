/*
 * LALR(1) grammar of MiniC#, the source of the tables in ../MiniCSharpLALR1Parser.cs.
 *
 * Rule N of this file is case N of MiniCSharpLALR1Parser.GetAttributeForRule: one rule per
 * line, "lhs : rhs ;", in case order (gentables.py reads them in this order). Nonterminal
 * names follow the LALR(1) grammar of the Java Language Specification (chapter 19):
 * primaryNoNewArray, unaryExpressionNotPlusMinus and castExpression parse casts without
 * conflicts. The one conflict left is the dangling else, resolved by shifting (the else
 * belongs to the nearest if).
 *
 * Regenerate the C# data (needs bison 3.8 and Python 3), from the repository root:
 *     python3 MiniCSharpInterpreter/grammar/gentables.py
 */

%define lr.default-reduction accepting
%expect 1

/* BEGIN TOKENS (written by gentables.py from MiniCSharpScanner.cs; token number = scanner number) */
%token IDENTIFIER 1
%token INTLITERAL 2
%token LONGLITERAL 3
%token FLOATLITERAL 4
%token CHARLITERAL 5
%token STRINGLITERAL 6
%token VERBATIM_STRINGLITERAL 7
%token T8 8 ";"
%token T9 9 "{"
%token T10 10 "}"
%token T11 11 "["
%token T12 12 "]"
%token T13 13 "("
%token T14 14 ")"
%token T15 15 "."
%token T16 16 ","
%token T17 17 ":"
%token T18 18 "?"
%token T19 19 "="
%token T20 20 "+"
%token T21 21 "-"
%token T22 22 "*"
%token T23 23 "/"
%token T24 24 "%"
%token T25 25 "&"
%token T26 26 "|"
%token T27 27 "^"
%token T28 28 "!"
%token T29 29 "~"
%token T30 30 "<"
%token T31 31 ">"
%token T32 32 "=="
%token T33 33 "!="
%token T34 34 "<="
%token T35 35 ">="
%token T36 36 "&&"
%token T37 37 "||"
%token T38 38 "++"
%token T39 39 "--"
%token T40 40 "<<"
%token T41 41 ">>"
%token T42 42 "+="
%token T43 43 "-="
%token T44 44 "*="
%token T45 45 "/="
%token T46 46 "%="
%token T47 47 "&="
%token T48 48 "|="
%token T49 49 "^="
%token T50 50 "<<="
%token T51 51 ">>="
%token T52 52 "abstract"
%token T53 53 "as"
%token T54 54 "base"
%token T55 55 "bool"
%token T56 56 "break"
%token T57 57 "byte"
%token T58 58 "case"
%token T59 59 "char"
%token T60 60 "class"
%token T61 61 "const"
%token T62 62 "continue"
%token T63 63 "decimal"
%token T64 64 "default"
%token T65 65 "do"
%token T66 66 "double"
%token T67 67 "else"
%token T68 68 "enum"
%token T69 69 "float"
%token T70 70 "for"
%token T71 71 "foreach"
%token T72 72 "if"
%token T73 73 "in"
%token T74 74 "int"
%token T75 75 "is"
%token T76 76 "long"
%token T77 77 "namespace"
%token T78 78 "new"
%token T79 79 "object"
%token T80 80 "out"
%token T81 81 "override"
%token T82 82 "params"
%token T83 83 "private"
%token T84 84 "protected"
%token T85 85 "public"
%token T86 86 "readonly"
%token T87 87 "ref"
%token T88 88 "return"
%token T89 89 "short"
%token T90 90 "static"
%token T91 91 "string"
%token T92 92 "switch"
%token T93 93 "this"
%token T94 94 "using"
%token T95 95 "virtual"
%token T96 96 "true"
%token T97 97 "false"
%token T98 98 "null"
%token T99 99 "void"
%token T100 100 "while"
/* END TOKENS */

%start compilationUnit

%%

compilationUnit : typeDeclarations ;                                      /* 1 */
compilationUnit : %empty ;                                                /* 2 */
typeDeclarations : typeDeclaration ;                                      /* 3 */
typeDeclarations : typeDeclarations typeDeclaration ;                     /* 4 */
typeDeclaration : classOrEnumDeclaration ;                                /* 5 */
classOrEnumDeclaration : classDeclaration ;                               /* 6 */
classOrEnumDeclaration : enumDeclaration ;                                /* 7 */
enumDeclaration : "enum" IDENTIFIER enumBody ;                            /* 8 */
enumDeclaration : "enum" IDENTIFIER enumBody ";" ;                        /* 9 */
enumBody : "{" "}" ;                                                      /* 10 */
enumBody : "{" enumMemberDeclarations "}" ;                               /* 11 */
enumBody : "{" enumMemberDeclarations "," "}" ;                           /* 12 */
enumMemberDeclarations : enumMemberDeclaration ;                          /* 13 */
enumMemberDeclarations : enumMemberDeclarations "," enumMemberDeclaration ; /* 14 */
enumMemberDeclaration : IDENTIFIER ;                                      /* 15 */
enumMemberDeclaration : IDENTIFIER "=" constantExpression ;               /* 16 */
classDeclaration : classModifiers "class" IDENTIFIER classBase classBody ; /* 17 */
classDeclaration : classModifiers "class" IDENTIFIER classBase classBody ";" ; /* 18 */
classModifiers : "abstract" ;                                             /* 19 */
classModifiers : %empty ;                                                 /* 20 */
classBase : ":" classType ;                                               /* 21 */
classBase : %empty ;                                                      /* 22 */
classBody : "{" "}" ;                                                     /* 23 */
classBody : "{" classMemberDeclarations "}" ;                             /* 24 */
classMemberDeclarations : classMemberDeclaration ;                        /* 25 */
classMemberDeclarations : classMemberDeclarations classMemberDeclaration ; /* 26 */
memberModifier : "public" ;                                               /* 27 */
memberModifier : "protected" ;                                            /* 28 */
memberModifier : "private" ;                                              /* 29 */
memberModifier : "static" ;                                               /* 30 */
memberModifier : "readonly" ;                                             /* 31 */
memberModifier : "virtual" ;                                              /* 32 */
memberModifier : "override" ;                                             /* 33 */
memberModifier : "abstract" ;                                             /* 34 */
memberModifiers : memberModifier ;                                        /* 35 */
memberModifiers : memberModifiers memberModifier ;                        /* 36 */
classMemberDeclaration : constantDeclaration ;                            /* 37 */
classMemberDeclaration : fieldDeclaration ;                               /* 38 */
classMemberDeclaration : methodDeclaration ;                              /* 39 */
classMemberDeclaration : propertyDeclaration ;                            /* 40 */
classMemberDeclaration : constructorDeclaration ;                         /* 41 */
classMemberDeclaration : memberModifiers constantDeclaration ;            /* 42 */
classMemberDeclaration : memberModifiers fieldDeclaration ;               /* 43 */
classMemberDeclaration : memberModifiers methodDeclaration ;              /* 44 */
classMemberDeclaration : memberModifiers propertyDeclaration ;            /* 45 */
classMemberDeclaration : memberModifiers constructorDeclaration ;         /* 46 */
constantDeclaration : "const" type constantDeclarators ";" ;              /* 47 */
constantDeclarators : constantDeclarator ;                                /* 48 */
constantDeclarators : constantDeclarators "," constantDeclarator ;        /* 49 */
constantDeclarator : IDENTIFIER "=" constantExpression ;                  /* 50 */
fieldDeclaration : type variableDeclarators ";" ;                         /* 51 */
variableDeclarators : variableDeclarator ;                                /* 52 */
variableDeclarators : variableDeclarators "," variableDeclarator ;        /* 53 */
variableDeclarator : IDENTIFIER ;                                         /* 54 */
variableDeclarator : IDENTIFIER "=" variableInitializer ;                 /* 55 */
unusedRule : methodBody ;                                                 /* 56 */
unusedRule : block ;                                                      /* 57 */
methodDeclaration : methodHeader methodBody ;                             /* 58 */
methodHeader : type IDENTIFIER "(" formalParameterList ")" ;              /* 59 */
methodHeader : type IDENTIFIER "(" ")" ;                                  /* 60 */
methodHeader : "void" IDENTIFIER "(" formalParameterList ")" ;            /* 61 */
methodHeader : "void" IDENTIFIER "(" ")" ;                                /* 62 */
methodBody : block ;                                                      /* 63 */
methodBody : ";" ;                                                        /* 64 */
formalParameterList : fixedParameters ;                                   /* 65 */
fixedParameters : fixedParameters "," fixedParameter ;                    /* 66 */
fixedParameters : fixedParameter ;                                        /* 67 */
formalParameterList : parameterArray ;                                    /* 68 */
formalParameterList : fixedParameters "," parameterArray ;                /* 69 */
fixedParameter : parameterModifierOpt type IDENTIFIER ;                   /* 70 */
parameterModifierOpt : "ref" ;                                            /* 71 */
parameterModifierOpt : "out" ;                                            /* 72 */
parameterModifierOpt : %empty ;                                           /* 73 */
parameterArray : "params" type IDENTIFIER ;                               /* 74 */
propertyDeclaration : type IDENTIFIER "{" accessorDeclarations "}" ;      /* 75 */
accessorDeclarations : accessorDeclaration ;                              /* 76 */
accessorDeclarations : accessorDeclaration accessorDeclaration ;          /* 77 */
accessorDeclarations : %empty ;                                           /* 78 */
accessorDeclaration : IDENTIFIER accessorBody ;                           /* 79 */
accessorBody : block ;                                                    /* 80 */
accessorBody : ";" ;                                                      /* 81 */
constructorDeclaration : constructorDeclarator constructorBody ;          /* 82 */
constructorDeclarator : IDENTIFIER "(" ")" constructorInitializerOpt ;    /* 83 */
constructorDeclarator : IDENTIFIER "(" formalParameterList ")" constructorInitializerOpt ; /* 84 */
constructorInitializer : ":" "base" "(" argumentList ")" ;                /* 85 */
constructorInitializer : ":" "base" "(" ")" ;                             /* 86 */
constructorInitializer : ":" "this" "(" argumentList ")" ;                /* 87 */
constructorInitializer : ":" "this" "(" ")" ;                             /* 88 */
constructorInitializerOpt : %empty ;                                      /* 89 */
constructorInitializerOpt : constructorInitializer ;                      /* 90 */
constructorBody : ";" ;                                                   /* 91 */
constructorBody : block ;                                                 /* 92 */
type : nonArrayType ;                                                     /* 93 */
type : arrayType ;                                                        /* 94 */
nonArrayType : IDENTIFIER ;                                               /* 95 */
arrayType : primitiveType rankSpecifier ;                                 /* 96 */
arrayType : IDENTIFIER rankSpecifier ;                                    /* 97 */
classType : "object" ;                                                    /* 98 */
classType : "string" ;                                                    /* 99 */
classType : IDENTIFIER ;                                                  /* 100 */
nonArrayType : primitiveType ;                                            /* 101 */
rankSpecifier : "[" rankSeparators "]" ;                                  /* 102 */
rankSpecifier : "[" "]" ;                                                 /* 103 */
rankSeparators : "," ;                                                    /* 104 */
rankSeparators : rankSeparators "," ;                                     /* 105 */
arrayInitializer : "{" "}" ;                                              /* 106 */
arrayInitializer : "{" variableInitializers "}" ;                         /* 107 */
arrayInitializer : "{" variableInitializers "," "}" ;                     /* 108 */
variableInitializers : variableInitializer ;                              /* 109 */
variableInitializers : variableInitializers "," variableInitializer ;     /* 110 */
variableInitializer : expression ;                                        /* 111 */
variableInitializer : arrayInitializer ;                                  /* 112 */
assignment : unaryExpression assignmentOperator expression ;              /* 113 */
assignmentOperator : "-=" ;                                               /* 114 */
assignmentOperator : "+=" ;                                               /* 115 */
assignmentOperator : "=" ;                                                /* 116 */
assignmentOperator : "*=" ;                                               /* 117 */
assignmentOperator : "/=" ;                                               /* 118 */
assignmentOperator : "%=" ;                                               /* 119 */
assignmentOperator : "&=" ;                                               /* 120 */
assignmentOperator : "|=" ;                                               /* 121 */
assignmentOperator : "^=" ;                                               /* 122 */
assignmentOperator : "<<=" ;                                              /* 123 */
assignmentOperator : ">>=" ;                                              /* 124 */
conditionalExpression : conditionalOrExpression ;                         /* 125 */
conditionalExpression : conditionalOrExpression "?" expression ":" conditionalExpression ; /* 126 */
conditionalOrExpression : conditionalAndExpression ;                      /* 127 */
conditionalOrExpression : conditionalOrExpression "||" conditionalAndExpression ; /* 128 */
conditionalAndExpression : inclusiveOrExpression ;                        /* 129 */
conditionalAndExpression : conditionalAndExpression "&&" inclusiveOrExpression ; /* 130 */
inclusiveOrExpression : exclusiveOrExpression ;                           /* 131 */
inclusiveOrExpression : inclusiveOrExpression "|" exclusiveOrExpression ; /* 132 */
exclusiveOrExpression : andExpression ;                                   /* 133 */
exclusiveOrExpression : exclusiveOrExpression "^" andExpression ;         /* 134 */
andExpression : equalityExpression ;                                      /* 135 */
andExpression : andExpression "&" equalityExpression ;                    /* 136 */
equalityExpression : relationalExpression ;                               /* 137 */
equalityExpression : equalityExpression "==" relationalExpression ;       /* 138 */
equalityExpression : equalityExpression "!=" relationalExpression ;       /* 139 */
relationalExpression : shiftExpression ;                                  /* 140 */
relationalExpression : relationalExpression "<" shiftExpression ;         /* 141 */
relationalExpression : relationalExpression ">" shiftExpression ;         /* 142 */
relationalExpression : relationalExpression "<=" shiftExpression ;        /* 143 */
relationalExpression : relationalExpression ">=" shiftExpression ;        /* 144 */
relationalExpression : relationalExpression "is" type ;                   /* 145 */
relationalExpression : relationalExpression "as" type ;                   /* 146 */
shiftExpression : additiveExpression ;                                    /* 147 */
shiftExpression : shiftExpression "<<" additiveExpression ;               /* 148 */
shiftExpression : shiftExpression ">>" additiveExpression ;               /* 149 */
additiveExpression : multiplicativeExpression ;                           /* 150 */
additiveExpression : additiveExpression "+" multiplicativeExpression ;    /* 151 */
additiveExpression : additiveExpression "-" multiplicativeExpression ;    /* 152 */
multiplicativeExpression : unaryExpression ;                              /* 153 */
multiplicativeExpression : multiplicativeExpression "*" unaryExpression ; /* 154 */
multiplicativeExpression : multiplicativeExpression "/" unaryExpression ; /* 155 */
multiplicativeExpression : multiplicativeExpression "%" unaryExpression ; /* 156 */
unaryExpression : "+" unaryExpression ;                                   /* 157 */
unaryExpression : "-" unaryExpression ;                                   /* 158 */
unaryExpressionNotPlusMinus : castExpression ;                            /* 159 */
unaryExpression : unaryExpressionNotPlusMinus ;                           /* 160 */
unaryExpression : prefixExpression ;                                      /* 161 */
prefixExpression : "++" unaryExpression ;                                 /* 162 */
prefixExpression : "--" unaryExpression ;                                 /* 163 */
unaryExpressionNotPlusMinus : "!" unaryExpression ;                       /* 164 */
unaryExpressionNotPlusMinus : "~" unaryExpression ;                       /* 165 */
postfixExpression : suffixExpression ;                                    /* 166 */
unaryExpressionNotPlusMinus : postfixExpression ;                         /* 167 */
castExpression : "(" primitiveType ")" unaryExpression ;                  /* 168 */
castExpression : "(" primitiveType rankSpecifier ")" unaryExpression ;    /* 169 */
castExpression : "(" expression ")" unaryExpressionNotPlusMinus ;         /* 170 */
castExpression : "(" IDENTIFIER rankSpecifier ")" unaryExpressionNotPlusMinus ; /* 171 */
constantExpression : expression ;                                         /* 172 */
postfixExpression : primary ;                                             /* 173 */
postfixExpression : IDENTIFIER ;                                          /* 174 */
expression : assignment ;                                                 /* 175 */
primaryNoNewArray : literal ;                                             /* 176 */
primaryNoNewArray : "(" expression ")" ;                                  /* 177 */
primary : arrayCreationExpression ;                                       /* 178 */
primaryNoNewArray : objectCreationExpression ;                            /* 179 */
primaryNoNewArray : thisAccess ;                                          /* 180 */
primaryNoNewArray : arrayElementAccess ;                                  /* 181 */
primaryNoNewArray : methodInvocation ;                                    /* 182 */
primaryNoNewArray : nameAccess ;                                          /* 183 */
suffixExpression : postfixExpression "++" ;                               /* 184 */
suffixExpression : postfixExpression "--" ;                               /* 185 */
nameAccess : postfixExpression "." IDENTIFIER ;                           /* 186 */
nameAccess : primitiveType "." IDENTIFIER ;                               /* 187 */
nameAccess : "base" "." IDENTIFIER ;                                      /* 188 */
primitiveType : "bool" ;                                                  /* 189 */
primitiveType : "byte" ;                                                  /* 190 */
primitiveType : "char" ;                                                  /* 191 */
primitiveType : "decimal" ;                                               /* 192 */
primitiveType : "double" ;                                                /* 193 */
primitiveType : "float" ;                                                 /* 194 */
primitiveType : "int" ;                                                   /* 195 */
primitiveType : "long" ;                                                  /* 196 */
primitiveType : "object" ;                                                /* 197 */
primitiveType : "short" ;                                                 /* 198 */
primitiveType : "string" ;                                                /* 199 */
methodInvocation : nameAccess "(" argumentList ")" ;                      /* 200 */
methodInvocation : nameAccess "(" ")" ;                                   /* 201 */
methodInvocation : IDENTIFIER "(" argumentList ")" ;                      /* 202 */
methodInvocation : IDENTIFIER "(" ")" ;                                   /* 203 */
argumentList : argument ;                                                 /* 204 */
argumentList : argumentList "," argument ;                                /* 205 */
argument : expression ;                                                   /* 206 */
argument : "ref" variableReference ;                                      /* 207 */
argument : "out" variableReference ;                                      /* 208 */
variableReference : expression ;                                          /* 209 */
arrayElementAccess : primaryNoNewArray "[" expressions "]" ;              /* 210 */
arrayElementAccess : IDENTIFIER "[" expressions "]" ;                     /* 211 */
expressions : expression ;                                                /* 212 */
expressions : expressions "," expression ;                                /* 213 */
thisAccess : "this" ;                                                     /* 214 */
objectCreationExpression : "new" nonArrayType "(" ")" ;                   /* 215 */
objectCreationExpression : "new" nonArrayType "(" argumentList ")" ;      /* 216 */
arrayCreationExpression : "new" nonArrayType "[" expressions "]" arrayInitializer ; /* 217 */
arrayCreationExpression : "new" nonArrayType "[" expressions "]" ;        /* 218 */
arrayCreationExpression : "new" nonArrayType rankSpecifier arrayInitializer ; /* 219 */
blockStatement : localConstantDeclaration ;                               /* 220 */
localVariableDeclarationStatement : localVariableDeclaration ";" ;        /* 221 */
statement : statementWithoutTrailingSubstatement ;                        /* 222 */
statement : ifThenElseStatement ;                                         /* 223 */
statement : ifThenStatement ;                                             /* 224 */
statementWithoutTrailingSubstatement : ";" ;                              /* 225 */
statementWithoutTrailingSubstatement : block ;                            /* 226 */
statementWithoutTrailingSubstatement : expressionStatement ;              /* 227 */
statementWithoutTrailingSubstatement : switchStatement ;                  /* 228 */
statementWithoutTrailingSubstatement : jumpStatement ;                    /* 229 */
block : "{" blockStatements "}" ;                                         /* 230 */
block : "{" "}" ;                                                         /* 231 */
blockStatements : blockStatement ;                                        /* 232 */
blockStatements : blockStatements blockStatement ;                        /* 233 */
blockStatement : statement ;                                              /* 234 */
blockStatement : localVariableDeclarationStatement ;                      /* 235 */
localVariableDeclaration : primitiveType variableDeclarators ;            /* 236 */
localVariableDeclaration : IDENTIFIER variableDeclarators ;               /* 237 */
localVariableDeclaration : arrayType variableDeclarators ;                /* 238 */
localConstantDeclaration : "const" type constantDeclarators ";" ;         /* 239 */
expressionStatement : statementExpression ";" ;                           /* 240 */
statementExpression : methodInvocation ;                                  /* 241 */
statementExpression : suffixExpression ;                                  /* 242 */
statementExpression : prefixExpression ;                                  /* 243 */
ifThenStatement : "if" "(" expression ")" statement ;                     /* 244 */
ifThenElseStatement : "if" "(" expression ")" statement "else" statement ; /* 245 */
switchStatement : "switch" "(" expression ")" switchBlock ;               /* 246 */
switchBlock : "{" switchBlockStatementGroups "}" ;                        /* 247 */
switchBlock : "{" "}" ;                                                   /* 248 */
switchBlockStatementGroups : switchBlockStatementGroup ;                  /* 249 */
switchBlockStatementGroups : switchBlockStatementGroups switchBlockStatementGroup ; /* 250 */
switchBlockStatementGroup : switchLabels blockStatements ;                /* 251 */
switchLabels : switchLabel ;                                              /* 252 */
switchLabels : switchLabels switchLabel ;                                 /* 253 */
switchLabel : "case" constantExpression ":" ;                             /* 254 */
switchLabel : "default" ":" ;                                             /* 255 */
statement : whileStatement ;                                              /* 256 */
statementWithoutTrailingSubstatement : doStatement ;                      /* 257 */
statement : forStatement ;                                                /* 258 */
statement : foreachStatement ;                                            /* 259 */
whileStatement : "while" "(" expression ")" statement ;                   /* 260 */
doStatement : "do" statement "while" "(" expression ")" ";" ;             /* 261 */
forStatement : "for" "(" forInit ";" expressionOpt ";" forUpdate ")" statement ; /* 262 */
forInit : statementExpressionList ;                                       /* 263 */
forInit : localVariableDeclaration ;                                      /* 264 */
forInit : %empty ;                                                        /* 265 */
forUpdate : statementExpressionList ;                                     /* 266 */
forUpdate : %empty ;                                                      /* 267 */
expressionOpt : expression ;                                              /* 268 */
expressionOpt : %empty ;                                                  /* 269 */
statementExpressionList : statementExpression ;                           /* 270 */
statementExpressionList : statementExpressionList "," statementExpression ; /* 271 */
foreachStatement : "foreach" "(" type IDENTIFIER "in" expression ")" statement ; /* 272 */
jumpStatement : "break" ";" ;                                             /* 273 */
jumpStatement : "continue" ";" ;                                          /* 274 */
jumpStatement : "return" ";" ;                                            /* 275 */
jumpStatement : "return" expression ";" ;                                 /* 276 */
expression : conditionalExpression ;                                      /* 277 */
primary : primaryNoNewArray ;                                             /* 278 */
statementExpression : assignment ;                                        /* 279 */
statementExpression : objectCreationExpression ;                          /* 280 */
literal : INTLITERAL ;                                                    /* 281 */
literal : LONGLITERAL ;                                                   /* 282 */
literal : FLOATLITERAL ;                                                  /* 283 */
literal : CHARLITERAL ;                                                   /* 284 */
literal : STRINGLITERAL ;                                                 /* 285 */
literal : VERBATIM_STRINGLITERAL ;                                        /* 286 */
literal : "true" ;                                                        /* 287 */
literal : "false" ;                                                       /* 288 */
literal : "null" ;                                                        /* 289 */

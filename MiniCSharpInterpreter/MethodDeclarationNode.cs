using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
  /// <summary>
  /// Class modeling a method declaration.
  /// </summary>
  [Serializable]
  class MethodDeclarationNode : VirtualFunctionMemberNode, IOverloadable
  {
    /// <summary>
    /// Constructor of the class
    /// </summary>
    /// <param name="h">The header of the method.</param>
    /// <param name="body">The body of the method.</param>
    public MethodDeclarationNode(MethodHeaderNode h, BlockStatementNode body)
      : base(h.Name, h.ReturnType, DeclarationType.Method)
    {
      // Each method gets its own symbol table with no parent, so parameter names cannot clash with
      // names outside it.
      symbolTable = new SymbolTable(null);
      // The header's parameters are copied into a fresh list; a null list from the header gives an
      // empty one, so later loops need no null check.
      formalParameters = new List<FormalParameterNode>();
      if (h.FormalParameters != null)
      {
        foreach (FormalParameterNode o in h.FormalParameters)
        {
          formalParameters.Add(o);
        }
      }
      this.body = body;
    }

    /// <summary>
    /// This method is called from the
    /// parent class for all program nodes ('AnalyzeDeclaration' method).
    /// This method performs these analysis:
    /// - the brief analysis of the nodes storing formal parameters
    ///   and checking of their analysis success,
    /// - the checks of the modifiers and of the presence of the body.
    /// </summary>
    public override void AnalyzeDeclaration()
    {
      base.AnalyzeDeclaration();

      // Brief analysis of all the children, declared as FormalParameterNode:
      int index = 0;
      // Parameter slots start at 1 for instance methods, so slot 0 stays free for the receiver;
      // for a static method (int x, int y) x gets index 0, otherwise x gets 1 and y gets 2.
      if (!OtherModifiers.Contains(TypeMemberModifier.Static)) index++;
      foreach (FormalParameterNode o in formalParameters)
      {
        o.Index = index++;
        o.AnalyzeDeclaration();
        if (o.Erroneous)
        {
          erroneous = true;
        }
        else
        {
          // A failed insert means two parameters share a name; the error is reported but the
          // method is not marked erroneous here.
          bool added = symbolTable.Insert(o);
          if (!added)
          {
            AddError(o.Position, CompilerErrorCode.TheParameterNameIsDuplicate, o.Name);
          }
        }
      }
      // Stops before the modifier checks when any parameter failed, so those checks see only valid
      // parameters.
      if (Erroneous) return;

      // Assumes the declaring type is a class; a name clash with another class member stops all
      // further checks.
      if (!((ClassDeclarationNode)TypeDeclaration).CheckClassMemberName(this))
      {
        erroneous = true;
        return;

      }
      // A method with no access modifier defaults to private, which the next checks depend on.
      if (protectionModifier == TypeMemberModifier.None)
        protectionModifier = TypeMemberModifier.Private;


      if ((OtherModifiers.Contains(TypeMemberModifier.ReadOnly))) 
        AddError(CompilerErrorCode.SpecifiedModifierIsNotValidForThisItem, TypeMemberModifier.ReadOnly.ToString().ToLower());

      if (ProtectionModifier == TypeMemberModifier.Private &&
          (OtherModifiers.Contains(TypeMemberModifier.Abstract) ||
           OtherModifiers.Contains(TypeMemberModifier.Virtual) ||
           OtherModifiers.Contains(TypeMemberModifier.Override)))
      {
        AddError(CompilerErrorCode.VirtualOrAbstractMemberCannotBePrivate, this);
      }


      if (OtherModifiers.Contains(TypeMemberModifier.Static))
      {
        if (OtherModifiers.Contains(TypeMemberModifier.Abstract) ||
          OtherModifiers.Contains(TypeMemberModifier.Virtual) ||
          OtherModifiers.Contains(TypeMemberModifier.Override))
        {
          AddError(CompilerErrorCode.AStaticMemberCannotBeMarkedAsOverrideVirtualOrAbstract, this);
        }
      }
      else
      {
        if (OtherModifiers.Contains(TypeMemberModifier.Virtual) &&
          OtherModifiers.Contains(TypeMemberModifier.Override))
        {
          AddError(CompilerErrorCode.AMemberMarkedAsOverrideCannotBeMarkedAsVirtual, this);
        }
        if (OtherModifiers.Contains(TypeMemberModifier.Abstract) &&
          OtherModifiers.Contains(TypeMemberModifier.Virtual))
        {
          AddError(CompilerErrorCode.TheAbstractMemberCannotBeMarkedVirtual, this);
        }
      }


      // The body checks run only when no modifier or parameter error was recorded, so a bad method
      // reports its first kind of problem only.
      if (Erroneous) return;

      if (OtherModifiers.Contains(TypeMemberModifier.Abstract))
      {
        if (Body != null)
        {
          AddError(CompilerErrorCode.MemberCannotDeclareBodyBecauseIsMarkedAbstract, this);
        }
      }
      else
      {
        // In the compiler's special mode a non-abstract method may have no body, so no error is
        // raised for it.
        if (Body == null && !MiniCSharpCompiler.CurrentCompiler.SpecialMode)
        {
          AddError(CompilerErrorCode.NonabstractMemberMustDeclareBody, this);
        }
      }
    }

    /// <summary>
    /// This method is called from the parent class for program nodes
    /// ('AnalyzeExecutableCode' method). 
    /// This is the second pass of the analysis of method declaration. 
    /// This method performs these analysis:
    /// - the analysis of all formal parameters,
    /// - the analysis of the body, if exists,
    /// - the analysis of the side effects of the return statement (with
    ///   local declarations).
    /// </summary>
    public override void AnalyzeExecutableCode()
    {
      base.AnalyzeExecutableCode();

      //Analyze all formal parameters:
      foreach (FormalParameterNode o in formalParameters)
      {
        // Parameters must be analysed before the body so their entries in the symbol table are
        // complete when the body resolves names.
        o.AnalyzeExecutableCode(this, symbolTable);
        if (o.Erroneous)
        {
          erroneous = true;
        }
      }

      if (Body != null)
      {
        //Analyze the body, if exists:
        Body.Reachable = true;  // a block is surely reached
        Body.AnalyzeExecutableCode(this, symbolTable, null, null);
        if (Body.Erroneous)
        {
          erroneous = true;
        }

        //If everything is OK:
        if (!erroneous && 
          Type.TypeDeclaration.Name!="void" &&
          Body.EndPointReachable)
        {
          // report error: missing return statement
          AddError(Body.Position, CompilerErrorCode.NotAllCodePathsReturnAValue, this);
        }
        else
        {
          // This call also runs when the method is erroneous, because the else branch covers every
          // case except the missing-return one.
          CheckLocalDeclarationsOnReturn();
        }
      }
    }

    /// <summary>
    /// Does this method has the same signature as the other method?
    /// The return value and the modifiers are not compared.
    /// </summary>
    /// <param name="other">The other method declaration.</param>
    /// <returns>True if the signature of the methods are identical, otherwise false.</returns>
    public bool HasSameSignatureAs(MethodDeclarationNode other)
    {
      // Mixes the property on this side with the field on the other; both hold the same list for
      // this class.
      if (FormalParameters.Count != other.formalParameters.Count) return false;

      for (int i = 0; i < FormalParameters.Count; i++)
      {
        FormalParameterNode fpn1 = FormalParameters[i];
        FormalParameterNode fpn2 = other.FormalParameters[i];

        // Types are compared by name only, so two distinct types that share a name count as the
        // same parameter type here.
        if (fpn1.Type.Name != fpn2.Type.Name) return false;

        // A plain parameter facing a ref or out one counts as different; ref against out does
        // not make the signatures differ.
        if ((fpn1.Modifier == ParameterModifier.None) !=
          (fpn2.Modifier == ParameterModifier.None))
          return false;
      }

      return true;
    }


    /// <summary>
    /// Overridden method which returns a string representation of 
    /// the method, with its parameter list.
    /// </summary>  
    /// <returns>A string representation of method.</returns>
    public override string ToString()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder(base.ToString());
      sb.Append("(");

      // Parameters are separated by a bare comma with no space, e.g. "Add(int,ref int)".
      bool isFirst = true;
      foreach (FormalParameterNode fpn in FormalParameters)
      {
        if (isFirst)
        {
          isFirst = false;
        }
        else
        {
          sb.Append(",");
        }

        if (fpn.Modifier == ParameterModifier.Out)
        {
          sb.Append("out ");
        }
        if (fpn.Modifier == ParameterModifier.Ref)
        {
          sb.Append("ref ");
        }
        sb.Append(fpn.Type.Name);
      }
      sb.Append(")");

      return sb.ToString();
    }
  }



  /// <summary>
  /// Class modeling a compilation unit node.
  /// This class is used as a basic UNIT of analysis.
  /// </summary>
  class CompilationUnitNode : ProgramNode
  {
    //List<> is used to be able to access nodes by index:
    private List<TypeDeclarationNode> types;

    //fileName - file where this node was declared
    private string fileName;
    public string FileName { get { return fileName; } }

    /// <summary>
    /// Property returning the list of all types in this unit.
    /// </summary>
    public List<TypeDeclarationNode> Types
    {
      get { return types; }
    }

    /// <summary>
    /// Constructor of the CompilationUnitNode class.
    /// </summary>
    /// <param name="types">The list of types in current file.</param>
    /// <param name="file">Source file name.</param>
    public CompilationUnitNode(ListNode types, string file)
    {
      this.types = new List<TypeDeclarationNode>();
      if (types != null)
      {
        // Every element of the list is assumed to be a type declaration; a null list gives an
        // empty unit.
        foreach (TypeDeclarationNode type in types)
        {
          this.types.Add(type);
        }
      }
      fileName = file;
    }

    /// <summary>
    /// This method starts the brief analysis (of type member declarations). It
    /// iterates through all elements in 'types' list and calls 
    /// the 'AnalyzeMembersDeclaration()' method.
    /// </summary>
    public void AnalyzeTypeMemberDeclarations()
    {
      //Setting current file name inside the CompilerErrorList:
      MiniCSharpCompiler.CurrentCompiler.ErrorList.CurrentFileName = fileName;

      //Starting the analysis:
      foreach (TypeDeclarationNode t in types)
      {
        t.AnalyzeMembersDeclaration();
      }

      //Resetting the current file name:
      MiniCSharpCompiler.CurrentCompiler.ErrorList.CurrentFileName = "";
    }

    /// <summary>
    /// This method starts the first pass of analysis:
    /// it iterates through all children in the 'types' list.
    /// </summary>
    public void AnalyzeTypeDeclarations()
    {
      //Setting current file name inside the CompilerErrorList:
      MiniCSharpCompiler.CurrentCompiler.ErrorList.CurrentFileName = fileName;

      foreach (TypeDeclarationNode t in types)
      {
        t.AnalyzeDeclaration();
      }

      //Resetting the current file name:
      MiniCSharpCompiler.CurrentCompiler.ErrorList.CurrentFileName = "";
    }

    /// <summary>
    /// This method starts the second pass of analysis, by iterating 
    /// through all children in the 'types' list.
    /// </summary>
    public void AnalyzeExecutableCode()
    {
      //Setting current file name inside the CompilerErrorList:
      MiniCSharpCompiler.CurrentCompiler.ErrorList.CurrentFileName = fileName;

      foreach (TypeDeclarationNode t in types)
      {
        t.AnalyzeExecutableCode();
      }

      //Resetting the current file name:
      MiniCSharpCompiler.CurrentCompiler.ErrorList.CurrentFileName = "";
    }



    /// <summary>
    /// This method adds all entry points. It iterates over 
    /// 'types' list and tries to add all entry points.
    /// </summary>
    /// <param name="foundEntryPoints">List of all entry points.</param>
    public void AppendEntryPoints(List<MethodDeclarationNode> foundEntryPoints)
    {
      //Setting current file name inside the CompilerErrorList:
      MiniCSharpCompiler.CurrentCompiler.ErrorList.CurrentFileName = fileName;

      foreach (TypeDeclarationNode t in types)
      {
        // Entry points from every type in the unit are appended to the shared list, so the caller
        // sees all candidates across files.
        t.AppendEntryPoints(foundEntryPoints);
      }

      //Resetting the current file name:
      MiniCSharpCompiler.CurrentCompiler.ErrorList.CurrentFileName = "";
    }
  }
}

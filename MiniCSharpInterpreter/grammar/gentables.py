#!/usr/bin/env python3
"""Regenerate the parse tables of ../MiniCSharpLALR1Parser.cs from MiniCSharp.y.

Usage (from any folder):  python3 gentables.py

1. Reads the token names from ../MiniCSharpScanner.cs (TokenNames then Keywords; token
   number = index + 1, end of input = count + 1) and writes the %token block of MiniCSharp.y.
2. Runs bison --xml on MiniCSharp.y.
3. Rewrites only the text between the "BEGIN GENERATED" / "END GENERATED" marker comments of
   MiniCSharpLALR1Parser.cs (the file is read fresh and written back; other lines are kept).

Table (written as text, expanded by the parser's DecodeTable): row = state - 1, with bison's
state 0 as state 1; column = token number - 1 for terminals (end of input last), then
nonTermsBaseIndex + LHS index for gotos. Value: shift or goto = target state (numbered from 1);
reduce by rule r = -r; accept = acceptNumber; 0 = error.
"""
import os
import re
import subprocess
import sys
import tempfile
import textwrap
import xml.etree.ElementTree as ET

ALPHABET = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz+/"
HERE = os.path.dirname(os.path.abspath(__file__))
GRAMMAR = os.path.join(HERE, "MiniCSharp.y")
SCANNER = os.path.join(HERE, "..", "MiniCSharpScanner.cs")
PARSER = os.path.join(HERE, "..", "MiniCSharpLALR1Parser.cs")

# Synchronizing tokens of panic-mode recovery: after an error, input is skipped up to one of
# these (statement and member terminators and the keywords that begin statements, members and
# types).
IMPORTANT = [";", "}", "{", "class", "enum", "abstract", "public", "protected", "private",
             "static", "readonly", "virtual", "override", "const", "void", "if", "while", "do",
             "for", "foreach", "switch", "case", "default", "break", "continue", "return"]
# Tokens recovery may insert, tried in this order (the first under which the state reduces).
INSERTABLE = [";", ")", "]", "}", "{", "IDENTIFIER", ",", ":", "=", "("]


def read_scanner_names():
    text = open(SCANNER, encoding="utf-8-sig").read()

    def array(name):
        m = re.search(r"string\[\]\s+" + name + r"\s*=\s*\{(.*?)\};", text, re.S)
        if not m:
            sys.exit("gentables: array %s not found in %s" % (name, SCANNER))
        body = re.sub(r"//[^\n]*", "", m.group(1))
        return [bytes(s, "utf-8").decode("unicode_escape") for s in re.findall(r'"((?:[^"\\]|\\.)*)"', body)]

    return array("tokenNames"), array("keywords")


def write_token_block(names):
    lines = []
    for i, n in enumerate(names, 1):
        if re.fullmatch(r"[A-Z_]+", n):
            lines.append("%%token %s %d" % (n, i))
        else:
            lines.append('%%token T%d %d "%s"' % (i, i, n.replace("\\", "\\\\").replace('"', '\\"')))
    text = open(GRAMMAR, encoding="utf-8").read()
    new = re.sub(r"(/\* BEGIN TOKENS[^\n]*\*/\n).*?(/\* END TOKENS \*/)",
                 lambda m: m.group(1) + "\n".join(lines) + "\n" + m.group(2), text, flags=re.S)
    if new != text:
        open(GRAMMAR, "w", encoding="utf-8").write(new)
    return new


def grammar_rules(text):
    """The rules of the grammar in file order: (lhs, rhs tuple), one 'lhs : rhs ;' per line."""
    rules = []
    for line in text.split("%%", 1)[1].splitlines():
        line = re.sub(r"/\*.*?\*/", "", line).strip()
        if not line:
            continue
        m = re.fullmatch(r"(\w+)\s*:\s*(.*?)\s*;", line)
        if not m:
            sys.exit("gentables: cannot read rule line: " + line)
        rhs = tuple(re.findall(r'"(?:[^"\\]|\\.)*"|[\w$]+|%empty', m.group(2)))
        rules.append((m.group(1), tuple(s for s in rhs if s != "%empty")))
    return rules


def run_bison(tmp):
    xml = os.path.join(tmp, "out.xml")
    r = subprocess.run(["bison", "--xml=" + xml, "-o", os.path.join(tmp, "out.c"), GRAMMAR],
                       capture_output=True, text=True)
    sys.stderr.write(r.stderr)
    if r.returncode != 0:
        sys.exit("gentables: bison failed")
    return ET.parse(xml).getroot()


def csharp_array(values, per_line=16, indent="            "):
    out = []
    for i in range(0, len(values), per_line):
        out.append(indent + ", ".join(str(v) for v in values[i:i + per_line]) + ",")
    return "\n".join(out)


def doc(text):
    """Text as /// comment lines of the parser's data region."""
    return "\n".join(textwrap.wrap(text, 100, initial_indent="        /// ", subsequent_indent="        /// ",
                                    break_on_hyphens=False))


def main():
    tokens, keywords = read_scanner_names()
    names = tokens + keywords
    eoi = len(names) + 1
    text = write_token_block(names)
    rules = grammar_rules(text)

    with tempfile.TemporaryDirectory() as tmp:
        root = run_bison(tmp)

    # Terminal columns by bison symbol name.
    column = {}
    for t in root.iter("terminal"):
        num = int(t.get("token-number"))
        if t.get("name") == "$end":
            column["$end"] = eoi - 1
        elif 1 <= num <= len(names):
            column[t.get("name")] = num - 1
        elif t.get("name") != "error":
            sys.exit("gentables: %s is not a scanner token" % t.get("name"))
    # Bison rule number -> rule number of the grammar file (= case of GetAttributeForRule).
    order = {r: i + 1 for i, r in enumerate(rules)}
    if len(order) != len(rules):
        sys.exit("gentables: a rule is written twice")
    case_of = {}
    for r in root.find("grammar").find("rules"):
        lhs = r.find("lhs").text
        if lhs == "$accept":
            continue
        rhs = tuple(s.text for s in r.find("rhs") if s.tag == "symbol")
        case_of[int(r.get("number"))] = order[(lhs, rhs)]
    nrules = len(rules)
    lhs_names = []
    for lhs, _ in rules:
        if lhs not in lhs_names:
            lhs_names.append(lhs)
    lhs_index = {n: i for i, n in enumerate(lhs_names)}
    accept = -(nrules + 1)

    states = root.find("automaton").findall("state")
    ncols = eoi + len(lhs_names)
    table = [[0] * ncols for _ in states]
    for st in states:
        s = int(st.get("number"))
        acts = st.find("actions")
        for tr in acts.find("transitions"):
            sym, target = tr.get("symbol"), int(tr.get("state"))
            if tr.get("type") == "shift":
                table[s][column[sym]] = accept if sym == "$end" else target + 1
            else:
                table[s][eoi + lhs_index[sym]] = target + 1
        for rd in acts.find("reductions"):
            if rd.get("enabled") == "false" or rd.get("rule") == "accept":
                continue
            if rd.get("symbol") == "$default":
                sys.exit("gentables: default reduction in state %d" % s)
            table[s][column[rd.get("symbol")]] = -case_of[int(rd.get("rule"))]

    # Compact encoding. Every number is two characters of ALPHABET (base 64, high digit first).
    # sets: the lookahead sets of the reduce entries, each its size and then its columns.
    # rows: row by row, the number of entries, then each entry as column and value + VALUE_OFFSET;
    # a column of ncols + k stands for all the columns of lookahead set k.
    VALUE_OFFSET = 1000
    sets, set_nums, nums, nentries = {}, [], [], 0
    for row in table:
        entries, by_value = [], {}
        for c in range(eoi):
            if row[c] < 0 and row[c] != accept:
                by_value.setdefault(row[c], []).append(c)
        for c in range(ncols):
            if row[c] != 0 and not (c < eoi and row[c] < 0 and row[c] != accept):
                entries.append((c, row[c]))
        for v, cols in sorted(by_value.items(), reverse=True):
            key = tuple(cols)
            if key not in sets:
                sets[key] = len(sets)
                set_nums += [len(cols)] + cols
            entries.append((ncols + sets[key], v))
        nums.append(len(entries))
        for c, v in entries:
            nums += [c, v + VALUE_OFFSET]
        nentries += len(entries)

    def encode(numbers, indent="            "):
        assert all(0 <= n < 64 * 64 for n in numbers)
        enc = "".join(ALPHABET[n // 64] + ALPHABET[n % 64] for n in numbers)
        lines = [indent + '"%s" +' % enc[i:i + 96] for i in range(0, len(enc), 96)]
        return "\n".join(lines)[:-2]

    def numbers(lst):
        for n in lst:
            if n not in names:
                sys.exit("gentables: unknown token " + n)
        return [names.index(n) + 1 for n in lst]

    lhs_of = [lhs_index[l] for l, _ in rules]
    lengths = [len(r) for _, r in rules]
    name_lines = []
    for i in range(0, len(names), 10):
        name_lines.append("            " + " ".join('"%s",' % n.replace("\\", "\\\\").replace('"', '\\"')
                                                 for n in names[i:i + 10]))

    gen = {}
    gen["constants"] = """        /// <summary>
        /// Table value that means "accept". It sits just past the most negative reduce entry, so it
        /// can never be mistaken for a reduce by a real rule.
        /// </summary>
        private const int acceptNumber = %d;
        /// <summary>
        /// Column where the goto part of the table begins. A nonterminal with left-hand-side index
        /// k is looked up in column k + %d, after all the terminal columns (end of input is the
        /// last of them). For example, LHS index 5 reads column %d.
        /// </summary>
        private const int nonTermsBaseIndex = %d;
""" % (accept, eoi, eoi + 5, eoi)
    gen["data"] = """        /// <summary>
        /// Parser token names, indexed by parser token number minus one: the scanner's TokenNames
        /// then its Keywords, in the same order, and last the name of the end of input (used only
        /// in messages). A scanner token is matched to an entry here by exact name.
        /// </summary>
        private string[] tokenNames = {
%s
            "end of input",
        };

        /// <summary>
        /// Left-hand-side nonterminal index for each rule, indexed from 0. It is added to the goto
        /// base column when a reduce is done. Nonterminals, by index:
%s
        /// </summary>
        private readonly int[] rulesLHSIndices = {
%s
        };
        /// <summary>
        /// Number of right-hand-side symbols for each rule, indexed from 0. This is how many
        /// entries each reduce pops from both stacks; a length of 0 means an empty rule.
        /// </summary>
        private readonly int[] rulesLengths = {
%s
        };
        /// <summary>
        /// LALR(1) action and goto table, [state - 1, column]: shift or goto to state n is n, reduce
        /// by rule r is -r, accept is acceptNumber, 0 is an error. %d states, %d columns.
        /// </summary>
        private readonly int[,] table = DecodeTable(%d, %d,
            // lookahead sets of the reduce entries
%s,
            // rows
%s);

        /// <summary>
        /// Expands the table text. Each number is two characters of the base-64 digits below,
        /// high digit first. sets: for each lookahead set, its size and then its columns. rows: row
        /// by row, the number of entries, then each entry as column and value + %d, where a
        /// column of columns + k stands for all the columns of lookahead set k.
        /// </summary>
        private static int[,] DecodeTable(int rows, int columns, string sets, string text)
        {
            const string digits = "%s";
            int[] s = new int[sets.Length / 2];
            for(int i = 0; i < s.Length; i++)
                s[i] = digits.IndexOf(sets[2 * i]) * 64 + digits.IndexOf(sets[2 * i + 1]);
            int[] n = new int[text.Length / 2];
            for(int i = 0; i < n.Length; i++)
                n[i] = digits.IndexOf(text[2 * i]) * 64 + digits.IndexOf(text[2 * i + 1]);
            ArrayList setStarts = new ArrayList();
            for(int i = 0; i < s.Length; i += s[i] + 1)
                setStarts.Add(i);
            int[,] t = new int[rows, columns];
            int p = 0;
            for(int row = 0; row < rows; row++)
                for(int entries = n[p++]; entries > 0; entries--, p += 2)
                    if(n[p] < columns)
                        t[row, n[p]] = n[p + 1] - %d;
                    else
                    {
                        int start = (int)setStarts[n[p] - columns];
                        for(int i = start + 1; i <= start + s[start]; i++)
                            t[row, s[i]] = n[p + 1] - %d;
                    }
            return t;
        }

        /// <summary>
        /// Synchronizing tokens of panic-mode recovery: input is skipped up to one of them:
%s
        /// </summary>
        private int[] importantTokens =
            {%s};
        
        /// <summary>
        /// Tokens that recovery may insert. They are tried in this order, and the first one that
        /// works is used:
%s
        /// </summary>
        private int[] insertableTokens =
            {%s};
""" % ("\n".join(name_lines), doc(", ".join("%d=%s" % (i, n) for i, n in enumerate(lhs_names)) + "."),
       csharp_array(lhs_of), csharp_array(lengths), len(states), ncols, len(states), ncols,
       encode(set_nums), encode(nums), VALUE_OFFSET, ALPHABET, VALUE_OFFSET, VALUE_OFFSET,
       doc(" ".join(IMPORTANT)), ", ".join(str(n) for n in numbers(IMPORTANT)),
       doc(" ".join(INSERTABLE)), ", ".join(str(n) for n in numbers(INSERTABLE)))

    raw = open(PARSER, "rb").read()
    bom = raw.startswith(b"\xef\xbb\xbf")
    src = raw.decode("utf-8-sig")
    crlf = "\r\n" in src
    src = src.replace("\r\n", "\n")
    for key, body in gen.items():
        pat = re.compile(r"(// BEGIN GENERATED %s[^\n]*\n).*?(\n[ \t]*// END GENERATED %s)" % (key, key), re.S)
        if not pat.search(src):
            sys.exit("gentables: markers for '%s' not found in %s" % (key, PARSER))
        src = pat.sub(lambda m: m.group(1) + body.rstrip("\n") + m.group(2), src)
    if crlf:
        src = src.replace("\n", "\r\n")
    with open(PARSER, "w", encoding="utf-8-sig" if bom else "utf-8", newline="") as f:
        f.write(src)
    print("gentables: %d rules, %d nonterminals, %d states, %d table entries" %
          (nrules, len(lhs_names), len(states), nentries))


if __name__ == "__main__":
    main()

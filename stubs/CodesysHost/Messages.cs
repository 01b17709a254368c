// Stand-in for the CODESYS host API: message service, message storage and the compiler hook.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace _3S.CoDeSys.Core.Messages
{
    /// <summary>
    /// Only Error is defined in this stub, while the CODESYS message severities also include lower
    /// levels such as warnings.
    /// </summary>
    public enum Severity
    {
        Error
    }

    public interface IMessage
    {
        short Length { get; }
        Guid ObjectGuid { get; }
        long Position { get; }
        short PositionOffset { get; }
        int ProjectHandle { get; }
        Severity Severity { get; }
        string Text { get; }
    }

    public interface IMessageCategory
    {
    }

    public interface IMessageServiceWithKeys
    {
        void Error(string message, string key = null, params object[] args);
    }

    internal class MessageCategory : IMessageCategory
    {
        internal MessageCategory(string name) { Name = name; }
        public string Name { get; }
    }

    // Errors shown to the user, kept in the order they were shown.
    public class MessageService : IMessageServiceWithKeys
    {
        public List<string> Shown { get; } = new List<string>();

        /// <summary>
        /// Nothing is shown to the user and the key is ignored: the text is only recorded, with any
        /// args appended after single spaces rather than shown in the IDE's message dialog.
        /// </summary>
        public void Error(string message, string key = null, params object[] args) =>
            Shown.Add(args == null || args.Length == 0 ? message : message + " " + string.Join(" ", args));
    }

    public class MessageStorage
    {
        public List<KeyValuePair<IMessageCategory, IMessage>> Messages { get; } = new List<KeyValuePair<IMessageCategory, IMessage>>();

        public void AddMessage(IMessageCategory category, IMessage message) =>
            Messages.Add(new KeyValuePair<IMessageCategory, IMessage>(category, message));
    }
}

namespace _3S.CoDeSys.Core.LanguageModel
{
    public class CompileEventArgs : EventArgs
    {
        internal CompileEventArgs(Guid applicationGuid) { ApplicationGuid = applicationGuid; }
        public Guid ApplicationGuid { get; }
    }

    public interface ILanguageModelManager
    {
        event EventHandler<CompileEventArgs> BeforeCompile;
    }

    public interface ILanguageModelManager10
    {
        IScanner CreateScanner(string text);
    }

    public interface IScanner
    {
        bool GetNext(ref IToken token);
    }

    public enum TokenType
    {
        None,
        Ident,
        Keyword,
        Number,
        Operator,
        End
    }

    public struct IToken
    {
        public TokenType Type { get; internal set; }
    }

    // Splits IEC 61131-3 text into identifiers, keywords, numbers and operators.
    internal class LanguageModelManager : ILanguageModelManager, ILanguageModelManager10
    {
        private static readonly HashSet<string> Keywords = new HashSet<string>(
            ("ACTION AND ANY ARRAY AT BOOL BY BYTE CASE CONFIGURATION CONSTANT DATE DATE_AND_TIME DINT DO DT DWORD ELSE ELSIF END_ACTION " +
             "END_CASE END_CONFIGURATION END_FOR END_FUNCTION END_FUNCTION_BLOCK END_IF END_PROGRAM END_REPEAT END_RESOURCE END_STEP " +
             "END_STRUCT END_TRANSITION END_TYPE END_VAR END_WHILE EXIT FALSE FOR FROM FUNCTION FUNCTION_BLOCK IF INITIAL_STEP INT " +
             "LINT LREAL LWORD METHOD MOD NOT OF ON OR POINTER PROGRAM READ_ONLY READ_WRITE REAL REF_TO REPEAT RESOURCE RETAIN RETURN " +
             "SINT STEP STRING STRUCT TASK THEN TIME TIME_OF_DAY TO TOD TRANSITION TRUE TYPE UDINT UINT ULINT UNTIL USINT VAR " +
             "VAR_ACCESS VAR_CONFIG VAR_EXTERNAL VAR_GLOBAL VAR_IN_OUT VAR_INPUT VAR_OUTPUT VAR_TEMP WHILE WITH WORD WSTRING XOR").Split(' '),
            StringComparer.OrdinalIgnoreCase);

        private static readonly Regex TokenPattern = new Regex(@"\G\s*(?:(?<id>[A-Za-z_][A-Za-z0-9_]*)|(?<num>[0-9][0-9_#.A-Fa-f]*)|(?<op>\S))");

        public event EventHandler<CompileEventArgs> BeforeCompile;

        internal void RaiseBeforeCompile(Guid applicationGuid) => BeforeCompile?.Invoke(this, new CompileEventArgs(applicationGuid));

        public IScanner CreateScanner(string text) => new Scanner(text);

        private class Scanner : IScanner
        {
            private readonly string text;
            private int position;

            public Scanner(string text) { this.text = text ?? string.Empty; }

            /// <summary>
            /// Comments, string literals and typed literals are not recognised: "(*" comes back as
            /// two operator tokens and 'ab' as an operator, an identifier and an operator, where a
            /// real IEC 61131-3 scanner treats each of them as a unit.
            /// </summary>
            public bool GetNext(ref IToken token)
            {
                var match = TokenPattern.Match(text, position);
                if (!match.Success)
                {
                    token = new IToken { Type = TokenType.End };
                    return false;
                }
                position = match.Index + match.Length;
                var type = match.Groups["id"].Success ? (Keywords.Contains(match.Value.Trim()) ? TokenType.Keyword : TokenType.Ident)
                         : match.Groups["num"].Success ? TokenType.Number : TokenType.Operator;
                token = new IToken { Type = type };
                return true;
            }
        }
    }
}

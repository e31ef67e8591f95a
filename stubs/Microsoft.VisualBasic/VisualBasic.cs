// Stand-in for the Visual Basic runtime (Microsoft.VisualBasic.dll) that src/checkras/Program.StrucCheckIneffFlow.cs calls: Debian's mono
// does not ship it, and the Microsoft.VisualBasic package lacks Information and parts of Strings.
// Only the members the code calls, with the Visual Basic meaning of each.
using System;
using System.Globalization;

namespace Microsoft.VisualBasic
{
    public enum CompareMethod { Binary = 0, Text = 1 }

    public static class Information
    {
        public static bool IsDBNull(object Expression)
        {
            return Expression is DBNull;
        }
    }

    public static class Strings
    {
        /// <summary>
        /// Start, Count and Compare are ignored: every match is replaced case-sensitively, while
        /// Visual Basic returns the text from Start, stops after Count replacements and can match
        /// as text.
        /// </summary>
        public static string Replace(string Expression, string Find, string Replacement, int Start = 1, int Count = -1, CompareMethod Compare = CompareMethod.Binary)
        {
            return string.IsNullOrEmpty(Expression) ? null : Expression.Replace(Find, Replacement ?? "");
        }

        public static string[] Split(string Expression, string Delimiter = " ", int Limit = -1, CompareMethod Compare = CompareMethod.Binary)
        {
            return (Expression ?? "").Split(new[] { Delimiter }, StringSplitOptions.None);
        }
    }
}

namespace Microsoft.VisualBasic.CompilerServices
{
    public static class Conversions
    {
        public static float ToSingle(object Value)
        {
            return Value == null ? 0f : Convert.ToSingle(Value, CultureInfo.CurrentCulture);
        }

        public static string ToString(object Value)
        {
            return Value == null ? null : Convert.ToString(Value, CultureInfo.CurrentCulture);
        }
    }

    public static class Operators
    {
        public static int CompareString(string Left, string Right, bool TextCompare)
        {
            int result = TextCompare ? string.Compare(Left ?? "", Right ?? "", StringComparison.CurrentCultureIgnoreCase)
                                     : string.CompareOrdinal(Left ?? "", Right ?? "");
            return Math.Sign(result);
        }

        public static bool ConditionalCompareObjectEqual(object Left, object Right, bool TextCompare)
        {
            if (Left is string || Right is string)
            {
                return CompareString(Convert.ToString(Left), Convert.ToString(Right), TextCompare) == 0;
            }
            return Convert.ToDouble(Left ?? 0) == Convert.ToDouble(Right ?? 0);
        }
    }

    public static class ProjectData
    {
        /// <summary>
        /// Does nothing here; Visual Basic sets Err from the exception.
        /// </summary>
        public static void SetProjectError(Exception ex) { }

        public static void ClearProjectError() { }
    }
}

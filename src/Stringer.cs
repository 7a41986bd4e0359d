/*
 * Wraps a StringBuilder so text can be built with operators: + appends, * appends a line, ++
 * appends a newline, and the result converts implicitly to string.
 */
using System.Linq;
using System.Linq.Expressions;

namespace Torrerix.Core {
    public class Stringer {
        public readonly System.Text.StringBuilder SB;

        public Stringer() {
            SB = new System.Text.StringBuilder();
        }

        public Stringer(string aString) {
            SB = new System.Text.StringBuilder(aString);
        }

        public Stringer(System.Text.StringBuilder aStringBuilder) {
            // Shares the given builder, so appends show up in it as well.
            SB = aStringBuilder;
        }

        public override string ToString() {
            return SB.ToString();
        }

        public static implicit operator string(Stringer aSrc) {
            return aSrc.SB.ToString();
        }

        /// <summary>
        /// Every operator changes this instance and returns it, so s * "a" changes s even without
        /// assignment; s += "x"; s *= "y" leaves "xy" followed by a newline.
        /// </summary>
        public static Stringer operator *(Stringer aThis, string aValue) {
            aThis.SB.AppendLine(aValue);
            return aThis;
        }

        public static Stringer operator +(Stringer aThis, string aValue) {
            aThis.SB.Append(aValue);
            return aThis;
        }

        public static Stringer operator ++(Stringer aThis) {
            aThis.SB.AppendLine();
            return aThis;
        }

        public int Length {
            get { return SB.Length; }
            set { SB.Length = value; }
        }
    }
}

/*
 * Provides a reusable exception template with guard methods that throw when a condition, null
 * check or empty-string check trips. Each throw clones the instance memberwise and sets the
 * clone's message, so a shared template such as Default stays unchanged and can be reused by any
 * caller. The Message property prefers the stored message over the base one.
 */
using System;

namespace Torrerix.Core
{
    public class exception : System.Exception
    {
        /// <summary>
        /// Empty means no custom message, and Message then falls back to the base text.
        /// </summary>
        protected string _Message = "";

        public override string Message
        {
            get
            {
                if (_Message != "")
                {
                    return _Message;
                }
                else
                {
                    return base.Message;
                }
            }
        }
		
		public exception()
        { }

        public exception(string aMsg) : base(aMsg)
        {
            _Message = aMsg;
        }

        /// <summary>
        /// Rethrows a copy that keeps the current Message.
        /// </summary>
        public void Throw()
        {
            Throw(this.Message);
        }

        /// <summary>
        /// An empty aMsg leaves the copy reporting the template's base message instead.
        /// </summary>
        public void Throw(string aMsg)
        {
            // Cloning keeps this instance reusable; the thrown copy carries its own message.
            var xCopy = (exception)this.MemberwiseClone();
            xCopy._Message = aMsg;
            throw xCopy;
        }

        public void IfNot(bool aTest)
        {
            if (!aTest)
            {
                Throw();
            }
        }

        public void IfNot(bool aTest, string aMsg)
        {
            if (!aTest)
            {
                Throw(aMsg);
            }
        }

        /// <summary>
        /// IfFalse and IfTrue only forward to IfNot and If.
        /// </summary>
        public void IfFalse(bool aTest)
        {
            IfNot(aTest);
        }

        public void IfFalse(bool aTest, string aMsg)
        {
            IfNot(aTest, aMsg);
        }

        public void If(bool aTest)
        {
            if (aTest)
            {
                Throw();
            }
        }

        public void If(bool aTest, string aMsg)
        {
            if (aTest)
            {
                Throw(aMsg);
            }
        }

        public void IfTrue(bool aTest)
        {
            If(aTest);
        }

        public void IfTrue(bool aTest, string aMsg)
        {
            If(aTest, aMsg);
        }

        public void IfNull(object aObject)
        {
            if (aObject == null)
            {
                Throw();
            }
        }

        public void IfNull(object aObject, string aMsg)
        {
            if (aObject == null)
            {
                Throw(aMsg);
            }
        }

        public void IfNotNull(object aObject)
        {
            if (aObject != null)
            {
                Throw();
            }
        }

        public void IfNotNull(object aObject, string aMsg)
        {
            if (aObject != null)
            {
                Throw(aMsg);
            }
        }

        /// <summary>
        /// Null and the empty string are treated alike; whitespace counts as non-empty.
        /// </summary>
        public void IfEmpty(string aString)
        {
            if ((aString == "") || (aString == null))
            {
                Throw();
            }
        }

        public void IfEmpty(string aString, string aMsg)
        {
            if ((aString == "") || (aString == null))
            {
                Throw(aMsg);
            }
        }

        public void IfNotEmpty(string aString)
        {
            if ((aString != "") && (aString != null))
            {
                Throw();
            }
        }

        public void IfNotEmpty(string aString, string aMsg)
        {
            if ((aString != "") && (aString != null))
            {
                Throw(aMsg);
            }
        }
		
		/// <summary>
		/// Parameterless template whose thrown copies take their message from each guard call, as
		/// Validate in VATID uses it.
		/// </summary>
		public static exception Default = new exception();
    }
}
